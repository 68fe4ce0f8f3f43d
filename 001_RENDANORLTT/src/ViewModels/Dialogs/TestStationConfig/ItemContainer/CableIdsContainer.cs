/*
 * Specializes the generic item container for plain string cable IDs. It supplies the factory that
 * wraps each string in a list entry, and it adds lookups that match an ID against each entry's
 * Item by string equality.
 */
using System.Collections.Generic;
using System.Linq;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList;

#nullable enable

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemContainer
{
    public class CableIdsContainer : ItemsContainer<string>
    {
        public CableIdsContainer(List<string> availableItems, List<string> assignedItems) : base(availableItems, assignedItems, new CableIdItemListFactory())
        {
        }

        public CableIdItemList GetItem(string cableId)
        {
            // Returns null when no entry matches. The ! only silences the nullable warning, so
            // callers must check the result.
            CableIdItemList result = (CableIdItemList)(from x in ItemsList where x.Item.Equals(cableId) select x).FirstOrDefault()!;
            return result;
        }

        public bool IsANewItem(string cableId)
        {
            return (from x in ItemsList where x.Item.Equals(cableId) select x).FirstOrDefault() == null;
        }
    }
}
