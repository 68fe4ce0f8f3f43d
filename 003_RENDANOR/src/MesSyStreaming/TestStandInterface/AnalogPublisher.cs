/*
 * Periodic publisher that reads fixed 268-byte analog messages from a TCP device and checks each
 * one by CRC and by a fixed debug-channel value. It publishes each batch as one
 * AnalogDeviceMessage of 16-bit samples with one timestamp per message. ConnectDevice must run
 * first, because it creates the TCP client that the other methods use. On each tick PublishMessage
 * checks the connection state and whether a whole message is buffered, then reads every complete
 * message available, converts the big-endian payload to shorts and passes the result to the base
 * class. DisconnectDevice sends a termination byte and drains pending data before closing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;
using RENDANOR.Helper;
using NLog;
using TdmsSupportedDataTypes = RENDANOR.TDMS.ReadWrite.TdmsSupportedDataTypes;

namespace MesSyStreaming.TestStandInterface
{
    sealed class AnalogPublisher : PeriodicPublisher
    {
        static readonly Logger Logger = LogManager.GetLogger(GlobalConstants.LoggerName);

        readonly string server;
        readonly int port;

        SimpleTcpClient tcpClient;

        /// <summary>
        /// 129 channels of two bytes each fill the first 258 bytes; with an 8-byte timestamp and a
        /// 2-byte CRC a message is 268 bytes.
        /// </summary>
        const int numberOfAnalogChannel = 129;
        const int NumberOfBytesSingleMessage = 268;

        /// <summary>
        /// The values are bit flags: crcInvalid OR debugChannelInvalid gives
        /// crcAndDebugChannelInvalid, which lets results be accumulated with |=.
        /// </summary>
        enum ReadSingleMessageResult
        {
            passed = 0,
            crcInvalid = 1,
            debugChannelInvalid = 2,
            crcAndDebugChannelInvalid = 3
        }

        /// <summary>
        /// The CRC occupies the last two bytes, 266 and 267, high byte first.
        /// </summary>
        const int CrcChecksumIndex = 266;
        /// <summary>
        /// Zeroed bytes used as the timestamp of rejected messages; the in-place reversal in
        /// GetTimestamp leaves them unchanged.
        /// </summary>
        byte[] DefaultTimestampBytes = new byte[8];

        public AnalogPublisher(EventAggregator eventAggregator, string server, int port, int TimerPeriod) : base(eventAggregator, TimerPeriod)
        {
            this.server = server;
            this.port = port;
        }

        /// <summary>
        /// Passes a timer period of 100 to the base class.
        /// </summary>
        public AnalogPublisher(EventAggregator eventAggregator, string server, int port) : this(eventAggregator, server, port, 100)
        { }

        public override void ConnectDevice()
        {
            tcpClient = new SimpleTcpClient();
            tcpClient.ReceiveBufferSize = 83750000;
            tcpClient.NoDelay = true; // Disables the rule of nagle -> https://www.switch2osm.org/serving-tiles/using-a-tcpip-load-balancer/
            tcpClient.Connect(server, port);
        }

        /// <summary>
        /// Reads and discards all complete messages still buffered and logs only their count.
        /// </summary>
        void DummyReadMessages()
        {
            RENDANOR.EventMessaging.EventAggregatorMessage message;

            int numberOfMessages;
            ReadMessagesFromTcp(out numberOfMessages, out message); // just read the messages from the Tcp Stack.
            
            Logger.Debug("{0}.DummyReadMessages(): Number of messages: {1}", GetInstanceString(), numberOfMessages);
        }

        /// <summary>
        /// If the client is still connected, it sends the termination byte, waits 400 ms and drains
        /// the remaining complete messages before the socket is closed.
        /// </summary>
        public override void DisconnectDevice()
        {
            if (tcpClient.IsConnected())
            {
                SendTerminationByte();
                Thread.Sleep(400);
                DummyReadMessages();
            }

            tcpClient.Disconnect();
        }

        void SendTerminationByte()
        {
            tcpClient.Write(new byte[] { 255 });
        }

        /// <summary>
        /// Leaves numberOfMessages at 0 and publishes nothing when the client is disposed or fewer
        /// than 268 bytes are buffered. A NotConnected state throws inside the try and ends in the
        /// catch.
        /// </summary>
        public override void PublishMessage(out int numberOfMessages)
        {
            numberOfMessages = 0;

            try
            {
                if (ConnectionLost())
                    return;
                    
                if (MessageNotAvailable())
                    return;

                EventAggregatorMessage message;

                ReadMessagesFromTcp(out numberOfMessages, out message);

                // Calls the base-class overload that takes the built message.
                PublishMessage(message);

            }
            catch (Exception e)
            {
                Logger.Error(e);
                // -1 flags the failure to the caller; the next tick tries again.
                numberOfMessages = -1;
            }
        }

        /// <summary>
        /// The count comes from the sample total: three messages give 3 × 129 = 387 shorts, and 387
        /// / 129 = 3. Rejected messages still count, because each contributes 129 filler values.
        /// </summary>
        void ReadMessagesFromTcp(out int numberOfDataSets, out EventAggregatorMessage message)
        {
            var singleDataSets = ReadMessages(out var timestamps); // Liest einen byte-Stream und konvertiert diesen in einen short-Stream
            numberOfDataSets = singleDataSets.Length / AnalogPublisher.numberOfAnalogChannel;

            message = new AnalogDeviceMessage<short>(singleDataSets
                                                        , TdmsSupportedDataTypes.Int16
                                                        , numberOfDataSets
                                                        , AnalogPublisher.numberOfAnalogChannel
                                                        , timestamps
                                                        , new TcpIpDevicePublicationDetails(server, port));
        }

        bool MessageNotAvailable()
        {
            return !(tcpClient.AreAvailable(NumberOfBytesSingleMessage));
        }

        /// <summary>
        /// A NotConnected client is raised as an exception, while a disposed client only stops
        /// publishing and is logged at info level.
        /// </summary>
        bool ConnectionLost()
        {
            if (tcpClient.IsState(SimpleTcpClient.State.NotConnected))
                throw new Exception($"{GetInstanceString()}: Publisher lost connection.");

            if (tcpClient.IsState(SimpleTcpClient.State.Disposed))
            {
                Logger.Info($"{GetInstanceString()}: TcpClient already disposed.");
                return true;
            }

            return false;
        }

        string GetInstanceString()
        { return $"{GetType().Name}[{GetType().GetHashCode()}]"; }

        /// <summary>
        /// Only whole messages present at call time are read: with 600 bytes available, 600 / 268 =
        /// 2 messages are read and 64 bytes wait for a later call. Flags from all messages are
        /// OR-ed and one combined state is logged after the loop, with a hex dump of the last
        /// message read. Errors are logged, not thrown.
        /// </summary>
        short[] ReadMessages(out List<DateTime> Timestamps) //reads x * (258byte dataset + 8byte timestamp + 2byte crc)
        {
            var numberOfDataSets = tcpClient.Available() / NumberOfBytesSingleMessage;
            var errorOccured = false;
            string errorString = "";

            Timestamps = new List<DateTime>();

            using(var dataSetsAsBytes = new MemoryStream())
            {
                var errorState = ReadSingleMessageResult.passed;

                byte[] SingleAnalogDataSet = new byte[0];
                for (int i = 0; i < numberOfDataSets; i++)
                {
                    DateTime timestamp;
                    errorState |= ReadSingleMessage(out var singleAnalogDataSetsAsBytes, out timestamp, out SingleAnalogDataSet);
                    Timestamps.Add(timestamp);
                    dataSetsAsBytes.Write(singleAnalogDataSetsAsBytes, 0, singleAnalogDataSetsAsBytes.Length);

                }

                if(errorState!=ReadSingleMessageResult.passed && !errorOccured)
                {
                    errorOccured = true;
                    errorString = ByteArrayToString(SingleAnalogDataSet);
                }


                if (errorState != ReadSingleMessageResult.passed)
                    Logger.Error(new Exception(GetType().Name + " Error ReadMessages(): " + errorState.ToString("g") + "  ErrorArray: " + errorString));
                return ByteArrayToShort(dataSetsAsBytes.ToArray());
            }
            
        }

        /// <summary>
        /// Reverses the array in place before BitConverter reads it, because the bytes arrive most
        /// significant first. Multiplying microseconds by 10 gives 100-ns ticks, and the result is
        /// returned in local time.
        /// </summary>
        DateTime GetTimestamp(byte[] TimestampBytes)
        {
            Array.Reverse(TimestampBytes);

            // 8 byte value in microseconds since 1904
            var initialDateTime = new DateTime(1904, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return initialDateTime.AddTicks((long)BitConverter.ToUInt64(TimestampBytes, 0) * 10).ToLocalTime();
        }

        /// <summary>
        /// Formats each byte as 0x plus two lowercase hex digits and a space, for the error log.
        /// </summary>
        string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("0x{0:x2} ", b);
            return hex.ToString();
        }

        /// <summary>
        /// Reads a single message from the TCP-Stream (268 bytes)
        /// </summary>
        /// <param name="analogChannelData">single analog dataset (258 bytes)</param>
        /// <param name="Timestamp">Timestamp (8 bytes)</param>
        /// <param name="SingleMessage">the message which has been read (268 bytes)</param>
        /// <returns></returns>
        ReadSingleMessageResult ReadSingleMessage(out byte[] analogChannelData, out DateTime Timestamp, out byte[] SingleMessage)
        {
            int analogChannelDataLength = numberOfAnalogChannel * 2;

            analogChannelData = new byte[analogChannelDataLength];
            var timestampData = new byte[sizeof(double)];
            

            tcpClient.Read(out var byteArray, NumberOfBytesSingleMessage);
            SingleMessage = byteArray;
            var result = CheckCrcAndDebugChannel(SingleMessage);

            if (result == ReadSingleMessageResult.passed)
            {
                Array.Copy(SingleMessage, analogChannelData, analogChannelDataLength);
                // Bytes 258 to 265 hold the timestamp, right after the channel data.
                Array.Copy(SingleMessage, 258, timestampData, 0, 8);
                Timestamp = GetTimestamp(timestampData);
            }
            else
            {
                // A rejected message is replaced by 258 bytes of 0xFF, so every message still
                // yields 129 samples; each pair 0xFF 0xFF converts to the short -1.
                analogChannelData = DefaultAnalogChannelData(analogChannelDataLength);
                Timestamp = GetTimestamp(DefaultTimestampBytes);
            }

            return result;
        }

        byte[] DefaultAnalogChannelData(int numberOfBytes)
        {
            return Enumerable.Repeat((byte)0xFF, numberOfBytes).ToArray();
        }
        
        /// <summary>
        /// The CRC is computed over the first 266 bytes (message length minus two) and compared
        /// with the stored value; its flag is OR-ed with the debug-channel flag.
        /// </summary>
        ReadSingleMessageResult CheckCrcAndDebugChannel(byte[] msg)
        {
            var result = (int)ReadSingleMessageResult.passed;

            var msgLength = msg.Length - sizeof(ushort);

            var payload = new byte[msgLength];
            Array.Copy(msg, payload, msgLength);
            var crc = (ushort)(msg[CrcChecksumIndex + 1] | (msg[CrcChecksumIndex] << 8));
            
            var resultCrc = CrcCheck(payload, crc);
            var resultDebugChannel = DebugChannelCheck(msg);

            return (ReadSingleMessageResult)(result | (int)resultCrc | (int)resultDebugChannel);
        }

        ReadSingleMessageResult CrcCheck(byte[] payload, ushort expectedCrc)
        {
            if (expectedCrc == CRC.CRC16_CCITT_0x1D0F(payload))
                return ReadSingleMessageResult.passed;
            else
                return ReadSingleMessageResult.crcInvalid;
        }

        /// <summary>
        /// Bytes 256 and 257 form the last channel's sample, which must read 0x7FFF (32767) for the
        /// message to pass.
        /// </summary>
        ReadSingleMessageResult DebugChannelCheck(byte[] singleDataSet)
        {
            if (singleDataSet[256] == 0x7F && singleDataSet[257] == 0xFF)
                return ReadSingleMessageResult.passed;
            else
                return ReadSingleMessageResult.debugChannelInvalid;
        }

        /// <summary>
        /// Each byte pair is read high byte first, so 0x01, 0x02 gives 0x0102 = 258. An odd
        /// trailing byte is dropped by the integer division.
        /// </summary>
        short[] ByteArrayToShort(byte[] ByteArray)
        {
            int numberOfChannels = ByteArray.Count() / sizeof(short);
            var returnArray = new short[numberOfChannels];

            for (int i = 0; i < (numberOfChannels); i++)
            {
                var index = sizeof(short) * i;
                returnArray[i] = (short)(ByteArray[index + 1] | (ByteArray[index] << 8));
            }

            return returnArray;
        }

    }
}
