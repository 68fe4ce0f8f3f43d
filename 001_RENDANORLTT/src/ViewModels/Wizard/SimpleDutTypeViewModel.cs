/*
 * Edits the name and description of one DUT type directly on the entity and checks the name for
 * the wizard page. Each name change asks the page to re-check its apply button and raises Error,
 * so the view re-reads the validation. The name must not be empty and must be unique among the
 * page's DutTypes.
 */
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.Dialogs;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace RENDANOR.LTT.ViewModels.Wizard
{
    /// <summary>
    /// DataContext must be set before Name is changed or validated, because the setter and the
    /// indexer both use it.
    /// </summary>
    public class SimpleDutTypeViewModel : PropertyChangedBase, IDataErrorInfo
    {
        public string Name
        {
            get
            {
                return this.DutType.Name;
            }
            set
            {
                if (this.DutType.Name != value)
                {
                    this.DutType.Name = value;
                    DataContext.ValidateApplyButton();
                    OnPropertyChanged("Error");
                }
            }
        }

        public string Description
        {
            get
            {
                return this.DutType.Description;
            }
            set
            {
                if (this.DutType.Description != value)
                {
                    this.DutType.Description = value;
                }
            }
        }

        public Model.EF.DutType DutType
        {
            get;
            private set;
        }

        public DutTypesWizardPage DataContext
        {
            get;
            set;
        }

        public ProjectWizardViewModel ProjectWizard
        {
            get;
            set;
        }

        /// <summary>
        /// Leaves DataContext and ProjectWizard null, so this instance cannot be renamed or
        /// validated until they are assigned.
        /// </summary>
        public SimpleDutTypeViewModel()
        {
            this.DutType = new Model.EF.DutType();
        }

        public SimpleDutTypeViewModel(Model.EF.DutType dutType, DutTypesWizardPage dtWizardPage, ProjectWizardViewModel projectWizard)
        {
            this.DutType = dutType;
            // The value equals what the entity already holds, so the setter returns early. That
            // matters because DataContext is not assigned until below.
            this.Name = dutType.Name;
            this.Description = dutType.Description;
            this.DataContext = dtWizardPage;
            this.ProjectWizard = projectWizard;
        }

        /// <summary>
        /// Asks the indexer about each property found by TypeDescriptor and joins the messages with
        /// ", ". Only Name can produce one; null means there is no error.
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

        /// <summary>
        /// The uniqueness loop skips the entry whose hash code matches this one, which is how this
        /// instance avoids clashing with itself. Example: two entries both named "A" each get the
        /// must-be-unique message.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                //Dataerrorinfo interface implementation
                if (columnName == "Name")
                {
                    if (string.IsNullOrEmpty(Name))
                        return Resources.Resources.TXT_DUT_TYPE + " " + Resources.Resources.TXT_CANNOT_BE_NULL;
                    else
                        foreach (var simpleDutType in DataContext.DutTypes)
                        {
                            if (simpleDutType.Name == Name && simpleDutType.GetHashCode() != GetHashCode())
                                return Resources.Resources.TXT_DUT_TYPE + " " + Resources.Resources.TXT_MUST_BE_UNIQUE;
                        }
                }
                return string.Empty;
            }
        }
    }
}
