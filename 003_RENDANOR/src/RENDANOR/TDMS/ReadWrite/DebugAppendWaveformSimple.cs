/*
 * Runs a small console test of the TDMS API. It builds three analog waveforms of five double
 * samples each and writes them into a fresh TDMS file with one group of three channels. It then
 * appends them a second time and closes the file. Main prepares the waveforms and the per-channel
 * write options. CreateFile sets up the file and performs both appends, the second through
 * AppendWaveToFile, and CloseFile ends the run.
 */
using NationalInstruments;
using NationalInstruments.Tdms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace RENDANOR.TDMS.ReadWrite
{
    class DebugAppendWaveformSimple
    {
        static void Main(string[] args)
        {
            // Deleting the data and index files first means each run starts from an empty file.
            // File.Delete does not throw when the file is absent.
            File.Delete(@"C:\Temp\streaming1.tdms");
            File.Delete(@"C:\Temp\streaming1.tdms_index");
            double[] samples = { 15, 12, 20, 0, 5 };
            List< AnalogWaveform<double>> aws = new List<AnalogWaveform<double>>();
            List<TdmsAnalogWaveformWriteOptions> waveformOptions = new List<TdmsAnalogWaveformWriteOptions>();
            for (int i = 0; i < 3; i++)
            {
                AnalogWaveform<double> aw = new AnalogWaveform<double>(0);
                aw.Append(samples);
                // Channel i gets a linear scale built from i and -i, so the three channels share
                // the same raw samples but are scaled differently.
                aw.ScaleMode = WaveformScaleMode.CreateLinearMode(i, -i);
                TdmsAnalogWaveformWriteOptions waveformOption = new TdmsAnalogWaveformWriteOptions(TdmsSaveFile.Main, true, "", TdmsWaveformTimingType.Linear);
                waveformOptions.Add(waveformOption);
                aws.Add(aw);
            }

            CloseFile(CreateFile(aws.ToArray(), waveformOptions.ToArray()));

        }

        private static TdmsFile CreateFile(AnalogWaveform<double>[] waveforms, TdmsAnalogWaveformWriteOptions[] writeOptions)
        {
            TdmsFileOptions NationalInstrumentsFileOptions = new TdmsFileOptions();
            NationalInstrumentsFileOptions.FileFormat = TdmsFileFormat.Internal;
            NationalInstrumentsFileOptions.BufferingDisabled = true;
            // This setting produces the .tdms_index file that Main deletes before each run.
            NationalInstrumentsFileOptions.CreateIndexFile = true;

            TdmsFile tdmsfile = new TdmsFile(@"C:\Temp\streaming1.tdms", NationalInstrumentsFileOptions);

            tdmsfile.AutoSave = true;
            TdmsChannelGroup NationalInstrumentsChannelGroup = tdmsfile.AddChannelGroup("Channel Group");
            TdmsChannel[] channels = new TdmsChannel[3];
            for (int i = 0; i < 3; i++)
            {
                // The channels are named "Channel 0" to "Channel 2". AppendWaveToFile looks them
                // up by these exact strings.
                channels[i] = NationalInstrumentsChannelGroup.AddChannel("Channel " + i.ToString(), TdmsDataType.DoubleFloat);
            }
            // First append carries the write options (linear timing, main file).
            NationalInstrumentsChannelGroup.AppendAnalogWaveforms(channels, waveforms, writeOptions);

            // Appends the same waveforms again, this time without write options, so each channel
            // receives the five values twice.
            AppendWaveToFile(waveforms, tdmsfile);
            return tdmsfile;
        }

        private static void AppendWaveToFile(AnalogWaveform<double>[] waveforms, TdmsFile tdmsFile)
        {
                TdmsChannelGroup NationalInstrumentsChannelGroup = tdmsFile.GetChannelGroup("Channel Group");
                IList<TdmsChannel> NationalInstruments_channels = NationalInstrumentsChannelGroup.GetChannels();
                TdmsChannel[] channels = new TdmsChannel[3];
                channels[0] = NationalInstrumentsChannelGroup.GetChannel("Channel 0");
                channels[1] = NationalInstrumentsChannelGroup.GetChannel("Channel 1");
                channels[2] = NationalInstrumentsChannelGroup.GetChannel("Channel 2");
                NationalInstrumentsChannelGroup.AppendAnalogWaveforms(channels, waveforms);
        }

        private static void CloseFile(TdmsFile file)
        {
            file.Close();
        }

    }


}
