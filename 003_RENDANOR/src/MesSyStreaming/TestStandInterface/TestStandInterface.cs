/*
 * Reads a length-prefixed CAN/LIN message stream from a device over TCP and publishes it in
 * bundles. CanLinPublisher gives its timer period to the PeriodicPublisher base. Each
 * PublishMessage call reads complete messages until fewer bytes than a minimal message are
 * buffered or the period has elapsed, then publishes them as one bundle. A header read in one call
 * stays in pendingHeader until its payload is read. SimpleTcpClient wraps TcpClient and checks the
 * buffered byte count before each read.
 */
using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;
using RENDANOR.EventMessaging.SubscriberManagement;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using NLog;
using NationalInstruments.Tdms;

namespace MesSyStreaming.TestStandInterface
{
    internal sealed class CanLinPublisher : PeriodicPublisher
    {
        private readonly String server;
        private readonly int port;
        private readonly int timerPeriod;

        /// <summary>
        /// Each message starts with an 11-byte header: a 2-byte big-endian length, then 9 more
        /// bytes that the length counts. Example: length bytes 0x00 0x23 give 35, so 35 - 9 = 26
        /// payload bytes follow, 37 bytes in all. That total is also the minimum MessageAvailable
        /// waits for.
        /// </summary>
        private const int headerLength = 11;
        private const int headerLengthBytes = 2;
        private const int headerBodyLength = 9;
        private const int minMessageBodyLength = 26;

        private readonly SimpleTcpClient tcpClient = new SimpleTcpClient();
        private readonly Stopwatch stopwatch = new Stopwatch();
        /// <summary>
        /// Holds a header whose payload is still unread; when it is non-null, the next read must be
        /// that payload, not a new header.
        /// </summary>
        private byte[] pendingHeader;
        private static readonly Logger Logger = LogManager.GetLogger(GlobalConstants.LoggerName);

        public CanLinPublisher(EventAggregator eventAggregator, String server, int port, int timerPeriod)
            : base(eventAggregator, timerPeriod)
        {
            this.server = server;
            this.port = port;
            this.timerPeriod = timerPeriod;
        }

        public CanLinPublisher(EventAggregator eventAggregator, String server, int port)
            : this(eventAggregator, server, port, 100) { }

        public override void ConnectDevice()
        {
            // Drops any header left from a previous connection so that its payload is not read
            // from the new stream.
            pendingHeader = null;
            tcpClient.Connect(server, port);
            tcpClient.ReceiveBufferSize = 33554432; // 32 Megabyte
            tcpClient.NoDelay = true;
        }

        public override void DisconnectDevice()
        {
            //Tell device to stop transmission
            SendTerminationByte();
            tcpClient.Disconnect();
        }

        private void SendTerminationByte()
        {
            tcpClient.Write(new byte[] { 0xFF });
        }

        /// <summary>
        /// Any exception, including a lost connection or a payload timeout, is logged and reported
        /// as numberOfMessages = -1 instead of being thrown. Otherwise the call reports the number
        /// of messages read, 0 when none were available.
        /// </summary>
        public override void PublishMessage(out int numberOfMessages)
        {
            try
            {
                tcpClient.ThrowErrorOnConnectionLoss();
                // Restarted on each call, so the time budget is one timer period per call.
                stopwatch.Restart();

                CanLinMessageBundle messages = new CanLinMessageBundle(new TcpIpDevicePublicationDetails(server, port));

                while (pendingHeader != null || MessageAvailable())
                {
                    // The period is checked only between messages, so a call can overrun it by the
                    // time one message takes, including up to about a second spent waiting for its
                    // payload.
                    if (TimerPeriodHasElapsed())
                    {
                        break;
                    }
                    byte[] header = pendingHeader;
                    if (header == null)
                    {
                        ReadHeaderFromTcp(out header);
                    }
                    // Stored before the payload read so that, if that read throws, the header is
                    // kept and the next call continues with the payload.
                    pendingHeader = header;
                    ReadRestOfMessage(messages, header);
                }

                // Empty bundles are not published, though their count is still reported.
                if (messages.NotEmpty())
                {
                    PublishMessage<EventAggregatorMessage>(messages);
                }
                numberOfMessages = messages.Count();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, GetInstanceString());
                numberOfMessages = -1;
            }
        }

