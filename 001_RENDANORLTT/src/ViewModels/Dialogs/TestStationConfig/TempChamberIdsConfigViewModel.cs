/*
 * Sets up the generic list editor for temperature chamber IDs as plain strings, with a matching
 * factory, child entries hidden, and import and export switched on.
 */
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList;
using System.Collections.Generic;


namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig
{
    public class TempChamberIdsConfigViewModel : GenericListViewModel<string>
    {
        public TempChamberIdsConfigViewModel(List<ItemListBase<string>> items, GenericListDisplayData displayData) : base(items, displayData, new TempChamberIdItemListFactory())
        {
            ShowChilds = false;
            ImportEnabled = true;
            ExportEnabled = true;
        }
    }
}
