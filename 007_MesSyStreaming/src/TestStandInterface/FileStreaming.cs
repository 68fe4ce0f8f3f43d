using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;
using RENDANOR.Helper;
using MyReadabilityExtensions;
using GenericSubscriber = RENDANOR.EventMessaging.GenericSubscriber;
using SubscriberManagement = RENDANOR.EventMessaging.SubscriberManagement;

using System;
using System.Collections.Generic;
using System.Linq;

namespace MesSyStreaming.TestStandInterface
{
#if MESSY_STANDALONE // repeats 003's copy, which the build uses
    /// <summary>
    /// Public entry points. These validate arguments and then delegate to one shared static core
    /// instance.
    /// </summary>
    public static class AnalogStreamApi
    {
        #region API

        public static void StartFileStreaming(string StreamIdentifier, AnalogSubscriptionList subscription, TdmsFileDefinitionWrapper tdmsFileDescription)
        {
            StreamIdentifier.EmptyCheck();
            subscription.NullCheck();
            tdmsFileDescription.NullCheck();

            ApiCore.StartFileStreaming(StreamIdentifier, subscription, tdmsFileDescription);
        }

        public static void StartFileStreamingWithCan(string StreamIdentifier,
                                                     TdmsFileDefinitionWrapper tdmsFileDescription,
                                                     MesSyCanLinSubscriptionDetails canSubscription,
                                                     AnalogSubscriptionList analogSubscription,
                                                     XnetFileWrapper xnetFile,
                                                     TdmsMapping mapping,
                                                     DateTime fileCreationTime)
        {
            // xnetFile is passed on without a null check.
            StreamIdentifier.EmptyCheck();
            tdmsFileDescription.NullCheck();
            mapping.NullCheck();
            canSubscription.NullCheck();
            analogSubscription.NullCheck();

            ApiCore.StartFileStreamingWithCan(StreamIdentifier, tdmsFileDescription, mapping, analogSubscription, canSubscription, xnetFile);
        }

        public static void StartTrace(string StreamIdentifier,
                                      AnalogSubscriptionList subscription,
                                      TdmsFileDefinitionWrapper tdmsFileDescription,
                                      int TracingTimeInSeconds)
        {
            StreamIdentifier.EmptyCheck();
            tdmsFileDescription.NullCheck();
            subscription.NullCheck();

            ApiCore.StartTrace(StreamIdentifier, subscription, tdmsFileDescription, TracingTimeInSeconds);
        }

        #endregion

        #region private

        /// <summary>
        /// Created on first use of the class. Its constructor raises the thread pool minimums.
        /// </summary>
        static AnalogStreamApiCore ApiCore = new AnalogStreamApiCore();

        #endregion
    }

    /// <summary>
    /// Builds an XnetFile step by step through plain methods so that callers can add frames and
    /// signals one at a time.
    /// </summary>
    public class XnetFileWrapper
    {
        //wrappers der CLR lassen sich in MATLAB nicht nutzen, da bei diesen, die Methoden nicht sichtbar sind.
        //Deshalb dieser Wrapper!

        public XnetFile File { get; private set; }

        public void AddFrame(string NameShort, string Comment, Int32 ConfigStatus, byte[] DefaultPayload, UInt32 ID, UInt32 PayLength, bool CanIdExtended, UInt32 CanTimingType, double CanTxTime)
        {
            // The file is created lazily by the first AddFrame call.
            if (File.IsNull())
            {
                File = new XnetFile();
            }

            File.AddFrame(new XnetFrame(new List<XnetSignal>(), NameShort, Comment, ConfigStatus, DefaultPayload, ID, PayLength, CanIdExtended, CanTimingType, CanTxTime));
        }

