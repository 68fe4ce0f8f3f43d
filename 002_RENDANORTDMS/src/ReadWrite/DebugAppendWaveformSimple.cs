/*
 * Runs a standalone check of appending analog waveforms to a TDMS file. Main builds three
 * five-sample waveforms. CreateFile makes the file with one group of three double channels and
 * appends the waveforms once with write options. AppendWaveToFile looks the channels up by name
 * and appends the same waveforms again, and CloseFile closes the file. Each channel therefore
 * receives the five samples twice.
 */
using NationalInstruments;
using NationalInstruments.Tdms;
using System.Collections.Generic;
using System.IO;

namespace RENDANOR.TDMS.ReadWrite
{
    internal class DebugAppendWaveformSimple
    {
        private static void Main(string[] args)
        {
            // File.Delete does nothing for an absent file, so each run starts without the earlier
            // data file or its index.
            File.Delete("C:\\Temp\\streaming1.tdms");
            File.Delete("C:\\Temp\\streaming1.tdms_index");
            double[] array = new
           double[5]
            {
      15.0,
      12.0,
      20.0,
      0.0,
      5.0
            };
            List<AnalogWaveform<double>> analogWaveformList = new
           List<AnalogWaveform<double>>();
            List<TdmsAnalogWaveformWriteOptions> waveformWriteOptionsList = new
           List<TdmsAnalogWaveformWriteOptions>();
            for (int index = 0; index < 3; ++index)
            {
                AnalogWaveform<double> analogWaveform = new AnalogWaveform<double>(0);
                analogWaveform.Append(array);
                // Each waveform gets linear scale parameters index and minus index, so channel 0
                // gets (0, 0), channel 1 gets (1, -1) and channel 2 gets (2, -2) over identical
                // raw samples.
                analogWaveform.ScaleMode = WaveformScaleMode.CreateLinearMode((double)
               index, (double) -index);
                TdmsAnalogWaveformWriteOptions waveformWriteOptions = new
               TdmsAnalogWaveformWriteOptions(TdmsSaveFile.Always, true, "",
               TdmsWaveformTimingType.WfIncrement);
                waveformWriteOptionsList.Add(waveformWriteOptions);
                analogWaveformList.Add(analogWaveform);
            }
            DebugAppendWaveformSimple.CloseFile(DebugAppendWaveformSimple.CreateFile
           (analogWaveformList.ToArray(), waveformWriteOptionsList.ToArray()));
        }

        private static TdmsFile CreateFile(AnalogWaveform<double> [] waveforms,
       TdmsAnalogWaveformWriteOptions [] writeOptions)
        {
            // Buffering is disabled and AutoSave is set, and CreateIndexFile produces the
            // .tdms_index companion that Main deletes at the start.
            TdmsFile tdmsFile = new TdmsFile("C:\\Temp\\streaming1.tdms", new
           TdmsFileOptions()
            {
                FileFormat = TdmsFileFormat.Version21,
                BufferingDisabled = true,
                CreateIndexFile = true
            })
            {
                AutoSave = true
            };
            TdmsChannelGroup tdmsChannelGroup1 = tdmsFile.AddChannelGroup
           ("Channel Group");
            TdmsChannel [] tdmsChannelArray = new TdmsChannel[3];
            for (int index = 0; index < 3; ++index)
                tdmsChannelArray[index] = tdmsChannelGroup1.AddChannel(string.Format
               ("Channel {0}", (object) index.ToString()), TdmsDataType.Double);
            tdmsChannelGroup1.AppendAnalogWaveforms<double>(tdmsChannelArray,
           waveforms, writeOptions);
            DebugAppendWaveformSimple.AppendWaveToFile(waveforms, tdmsFile);
            return tdmsFile;
        }

        private static void AppendWaveToFile(AnalogWaveform<double> [] waveforms,
       TdmsFile tdmsFile)
        {
            // The channels are fetched by the names that CreateFile formats as Channel 0 to
            // Channel 2, so renaming them there breaks these lookups; this second append passes no
            // write options.
            TdmsChannelGroup channelGroup = tdmsFile.GetChannelGroup("Channel Group");
            TdmsChannel [] channels = new TdmsChannel [3];
            IList<TdmsChannel> channels1 = channelGroup.GetChannels();
            channels [0] = channelGroup.GetChannel("Channel 0");
            channels [1] = channelGroup.GetChannel("Channel 1");
            channels [2] = channelGroup.GetChannel("Channel 2");
            channelGroup.AppendAnalogWaveforms<double>(channels, waveforms);
        }

        private static void CloseFile(TdmsFile file) => file.Close();
    }
}
