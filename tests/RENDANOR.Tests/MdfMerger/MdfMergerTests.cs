using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using RENDANOR.MDF.Merger;
using RENDANOR.MDF.Merger.ViewModels;
using Vector.Mdf4LibDotNet;
using Xunit;

namespace RENDANOR.Tests.MdfMerger
{
    /// <summary>
    /// The merger's jobs through its view model, without the WPF application: the merged file is written through
    /// MDFWriter, which refuses for lack of a write licence, so every merge ends at that error.
    /// </summary>
    public class MdfMergerTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own folder under the temp directory, with main and additional side by
        /// side, so Dispose can remove both through their parent.
        /// </summary>
        private readonly string _main = Path.Combine(Path.GetTempPath(), "merger-" + Guid.NewGuid().ToString("N"), "main");
        private readonly string _additional;
        private readonly MainViewModel _model = new MainViewModel(new NLogSink());
        /// <summary>
        /// Three days back keeps Day and the day before it out of today, which the daily merge
        /// skips unless includeToday is set.
        /// </summary>
        private static readonly DateTime Day = DateTime.Today.AddDays(-3);

        public MdfMergerTests()
        {
            _additional = Path.Combine(Path.GetDirectoryName(_main), "additional");
            Directory.CreateDirectory(_main);
            Directory.CreateDirectory(_additional);
        }

        public void Dispose()
        {
            Directory.Delete(Path.GetDirectoryName(_main), true);
        }

        /// <summary>An MDF file with one group of one channel, written through 009's interfaces.</summary>
        private static void WriteMdf(string dir, string name, DateTime start)
        {
            using (var lib = new VMdf4Lib())
            {
                lib.Init("test", "test", "test");
                using (IFileManager manager = lib.GetFileManager())
                {
                    var error = ErrorCode.eGeneralError;
                    IFile file = manager.CreateFile(Path.Combine(dir, name), 420, ref error, CreateFileOptionFlags.eOverwriteExistingFile, false);
                    // The offset is taken for start itself, so a date across a daylight-saving
                    // change still gets its own offset.
                    file.SetStartTime((uint)start.Year, (uint)start.Month, (uint)start.Day, (uint)start.Hour, (uint)start.Minute, (uint)start.Second, 0,
                        TimeStampType.eLocalTimeWithOffsets, (int)TimeZoneInfo.Local.GetUtcOffset(start).TotalMinutes, 0);
                    file.SetCommentTextAndFields("test", "", "", "", "", null);
                    IChannelGroup group = file.CreateChannelGroup("Temperatures", null, null, ref error);
                    group.CreateMasterChannel("Time");
                    IChannel channel = group.CreateDataChannel("T1", group.GetDataByteCount(), 64, ChannelDataType.eReal_LE);
                    IDataWriter writer = group.CreateDataWriter(ref error, 0, ZipTypeAndLevel.eNoCompression);
                    writer.SetTimeSec(0.5);
                    writer.WriteRawValue(channel, 20.5, true);
                    writer.FlushRecord();
                    // The file is disposed before the manager and the library, whose usings close
                    // around it.
                    file.Dispose();
                }
            }
        }

        /// <summary>
        /// Sorted, so the assertions do not depend on the order the file system lists files in.
        /// </summary>
        private static string[] Names(string dir) => Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(x => x).ToArray();

        /// <summary>
        /// A merge that was started shows as one ': collecting ' log line naming its output file.
        /// </summary>
        private string[] Collecting() => _model.LogText.Split('\n').Where(l => l.Contains(": collecting ")).ToArray();

        [Fact]
        public void DailyMerge_MergesADayWithTheAdditionalFilesOfThatDay_AndLeavesTheInputsAtTheLicenceError()
        {
            WriteMdf(_main, "Rec_1_finished.mf4", Day.AddHours(14));
            WriteMdf(_main, "Rec_2_finished.mf4", Day.AddHours(10));
            // This file is of today and is skipped, so the 3 files counted below are Rec_1, Rec_2
            // and Other_1.
            WriteMdf(_main, "Rec_3_finished.mf4", DateTime.Now);
            WriteMdf(_additional, "Other_1_finished.mf4", Day.AddHours(12));
            WriteMdf(_additional, "Other_2_finished.mf4", Day.AddDays(-1));

            // deleteAfterwards is set, so the assertions below show that the licence error comes
            // before any input is deleted.
            var e = Assert.Throws<InvalidOperationException>(() => _model.CommandLineMergeDaily(_main, _additional, deleteAfterwards: true));

            Assert.Equal("no valid license for writing", e.Message);
            // The day's merge file is named after its earliest file; the other day of the additional folder is not merged.
            Assert.Contains("Rec_final.mf4: collecting 1 channel groups from 3 files", Collecting().Single());
            // Nothing is deleted, renamed to _error or written.
            Assert.Equal(new[] { "Rec_1_finished.mf4", "Rec_2_finished.mf4", "Rec_3_finished.mf4" }, Names(_main));
            Assert.Equal(new[] { "Other_1_finished.mf4", "Other_2_finished.mf4" }, Names(_additional));
        }

        [Fact]
        public void DailyMerge_SkipsTodayUnlessIncludeToday()
        {
            WriteMdf(_main, "Rec_1_finished.mf4", DateTime.Now);

            // Only today's file exists, so no merge starts, yet the folder is still logged as
            // finished.
            _model.CommandLineMergeDaily(_main);
            Assert.Empty(Collecting());
            Assert.Contains(_main + ": finished in", _model.LogText);

            Assert.Throws<InvalidOperationException>(() => _model.CommandLineMergeDaily(_main, includeToday: true));
            Assert.Contains("Rec_final.mf4: collecting 1 channel groups from 1 files", Collecting().Single());
            Assert.Equal(new[] { "Rec_1_finished.mf4" }, Names(_main));
        }

        [Fact]
        public void MergeCommand_MergesTheFolderInTheBackground_AndStopsAtTheLicenceError_WithoutDeleting()
        {
            WriteMdf(_main, "Rec_1_finished.mf4", Day);
            WriteMdf(_main, "Rec_2_finished.mf4", Day.AddDays(-1));
            _model.SelectedFolder = _main;
            _model.FileFilter = "*.mf4";
            // With MergeByDate off, files of different days go into one merge, hence 2 files
            // below.
            _model.MergeByDate = false;
            _model.DeleteAfterMerge = true;
            var done = new ManualResetEventSlim();
            // FileName going back to empty is taken as the end of the background worker.
            _model.PropertyChanged += (s, a) => { if (a.PropertyName == "FileName" && _model.FileName == "") done.Set(); };

            // The Merge button's command, as the window binds it.
            var merge = (ICommand)TypeDescriptor.GetProperties(_model)["RaiseMergeCommand"].GetValue(_model);
            Assert.True(merge.CanExecute(null));
            merge.Execute(null);

            // Bounded, so a worker that never ends fails the test instead of hanging it.
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            Assert.Contains("Rec_final.mf4: collecting 1 channel groups from 2 files", Collecting().Single());
            // The worker ends at the licence error (logged as an error, which stays out of the on-screen log).
            Assert.DoesNotContain("finished in", _model.LogText);
            Assert.DoesNotContain("files merged", _model.LogText);
            // Progress is back at 0 after the worker stops at the error.
            Assert.Equal(0, _model.Progress);
            Assert.Equal(new[] { "Rec_1_finished.mf4", "Rec_2_finished.mf4" }, Names(_main));
        }
    }
}
