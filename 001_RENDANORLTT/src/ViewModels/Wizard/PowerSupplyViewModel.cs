/*
 * Wraps one power supply for the test-group wizard page and gives it one assignment row for each
 * group on that page. Name is read from the wrapped entity.
 */
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.ViewModels.Base;
using System.Collections.ObjectModel;
using System.Linq;

namespace RENDANOR.LTT.ViewModels.Wizard
{
    public class PowerSupplyViewModel
    {
        public string Name
        {
            get
            {
                return this.PS.Name;
            }
        }

        public Model.EF.PowerSupply PS
        {
            get;
            private set;
        }

        public ObservableCollection<TestGroupAssignment> TestGroupAssignments
        {
            get;
            private set;
        }

        public PowerSupplyViewModel(TestGroupsWizardPage viewModel, Model.EF.PowerSupply powerSupply)
        {
            this.PS = powerSupply;
            // The rows are built once here, so groups added to the page later get no row for this
            // supply.
            this.TestGroupAssignments = new ObservableCollection<TestGroupAssignment>(viewModel.Groups.Select(grp => new TestGroupAssignment(grp, powerSupply)).ToList());
        }
    }
}
