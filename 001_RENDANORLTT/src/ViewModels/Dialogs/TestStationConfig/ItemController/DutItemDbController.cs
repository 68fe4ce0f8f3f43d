/*
 * Synchronizes the DUT set in the EF context with the list entries shown in the dialog. It matches
 * entities by DUT equality and adds or removes them through the set's Local collection.
 */
using System.Collections.Generic;
using System.Linq;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemController
{
    public class DutItemDbController : GenericItemDbController<DUT>
    {

        public DutItemDbController(LttConfigModel model) : base(model.DUTs)
        {
        }

        public List<DUT> GetClonedDUTsToRemove(IList<ItemListBase<DUT>> items)
        {
            // Overwrites Items as a side effect, so any later call that relies on Items sees this
            // list. Nothing is removed from the model here; only copies of the DUTs that would be
            // removed are returned.
            Items = items;
            var itemsTemp = GetItemsToRemove().ToList();

            var clonedItems = new List<DUT>();
            foreach (var item in itemsTemp)
            {
                clonedItems.Add(new DUT(item));
            }

            return clonedItems;
        }

        protected override void AddItemToModel(IItemList<DUT> item)
        {
            DbSet.Local.Add(item.Item);
        }

        protected override bool ItemsContainsDbItem(DUT item)
        {
            return (from x in Items where x.Item.Equals(item) select x).FirstOrDefault() != null;
        }

        protected override bool ModelContainsItem(IItemList<DUT> item)
        {
            if (item.ItemName.Equals("<none>")) return true;

            foreach (var dttItem in DbSet.Local)
            {
                if (dttItem.Equals(item.Item))
                    return true;
            }
            return false;
        }

        protected override void RemoveItemFromModel(DUT item)
        {
            DbSet.Local.Remove(item);
        }
    }
}
