/*
 * Represents a named temperature sensor and the test groups it is linked to through TestGroups.
 */
using System.Collections.ObjectModel;

namespace RENDANOR.LTT.Model.EF
{
    public class TempSensor
    {
        public TempSensor()
        {
            TestGroups = new ObservableCollection<TestGroup>();
        }
        public int TempSensorId { get; set; }
        public string Name { get; set; }

        public virtual ObservableCollection<TestGroup> TestGroups { get; set; }
    }
}
