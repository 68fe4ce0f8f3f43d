/*
 * Holds the fixed texts a generic list dialog shows: its display name, the application name, the
 * button header, the default name for new items and the warning shown before an item is deleted.
 * Each value is set once in the constructor, and a null argument is stored as an empty string, so
 * readers need no null checks.
 */
namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig
{
    public class GenericListDisplayData
    {
        public string DisplayName { get; private set; }

        public string ItemDeleteWarningText { get; private set; }

        public string AppNameText { get; private set; }

        public string ButtonsHeaderText { get; private set; }

        public string DefaultItemName { get; private set; }

        public GenericListDisplayData(string appNameText, string buttonheaderText, string defaultItemName, string itemDeleteWarningText, string displayName)
        {
            AppNameText = appNameText ?? string.Empty;
            ButtonsHeaderText = buttonheaderText ?? string.Empty;
            DefaultItemName = defaultItemName ?? string.Empty;
            ItemDeleteWarningText = itemDeleteWarningText ?? string.Empty;
            DisplayName = displayName ?? string.Empty;
        }
    }
}
