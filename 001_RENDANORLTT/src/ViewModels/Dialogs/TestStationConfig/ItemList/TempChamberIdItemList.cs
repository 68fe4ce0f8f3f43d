
/*
 * List entry for a TempChamber ID string, shown under its own value with the Enabled state the
 * caller passes.
 */
namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList
{
    public class TempChamberIdItemList : ItemListBase<string>
    {
        public TempChamberIdItemList(string item, bool enabled)
        {
            Enabled = enabled;
            Item = item;
            ItemName = item;
        }
    }
}
