/*
 * List entry wrapping a TestOrder, shown and compared under its QualificationName rather than its
 * test order name.
 */
using RENDANOR.LTT.Model.EF;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList
{
    public class ProjectIdItemList : ItemListBase<TestOrder>
    {
        public ProjectIdItemList(TestOrder item, bool enabled)
        {
            Enabled = enabled;
            Item = item;
            ItemName = item.QualificationName;
        }
    }
}
