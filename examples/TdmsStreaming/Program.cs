using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;
using TdmsSupportedDataTypes = RENDANOR.TDMS.ReadWrite.TdmsSupportedDataTypes;

namespace TdmsStreaming
{
    /// <summary>
    /// Publishes analog device messages and CAN messages through the EventAggregator, streams the
    /// analog ones to a TDMS file and the CAN ones to an ASCII file with FileStreamer, then reads
    /// the TDMS file back. Usage: TdmsStreaming.exe [output directory]
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            // A relative argument is resolved against the current directory; both files are looked
            // up again in this same directory after streaming.
            string directory = Path.GetFullPath(args.Length > 0 ? args[0] : "TdmsStreamingOutput");
            const string device = "127.0.0.10";
            const int port = 5000;

            var eventAggregator = new EventAggregator();
            var publisher = new Publisher(eventAggregator);

            // Analog channels 0 and 1 of the device go to group "Analog"; channel 0 is scaled
            // from mV to V, so its TDMS channel holds doubles.
            var analogSubscription = new AnalogChannelSubscription(new List<SubscribedAnalogChannel>
            {
                new SubscribedAnalogChannel(device, port, 0, new TdmsFileDestination("Analog", "Voltage")),
                new SubscribedAnalogChannel(device, port, 1, new TdmsFileDestination("Analog", "Raw")),
            });
            var tdmsFile = new TdmsFileDescription();
            // The read-back finds this file with the pattern analog_*.tdms, so the name must keep
            // the analog_ prefix and the .tdms extension.
            tdmsFile.AddFileProperties(Path.Combine(directory, "analog_<date>_<time>.tdms"), "tdms", "Example", "Analog stream", "TdmsStreaming", "RENDANOR", 10);
            tdmsFile.AddChannelGroup("Analog", "Analog device " + device);
            tdmsFile.AddChannel("Analog", "Voltage", "Channel 0", "V", (int)TdmsSupportedDataTypes.Double);
            tdmsFile.AddChannel("Analog", "Raw", "Channel 1", "mV", (int)TdmsSupportedDataTypes.Int16);
            // Factor 0.001 with offset 0.0 turns the mV samples into V: a channel 0 sample of 3000
            // mV reads back as 3 V.
            tdmsFile.AddScaling("Analog", "Voltage", 0.001, 0.0);
            // 0.001 s matches the 1 ms step between the timestamps built below.
            tdmsFile.AddProperty("Analog", "Voltage", "wf_increment", 0.001);
            tdmsFile.AddProperty("Analog", "Raw", "wf_increment", 0.001);

            var tdmsStreamer = new FileStreamer(eventAggregator, new TdmsFileTypeStrategy(analogSubscription, tdmsFile));
            tdmsStreamer.Subscribe<EventAggregatorMessage>(analogSubscription);

            var canSubscription = new SubscriptionList(new List<string> { "CAN1" });
            var asciiStreamer = new FileStreamer(eventAggregator, new AsciiFileTypeStrategy(null, canSubscription, Path.Combine(directory, "can_<date>_<time>.asc"), 1024 * 1024));
            asciiStreamer.Subscribe<EventAggregatorMessage>(canSubscription);

            // Two blocks of 4 data sets; the samples of both channels are interleaved.
            DateTime start = new DateTime(2024, 5, 6, 12, 0, 0, DateTimeKind.Utc);
            // 8 data sets in all. Channel 0 gets 0, 1000, …, 7000, channel 1 gets 0 to 7, and the
            // timestamps run from start + 0 ms to start + 7 ms.
            for (int block = 0; block < 2; block++)
            {
                var samples = new short[8];
                var timestamps = new List<DateTime>();
                for (int set = 0; set < 4; set++)
                {
                    // Even indexes hold channel 0 and odd ones hold channel 1. The largest value,
                    // 7000, fits in a short.
                    samples[set * 2] = (short)(1000 * (block * 4 + set));
                    samples[set * 2 + 1] = (short)(block * 4 + set);
                    timestamps.Add(start.AddMilliseconds(block * 4 + set));
                }
                // 4 data sets × 2 channels gives the 8 samples filled above.
                publisher.PublishMessage<EventAggregatorMessage>(new AnalogDeviceMessage<short>(samples, TdmsSupportedDataTypes.Int16, 4, 2, timestamps, new TcpIpDevicePublicationDetails(device, port)));

                publisher.PublishMessage<EventAggregatorMessage>(new GenericCanMessage(new GenericCanMessageStruct
                {
                    Interface = "CAN1", CanId = 0x123, TimeStamp = start.AddMilliseconds(block), IsRxMessage = true, DLC = 3, Data = new byte[] { 1, 2, (byte)block }
                }));
                // Not subscribed: the ASCII file must not get it.
                publisher.PublishMessage<EventAggregatorMessage>(new GenericCanMessage(new GenericCanMessageStruct
                {
                    Interface = "CAN2", CanId = 0x7FF, TimeStamp = start, IsRxMessage = false, DLC = 1, Data = new byte[] { 9 }
                }));
            }

            tdmsStreamer.Unsubscribe<EventAggregatorMessage>();
            asciiStreamer.Unsubscribe<EventAggregatorMessage>();

            // Earlier runs can leave more files here, so the name that sorts last is taken; Last
            // throws InvalidOperationException when no file matches.
            string tdmsPath = Directory.GetFiles(directory, "analog_*.tdms").OrderBy(f => f).Last();
            var reader = new RENDANOR.TDMS.ReadWrite.TdmsReaderWriter();
            reader.OpenFile(tdmsPath);
            reader.GetStandardFileProperties(out string name, out string title, out string author, out string description);
            reader.GetProperty("Analog", "Voltage", "wf_start_time", out NationalInstruments.PrecisionDateTime startTime);
            reader.GetProperty("Analog", "Voltage", "wf_increment", out double increment);
            Console.WriteLine("TDMS file:    " + tdmsPath);
            Console.WriteLine("File:         " + name + " / " + title + " / " + author + " / " + description);
            Console.WriteLine("Timing:       wf_start_time " + startTime + ", wf_increment " + increment + " s");
            // The read types must match the channel types declared above: Double for Voltage,
            // Int16 for Raw.
            Console.WriteLine("Analog/Voltage [V]:  " + string.Join(" ", reader.GetChannelData<double>("Analog", "Voltage")));
            Console.WriteLine("Analog/Raw [mV]:     " + string.Join(" ", reader.GetChannelData<short>("Analog", "Raw")));
            reader.CloseFile();

            // Found by pattern the same way as the TDMS file.
            string asciiPath = Directory.GetFiles(directory, "can_*.asc").OrderBy(f => f).Last();
            Console.WriteLine("ASCII file:   " + asciiPath);
            Console.Write(File.ReadAllText(asciiPath));
        }
    }
}
