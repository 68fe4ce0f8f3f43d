using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;
using Xunit;
using TdmsSupportedDataTypes = RENDANOR.TDMS.ReadWrite.TdmsSupportedDataTypes;

namespace RENDANOR.Tests.Messaging
{
    /// <summary>
    /// Each test gets its own temp directory, deleted with everything in it afterwards.
    /// </summary>
    public class FileStreamerTests : IDisposable
    {
        readonly string directory = Path.Combine(Path.GetTempPath(), "rendanor-filestreamer-" + Guid.NewGuid().ToString("N"));

        public void Dispose() => Directory.Delete(directory, true);

        [Fact]
        public void AsciiStream_RollsOverToIndexedFilesAtTheSizeLimit()
        {
            var aggregator = new EventAggregator();
            var subscription = new SubscriptionList(new List<string> { "CAN1" });
            // No tags: every rolled file gets the next free "(n)" name.
            var streamer = new FileStreamer(aggregator, new AsciiFileTypeStrategy(null, subscription, Path.Combine(directory, "trace.asc"), 150));
            streamer.Subscribe<EventAggregatorMessage>(subscription);
            // The time column is this date in seconds since 0001-01-01 with four decimals:
            // 2024-01-01 gives 63839664000.0000.
            var time = new DateTime(2024, 1, 1);
            for (int i = 0; i < 60; i++)
            {
                // Pauses let the queued writes reach the disk, where the size is checked.
                if (i % 10 == 9) System.Threading.Thread.Sleep(500);
                // Message 2 goes out on CAN2 and is filtered away; even messages are Rx. DLC 9
                // with 12 data bytes is written as length 12 with all 12 bytes.
                aggregator.Publish<EventAggregatorMessage>(new GenericCanMessage(new GenericCanMessageStruct { Interface = i == 2 ? "CAN2" : "CAN1", CanId = 0x100u + (uint)i, TimeStamp = time, IsRxMessage = i % 2 == 0, DLC = 9, Data = Enumerable.Range(0, 12).Select(b => (byte)b).ToArray() }));
            }
            // Matched through its Interface "CAN1", so it is the 60th line next to 59 CAN
            // messages.
            aggregator.Publish<EventAggregatorMessage>(new GenericLinMessage(new GenericLinMessageStruct { Interface = "CAN1", TimeStamp = time, Data = new byte[] { 0x21, 0xAA } }));
            // The files are read only after Unsubscribe; the assertions take every queued write to
            // be on disk by then.
            streamer.Unsubscribe<EventAggregatorMessage>();

            // This list and the expected names are sorted the same way, so "(10)" and "(2)" land
            // in the same places on both sides.
            var files = Directory.GetFiles(directory).Select(Path.GetFileName).OrderBy(f => f).ToList();
            var lines = files.SelectMany(f => File.ReadAllLines(Path.Combine(directory, f))).ToList();

            // The limit is checked against what reached the disk (the 2 KB write buffer and the
            // queued writes let a file grow well past it); each rolled file takes the next free
            // "(n)" name in the same directory.
            Assert.True(files.Count >= 2);
            Assert.Equal(new[] { "trace.asc" }.Concat(Enumerable.Range(1, files.Count - 1).Select(n => "trace(" + n + ").asc")).OrderBy(f => f), files);
            Assert.Equal(60, lines.Count);
            Assert.DoesNotContain(lines, l => l.Contains("0x102"));
            // The interface is padded to 15 characters and the id to 12; every data byte is
            // followed by a space.
            Assert.Equal("63839664000.0000\tCAN1           \t0x100       \tRx   d\t12\t00 01 02 03 04 05 06 07 08 09 0A 0B ", File.ReadAllLines(Path.Combine(directory, "trace.asc"))[0]);
            // The LIN line has no id column and shows Tx, as IsRxMessage was left unset.
            Assert.Contains("63839664000.0000\tCAN1           \tTx   d\t2\t21 AA ", lines);
        }

