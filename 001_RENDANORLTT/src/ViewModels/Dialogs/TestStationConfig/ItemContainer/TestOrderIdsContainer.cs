/*
 * Holds available and assigned TestOrders, with entries built by TestOrderIdItemListFactory and
 * looked up by test order name.
 */
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList;
using System.Collections.Generic;
using System.Linq;
using RENDANOR.LTT.Model.EF;


namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemContainer
{
    public class TestOrderIdsContainer : ItemsContainer<TestOrder>
    {
        public TestOrderIdsContainer(List<TestOrder> availableItems, List<TestOrder> assignedItems)
            : base(availableItems, assignedItems, new TestOrderIdItemListFactory())
        {

        }

        public ItemListBase<TestOrder> GetItem(string testOrderId)
        {
            // Matches Item.TestOrderName, which for a TestOrderIdItemList is also the ItemName
            // that IsAnewItem checks; returns null when nothing matches.
            return ItemsList.Where(x => x.Item.TestOrderName.Equals(testOrderId)).FirstOrDefault();
        }

        public bool IsAnewItem(ItemListBase<TestOrder> value)
        {
            // Only the entry's name counts here, not which TestOrder it wraps.
            return IsAnewItem(value.ItemName);
        }

        public bool IsAnewItem(string testOrderId)
        {                        
            return ItemsList.Where(x => x.ItemName.Equals(testOrderId)).FirstOrDefault() == null;
        }
    }
}
