/*
 * List entry wrapping a DUT and shown under its Name; the DUT must not be null, because its Name
 * is read.
 */
using RENDANOR.LTT.Model.EF;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList
{
    public class DutItemList : ItemListBase<DUT>
    {
        public DutItemList(DUT item, bool enabled)
        {
            Enabled = enabled;
            Item = item;
            ItemName = item.Name;
        }
    }
}
