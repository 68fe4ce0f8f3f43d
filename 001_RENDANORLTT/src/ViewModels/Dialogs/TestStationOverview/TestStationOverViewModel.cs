/*
 * A view model for the test-station error overview dialog. It keeps two data sets: a live one
 * built from the enabled stations, and one imported from a CSV file. Three mutually exclusive
 * flags pick which set the bound properties return, and whether the live set shows temporary or
 * total counts. Each error cell raises ErrorCounterChangedToOne, which rebuilds the row filter
 * that hides errors no station has hit. A one-second dispatcher timer refreshes the header data.
 * Save actions switch the live counters between total and temporary around each export, then
 * restore the user's selection.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Windows.Threading;
using RENDANOR.Common;
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Config.VariableResolver;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.DialogService;
using RENDANOR.LTT.Services.DialogService.FrameworkDialogs;
using RENDANOR.LTT.ViewModels.Advanced;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.TestStation;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationOverview
{
    /// <summary>
    /// Every data property getter switches on currentDisplayMode. Each mode change must therefore
    /// be followed by UpdateViewElements, so that bindings read the getters again.
    /// </summary>
    public class TestStationOverViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Returns the stations of the selected data set. Any mode other than the two named ones
        /// falls back to the live set.
        /// </summary>
        public IList<TestStationViewModel> TestStations
        {
            get
            {
                switch (currentDisplayMode)
                {
                    case DisplayMode.ACTUAL_OVERVIEW_DATA:
                        return actualOverViewData.TestStations;
                    case DisplayMode.LOADED_OVERVIEW_DATA:
                        return loadedOverViewData.TestStations;
                }
                return actualOverViewData.TestStations;
            }
        }

        public IList<ExpandoObject> TestStationsHeaderData
        {
            get
            {
                switch (currentDisplayMode)
                {
                    case DisplayMode.ACTUAL_OVERVIEW_DATA:
                        return actualOverViewData.TestStationsHeaderData;
                    case DisplayMode.LOADED_OVERVIEW_DATA:
                        return loadedOverViewData.TestStationsHeaderData;
                }

                return actualOverViewData.TestStationsHeaderData;
            }
        }

        public DynRecord ErrorOverviewData
        {
            get
            {
                switch (currentDisplayMode)
                {
                    case DisplayMode.ACTUAL_OVERVIEW_DATA:
                        return actualOverViewData.Errors;
                    case DisplayMode.LOADED_OVERVIEW_DATA:
                        return loadedOverViewData.Errors;
                }
                return actualOverViewData.Errors;
            }
        }

        private string errorsFilter;
        /// <summary>
        /// Holds a row filter such as "[Error No.] In ('3','7')", or an empty string while loaded
        /// data is shown. Only RefreshErrorFilters sets it.
        /// </summary>
        public string ErrorsFilter
        {
            get => errorsFilter;
            set
            {
                SetProperty(ref errorsFilter, value);
            }
        }

        private IUiCommand loadCommand;
        public IUiCommand LoadCommand
        {
            get
            {
                if (loadCommand == null)
                {
                    // Built on first access and cached, so every later read returns the same
                    // command instance.
                    loadCommand = new UiCommand(Resources.Resources.TXT_LOAD_OVERVIEW,
                        new DelegateCommand(param => LoadOverview()), UiCommandExecutionMode.SingleInvoke);
                }
                return loadCommand;
            }
        }

        private IUiCommand saveCommand;
        public IUiCommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    // Disabled while loaded data is shown. The export pairs the current
                    // TestStations with actualOverViewData.Errors, and in loaded mode those would
                    // come from different data sets.
                    saveCommand = new UiCommand(Resources.Resources.TXT_SAVE_OVERVIEW, new DelegateCommand(param =>
                    {
                        SaveOverview(false);
                    },
                                                                                                           param => !ShowLoadedErrCounts
                                                                                                           ), UiCommandExecutionMode.SingleInvoke);
                }
                return saveCommand;
            }
        }

        private IUiCommand saveAsCommand;
        public IUiCommand SaveAsCommand
        {
            get
            {
                if (saveAsCommand == null)
                {
                    saveAsCommand = new UiCommand(Resources.Resources.TXT_SAVE_OVERVIEW_AS,
                        new DelegateCommand(param => SaveOverviewAs(), param => !ShowLoadedErrCounts), UiCommandExecutionMode.SingleInvoke);
                }
                return saveAsCommand;
            }
        }

        private IUiCommand switchDialogAF10;
        public IUiCommand SwitchDialogCommandAF10
        {
            get
            {
                if (switchDialogAF10 == null)
                {
                    // Fetched by key from CommandRegistry on first access and cached; it is not
                    // created here.
                    switchDialogAF10 = CommandRegistry["CMD_HIST_DATA"];
                }
                return switchDialogAF10;
            }
        }

        private IUiCommand resetTempErrorCountersCommand;

        public IUiCommand ResetTempErrorCountersCommand
        {
            get
            {
                if (resetTempErrorCountersCommand == null)
                {
                    // Disabled while a loaded overview is displayed, like saving, since the reset
                    // saves first.
                    resetTempErrorCountersCommand = new UiCommand(Resources.Resources.TXT_RESET_TMP_ERROR_COUNTERS, new DelegateCommand(
                        param =>
                        {
                            ResetTempErrorCounters();
                        }, param => !ShowLoadedErrCounts), UiCommandExecutionMode.SingleInvoke);
                }
                return resetTempErrorCountersCommand;
            }
        }

        private IUiCommand resetTestpErrorCountersCommand;
        public IUiCommand ResetTestpErrorCountersCommand
        {
            get
            {
                if (resetTestpErrorCountersCommand == null)
                {
                    // Uses the same label resource as the temporary reset. It has no can-execute
                    // check, so it stays enabled in loaded mode.
                    resetTestpErrorCountersCommand = new UiCommand(Resources.Resources.TXT_RESET_TMP_ERROR_COUNTERS, new DelegateCommand(
                        param =>
                        {
                            ResetTestplanErrorCounters();
                        }), UiCommandExecutionMode.SingleInvoke);
                }
                return resetTestpErrorCountersCommand;
            }
        }


        private DelegateCommand showHistoryCommand;
        public DelegateCommand ShowHistoryCommand
        {
            get
            {
                if (showHistoryCommand == null)
                {
                    // The binding must pass the clicked DutErrorViewModel cell as the parameter,
                    // because it is cast directly.
                    showHistoryCommand = new DelegateCommand(param =>
                    {
                        ShowHistory((DutErrorViewModel)param);
                    });
                }
                return showHistoryCommand;
            }
        }

        private bool showLoadedErrCounts;
        public bool ShowLoadedErrCounts
        {
            get => showLoadedErrCounts;
            set
            {
                // Setting true switches the mode and clears the other two flags. Setting false
                // only stores the value and notifies, so clearing a flag never recurses further.
                showLoadedErrCounts = value;
                if (value)
                {
                    currentDisplayMode = DisplayMode.LOADED_OVERVIEW_DATA;
                    ShowTempErrCounts = false;
                    ShowTotalErrCounts = false;
                    RefreshErrorFilters();
                    UpdateViewElements();
                }

                OnPropertyChanged(nameof(ShowLoadedErrCounts));
            }
        }

        private bool showLoadedErrCountsEnabled;
        public bool ShowLoadedErrCountsEnabled
        {
            // The getter ignores the backing field. It is true once the file manager holds a path
            // from an import, and the setter exists only to raise the change notification.
            get => !string.IsNullOrEmpty(overViewFileManager.OverViewFilePath);
            set
            {
                if (showLoadedErrCountsEnabled != value)
                {
                    showLoadedErrCountsEnabled = value;
                    OnPropertyChanged(nameof(ShowLoadedErrCountsEnabled));
                }
            }
        }

        private bool showTempErrCounts;
        public bool ShowTempErrCounts
        {
            get => showTempErrCounts;
            set
            {
                showTempErrCounts = value;
                if (value)
                {
                    // The mode is set before the other flags are cleared, and clearing them never
                    // touches the mode.
                    currentDisplayMode = DisplayMode.ACTUAL_OVERVIEW_DATA;
                    ShowTotalErrCounts = false;
                    ShowLoadedErrCounts = false;
                    // The live counters are switched before the filter is rebuilt, so the filter
                    // reads the counts now shown.
                    actualOverViewData.ShowTempErrorCounters();
                    RefreshErrorFilters();
                    UpdateViewElements();
                }
                OnPropertyChanged(nameof(ShowTempErrCounts));
            }
        }

        private bool showTotalErrCounts;

        public bool ShowTotalErrCounts
        {
            get => showTotalErrCounts;
            set
            {
                showTotalErrCounts = value;
                if (value)
                {
                    currentDisplayMode = DisplayMode.ACTUAL_OVERVIEW_DATA;
                    ShowTempErrCounts = false;
                    ShowLoadedErrCounts = false;
                    // Like the temporary branch, but it switches the live cells to total counters
                    // before refiltering.
                    actualOverViewData.ShowTotalErrorCounters();
                    RefreshErrorFilters();
                    UpdateViewElements();
                }
                OnPropertyChanged(nameof(ShowTotalErrCounts));
            }
        }

        private DisplayMode currentDisplayMode;
        private readonly TestStationOverviewFileManager overViewFileManager;
        /// <summary>
        /// A DispatcherTimer ticks on its dispatcher's thread, so the callback can raise property
        /// changes directly.
        /// </summary>
        private readonly DispatcherTimer updateTimer = new DispatcherTimer();
        /// <summary>
        /// loadedOverViewData starts as a set built from the project name only.
        /// ShowLoadedErrorsConfiguration replaces it after a successful import.
        /// </summary>
        private TestStationOverviewData actualOverViewData, loadedOverViewData;

        /// <summary>
        /// Order matters here: both data sets exist before the filter is built, and
        /// ShowTempErrCounts selects the live, temporary view before the cell handlers are
        /// attached. The elapsed time is logged at debug level.
        /// </summary>
        public TestStationOverViewModel(IList<TestStationViewModel> enabledStations)
        {
            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();
            DisplayName = Resources.Resources.TXT_TEST_STATION_OVERVIEW;
            overViewFileManager = new TestStationOverviewFileManager(GlobalConfig.MainConfig.LttSettings.ProjectName);

            actualOverViewData = new TestStationOverviewData(enabledStations, GlobalConfig.MainConfig.LttSettings.ProjectName, true);
            loadedOverViewData = new TestStationOverviewData(GlobalConfig.MainConfig.LttSettings.ProjectName);
            // This runs with currentDisplayMode still at its default value. The ShowTempErrCounts
            // assignment below sets the mode and rebuilds the filter again.
            RefreshErrorFilters();
            InitializeUpdateTimer();
            ShowTempErrCounts = true;
            RegisterAllErrorCounters();
            stopwatch.Stop();
            Bootstrap.AppLog.Debug("Init {0} ms", stopwatch.ElapsedMilliseconds);
        }

        /// <summary>
        /// Export writes whichever counters actualOverViewData currently shows, so the view is
        /// switched to total counts first, then to temporary counts. Afterwards it is switched back
        /// to match the user's radio selection. Passing true writes only the temporary files.
        /// </summary>
        private void SaveOverview(bool onlyTemporary)
        {
            if (!onlyTemporary)
            {
                actualOverViewData.ShowTotalErrorCounters();
                // One export per returned path. Each file is written while the live set shows
                // total counters.
                var globalSavePaths = overViewFileManager.GetSavePathsForGlobalOverview(TestStations);
                foreach (var filePath in globalSavePaths)
                {
                    SaveOverview(filePath);
                }
            }

            actualOverViewData.ShowTempErrorCounters();
            var temporarySavePaths = overViewFileManager.GetSavePathsForTemporaryOverview(TestStations);
            foreach (var filePath in temporarySavePaths)
            {
                SaveOverview(filePath);
            }

            // Restores whichever counters the radio selection expects, since the temporary export
            // above left temporary counters active.
            if (ShowTotalErrCounts)
            {
                actualOverViewData.ShowTotalErrorCounters();
            }
            else
            {
                actualOverViewData.ShowTempErrorCounters();
            }
        }

        /// <summary>
        /// File names are taken from the default save paths, but both files go into the folder the
        /// user picks. The browser opens in the folder of the first global path. With no stations
        /// there are no save paths and nothing happens.
        /// </summary>
        private void SaveOverviewAs()
        {
            var saveGlobal = overViewFileManager.GetSavePathsForGlobalOverview(TestStations).FirstOrDefault();
            var saveTemporary = overViewFileManager.GetSavePathsForTemporaryOverview(TestStations).FirstOrDefault();
            if (saveGlobal == null || saveTemporary == null)
            {
                return;
            }
            var browser = ServiceLocator.Resolve<IFolderBrowserDialog>();
            browser.InitialDirectory = System.IO.Directory.GetParent(saveGlobal).FullName;
            browser.Title = Resources.Resources.TXT_SAVE_OVERVIEW_AS;
            browser.ShowNewFolderButton = true;
            // The `is true` test treats a false or null result as cancelled, in which case nothing
            // is written.
            if (ServiceLocator.Resolve<IDialogService>().ShowFolderBrowserDialog(browser, null) is true)
            {
                var globalFileName = System.IO.Path.GetFileName(saveGlobal);
                var temporaryFilename = System.IO.Path.GetFileName(saveTemporary);
                string saveDir = browser.SelectedPath;
                actualOverViewData.ShowTotalErrorCounters();
                // Each file keeps its default name but is written into the chosen folder.
                SaveOverview(System.IO.Path.Combine(saveDir, globalFileName));
                actualOverViewData.ShowTempErrorCounters();
                SaveOverview(System.IO.Path.Combine(saveDir, temporaryFilename));
                if (ShowTotalErrCounts)
                {
                    actualOverViewData.ShowTotalErrorCounters();
                }
                else
                {
                    actualOverViewData.ShowTempErrorCounters();
                }
            }

        }

        /// <summary>
        /// A null or empty path is skipped silently. Any export failure is rethrown as a
        /// CustomException carrying the export message, with the original exception kept as the
        /// inner one.
        /// </summary>
        private void SaveOverview(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            try
            {
                // Stations come from the current mode, but errors always come from the live set.
                // The save commands are disabled in loaded mode for that reason.
                overViewFileManager.Export(TestStations, actualOverViewData.Errors, filePath);
            }
            catch (Exception e)
            {
                throw new CustomException(Resources.Resources.ERR_OVERVIEW_EXPORT, e);
            }
        }

        private void LoadOverview()
        {
            // The first station provides the values used to resolve the start folder. With no
            // stations, nothing is opened.
            var station = TestStations.FirstOrDefault();
            if (station == null)
            {
                return;
            }

            var data = new VariableResolverData()
            {
                ProjectID = station.ProjectId,
                TestOrderID = station.TestOrderId,
                DutType = station.DutType.Name,
                DutName = station.DUT.Name
            };
            VariableResolver resolver = new VariableResolver();
            // Fills the configured ErrorOverviewBasePath template with the project, test order,
            // DUT type and DUT name of that first station.
            string path = resolver.Resolve(GlobalConfig.MainConfig.Paths.ErrorOverviewBasePath, data);

            var openFileDialog = ServiceLocator.Resolve<IOpenFileDialog>();
            openFileDialog.InitialDirectory = path;
            // Only .csv files are offered in the dialog.
            openFileDialog.Filter = "overview file (*.csv)|*.csv";
            openFileDialog.Title = Resources.Resources.TXT_LOAD_OVERVIEW;
            if (ServiceLocator.Resolve<IDialogService>().ShowOpenFileDialog(openFileDialog, null) is true)
            {
                LoadOverview(openFileDialog.FileName);
            }

        }

        /// <summary>
        /// Import fills the file manager's TestStations and ProjectName, which are then read back
        /// here. On failure the file name is appended to the import message and the cause is kept.
        /// </summary>
        private void LoadOverview(string filePath)
        {
            try
            {
                overViewFileManager.Import(filePath);
                ShowLoadedErrorsConfiguration(overViewFileManager.TestStations, overViewFileManager.ProjectName);
            }
            catch (Exception e)
            {
                throw new CustomException(Resources.Resources.ERR_OVERVIEW_IMPORT + " " + System.IO.Path.GetFileName(filePath), e);
            }
        }

        void ShowLoadedErrorsConfiguration(IList<TestStationViewModel> stations, string projectName)
        {
            // An import with zero stations leaves the display as it was and keeps the previous
            // loaded set.
            if (stations.Count > 0)
            {
                loadedOverViewData = new TestStationOverviewData(stations, projectName, false);
                // Loaded data is always shown with total counters, and there is no temporary view
                // for it. Setting ShowLoadedErrCounts afterwards switches the mode and refreshes
                // the bindings.
                loadedOverViewData.ShowTotalErrorCounters();
                ShowLoadedErrCounts = true;
                ShowLoadedErrCountsEnabled = true;
            }
        }
        /// <summary>
        /// Runs when a cell signals ErrorCounterChangedToOne. Once any station in that row has a
        /// count above zero, the row's handlers are detached, because the row already passes the
        /// filter. The filter is then rebuilt so the row appears.
        /// </summary>
        private void ErrorCounterChangedToOne(object sender, EventArgs e)
        {
            var dutErrorViewModel = sender as DutErrorViewModel;
            int rowIndex = GetRowIndex(dutErrorViewModel);
            if (IsStationWithCounterGreaterThanZero(rowIndex))
            {
                DeregisterRow(rowIndex);
            }
            RefreshErrorFilters();
        }

        /// <summary>
        /// Scans the live rows for the first one whose "Error No." equals the cell's error number.
        /// Both values are compared after Convert.ToInt32.
        /// </summary>
        private int GetRowIndex(DutErrorViewModel dutErrorViewModel)
        {
            int rowIndex = 0;
            for (; rowIndex < actualOverViewData.Errors.Count; rowIndex++)
            {
                if (Convert.ToInt32(actualOverViewData.Errors[rowIndex].GetExpandoValue("Error No."))== Convert.ToInt32(dutErrorViewModel.ErrorNumber))
                {
                    break;
                }
            }

            return rowIndex;
        }

        /// <summary>
        /// Station cells are keyed "TestStation_0", "TestStation_1", … in the order of the actual
        /// stations. The check is true as soon as one station has a count above zero.
        /// </summary>
        private bool IsStationWithCounterGreaterThanZero(int selectedRowIndex)
        {
            // Stops at the first station cell with a count above zero. It is true only if that
            // station index is within the station count.
            int stationIndex = 0;
            for (; stationIndex < actualOverViewData.TestStations.Count; stationIndex++)
            {
                if (
                    ((DutErrorViewModel)actualOverViewData.Errors[selectedRowIndex].GetExpandoValue("TestStation_" + stationIndex))
                    .ErrorCount > 0)
                {
                    break;
                }
            }

            return stationIndex < actualOverViewData.TestStations.Count;
        }

        /// <summary>
        /// Only the live set's runtime and last-reset values are refreshed, every second. Notifying
        /// TestStationsHeaderData makes the header bindings read them again.
        /// </summary>
        private void RefreshTimerCallback(object sender, EventArgs e)
        {
            actualOverViewData.RefreshTotalRuntime();
            actualOverViewData.RefreshLastTempErrReset();
            OnPropertyChanged(nameof(TestStationsHeaderData));
        }

        private void RegisterAllErrorCounters()
        {
            // Attaches the handler to every cell, rows times stations. For example, 50 errors and
            // 4 stations give 200 subscriptions. DeregisterAllErrorCounters walks the same grid.
            for (int rowIndex = 0; rowIndex < actualOverViewData.Errors.Count; rowIndex++)
            {
                for (int stationIndex = 0; stationIndex < actualOverViewData.TestStations.Count; stationIndex++)
                {
                    ((DutErrorViewModel)actualOverViewData.Errors[rowIndex].GetExpandoValue("TestStation_" + stationIndex)).ErrorCounterChangedToOne += ErrorCounterChangedToOne;
                }
            }
        }

        private void DeregisterAllErrorCounters()
        {
            for (int rowIndex = 0; rowIndex < actualOverViewData.Errors.Count; rowIndex++)
            {
                DeregisterRow(rowIndex);
            }
        }

        /// <summary>
        /// Detaches the handler from each station cell of one row, using the same "TestStation_"
        /// keys as registration.
        /// </summary>
        private void DeregisterRow(int i)
        {
            for (int stationIndex = 0; stationIndex < actualOverViewData.TestStations.Count; stationIndex++)
            {
                ((DutErrorViewModel)actualOverViewData.Errors[i].GetExpandoValue("TestStation_" + stationIndex)).ErrorCounterChangedToOne -= ErrorCounterChangedToOne;
            }
        }

        private void InitializeUpdateTimer()
        {
            // One-second interval; the TimeSpan arguments are hours, minutes and seconds.
            updateTimer.Interval = new TimeSpan(0, 0, 1);
            updateTimer.Tick += RefreshTimerCallback;
            updateTimer.Start();
        }



        /// <summary>
        /// Notifies the mode-dependent properties so that bindings re-read the header, the rows and
        /// the filter.
        /// </summary>
        private void UpdateViewElements()
        {
            OnPropertyChanged(nameof(TestStationsHeaderData));
            OnPropertyChanged(nameof(ErrorOverviewData));
            OnPropertyChanged(nameof(ErrorsFilter));
        }

        private void RefreshErrorFilters()
        {

            // Loaded data is shown unfiltered. The live data is filtered to rows with a count
            // above zero.
            if (currentDisplayMode == DisplayMode.LOADED_OVERVIEW_DATA)
            {
                ErrorsFilter = "";
            }
            else
            {
                ErrorsFilter = FilterExpression;
            }
        }

        private string FilterExpression
        {
            get
            {
                string orClause = string.Empty;
                // With no row data, the filter is an empty string rather than an In clause.
                if (ErrorOverviewData == null)
                {
                    return orClause;
                }
                // Keeps the rows where any station count is above zero and quotes each error
                // number. Rows 3 and 7 give "[Error No.] In ('3','7')". With no such rows the
                // clause is "[Error No.] In ()".
                var allFilteredDutViewModels = ErrorOverviewData.Where(
                    x => IsErrorCountGreater0(x)).Select(
                    x => ("\'" + x.GetExpandoValue("Error No.") + "\'")).ToList();
                orClause = "[Error No.] In (" + string.Join(",", allFilteredDutViewModels) + ")";
                return orClause;
            }
        }

        private bool IsErrorCountGreater0(ExpandoObject error)
        {
            // Checks the "TestStation_i" cells for each i below the current station count,
            // returning true at the first positive count.
            for (int i = 0; i < TestStations.Count; i++)
            {
                if (((DutErrorViewModel)error.GetExpandoValue("TestStation_" + i)).ErrorCount > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The temporary files are saved first, so the pre-reset counts are kept. Handlers are
        /// detached during the reset and reattached to every cell afterwards, including rows
        /// detached earlier by ErrorCounterChangedToOne.
        /// </summary>
        private void ResetTempErrorCounters()
        {
            SaveOverview(true);
            DeregisterAllErrorCounters();
            actualOverViewData.ResetTempErrors();
            RefreshErrorFilters();
            RegisterAllErrorCounters();
            UpdateViewElements();
        }

        /// <summary>
        /// Resets one specific counter, selected by the number passed, in both counter kinds on
        /// each live station. Unlike the temporary reset, nothing is saved first.
        /// </summary>
        private void ResetTestplanErrorCounters()
        {
            DeregisterAllErrorCounters();
            foreach (var station in actualOverViewData.TestStations)
            {
                station.ResetSpecificErrorCounter(21, ErrorCounterType.BOTH);
            }

            RefreshErrorFilters();
            RegisterAllErrorCounters();
            UpdateViewElements();
        }

        private void ShowHistory(DutErrorViewModel clickedError)
        {
            // History is only available for live data. Clicks while loaded data is shown are
            // ignored.
            if (currentDisplayMode == DisplayMode.LOADED_OVERVIEW_DATA)
            {
                return;
            }

            // The history dialog receives the current stations plus the clicked cell's station
            // index and error number.
            var history = new HistoryDataViewModel(TestStations, clickedError.StationIndex, clickedError.ErrorNumber);
            DialogService.ShowDialog(this, history);
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers and the timer are released before the data sets are cleaned up. The live
            // set is switched back to total counters before its CleanUp, and both sets are set to
            // null afterwards.
            if (disposing)
            {
                DeregisterAllErrorCounters();
                FinalizeUpdateTimer();
                actualOverViewData.ShowTotalErrorCounters();
                actualOverViewData.CleanUp();
                actualOverViewData = null;
                loadedOverViewData.CleanUp();
                loadedOverViewData = null;
            }
            base.Dispose(disposing);
        }

        private void FinalizeUpdateTimer()
        {
            // Stopping before unhooking means no further tick reaches RefreshTimerCallback.
            updateTimer.Stop();
            updateTimer.Tick -= RefreshTimerCallback;
        }
    }
}
