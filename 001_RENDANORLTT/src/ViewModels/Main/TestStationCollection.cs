/*
 * Observable collection of test station view models for binding and change notification.
 */
using System.Collections.ObjectModel;

namespace RENDANOR.LTT.ViewModels.Main
{
    public class TestStationCollection : ObservableCollection<TestStation.TestStationViewModel>
    {
        public TestStationCollection()
        {
        }
    }
}
