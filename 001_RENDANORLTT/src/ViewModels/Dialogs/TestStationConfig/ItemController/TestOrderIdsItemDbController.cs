/*
 * Works like the project ID controller, with three differences: it matches tracked TestOrders by
 * TestOrderName against entry names, it removes through DbSet.Local, and it never adds entities,
 * since ModelContainsItem always returns true.
 */
using System.Collections.Generic;
using System.Linq;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemController
{
    public class TestOrderIdsItemDbController : GenericItemDbController<TestOrder>
    {

        public TestOrderIdsItemDbController(LttConfigModel model) : base(model.TestOrders)
        {
        }

        public List<TestOrder> GetClonedTestOrdersToRemove(IList<ItemListBase<TestOrder>> items)
        {
            Items = items;
            var itemsTemp = GetItemsToRemove().ToList();

            var clonedItems = new List<TestOrder>();
            foreach (var item in itemsTemp)
            {
                clonedItems.Add(new TestOrder(item, true));
            }

            return clonedItems;
        }

        protected override void AddItemToModel(IItemList<TestOrder> item)
        {
        }

        protected override bool ItemsContainsDbItem(TestOrder item)
        {
            // Instance Equals on ItemName throws if an entry's ItemName is null.
            return (from x in Items where x.ItemName.Equals(item.TestOrderName) select x).FirstOrDefault() != null;
        }

        protected override bool ModelContainsItem(IItemList<TestOrder> item)
        {
            return true;
        }

        protected override void RemoveItemFromModel(TestOrder item)
        {
            DbSet.Local.Remove(item);
        }

        /// <summary>
        /// Removes the given orders directly, with no comparison against Items. This overload sits
        /// beside the base UpdateModel, which takes list entries instead.
        /// </summary>
        public void UpdateModel(List<TestOrder> testOrdersToRemove)
        {
            foreach (var item in testOrdersToRemove)
            {
                RemoveItemFromModel(item);
            }
        }
    }
}
