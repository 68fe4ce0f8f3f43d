/*
 * Builds enabled TempChamberIdItemList entries for string containers such as
 * TempChamberIdsContainer, either from a plain name or from a TestOrder.
 */
using RENDANOR.LTT.Model.EF;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList
{
    public class TempChamberIdItemListFactory : IItemListFactory<string>
    {

        public ItemListBase<string> CreateNewItemList(string name)
        {
            return new TempChamberIdItemList(name, true);
        }

        public ItemListBase<string> CreateNewItemList(TestOrder item)
        {
            return new TempChamberIdItemList(item.CableId, true);
        }
    }
}
