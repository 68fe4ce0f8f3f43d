/*
 * Wraps one temperature sensor for the test-group wizard page and builds one assignment row for
 * each group the page lists when it is created.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace RENDANOR.LTT.ViewModels.Wizard
{
    public class TempSensorViewModel
    {
        public string Name
        {
            get
            {
                return this.TS.Name;
            }
        }

        public Model.EF.TempSensor TS
        {
            get;
            private set;
        }

        public ObservableCollection<TestGroupAssignment> TestGroupAssignments
        {
            get;
            private set;
        }

        public TempSensorViewModel(TestGroupsWizardPage viewModel, Model.EF.TempSensor tempSensor)
        {
            this.TS = tempSensor;
            // Every row refers to the same sensor entity, so checking a row changes that sensor's
            // TestGroups collection directly.
            this.TestGroupAssignments = new System.Collections.ObjectModel.ObservableCollection<TestGroupAssignment>(viewModel.Groups.Select(grp => new TestGroupAssignment(grp, tempSensor)).ToList());
        }
    }
}
