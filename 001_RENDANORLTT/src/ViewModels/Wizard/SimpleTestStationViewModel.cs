/*
 * Edits one test station's display index, bus and slot for the test-stations wizard page and
 * checks them through IDataErrorInfo. Values are stored on the TestStation entity. Bus and slot
 * always go through its SetBusAndSlot as a pair. Each real change asks the page to re-check its
 * apply button and raises PropertyChanged for "Error" only. Validation rejects negative numbers, a
 * display index already used on the page, and a bus/slot pair already used on the page.
 */
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.ViewModels.Dialogs;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace RENDANOR.LTT.ViewModels.Wizard
{
    public class SimpleTestStationViewModel : IDataErrorInfo, INotifyPropertyChanged
    {
        public Model.EF.TestStation TestStation { get; set; }

        /// <summary>
        /// Unlike the other setters, this one neither re-checks the page nor raises Error.
        /// </summary>
        public int TestStationIndex
        {
            get
            {
                return this.TestStation.TestStationIndex;
            }
            set
            {
                if (this.TestStation.TestStationIndex != value)
                {
                    this.TestStation.TestStationIndex = value;
                }
            }
        }

        /// <summary>
        /// Only Error is raised here; the property's own change is not announced.
        /// </summary>
        public int TestStationDisplayIndex
        {
            get
            {
                return this.TestStation.DisplayIndex;
            }
            set
            {
                if (this.TestStation.DisplayIndex != value)
                {
                    this.TestStation.DisplayIndex = value;
                    DataContext.ValidateApplyButton();
                    NotifyErrorChanged();
                }
            }
        }

        /// <summary>
        /// Changing Bus keeps the current Slot and sends both to the entity as one pair.
        /// </summary>
        public int Bus
        {
            get
            {
                return this.TestStation.Bus;
            }
            set
            {
                if (this.TestStation.Bus != value)
                {
                    this.TestStation.SetBusAndSlot(value, this.Slot);
                    DataContext.ValidateApplyButton();
                    NotifyErrorChanged();
                }
            }
        }

        /// <summary>
        /// Changing Slot keeps the current Bus and sends both to the entity as one pair.
        /// </summary>
        public int Slot
        {
            get
            {
                return this.TestStation.Slot;
            }
            set
            {
                if (this.TestStation.Slot != value)
                {
                    this.TestStation.SetBusAndSlot(this.Bus, value);
                    DataContext.ValidateApplyButton();
                    NotifyErrorChanged();
                }
            }
        }

        public TestStationsWizardPage DataContext
        {
            get;
            set;
        }

        public ProjectWizardViewModel ProjectWizard { get; set; }

        /// <summary>
        /// Leaves DataContext null, so the setters for display index, bus and slot cannot run a
        /// real change until it is set.
        /// </summary>
        public SimpleTestStationViewModel()
        {
            this.TestStation = new Model.EF.TestStation();
        }

        public SimpleTestStationViewModel(Model.EF.TestStation testStation, TestStationsWizardPage dataContext, ProjectWizardViewModel projectWizard)
        {
            this.TestStation = testStation;
            // Both values come from the same entity, so these setters return early and do not
            // touch DataContext, which is assigned below.
            this.Bus = testStation.Bus;
            this.Slot = testStation.Slot;
            this.DataContext = dataContext;
            this.ProjectWizard = projectWizard;
        }

        /// <summary>
        /// Each other station is compared through DataContext.TestStations, and this one is skipped
        /// by hash code. Example: stations A and B both on bus 1, slot 2. For A, both "Bus" and
        /// "Slot" return the combination message, so Error lists it twice, joined by ", ".
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                //Dataerrorinfo interface implementation
                if (columnName == "TestStationDisplayIndex")
                {
                    int num = TestStationDisplayIndex;
                    if (string.IsNullOrEmpty(num.ToString()))
                        return Resources.Resources.TXT_TEST_STATION + " " + Resources.Resources.TXT_NUMBER + " " + Resources.Resources.TXT_CANNOT_BE_NULL;
                    else if (TestStationDisplayIndex < 0)
                        return Resources.Resources.TXT_TEST_STATION + " " + Resources.Resources.TXT_NUMBER + " " + Resources.Resources.TXT_CANNOT_BE_NEGATIVE;
                    else
                        foreach (var s in DataContext.TestStations)
                        {
                            if (s.TestStationDisplayIndex == TestStationDisplayIndex && s.GetHashCode() != GetHashCode())
                                return Resources.Resources.TXT_TEST_STATION + " " + Resources.Resources.TXT_NUMBER + " " + Resources.Resources.TXT_MUST_BE_UNIQUE;
                        }
                }

                if (columnName == "Bus")
                {
                    int num = Bus;
                    if (string.IsNullOrEmpty(num.ToString()))
                        return Resources.Resources.TXT_BUS + " " + Resources.Resources.TXT_CANNOT_BE_NULL;
                    else if (Bus < 0)
                        return Resources.Resources.TXT_BUS + " " + Resources.Resources.TXT_CANNOT_BE_NEGATIVE;
                    else
                        foreach (var s in DataContext.TestStations)
                        {
                            if (s.Bus == Bus && s.Slot == Slot && s.GetHashCode() != GetHashCode())
                                return Resources.Resources.TXT_BUS + "/" + Resources.Resources.TXT_SLOT + " " + Resources.Resources.TXT_COMBINATION + " " + Resources.Resources.TXT_MUST_BE_UNIQUE;
                        }
                }

                // Slot has no empty-text branch, only the sign check and the same bus/slot pair
                // check as Bus.
                if (columnName == "Slot")
                {
                    if (Slot < 0)
                        return Resources.Resources.TXT_SLOT + " " + Resources.Resources.TXT_CANNOT_BE_NEGATIVE;
                    else
                        foreach (var s in DataContext.TestStations)
                        {
                            if (s.Bus == Bus && s.Slot == Slot && s.GetHashCode() != GetHashCode())
                                return Resources.Resources.TXT_BUS + "/" + Resources.Resources.TXT_SLOT + " " + Resources.Resources.TXT_COMBINATION + " " + Resources.Resources.TXT_MUST_BE_UNIQUE;
                        }

                }
                return "";
            }
        }

        /// <summary>
        /// Public so the page can make a station re-validate after another station changes, since
        /// uniqueness depends on the whole list.
        /// </summary>
        public void NotifyErrorChanged()
        {
            NotifyPropertyChanged("Error");
        }

        private void NotifyPropertyChanged(string property)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// TypeDescriptor lists every public property, including TestStation and DataContext, but
        /// only the three checked names can add a message; null means valid.
        /// </summary>
        public string Error
        {
            get
            {
                StringBuilder error = new StringBuilder();
                // iterate over all of the properties
                // of this object
                foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(this))
                {
                    string propertyError = this[prop.Name];
                    if (propertyError != string.Empty)
                        error.Append((error.Length != 0 ? ", " : "") + propertyError);
                }
                if (error.Length != 0)
                    return error.ToString();
                else
                    return null;
            }
        }

        /// <summary>
        /// Sends the current bus and slot to the entity again without validating, re-checking the
        /// page or raising any notification.
        /// </summary>
        public void ApplyBusAndSlot()
        {
            TestStation.SetBusAndSlot(Bus, Slot);
        }

        /// <summary>
        /// Writes straight to the entity, so the page is not re-checked and the view gets no
        /// notification.
        /// </summary>
        public void SetBusAndSlot(int bus, int slot)
        {
            TestStation.SetBusAndSlot(bus, slot);
        }
    }
}
