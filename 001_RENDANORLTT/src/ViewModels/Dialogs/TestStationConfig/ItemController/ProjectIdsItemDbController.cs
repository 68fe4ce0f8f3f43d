/*
 * Handles only deletions of TestOrder entities. A tracked order is removed when no dialog entry's
 * ItemName equals its QualificationName. Additions never happen, because ModelContainsItem always
 * reports true.
 */
using System.Collections.Generic;
using System.Linq;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemController
{
    public class ProjectIdsItemDbController : GenericItemDbController<TestOrder>
    {
        public ProjectIdsItemDbController(LttConfigModel model) : base(model.TestOrders)
        {
        }

        public List<TestOrder> GetClonedProjectsToRemove(IList<ItemListBase<TestOrder>> items)
        {
            // Sets Items as a side effect. Instead of removing anything, it returns copies made
            // with the TestOrder copy constructor.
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
            return (from x in Items where string.Equals(x.ItemName, item.QualificationName) select x).FirstOrDefault() != null;
        }

        protected override bool ModelContainsItem(IItemList<TestOrder> item)
        {
            return true;
        }

        protected override void RemoveItemFromModel(TestOrder item)
        {
            // Removes through the set itself rather than through Local, unlike the other
            // controllers.
            DbSet.Remove(item);
        }
    }
}
