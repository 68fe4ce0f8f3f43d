/*
 * Represents a named power supply and the test groups it is linked to through TestGroups.
 */
using System.Collections.ObjectModel;

namespace RENDANOR.LTT.Model.EF
{
    public class PowerSupply
    {
        public PowerSupply()
        {
            TestGroups = new ObservableCollection<TestGroup>();
        }
        public int PowerSupplyId { get; set; }
        public string Name { get; set; }

        public virtual ObservableCollection<TestGroup> TestGroups { get; set; }
    }
}
