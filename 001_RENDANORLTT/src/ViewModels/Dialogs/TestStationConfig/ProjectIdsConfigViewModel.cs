/*
 * Sets up the generic list editor for project IDs over TestOrder items. It passes a project-ID
 * factory to the base, then sets the headers and feature flags.
 */
using System.Collections.Generic;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList;
using RENDANOR.LTT.Model.EF;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig
{
    public class ProjectIdsConfigViewModel : GenericListViewModel<TestOrder>
    {
        public ProjectIdsConfigViewModel(List<ItemListBase<TestOrder>> items, GenericListDisplayData displayData) : base(items, displayData, new ProjectIdItemListFactory())
        {
            ItemHeader = "Project IDs";
            ChildHeader = "Test Order IDs";
            // Child entries, labelled as test order IDs, are shown and can be edited.
            ShowChilds = true;
            EditChilds = true;
            ImportEnabled = false;
            ExportEnabled = false;
            AutoGenerateEnabled = false;
        }
    }
}
