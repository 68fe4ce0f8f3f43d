using System.Collections.Generic;

namespace RENDANOR.LTT.MesDat.ObjectModel
{
    /// <summary>
    /// A test order found in a store (ContainerSpec holds its project and test order) with the
    /// DUTs recorded for it.
    /// </summary>
    public class TestContainer
    {
        public TestContainerSpec ContainerSpec { get; set; }
        public IList<DutContainer> Duts { get; set; } = new List<DutContainer>();

        public override string ToString()
        {
            return ContainerSpec.ProjectID + "/" + ContainerSpec.TestOrderID;
        }
    }
}
