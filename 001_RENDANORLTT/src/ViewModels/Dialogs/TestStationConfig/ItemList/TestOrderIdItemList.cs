/*
 * List entry wrapping a TestOrder, shown and compared under its TestOrderName.
 */
using RENDANOR.LTT.Model.EF;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList
{
    public class TestOrderIdItemList : ItemListBase<TestOrder>
    {
        public TestOrderIdItemList(TestOrder item, bool enabled)
        {
            Enabled = enabled;
            Item = item;
            ItemName = item.TestOrderName;
        }
    }
}
