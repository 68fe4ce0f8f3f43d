/*
 * Shows one test station's history table in a dialog, together with a per-station grid filter
 * string and commands to load, save, archive, annotate and open history files. The constructor
 * picks a valid station, builds a TestStationSelection and shows that station's table from
 * IHistoryDataService. On each selection change, the outgoing station's filter is stored and the
 * new table is swapped in along with its stored filter. Filters stays null until
 * CreateDefaultFilters is called, so until then a station switch keeps the current Filter as it
 * is. Default filters are expressions such as "[Column] = 'value'", built from the configured
 * category and measurement-id column names, with a different shape in special mode.
 */
using DevExpress.Xpf.Grid;
using RENDANOR.Common;
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.DialogService;
using RENDANOR.LTT.Services.DialogService.FrameworkDialogs;
using RENDANOR.LTT.Services.HistoryData;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.TestStation;
using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Dynamic;
using System.IO;
using System.Linq;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    public class HistoryDataViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Static, so it is resolved once when the type is first used and is shared by every
        /// instance; IHistoryDataService must already be registered with the ServiceLocator by
        /// then. Only the filter builders read it.
        /// </summary>
        private readonly static LttHistoryColumnConfig histConfig = ServiceLocator.Resolve<IHistoryDataService>().Configuration;

        private IHistoryDataService historyDataService;
        /// <summary>
        /// The table last accepted by SetHistoryData. Only ShowHistoryData reads it, to log its row
        /// count.
        /// </summary>
        private IDynTable currentHistoryData;

        /// <summary>
        /// The grid row under the cursor. SetHistoryData clears it, because a row of the previous
        /// table has no place in the new one. CommentHistoryDataSave looks up its position in
        /// CurrentHistoryDataRecords.
        /// </summary>
        private ExpandoObject selectedItem;
        public ExpandoObject SelectedItem
        {
            get { return selectedItem; }
            set { SetProperty(ref selectedItem, value); }
        }

        private DynRecord currentHistoryDataRecords;
        public DynRecord CurrentHistoryDataRecords
        {
            get { return currentHistoryDataRecords; }
            private set { SetProperty(ref currentHistoryDataRecords, value); }
        }

        /// <summary>
        /// The filter string applied to the grid. An empty string shows every row.
        /// </summary>
        private string appliedFilter;
        public String Filter
        {
            get { return appliedFilter; }
            set { SetProperty(ref appliedFilter, value); }
        }

        /// <summary>
        /// One filter string per station index. It stays null until CreateDefaultFilters runs, and
        /// every lookup on it is guarded with a null check.
        /// </summary>
        public Dictionary<int, string> Filters { get; private set; }

        /// <summary>
        /// Remains null when the constructor receives no stations.
        /// </summary>
        public TestStationSelection StationSelection { get; private set; }

        private bool commentPopupIsOpen;
        public bool CommentPopupIsOpen
        {
            get { return commentPopupIsOpen; }
            set { SetProperty(ref commentPopupIsOpen, value); }
        }
        /// <summary>
        /// Plain properties with no change notification. The comment popup fills them, and
        /// CommentHistoryDataSave reads them.
        /// </summary>
        public string CommentText { get; set; }
        public string CommentUser { get; set; }

        /// <summary>
        /// Path of the file whose data is shown: either the station's own history file or a file
        /// loaded from disk. The open-file and open-folder commands act on it.
        /// </summary>
        private string historyFilePath;
        public string HistoryFilePath
        {
            get { return historyFilePath; }
            private set { SetProperty(ref historyFilePath, value); }
        }

        /// <summary>
        /// Each command is created on its first get, and that same instance is returned afterwards.
        /// </summary>
        private UiCommand showAllCommand;
        public UiCommand ShowAllCommand
        {
            get
            {
                if (showAllCommand == null)
                {
                    showAllCommand = new UiCommand(
                    Resources.Resources.TXT_SHOW_ALL,
                    Resources.Resources.TXT_SHOW_ALL,
                    new DelegateCommand(param => ClearFilter()));
                }
                return showAllCommand;
            }
        }
        /// <summary>
        /// Marks the dialog busy before the grid refilters. Only Filter is changed here; Filters
        /// picks up the empty string on the next station switch through SavePreviousFilter.
        /// </summary>
        private void ClearFilter()
        {
            DialogService.SetBusyState();
            Filter = "";
        }

        private UiCommand showResultsCommand;
        public UiCommand ShowResultsCommand
        {
            get
            {
                if (showResultsCommand == null)
                {
                    showResultsCommand = new UiCommand(
                    Resources.Resources.TXT_SHOW_ONLY_RESULTS,
                    Resources.Resources.TXT_SHOW_ONLY_RESULTS,
                    new DelegateCommand(param => ShowOnlyTestResults()));
                }
                return showResultsCommand;
            }
        }
        /// <summary>
        /// Calls GetDefaultFilter without an error number, so the error-number clause from the
        /// constructor's errorNumber is dropped here.
        /// </summary>
        private void ShowOnlyTestResults()
        {
            DialogService.SetBusyState();
            Filter = GetDefaultFilter();
        }

        private UiCommand loadHistoryDataCommand;
        public UiCommand LoadHistoryDataCommand
        {
            get
            {
                if (loadHistoryDataCommand == null)
                {
                    loadHistoryDataCommand = new UiCommand(
                    Resources.Resources.TXT_LOAD,
                    Resources.Resources.TXT_LOAD,
                    new DelegateCommand(param => LoadHistoryData()));
                }
                return loadHistoryDataCommand;
            }
        }
        /// <summary>
        /// Holds the folder of the last loaded file, not the file itself. It is null until the
        /// first successful load.
        /// </summary>
        private string _lastOpenedFilePath = null;

        /// <summary>
        /// The first dialog starts in the current station's history folder; later ones start in the
        /// folder last used. SetHistoryData runs while the station is still selected, so that
        /// station's stored filter is applied to the loaded file. Only after that is the station
        /// selection cleared.
        /// </summary>
        private void LoadHistoryData()
        {
            string lastFolder;
            if (_lastOpenedFilePath == null)
                lastFolder = Path.GetDirectoryName(historyDataService.GetFullPath(StationSelection.CurrentIndex));
            else
                lastFolder = _lastOpenedFilePath;

            IOpenFileDialog openFileDialog = ServiceLocator.Resolve<IOpenFileDialog>();
            openFileDialog.InitialDirectory = lastFolder;
            openFileDialog.Filter = "history file (*.his)|*.his";
            openFileDialog.Title = Resources.Resources.TXT_LOAD;

            // GetValueOrDefault treats a null dialog result the same as a cancel.
            if (ServiceLocator.Resolve<IDialogService>().ShowOpenFileDialog(openFileDialog).GetValueOrDefault())
            {
                var watch = new Stopwatch();
                watch.Start();

                _lastOpenedFilePath = Path.GetDirectoryName(openFileDialog.FileName);
                string filePath = openFileDialog.FileName;

                // A null table is ignored by SetHistoryData, but the following lines still read
                // dataTable.Records for the log.
                var dataTable = historyDataService.GetDataFromFile(filePath);
                SetHistoryData(dataTable);

                HistoryFilePath = filePath;
                // The shown table now comes from a file rather than from a station, so the station
                // selection is cleared.
                StationSelection.CurrentStation = null;

                watch.Stop();
                Bootstrap.AppLog.Debug("LoadHistoryData(station={0}, {1} rows):{2} ms",
                    StationSelection.CurrentIndex, dataTable.Records.Count, watch.ElapsedMilliseconds);
            }
        }

        private UiCommand openHistoryDataFileCommand;
        public UiCommand OpenHistoryDataFileCommand
        {
            get
            {
                if (openHistoryDataFileCommand == null)
                {
                    openHistoryDataFileCommand = new UiCommand(
                    Resources.Resources.TXT_OPEN + " " + Resources.Resources.TXT_FILE,
                    Resources.Resources.TXT_OPEN + " " + Resources.Resources.TXT_FILE,
                    new DelegateCommand(param => OpenHistoryDataFile()));
                }
                return openHistoryDataFileCommand;
            }
        }
        /// <summary>
        /// With UseShellExecute the shell opens the path with whatever program is associated with
        /// the .his extension.
        /// </summary>
        private void OpenHistoryDataFile()
        {
            Process process = new Process()
            {
                StartInfo = new ProcessStartInfo()
                {
                    UseShellExecute = true,
                    FileName = HistoryFilePath
                }
            };
            process.Start();
        }

        private UiCommand openHistoryDataFolderCommand;
        public UiCommand OpenHistoryDataFolderCommand
        {
            get
            {
                if (openHistoryDataFolderCommand == null)
                {
                    openHistoryDataFolderCommand = new UiCommand(
                    Resources.Resources.TXT_OPEN + " " + Resources.Resources.TXT_FOLDER,
                    Resources.Resources.TXT_OPEN + " " + Resources.Resources.TXT_FOLDER,
                    new DelegateCommand(param => OpenHistoryDataFolder()));
                }
                return openHistoryDataFolderCommand;
            }
        }
        /// <summary>
        /// Passing the folder path to the shell opens it in the system's file browser.
        /// </summary>
        private void OpenHistoryDataFolder()
        {
            Process process = new Process()
            {
                StartInfo = new ProcessStartInfo()
                {
                    UseShellExecute = true,
                    FileName = Path.GetDirectoryName(HistoryFilePath)
                }
            };
            process.Start();
        }

        private UiCommand archiveHistoryDataCommand;
        public UiCommand ArchiveHistoryDataCommand
        {
            get
            {
                if (archiveHistoryDataCommand == null)
                {
                    archiveHistoryDataCommand = new UiCommand(
                    Resources.Resources.TXT_ARCHIVE,
                    Resources.Resources.TXT_ARCHIVE,
                    new DelegateCommand(param => ArchiveHistoryData()));
                }
                return archiveHistoryDataCommand;
            }
        }
        /// <summary>
        /// Archiving is handled by the station-selection dialog in ARCH_HISTORY mode; this method
        /// only passes it the station list.
        /// </summary>
        private void ArchiveHistoryData()
        {
            var dialogViewModel = new TestStationSelectViewModel(StationSelection.TestStations, TestStationSelectViewModelType.ARCH_HISTORY);
            DialogService.ShowDialog(this, dialogViewModel, true);
        }

        private UiCommand saveHistoryDataCommand;
        public UiCommand SaveHistoryDataCommand
        {
            get
            {
                if (saveHistoryDataCommand == null)
                {
                    saveHistoryDataCommand = new UiCommand(
                    Resources.Resources.TXT_SAVE,
                    Resources.Resources.TXT_SAVE,
                    new DelegateCommand(param => SaveHistoryData()));
                }
                return saveHistoryDataCommand;
            }
        }
        /// <summary>
        /// Copies the current station's own history file, not HistoryFilePath, so a file loaded
        /// through LoadHistoryData is not what gets saved. The save dialog starts on that file's
        /// folder and name.
        /// </summary>
        private void SaveHistoryData()
        {
            string sourcePath = historyDataService.GetFullPath(StationSelection.CurrentIndex);
            string initialDir = Path.GetDirectoryName(sourcePath);
            string initialFname = Path.GetFileName(sourcePath);
            string targetPath = null;

            ISaveFileDialog saveFileDialog = ServiceLocator.Resolve<ISaveFileDialog>();
            saveFileDialog.CheckFileExists = false;
            saveFileDialog.InitialDirectory = initialDir;
            saveFileDialog.FileName = initialFname;
            saveFileDialog.Filter = "history file (*.his)|*.his";
            saveFileDialog.Title = Resources.Resources.TXT_SAVE_AS;

            if (ServiceLocator.Resolve<IDialogService>().ShowSaveFileDialog(saveFileDialog).GetValueOrDefault())
            {
                targetPath = saveFileDialog.FileName;
                try
                {
                    // The two-argument File.Copy does not overwrite, so choosing an existing
                    // target also ends in the exception below.
                    File.Copy(sourcePath, targetPath);
                }
                catch (Exception ex)
                {
                    // Rethrows as CustomException, with a message naming both paths and the
                    // original exception attached.
                    throw new CustomException(string.Format(Resources.Resources.ERR_FILE_COPY, sourcePath, targetPath), ex, true);
                }
            }
        }

        private UiCommand commentHistoryDataCommand;
        public UiCommand CommentHistoryDataCommand
        {
            get
            {
                if (commentHistoryDataCommand == null)
                {
                    commentHistoryDataCommand = new UiCommand(
                    Resources.Resources.TXT_INS_COMMENT,
                    Resources.Resources.TXT_INS_COMMENT,
                    new DelegateCommand(param => CommentHistoryData()));
                }
                return commentHistoryDataCommand;
            }
        }
        private void CommentHistoryData()
        {
            CommentPopupIsOpen = true;
        }

        private UiCommand commentHistoryDataSaveCommand;
        public UiCommand CommentHistoryDataSaveCommand
        {
            get
            {
                if (commentHistoryDataSaveCommand == null)
                {
                    commentHistoryDataSaveCommand = new UiCommand(
                    Resources.Resources.TXT_SAVE,
                    Resources.Resources.TXT_SAVE,
                    new DelegateCommand(param => CommentHistoryDataSave()));
                }
                return commentHistoryDataSaveCommand;
            }
        }
        /// <summary>
        /// Builds the comment text as "text (user, time)", with the local time in the current
        /// culture's default format; for example "Cable swapped (op1, &lt;time&gt;)". If no user
        /// name is given, the popup closes, an error box is shown and nothing is stored. Otherwise
        /// the comment goes to the current station's history at the selected row's position, and
        /// the finally block closes the popup even when the service throws.
        /// </summary>
        private void CommentHistoryDataSave()
        {
            string commentText = CommentText;
            string commentUser = CommentUser;
            string comment = commentText + " (" + commentUser + ", " + DateTime.Now.ToString() + ")";
            if (String.IsNullOrEmpty(commentUser))
            {
                CommentPopupIsOpen = false;
                DialogService.ShowMessageBox(Resources.Resources.TXT_ERROR, Resources.Resources.TXT_ERROR + ": no username entered.");
                return;
            }
            try
            {
                historyDataService.AddCommentData(StationSelection.CurrentIndex, comment, CurrentHistoryDataRecords.IndexOf(SelectedItem));
            }
            finally
            {
                CommentPopupIsOpen = false;
            }
        }

        private UiCommand commentHistoryDataCancelCommand;
        public UiCommand CommentHistoryDataCancelCommand
        {
            get
            {
                if (commentHistoryDataCancelCommand == null)
                {
                    commentHistoryDataCancelCommand = new UiCommand(
                    Resources.Resources.TXT_CANCEL,
                    Resources.Resources.TXT_CANCEL,
                    new DelegateCommand(param => CommentHistoryDataCancel()));
                }
                return commentHistoryDataCancelCommand;
            }
        }
        private void CommentHistoryDataCancel()
        {
            CommentPopupIsOpen = false;
        }

        /// <summary>
        /// An index of -1 matches no station, so the main constructor falls back to the first
        /// station. An error number of -1 disables error filtering.
        /// </summary>
        public HistoryDataViewModel(IList<TestStationViewModel> testStations) : this(testStations, -1, -1)
        {
        }

        public HistoryDataViewModel(IList<TestStationViewModel> testStations, int testStationIndex) : this(testStations, testStationIndex, -1)
        {
        }

        /// <summary>
        /// Error number used only by CreateDefaultFilters; -1 means no error clause.
        /// </summary>
        private int selectedErrorNumber = -1;

        /// <summary>
        /// A null or empty station list returns right after DisplayName is set, leaving
        /// StationSelection and historyDataService null. An index not found in the list is replaced
        /// by the first station's index; for example, -1 with stations 3 and 5 becomes 3.
        /// </summary>
        public HistoryDataViewModel(IList<TestStationViewModel> testStations, int testStationIndex, int errorNumber)
        {
            DisplayName = Resources.Resources.TXT_HIST_DATA;

            if (testStations == null || testStations.Count == 0)
                return;

            if (!testStations.Select(x => x.TestStationIndex).Contains(testStationIndex))
               testStationIndex = testStations[0].TestStationIndex;

            StationSelection = new TestStationSelection(testStations, testStationIndex);
            // This handler is detached again in Dispose.
            StationSelection.SelectionChanged += TestStationSelectionChanged;

            selectedErrorNumber = errorNumber;

            historyDataService = ServiceLocator.Resolve<IHistoryDataService>();
            ShowHistoryData(StationSelection.CurrentIndex);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (StationSelection != null)
                    StationSelection.SelectionChanged -= TestStationSelectionChanged;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs only once; later calls return at the first check. Every station gets the same
        /// default filter, including the constructor's error number, and then the current station's
        /// entry becomes the active Filter. Dictionary.Add throws if two stations share an index.
        /// </summary>
        public void CreateDefaultFilters()
        {
            if (Filters != null)
                return;

            Filters = new Dictionary<int, string>();
            foreach (var station in StationSelection.TestStations)
            {
                Filters.Add(station.TestStationIndex, GetDefaultFilter(selectedErrorNumber));
            }

            if (Filters.ContainsKey(StationSelection.CurrentStation.TestStationIndex))
                Filter = Filters[StationSelection.CurrentStation.TestStationIndex];
        }

        private void TestStationSelectionChanged(object sender, EventArgs e)
        {
            ShowHistoryData(StationSelection.CurrentIndex);
        }

        /// <summary>
        /// Only indices greater than zero are shown; 0 and negative values change nothing.
        /// SavePreviousFilter must run before SetHistoryData, because SetHistoryData replaces
        /// Filter with the new station's stored value.
        /// </summary>
        private void ShowHistoryData(int index)
        {
            if (index > 0)
            {
                var watch = new Stopwatch();
                watch.Start();

                SavePreviousFilter();
                SetHistoryData(historyDataService[index]);
                HistoryFilePath = historyDataService.GetFullPath(StationSelection.CurrentIndex);

                watch.Stop();
                Bootstrap.AppLog.Debug("ShowHistoryData(station={0}, {1} rows):{2} ms",
                    StationSelection.CurrentIndex, currentHistoryData.Records.Count, watch.ElapsedMilliseconds);
            }
        }

        private void SavePreviousFilter()
        {
            // Guarded by Filters existing and containing the newly selected index. The current
            // Filter is then stored under LastIndex, the station that was selected before the
            // change.
            if (Filters?.ContainsKey(StationSelection.CurrentIndex) ?? false)
            {
                Filters[StationSelection.LastIndex] = Filter;
            }
        }

        /// <summary>
        /// A null table is ignored, and the previous data stays on screen. If a filter is stored
        /// for the current station, it replaces Filter.
        /// </summary>
        private void SetHistoryData(IDynTable data)
        {
            if (data != null)
            {
                currentHistoryData = data;
                CurrentHistoryDataRecords = data.Records;

                if (Filters?.ContainsKey(StationSelection.CurrentIndex) ?? false)
                    Filter = Filters[StationSelection.CurrentIndex];

                SelectedItem = null;
            }
        }

        /// <summary>
        /// With no category column configured, the result is an empty filter, meaning all rows.
        /// Included categories are listed in a fixed order, and the normal-mode builder relies on
        /// that order: the first entry (TST_BEGIN) is the one it pairs with the error number. The
        /// special-mode flag decides which builder runs.
        /// </summary>
        private string GetDefaultFilter(int errorNumber = -1)
        {
            string catColumnName = histConfig.GetName(HistoryColumnID.Category);
            string measIdColumnName = histConfig.GetName(HistoryColumnID.MeasId);

            if (String.IsNullOrEmpty(catColumnName)) return string.Empty;

            string[] includedCategories =
            {
                histConfig.GetCategoryName(HistoryInfoCategory.TST_BEGIN),
                histConfig.GetCategoryName(HistoryInfoCategory.TST_END),
                histConfig.GetCategoryName(HistoryInfoCategory.OPERATOR),
                histConfig.GetCategoryName(HistoryInfoCategory.MEASUREMENT),
                histConfig.GetCategoryName(HistoryInfoCategory.ERROR),
                histConfig.GetCategoryName(HistoryInfoCategory.COMMENT),
            };

            string[] excludedCategories =
            {
                histConfig.GetCategoryName(HistoryInfoCategory.CONFIG),
                histConfig.GetCategoryName(HistoryInfoCategory.FOLDER_MOUNT),
                histConfig.GetCategoryName(HistoryInfoCategory.HIDDEN),
                histConfig.GetCategoryName(HistoryInfoCategory.DEBUG),
            };

            string filter = "";
            if (GlobalConfig.MainConfig.Flags.SpecialMode)
                filter = GenerateSpecialModeFilter(errorNumber, catColumnName, measIdColumnName, includedCategories, excludedCategories);
            else
                filter = GenerateNormalModeFilter(errorNumber, catColumnName, measIdColumnName, includedCategories, excludedCategories);

            return filter;
        }

        /// <summary>
        /// Produces an OR of category equalities; the excluded list is not used here. With an error
        /// number, the first category is ANDed with the measurement id and replaces its plain term.
        /// For example, error 12 with columns Cat and Meas and categories c1, c2 gives "([Cat] =
        /// 'c1' And [Meas] = '12') OR [Cat] = 'c2'".
        /// </summary>
        private string GenerateNormalModeFilter(int errorNumber, string catColumnName, string measIdColumnName,
            string[] includedCategories, string[] excludedCategories)
        {
            string filter = "";
            if (includedCategories.Length == 0)
                return filter;

            int startFromIndex = 0;
            if (FilterByErrorNumber(errorNumber)) //filter by errorNumber
            {
                filter = filter + "("
                    + GenerateEqualsColumnFilter(catColumnName, includedCategories.First())
                    + " And " + GenerateEqualsColumnFilter(measIdColumnName, errorNumber.ToString())
                    + ")";
                startFromIndex = 1;
            }

            foreach (var cat in includedCategories.Skip(startFromIndex))
            {
                filter = filter + (String.IsNullOrEmpty(filter) ? "" : " OR ")
                    + GenerateEqualsColumnFilter(catColumnName, cat);
            }

            return filter;
        }
        /// <summary>
        /// With an error number, the measurement-id match stands alone and is ORed with every
        /// included category, for example "[Meas] = '12' OR [Cat] = 'c1' OR ...". Without one, the
        /// result is an AND of inequalities over the excluded categories, for example "[Cat] !=
        /// 'x1' AND [Cat] != 'x2'".
        /// </summary>
        private string GenerateSpecialModeFilter(int errorNumber, string catColumnName, string measIdColumnName,
            string[] includedCategories, string[] excludedCategories)
        {
            string filter = "";

            if (FilterByErrorNumber(errorNumber)) //filter by errorNumber
            {
                filter = filter + GenerateEqualsColumnFilter(measIdColumnName, errorNumber.ToString());
                foreach (var cat in includedCategories)
                {
                    filter = filter + (String.IsNullOrEmpty(filter) ? "" : " OR ")
                        + GenerateEqualsColumnFilter(catColumnName, cat);
                }
            }
            else
            {
                foreach (var cat in excludedCategories)
                {
                    filter = filter + (String.IsNullOrEmpty(filter) ? "" : " AND ")
                        + GenerateNotEqualsColumnFilter(catColumnName, cat);
                }
            }

            return filter;
        }

        /// <summary>
        /// True only when a measurement-id column is configured and the number is 0 or more, so the
        /// default of -1 turns error filtering off.
        /// </summary>
        private bool FilterByErrorNumber(int errorNumber)
        {
            return !String.IsNullOrEmpty(histConfig.GetName(HistoryColumnID.MeasId)) && errorNumber >= 0;
        }
        /// <summary>
        /// The value is placed between single quotes exactly as given.
        /// </summary>
        private string GenerateEqualsColumnFilter(string colName, string colValue)
        {
            return $"[{colName}] = '{colValue}'";
        }

        private string GenerateNotEqualsColumnFilter(string colName, string colValue)
        {
            return $"[{colName}] != '{colValue}'";
        }

    }
}
