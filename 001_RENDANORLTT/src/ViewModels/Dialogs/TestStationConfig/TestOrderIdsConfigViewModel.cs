/*
 * Sets up the generic list editor for test order IDs over TestOrder items, with a test-order-ID
 * factory passed to the base. Child entries are hidden and import and export are turned off.
 */
using System.Collections.Generic;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList;
using RENDANOR.LTT.Model.EF;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig
{
    public class TestOrderIdsConfigViewModel : GenericListViewModel<TestOrder>
    {
        public TestOrderIdsConfigViewModel(List<ItemListBase<TestOrder>> items, GenericListDisplayData displayData) : base(items, displayData, new TestOrderIdItemListFactory())
        {
            ShowChilds = false;
            ImportEnabled = false;
            ExportEnabled = false;

        }
    }
}
