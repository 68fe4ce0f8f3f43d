/*
 * Specializes the generic container for DUT entities, with lookups that match entries by DUT Name
 * rather than by object equality.
 */
using System.Collections.Generic;
using System.Linq;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList;

#nullable enable

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemContainer
{
    public class DutsContainer : ItemsContainer<DUT>
    {
        public DutsContainer(List<DUT> availableItems, List<DUT> assignedItems) : base(availableItems, assignedItems, new DutItemListFactory())
        {
        }

        public DutItemList GetItem(DUT dut)
        {
            // Two distinct DUT objects with the same Name count as the same entry here. Null comes
            // back when no name matches.
            DutItemList result = (DutItemList)(from x in ItemsList where x.Item.Name.Equals(dut.Name) select x).FirstOrDefault()!;
            return result;
        }

        public bool IsAnewItem(DUT dut)
        {
            return (from x in ItemsList where x.Item.Name.Equals(dut.Name) select x).FirstOrDefault() == null;
        }
    }
}