        /// <summary>
        /// AddFrame must run before any AddSignal call, or File is still null here. FrameID chooses
        /// the frame that receives the signal.
        /// </summary>
        public void AddSignal(UInt32 FrameID, string NameShort, UInt32 ByteOrder, string Comment, Int32 ConfigStatus, UInt32 DataType, double DefaultValue, double MaxValue, double MinValue, UInt32 NumberOfBits, double ScalingFactor, double ScalingOffset, UInt32 StartBit, string Unit)
        {
            File.AddSignal(FrameID, new XnetSignal(NameShort, ByteOrder, Comment, ConfigStatus, DataType, DefaultValue, MaxValue, MinValue, NumberOfBits, ScalingFactor, ScalingOffset, StartBit, Unit));
        }
    }
#endif

    /// <summary>
    /// Reads fixed-size analog frames from one device over TCP. Every 100 ms a timer publishes
    /// whatever complete frames have arrived. All socket access goes through Lock.
    /// </summary>
    internal sealed class AnalogStreamPublisher : Publisher, SubscriberManagement.IAutomatedPublisher
    {
        private volatile System.Net.Sockets.TcpClient tcpClient;
        private System.DateTime LastCall = DateTime.Now;

        private string Server;
        private Int32 Port;

        private System.Threading.Timer tickTimer;

        private readonly object Lock = new object();
        private long PublisherTicks;
        private readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        private const int TimerPeriod = 100;//ms
        private const int ConnectionTimeout = 10000;//ms

        /// <summary>
        /// Frame layout: 129 channels of 16 bits, the last one the debug channel, making 258 bytes.
        /// Then an 8-byte timestamp at offset 258, then 2 CRC bytes at offsets 266 and 267.
        /// 258 + 8 + 2 = 268.
        /// </summary>
        private const int numberOfAnalogChannel = 129;
        private const int NumberOfBytesSingleMessage = 268;
        private const int CrcChecksumIndex = 266;

        /// <summary>
        /// All-zero bytes, so a rejected frame gets the 1904 epoch as its timestamp.
        /// </summary>
        private byte[] DefaultTimestampBytes = new byte[8];

        public AnalogStreamPublisher(EventAggregator eventAggregator, string server, Int32 port) : base(eventAggregator)
        {
            Server = server;
            Port = port;
        }

        /// <summary>
        /// Runs on a thread-pool thread. Taking the lock serializes it with Connect, Disconnect and
        /// any other tick.
        /// </summary>
        private void TickEvent(Object args)
        {
            lock (Lock)
            {
                Logger.Info("AnalogStreamPublisher: TickEvent.");

                if (!tcpClient.IsNull())
                {
                    Publish();
                }
            }


            // Counted outside the lock, so the count can be read without blocking on a tick in
            // progress.
            System.Threading.Interlocked.Increment(ref PublisherTicks);
        }

        public void Connect()
        {
            lock (Lock)
            {
                tcpClient = new System.Net.Sockets.TcpClient();
                tcpClient.ReceiveBufferSize = 83750000; //83.750.000 = 10Sekunden ohne CAN
                tcpClient.NoDelay = true;
                // The timer starts with due time 0, before the connect finishes. Ticks that fire
                // while Connect holds the lock wait for it to release.
                tickTimer = new System.Threading.Timer(TickEvent, "dummyEventArgs", 0, TimerPeriod);

                try
                {
                    TryConnectDevice();
                }
                catch
                {
                    // A failed connect releases the timer and the client again, so no tick runs on
                    // and a later Disconnect finds nothing to shut down.
                    tickTimer.Dispose();
                    tickTimer = null;
                    tcpClient.Close();
                    tcpClient = null;
                    throw;
                }

                // Throws away whatever bytes are already buffered at connect time, so the first
                // publish starts from fresh data.
                DummyReadMessages();
            }
        }

        private void TryConnectDevice()
        {
            lock (Lock)
            {
                // Waits at most 10 s for the connect. On timeout it throws, and Connect releases the
                // timer and the client it has already created.
                if (!tcpClient.ConnectAsync(Server, Port).Wait(ConnectionTimeout))
                {
                    throw new Exception("AnalogStreamPublisher: Failed to connect device.");
                }

                Logger.Info("AnalogStreamPublisher: Device connected.");
            }
        }

