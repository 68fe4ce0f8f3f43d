using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MesSyStreaming.TestStandInterface;
using EventAggregator = RENDANOR.EventMessaging.EventAggregator;
using EventAggregatorMessage = RENDANOR.EventMessaging.EventAggregatorMessage;
using RENDANOR.EventMessaging.GenericSubscriber;
using RENDANOR.EventMessaging.SubscriberManagement;
using RENDANOR.Helper;
using RENDANOR.TDMS.ReadWrite;
using Xunit;

namespace RENDANOR.Tests.MesSyStreaming
{
    public class AnalogStreamApiTests : IDisposable
    {
        readonly string directory = Path.Combine(Path.GetTempPath(), "rendanor-messy-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(directory))
                Directory.Delete(directory, true);
        }

        /// <summary>
        /// The analog device: a listener on a free loopback port.
        /// </summary>
        static TcpListener Device(out int port)
        {
            var device = new TcpListener(IPAddress.Loopback, 0);
            device.Start();
            port = ((IPEndPoint)device.LocalEndpoint).Port;
            return device;
        }

        /// <summary>
        /// One record of the analog device: 129 big-endian channels (the last one 0x7FFF), the
        /// time in microseconds since 1904 and the CRC, both big-endian.
        /// </summary>
        static byte[] Record(short channel0, short channel1, DateTime time)
        {
            var record = new byte[268];
            record[0] = (byte)(channel0 >> 8); record[1] = (byte)channel0;
            record[2] = (byte)(channel1 >> 8); record[3] = (byte)channel1;
            record[256] = 0x7F; record[257] = 0xFF;
            ulong micros = (ulong)((time - new DateTime(1904, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks / 10);
            for (int i = 0; i < 8; i++) record[258 + i] = (byte)(micros >> (56 - 8 * i));
            var payload = new byte[266];
            Array.Copy(record, payload, 266);
            ushort crc = CRC.CRC16_CCITT_0x1D0F(payload);
            record[266] = (byte)(crc >> 8); record[267] = (byte)crc;
            return record;
        }

        [Fact]
        public void FileStream_StartsOnTheDeviceAndStopsIntoAClosedTdmsFile()
        {
            Assert.Equal(0xE5CC, CRC.CRC16_CCITT_0x1D0F(System.Text.Encoding.ASCII.GetBytes("123456789")));
            var device = Device(out int port);
            var start = new DateTime(2024, 2, 2, 9, 0, 0, DateTimeKind.Utc);
            var badRecord = Record(7, 7, start);
            badRecord[267] ^= 1;
            var sent = new ManualResetEventSlim();
            var deviceTask = System.Threading.Tasks.Task.Run(() =>
            {
                using (var client = device.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    foreach (var record in new[] { Record(100, -5, start), Record(200, -6, start.AddMilliseconds(1)), badRecord })
                        stream.Write(record, 0, record.Length);
                    sent.Set();
                    // The publisher ends the stream with 0xFF.
                    Assert.Equal(0xFF, stream.ReadByte());
                }
            });

            var subscription = new AnalogSubscriptionList();
            subscription.AddSubscription("127.0.0.1", port, 0, "Analog", "A0");
            subscription.AddSubscription("127.0.0.1", port, 1, "Analog", "A1");
            var file = new TdmsFileDefinitionWrapper();
            file.AddFileProperties(Path.Combine(directory, "stream.tdms"), "tdms", "n", "d", "t", "a", 10);
            file.AddChannelGroup("Analog", "");
            file.AddChannel("Analog", "A0", "", "V", (int)TdmsSupportedDataTypes.Int16);
            file.AddChannel("Analog", "A1", "", "V", (int)TdmsSupportedDataTypes.Int16);

            AnalogStreamApi.StartFileStreaming("analog-test", subscription, file);
            Assert.Equal(StreamType.Analog, CommonApi.GetStreamType("analog-test"));
            Assert.True(sent.Wait(5000));
            // Two more timer ticks after the device has sent: the records are read and published.
            long ticks = CommonApi.GetPublisherTicks("analog-test");
            for (int i = 0; i < 50 && CommonApi.GetPublisherTicks("analog-test") < ticks + 2; i++) Thread.Sleep(100);
            Assert.True(CommonApi.StopStreaming("analog-test"));
            Assert.False(CommonApi.StopStreaming("analog-test"));
            Assert.True(deviceTask.Wait(5000));
            device.Stop();

            var reader = new TdmsReaderWriter();
            reader.OpenFile(Path.Combine(directory, "stream.tdms"));
            // A record with a bad CRC is kept as all -1.
            Assert.Equal(new short[] { 100, 200, -1 }, reader.GetChannelData<short>("Analog", "A0"));
            Assert.Equal(new short[] { -5, -6, -1 }, reader.GetChannelData<short>("Analog", "A1"));
            reader.GetProperty("Analog", "A0", "wf_start_time", out NationalInstruments.PrecisionDateTime startTime);
            Assert.Equal(start, startTime.DateTime);
            reader.CloseFile();
        }

        /// <summary>
        /// MesSyStreaming's own publisher of the analog device, an internal class of that assembly.
        /// </summary>
        static IAutomatedPublisher AnalogStreamPublisher(EventAggregator aggregator, int port) =>
            (IAutomatedPublisher)Activator.CreateInstance(Type.GetType("MesSyStreaming.TestStandInterface.AnalogStreamPublisher, MesSyStreaming", true), aggregator, "127.0.0.1", port);

        [Fact]
        public void AnalogStreamPublisher_PublishesEachRecordAsOneDataSetWithItsTime()
        {
            var device = Device(out int port);
            var start = new DateTime(2024, 2, 2, 9, 0, 0, DateTimeKind.Utc);
            var channel1 = new SubscribedAnalogChannel("127.0.0.1", port, 1, new TdmsFileDestination("Analog", "A1"));
            var aggregator = new EventAggregator();
            var received = new System.Collections.Concurrent.BlockingCollection<EventAggregatorMessage>();
            aggregator.Subscribe<EventAggregatorMessage>(received.Add, new AnalogChannelSubscription(new List<SubscribedAnalogChannel> { channel1 }));
            var publisher = AnalogStreamPublisher(aggregator, port);
            publisher.Connect();
            using (var client = device.AcceptTcpClient())
            {
                var records = Record(100, -5, start).Concat(Record(200, -6, start.AddMilliseconds(1))).ToArray();
                client.GetStream().Write(records, 0, records.Length);
                Assert.True(received.TryTake(out var message, 5000));
                publisher.Disconnect();
                device.Stop();

                var analog = (AnalogDeviceMessage<short>)message;
                Assert.Equal(new[] { start, start.AddMilliseconds(1) }, analog.Timestamps.Select(t => t.ToUniversalTime()));
                Assert.Equal(new short[] { -5, -6 }, analog.GetChannelData(channel1));
            }
        }

        [Fact]
        public void AnalogStreamPublisher_KeepsCountingTicksThatFailed()
        {
            var device = Device(out int port);
            var channel1 = new SubscribedAnalogChannel("127.0.0.1", port, 1, new TdmsFileDestination("Analog", "A1"));
            var aggregator = new EventAggregator();
            // Each published record fails in its subscriber, so each tick with a record fails.
            aggregator.Subscribe<EventAggregatorMessage>(m => throw new InvalidOperationException(), new AnalogChannelSubscription(new List<SubscribedAnalogChannel> { channel1 }));
            var publisher = AnalogStreamPublisher(aggregator, port);
            publisher.Connect();
            using (var client = device.AcceptTcpClient())
            {
                long ticks = publisher.GetPublisherTicks();
                for (int i = 0; i < 50; i++)
                {
                    client.GetStream().Write(Record(100, -5, DateTime.UtcNow), 0, 268);
                    Thread.Sleep(20);
                }
                Assert.True(publisher.GetPublisherTicks() >= ticks + 5);
                publisher.Disconnect();
                device.Stop();
            }
        }

        [Fact]
        public void AnalogStreamPublisher_StopsTickingAfterAFailedConnect()
        {
            var device = Device(out int port);
            device.Stop();
            var publisher = AnalogStreamPublisher(new EventAggregator(), port);
            // Nothing listens, so the connect fails after the timer was started.
            Assert.ThrowsAny<Exception>(publisher.Connect);
            // A tick that was already waiting for Connect may still finish.
            Thread.Sleep(300);
            long ticks = publisher.GetPublisherTicks();
            Thread.Sleep(500);
            Assert.Equal(ticks, publisher.GetPublisherTicks());
            // The failed connect left nothing to shut down.
            publisher.Disconnect();
        }

        [Fact]
        public void Trace_GivesEmptyWaveformsWhenNothingWasTraced()
        {
            var device = Device(out int port);
            var subscription = new AnalogSubscriptionList();
            subscription.AddSubscription("127.0.0.1", port, 0, "Analog", "A0");
            var selection = new AnalogWaveSelection();
            selection.Add(0.001, 1, 0, "A0", "127.0.0.1", port, 0);

            AnalogStreamApi.StartTrace("analog-trace", subscription, 10);
            var waves = CommonApi.GetAnalogWaveforms("analog-trace", selection, GetWaveformOptions.GetWavesSinceLastCall, 0);
            Assert.True(CommonApi.StopStreaming("analog-trace"));
            device.Stop();

            Assert.Equal("A0", Assert.Single(waves).ChannelName);
            Assert.Empty(waves[0].Wave);
        }
    }
}
