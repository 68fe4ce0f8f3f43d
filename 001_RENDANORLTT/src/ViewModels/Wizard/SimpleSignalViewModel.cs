/*
 * Edits one signal's name and description for the signals wizard page and shows which DUT types
 * the signal is assigned to. Name changes write to the entity, ask the page to re-check its apply
 * button and raise Error. Validation requires a non-empty name that is unique among the page's
 * Signals. The assignment rows all point at the same signal entity, so checking them changes that
 * signal's Signal2DutType links directly.
 */
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.Dialogs;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace RENDANOR.LTT.ViewModels.Wizard
{
    /// <summary>
    /// DataContext must be set before Name is changed or validated, because the setter and the
    /// indexer both use it.
    /// </summary>
    public class SimpleSignalViewModel : PropertyChangedBase, IDataErrorInfo
    {
        public string Name
        {
            get
            {
                return this.Signal.Name;
            }
            set
            {
                if (this.Signal.Name != value)
                {
                    this.Signal.Name = value;
                    this.DataContext.ValidateApplyButton();
                    OnPropertyChanged("Error");
                }
            }
        }

        public string Description
        {
            get
            {
                return this.Signal.Description;
            }
            set
            {
                if (this.Signal.Description != value)
                {
                    this.Signal.Description = value;
                }
            }
        }

        public Model.EF.Signal Signal
        {
            get;
            private set;
        }

        public SignalsWizardPage DataContext
        {
            get;
            set;
        }

        public ProjectWizardViewModel ProjectWizard
        {
            get;
            set;
        }

        private IList<Signal2DutTypeAssignment> dutTypeAssignments;
        /// <summary>
        /// Notifies only when a different list instance is assigned; changes to a row are reported
        /// by the row itself.
        /// </summary>
        public IList<Signal2DutTypeAssignment> DutTypeAssignments
        {
            get => dutTypeAssignments;
            set
            {
                if (this.dutTypeAssignments != value)
                {
                    this.dutTypeAssignments = value;
                    OnPropertyChanged("DutTypeAssignments");
                }
            }
        }

        /// <summary>
        /// Leaves DataContext null, so Name cannot be changed or validated on this instance until
        /// it is set.
        /// </summary>
        public SimpleSignalViewModel()
        {
            this.Signal = new Model.EF.Signal();
        }

        public SimpleSignalViewModel(Model.EF.Signal signal, SignalsWizardPage dataContext, ProjectWizardViewModel projectWizard, IList<DutType> dutTypes)
        {
            this.Signal = signal;
            // The value equals the entity's own name, so the setter returns before it reaches
            // DataContext, which is assigned on the next line.
            Name = signal.Name;
            this.DataContext = dataContext;
            this.ProjectWizard = projectWizard;
            // Makes one row for each DUT type passed in, in the same order. An empty list gives no
            // rows.
            var list = new List<Signal2DutTypeAssignment>();
            foreach (var dt in dutTypes)
            {
                list.Add(new Signal2DutTypeAssignment(signal, dt));
            }
            this.DutTypeAssignments = list;
        }

        /// <summary>
        /// Only "Name" is checked. The loop skips the entry with this instance's hash code so the
        /// signal does not clash with itself. All other property names give an empty string.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                //Dataerrorinfo interface implementation
                if (columnName == "Name")
                {
                    if (string.IsNullOrEmpty(Name))
                        return Resources.Resources.TXT_SIGNAL_NAME + " " + Resources.Resources.TXT_CANNOT_BE_NULL;
                    else
                        foreach (var simpleSignal in this.DataContext.Signals)
                        {
                            if (simpleSignal.Name == Name && simpleSignal.GetHashCode() != this.GetHashCode())
                                return Resources.Resources.TXT_SIGNAL_NAME + " " + Resources.Resources.TXT_MUST_BE_UNIQUE;
                        }
                }
                return "";
            }
        }

        /// <summary>
        /// Joins the indexer's messages for every property with ", ", or returns null when none
        /// fail, which the binding reads as valid.
        /// </summary>
        public string Error
        {
            get
            {
                StringBuilder error = new StringBuilder();
                // iterate over all of the properties
                // of this object - aka, Name, Description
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
    }
}
