/*
 * Backs a dialog that lists the live DUT errors of one selected test station through a filtered
 * collection view. The constructor creates a TestStationSelection and builds the view for its
 * current station. Each selection change rebuilds the view and moves the ErrorCounterChangedToOne
 * subscriptions from the previous station's errors to the current one's. The filter combines the
 * two search queries with the Show All flag. Changing any of them, or an error counter reaching
 * one, refreshes the view. The Show All flag is mirrored into the stations' ProcessAllResults,
 * which Dispose sets to false on every station.
 */
using System.Collections.Generic;
using RENDANOR.LTT.ViewModels.TestStation;
using RENDANOR.LTT.ViewModels.Base;
using System.Windows.Data;
using System.ComponentModel;
using RENDANOR.LTT.ViewModels.Advanced;
using System;
using RENDANOR.LTT.Commands;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    /// <summary>
    /// Dialog view model whose ErrorLiveDataView stays null until a current station exists, which
    /// is why most refresh calls use a null-conditional.
    /// </summary>
    public class ErrorLiveDisplayViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Backing field read by ApplyFilter; TestStationSelectionChanged writes it directly so
        /// that the setter's side effects on other stations do not run.
        /// </summary>
        private bool showAllCheckboxStatus = false;

        /// <summary>Collection holding DutErrors</summary>
        public ICollectionView ErrorLiveDataView { get; private set; }

        /// <summary>Selection of registered testsatations</summary>
        public TestStationSelection StationSelection { get; private set; }

        /// <summary>Property holdijng state of 'Show All' checkbox</summary>
        public bool ShowAllCheckboxStatus
        {
            get
            {
                return showAllCheckboxStatus;
            }
            set
            {
                // All stations are first set to false and then only the current one gets the new
                // value, so this dialog turns ProcessAllResults on for at most one station; the
                // field is stored before Refresh because ApplyFilter reads it.
                if (showAllCheckboxStatus != value)
                {
                    // disable filtering for dut error counters on all teststations
                    foreach (TestStationViewModel testStation in StationSelection.TestStations)
                    {
                        testStation.ProcessAllResults = false;
                    }
                    showAllCheckboxStatus = value;
                    ErrorLiveDataView?.Refresh();
                    // With no current station the flag is still stored and the view refreshed, but
                    // no station is switched on.
                    if (StationSelection.CurrentStation != null)
                    {
                        StationSelection.CurrentStation.ProcessAllResults = value;
                    }
                    OnPropertyChanged("ShowAllCheckboxStatus");
                }
            }
        }

        private string errorNumberSearchQuery = "";
        public string ErrorNumberSearchQuery
        {
            get { return errorNumberSearchQuery; }
            set
            {
                // Any change in the query re-runs ApplyFilter on every item through Refresh; an
                // identical value causes no notification and no refresh.
                if (errorNumberSearchQuery != value)
                {
                    errorNumberSearchQuery = value;
                    OnPropertyChanged("ErrorNumberSearchQuery");
                    ErrorLiveDataView?.Refresh();
                }
            }
        }

        private string errorTextSearchQuery = "";
        public string ErrorTextSearchQuery
        {
            get { return errorTextSearchQuery; }
            set
            {
                // Same pattern as the error number query; both queries go together into
                // DutErrorViewModel.FilterDutError.
                if (errorTextSearchQuery != value)
                {
                    errorTextSearchQuery = value;
                    OnPropertyChanged("ErrorTextSearchQuery");
                    ErrorLiveDataView?.Refresh();
                }
            }
        }

        /// <summary>
        /// Delegates with -1 as the selected index, which is passed unchanged to
        /// TestStationSelection.
        /// </summary>
        public ErrorLiveDisplayViewModel(IList<TestStationViewModel> testStations)
            : this(testStations, -1)
        {

        }

        public ErrorLiveDisplayViewModel(IList<TestStationViewModel> testStations, int selectedIndex)
        {
            DisplayName = Resources.Resources.TXT_LIVE_ERROR_DISPLAY;
            // The handler is attached before GetCurrentErrorLiveData runs, so the initial view is
            // built by that direct call and later views by SelectionChanged.
            StationSelection = new TestStationSelection(testStations, selectedIndex);
            StationSelection.SelectionChanged += TestStationSelectionChanged;
            GetCurrentErrorLiveData();
        }

        /// <summary>
        /// On disposal the ProcessAllResults flag is cleared on all stations, the selection handler
        /// and the counter handlers of the current station are removed, and the view is detached
        /// from the station's DutErrorData.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // workaround for handling dut error updates also when dialog is closed
                foreach (TestStationViewModel testStation in StationSelection.TestStations)
                {
                    testStation.ProcessAllResults = false;
                }
                StationSelection.SelectionChanged -= TestStationSelectionChanged;
                (ErrorLiveDataView as ListCollectionView)?.DetachFromSourceCollection();
                if (StationSelection.CurrentStation != null)
                {
                    foreach (DutErrorViewModel dutError in StationSelection.CurrentStation.DutErrorData)
                    {
                        dutError.ErrorCounterChangedToOne -= DutErrorCounterChanged;
                    }
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Predicate used by collection view to filter data according to dialog filter settings
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool ApplyFilter(object item)
        {
            // Items that are not DutErrorViewModel are always hidden. A matching error is shown
            // when Show All is on, or otherwise only if its ErrorCount is above zero; for example,
            // a match with ErrorCount 0 appears only with Show All checked.
            if (item is DutErrorViewModel dutError)
            {
                bool found = DutErrorViewModel.FilterDutError(dutError.ErrorNumber, dutError.ErrorText, ErrorNumberSearchQuery, ErrorTextSearchQuery);
                if (found && showAllCheckboxStatus)
                {
                    return true;
                }
                if (found && !showAllCheckboxStatus && dutError.ErrorCount > 0)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Each setter refreshes only when its value changes, so the final Refresh covers the case
        /// where both queries were already empty.
        /// </summary>
        private void ResetFilter()
        {
            ErrorTextSearchQuery = "";
            ErrorNumberSearchQuery = "";
            ErrorLiveDataView?.Refresh();
        }

        private UiCommand resetFilterCommand;
        public UiCommand ResetFilterCommand
        {
            get
            {
                if (resetFilterCommand == null)
                {
                    // Created on first access and cached; the command only calls ResetFilter and
                    // ignores its parameter.
                    resetFilterCommand = new UiCommand(
                        Resources.Resources.TXT_RESET,
                        Resources.Resources.TXT_RESET,
                        new Commands.DelegateCommand(param =>
                        {
                            ResetFilter();
                        })
                        );
                }

                return resetFilterCommand;
            }
        }

        private void TestStationSelectionChanged(object sender, EventArgs e)
        {
            // Takes the newly selected station's own ProcessAllResults as the checkbox state
            // instead of pushing the old state onto it.
            showAllCheckboxStatus = StationSelection.CurrentStation.ProcessAllResults;
            OnPropertyChanged("ShowAllCheckboxStatus");
            GetCurrentErrorLiveData();
        }

        private void GetCurrentErrorLiveData()
        {
            // Without a current station the previous view and subscriptions are left untouched.
            if (StationSelection.CurrentStation == null)
            {
                return;
            }

            // Unhooking the previous station's errors keeps their counter changes from refreshing
            // a view that no longer shows them.
            if (StationSelection.PreviousStation != null)
            {
                foreach (DutErrorViewModel dutError in StationSelection.PreviousStation.DutErrorData)
                {
                    dutError.ErrorCounterChangedToOne -= DutErrorCounterChanged;
                }
            }
            foreach (DutErrorViewModel dutError in StationSelection.CurrentStation.DutErrorData)
            {
                dutError.ErrorCounterChangedToOne += DutErrorCounterChanged;
            }

            (ErrorLiveDataView as ListCollectionView)?.DetachFromSourceCollection();
            // A new CollectionViewSource is built per station, after the old view has been
            // detached, and the filter is set on the new view before PropertyChanged lets the UI
            // bind to it.
            CollectionViewSource cvs = new CollectionViewSource();
            cvs.Source = StationSelection.CurrentStation.DutErrorData;
            ErrorLiveDataView = cvs.View;
            ErrorLiveDataView.Filter = ApplyFilter;
            OnPropertyChanged("ErrorLiveDataView");
        }

        /// <summary>
        /// An error counter that goes to one can move an error from hidden to visible when Show All
        /// is off, so the whole view is filtered again.
        /// </summary>
        private void DutErrorCounterChanged(object sender, EventArgs e)
        {
            ErrorLiveDataView.Refresh();
        }

        #region Dialog buttons
        /// <summary>
        /// Each switch command is looked up in CommandRegistry by its key on first access and
        /// cached in its field afterward.
        /// </summary>
        private IUiCommand switchDialogF4 = null;
        /// <summary>
        /// Gets the command to switch dialog "F4 Test Station Overview".
        /// </summary>
        /// <value>The switch dialog command.</value>
        public IUiCommand SwitchDialogCommandF4
        {
            get
            {
                if (switchDialogF4 == null)
                    switchDialogF4 = CommandRegistry["CMD_TEST_STATION_OVERVIEW"];
                return switchDialogF4;
            }
        }

        /// <summary>
        /// Same lazy lookup, keyed by the error configuration command.
        /// </summary>
        private IUiCommand switchDialogF6 = null;
        /// <summary>
        /// Gets the command to switch dialog "F6 Define Errors".
        /// </summary>
        /// <value>The switch dialog command.</value>
        public IUiCommand SwitchDialogCommandF6
        {
            get
            {
                if (switchDialogF6 == null)
                    switchDialogF6 = CommandRegistry["CMD_CONFIG_ERRORS"];
                return switchDialogF6;
            }
        }

        /// <summary>
        /// Same lazy lookup, keyed by the reset error counters command.
        /// </summary>
        private IUiCommand switchDialogAF6 = null;
        /// <summary>
        /// Gets the command to switch dialog "AF6 Reset Error Counters".
        /// </summary>
        /// <value>The switch dialog command.</value>
        public IUiCommand SwitchDialogCommandAF6
        {
            get
            {
                if (switchDialogAF6 == null)
                    switchDialogAF6 = CommandRegistry["CMD_RESET_ERROR_COUNTERS"];
                return switchDialogAF6;
            }
        }

        /// <summary>
        /// Same lazy lookup, keyed by the historic data command.
        /// </summary>
        private IUiCommand switchDialogAF10 = null;
        /// <summary>
        /// Gets the command to switch dialog "AF10 Historic Data".
        /// </summary>
        /// <value>The switch dialog command.</value>
        public IUiCommand SwitchDialogCommandAF10
        {
            get
            {
                if (switchDialogAF10 == null)
                    switchDialogAF10 = CommandRegistry["CMD_HIST_DATA"];
                return switchDialogAF10;
            }
        }
        #endregion
    }
}