        private void ReadRestOfMessage(CanLinMessageBundle bundle, byte[] header)
        {
            // The header's length counts the 9 header bytes after the length field plus the
            // payload; the 2 length bytes themselves are not included.
            var numberOfBytesToRead = GetMessageLength(header) - headerBodyLength;
            WaitForDataToBeAvailable(numberOfBytesToRead);

            byte[] payload;
            tcpClient.Read(out payload, numberOfBytesToRead);
            pendingHeader = null;

            // The bundle receives header and payload as one list, together with the
            // microcontroller index and controller source taken from the header.
            List<byte> fullMessage = header.Concat(payload).ToList();

            bundle.Add(
                    fullMessage,
                    GetMicroControllerIndex(header),
                    GetControllerSource(header)
                       );
        }

        private void WaitForDataToBeAvailable(int numberOfBytesToRead)
        {
            // Polls every millisecond and throws TimeoutException after more than 1000 polls.
            // Because Sleep(1) can last longer than 1 ms, the real wait can exceed one second, and
            // the logged value is the poll count.
            if (tcpClient.AreNotAvailable(numberOfBytesToRead))
            {
                var waitTicks = 0;
                while (tcpClient.AreNotAvailable(numberOfBytesToRead))
                {
                    waitTicks++;
                    Thread.Sleep(1);
                    if (waitTicks > 1000)
                    {
                        throw new TimeoutException();
                    }
                }

                Logger.Info(GetInstanceString() + " WaitForDataToBeAvailable() Time in ms: " + waitTicks);
            }
        }

        private String GetInstanceString()
        {
            return GetType().Name + "[" + GetType().GetHashCode() + "]";
        }

        private void ReadHeaderFromTcp(out byte[] header)
        {
            tcpClient.Read(out header, headerLength);
            // The byte at index 3 must equal a fixed marker value; otherwise the header bytes are
            // put into the exception message as hex.
            if (HeaderNotValid(header))
            {
                throw new Exception("Indentifier Error. " + GetInstanceString() + " HeaderBytes: " + GenericMessageCommons.ByteArrayToHexString(header));
            }
        }


        private bool TimerPeriodHasElapsed()
        {
            return (stopwatch.ElapsedMilliseconds >= timerPeriod);
        }

        private bool MessageAvailable()
        {
            var minMessageLength = headerLength + minMessageBodyLength;
            return tcpClient.AreAvailable(minMessageLength);
        }

        private int GetMessageLength(byte[] header)
        {
            int ret = (header[0] * 256) + header[1];
            return ret;
        }

        private int GetControllerSource(byte[] header)
        {
            // Takes the upper four bits of byte 5, range 0 to 15; for example, 0xA3 gives 10.
            int ret = (header[5] & 0b11110000) >> 4;
            return ret;
        }

        private bool HeaderNotValid(byte[] header)
        {
            return header[3] != 0x6d;
        }