        private void DummyReadMessages()
        {
            lock (Lock)
            {
                Logger.Info("AnalogStreamPublisher: DummyRead: Available bytes = " + tcpClient.Available.ToString());
                ReadMessages(out List<System.DateTime> Timestamps);
            }
        }

        public void Disconnect()
        {
            lock (Lock)
            {
                // The timer is stopped first so no tick can publish during the shutdown below.
                if (!tickTimer.IsNull())
                {
                    tickTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                    tickTimer.Dispose();
                    tickTimer = null;
                }

                if (!tcpClient.IsNull())
                {
                    // Sends 0xFF and then drains the frames still buffered after the device has
                    // had time to react.
                    SendTerminationByte();

                    ReadMessages(out List<DateTime> Timestamps);

                    System.Threading.Thread.Sleep(500);

                    // Only logs bytes that arrived after the drain. They are left unread.
                    var bytesAvailable = tcpClient.Available;
                    if (bytesAvailable > 0) { Logger.Info("AnalogStreamPublisherWARNING. tcpClient.Available: " + bytesAvailable); }

                    tcpClient.Client.Disconnect(false);
                    tcpClient.Close();

                    Logger.Info("AnalogStreamPublisher: Device disconnected.");

                    // Cleared so that later ticks skip Publish.
                    tcpClient = null;

                    System.Threading.Thread.Sleep(1000); //Workaround
                    Logger.Info("AnalogStreamPublisher: Workaround: Wait 1000ms.");
                }
            }
        }

        private void SendTerminationByte()
        {
            lock (Lock)
            {
                byte[] TerminationPattern = { 0xFF };

                tcpClient.GetStream().Write(TerminationPattern, 0, TerminationPattern.Count());
                System.Threading.Thread.Sleep(400);
            }
        }

