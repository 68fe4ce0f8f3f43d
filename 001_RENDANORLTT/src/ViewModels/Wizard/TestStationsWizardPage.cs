/*
 * Edits the project's list of test stations in a wizard step, keeping an observable collection of
 * station view models in step with the config model's station list. The constructor wraps each
 * model station, sorted by index, then listens for collection changes. A new row is wired to this
 * page, given the next index, display index and a bus and slot, and added to the model; a removed
 * row is dropped from the model. Every change revalidates the page and sets the wizard's apply,
 * next and previous commands together. On exit it may warn about the station count, then applies
 * each station's bus and slot.
 */
namespace RENDANOR.LTT.ViewModels.Wizard
{
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows.Input;
    using RENDANOR.LTT.Commands;
    using RENDANOR.LTT.Config;
    using RENDANOR.LTT.Model.EF;
    using RENDANOR.LTT.Resources;
    using RENDANOR.LTT.ViewModels.Base;
    using RENDANOR.LTT.ViewModels.Dialogs;


    public class TestStationsWizardPage : WizardPageViewModelBase
    {

        private ProjectWizardViewModel ProjectWizard;

        #region Fields

        /// <summary>
        /// The delete command.
        /// </summary>
        private ICommand deleteCommand;

        /// <summary>
        /// The add command.
        /// </summary>
        private ICommand addCommand;

        #endregion

        #region ctor

        public TestStationsWizardPage(LttConfigModel model, ProjectWizardViewModel projectWizard)
        {
            this.Model = model;
            this.ProjectWizard = projectWizard;
            this.TestStations = new ObservableCollection<SimpleTestStationViewModel>(this.Model.TestStations.ToList().Select(tp => new SimpleTestStationViewModel(tp, this, this.ProjectWizard)).OrderBy(x => x.TestStationIndex));


            // Subscribed only after the initial fill, so loaded stations are not added to the
            // model a second time.
            this.TestStations.CollectionChanged += this.TestStationsCollectionChanged;

            this.DisplayName = Resources.TXT_TEST_STATION_CONFIG;
            this.PageDescription = Resources.TXT_TS_WIZ;
        }

        #endregion

        public ObservableCollection<SimpleTestStationViewModel> TestStations { get; private set; }

        public bool IsMessyOne
        {
            get
            {
                return GlobalConfig.MainConfig.LttSettings.MessyVersion == 1;
            }
        }

        private void TestStationsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var newItem in e.NewItems)
                {
                    if (newItem is SimpleTestStationViewModel testStation)
                    {
                        testStation.DataContext = this;
                        testStation.ProjectWizard = ProjectWizard;
                        // The collection already holds the new item when this runs, so with three
                        // existing rows the new one gets index 4.
                        testStation.TestStationIndex = TestStations.Count();
                        // Max also counts the new item's own current display index; with existing
                        // display indexes 1, 2 and 5 the new row gets 6 unless its own value is
                        // higher.
                        testStation.TestStationDisplayIndex = TestStations.Max(x => x.TestStationDisplayIndex) + 1;
                        // Bus is seeded from the display index and slot is fixed at 1, so rows
                        // added in sequence get distinct bus and slot pairs.
                        testStation.SetBusAndSlot(testStation.TestStationDisplayIndex, 1);
                        this.Model.TestStations.Add(testStation.TestStation);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var oldItem in e.OldItems)
                {
                    if (oldItem is SimpleTestStationViewModel testStation)
                    {
                        this.Model.TestStations.Remove(testStation.TestStation);
                    }
                }
            }
            // Runs for every action, including ones like Move or Reset that leave the model
            // untouched.
            this.ValidateApplyButton();
        }


        /// <summary>
        /// The validate apply button.
        /// </summary>
        public void ValidateApplyButton()
        {
            // All three commands share one result, so invalid rows also block going back.
            this.ProjectWizard.ApplyCommand.IsEnabled = this.ProjectWizard.MoveNextCommand.IsEnabled = this.ProjectWizard.MovePreviousCommand.IsEnabled = this.DialogIsValid();
        }



        /// <summary>
        /// The dialog is valid.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool DialogIsValid()
        {
            // Valid only if every display index, bus and slot is non-negative, display indexes are
            // unique and no two stations share a bus and slot pair.
            System.Collections.Generic.List<int> testStationDisplayIndexes = new System.Collections.Generic.List<int>();
            foreach (SimpleTestStationViewModel testStation in this.TestStations)
            {
                var testStationDisplayIndex = testStation.TestStationDisplayIndex.ToString();
                var bus = testStation.Bus.ToString();
                if (string.IsNullOrEmpty(testStationDisplayIndex) || string.IsNullOrEmpty(bus) || testStation.TestStationDisplayIndex < 0 || testStation.Bus < 0 || testStation.Slot < 0)
                {
                    return false;
                }
                testStationDisplayIndexes.Add(testStation.TestStationDisplayIndex);
            }
            // Display indexes 1, 2, 2 give a count of 3 but 2 distinct values, so the page is
            // invalid.
            if (testStationDisplayIndexes.Count != testStationDisplayIndexes.Distinct().Count())
            {
                return false;
            }
            foreach (SimpleTestStationViewModel testStation1 in this.TestStations)
            {

                int bus = testStation1.Bus, slot = testStation1.Slot;
                foreach (var x in this.TestStations)
                {
                    // The hash check keeps a station from matching itself; every pair is compared,
                    // so the cost grows with the square of the row count.
                    if (x.Bus == bus && x.Slot == slot && testStation1.GetHashCode() != x.GetHashCode())
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The on page exit.
        /// </summary>
        /// <returns>
        /// <see cref="bool"/>.
        /// </returns>
        public override bool OnPageExit()
        {
            // Only a warning: exit goes on even when there are more rows than configured stations.
            var messycfg = GlobalConfig.LoadMesSyConfig(null);
            if (messycfg.Stations != null)
            {
                if (TestStations.Count > messycfg.Stations.Count)
                {
                    this.DialogService.ShowMessageBox(LttApp.AppName, Resources.TXT_STATION_CONFIG_DIFF);
                }
            }

            // Each row's bus and slot are applied before the base exit logic runs.
            foreach (SimpleTestStationViewModel testStation in this.TestStations)
            {
                testStation.ApplyBusAndSlot();
            }
            return base.OnPageExit();
        }

        #region CommandHandlers

        /// <summary>
        /// Gets DeleteCommand.
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                // A fresh command is built on every read of the property.
                this.deleteCommand = new DelegateCommand(param =>
                {
                    this.DeleteRow();
                });
                return this.deleteCommand;
            }
        }

        /// <summary>
        /// The delete row.
        /// </summary>
        public void DeleteRow()
        {
            // Removes the last row and does nothing on an empty list; the change handler then
            // removes it from the model and revalidates.
            if (this.TestStations.Count() > 0)
                this.TestStations.RemoveAt(this.TestStations.Count() - 1);
        }

        /// <summary>
        /// Gets AddCommand.
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                this.addCommand = new DelegateCommand(param => {
                    this.AddRow();
                });
                return this.addCommand;
            }
        }

        /// <summary>
        /// The add row.
        /// </summary>
        public void AddRow()
        {
            // The change handler fills in context, indexes, bus and slot, and adds the station to
            // the model.
            this.TestStations.Add(new SimpleTestStationViewModel());
        }

        #endregion
    }
}
