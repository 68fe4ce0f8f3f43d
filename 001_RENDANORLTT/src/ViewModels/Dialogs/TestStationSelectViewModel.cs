using RENDANOR.LTT.ViewModels.TestStation;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.ViewModels.Base;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    /// <summary>
    /// Dialog that applies one action set to a chosen group of test stations; the dialog type only
    /// presets which actions are ticked and which can be changed.
    /// </summary>
    public class TestStationSelectViewModel : DialogViewModelBase
    {
        private UiCommand selectAllCommand;
        
        private UiCommand selectNoneCommand;
        
        private UiCommand selectActiveCommand;


        public bool ShowHistoryLogEntryUI { get; set; }
        public string HistoryLogEntry { get; set; }

        /// <summary>
        /// Collection of available TestStations
        /// </summary>
        public IList<TestStationViewModel> TestStations { get; private set; }

        /// <summary>
        /// Collection of selected TestStations
        /// </summary>
        public ObservableCollection<TestStationViewModel> TestStationSelection { get; set; }

        /// <summary>
        /// True if cycle time should be reset
        /// </summary>
        public bool IsSelectedResetCyclesTime { get; set; }

        /// <summary>
        /// True if error counters should be reset
        /// </summary>
        public bool IsSelectedResetErrorCounters { get; set; }

        /// <summary>
        /// True if temp error counter should be reset
        /// </summary>
        public bool IsSelectedResetTempErrorCounters { get; set; }

        /// <summary>
        /// True if measurement files and database should be deleted
        /// </summary>
        public bool IsSelectedDeleteLogFiles { get; set; }

        /// <summary>
        /// True if history data should be deleted
        /// </summary>
        public bool IsSelectedDeleteHistoryFiles { get; set; }

        /// <summary>
        /// True if history data should be archived
        /// </summary>
        public bool IsSelectedArchiveHistoryFiles { get; set; }

        /// <summary>
        /// True if cycle time reset is possible
        /// </summary>
        public bool IsEnabledResetCyclesTime { get; private set; }

        /// <summary>
        /// True if error counter reset is possible
        /// </summary>
        public bool IsEnabledResetErrorCounters { get; private set; }

        /// <summary>
        /// True if temp error counter reset is possible
        /// </summary>
        public bool IsEnabledResetTempErrorCounters { get; private set; }

        /// <summary>
        /// True if deletion of measurement files and database is possible
        /// </summary>
        public bool IsEnabledDeleteLogFiles { get; private set; }

        /// <summary>
        /// True if deletion of history data is possible
        /// </summary>
        public bool IsEnabledDeleteHistoryFiles { get; private set; }

        /// <summary>
        /// True if archiving of history data is possible
        /// </summary>
        public bool IsEnabledArchiveHistoryFiles { get; private set; }

        /// <summary>
        /// Command to select all test stations in selection
        /// </summary>
        public UiCommand SelectAllCommand
        {
            get
            {
                return selectAllCommand ?? (selectAllCommand = new UiCommand(Resources.Resources.TXT_ALL, Resources.Resources.TXT_ALL, new DelegateCommand(param => SelectAll()), 1073741823));
            }
        }

        /// <summary>
        /// Selects all test stations
        /// </summary>
        private void SelectAll()
        {
            // Disabled stations are left out, so "all" can be fewer than TestStations.Count.
            TestStationSelection.Clear();
            foreach (var t in TestStations)
                if (t.Enabled)
                    TestStationSelection.Add(t);
        }

        /// <summary>
        /// Command to clear test station selection
        /// </summary>
        public UiCommand SelectNoneCommand
        {
            get
            {
                return selectNoneCommand ?? (selectNoneCommand = new UiCommand(Resources.Resources.TXT_NONE2, Resources.Resources.TXT_NONE2, new DelegateCommand(param => SelectNone()), 1073741823));
            }
        }

        /// <summary>
        /// Clears test station selection
        /// </summary>
        private void SelectNone()
        {
            TestStationSelection.Clear();
        }

        /// <summary>
        /// Command to select only active test stations
        /// </summary>
        public UiCommand SelectActiveCommand
        {
            get
            {
                return selectActiveCommand ?? (selectActiveCommand = new UiCommand(Resources.Resources.TXT_ONLY_ACTIVE_STATION, Resources.Resources.TXT_ONLY_ACTIVE_STATION, new DelegateCommand(param => SelectActive()), 1073741823));
            }
        }

        /// <summary>
        /// Method to select only active Test stations
        /// </summary>
        private void SelectActive()
        {
            // Unlike SelectAll, this ignores Enabled and takes every station whose IsSelected flag
            // is set.
            TestStationSelection.Clear();
            foreach (var t in TestStations)
                if (t.IsSelected)
                    TestStationSelection.Add(t);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="testStations">Test Station models available</param>
        /// <param name="type">Dialog type</param>
        public TestStationSelectViewModel(IList<TestStationViewModel> testStations, TestStationSelectViewModelType type)
        {
            switch (type)
            {
                case TestStationSelectViewModelType.RESET_ERROR_COUNTERS:
                    DisplayName = Resources.Resources.TXT_RESET_ERROR_COUNTERS;
                    break;
                case TestStationSelectViewModelType.RESET_TEMP_ERROR_COUNTERS:
                    DisplayName = Resources.Resources.TXT_RESET_TEMP_ERRORS;
                    break;
                case TestStationSelectViewModelType.RESET_CYCLES_TIME_ERRORS:
                    DisplayName = Resources.Resources.TXT_RESET_CYCLES_TIME_ERRORS;
                    break;
                case TestStationSelectViewModelType.RESET_ALL:
                    DisplayName = Resources.Resources.TXT_RESET_ALL;
                    break;
                case TestStationSelectViewModelType.DEL_HISTORY:
                    DisplayName = Resources.Resources.TXT_DEL_HIST_FILES;
                    break;
                case TestStationSelectViewModelType.ARCH_HISTORY:
                    DisplayName = Resources.Resources.TXT_ARCHIVE_HIST_FILES;
                    break;
                case TestStationSelectViewModelType.ADD_HIST_LOG_ENTRY:
                    DisplayName = Resources.Resources.TXT_COMMENT_HISTORY;
                    break;
            }
            // Presets only touch the option flags, so they can run before the station lists exist.
            SetSelectionPresets(type);

            TestStations = testStations;

            TestStationSelection = new ObservableCollection<TestStationViewModel>();

            // The initial selection copies the stations whose IsSelected flag is set, so it must
            // run after TestStations and TestStationSelection are assigned.
            SelectActive();
        }

        /// <summary>
        /// Executed on confirmation of dialog. Executes the actions on the selected Test Station view model
        /// </summary>
        public override bool OnApply()
        {
            // In comment mode the reset and delete flags are ignored entirely and no SaveChanges
            // is called here; the comment only goes to each station's history queue.
            if (ShowHistoryLogEntryUI)
            {
                foreach (var stationViewModel in TestStationSelection)
                {
                    stationViewModel.AddLogToHistoryQueue(HistoryLogEntry, Config.HistoryInfoCategory.COMMENT, false);
                }
            }
            else
            {
                if (IsSelectedResetCyclesTime)
                    ResetCyclesTime();

                if (IsSelectedResetErrorCounters)
                    ResetErrorCounters();

                if (IsSelectedResetTempErrorCounters)
                    ResetTempErrorCounter();

                if (IsSelectedDeleteLogFiles)
                    DeleteLogFiles();

                // Archiving runs before clearing, so when both are ticked the history is archived
                // before it is deleted.
                if (IsSelectedArchiveHistoryFiles)
                    ArchiveHistoryFiles();

                if (IsSelectedDeleteHistoryFiles)
                    ClearHistoryData();

                //SAVE MODEL
                foreach (var stationViewModel in TestStationSelection)
                {
                    var res = stationViewModel.Model.SaveChanges();
                }
            }

            // Always reports success, so the dialog closes even if an action had no effect.
            return true;
        }

        /// <summary>
        /// Sets the default settings of dialog depending on type
        /// </summary>
        /// <param name="type">Dialog type</param>
        private void SetSelectionPresets(TestStationSelectViewModelType type)
        {
            // Every flag is reset first so each dialog type starts from the same baseline and only
            // its case below changes it.
            ShowHistoryLogEntryUI = false;

            IsSelectedResetCyclesTime = false;
            IsSelectedResetErrorCounters = false;
            IsSelectedResetTempErrorCounters = false;
            IsSelectedDeleteLogFiles = false;
            IsSelectedDeleteHistoryFiles = false;
            IsSelectedArchiveHistoryFiles = false;

            IsEnabledResetCyclesTime = true;
            IsEnabledResetErrorCounters = true;
            IsEnabledResetTempErrorCounters = true;
            IsEnabledDeleteLogFiles = true;
            IsEnabledDeleteHistoryFiles = true;
            // Archiving is off by default and only becomes available in the archive dialog.
            IsEnabledArchiveHistoryFiles = false;

            switch (type)
            {
                case TestStationSelectViewModelType.RESET_ERROR_COUNTERS:
                    IsSelectedResetErrorCounters = true;
                    break;
                case TestStationSelectViewModelType.RESET_TEMP_ERROR_COUNTERS:
                    IsSelectedResetTempErrorCounters = true;
                    break;
                case TestStationSelectViewModelType.RESET_CYCLES_TIME_ERRORS:
                    IsSelectedResetCyclesTime = true;
                    IsSelectedResetErrorCounters = true;
                    IsSelectedResetTempErrorCounters = true;
                    break;
                case TestStationSelectViewModelType.RESET_ALL:
                    IsSelectedResetCyclesTime = true;
                    IsSelectedResetErrorCounters = true;
                    IsSelectedResetTempErrorCounters = true;
                    IsSelectedDeleteHistoryFiles = true;
                    break;
                // Deleting history locks every other action except the history delete itself,
                // which stays enabled from the baseline.
                case TestStationSelectViewModelType.DEL_HISTORY:
                    IsSelectedDeleteHistoryFiles = true;

                    IsEnabledResetTempErrorCounters = false;
                    IsEnabledResetErrorCounters = false;
                    IsEnabledResetCyclesTime = false;
                    IsEnabledDeleteLogFiles = false;
                    IsEnabledArchiveHistoryFiles = false;
                    break;
                case TestStationSelectViewModelType.ARCH_HISTORY:
                    IsSelectedArchiveHistoryFiles = true;
                    IsEnabledResetTempErrorCounters = false;
                    IsEnabledResetErrorCounters = false;
                    IsEnabledResetCyclesTime = false;
                    IsEnabledDeleteLogFiles = false;
                    IsEnabledArchiveHistoryFiles = true;
                    break;
                // Comment mode keeps all action flags false, so OnApply would do nothing but add
                // the comment even if they were shown.
                case TestStationSelectViewModelType.ADD_HIST_LOG_ENTRY:
                    ShowHistoryLogEntryUI = true;
                    break;
            }
        }

        /// <summary>
        /// Resets cycle time of inverters on test station(s) to 0
        /// </summary>
        private void ResetCyclesTime()
        {
            foreach (var ts in TestStationSelection)
            {
                // Cycle time reset also clears runtime values; both happen per station before the
                // error counter steps in OnApply.
                ts.ResetRuntimeValues();
                ts.ResetCycleValues();
            }
        }        

        /// <summary>
        /// Resets error counters of test station(s) to 0
        /// </summary>
        private void ResetErrorCounters()
        {
            foreach (var ts in TestStationSelection)
            {
                ts.ResetErrorCounter();
            }
        }

        /// <summary>
        /// Resets temp error counters of test station(s) to 0
        /// </summary>
        private void ResetTempErrorCounter()
        {
            foreach (var ts in TestStationSelection)
            {
                ts.ResetTempErrorCounter();
            }
        }

        /// <summary>
        /// Deletes measurement files and database data
        /// </summary>
        private void DeleteLogFiles()
        {
            //USE FIRST TEST STATION TO GET IDENTIFIER
            if (TestStationSelection.Count == 0) return;
            // The confirmation text shows only the first station's project and test order,
            // although data is then deleted for every selected station, including ones with other
            // identifiers.
            var testStationViewModel = TestStationSelection.FirstOrDefault();

            var res = DialogService.ShowAskBox(Resources.Resources.TXT_DELETE_LOG_FILES, string.Format(Resources.Resources.TXT_MEAS_RECORD_DELETE, testStationViewModel.ProjectId, testStationViewModel.TestOrderId), false);
            // A cancelled or closed prompt skips deletion for all stations, while the other ticked
            // actions in OnApply still run.
            if (res == false) return;

            var service = Services.ServiceLocator.Resolve<Services.DeleteDataService.IDeleteDataService>();
            foreach (var ts in TestStationSelection)
            {                                
                // CSV files and database rows are deleted per station, keyed by project, test
                // order, DUT type name and DUT name.
                service.DeleteMeasCSVData(ts.ProjectId, ts.TestOrderId, ts.DutType.Name, ts.DUT.Name);
                service.DeleteMeasDBData(ts.ProjectId, ts.TestOrderId, ts.DutType.Name, ts.DUT.Name);
            }
        }

        /// <summary>
        /// Deletes history data of test station(s)
        /// </summary>
        private void ClearHistoryData()
        {
            foreach (var ts in TestStationSelection)
            {
                // History is addressed by station index, not by the view model, so stations
                // sharing an index share history.
                Services.ServiceLocator.Resolve<Services.HistoryData.IHistoryDataService>().ClearData(ts.TestStationIndex);
            }
        }

        /// <summary>
        /// Archives history data of test station(s)
        /// </summary>
        private void ArchiveHistoryFiles()
        {
            foreach (var ts in TestStationSelection)
            {
                Services.ServiceLocator.Resolve<Services.HistoryData.IHistoryDataService>().ArchiveData(ts.TestStationIndex);
            }
        }
    }

}
