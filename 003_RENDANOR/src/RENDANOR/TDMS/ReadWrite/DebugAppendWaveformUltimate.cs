/*
 * Times a console run that writes scaled Int16 data through the TdmsReaderWriter wrapper. It
 * recreates the file, adds a group with three double channels, and sets timing properties and
 * scaling on each channel. It then appends one waveform per channel, saves and closes the file.
 * Every later call reuses the group and channel names given at creation, so they must match
 * exactly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace RENDANOR.TDMS.ReadWrite
{
    class DebugAppendWaveformUltimate
    {
        
        
        static void Main(string[] args)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            File.Delete(@"C:\Temp\streaming1.tdms");
            File.Delete(@"C:\Temp\streaming1.tdms_index");

            TdmsReaderWriter tdmsrw = new TdmsReaderWriter();
            // The data and index files were deleted just before this call, so the file starts
            // empty.
            tdmsrw.CreateFile(@"C:\Temp\streaming1.tdms", true, true, true);

            string ch1 = "ScaledChannel1";
            string ch2 = "ScaledChannel2";
            string ch3 = "ScaledChannel3";
            string channelGroupName = "MyGroup";
            tdmsrw.CreateChannelGroup(channelGroupName);
            tdmsrw.CreateChannel(channelGroupName, ch1, TdmsSupportedDataTypes.Double);
            tdmsrw.CreateChannel(channelGroupName, ch2, TdmsSupportedDataTypes.Double);
            tdmsrw.CreateChannel(channelGroupName, ch3, TdmsSupportedDataTypes.Double);

            DateTime dateTime = DateTime.Now;
            tdmsrw.CreateChannelProperty(channelGroupName, ch1, "TimeStamp", dateTime);
            // A wf_increment of 0.5 together with wf_start_time sets the sample spacing, so the
            // five samples span 0 to 2.0 seconds after the start time.
            tdmsrw.CreateChannelProperty(channelGroupName, ch1, "wf_increment", 0.5);
            tdmsrw.CreateChannelProperty(channelGroupName, ch1, "wf_start_time", dateTime);

            tdmsrw.CreateChannelProperty(channelGroupName, ch2, "TimeStamp", dateTime);
            tdmsrw.CreateChannelProperty(channelGroupName, ch2, "wf_increment", 0.5);
            tdmsrw.CreateChannelProperty(channelGroupName, ch2, "wf_start_time", dateTime);

            tdmsrw.CreateChannelProperty(channelGroupName, ch3, "TimeStamp", dateTime);
            tdmsrw.CreateChannelProperty(channelGroupName, ch3, "wf_increment", 0.5);
            tdmsrw.CreateChannelProperty(channelGroupName, ch3, "wf_start_time", dateTime);

            // Raw Int16 samples.
            short[] int16Samples = { 15, 12, 20, 0, 5 };

            // All three channels share -3 as the second scaling value and differ only in the
            // first, so the same raw samples read back differently on each channel.
            tdmsrw.AddScalingInformation(channelGroupName, ch1, new TdmsChannelScalingInformation(1, -3));
            tdmsrw.AddScalingInformation(channelGroupName, ch2, new TdmsChannelScalingInformation(2, -3));
            tdmsrw.AddScalingInformation(channelGroupName, ch3, new TdmsChannelScalingInformation(3, -3));

            List<Waveform> waveform = new List<Waveform>();
            waveform.Add(new Waveform(channelGroupName, ch1, int16Samples, TdmsSupportedDataTypes.Int16));
            waveform.Add(new Waveform(channelGroupName, ch2, int16Samples, TdmsSupportedDataTypes.Int16));
            waveform.Add(new Waveform(channelGroupName, ch3, int16Samples, TdmsSupportedDataTypes.Int16));
            // The generic type short must match both the Int16 data type and the short[] array
            // passed in each Waveform.
            tdmsrw.AppendWaveforms<short>(waveform);
            tdmsrw.SaveFile();
            
            tdmsrw.CloseFile();
            stopwatch.Stop();

        }
    }
}
