/*
 * Maps each comma-delimited line of a file handled by FileHelpers to one item name, skipping blank
 * lines.
 */
using FileHelpers;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig
{
    [IgnoreEmptyLines]
    [DelimitedRecord(",")]
    class ConfigItem
    {
        public string ItemName { get; set; }
    }
}
