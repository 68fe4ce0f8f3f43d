/*
 * Builds enabled TestOrderIdItemList entries. A plain string becomes a new TestOrder with only
 * TestOrderName set, which is also the entry's ItemName.
 */
using RENDANOR.LTT.Model.EF;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList
{
    public class TestOrderIdItemListFactory : IItemListFactory<TestOrder>
    {

        public ItemListBase<TestOrder> CreateNewItemList(TestOrder item)
        {
            return new TestOrderIdItemList(item, true);
        }

        public ItemListBase<TestOrder> CreateNewItemList(string name)
        {
            return new TestOrderIdItemList(new TestOrder() { TestOrderName = name }, true);
        }
    }
}
