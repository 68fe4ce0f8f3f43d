using System;
using System.IO;
using NationalInstruments;
using RENDANOR.TDMS.ReadWrite;
using Xunit;

namespace RENDANOR.Tests.Tdms
{
    public class TdmsReaderWriterTests : IDisposable
    {
        readonly string path = Path.Combine(Path.GetTempPath(), "rendanor-" + Guid.NewGuid().ToString("N") + ".tdms");

        public void Dispose()
        {
            File.Delete(path);
            File.Delete(path + "_index");
        }

        [Fact]
        public void WrittenFile_ReadsBackValuesPropertiesAndTiming()
        {
            var start = new DateTime(2024, 3, 1, 10, 30, 0, 123, DateTimeKind.Utc).AddTicks(4567);
            var writer = new TdmsReaderWriter();
            writer.CreateFile(path, false, false, true);
            writer.SetStandardFileProperties("Run 7", "Endurance", "Station 2", "Ä description");
            writer.CreateChannelGroup("Measure", "group text");
            writer.CreateChannel("Measure", "Current", TdmsSupportedDataTypes.Double, "DUT current", "A");
            writer.CreateChannel("Measure", "Count", TdmsSupportedDataTypes.Int32);
            writer.CreateChannel("Measure", "State", TdmsSupportedDataTypes.String);
            writer.CreateTimestampChannel("Measure", "Time");
            writer.CreateProperty("", "", "operator", "K. O'Neil");
            writer.CreateProperty("Measure", "", "cycle", 42L);
            writer.CreateChannelProperty("Measure", "Current", "wf_start_time", start);
            writer.CreateChannelProperty("Measure", "Current", "wf_increment", 0.25);
            // A second scaling of the same channel is applied after the first: gain 2*0.5, offset -10*0.5 + -1.
            writer.AddScalingInformation("Measure", "Current", new TdmsChannelScalingInformation(2, -10));
            writer.AddScalingInformation("Measure", "Current", new TdmsChannelScalingInformation(0.5, -1));
            writer.AppendDataToChannel("Measure", "Current", new short[] { 15, 12 }, TdmsSupportedDataTypes.Int16);
            writer.AppendDataToChannel("Measure", "Current", new System.Collections.Generic.List<short> { 20 }, TdmsSupportedDataTypes.Int16);
            writer.AppendDataToChannel("Measure", "Count", 5, TdmsSupportedDataTypes.Int32);
            writer.AppendDataToChannel("Measure", "Count", new[] { 6, 7 }, TdmsSupportedDataTypes.Int32);
            writer.AppendDataToChannel("Measure", "State", new[] { "idle", "", "run ✓" }, TdmsSupportedDataTypes.String);
            writer.AppendDataToChannel("Measure", "Time", new[] { start, start.AddSeconds(0.25) }, TdmsSupportedDataTypes.DateTime);
            writer.SaveFile();
            writer.AppendDataToChannel("Measure", "Count", new[] { 8 }, TdmsSupportedDataTypes.Int32);
            writer.SaveFile();
            writer.CloseFile();

            var reader = new TdmsReaderWriter();
            reader.OpenFile(path);
            reader.GetStandardFileProperties(out string name, out string title, out string author, out string description);
            Assert.Equal(new[] { "Run 7", "Endurance", "Station 2", "Ä description" }, new[] { name, title, author, description });
            Assert.Equal(new double[] { 9, 6, 14 }, reader.GetChannelData<double>("Measure", "Current"));
            Assert.Equal(new[] { 5, 6, 7, 8 }, reader.GetChannelData<int>("Measure", "Count"));
            Assert.Equal(new[] { "idle", "", "run ✓" }, reader.GetChannelData<string>("Measure", "State"));
            Assert.Equal(new[] { start, start.AddSeconds(0.25) }, reader.GetChannelData<DateTime>("Measure", "Time"));
            Assert.True(reader.GetProperty("", "", "operator", out string op));
            Assert.Equal("K. O'Neil", op);
            Assert.True(reader.GetProperty("Measure", "", "cycle", out long cycle));
            Assert.Equal(42L, cycle);
            Assert.True(reader.GetProperty("Measure", "Current", "unit_string", out string unit));
            Assert.Equal("A", unit);
            Assert.True(reader.GetProperty("Measure", "Current", "wf_start_time", out PrecisionDateTime startTime));
            Assert.Equal(start, startTime.DateTime);
            Assert.True(reader.GetProperty("Measure", "Current", "wf_increment", out double increment));
            Assert.Equal(0.25, increment);
            // A stored type is not converted, and a missing property reports false.
            Assert.True(reader.GetProperty("Measure", "", "cycle", out int wrongType));
            Assert.Equal(0, wrongType);
            Assert.False(reader.GetProperty("Measure", "Count", "missing", out string missing));
            Assert.Null(missing);
            reader.CloseFile();
            Assert.True(File.Exists(path + "_index"));
        }