        [Fact]
        public void TdmsStream_WritesSubscribedAnalogChannelsWithScaling()
        {
            var aggregator = new EventAggregator();
            var subscription = new AnalogChannelSubscription(new List<SubscribedAnalogChannel>
            {
                new SubscribedAnalogChannel("127.0.0.1", 5000, 1, new TdmsFileDestination("Analog", "Scaled")),
                new SubscribedAnalogChannel("127.0.0.1", 5000, 0, new TdmsFileDestination("Analog", "Raw")),
            });
            var description = new TdmsFileDescription();
            description.AddFileProperties(Path.Combine(directory, "analog.tdms"), "tdms", "N", "D", "T", "A", 1);
            description.AddChannelGroup("Analog", "device");
            description.AddChannel("Analog", "Scaled", "", "V", (int)TdmsSupportedDataTypes.Double);
            description.AddChannel("Analog", "Raw", "", "mV", (int)TdmsSupportedDataTypes.Int16);
            // Scaled value = raw x 0.5 + 1: channel 1 raw 20 and 40 become 11 and 21.
            description.AddScaling("Analog", "Scaled", 0.5, 1);
            // An empty channel name puts the property on the group; it is read back the same way.
            description.AddProperty("Analog", "", "site", "bench 3");
            var streamer = new FileStreamer(aggregator, new TdmsFileTypeStrategy(subscription, description));
            streamer.Subscribe<EventAggregatorMessage>(subscription);
            var start = new DateTime(2024, 1, 1, 8, 0, 0, DateTimeKind.Utc);

            for (int block = 0; block < 2; block++)
            {
                // Two data sets of channels 0 and 1, interleaved.
                aggregator.Publish<EventAggregatorMessage>(new AnalogDeviceMessage<short>(new short[] { 10, 20, 30, 40 }, TdmsSupportedDataTypes.Int16, 2, 2, new List<DateTime> { start.AddSeconds(block), start }, new TcpIpDevicePublicationDetails("127.0.0.1", 5000)));
            }
            aggregator.Publish<EventAggregatorMessage>(new AnalogDeviceMessage<short>(new short[] { 99, 99 }, TdmsSupportedDataTypes.Int16, 1, 2, new List<DateTime> { start }, new TcpIpDevicePublicationDetails("127.0.0.9", 5000)));
            streamer.Unsubscribe<EventAggregatorMessage>();

            var reader = new RENDANOR.TDMS.ReadWrite.TdmsReaderWriter();
            reader.OpenFile(Path.Combine(directory, "analog.tdms"));
            // Four values per channel: two samples from each of the two blocks, none from the
            // unsubscribed device.
            Assert.Equal(new double[] { 11, 21, 11, 21 }, reader.GetChannelData<double>("Analog", "Scaled"));
            Assert.Equal(new short[] { 10, 30, 10, 30 }, reader.GetChannelData<short>("Analog", "Raw"));
            Assert.True(reader.GetProperty("Analog", "", "site", out string site));
            Assert.Equal("bench 3", site);
            // Only the first message of a file writes the start time.
            reader.GetProperty("Analog", "Raw", "wf_start_time", out NationalInstruments.PrecisionDateTime startTime);
            Assert.Equal(start, startTime.DateTime);
            reader.CloseFile();
        }

        [Fact]
        public void TdmsStream_WritesAChannelMessageOnlyToItsDevicesChannel()
        {
            var aggregator = new EventAggregator();
            // A channel message is matched by address and channel number, so a value goes only to
            // its own device's channel.
            var subscription = new AnalogChannelSubscription(new List<SubscribedAnalogChannel>
            {
                new SubscribedAnalogChannel("127.0.0.1", 5000, 1, new TdmsFileDestination("Analog", "A1")),
                new SubscribedAnalogChannel("127.0.0.2", 5000, 1, new TdmsFileDestination("Analog", "B1")),
                new SubscribedAnalogChannel("127.0.0.2", 5000, 2, new TdmsFileDestination("Analog", "B2")),
            });
            var description = new TdmsFileDescription();
            description.AddFileProperties(Path.Combine(directory, "channels.tdms"), "tdms", "N", "D", "T", "A", 1);
            description.AddChannelGroup("Analog", "devices");
            foreach (var channel in new[] { "A1", "B1", "B2" })
                description.AddChannel("Analog", channel, "", "V", (int)TdmsSupportedDataTypes.Int16);
            var streamer = new FileStreamer(aggregator, new TdmsFileTypeStrategy(subscription, description));
            streamer.Subscribe<EventAggregatorMessage>(subscription);

            // Channel 1 of both devices, then channel 2 of the device that has only channel 1 subscribed.
            aggregator.Publish<EventAggregatorMessage>(new AnalogChannelMessage(new short[] { 1 }, TdmsSupportedDataTypes.Int16, new AnalogChannelPublicationDetails("127.0.0.1", 5000, 1)));
            aggregator.Publish<EventAggregatorMessage>(new AnalogChannelMessage(new short[] { 2 }, TdmsSupportedDataTypes.Int16, new AnalogChannelPublicationDetails("127.0.0.2", 5000, 1)));
            aggregator.Publish<EventAggregatorMessage>(new AnalogChannelMessage(new short[] { 3 }, TdmsSupportedDataTypes.Int16, new AnalogChannelPublicationDetails("127.0.0.1", 5000, 2)));
            streamer.Unsubscribe<EventAggregatorMessage>();

            var reader = new RENDANOR.TDMS.ReadWrite.TdmsReaderWriter();
            reader.OpenFile(Path.Combine(directory, "channels.tdms"));
            Assert.Equal(new short[] { 1 }, reader.GetChannelData<short>("Analog", "A1"));
            Assert.Equal(new short[] { 2 }, reader.GetChannelData<short>("Analog", "B1"));
            // B2 exists in the file but receives nothing.
            Assert.Empty(reader.GetChannelData<short>("Analog", "B2"));
            reader.CloseFile();
        }
    }
}
