/*
 * Runs a standalone check of the TdmsReaderWriter wrapper's multi-channel append. It creates a
 * fresh file and one group with three double channels. It gives each channel timing properties and
 * its own gain and offset. It then appends the same five Int16 samples to all three channels in
 * one AppendWaveforms call before saving and closing. The stopwatch brackets the whole run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace RENDANOR.TDMS.ReadWrite
{
    internal class DebugAppendWaveformUltimate
    {
        private static void Main(string [] args)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            File.Delete("C:\\Temp\\streaming1.tdms");
            File.Delete("C:\\Temp\\streaming1.tdms_index");
            TdmsReaderWriter tdmsReaderWriter = new TdmsReaderWriter();
            // Every later call addresses the group and channels by the name strings created here,
            // so the file, group and channels are made before any property, scaling or data call
            // uses them.
            tdmsReaderWriter.CreateFile("C:\\Temp\\streaming1.tdms", true, true,
           true);
            string channelName1 = "ScaledChannel1";
            string channelName2 = "ScaledChannel2";
            string channelName3 = "ScaledChannel3";
            string name = "MyGroup";
            tdmsReaderWriter.CreateChannelGroup(name);
            tdmsReaderWriter.CreateChannel(name, channelName1,
           TdmsSupportedDataTypes.Double);
            tdmsReaderWriter.CreateChannel(name, channelName2,
           TdmsSupportedDataTypes.Double);
            tdmsReaderWriter.CreateChannel(name, channelName3,
           TdmsSupportedDataTypes.Double);
            // One captured time is reused, so all three channels get the same TimeStamp and
            // wf_start_time, each with a wf_increment of 0.5.
            DateTime now = DateTime.Now;
            tdmsReaderWriter.CreateChannelProperty(name, channelName1, "TimeStamp",
           now);
            tdmsReaderWriter.CreateChannelProperty(name, channelName1, "wf_increment",
           0.5);
            tdmsReaderWriter.CreateChannelProperty(name, channelName1,
           "wf_start_time", now);
            tdmsReaderWriter.CreateChannelProperty(name, channelName2, "TimeStamp",
           now);
            tdmsReaderWriter.CreateChannelProperty(name, channelName2, "wf_increment",
           0.5);
            tdmsReaderWriter.CreateChannelProperty(name, channelName2,
           "wf_start_time", now);
            tdmsReaderWriter.CreateChannelProperty(name, channelName3, "TimeStamp",
           now);
            tdmsReaderWriter.CreateChannelProperty(name, channelName3, "wf_increment",
           0.5);
            tdmsReaderWriter.CreateChannelProperty(name, channelName3,
           "wf_start_time", now);
            double[] numArray1 = new double[5]
            {
      15.0,
      12.0,
      20.0,
      0.0,
      5.0
            };
            short[] numArray2 = new short[5]
            {
        (short) 15,
        (short) 12,
        (short) 20,
        (short) 0,
        (short) 5
            };
            // The three pairs share an offset of -3 and differ only in gain (1, 2 and 3), so the
            // identical raw samples are scaled differently per channel.
            tdmsReaderWriter.AddScalingInformation(name, channelName1, new
           TdmsChannelScalingInformation(1.0, -3.0));
            tdmsReaderWriter.AddScalingInformation(name, channelName2, new
           TdmsChannelScalingInformation(2.0, -3.0));
            tdmsReaderWriter.AddScalingInformation(name, channelName3, new
           TdmsChannelScalingInformation(3.0, -3.0));
            List<Waveform> waveforms = new List<Waveform>();
            // The channels were declared Double, but this data is tagged Int16, and the generic
            // argument in the append below is short to match the short array inside each Waveform.
            waveforms.Add(new Waveform(name, channelName1, (object) numArray2,
           TdmsSupportedDataTypes.Int16));
            waveforms.Add(new Waveform(name, channelName2, (object) numArray2,
           TdmsSupportedDataTypes.Int16));
            waveforms.Add(new Waveform(name, channelName3, (object) numArray2,
           TdmsSupportedDataTypes.Int16));
            tdmsReaderWriter.AppendWaveforms<short>(waveforms);
            tdmsReaderWriter.SaveFile();
            tdmsReaderWriter.CloseFile();
            stopwatch.Stop();
        }
    }
}
