/*
 * Configures the generic list dialog for cable IDs held as plain strings. Items are built by
 * CableIdItemListFactory, child entries are hidden, and import and export are switched on.
 */
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList;
using System.Collections.Generic;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig
{
    public class CableIdsConfigViewModel : GenericListViewModel<string>
    {
        public CableIdsConfigViewModel(List<ItemListBase<string>> items, GenericListDisplayData displayData) : 
            base(items, displayData, new CableIdItemListFactory())
        {
            ShowChilds = false; 
            ExportEnabled = true;
            ImportEnabled = true;
        }
    }
}
