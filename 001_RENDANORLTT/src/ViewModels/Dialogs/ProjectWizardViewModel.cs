/*
 * Sets up the project wizard: CreatePages adds four pages that share this wizard's Model, in the
 * order test stations, DUT types, test groups, signals, then lets the base class finish.
 */
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.Wizard;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    public class ProjectWizardViewModel : WizardViewModelBase
    {
        public ProjectWizardViewModel()
        {
            DisplayName = Resources.Resources.TXT_PROJECT_WIZARD;
        }

        protected override void CreatePages()
        {
            // don't create pages if in design mode
            if (!IsInDesignModeStatic)
            {
                AddPage(new TestStationsWizardPage(Model, this));
                AddPage(new DutTypesWizardPage(Model, this));
                AddPage(new TestGroupsWizardPage(Model, this));
                AddPage(new SignalsWizardPage(Model, this));
            }

            // Runs after the pages are added, and in design mode as well.
            base.CreatePages();
        }
    }
}
