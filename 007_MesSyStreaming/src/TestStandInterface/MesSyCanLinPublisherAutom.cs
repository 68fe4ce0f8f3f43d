/*
 * Connects to a device over TCP and, on a 100 ms timer, drains framed CAN/LIN packets from the
 * socket into one CanLinMessageBundle, which it publishes to the event aggregator. Connect must
 * run first, because it opens the stream and starts the timer whose TickEvent calls Publish;
 * Disconnect stops the timer and tears the connection down. All socket work, and the
 * partial-packet state carried between ticks, runs under one lock, while the tick counter uses
 * Interlocked.
 */
using RENDANOR.EventMessaging;
using System;
using System.Diagnostics;
using System.Threading;
using NLog;
using RENDANOR.EventMessaging.SubscriberManagement;
using System.Net.Sockets;
using RENDANOR.EventMessaging.GenericSubscriber;
using System.Collections.Generic;
using System.Linq;
using MyReadabilityExtensions;
using System.IO;

namespace MesSyStreaming.TestStandInterface
{
    internal sealed class MesSyCanLinPublisherAutom : Publisher, IAutomatedPublisher
    {
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly string server;
        private readonly int port;
        private readonly object lockingObject = new object();
        /// <summary>
        /// Created at construction, set to null by Disconnect and recreated by Connect; TickEvent
        /// skips publishing while it is null.
        /// </summary>
        private TcpClient tcpClient = new TcpClient();
        private NetworkStream networkStream;
        private Timer tickTimer;
        private long PublisherTicks;
        private const int TimerPeriod = 100;
        private const int timeout = 10000;
        /// <summary>
        /// True while a packet's header has been read but its payload has not fully arrived;
        /// header, numberOfBytesToRead and stream then carry that packet into the next tick.
        /// </summary>
        private bool publicationDelayed;
        private byte[] header;
        private int numberOfBytesToRead;
        private byte[] dataBuffer;
        private MemoryStream stream;

        public MesSyCanLinPublisherAutom(EventAggregator eventAggregator, string server, int port) : base(eventAggregator)
        {
            this.server = server;
            this.port = port;
        }

        private void TickEvent(Object args)
        {
            // Publish takes the same lock again; C# locks are reentrant on the owning thread, so
            // the second acquisition nests instead of blocking.
            lock (lockingObject)
            {
                Logger.Info("MesSyCanLinPublisherAutom: TickEvent.");
                if (tcpClient != null)
                {
                    Publish();
                }
            }
            Interlocked.Increment(ref PublisherTicks);
        }
        public void Connect()
        {
            lock (lockingObject)
            {
                if (tcpClient == null)
                {
                    tcpClient = new TcpClient();
                }
                if (! tcpClient.ConnectAsync(server, port).Wait(timeout))
                {
                    throw new Exception("MesSyCanLinPublisherAutom: Failed to connect.");
                }
                else
                {
                    Logger.Info("MesSyCanLinPublisherAutom: Device connected.");
                    // 33554432 bytes is 32 MiB; data that arrives between the 100 ms ticks waits
                    // in this buffer.
                    tcpClient.ReceiveBufferSize = 33554432;
                    networkStream = tcpClient.GetStream();
                    networkStream.ReadTimeout = TimerPeriod;
                    // Both the first tick and the period are 100 ms; the client is passed as the
                    // callback state, which TickEvent does not read.
                    tickTimer = new Timer(TickEvent, tcpClient, TimerPeriod, TimerPeriod);
                }
            }
        }

        public void Disconnect()
        {
            lock (lockingObject)
            {
                if (tickTimer != null)
                {
                    tickTimer.Change(-1, -1);
                    tickTimer.Dispose();
                    tickTimer = null;
                }
                if (tcpClient != null)
                {
                    tcpClient.Close();
                    Logger.Info("MesSyCanLinPublisherAutom: Device disconnected.");
                    tcpClient = null;
                }
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                    // Clearing the flag discards any half-read packet, so a later connection
                    // starts reading at a header.
                    publicationDelayed = false;
                }
            }
        }

