
/*
 * List entry for a cable ID string, shown under its own value and with the Enabled state the
 * caller passes.
 */
namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList
{
    public class CableIdItemList : ItemListBase<string>
    {
        public CableIdItemList(string item, bool enabled)
        {
            Enabled = enabled;
            Item = item;
            ItemName = item;
        }
    }
}