        [Fact]
        public void WaveformsOfAGroup_AreWrittenScaledWhereScalingIsSet()
        {
            var writer = new TdmsReaderWriter();
            writer.CreateFile(path, true, true, false);
            writer.CreateChannelGroup("G");
            writer.CreateChannel("G", "Scaled", TdmsSupportedDataTypes.Double);
            writer.CreateChannel("G", "Raw", TdmsSupportedDataTypes.Int16);
            writer.AddScalingInformation("G", "Scaled", new TdmsChannelScalingInformation(3, -3));
            writer.AppendWaveforms<short>(new System.Collections.Generic.List<Waveform>
            {
                new Waveform("G", "Raw", new short[] { 1, 2 }, TdmsSupportedDataTypes.Int16),
                new Waveform("G", "Scaled", new short[] { 1, 2 }, TdmsSupportedDataTypes.Int16),
            });
            writer.CloseFile();

            var reader = new TdmsReaderWriter();
            reader.OpenFile(path);
            Assert.Equal(new double[] { 0, 3 }, reader.GetChannelData<double>("G", "Scaled"));
            Assert.Equal(new short[] { 1, 2 }, reader.GetChannelData<short>("G", "Raw"));
            Assert.True(reader.GetProperty("G", "Raw", "wf_samples", out int samples));
            Assert.Equal(2, samples);
            reader.CloseFile();
        }

        [Fact]
        public void CreateFile_AfterOpenFile_ReleasesTheReadFileAndWritesTheNewOne()
        {
            var writer = new TdmsReaderWriter();
            writer.CreateFile(path, true, true, false);
            writer.CloseFile();
            var second = path + ".second.tdms";
            try
            {
                writer.OpenFile(path);
                writer.CreateFile(second, true, true, false);
                writer.CloseFile();
                Assert.True(File.Exists(second));
            }
            finally
            {
                File.Delete(second);
            }
        }

        [Fact]
        public void UnsupportedValues_AreRejected()
        {
            var writer = new TdmsReaderWriter();
            writer.CreateFile(path, true, true, false);
            writer.CreateChannelGroup("G");
            writer.CreateChannel("G", "C", TdmsSupportedDataTypes.Double);
            writer.CreateChannel("G", "T", TdmsSupportedDataTypes.DateTime);
            writer.AddScalingInformation("G", "C", new TdmsChannelScalingInformation(1, 0));
            writer.AddScalingInformation("G", "T", new TdmsChannelScalingInformation(1, 0));

            Assert.Throws<NotSupportedException>(() => writer.AppendDataToChannel("G", "C", 1.5, TdmsSupportedDataTypes.Double));
            Assert.Throws<NotSupportedException>(() => writer.AppendDataToChannel("G", "C", new[] { 1.5 }, TdmsSupportedDataTypes.Int32));
            Assert.Throws<NotSupportedException>(() => writer.AppendDataToChannel("G", "T", new[] { DateTime.Now }, TdmsSupportedDataTypes.DateTime));
            Assert.Throws<NotSupportedException>(() => writer.CreateProperty("G", "C", "p", 1.5m));
            Assert.Throws<NotSupportedException>(() => writer.CreateProperty("G", "", "p", new object()));
            writer.CloseFile();
        }
    }
}