        private void Publish()
        {
            lock (Lock)
            {
                try
                {
                    // A throw from here is logged, and the next tick tries again.
                    if (IsNotConnected(tcpClient))
                    {
                        throw new Exception("AnalogStreamPublisher: Publisher lost connection.");
                    }

                    // Publishes only when at least one whole 268-byte frame is buffered. Otherwise
                    // this tick only logs.
                    if (IsConnectedAndCanRead(tcpClient) && tcpClient.Available >= NumberOfBytesSingleMessage)
                    {
                        var analogChannels = ReadMessages(out List<DateTime> Timestamps);
                        // Each frame adds 129 shorts, so this is the number of frames.
                        var Datasets = (analogChannels.Count() / numberOfAnalogChannel);

                        EventAggregatorMessage message = new GenericSubscriber.AnalogDeviceMessage<short>(analogChannels, RENDANOR.TDMS.ReadWrite.TdmsSupportedDataTypes.Int16, Datasets, numberOfAnalogChannel, Timestamps, new TcpIpDevicePublicationDetails(Server, Port));

                        PublishMessage(message);

                        Logger.Info("AnalogStreamPublisher: Publish. Datasets: " + Datasets);
                    }
                    else
                    {
                        Logger.Info("AnalogStreamPublisher: Could not publish. Data available:" + tcpClient.Available + "  tcpCanRead:" + tcpClient.GetStream().CanRead + "  tcpConnected:" + tcpClient.Connected);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        /// <summary>
        /// Reads only the whole frames that are buffered now. Leftover partial bytes stay in the
        /// socket for the next tick. The error flags of all frames are OR-combined.
        /// </summary>
        private short[] ReadMessages(out List<System.DateTime> Timestamps)
        {
            lock (Lock)
            {
                int numOfMsg = tcpClient.Available / NumberOfBytesSingleMessage;
                bool logged = false;
                string ErrorCsv = "";

                Timestamps = new List<DateTime>();
                short[] analogChannels;
                var errorResult = ReadSingleMessageResult.passed;
                using (var ms = new System.IO.MemoryStream())
                {
                    // After the loop this holds only the last frame read, and that is what gets
                    // logged on error.
                    byte[] SingleMessage = new byte[] { };

                    for (int i = 0; i < numOfMsg; i++)
                    {
                        byte[] analogChannelData;
                        System.DateTime Timestamp;
                        // A frame that fails the checks still adds a placeholder of 0xFF bytes and
                        // a default timestamp, so every frame keeps its slot.
                        errorResult |= ReadSingleMessage(out analogChannelData, out Timestamp, out SingleMessage);

                        Timestamps.Add(Timestamp);
                        ms.Write(analogChannelData, 0, analogChannelData.Length);
                    }

                    if (errorResult != ReadSingleMessageResult.passed && logged == false)
                    {
                        logged = true;
                        ErrorCsv = ByteArrayToString(SingleMessage);
                    }

                    analogChannels = ByteArrayToShort(ms.ToArray());
                }

                if (errorResult != ReadSingleMessageResult.passed)
                {
                    Logger.Error(new Exception("AnalogStreamPublisher Error ReadMessages(): " + errorResult.ToString("g") + "  ErrorArray: " + ErrorCsv));
                }

                return analogChannels;
            }
        }


        /// <summary>
        /// The device sends an 8-byte big-endian count of microseconds since 1904-01-01 UTC. Ticks
        /// are 100 ns, hence the factor of 10. Reverses its input array in place.
        /// </summary>
        DateTime GetTimestamp(byte[] TimestampBytes)
        {
            DateTime Timestamp;
            lock (Lock)
            {
                Array.Reverse(TimestampBytes);
                var start = new DateTime(1904, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                Timestamp = start.AddTicks((long)BitConverter.ToUInt64(TimestampBytes, 0) * 10);
                Timestamp = Timestamp.ToLocalTime();
            }
            return Timestamp;
        }

        byte[] GetDefaultValues()
        {

            lock (Lock)
            {
                return Enumerable.Repeat((byte)255, NumberOfBytesSingleMessage).ToArray();
            }
        }

        private string ByteArrayToString(byte[] ba)
        {
            lock (Lock)
            {
                System.Text.StringBuilder hex = new System.Text.StringBuilder(ba.Length * 2);
                foreach (byte b in ba)
                    hex.AppendFormat("0x{0:x2} ", b);
                return hex.ToString();
            }
        }

        private enum ReadSingleMessageResult
        {
            passed = 0x00,
            crcInvalid = 0x01,
            debugChannelInvalid = 0x02,
            crcAndDebugChannelInvalid = 0x03
        }

        /// <summary>
        /// Reads one full frame. The Read return value is ignored, so a short read is not detected.
        /// </summary>
        ReadSingleMessageResult ReadSingleMessage(out byte[] analogChannelData, out System.DateTime Timestamp, out byte[] SingleMessage)
        {
            lock (Lock)
            {
                // 2 * 129 = 258 bytes, the channel block including the debug channel.
                int AnalogDataChannelLength = 2 * numberOfAnalogChannel;
                analogChannelData = new byte[AnalogDataChannelLength];

                byte[] TimestampBytes = new byte[8];

                SingleMessage = new byte[NumberOfBytesSingleMessage];

                tcpClient.GetStream().Read(SingleMessage, 0, NumberOfBytesSingleMessage);

                var result = CheckCrcAndDebugChannel(SingleMessage);

                if (result == ReadSingleMessageResult.passed)
                {
                    System.Array.Copy(SingleMessage, analogChannelData, AnalogDataChannelLength);
                    // The timestamp starts right after the 258-byte channel block.
                    System.Array.Copy(SingleMessage, 2 * numberOfAnalogChannel, TimestampBytes, 0, 8);

                    Timestamp = GetTimestamp(TimestampBytes);
                }
                else
                {
                    analogChannelData = DefaultAnalogChannelData(AnalogDataChannelLength);
                    // DefaultTimestampBytes gets reversed in place, but it is all zeros, so the
                    // result stays the same.
                    Timestamp = GetTimestamp(DefaultTimestampBytes);
                }

                return result;
            }
        }

        DateTime GetDefaultTimestamp()
        {
            lock (Lock)
            {
                return GetTimestamp(DefaultTimestampBytes);
            }
        }

        byte[] DefaultAnalogChannelData(int numberOfBytes)
        {
            lock (Lock)
            {
                return Enumerable.Repeat((byte)255, numberOfBytes).ToArray();
            }
        }

        /// <summary>
        /// Combines both checks into one flag value, so both failures together produce
        /// crcAndDebugChannelInvalid (0x03).
        /// </summary>
        ReadSingleMessageResult CheckCrcAndDebugChannel(byte[] msg)
        {
            lock (Lock)
            {
                var result = ReadSingleMessageResult.passed;

                var sizeOfMessageInBytes = msg.Length;


                // The CRC covers bytes 0 to 265. The expected value is big-endian in bytes 266 and
                // 267.
                int PayloadLength = sizeOfMessageInBytes - 2;
                byte[] Payload = new byte[PayloadLength];
                Array.Copy(msg, Payload, PayloadLength);

                UInt16 expCrcAndDebugChannel = (UInt16)(msg[sizeOfMessageInBytes - 1] | (msg[CrcChecksumIndex] << 8));


                result |= CrcCheck(Payload, expCrcAndDebugChannel);
                result |= DebugChannelCheck(msg);

                return result;
            }
        }

        private ReadSingleMessageResult CrcCheck(byte[] payload, UInt16 expectedCrc)
        {
            lock (Lock)
            {
                if (CRC.CRC16_CCITT_0x1D0F(payload) == expectedCrc)
                {
                    return ReadSingleMessageResult.passed;
                }
                else
                {
                    return ReadSingleMessageResult.crcInvalid;
                }
            }
        }

        /// <summary>
        /// Bytes 256 and 257 are the last channel word. A frame passes only when that word reads
        /// 0x7FFF or 0x3FFF.
        /// </summary>
        private ReadSingleMessageResult DebugChannelCheck(byte[] singleDataSet)
        {
            lock (Lock)
            {
                if (singleDataSet[256] == 0x7F && singleDataSet[257] == 0xFF
                    || singleDataSet[256] == 0x3F && singleDataSet[257] == 0xFF)
                {
                    return ReadSingleMessageResult.passed;
                }
                else
                {
                    return ReadSingleMessageResult.debugChannelInvalid;
                }
            }
        }

        private bool IsConnectedAndCanRead(System.Net.Sockets.TcpClient tcpClient)
        {
            lock (Lock)
            {
                return tcpClient.Connected && tcpClient.GetStream().CanRead;
            }
        }

        private bool IsNotConnected(System.Net.Sockets.TcpClient tcpClient)
        {
            lock (Lock)
            {
                return !tcpClient.Connected;
            }
        }

        /// <summary>
        /// Decodes big-endian 16-bit pairs. A trailing odd byte is dropped.
        /// </summary>
        private short[] ByteArrayToShort(byte[] ByteArray)
        {
            lock (Lock)
            {
                var size = ByteArray.Count() / 2;
                short[] result = new short[size];
                for (int i = 0; i < size; i++)
                {
                    int index = i * 2;
                    result[i] = (Int16)((ByteArray[index + 1]) | (ByteArray[index] << 8));
                }
                return result;
            }
        }

        public long GetPublisherTicks()
        {
            return System.Threading.Interlocked.Read(ref PublisherTicks);
        }
    }

#if MESSY_STANDALONE // repeats 003's copy, which the build uses
    /// <summary>
    /// Registers subscribers and creates one publisher per device address with the shared manager.
    /// </summary>
    internal sealed class AnalogStreamApiCore
    {
        private readonly EventAggregator eventAggregator = SubscriberManagement.EventAggregatorSingleton.Instance;
        private readonly SubscriberManagement.PublisherSubscriberManager manager = SubscriberManagement.PublisherSubscriberManagerSingleton.Instance;

        public AnalogStreamApiCore()
        {
            System.Threading.ThreadPool.SetMinThreads(100, 50); // Not sure if this has an effect. It was in the old AnalogStreamer-Parallel-Stream Version. Maybe because no subscriptions were running before?
        }

        #region API

        /// <summary>
        /// Mit dieser Methode kann das Streamen von Analogdaten in eine Datei gestartet werden.
        /// Mit dem StreamIdentifier kann das Streaming identifiziert werden. Unter der selben ID wird auch die Datei gespeichert.
        /// Mit der Subscription-Klasse kann definiert werden, welche Analogdaten gestreamt werden sollen.
        /// </summary>
        public void StartFileStreaming(string StreamIdentifier, AnalogSubscriptionList subscription, TdmsFileDefinitionWrapper tdmsFileDescription)
        {
            var subscriber = SubscriberFactory.BuildAnalogFileStreamer(eventAggregator, StreamIdentifier, subscription.subscribedSources, tdmsFileDescription);

            manager.AddSubscriber(subscriber);


            #region AutomatedPublishing

            var AnalogMessageSubscription = subscriber.GetSubscription<GenericSubscriber.AnalogChannelSubscription>();

            AddPublisher(AnalogMessageSubscription);

            #endregion
        }

        public void StartFileStreamingWithCan(string StreamIdentifier,
                                                           TdmsFileDefinitionWrapper tdmsFile,
                                                           TdmsMapping mapping,
                                                           AnalogSubscriptionList subscription,
                                                           MesSyCanLinSubscriptionDetails canSubscription,
                                                           XnetFileWrapper xnetFile)

        {
            // Built by hand here, not by the factory, because the composite carries both an analog
            // and a CAN/LIN subscription.
            var AnalogMessageSubscription = new GenericSubscriber.AnalogChannelSubscription(subscription.subscribedSources);
            var subscriptionAggregat = new SubscriptionAggregat();
            subscriptionAggregat.Add(AnalogMessageSubscription);
            subscriptionAggregat.Add(canSubscription);

            var canTdmsConverter = new CanTdmsConverter(xnetFile, mapping, canSubscription);

            var subscriber = new SubscriberManagement.SubscriberComposite(StreamIdentifier,
                                                            new GenericSubscriber.FileStreamer(eventAggregator,
                                                                new GenericSubscriber.TdmsFileTypeStrategy(AnalogMessageSubscription, tdmsFile.fileDescription, canTdmsConverter)),
                                                            subscriptionAggregat);
            manager.AddSubscriber(subscriber);
            AddPublisher(canSubscription);
            AddPublisher(AnalogMessageSubscription);
        }

        void AddPublisher(MesSyCanLinSubscriptionDetails subscriptionDetails)
        {
            foreach (var item in subscriptionDetails.SubscribedDevices)
            {
                // The key is the IP plus "_CanLin", so CAN and analog publishers for the same
                // device get separate keys.
                manager.AddPublisher(item.IpAddress + "_CanLin", new MesSyCanLinPublisherAutom(eventAggregator, item.IpAddress, item.Port));
            }
        }

        void AddPublisher(GenericSubscriber.AnalogChannelSubscription AnalogMessageSubscription)
        {
            // Adds one publisher per subscribed channel entry. Channels that share an IP produce
            // repeated keys, and how the manager handles a repeated key is decided there.
            foreach (var ipAdrr in AnalogMessageSubscription.subscribedChannel)
            {
                manager.AddPublisher(ipAdrr.IpAddress + "_ANALOG", new AnalogStreamPublisher(eventAggregator, ipAdrr.IpAddress, ipAdrr.Port));
            }
        }

        /// <summary>
        /// Mit dieser Methode kann ein sogennanter "Tracer" für eine bestimmte Zeit gestartet werden.
        /// Entspricht im Grund einer anderen Datei, die nur für einen bestimmten Zeitraum gestreamt wird.
        /// Mit dem StreamIdentifier kann der "Tracer" identifiziert werden. Unter der selben ID wird auch die Datei gespeichert.
        /// Unter TracingTimeInSeconds kann definiert werden, wie lange die "Tracer" Datei gestremt werden soll.
        /// </summary>
        public void StartTrace(string StreamIdentifier, AnalogSubscriptionList subscription, TdmsFileDefinitionWrapper tdmsFileDescription, int TracingTimeInSeconds)
        {
            var subscriber = SubscriberFactory.BuildAnalogEventTracer(eventAggregator, StreamIdentifier, subscription.subscribedSources, tdmsFileDescription, TracingTimeInSeconds);

            manager.AddSubscriber(subscriber);


            #region AutomatedPublishing

            var AnalogMessageSubscription = subscriber.GetSubscription<GenericSubscriber.AnalogChannelSubscription>();

            AddPublisher(AnalogMessageSubscription);

            #endregion
        }


        private List<string> GetDistinctIpAddresses(GenericSubscriber.AnalogChannelSubscription AnalogMessageSubscription)
        {
            return AnalogMessageSubscription.subscribedChannel
                            .Select(x => x.IpAddress)
                            .Distinct()
                            .ToList();
        }
        #endregion
    }
#endif

    /// <summary>
    /// Fluent builder. Any part that is never set is passed to SubscriberComposite as null.
    /// </summary>
    class SubscriberBuilder
    {
        private string identifier;
        private IGenericSubscriber subscriber;
        private ISubscription subscription;

        public SubscriberBuilder AddIdentifier(string identifier)
        {
            this.identifier = identifier;
            return this;
        }

        public SubscriberBuilder AddSubscriber(IGenericSubscriber subscriber)
        {
            this.subscriber = subscriber;
            return this;
        }

        public SubscriberBuilder AddSubscription(ISubscription subscription)
        {
            this.subscription = subscription;
            return this;
        }

        public SubscriberManagement.SubscriberComposite Build()
        {
            return new SubscriberManagement.SubscriberComposite(identifier, subscriber, subscription);
        }
    }

    class SubscriberFactory
    {
        public static SubscriberManagement.SubscriberComposite BuildAnalogFileStreamer(EventAggregator eventAggregator, string streamIdentifier, List<GenericSubscriber.SubscribedAnalogChannel> subscription, TdmsFileDefinitionWrapper tdmsFile)
        {
            var AnalogMessageSubscription = new GenericSubscriber.AnalogChannelSubscription(subscription);

            var builder = new SubscriberBuilder();

            return builder.AddIdentifier(streamIdentifier)
                          .AddSubscriber(new GenericSubscriber.FileStreamer(eventAggregator, new GenericSubscriber.TdmsFileTypeStrategy(AnalogMessageSubscription, tdmsFile.fileDescription)))
                          .AddSubscription(AnalogMessageSubscription)
                          .Build();
        }

        /// <summary>
        /// Same as the file streamer, but the subscriber is an event tracer limited to
        /// TracingTimeInSeconds. Its last argument is null.
        /// </summary>
        public static SubscriberManagement.SubscriberComposite BuildAnalogEventTracer(EventAggregator eventAggregator, string streamIdentifier, List<GenericSubscriber.SubscribedAnalogChannel> subscription, TdmsFileDefinitionWrapper tdmsFile, int TracingTimeInSeconds)
        {
            var AnalogMessageSubscription = new GenericSubscriber.AnalogChannelSubscription(subscription);

            var builder = new SubscriberBuilder();

            return builder.AddIdentifier(streamIdentifier)
                          .AddSubscriber(new MesSyEventTracer(eventAggregator, AnalogMessageSubscription, TracingTimeInSeconds, null))
                          .AddSubscription(AnalogMessageSubscription)
                          .Build();
        }
    }
}
