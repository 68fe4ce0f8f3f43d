/*
 * Observable collection of test group view models that the UI can bind to.
 */
using System.Collections.ObjectModel;

namespace RENDANOR.LTT.ViewModels.Main
{
    public class TestGroupCollection : ObservableCollection<TestGroup.TestGroupViewModel>
    {
        public TestGroupCollection() : base()
        {
        }
    }
}
