/*
 * Runs a standalone check of changing a channel's scaling between appends. A fresh file gets one
 * double channel with timing properties. The same five Int16 samples are appended under the pair
 * (2, -10), and again after a second pair (0.5, -1000) is added. The file is then saved and
 * closed.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace RENDANOR.TDMS.ReadWrite
{
    internal class DebugScalingProgram
    {
        private static void Main(string [] args)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            // The loop runs once; a larger bound repeats the whole cycle on the same path, and
            // each pass deletes the previous output before recreating it.
            for (int index = 0; index < 1; ++index)
            {
                File.Delete("C:\\Temp\\streaming1.tdms");
                File.Delete("C:\\Temp\\streaming1.tdms_index");
                TdmsReaderWriter tdmsReaderWriter = new TdmsReaderWriter();
                tdmsReaderWriter.CreateFile("C:\\Temp\\streaming1.tdms", true, true,
               true);
                string channelName = "MyChannel";
                string name = "MyGroup";
                tdmsReaderWriter.CreateChannelGroup(name);
                tdmsReaderWriter.CreateChannel(name, channelName,
               TdmsSupportedDataTypes.Double);
                tdmsReaderWriter.CreateChannelProperty(name, channelName, "TimeStamp",
               DateTime.Now);
                tdmsReaderWriter.CreateChannelProperty(name, channelName,
                "wf_increment", 0.5);
                tdmsReaderWriter.CreateChannelProperty(name, channelName,
               "wf_start_time", DateTime.Now);
                short [] data =
               new short[5]
                {
          (short) 15,
          (short) 12,
          (short) 20,
          (short) 0,
          (short) 5
                };
                tdmsReaderWriter.AddScalingInformation(name, channelName, new
               TdmsChannelScalingInformation(2.0, -10.0));
                tdmsReaderWriter.AppendDataToChannel(name, channelName, (object) data,
               TdmsSupportedDataTypes.Int16);
                // The second pair is added only after the first five samples have been appended,
                // so the two appends of the same data are separated by a scaling change.
                tdmsReaderWriter.AddScalingInformation(name, channelName, new
               TdmsChannelScalingInformation(0.5, -1000.0));
                tdmsReaderWriter.AppendDataToChannel(name, channelName, (object) data,
               TdmsSupportedDataTypes.Int16);
                tdmsReaderWriter.SaveFile();
                tdmsReaderWriter.CloseFile();
            }
            stopwatch.Stop();
        }
    }
}
