/*
 * Builds enabled ProjectIdItemList entries. A plain string becomes a new TestOrder with only
 * QualificationName set, so equality with other entries rests on that name.
 */
using RENDANOR.LTT.Model.EF;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList
{
    public class ProjectIdItemListFactory : IItemListFactory<TestOrder>
    {       
        public ItemListBase<TestOrder> CreateNewItemList(TestOrder name)
        {
            return new ProjectIdItemList(name, true);
        }

        public ItemListBase<TestOrder> CreateNewItemList(string item)
        {
            return new ProjectIdItemList(new TestOrder() { QualificationName = item }, true);
        }
    }
}
