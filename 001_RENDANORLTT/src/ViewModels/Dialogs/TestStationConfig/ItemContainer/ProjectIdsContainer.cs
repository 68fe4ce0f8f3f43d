/*
 * Specializes the generic container for TestOrder entities, with lookups by project ID string.
 */
using System.Collections.Generic;
using System.Linq;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemContainer
{
    public class ProjectIdsContainer : ItemsContainer<TestOrder>
    {
        public ProjectIdsContainer(List<TestOrder> availableItems, List<TestOrder> assignedItems) : base(availableItems, assignedItems, new ProjectIdItemListFactory())
        { }

        public ItemListBase<TestOrder> GetItem(string projectId)
        {
            // Matches on the item's QualificationName, while IsAnewItem compares the entry's
            // ItemName. Returns null when nothing matches.
            return (from x in ItemsList where x.Item.QualificationName.Equals(projectId) select x).FirstOrDefault();
        }

        public bool IsAnewItem(ItemListBase<TestOrder> value)
        {
            // Delegates to the string overload, using the entry's display name.
            return IsAnewItem(value.ItemName);
        }

        public bool IsAnewItem(string projectId)
        {
            return (from x in ItemsList where x.ItemName.Equals(projectId) select x).FirstOrDefault() == null;
        }
    }
}
