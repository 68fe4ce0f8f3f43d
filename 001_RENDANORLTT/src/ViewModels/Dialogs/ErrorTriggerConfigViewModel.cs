using System;
using System.Collections.Generic;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.TestStation;
using System.ComponentModel;
using RENDANOR.LTT.Commands;
using System.Windows.Data;
using RENDANOR.LTT.Resources;
using System.Linq;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.ViewModels.Advanced;
using System.Windows;
using System.Collections.ObjectModel;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    public class ErrorTriggerConfigViewModel : DialogViewModelBase
    {
        private string errorNumberSearchQuery = "";
        private string errorTextSearchQuery = "";

        private UiCommand resetFilterCommand;
        private UiCommand resetAllTriggersCommand;
        private UiCommand testTrigger1Command;
        private UiCommand testTrigger2Command;
        private UiCommand testTrigger3Command;

        /// <summary>
        /// Filterable user view over the TestStation Error Generic List Collection
        /// </summary>
        public ICollectionView ErrorTriggerConfigView { get; private set; }

        /// <summary>
        /// Controls the Station selection and provides station information to the View
        /// </summary>
        public TestStationSelection StationSelection { get; private set; }

        /// <summary>
        /// Search Query for the Error Number The User Wants to Filter By
        /// </summary>
        public string ErrorNumberSearchQuery
        {
            get
            {
                return errorNumberSearchQuery;
            }

            set
            {
                if (errorNumberSearchQuery != value)
                {
                    errorNumberSearchQuery = value;
                    OnPropertyChanged("ErrorNumberSearchQuery");
                    // Refresh re-runs ApplyFilter over every item, so the visible list follows
                    // each keystroke. ErrorTriggerConfigView is null until a current station
                    // exists, so the refresh is skipped before then.
                    if (ErrorTriggerConfigView != null)
                        ErrorTriggerConfigView.Refresh();
                }
            }
        }

        /// <summary>
        /// Search Query for the Error Text The User Wants to Filter By
        /// </summary>
        public string ErrorTextSearchQuery
        {
            get
            {
                return errorTextSearchQuery;
            }

            set
            {
                if (errorTextSearchQuery != value)
                {
                    errorTextSearchQuery = value;
                    OnPropertyChanged("ErrorTextSearchQuery");
                    // Same as the number query: the filter reads both queries, so either change
                    // needs a refresh, once the view exists.
                    if (ErrorTriggerConfigView != null)
                        ErrorTriggerConfigView.Refresh();
                }
            }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="testStations">Target Test Station</param>
        public ErrorTriggerConfigViewModel(IList<TestStationViewModel> testStations) : this(testStations, -1)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="testStations">Target Test Station</param>
        /// <param name="selectedIndex">Selected index</param>
        public ErrorTriggerConfigViewModel(IList<TestStationViewModel> testStations, int selectedIndex)
        {
            DisplayName = Resources.Resources.TXT_CONFIG_ERROR_TRIGGERS;
            this.StationSelection = new TestStationSelection(testStations, selectedIndex);
            this.StationSelection.SelectionChanged += TestStationSelectionChanged;
            // With selectedIndex -1 there may be no current station yet, in which case this
            // returns early and ErrorTriggerConfigView stays null until a selection is made.
            this.GetCurrentTriggerConfig();

        }

        /// <summary>
        /// Unsubscribe events and detach the view from its source collection
        /// </summary>
        /// <param name="disposing">Disposing</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                /// unsubscribe events
                if (StationSelection.CurrentStation != null)
                {
                    // Handlers were attached only to the current station's triggers, so only those
                    // need detaching here.
                    foreach (DutErrorTriggerViewModel dutType in StationSelection.CurrentStation.DutErrorTriggerConfig)
                    {
                        dutType.PropertyChanged -= this.TriggerSelectionChanged;
                    }
                }

                this.StationSelection.SelectionChanged -= this.TestStationSelectionChanged;

                ListCollectionView collectionView = this.ErrorTriggerConfigView as System.Windows.Data.ListCollectionView;

                if (collectionView != null)
                {
                    // Detaching stops the view listening to the station's collection, so the
                    // disposed dialog is not kept alive by it.
                    collectionView.DetachFromSourceCollection();
                }

            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Predicate that is run over each DutErrorViewModel to filter the list based on
        /// Error Number and Error Text
        /// </summary>
        /// <param name="item">DutErrorViewModel</param>
        /// <returns>True if the error matches the Error Number and Error Text queries otherwise False</returns>
        private bool ApplyFilter(object item)
        {
            DutErrorViewModel dutError = item as DutErrorViewModel;

            if (dutError != null)
            {
                // An item is shown only when it matches both the number query and the text query,
                // as decided by FilterDutError.
                if (DutErrorViewModel.FilterDutError(dutError.ErrorNumber, dutError.ErrorText, ErrorNumberSearchQuery, ErrorTextSearchQuery))
                {

                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Items that are not DutErrorViewModel are always hidden.
                return false;
            }
        }

        /// <summary>
        /// Reset Filter Parameters
        /// </summary>
        private void ResetFilter()
        {
            this.ErrorTextSearchQuery = "";
            this.ErrorNumberSearchQuery = "";
            // Each setter already refreshes when its value changes; this extra refresh also covers
            // the case where both queries were already empty.
            if (this.ErrorTriggerConfigView != null)
                this.ErrorTriggerConfigView.Refresh();
        }

        /// <summary>
        /// Reset Filter Parameters
        /// </summary>
        public UiCommand ResetFilterCommand
        {
            get
            {
                if (resetFilterCommand == null)
                {
                    resetFilterCommand = new UiCommand(Resources.Resources.TXT_RESET,
                    Resources.Resources.TXT_RESET,
                    new DelegateCommand((param) => ResetFilter()));
                }
                return resetFilterCommand;
            }
        }

        /// <summary>
        /// Relays selection changed event of Station Selection to property changed
        /// </summary>
        /// <param name="sender">Test Station Selection</param>
        /// <param name="e">Event Arguments</param>
        private void TestStationSelectionChanged(object sender, EventArgs e)
        {
            this.GetCurrentTriggerConfig();
        }


        /// <summary>
        /// Get Current Config
        /// </summary>
        private void GetCurrentTriggerConfig()
        {
            /// short cut 
            if (this.StationSelection.CurrentStation == null)
            {
                // With no station there is nothing to show, so the previous view and its handlers
                // are left as they are.
                return;
            }

            ListCollectionView collectionView = this.ErrorTriggerConfigView as System.Windows.Data.ListCollectionView;

            if (collectionView != null)
            {
                // The old view must let go of the previous station's collection before a new view
                // replaces it, or it keeps tracking that collection.
                collectionView.DetachFromSourceCollection();
            }

            System.Windows.Data.CollectionViewSource collectionViewSource = new System.Windows.Data.CollectionViewSource();
            collectionViewSource.Source = this.StationSelection.CurrentStation.DutErrorTriggerConfig;
            // A new CollectionViewSource gives a fresh view per station, so filter state does not
            // carry over between stations' collections.
            ErrorTriggerConfigView = collectionViewSource.View;

            ErrorTriggerConfigView.Filter = this.ApplyFilter;

            if (this.StationSelection.PreviousStation != null)
            {
                foreach (DutErrorTriggerViewModel dutError in this.StationSelection.PreviousStation.DutErrorTriggerConfig)
                {
                    // Handlers move with the selection: detaching from the previous station first
                    // keeps edits there from recomputing DisableAll against the current station.
                    dutError.PropertyChanged -= this.TriggerSelectionChanged;
                }
            }

            foreach (DutErrorTriggerViewModel dutError in this.StationSelection.CurrentStation.DutErrorTriggerConfig)
            {
                dutError.PropertyChanged += this.TriggerSelectionChanged;
            }

            // The property has a private setter with no notification, so the binding learns of the
            // new view only here.
            this.OnPropertyChanged("ErrorTriggerConfigView");
        }

        /// <summary>
        /// Updates other station selection fields when one trigger option component is active.
        /// This means no other option can be active because we are at the total maximum number of options (3).
        /// </summary>
        /// <param name="sender">Trigger View Model</param>
        /// <param name="e">Event Arguments</param>
        private void TriggerSelectionChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each flag is true when at least one error on the current station has that trigger
            // set.
            bool trigger1StatusChange = this.StationSelection.CurrentStation.DutErrorTriggerConfig.Select(x => x.Trigger1Set).Any(x => x);
            bool trigger2StatusChange = this.StationSelection.CurrentStation.DutErrorTriggerConfig.Select(x => x.Trigger2Set).Any(x => x);
            bool trigger3StatusChange = this.StationSelection.CurrentStation.DutErrorTriggerConfig.Select(x => x.Trigger3Set).Any(x => x);

            foreach (TestStationViewModel station in this.StationSelection.TestStations)
            {
                if (station.TestStationIndex != StationSelection.CurrentStation.TestStationIndex)
                {
                    foreach (DutErrorTriggerViewModel dut in station.DutErrorTriggerConfig)
                    {
                        // If any trigger is set on the current station, every trigger row on all
                        // other stations is disabled; clearing all three re-enables them. Only the
                        // current station's rows are ever enabled or disabled this way.
                        dut.DisableAll = trigger1StatusChange || trigger2StatusChange || trigger3StatusChange;
                    }
                }
            }
        }

        /// <summary>
        /// Reset all types back to default Config Setting
        /// </summary>
        public UiCommand ResetAllTriggersCommand
        {
            get
            {
                if (resetAllTriggersCommand == null)
                {
                    resetAllTriggersCommand = new UiCommand(Resources.Resources.TXT_RESET_ALL_TRIGGERS,
                    Resources.Resources.TXT_RESET_ALL_TRIGGERS,
                    new DelegateCommand((param) => ResetAllTriggers()));
                }
                return resetAllTriggersCommand;
            }
        }

        /// <summary>
        /// Reset all triggers the the Config in the Dut Trigger Settings
        /// </summary>
        private void ResetAllTriggers()
        {
            foreach (TestStationViewModel station in this.StationSelection.TestStations)
            {
                foreach (DutErrorTriggerViewModel errorTrigger in station.DutErrorTriggerConfig)
                {
                    // Reset runs on every station, not only the current one.
                    errorTrigger.Reset();
                }
            }
        }

        public UiCommand TestTrigger1Command
        {
            get
            {
                if (testTrigger1Command == null)
                {
                    testTrigger1Command = new UiCommand(Resources.Resources.TXT_TEST_TRIGGER + " 1",
                    Resources.Resources.TXT_TEST_TRIGGER + " 1",
                    new DelegateCommand((param) => TestTrigger(1)));
                }
                return testTrigger1Command;
            }
        }

        public UiCommand TestTrigger2Command
        {
            get
            {
                if (testTrigger2Command == null)
                {
                    testTrigger2Command = new UiCommand(Resources.Resources.TXT_TEST_TRIGGER + " 2",
                    Resources.Resources.TXT_TEST_TRIGGER + " 2",
                    new DelegateCommand((param) => TestTrigger(2)));
                }
                return testTrigger2Command;
            }
        }

        public UiCommand TestTrigger3Command
        {
            get
            {
                if (testTrigger3Command == null)
                {
                    testTrigger3Command = new UiCommand(Resources.Resources.TXT_TEST_TRIGGER + " 3",
                    Resources.Resources.TXT_TEST_TRIGGER + " 3",
                    new DelegateCommand((param) => TestTrigger(3)));
                }
                return testTrigger3Command;
            }
        }

        /// <summary>
        /// Execute a test with the current internal data for the trigger.
        /// Trigger variable and value must be setup first.  Then this is a way to test different variables and values
        /// before saving.
        /// </summary>
        /// <param name="triggerId">The internal index of the trigger change</param>
        private void TestTrigger(int triggerId)
        {
            // The second argument is always 0 here. A null current station throws.
            this.StationSelection.CurrentStation.ExecuteTrigger(triggerId, 0);
        }
    }
}
