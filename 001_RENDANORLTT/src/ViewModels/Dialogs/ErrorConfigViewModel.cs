/*
 * Backs a dialog that shows the selected test station's error entries through a filtered
 * collection view. From that view the user can delete entries, bulk-edit maximum counts and
 * enabled flags, and export or import maximum counts as CSV. Every change of the station selection
 * runs GetCurrentErrorConfig, which rebuilds the view and re-subscribes to its collection changes,
 * so removals from the shown list are recorded in deletedErrors. OnApply later calls ApplyChanges
 * on the errors of each non-running station and removes the signal behind each recorded deletion
 * from the model. Export and import share one semicolon-delimited CSV configuration and class map
 * so files written by one can be read by the other.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using CsvHelper;
using CsvHelper.Configuration;
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.DialogService;
using RENDANOR.LTT.ViewModels.Advanced;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.TestStation;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    /// <summary>
    /// Gives the errors of non-running stations the model as ConfigContext on construction;
    /// disposing the dialog disposes and clears every non-null ConfigContext again and detaches the
    /// view.
    /// </summary>
    public class ErrorConfigViewModel : DialogViewModelBase
    {
        #region Fields and private variables

        private string dutType;

        /// <summary>
        /// Comma-separated, ascending display indices of all stations sharing the current station's
        /// DutTypeId, for example "1,3,4".
        /// </summary>
        private string allStationIndizes;

        /// <summary>
        /// Both queries start as empty strings rather than null, so FilterDutError always receives
        /// a string.
        /// </summary>
        private string errorNumberSearchQuery = "";
        private string errorTextSearchQuery = "";

        private UiCommand resetFilterCommand;


        private ICommand deleteItemFromKeyCommand;
        /// <summary>
        /// Errors removed from the currently shown list since the dialog opened, unique by
        /// ErrorNumber; OnApply uses them to remove signals from the model.
        /// </summary>
        private List<DutErrorViewModel> deletedErrors = new List<DutErrorViewModel>();

        private UiCommand exportCommand;
        private UiCommand importCommand;
        private IUiCommand triggerConfigurationCommand;
        private UiCommand takeSelectedValuesCommand;

        private IUiCommand openEditGlobalErrorsDialogCommand;

        #endregion

        public ICollectionView ErrorConfigView { get; private set; }

        /// <summary>
        /// Set to true only inside OnApply when deletedErrors is not empty, and never set back to
        /// false.
        /// </summary>
        public bool HasDeletedErrors { get; private set; }

        public string DutType
        {
            get => dutType;
            private set
            {
                if (dutType != value)
                {
                    dutType = value;
                    OnPropertyChanged(nameof(DutType));
                }
            }
        }

        public string AllStationIndizes
        {
            get => allStationIndizes;
            private set
            {
                if (allStationIndizes != value)
                {
                    allStationIndizes = value;
                    OnPropertyChanged(nameof(AllStationIndizes));
                }
            }
        }

        /// <summary>
        /// Selected rows on the grid control
        /// </summary>
        public ObservableCollection<DutErrorViewModel> SelectedErrors { get; set; }

        /// <summary>
        /// After a deletion this is re-added as the only entry of SelectedErrors.
        /// </summary>
        public DutErrorViewModel CurrentError { get; set; }

        public TestStationSelection StationSelection { get; private set; }

        /// <summary>
        /// Passes a selected index of -1 on to TestStationSelection unchanged.
        /// </summary>
        public ErrorConfigViewModel(IList<TestStationViewModel> testStations) : this(testStations, -1)
        {

        }

        public ErrorConfigViewModel(IList<TestStationViewModel> testStations, int selectedIndex)
        {
            DisplayName = RENDANOR.LTT.Resources.Resources.TXT_CONFIG_ERRORS;

            HasDeletedErrors = false;

            StationSelection = new TestStationSelection(testStations, selectedIndex);
            // Each later selection change rebuilds the view; the first build happens explicitly at
            // the end of the constructor.
            StationSelection.SelectionChanged += TestStationSelectionChanged;

            SelectedErrors = new ObservableCollection<DutErrorViewModel>();
            // Errors of running stations are not given the model as ConfigContext.
            foreach (var station in StationSelection.TestStations)
            {
                //Ha a teststation épp fut, nem lehet a hibamapok sem 
                if (!station.IsRunning)
                {
                    foreach (var _err in station.DutErrorData)
                    {
                        _err.ConfigContext = Model;
                    }
                }
            }
            // Default for the bulk-edit enabled flag until the edit dialog returns a value.
            SetGlobalErrorEnabled = true;
            // Builds the initial view; if no station is selected it returns early and
            // ErrorConfigView stays null.
            GetCurrentErrorConfig();
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (ErrorConfigView is ListCollectionView lcv)
                {
                    // Detaching stops the view from tracking the station's DutErrorData after the
                    // dialog is gone.
                    lcv.DetachFromSourceCollection();
                }

                foreach (var station in StationSelection.TestStations)
                {
                    foreach (var _err in station.DutErrorData)
                    {
                        if (_err.ConfigContext != null)
                        {
                            _err.ConfigContext.Dispose();
                            _err.ConfigContext = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Filter mindenből ami a Datagridben megjelenő elemeken van
        /// </summary>
        private bool ApplyFilter(object item)
        {
            // Items that are not DutErrorViewModel are hidden; matching itself is delegated to
            // FilterDutError with both current queries.
            return item is DutErrorViewModel limit && DutErrorViewModel.FilterDutError(limit.ErrorNumber, limit.ErrorText, ErrorNumberSearchQuery, ErrorTextSearchQuery);
        }

        private void ResetFilter()
        {
            // Each setter refreshes only when its value changes, so the explicit refresh still
            // runs when both queries were already empty.
            ErrorTextSearchQuery = "";
            ErrorNumberSearchQuery = "";
            RefreshTheView();
        }

        private void RefreshTheView()
        {
            // Null-conditional because the queries can change before any view exists, when no
            // station was selected at construction.
            ErrorConfigView?.Refresh();
        }

        /// <summary>
        /// Error Number szerinti szűrés beviteli mezője
        /// </summary>
        public string ErrorNumberSearchQuery
        {
            get => errorNumberSearchQuery;
            set
            {
                if (errorNumberSearchQuery != value)
                {
                    errorNumberSearchQuery = value;
                    OnPropertyChanged(nameof(ErrorNumberSearchQuery));
                    // Refreshing re-runs ApplyFilter on every item, so the grid follows each
                    // keystroke bound to this property.
                    RefreshTheView();
                }
            }
        }
        /// <summary>
        /// Error Text szerinti szűrés beviteli mezője
        /// </summary>
        public string ErrorTextSearchQuery
        {
            get => errorTextSearchQuery;
            set
            {
                if (errorTextSearchQuery != value)
                {
                    errorTextSearchQuery = value;
                    OnPropertyChanged(nameof(ErrorTextSearchQuery));
                    RefreshTheView();
                }
            }
        }
        public UiCommand ResetFilterCommand
        {
            get
            {
                // Created on first access and cached, so bindings always get the same instance.
                if (resetFilterCommand == null)
                {
                    resetFilterCommand = new UiCommand(RENDANOR.LTT.Resources.Resources.TXT_RESET, RENDANOR.LTT.Resources.Resources.TXT_RESET,
                     new DelegateCommand(param => { ResetFilter(); }));
                }
                return resetFilterCommand;
            }
        }

        private void TestStationSelectionChanged(object sender, EventArgs e)
        {
            GetCurrentErrorConfig();
        }

        //Feltöltjük az Error datagridet.
        private void GetCurrentErrorConfig()
        {

            // With no current station the previous view, DutType and index list are left as they
            // were.
            if (StationSelection.CurrentStation == null)
            {
                return;
            }


            DutType = StationSelection.CurrentStation.DutType.Name;

            // Stations of the current type with display indices 3, 1 and 4 produce the ordered
            // sequence 1, 3, 4, joined to "1,3,4".
            var orderedStationIndices = StationSelection.TestStations.Where(x => x.DutType.DutTypeId == StationSelection.CurrentStation.DutType.DutTypeId).Select(x => x.TestStationDisplayIndex).OrderBy(x => x);
            AllStationIndizes = string.Join(",", orderedStationIndices);

            if (ErrorConfigView != null)
            {
                // Unhooking the old view keeps removals from the previous station's list from
                // being recorded in deletedErrors.
                ErrorConfigView.CollectionChanged -= ErrorConfigViewCollectionChanged;
            }

            if (this.ErrorConfigView is ListCollectionView lcv)
            {
                lcv.DetachFromSourceCollection();
            }

            // A new CollectionViewSource yields a fresh view over the newly selected station's
            // list, so the filter and handler must be attached again.
            var collectionVS = new CollectionViewSource();
            collectionVS.Source = StationSelection.CurrentStation.DutErrorData;
            ErrorConfigView = collectionVS.View;


            ErrorConfigView.Filter = new Predicate<object>(ApplyFilter);
            ErrorConfigView.CollectionChanged += ErrorConfigViewCollectionChanged;

            // Bindings hold the old view instance until this notification tells them to read the
            // new one.
            OnPropertyChanged(nameof(ErrorConfigView));
        }

        private void ErrorConfigViewCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only removals are tracked; adds, moves and resets are ignored. Only the current
            // station's view is subscribed, so when DeleteErrorNumberFromAllStations removes an
            // error number from every station, only the current station's removed entry is
            // recorded.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (var err in e.OldItems)
                {
                    var errModel = err as DutErrorViewModel;
                    // An ErrorNumber already in the list is not added again.
                    if (!deletedErrors.Any(x => x.ErrorNumber == errModel.ErrorNumber))
                    {
                        deletedErrors.Add(errModel);
                    }
                }
            }
        }

        #region Export and Import

        /// <summary>
        /// Csv configuration settings
        /// </summary>
        private CsvConfiguration GetCsvConfiguration()
        {
            // The same settings serve export and import: semicolon delimiter, a header row, no
            // field quoting, and invariant culture so number formatting does not depend on the
            // machine's locale.
            return new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                Delimiter = ";",
                HasHeaderRecord = true,
                ShouldQuote = (args) => false
            };
        }

        /// <summary>
        /// Export F6 data to a specific csv file
        /// </summary>
        private void Export()
        {
            if (StationSelection.CurrentStation == null)
            {
                return;
            }

            // SaveFileDialog is a dialog model supplied by the base class; its properties are
            // filled before it is shown.
            var dlgVm = SaveFileDialog;
            dlgVm.Title = "F6 Export";
            dlgVm.CheckFileExists = false;
            dlgVm.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            dlgVm.FileName = "F6_export";
            dlgVm.DefaultExt = ".csv";
            dlgVm.Filter = "CSV file (*.csv)|*.csv";

            if (DialogService.ShowSaveFileDialog(dlgVm) == true)
            {
                var fileName = dlgVm.FileName;

                DialogService.SetBusyState();
                
                // Collects errors from all stations, not just the current one. Distinct keeps the
                // first row per ErrorNumber and ErrorText, so the first station's count wins:
                // station A with error 12 "X" and count 5 followed by station B with count 7 gives
                // one row with 5.
                var ex = StationSelection.TestStations.SelectMany(x => x.DutErrorData)
                    .Select(x => new ExportData()
                    {
                        ErrorNumber = x.ErrorNumber,
                        ErrorText = x.ErrorText,
                        MaxErrorCount = x.GlobalErrorMaxCount,
                    }).Distinct(new ExportDataEqualityComparer()).ToList();

                // Passing false makes the writer overwrite an existing file instead of appending
                // to it.
                using (var writer = new StreamWriter(fileName, false))
                using (var csvWriter = new CsvWriter(writer, GetCsvConfiguration()))
                {
                    csvWriter.Context.RegisterClassMap<ExportDataCsvMapper>();
                    // The header is written explicitly, and NextRecord ends the header line; each
                    // record is likewise ended with NextRecord.
                    csvWriter.WriteHeader<ExportData>();
                    csvWriter.NextRecord();
                    foreach (var data in ex)
                    {
                        csvWriter.WriteRecord(data);
                        csvWriter.NextRecord();
                    }
                }
            }
        }

        /// <summary>
        /// Import F6 data from a specific csv file
        /// </summary>
        private void Import()
        {
            if (StationSelection.CurrentStation == null)
            {
                return;
            }

            var dlgVm = OpenFileDialog;
            dlgVm.CheckFileExists = true;
            dlgVm.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            dlgVm.FileName = "F6_export";
            dlgVm.Filter = "CSV file (*.csv)|*.csv";
            dlgVm.Title = "F6 Import";


            if (DialogService.ShowOpenFileDialog(dlgVm, this) == true)
            {
                // Only the first chosen file is read.
                var FirstFilename = dlgVm.FileNames.FirstOrDefault();
                var ex = new List<ExportData>();
                using (var reader = new StreamReader(FirstFilename))
                using (var csvReader = new CsvReader(reader, GetCsvConfiguration()))
                {
                    csvReader.Context.RegisterClassMap<ExportDataCsvMapper>();
                    // GetRecords is lazy, so ToList runs inside the using block to finish reading
                    // before the reader is disposed.
                    ex = csvReader.GetRecords<ExportData>().ToList();
                }

                // Takes one representative station per DutType name, the first in list order. With
                // stations 1 and 2 of type A and station 3 of type B, only stations 1 and 3 are
                // updated directly.
                List<string> DutTypes = StationSelection.TestStations.Select(x => x.DutType.Name).Distinct().ToList();
                List<TestStationViewModel> TestStationVMs = new List<TestStationViewModel>();
                foreach (string dutType in DutTypes)
                {
                    TestStationViewModel vm = StationSelection.TestStations.FirstOrDefault(x => x.DutType.Name == dutType);
                    TestStationVMs.Add(vm);
                }

                //megkeressük az importálandó errorokat a létezők közül
                foreach (var data in ex)
                {
                    foreach (var station in TestStationVMs)
                    {
                        // A row matches only when both ErrorNumber and ErrorText agree; unmatched
                        // rows are skipped, and no new errors are created.
                        var stationError = station.DutErrorData.Where(x => x.ErrorNumber == data.ErrorNumber).FirstOrDefault(x => x.ErrorText == data.ErrorText);

                        if (stationError != null)
                        {
                            stationError.GlobalErrorMaxCount = data.MaxErrorCount;
                        }
                    }
                }
            }
        }
        #endregion

        #region Triggers

        /// <summary>
        /// Kitöröljük a globális hibát, ami miden stationban meg van
        /// </summary>
        public ICommand DeleteItemFromKeyCommand
        {
            get
            {
                if (deleteItemFromKeyCommand == null)
                {
                    // The command parameter is ignored; the selection drives what gets deleted.
                    deleteItemFromKeyCommand = new DelegateCommand((x) =>
                    {
                        DeleteError();
                    });
                }
                return deleteItemFromKeyCommand;
            }
        }

        private void DeleteError()
        {
            if (IsThereAnyErrorToDelete())
            {
                // Walks the selection from the end; each error number is removed from every
                // station that has it, not only from the current station.
                for (int i = SelectedErrors.Count() - 1; i >= 0; i--)
                {
                    DeleteErrorNumberFromAllStations(SelectedErrors[i].ErrorNumber);
                }

                SelectedErrors.Clear();
                SelectedErrors.Add(CurrentError);
            }
        }

        private bool IsThereAnyErrorToDelete()
        {
            // Deletion is allowed only when something is selected, every selected entry is
            // external and on a non-running station, and no station at all is running.
            if (SelectedErrors.Count > 0 && !SelectedErrors.Where(x => x.IsStationRunning || !x.IsExternal).Any() && !StationSelection.TestStations.Where(x => x.IsRunning).Any())
            {
                return true;
            }
            return false;
        }

        private void DeleteErrorNumberFromAllStations(int errorNumber)
        {
            for (int i = 0; i < StationSelection.TestStations.Count; i++)
            {
                // Removes at most the first entry with that number per station; stations without
                // it are skipped.
                var err = StationSelection.TestStations[i].DutErrorData.Where(j => j.ErrorNumber == errorNumber).FirstOrDefault();
                if (err != null)
                {
                    StationSelection.TestStations[i].DutErrorData.Remove(err);
                }
            }
        }

        public override bool OnApply()
        {
            // Changes are committed only for stations that are not running; errors of running
            // stations keep their pending values.
            foreach (var station in StationSelection.TestStations)
            {
                if (!station.IsRunning)
                {
                    foreach (var error in station.DutErrorData)
                    {
                        error.ApplyChanges();
                    }
                }
            }
            if (deletedErrors.Count > 0)
            {
                HasDeletedErrors = true;
                foreach (DutErrorViewModel error in deletedErrors)
                {
                    // Entries without a DutError are skipped; for the others, the signal
                    // referenced by the global error's limit is looked up by SignalId and removed
                    // from the model's Signals.
                    if (error.DutError != null)
                    {
                        Signal signal = Model.Signals.Find(error.DutError.GlobalError.Limit.SignalId);
                        this.Model.Signals.Remove(signal);
                    }
                }
            }
            // The result of the base class's apply is returned unchanged.
            return base.OnApply();
        }

        /// <summary>
        /// CSV export
        /// </summary>
        public UiCommand ExportCommand
        {
            get
            {
                if (exportCommand == null)
                {
                    exportCommand = new UiCommand(RENDANOR.LTT.Resources.Resources.TXT_EXPORT, RENDANOR.LTT.Resources.Resources.TXT_EXPORT,
                     new DelegateCommand(param => { Export(); }));
                }
                return exportCommand;
            }
        }

        /// <summary>
        /// CSV import
        /// </summary>
        public UiCommand ImportCommand
        {
            get
            {
                if (importCommand == null)
                {
                    importCommand = new UiCommand(RENDANOR.LTT.Resources.Resources.TXT_IMPORT, RENDANOR.LTT.Resources.Resources.TXT_IMPORT,
                     new DelegateCommand(param => { Import(); }));
                }
                return importCommand;
            }
        }

        /// <summary>
        /// Trigger configuration
        /// </summary>
        public IUiCommand TriggerConfigurationCommand
        {
            get
            {
                if (triggerConfigurationCommand == null)
                {
                    // Fetched from the shared command registry under a fixed key and cached after
                    // the first lookup.
                    triggerConfigurationCommand = CommandRegistry["CMD_CONFIG_ERROR_TRIGGERS"];
                }
                return triggerConfigurationCommand;
            }
        }

        /// <summary>
        /// Take Selected Values --> Take the value from the selected line for the others
        /// </summary>
        public UiCommand TakeSelectedValuesCommand
        {
            get
            {
                if (takeSelectedValuesCommand == null)
                {
                    takeSelectedValuesCommand = new UiCommand(RENDANOR.LTT.Resources.Resources.TXT_TAKE_SELECTED_VALUES, RENDANOR.LTT.Resources.Resources.TXT_TAKE_SELECTED_VALUES,
                     new DelegateCommand(param => { TakeSelectedValues(); }));
                }
                return takeSelectedValuesCommand;
            }
        }

        private void TakeSelectedValues()
        {
            // Automatic change detection is switched off during the bulk property writes and
            // restored to its previous value afterwards, not simply set to true.
            var originalAutoDetectChangesEnabled = this.Model.Configuration.AutoDetectChangesEnabled;
            this.Model.Configuration.AutoDetectChangesEnabled = false;

            foreach (DutErrorViewModel currentDutError in SelectedErrors)
            {
                foreach (var station in StationSelection.TestStations)
                {
                    // Only stations with the current station's DutTypeId that are not running
                    // receive the values.
                    if (station.DutType.DutTypeId == StationSelection.CurrentStation.DutType.DutTypeId && !station.IsRunning)
                    {
                        // Entries are matched by LimitId; the selected entry's global max count
                        // and enabled flag are copied into the station entry's own ErrorMaxCount
                        // and ErrorEnabled.
                        var dutErrorModel = station.DutErrorData.Where(x => x.LimitId == currentDutError.LimitId).FirstOrDefault();
                        if (dutErrorModel != null)
                        {
                            dutErrorModel.ErrorMaxCount = currentDutError.GlobalErrorMaxCount;
                            dutErrorModel.ErrorEnabled = currentDutError.GlobalErrorEnabled;
                        }
                    }
                }
            }
            this.Model.Configuration.AutoDetectChangesEnabled = originalAutoDetectChangesEnabled;
        }

        public IUiCommand OpenEditGlobalErrorsDialogCommand
        {
            get
            {
                if (openEditGlobalErrorsDialogCommand == null)
                {
                    openEditGlobalErrorsDialogCommand = new UiCommand("Edit global errors", "Edit global errors",
                     new DelegateCommand(param => { ShowEditGlobalErrorsDialog(); }));
                }
                return openEditGlobalErrorsDialogCommand;
            }
        }

        /// <summary>
        /// These two properties hold the last values confirmed in the edit dialog and are read by
        /// ApplySelectedGlobals.
        /// </summary>
        public int SetGlobalErrorLimit { get; set; }
        public bool SetGlobalErrorEnabled { get; set; }

        private void ShowEditGlobalErrorsDialog()
        {
            if (SelectedErrors.FirstOrDefault() == null)
            {
                return;
            }
            // The first selected entry seeds the edit dialog, but the confirmed values are applied
            // to every selected entry.
            var currentErrorMaxCount = SelectedErrors.FirstOrDefault().GlobalErrorMaxCount;
            var currentErrorEnabled = SelectedErrors.FirstOrDefault().GlobalErrorEnabled;
            var vm = new EditGlobalErrorConfigViewModel(currentErrorMaxCount, currentErrorEnabled);

            // Reads Value from the dialog's nullable result; the values are applied only when that
            // result is true.
            if (ServiceLocator.Resolve<IDialogService>().ShowDialog(this, vm).Value)
            {
                SetGlobalErrorEnabled = vm.GlobalErrorEnabled;
                SetGlobalErrorLimit = vm.GlobalErrorLimit;
                ApplySelectedGlobals();
            }
        }

        /// <summary>
        /// Jelenleg meglévő hibák átadása, nem újak létrehozása.
        /// </summary>
        private void ApplySelectedGlobals()
        {
            var originalAutoDetectChangesEnabled = this.Model.Configuration.AutoDetectChangesEnabled;
            this.Model.Configuration.AutoDetectChangesEnabled = false; 

            // Only existing entries in the selection are modified, with change detection suspended
            // in the same way as in TakeSelectedValues.
            foreach (DutErrorViewModel currentDutError in SelectedErrors)
            {
                currentDutError.GlobalErrorMaxCount = SetGlobalErrorLimit;
                currentDutError.GlobalErrorEnabled = SetGlobalErrorEnabled;
            }
            this.Model.Configuration.AutoDetectChangesEnabled = originalAutoDetectChangesEnabled;
        }
        #endregion

        #region Export helpers

        /// <summary>
        /// A flat row for one CSV line; column names and order come from ExportDataCsvMapper.
        /// </summary>
        private class ExportData
        {
            public int ErrorNumber;
            public string ErrorText;
            public int MaxErrorCount;
        }

        private sealed class ExportDataCsvMapper : ClassMap<ExportData>
        {
            public ExportDataCsvMapper()
            {
                // The mapping order sets the column order for writing and the header names used
                // when reading.
                Map(m => m.ErrorNumber);
                Map(m => m.ErrorText);
                Map(m => m.MaxErrorCount);
            }
        }

        private class ExportDataEqualityComparer : IEqualityComparer<ExportData>
        {
            public bool Equals(ExportData data1, ExportData data2)
            {
                // A null on either side counts as unequal, even when both are null.
                if (data2 == null || data1 == null)
                    return false;
                return data1.ErrorNumber == data2.ErrorNumber && data1.ErrorText == data2.ErrorText;
            }

            public int GetHashCode(ExportData data)
            {
                // Combines the hashes of the same two fields that Equals compares, so rows that
                // are equal always produce the same hash.
                return data.ErrorNumber.GetHashCode() ^ data.ErrorText.GetHashCode();
            }
        }

        #endregion
    }
}
