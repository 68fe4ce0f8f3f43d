/*
 * Builds enabled DutItemList entries, either wrapping a given DUT or wrapping a new DUT that holds
 * only the typed name.
 */
using RENDANOR.LTT.Model.EF;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList
{
    public class DutItemListFactory : IItemListFactory<DUT>
    {

        public ItemListBase<DUT> CreateNewItemList(string name)
        {
            return new DutItemList(new DUT() { Name = name }, true);
        }

        public ItemListBase<DUT> CreateNewItemList(DUT item)
        {
            return new DutItemList(item, true);
        }
    }
}
