/*
 * Merges MDF4 files from one folder into combined output files, either from the UI on a
 * BackgroundWorker or synchronously through CommandLineMergeDaily. Files are scanned, grouped by
 * the calendar day of their MDF header timestamp and sorted by that timestamp. The earliest file
 * of a set supplies the output name, header and start time. MergeMdfFilesFast creates the output
 * with the channel groups of all inputs, matched by name, then copies each group's data from every
 * input in order and records files that throw. Afterwards the merged inputs can be deleted or
 * moved to a backup folder, and failed inputs are renamed from "_finished" to "_error". Progress,
 * the current file name and Info-level log text are exposed for binding and are fed through the
 * shared _bgw and _totalItems fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.UI;
using System.Diagnostics;
using RENDANOR.MDF.Merger.Views;
using NLog;
using Vector.Mdf4LibDotNet;
using RENDANOR.MDF.Merger.Properties;
using RENDANOR.Vector.MDF;
using System.Text.RegularExpressions;

namespace RENDANOR.MDF.Merger.ViewModels
{
    /// <summary>
    /// The merge helpers take an MDFLib that the caller opens and disposes; the worker, log sink
    /// and progress denominator live in the private fields at the end of the class.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        #region public properties

        /// <summary>
        /// Stored in the application settings: a change is saved at once and raises a notification
        /// only when the value differs, so binding the same value back does not rewrite the
        /// settings. The three properties below follow the same pattern.
        /// </summary>
        public string SelectedFolder
        {
            get { return Settings.Default.LastSelectedFolder; }
            set
            {
                if (Settings.Default.LastSelectedFolder != value) {
                    Settings.Default.LastSelectedFolder = value;
                    Settings.Default.Save();
                    RaisePropertyChanged(() => SelectedFolder);
                }
            }
        }

        /// <summary>
        /// Search pattern passed to Directory.GetFiles by the UI merge; the command-line path
        /// ignores it and uses "*_finished.mf4".
        /// </summary>
        public string FileFilter
        {
            get { return Settings.Default.FileFilter; }
            set
            {
                if (Settings.Default.FileFilter != value) {
                    Settings.Default.FileFilter = value;
                    Settings.Default.Save();
                    RaisePropertyChanged(() => FileFilter);
                }
            }
        }

        /// <summary>
        /// When true the UI merge writes one output per calendar day; when false all files go into
        /// a single output named after the earliest file.
        /// </summary>
        public bool MergeByDate
        {
            get { return Settings.Default.MergeByDate; }
            set
            {
                if (Settings.Default.MergeByDate != value) {
                    Settings.Default.MergeByDate = value;
                    Settings.Default.Save();
                    RaisePropertyChanged(() => MergeByDate);
                }
            }
        }

        /// <summary>
        /// Read only by the UI merge; the command-line path takes its own deleteAfterwards
        /// argument.
        /// </summary>
        public bool DeleteAfterMerge
        {
            get { return Settings.Default.DeleteAfterMerge; }
            set
            {
                if (Settings.Default.DeleteAfterMerge != value) {
                    Settings.Default.DeleteAfterMerge = value;
                    Settings.Default.Save();
                    RaisePropertyChanged(() => DeleteAfterMerge);
                }
            }
        }

        private string _fileName;

        /// <summary>
        /// Name of the input file being read, set for each channel group and file inside the merge
        /// loop and cleared when the worker completes.
        /// </summary>
        public string FileName
        {
            get { return _fileName;  }
            set
            {
                if (_fileName != value) {
                    _fileName = value;
                    RaisePropertyChanged("FileName");
                }
            }
        }

        /// <summary>
        /// Percentage fed by Bgw_ProgressChanged and reset to 0 when the worker completes.
        /// </summary>
        public int Progress
        {
            get => GetProperty(() => Progress);
            set => SetProperty(() => Progress, value);
        }

        /// <summary>
        /// Collects Info-level lines only (see LogMessage) and is cleared at the start of each UI
        /// merge.
        /// </summary>
        public string LogText
        {
            get => GetProperty(() => LogText);
            private set => SetProperty(() => LogText, value);
        }

        #endregion

        #region constructor

        /// <summary>
        /// Constructor 
        /// </summary>
        public MainViewModel(ILogSink logSink)
        {
            // Replaced with files × channel groups at the start of every merge, before it is used
            // as a divisor.
            _totalItems = 1;
            _logSink = logSink;
            _bgw = new BackgroundWorker();
            _bgw.WorkerReportsProgress = true;
            _bgw.WorkerSupportsCancellation = true;            
            // DoWork runs on a thread-pool thread, while ProgressChanged and RunWorkerCompleted
            // are raised through the synchronization context captured by RunWorkerAsync, so when
            // RaiseMerge is called from the UI thread they update the bound properties there.
            _bgw.DoWork += Bgw_DoWork;
            _bgw.ProgressChanged += Bgw_ProgressChanged;
            _bgw.RunWorkerCompleted += Bgw_RunWorkerCompleted;
        }
        #endregion

        #region public commands

        [Command]
        public void OpenBrowseDialog()
        {
            IFileDialogServiceBase dlg = new OpenFileDialogService();
            dlg.InitialDirectory = SelectedFolder;
            // Only the folder browser is shown; the chosen path goes through SelectedFolder, which
            // persists it, and cancelling the dialog leaves the folder unchanged.
            IFolderBrowserDialogService browseFolder = new FolderBrowserDialogService();
   
            browseFolder.StartPath = SelectedFolder;
            if (browseFolder.ShowDialog()) {
                SelectedFolder = browseFolder.ResultPath;
            }
        }

        [Command(CanExecuteMethodName = "CanExecuteMerge")]
        public void RaiseMerge()
        {
            LogText = "";
            // RunWorkerAsync throws if a merge is already running; the merge command's CanExecute
            // prevents this.
            _bgw.RunWorkerAsync();
        }

        public bool CanExecuteMerge()
        {
            // Disables the merge while the worker runs and when the persisted folder no longer
            // exists.
            return !_bgw.IsBusy && Directory.Exists(SelectedFolder);
        }

        [Command(CanExecuteMethodName = "CanExecuteCancel")]
        public void Cancel()
        {
            // Only sets CancellationPending; the merge loops poll it between files and stop after
            // the current read and write. RunWorkerAsync clears the flag, so pressing Cancel while
            // idle does not affect the next run.
            _bgw.CancelAsync();
        }

        public bool CanExecuteCancel()
        {
            return true;
        }

        /// <summary>
        /// Synchronous merge with one output per day. Files from additionalDir whose day also
        /// occurs in dir go into that day's output, while days found only in additionalDir are not
        /// merged. Only files from dir are deleted afterwards, but every failed file, from either
        /// directory, is renamed to "_error".
        /// </summary>
        public void CommandLineMergeDaily(string dir, string additionalDir = null, bool deleteAfterwards = false, bool includeToday = false)
        {
            MDFLib mdfLib = new MDFLib();
            if (!mdfLib.OpenLib(_logSink)) {
                throw new Exception("Failed to open RENDANOR.MDF lib. Please make sure that all binaries are correctly installed.");
            }

            // Midnight of the local current date, comparable with the day keys built by
            // GetMdfFilesPerDay.
            DateTime today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

            var filesPerDay = GetMdfFilesPerDay(mdfLib, dir, "*_finished.mf4");
            // Empty when additionalDir is null or missing, so the rest of the method needs no
            // extra checks.
            var filesPerDayAdd = GetMdfFilesPerDay(mdfLib, additionalDir, "*_finished.mf4");

            var sz = filesPerDay.SelectMany(x => x.Value).Sum( x => x.SizeInBytes);
            var szAdd = filesPerDayAdd.SelectMany(x => x.Value).Sum(x => x.SizeInBytes);
            LogMessage(LogLevel.Info, $"Start merging files of directory: {dir} (total of {sz} bytes)");
            if (filesPerDayAdd.Count > 0) {
                LogMessage(LogLevel.Info, $"Start merging additional files of directory: {additionalDir} (total of {szAdd} bytes)");
            }

            // clear dictionary of additional files if dir and addtional dir are the same
            if (dir == additionalDir) {
                // Without this, each day's files would be appended to their own list and merged
                // twice. The sizes logged above and used for the rate still count both.
                filesPerDayAdd.Clear();
            }

            Stopwatch sw = Stopwatch.StartNew();

            foreach (var kvp in filesPerDay) {
                DateTime date = kvp.Key;
                // Days are compared as whole dates, e.g. a file stamped 14:30 today has the key
                // today 00:00 and is skipped unless includeToday is set.
                if (includeToday || date != today) {
                    var files = kvp.Value;

                    if (files.Count == 0) {
                        LogMessage(LogLevel.Info, "nothing to merge for date " + date.ToString());
                        continue;
                    }

                    // Output name and header come from the earliest file of dir for that day;
                    // GetMdfFilesPerDay has already sorted each list.
                    string mergeFilename = GetMergeFilename(mdfLib, files[0].FilePath);
                    MdfHeaderData mergeHeader = GetMergeHeader(mdfLib, files[0].FilePath);
                    // Captured before the additional files are appended, so the deletion below
                    // touches only files from dir.
                    var allFiles = files.Select( x => x.FilePath ).ToList();
                    List<MdfFileInfo> filesAdd;
                    if (filesPerDayAdd.TryGetValue(date, out filesAdd)) {
                        files.AddRange(filesAdd);
                    }

                    // Sorted again because the appended files interleave by timestamp; the start
                    // time is then the earliest of both sets.
                    var sortedFiles = SortMdfFilesByDate(files);
                    var mergeStartTime = sortedFiles[0].MdfCreationDate;

                    MergeMdfFilesFast(mdfLib, sortedFiles, mergeFilename, mergeStartTime, mergeHeader, out var failed);

                    if (deleteAfterwards) {
                        // Failed files are kept out of the deletion so that the rename below still
                        // finds them.
                        allFiles = allFiles.Except(failed).ToList();
                        DoDeleteAfterMerge(allFiles);                        
                    }

                    foreach (var f in failed) {
                        // e.g. a_3_finished.mf4 becomes a_3_error.mf4, which the "*_finished.mf4"
                        // filter no longer picks up.
                        File.Move(f, f.Replace("_finished", "_error"));
                    }
                }
            }
           
            sw.Stop();
            // Rate over the bytes of both directories, e.g. 300 MB in 12 s gives 25.00 MB/s.
            double sizeInMb = (sz+szAdd) / 1024f / 1024f;
            double duration = sw.ElapsedMilliseconds / 1000d;
            double rate = sizeInMb / duration;
            LogMessage(LogLevel.Info, $"{dir}: finished in {sw.ElapsedMilliseconds} ms ({rate:F2} MB/s)");
            mdfLib.Dispose();
        }

        #endregion


        /// <summary>
        /// Moves every file into a "backup" folder beside the first file, or deletes them,
        /// depending on the BackupDeletedFiles setting. Both callers pass files from a single
        /// directory scanned at its top level, so the first file's directory holds them all. A null
        /// or empty list does nothing.
        /// </summary>
        private void DoDeleteAfterMerge(List<string> filesToDelete)
        {
            if (filesToDelete == null || filesToDelete.Count == 0)
                return;

            if (Settings.Default.BackupDeletedFiles) {
                string backUpDir = Path.Combine(Path.GetDirectoryName(filesToDelete[0]), "backup");
                if (!Directory.Exists(backUpDir)) {
                    Directory.CreateDirectory(backUpDir);
                }

                foreach (string f in filesToDelete) {
                    var file = Path.GetFileName(f);
                    string moveTo = Path.Combine(backUpDir, file);
                    // File.Move throws if the backup folder already holds a file of that name, and
                    // the remaining files are then left in place.
                    File.Move(f, moveTo);
                }
            }
            else {
                foreach (string f in filesToDelete) {
                    File.Delete(f);
                }
            }
        }


        /// <summary>
        /// Passes each file path to ReadData for every channel group, whereas MergeMdfFilesFast
        /// prepares read references once per file. Loop order, progress, failure handling and
        /// return value match that method.
        /// </summary>
        private bool MergeMdfFiles(MDFLib mdfLib, string[] files, string mergeFileName, DateTime firstStartTime, MdfHeaderData mergeHeader, out List<string> failed)
        {
            failed = new List<string>();
            if (files.Length == 0)
                return false;

            LogMessage(LogLevel.Info, $"merging file '{mergeFileName}' ...");

            Stopwatch sw = Stopwatch.StartNew();
            var allChannelGroups = GetAllChannelGroups(mdfLib, files);
            sw.Stop();
            LogMessage(LogLevel.Info, $"collecting {allChannelGroups.Count} channel groups from {files.Length} files took {sw.ElapsedMilliseconds} ms ...");

            // One progress unit per channel group per file, e.g. 4 files × 5 groups = 20 units.
            _totalItems = files.Length * allChannelGroups.Count;
            int idx = 0;
            long readTime = 0;
            long writeTime = 0;

            // create the file
            sw.Restart();
            mdfLib.MdfWriter.CreateFile(mergeFileName, mergeHeader, allChannelGroups, firstStartTime, null);
            sw.Stop();
            LogMessage(LogLevel.Info, $"creating MDF file took {sw.ElapsedMilliseconds} ms ...");

            // for each channel group, iterate through all files and add the data
            sw.Restart();
            foreach (var chGrp in allChannelGroups) {
                LogMessage(LogLevel.Info, $"merging channel group '{chGrp.Name}' ...");

                foreach (var fname in files) {

                    if (IsBgwCanceled(_bgw)) {
                        LogMessage(LogLevel.Info, $"canceled");
                        break;
                    }

                    FileName = Path.GetFileName(fname);

                    try {
                        Stopwatch sw2 = Stopwatch.StartNew();
                        var data = mdfLib.MdfReader.ReadData(fname, chGrp, firstStartTime);
                        sw2.Stop();
                        readTime += sw2.ElapsedMilliseconds;

                        sw2.Restart();
                        mdfLib.MdfWriter.WriteData(chGrp.Name, data);
                        sw2.Stop();
                        writeTime += sw2.ElapsedMilliseconds;

                    }
                    catch (Exception ex) {
                        if (!failed.Contains(fname)) {
                            failed.Add(fname);
                            LogMessage(LogLevel.Error, $"Failed to merge group '{chGrp.Name}' in file '{fname}'");
                            LogMessage(LogLevel.Error, ex.ToString());
                        }
                    }

                    int p = (int)((float)(idx++) / (float)_totalItems * 100f);
                    _bgw?.ReportProgress(p);
                }

                if (IsBgwCanceled(_bgw)) {
                    break;
                }
            }
            sw.Stop();

            double elapsed = (double)sw.ElapsedMilliseconds / (double)_totalItems;
            double elapsedRead = (double)readTime / (double)_totalItems;
            double elapsedWrite = (double)writeTime / (double)_totalItems;
            LogMessage(LogLevel.Info, $"average merge time per channel group per file: {elapsed} ms ...");
            LogMessage(LogLevel.Info, $"average read time per channel group per file: {elapsedRead} ms ...");
            LogMessage(LogLevel.Info, $"average write time per channel group per file: {elapsedWrite} ms ...");

            // close output file
            mdfLib.MdfWriter.CloseFile();

            return IsBgwCanceled(_bgw);
        }

        /// <summary>
        /// Creates one output with all channel groups and fills it group by group, appending each
        /// file's data in list order, so callers pass files sorted by timestamp. A file that throws
        /// is recorded once in failed, and the remaining groups and files continue. Returns true
        /// when cancellation was requested; with an empty list it returns false and writes nothing.
        /// </summary>
        private bool MergeMdfFilesFast(MDFLib mdfLib, List<MdfFileInfo> files, string mergeFilePath, DateTime firstStartTime, MdfHeaderData mergeHeader, out List<string> failed)
        {
            failed = new List<string>();
            if (files.Count == 0)
                return false;

            // Used only as a log prefix and keeps the original name even when a suffixed path is
            // chosen below.
            string mergeFileName = Path.GetFileName(mergeFilePath);

            Stopwatch sw = Stopwatch.StartNew();
            var allChannelGroups = GetAllChannelGroups(mdfLib, files.Select(x => x.FilePath).ToArray());
            sw.Stop();
            LogMessage(LogLevel.Info, $"{mergeFileName}: collecting {allChannelGroups.Count} channel groups from {files.Count} files took {sw.ElapsedMilliseconds} ms ...");

            _totalItems = files.Count * allChannelGroups.Count;
            int idx = 0;
            long readTime = 0;
            long writeTime = 0;

            // create the file
            sw.Restart();

            // create a new name for the merge file in the case it already exists.
            // write on this filename
            if (File.Exists(mergeFilePath)) {
                string fname = Path.GetFileNameWithoutExtension(mergeFilePath);
                string ext = Path.GetExtension(mergeFilePath);
                var dir = Directory.GetParent(mergeFilePath);

                var existingFiles = Directory.GetFiles(dir.FullName, fname + "*");
                mergeFilePath = Path.Combine(dir.FullName, fname + "-" + existingFiles.Length.ToString() + ext);
            }

            mdfLib.MdfWriter.CreateFile(mergeFilePath, mergeHeader, allChannelGroups, firstStartTime, null);
            sw.Stop();
            LogMessage(LogLevel.Info, $"{mergeFileName}: creating MDF file took {sw.ElapsedMilliseconds} ms ...");

            sw.Restart();
            // Keyed by file path, so paths in files must be unique; Add throws on a duplicate key.
            Dictionary<string, MdfReadReferences> readRefs = new Dictionary<string, MdfReadReferences>();
            foreach (MdfFileInfo mdfFileInfo in files) {
                // Prepared once per file for all groups, reused by ReadDataPrepared in the loop
                // below and released by DisposeReadReferences before the output is closed.
                MdfReadReferences mdfReadReferences = mdfLib.MdfReader.PrepareForReading(mdfFileInfo, allChannelGroups);
                readRefs.Add(mdfFileInfo.FilePath, mdfReadReferences);
            }
            sw.Stop();
            LogMessage(LogLevel.Info, $"{mergeFileName}: prepare reading MDF files took {sw.ElapsedMilliseconds} ms ...");


            // for each channel group, iterate through all files and add the data
            sw.Restart();
            // Groups form the outer loop and files the inner loop, so every file's data for one
            // group is written before the next group starts.
            foreach (var chGrp in allChannelGroups) {
                LogMessage(LogLevel.Debug, $"{mergeFileName}: merging channel group '{chGrp.Name}' ...");

                foreach (var fileInfo in files) {

                    // Polled before each file; the break leaves only the file loop, and the check
                    // after it then leaves the group loop.
                    if (IsBgwCanceled(_bgw)) {
                        LogMessage(LogLevel.Info, $"canceled");
                        break;
                    }

                    FileName = Path.GetFileName(fileInfo.FilePath);

                    try {
                        Stopwatch sw2 = Stopwatch.StartNew();
                        // firstStartTime is the same earliest timestamp that was given to
                        // CreateFile.
                        var data = mdfLib.MdfReader.ReadDataPrepared(readRefs[fileInfo.FilePath], chGrp, firstStartTime);
                        sw2.Stop();
                        readTime += sw2.ElapsedMilliseconds;

                        sw2.Restart();
                        mdfLib.MdfWriter.WriteData(chGrp.Name, data);
                        sw2.Stop();
                        writeTime += sw2.ElapsedMilliseconds;

                    }
                    catch (Exception ex) {
                        // The check means a file that fails in several groups is listed and logged
                        // once; its other groups are still attempted.
                        if (!failed.Contains(fileInfo.FilePath)) {
                            failed.Add(fileInfo.FilePath);
                            LogMessage(LogLevel.Error, $"{mergeFileName}: Failed to merge group '{chGrp.Name}' from file '{fileInfo.FilePath}'");
                            LogMessage(LogLevel.Error, ex.ToString());
                        }
                    }

                    // idx is incremented after use, so with 20 units the reports run 0, 5, … 95;
                    // RunWorkerCompleted later resets Progress.
                    int p = (int)((float)(idx++) / (float)_totalItems * 100f);
                    _bgw?.ReportProgress(p);
                }

                if (IsBgwCanceled(_bgw)) {
                    break;
                }
            }
            sw.Stop();

            // Averages divide by the planned unit count, including after a cancel that stopped
            // early.
            double elapsed = (double)sw.ElapsedMilliseconds / (double)_totalItems;
            double elapsedRead = (double)readTime / (double)_totalItems;
            double elapsedWrite = (double)writeTime / (double)_totalItems;
            LogMessage(LogLevel.Info, $"{mergeFileName}: average merge time per channel group per file: {elapsed} ms ...");
            LogMessage(LogLevel.Info, $"{mergeFileName}: average read time per channel group per file: {elapsedRead} ms ...");
            LogMessage(LogLevel.Info, $"{mergeFileName}: average write time per channel group per file: {elapsedWrite} ms ...");


            mdfLib.MdfReader.DisposeReadReferences(readRefs);

            // close output file
            mdfLib.MdfWriter.CloseFile();

            // The flag is read again here, so a cancel requested after the loops ended still
            // yields true.
            return IsBgwCanceled(_bgw);
        }

        /// <summary>
        /// Channel groups are matched by name only: the first definition met, in file order and
        /// then each file's group order, is kept. e.g. files with groups {A,B} and {B,C} give A and
        /// B from the first file, then C.
        /// </summary>
        private static IList<MdfChannelGrpDefinition> GetAllChannelGroups(MDFLib mdfLib, string[] files)
        {
            IList<MdfChannelGrpDefinition> mergeGrps = new List<MdfChannelGrpDefinition>();
            for (int i = 0; i < files.Length; i++) {
                foreach (var cg in mdfLib.MdfReader.GetChannelGroups(files[i])) {
                    if (!mergeGrps.Any(x => x.Name == cg.Name)) {
                        mergeGrps.Add(cg);
                    }
                }
            }
            return mergeGrps;
        }

        /// <summary>
        /// Runs after DoWork returns or throws; an exception from DoWork arrives as e.Error.
        /// Progress and FileName are reset in every case.
        /// </summary>
        private void Bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled) {
                LogMessage(LogLevel.Info, "merging canceled");
            }
            else if (e.Error == null) {
                LogMessage(LogLevel.Info, "files merged");
            }
            else {
                LogMessage(LogLevel.Error, "error: " + e.Error.Message);
            }
            Progress = 0;
            FileName = "";
        }

        private void Bgw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Progress = e.ProgressPercentage;
        }

        /// <summary>
        /// Merges the filtered files of SelectedFolder, one output per day when MergeByDate is set,
        /// otherwise one output for all. With no matching files, writeAllFiles[0] throws and the
        /// run ends with e.Error set. e.Cancel takes the result of MergeMdfFilesFast and shows up
        /// as e.Cancelled.
        /// </summary>
        private void Bgw_DoWork(object sender, DoWorkEventArgs e)
        {
            MDFLib mdfLib = new MDFLib();
            if (!mdfLib.OpenLib(_logSink)) {
                // Thrown on the worker thread and delivered to Bgw_RunWorkerCompleted as e.Error.
                throw new Exception("Failed to open RENDANOR.MDF lib. Please make sure that all binaries are correctly installed.");
            }

            // get mf4 files in folder
            Dictionary<DateTime, List<MdfFileInfo>> filesPerDay = GetMdfFilesPerDay(mdfLib, SelectedFolder, FileFilter);

            // report size of input files
            long totalSize = filesPerDay.SelectMany( x => x.Value).Sum(x => x.SizeInBytes);

            // sort files according to the date
            var writeAllFiles = SortMdfFilesByDate(filesPerDay.SelectMany(x => x.Value).ToList());

            // get file name of first file
            string mergeFileName = GetMergeFilename(mdfLib, writeAllFiles[0].FilePath);
            // writeAllFiles is flattened across days and sorted, so element 0 is the earliest file
            // overall; the list also drives the deletion below.
            DateTime mergeStartTime = writeAllFiles[0].MdfCreationDate;
            var mergeHeader = GetMergeHeader(mdfLib, writeAllFiles[0].FilePath);

            LogMessage(LogLevel.Info, $"Start merging files of directory: {SelectedFolder} (total of {totalSize} bytes)");

            List<string> failed = new List<string>();
            
            Stopwatch sw = Stopwatch.StartNew();

            // e.Cancel ends up holding the result of the last day merged.
            if (MergeByDate) {
                foreach (var kvp in filesPerDay) {
                    var files = kvp.Value;
                    // Each day's output is named after, and starts at, that day's earliest file.
                    mergeFileName = GetMergeFilename(mdfLib, files[0].FilePath);
                    mergeStartTime = files[0].MdfCreationDate;
                    mergeHeader = GetMergeHeader(mdfLib, files[0].FilePath);

                    e.Cancel = MergeMdfFilesFast(mdfLib, files, mergeFileName, mergeStartTime, mergeHeader, out var failedOfDay);
                    failed.AddRange(failedOfDay);
                }
            }
            else {
                e.Cancel = MergeMdfFilesFast(mdfLib, writeAllFiles, mergeFileName, mergeStartTime, mergeHeader, out failed);                
            }

            sw.Stop();
            double sizeInMb = totalSize / 1024f / 1024f;
            double duration = sw.ElapsedMilliseconds / 1000d;
            double rate = sizeInMb / duration;
            LogMessage(LogLevel.Info, $"finished in {sw.ElapsedMilliseconds} ms ({rate:F2} MB/s)");
            mdfLib.Dispose();

            // This is skipped after a cancelled merge, so files that were never merged are kept.
            if (DeleteAfterMerge && !IsBgwCanceled(_bgw)) {
                // Covers the files of every day minus those recorded as failed, which are renamed
                // below instead.
                var a = writeAllFiles.Select(x => x.FilePath).ToList();
                var filesToDelete = a.Except(failed).ToList();
                DoDeleteAfterMerge(filesToDelete);
            }

            // Runs after a cancel as well, so failed files are renamed in any case.
            foreach (var f in failed) {
                File.Move(f, f.Replace("_finished", "_error"));
            }

        }

        /// <summary>
        /// Scans the top level of folderName only and drops paths containing "_final." so that
        /// earlier outputs are not merged again. Files are grouped by the calendar day of the MDF
        /// header timestamp, not the file system time, and each day's list is sorted by that
        /// timestamp. A null or missing folder gives an empty dictionary.
        /// </summary>
        private Dictionary<DateTime, List<MdfFileInfo>> GetMdfFilesPerDay(MDFLib mdfLib, string folderName, string fileFilter = "*.mf4")
        {
            ITimeStamp timeStamp;
            MdfHeaderData mdfHeader;

            Dictionary<DateTime, List<MdfFileInfo>> mdfFiles = new Dictionary<DateTime, List<MdfFileInfo>>();
            Dictionary<DateTime, List<MdfFileInfo>> mdfFilesPerDay = new Dictionary<DateTime, List<MdfFileInfo>>();

            if (folderName == null || !Directory.Exists(folderName)) {
                return mdfFilesPerDay;
            }

            // filter out already read files
            List<string> filePaths = Directory.GetFiles(folderName, fileFilter, SearchOption.TopDirectoryOnly).ToList();
            filePaths.RemoveAll( x => x.Contains("_final."));

            foreach (string mdfFile in filePaths) {
                mdfLib.MdfReader.GetFileInfo(mdfFile, out timeStamp, out mdfHeader);

                FileInfo fileInfo = new FileInfo(mdfFile);
                DateTime ts = MDFLib.ToDateTime(timeStamp);
                // A file stamped 23:59 and one stamped 00:01 the next morning fall under different
                // day keys.
                DateTime day = new DateTime(ts.Year, ts.Month, ts.Day);
                var mdf = new MdfFileInfo() { MdfCreationDate = ts, FilePath = mdfFile, SizeInBytes = fileInfo.Length };

                if (mdfFiles.ContainsKey(day)) {
                    mdfFiles[day].Add(mdf);
                }
                else {
                    mdfFiles.Add(day, new List<MdfFileInfo>() { mdf });
                }
            }

            // ensure files are correctly sorted
            foreach (var kvp in mdfFiles) {
                var files = mdfFiles[kvp.Key];
                var sortedFiles = SortMdfFilesByDate(files);
                mdfFilesPerDay.Add(kvp.Key,sortedFiles);
            }
            return mdfFilesPerDay;
        }

        private List<MdfFileInfo> SortMdfFilesByDate(List<MdfFileInfo> files)
        {
            // OrderBy is stable, so files with equal timestamps keep their listing order; a new
            // list is returned and the input list is left unchanged.
            return files.OrderBy(x => x.MdfCreationDate).ToList();
        }

        /// <summary>
        /// Example: trip_12_finished.mf4 loses "_12_finished" and becomes trip_final.mf4 in the
        /// same directory. A name without that pattern just gains "_final", e.g. trip.mf4 becomes
        /// trip_final.mf4.
        /// </summary>
        private string GetMergeFilename(MDFLib mdfLib, string filename)
        {
            var dir = Path.GetDirectoryName(filename);
            var ext = Path.GetExtension(filename);
            var fname = Path.GetFileNameWithoutExtension(filename);

            // finished.mf4 //
            fname = Regex.Replace(fname, "_\\d+_finished", "");
            fname = fname + @"_final" + ext;

            return Path.Combine(dir, fname);
        }

        /// <summary>
        /// Returns the header timestamp of filename converted with MDFLib.ToDateTime; the header
        /// data read with it is discarded.
        /// </summary>
        private DateTime GetMergeStartTime(MDFLib mdfLib, string filename)
        {
            mdfLib.MdfReader.GetFileInfo(filename, out ITimeStamp timeStamp, out MdfHeaderData mdfHeader);
            return MDFLib.ToDateTime(timeStamp);
        }

        /// <summary>
        /// Header later passed to CreateFile as the output header; the timestamp read with it is
        /// discarded.
        /// </summary>
        private MdfHeaderData GetMergeHeader(MDFLib mdfLib, string filename)
        {
            mdfLib.MdfReader.GetFileInfo(filename, out ITimeStamp timeStamp, out MdfHeaderData mdfHeader);
            return mdfHeader;
        }

        #region private methods

        private bool IsBgwCanceled(BackgroundWorker bgw)
        {
            // False when no worker is assigned, otherwise true from CancelAsync until the next
            // RunWorkerAsync.
            return bgw?.CancellationPending ?? false;
        }

        /// <summary>
        /// Info messages go to both LogText and the sink, while Debug and Error messages go only to
        /// the sink. Either kind reaches the sink only when it is an NLogSink; any other ILogSink
        /// receives nothing here.
        /// </summary>
        private void LogMessage(LogLevel level, string message)
        {
            if (level == LogLevel.Info) {
                // Each line holds a timestamp with milliseconds, the level name padded to 7
                // characters and the message, e.g. "… |    Info | files merged".
                LogText += DateTime.Now.ToString("MM-dd-yyyy HH:mm:ss.fff") + " | " + level.Name.PadLeft(7) + " | " + message + "\n";
            }
            
            if (_logSink is NLogSink nlogSink) {
                nlogSink.Log(level, message);
            }
        }

        #endregion

        #region private data

        private BackgroundWorker _bgw;
        private ILogSink _logSink;
        /// <summary>
        /// Units of work in the current merge, shared by the merge loops for their progress
        /// calculation.
        /// </summary>
        private int _totalItems;

        #endregion

    }
}
