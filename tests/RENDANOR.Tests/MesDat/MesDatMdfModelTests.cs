using System;
using System.Collections.Generic;
using System.IO;
using RENDANOR.LTT.MesDat;
using RENDANOR.LTT.MesDat.ObjectModel;
using Vector.Mdf4LibDotNet;
using Xunit;

namespace RENDANOR.Tests.MesDat
{
    /// <summary>
    /// The MDF4 library replacement grants only the demo licence, so MDFWriter refuses to write.
    /// </summary>
    public class MesDatMdfModelTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "mesdat-" + Guid.NewGuid().ToString("N"));
        private readonly TestContainerSpec _spec = new TestContainerSpec
        {
            StationID = "3", ProjectID = "P1", TestOrderID = "O1", DutType = "Inverter", DutName = "DUT7",
            Measurements = new List<Measurement> { new Measurement { ID = 10, Name = "U out" } }
        };

        public void Dispose()
        {
            if (Directory.Exists(_dir))
                Directory.Delete(_dir, true);
        }

        [Fact]
        public void CreateTestContainer_EndsAtTheLicenceCheck_AsMesDatException_LeavingNoFile()
        {
            var model = new MesDatMdfModel();
            model.Initialize(_dir, ModelDirection.Writer);
            model.DefineStringChannelGroup(MesDatMdfModel.DUT_HISTORY_CHANNEL_NAME, new[] { "Original Date", "Status" });
            model.DefineStringChannelGroup(MesDatMdfModel.MONITOR_HISTORY_CHANNEL_NAME, new[] { "Original Date", "Status" });

            var e = Assert.Throws<MesDatException>(() => model.CreateTestContainer(_spec, false));

            // The licence error is wrapped in a MesDatException and kept as its inner exception.
            Assert.Equal("no valid license for writing", Assert.IsType<InvalidOperationException>(e.InnerException).Message);
            model.Dispose();
            // Not even a partial file is left behind.
            Assert.Empty(Directory.GetFiles(_dir, "*", SearchOption.AllDirectories));
        }

        [Fact]
        public void MergeDailyMdfFiles_EndsAtTheLicenceCheck_AndKeepsTheDaysFiles()
        {
            string folder = Path.Combine(_dir, "P1__O1 (Data logs)", "Inverter", "DUT7");
            Directory.CreateDirectory(folder);
            // Named Type_Name_yyyyMMdd_HHmmss_finished: 20240301_120000 matches the start time set
            // below.
            string finished = Path.Combine(folder, "Inverter_DUT7_20240301_120000_finished.mf4");
            using (var lib = new VMdf4Lib())
            {
                lib.Init("test", "test", "test");
                using (IFileManager manager = lib.GetFileManager())
                {
                    var error = ErrorCode.eGeneralError;
                    IFile file = manager.CreateFile(finished, 420, ref error, CreateFileOptionFlags.eOverwriteExistingFile, false);
                    // A UTC offset of 0 minutes.
                    file.SetStartTime(2024, 3, 1, 12, 0, 0, 0, TimeStampType.eLocalTimeWithOffsets, 0, 0);
                    // Named after the spec's measurement: ID 10, name "U out".
                    IChannelGroup group = file.CreateChannelGroup("10_U out", null, null, ref error);
                    group.CreateMasterChannel("Time");
                    group.CreateDataChannel("MeasVal", group.GetDataByteCount(), 64, ChannelDataType.eReal_LE);
                    file.Dispose();
                }
            }
            var model = new MesDatMdfModel();
            model.Initialize(_dir, ModelDirection.Writer);

            var e = Assert.Throws<MesDatException>(() => model.MergeDailyMdfFiles(_spec, true, true));

            Assert.Equal("no valid license for writing", e.InnerException.Message);
            // The day's finished file is still there, and no merged file sits beside it.
            Assert.Equal(new[] { finished }, Directory.GetFiles(folder));
            model.Dispose();
        }
    }
}