        private void Publish()
        {
            lock (lockingObject)
            {
                Stopwatch sw = new Stopwatch();
                int numOfHeaderBytes = 11;

                CanLinMessageBundle messageList = new CanLinMessageBundle(new TcpIpDevicePublicationDetails(server, port));

                sw.Restart();
                if (!tcpClient.Connected)
                {
                    Logger.Error(new Exception("MesSyCanLinPublisherAutom: Publisher lost connection."));
                }

                while (tcpClient.Connected && networkStream.DataAvailable && networkStream.CanRead && tcpClient.Available > numOfHeaderBytes)
                {
                    // A pass stops starting new packets once 100 ms have elapsed; the check is
                    // skipped while a delayed packet is still pending.
                    if (!publicationDelayed && sw.ElapsedMilliseconds >= TimerPeriod)
                    {
                        break;
                    }
                    if (!publicationDelayed)
                    {
                        stream = new MemoryStream();
                        int header1SizeSizeOfValueInBytes = 2;
                        header = new byte[numOfHeaderBytes];
                        networkStream.Read(header, 0, numOfHeaderBytes);

                        stream.Write(header, 0, numOfHeaderBytes);

                        // The first two header bytes are a big-endian length that counts
                        // everything after those two bytes, so the payload is that length minus
                        // the other 9 header bytes; for example, 0x00 0x29 gives 41 and a 32-byte
                        // payload.
                        int totalPacketByteSize = (header[0] * 256) + header[1];
                        numberOfBytesToRead = totalPacketByteSize - (numOfHeaderBytes - header1SizeSizeOfValueInBytes);
                        // A length below 9 cannot even cover the rest of the header, so the pass
                        // is abandoned.
                        if (numberOfBytesToRead < 0)
                        {
                            Logger.Error(new Exception("MesSyCanLinPublisherAutom: Invalid packet length."));
                            stream.Close();
                            stream.Dispose();
                            break;
                        }
                    }
                    // If the payload has not fully arrived, the header stays in the fields and the
                    // next tick resumes here without reading a new header.
                    if (tcpClient.Available >= numberOfBytesToRead)
                    {
                        if (header[3] == 'm')
                        {
                            // 131072 bytes covers the largest payload that a 16-bit length allows,
                            // 65535 − 9 = 65526 bytes.
                            dataBuffer = new byte[2 * 65536];
                            int messageNbr = header[2];
                            // Takes the upper nibble of the sixth header byte; for example, 0x3A
                            // gives 3.
                            int DevIndex = (header[5] & 0xF0) >> 4; //device index
                            networkStream.Read(dataBuffer, 0, numberOfBytesToRead);

                            stream.Write(dataBuffer, 0, numberOfBytesToRead);
                            // The bundle receives the header and payload together, with header[2]
                            // as the message number.
                            messageList.Add(new List<byte>(stream.ToArray()), messageNbr, DevIndex);

                            publicationDelayed = false;
                            stream.Close();
                            stream.Dispose();
                        }
                        else
                        {
                            // An unknown marker's payload is read and dropped, so the next pass
                            // starts at a header.
                            networkStream.Read(new byte[numberOfBytesToRead], 0, numberOfBytesToRead);
                            publicationDelayed = false;
                            stream.Close();
                            stream.Dispose();
                            Logger.Error(new Exception("MesSyCanLinPublisherAutom: Identifyer Error."));
                        }
                    }
                    else
                    {
                        publicationDelayed = true;
                        Logger.Info("MesSyCanLinPublisherAutom: Publication delayed.");
                        break;
                    }
                }

                // At most one bundle is published per tick, and only when at least one packet was
                // read.
                if (messageList.NotEmpty())
                {
                    base.PublishMessage<EventAggregatorMessage>(messageList);
                    Logger.Info("MesSyCanLinPublisherAutom: Published: " + messageList.Count().ToString());
                }
            }
        }

        /// <summary>
        /// Interlocked.Read gives an atomic 64-bit read even on 32-bit platforms.
        /// </summary>
        public long GetPublisherTicks()
        {
            return Interlocked.Read(ref PublisherTicks);
        }
    }
}
