/*
 * Configures the generic list dialog for DUT entities, with items built by DutItemListFactory.
 * Child entries are hidden and, unlike the cable ID list, both import and export are turned off.
 */
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList;
using System.Collections.Generic;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig
{
    public class DutConfigViewModel : GenericListViewModel<DUT>
    {       
        public DutConfigViewModel(List<ItemListBase<DUT>> items, GenericListDisplayData displayData) : 
            base(items, displayData, new DutItemListFactory())
        {
            ShowChilds = false;
            ExportEnabled = false;
            ImportEnabled = false;
        }
    }
}