        private int GetMicroControllerIndex(byte[] header)
        {
            return header[2];
        }
    }

    /// <summary>
    /// Wraps TcpClient so that every read first checks that enough bytes are already buffered.
    /// After Disconnect the inner client is null and GetState reports Disposed.
    /// </summary>
    internal sealed class SimpleTcpClient
    {
        private TcpClient tcpClient;

        public bool NoDelay
        {
            get { return tcpClient.NoDelay; }
            set { tcpClient.NoDelay = value; }
        }

        public int ReadTimeout
        {
            get { return tcpClient.GetStream().ReadTimeout; }
            set { tcpClient.GetStream().ReadTimeout = value; }
        }

        public int WriteTimeout
        {
            get { return tcpClient.GetStream().WriteTimeout; }
            set { tcpClient.GetStream().WriteTimeout = value; }
        }

        public int ReceiveBufferSize
        {
            get { return tcpClient.ReceiveBufferSize; }
            set { tcpClient.ReceiveBufferSize = value; }
        }

        public int SendBufferSize
        {
            get { return tcpClient.SendBufferSize; }
            set { tcpClient.SendBufferSize = value; }
        }

        public bool Connected { get { return IsConnected(); } }
        public bool NotConnected { get { return IsNotConnected(); } }

        public SimpleTcpClient()
        {
            tcpClient = new TcpClient();
        }

        /// <summary>
        /// Throws if already connected. Any failure from TcpClient.Connect is rethrown wrapped,
        /// with the original as the inner exception.
        /// </summary>
        public void Connect(String server, int port)
        {
            if (IsConnected())
            {
                throw new Exception("Already connected.");
            }
            try
            {
                tcpClient.Connect(server, port);
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to connect.", ex);
            }
        }

        /// <summary>
        /// Does nothing when not connected; otherwise closes and drops the inner client.
        /// </summary>
        public void Disconnect()
        {
            if (IsConnected())
            {
                tcpClient.Close();
                tcpClient = null;
            }
        }

        public void Write(byte[] BytesToSend)
        {
            Write(BytesToSend, 0, BytesToSend.Length);
        }

        public void Write(byte[] bytesToSend, int offset, int size)
        {
            tcpClient.GetStream().Write(bytesToSend, offset, size);
        }

        public void Read(out byte[] buffer, int size)
        {
            Read(out buffer, 0, size);
        }

        public void Read(out byte[] BytesRead, int offset, int size)
        {
            // The buffer is sized to the request, and the availability check runs before reading.
            // The socket therefore already holds at least size bytes, so the read does not wait on
            // the network.
            BytesRead = new byte[size];
            ThrowErrorIfDataNotAvailable(size);
            tcpClient.GetStream().Read(BytesRead, offset, size);
        }

        private void ThrowErrorIfDataNotAvailable(int size)
        {
            if (AreNotAvailable(size))
            {
                throw new Exception("Number of requested bytes not available. Requested size: " + size);
            }
        }

        public byte[] Read(int size)
        {
            Read(out byte[] buffer, size);
            return buffer;
        }

        public byte[] Read(int offset, int size)
        {
            Read(out byte[] buffer, offset, size);
            return buffer;
        }

        public void ReadAndDiscardAllBytes()
        {
            Read(tcpClient.Available);
        }

        public void ThrowErrorOnConnectionLoss()
        {
            if (IsNotConnected())
            {
                throw new Exception("Not connected.");
            }
        }

        public bool IsNotConnected()
        {
            return !IsConnected();
        }

        public bool IsConnected()
        {
            // TcpClient.Connected reflects the state as of the last socket operation, so a dropped
            // peer can go unnoticed until the next read or write.
            if (tcpClient != null && tcpClient.Connected)
            {
                return true;
            }
            return false;
        }

        public int Available()
        {
            return tcpClient.Available;
        }

        public bool AreAvailable(int numberOfBytes)
        {
            return Available() >= numberOfBytes;
        }

        public bool AreNotAvailable(int numberOfBytes)
        {
            return !AreAvailable(numberOfBytes);
        }

        public enum State { Connected, NotConnected, Disposed }

        public State GetState()
        {
            if (tcpClient == null)
            {
                return State.Disposed;
            }
            if (IsConnected())
            {
                return State.Connected;
            }
            else if (IsNotConnected())
            {
                return State.NotConnected;
            }
            throw new InvalidCastException();
        }

        public bool IsState(State state)
        {
            return state == GetState();
        }
    }
}
