/*
 * Backs a dialog that edits a list of named items wrapped in ItemListBase<T>, kept in
 * NaturalSortComparer order and created through an injected IItemListFactory<T>. A typed-in
 * ItemName feeds AddItem, after which the next suggested name is derived from its trailing digits.
 * Rows edited directly in the list are cleaned up, de-duplicated and given an Item when
 * CurrentItem is set to null. Deletions first ask for a DeleteOptions choice in a dialog and
 * record the removed items and matching test orders under that option. Import and export move item
 * names through CSV files with a FileHelpers engine, and IDataErrorInfo reports an empty or
 * duplicate ItemName.
 */
using CsvHelper;
using CsvHelper.Configuration;
using FileHelpers;
using RENDANOR.Common;
using RENDANOR.LTT.Services.DialogService;
using RENDANOR.LTT.Services.DialogService.FrameworkDialogs;
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.Model;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.GenericList;
using RENDANOR.LTT.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig
{
    /// <summary>
    /// Derived classes pick T and pass in the starting items, display texts and factory; Import and
    /// Export start disabled, and the Dispose override does nothing.
    /// </summary>
    public abstract class GenericListViewModel<T> : DialogViewModelBase, IDataErrorInfo, IDisposable
    {
        #region Private Properties

        /// <summary>
        /// Matches the run of digits at the end of a name, e.g. "Station12" gives "12"; used both
        /// for the default name and for the next suggested name.
        /// </summary>
        private Regex lastDigitsInStringRegex = new Regex(@"\d+$");
        private ItemListBase<T> currentItem;
        private ObservableCollection<ItemListBase<T>> items;
        private ObservableCollection<ItemListBase<T>> selectedItems = new ObservableCollection<ItemListBase<T>>();
        private ItemListBase<T> selectedItem;

        private string itemName;
        /// <summary>
        /// Filled by DeleteSelectedChildItems and keyed by the chosen delete option; this class
        /// only records these orders and never reads them back.
        /// </summary>
        public Dictionary<DeleteOptions, List<TestOrder>> TestOrdersToRemove { get; private set; } = new Dictionary<DeleteOptions, List<TestOrder>>();
        /// <summary>
        /// Filled by DeleteSelectedItems; rows are removed from Items at once, but the removed
        /// wrappers stay recorded here per option.
        /// </summary>
        public Dictionary<DeleteOptions, List<ItemListBase<T>>> ItemsToRemove { get; private set; } = new Dictionary<DeleteOptions, List<ItemListBase<T>>>();
        private ICommand addItemCommand;
        private ICommand deleteChildItemsCommand;
        private ICommand deleteItemsCommand;
        private ICommand deleteItemFromKeyCommand;
        private ICommand importCommand;
        private ICommand exportCommand;
        private ObservableCollection<string> selectedChildItems = new ObservableCollection<string>();
        /// <summary>
        /// Stripped from ItemName and from the names of new rows, never from rows that already have
        /// an Item.
        /// </summary>
        private List<string> _invalidCharacters = new List<string>() { "<", ">", ":", "\"", "/", "\\", "|", "?", "*" };
        private IItemListFactory<T> ItemListFactory { get; set; }

        #endregion

        #region Public Properties

        public GenericListDisplayData DisplayData { get; set; }
        public string ItemHeader { get; set; } = Resources.Resources.TXT_NAME;
        public ItemListBase<T> CurrentItem
        {
            get { return currentItem; }
            // A null value is treated as leaving a row; the order matters: names are stripped
            // first, so a name made only of stripped characters becomes empty and is dropped by
            // RemoveEmptyRows, and only the rows left are checked for duplicates and sorted.
            set
            {
                if (value == null)
                {
                    RemoveInvalidCharactersFromAllItems();
                    RemoveEmptyRows();
                    var newRows = ItemsContainsNewRows();
                    if (newRows.Count > 0)
                    {
                        ValidateNewRows(newRows);
                        SortItemsByName();
                    }
                }
                else
                {
                    // A non-null value keeps its own row even if blank, so a row just selected for
                    // typing is not removed before it gets a name.
                    RemoveEmptyRowsExcluding(value);
                }

                currentItem = value;
            }
        }

        private void RemoveInvalidCharactersFromAllItems()
        {
            var newRows = ItemsContainsNewRows();
            foreach (var row in newRows)
            {
                row.ItemName = RemoveInvalidCharacters(row.ItemName);
            }
        }

        /// <summary>
        /// Null is returned unchanged; e.g. "A/B:1" becomes "AB1".
        /// </summary>
        private string RemoveInvalidCharacters(string value)
        {
            if (value == null)
            {
                return value;
            }

            foreach (var item in _invalidCharacters)
            {
                value = value.Replace(item, "");
            }

            return value;
        }

        private void RemoveEmptyRows()
        {
            RemoveEmptyRowsExcluding(null);
        }

        private void RemoveEmptyRowsExcluding(ItemListBase<T> value)
        {
            // A name counts as empty when it is null or only whitespace; this step also ensures
            // later name comparisons never see a null name.
            List<ItemListBase<T>> rowsToRemove = Items.Where(x => x != value && (x.ItemName == null || x.ItemName.Trim().Equals(string.Empty))).Select(x => x).ToList();
            if (rowsToRemove.Count > 0)
            {
                foreach (ItemListBase<T> row in rowsToRemove)
                {
                    Items.Remove(row);
                }
            }
        }

        private List<ItemListBase<T>> ItemsContainsNewRows()
        {
            // A new row is a wrapper typed into the list that has no underlying Item yet.
            return Items.Where(x => x.Item == null).ToList();
        }

        private void ValidateNewRows(List<ItemListBase<T>> newRows)
        {
            List<ItemListBase<T>> itemsToRemove = new List<ItemListBase<T>>();
            // Every new row whose name occurs more than once is queued for removal, including when
            // two new rows share the same name; the others are completed in place.
            foreach (ItemListBase<T> item in newRows)
            {
                if (RowNameAlreadyExists(item))
                {
                    itemsToRemove.Add(item);
                }
                else
                {
                    FixCurrentRowAndItemName(item);
                }
            }

            RemoveInvalidRows(itemsToRemove);
        }

        private bool RowNameAlreadyExists(ItemListBase<T> item)
        {
            // Uses Count > 1 because the row itself is in Items and matches once; the comparison
            // is exact and case-sensitive.
            return Items.Where(x => x.ItemName.Equals(item.ItemName)).ToList().Count > 1;
        }

        private void FixCurrentRowAndItemName(ItemListBase<T> item)
        {
            // Only the Item of a factory-made wrapper is taken, so the row object already in the
            // collection stays in place.
            item.Item = ItemListFactory.CreateNewItemList(item.ItemName).Item;
            // When the typed row used the pending suggestion, the suggestion is advanced so it
            // does not clash with the new row.
            if (item.ItemName.Equals(ItemName))
            {
                ItemName = GenerateNextItemName();
            }
        }

        private void RemoveInvalidRows(List<ItemListBase<T>> itemsToRemove)
        {
            foreach (ItemListBase<T> row in itemsToRemove)
            {
                // The index is looked up on a List copy because ObservableCollection has no
                // FindLastIndex.
                Items.RemoveAt(Items.ToList().FindLastIndex(x => x.Equals(row)));
            }
        }

        public ObservableCollection<ItemListBase<T>> Items
        {
            get { return items; }
            set { SetProperty(ref items, value); }
        }

        public string ChildHeader { get; set; }
        public bool ShowChilds { get; set; }
        public bool EditChilds { get; set; }

        public ObservableCollection<ItemListBase<T>> SelectedItems
        {
            get { return selectedItems; }
            set { SetProperty(ref selectedItems, value); }
        }

        public ItemListBase<T> SelectedItem
        {
            get { return selectedItem; }
            set { SetProperty(ref selectedItem, value); }
        }

        public ObservableCollection<string> SelectedChildItems
        {
            get { return selectedChildItems; }
            set { SetProperty(ref selectedChildItems, value); }
        }

        public string ItemName
        {
            get { return itemName; }
            set
            {
                if (itemName != value)
                {
                    // The raw value is compared before stripping, so typing "A?" when the name is
                    // "A" still stores "A".
                    value = RemoveInvalidCharacters(value);
                    SetProperty(ref itemName, value);
                }
            }
        }

        public bool ImportEnabled { get; set; }
        public bool ExportEnabled { get; set; }

        public bool AutoGenerateEnabled { get; set; } = true;

        public string ButtonTemplate { get; set; } = "CloseButtonTemplate";

        /// <summary>
        /// Takes one row when auto-generation is enabled and two otherwise.
        /// </summary>
        public int SecondGridCtrlRowSpan
        {
            get
            {
                if (AutoGenerateEnabled)
                {
                    return 1;
                }
                return 2;
            }
        }

        private FileHelperEngine<ConfigItem> FileEngine { get; set; }

        #endregion

        #region Commands

        #region Add Item

        public ICommand AddItemCommand
        {
            get
            {
                if (addItemCommand == null)
                {
                    // Created on first access and then reused, like the other commands.
                    addItemCommand = new DelegateCommand((param) => AddItem());
                }

                return addItemCommand;
            }
        }

        private void AddItem()
        {
            // Adds, re-sorts and then proposes the next name; an invalid name leaves Items and
            // ItemName unchanged.
            if (IsValidItemName(ItemName))
            {
                ItemListBase<T> item = ItemListFactory.CreateNewItemList(ItemName);
                Items.Add(item);
                SortItemsByName();
                ItemName = GenerateNextItemName();
            }
        }

        private bool IsValidItemName(string name)
        {
            // Only an exactly empty string counts as empty; uniqueness is an exact, case-sensitive
            // match on the existing names.
            return !itemName.Equals(string.Empty) && Items.Where(x => x.ItemName.Equals(name)).FirstOrDefault() == null;
        }

        private void SortItemsByName()
        {
            // Sorts a copy and then moves entries inside Items, so the same collection instance is
            // kept and observers get Move notifications.
            List<ItemListBase<T>> orderedItems = Items.OrderBy(x => x.ItemName, new NaturalSortComparer(true)).ToList();
            for (int i = 0; i < orderedItems.Count(); i++)
            {
                int index = Items.IndexOf(orderedItems[i]);
                // E.g. Items [b, a] sorted to [a, b]: at i = 0 "a" is at index 1 and is moved to
                // 0; at i = 1 "b" is already in place.
                if (index != i)
                {
                    Items.Move(index, i);
                }
            }
        }

        /// <summary>
        /// Examples: "Station" has no digits and becomes "Station1"; "Station9" becomes
        /// "Station10"; "Item0" parses as 0, counts as having no suffix and becomes "Item01".
        /// </summary>
        private string GenerateNextItemName()
        {
            int suffix = GetItemNameSuffix();
            int newSuffix = suffix + 1;

            if (ItemNameHasNoSuffix(suffix))
            {
                return CreteItemNameWithSuffix();
            }
            else
            {
                return IncrementSuffixItemName(suffix, newSuffix);
            }
        }

        private int GetItemNameSuffix()
        {
            int lastDigits = 0;
            try
            {
                Match match = lastDigitsInStringRegex.Match(ItemName);
                if (match.Success)
                {
                    // A digit run too large for an int makes Convert.ToInt32 throw; the catch then
                    // yields 0, so such a name just gets "1" appended.
                    return Math.Max(lastDigits, Convert.ToInt32(match.Value));
                }
            }
            catch (Exception) { }

            return lastDigits;
        }

        private static bool ItemNameHasNoSuffix(int suffix)
        {
            return suffix == 0;
        }

        private string CreteItemNameWithSuffix()
        {
            return itemName + "1";
        }

        /// <summary>
        /// The parsed number drops leading zeros, so trimming by its text keeps them: "Item007"
        /// becomes "Item008" and "Item010" becomes "Item011". If the name does not end with that
        /// text, every occurrence is replaced instead.
        /// </summary>
        private string IncrementSuffixItemName(int suffix, int newSuffix)
        {
            string suffixText = suffix.ToString();
            if (itemName.EndsWith(suffixText))
            {
                return itemName.Substring(0, itemName.Length - suffixText.Length) + newSuffix.ToString();
            }
            return itemName.Replace(suffixText, newSuffix.ToString());
        }

        #endregion

        #region Delete Childs

        public ICommand DeleteChildItemsCommand
        {
            get
            {
                if (deleteChildItemsCommand == null)
                {
                    deleteChildItemsCommand = new DelegateCommand((param) => DeleteSelectedChildItems());
                }

                return deleteChildItemsCommand;
            }
        }

        public void DeleteSelectedChildItems()
        {
            DeleteOptions optionSelected;

            // Cancelling the options dialog leaves children and the recorded removals untouched.
            if (!AskDeleteOptions(out optionSelected))
            {
                return;
            }

            // Loops over a copy so that changes to SelectedChildItems while children are removed
            // do not disturb the iteration.
            var copyOfSelectedItems = new List<string>(SelectedChildItems);
            List<string> convChildNames = new List<string>();

            foreach (var item in copyOfSelectedItems)
            {
                // Drops a parenthesised number (also an empty "()") to get the test order name,
                // e.g. "Leak test (2)" gives "Leak test"; the child itself is removed by its full
                // text.
                Regex nbRegex = new Regex(@"[(][0-9]*[)]");

                var itemCS = nbRegex.Replace(item, "").Trim();
                convChildNames.Add(itemCS);

                SelectedItem.RemoveChild(item);
            }

            // Records the test orders of the selected item whose names match the stripped child
            // names; an order must match both the item name and a child name.
            AddToRemove(TestOrdersToRemove, optionSelected, Model.TestOrders.Where(x => x.QualificationName == SelectedItem.ItemName && convChildNames.Contains(x.TestOrderName)).ToList());
        }

        /// <summary>
        /// Adds the entries to those already recorded under the delete option, so the same option
        /// can be chosen more than once.
        /// </summary>
        private static void AddToRemove<TEntry>(Dictionary<DeleteOptions, List<TEntry>> toRemove, DeleteOptions optionSelected, IEnumerable<TEntry> entries)
        {
            List<TEntry> recorded;
            if (!toRemove.TryGetValue(optionSelected, out recorded))
            {
                recorded = new List<TEntry>();
                toRemove.Add(optionSelected, recorded);
            }
            recorded.AddRange(entries);
        }
        #endregion

        #region Delete Items

        public void DeleteSelectedItems()
        {
            DeleteOptions optionSelected;

            // With nothing selected no dialog is shown; the count check runs first and skips
            // AskDeleteOptions.
            if (!(SelectedItems.Count > 0 && AskDeleteOptions(out optionSelected)))
            {
                return;
            }
            // Recorded before removal, so the dictionary keeps the wrappers after they leave
            // Items.
            AddToRemove(ItemsToRemove, optionSelected, SelectedItems.ToList());

            RemoveSelectedItems();
            SelectedItems.Clear();
        }

        public ICommand DeleteItemsCommand
        {
            get
            {
                if (deleteItemsCommand == null)
                {
                    deleteItemsCommand = new DelegateCommand((param) => DeleteSelectedItems());
                }

                return deleteItemsCommand;
            }
        }

        private string GenerateDeleteInfoMessage()
        {
            // Builds the warning text, a line break, then one tab-indented "- name" line per
            // selected item in Items order, e.g. "Warning\n\n\t- A\n\t- B".
            return AddItemNamesToString(DisplayData.ItemDeleteWarningText + "\n", GetItemNames());
        }

        private static string AddItemNamesToString(string s, List<ItemListBase<T>> itemNamesToDelete)
        {
            foreach (var name in itemNamesToDelete)
            {
                s += "\n\t- " + name.ItemName;
            }

            return s;
        }

        private bool AskDeleteOptions(out DeleteOptions options)
        {
            var dlgWithOptions = new DeleteTestDataViewModel();
            // Only a true result counts as confirmation; false or null cancels, though the
            // selection is read back either way.
            bool? result = DialogService.ShowDialog(this, dlgWithOptions, true);
            options = dlgWithOptions.Selection;
            return result == true;
        }

        private void RemoveSelectedItems()
        {
            for (int i = SelectedItems.Count; i > 0; i--)
            {
                Items.Remove(SelectedItems[0]);
            }
        }

        private List<ItemListBase<T>> GetItemNames()
        {
            return Items.Where(x => SelectedItems.Contains(x)).Select(x => x).ToList();
        }


        #region Delete From Key
        public ICommand DeleteItemFromKeyCommand
        {
            get
            {
                if (deleteItemFromKeyCommand == null)
                {
                    // Bound to a key, it runs the same deletion as DeleteItemsCommand.
                    deleteItemFromKeyCommand = new DelegateCommand((param) => DeleteSelectedItems());
                }

                return deleteItemFromKeyCommand;
            }
        }

        #endregion

        #endregion

        #region Import Items

        public ICommand ImportCommand
        {
            get
            {
                if (importCommand == null)
                {
                    importCommand = new DelegateCommand((param) => ImportCsv());
                }

                return importCommand;
            }
        }

        private void ImportCsv()
        {
            var dlg = Services.ServiceLocator.Resolve<IOpenFileDialog>();
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            dlg.Filter = "CSV file (*.csv)|*.csv";
            dlg.Title = Resources.Resources.TXT_LOAD;

            // GetValueOrDefault turns a null dialog result into false, so the file is read only
            // after an explicit confirmation.
            if (Services.ServiceLocator.Resolve<IDialogService>().ShowOpenFileDialog(dlg, null).GetValueOrDefault())
            {
                // Each CSV row is read as a ConfigItem by the FileHelpers engine and only its
                // ItemName is used.
                ConfigItem[] rows = FileEngine.ReadFile(dlg.FileName);
                List<ItemListBase<T>> newItems = ConvertCsvRowsToItemLists(rows);
                AddNewItemsToItemsCollection(newItems);
                SortItemsByName();
            }
        }

        private List<ItemListBase<T>> ConvertCsvRowsToItemLists(ConfigItem[] rows)
        {
            List<ItemListBase<T>> list = new List<ItemListBase<T>>();
            foreach (ConfigItem row in rows)
            {
                ItemListBase<T> item = ItemListFactory.CreateNewItemList(row.ItemName);
                list.Add(item);
            }

            return list;
        }

        private void AddNewItemsToItemsCollection(List<ItemListBase<T>> newItems)
        {
            // Each name is checked against Items as it grows, so a name already present or
            // repeated inside the file is added only once.
            foreach (ItemListBase<T> newItem in newItems)
            {
                if (Items.Where(x => x.ItemName.Equals(newItem.ItemName)).FirstOrDefault() == null)
                {
                    Items.Add(newItem);
                }
            }
        }
        #endregion

        #region Export Items

        public ICommand ExportCommand
        {
            get
            {
                if (exportCommand == null)
                {
                    exportCommand = new DelegateCommand((param) => ExportCsv());
                }

                return exportCommand;
            }
        }

        private void ExportCsv()
        {
            var dlg = Services.ServiceLocator.Resolve<ISaveFileDialog>();
            dlg.CheckFileExists = false;
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            dlg.FileName = "";
            dlg.Filter = "CSV file (*.csv)|*.csv";
            dlg.Title = Resources.Resources.TXT_SAVE_AS;

            // Writes one ConfigItem per item in the current display order, carrying the name only.
            if (Services.ServiceLocator.Resolve<IDialogService>().ShowSaveFileDialog(dlg, null).GetValueOrDefault())
            {
                // The file name is reset to empty above, so the dialog does not suggest a name
                // from an earlier export.
                var toSave = GetItemNamesAsCsvRows();
                FileEngine.WriteFile(dlg.FileName, toSave);
            }
        }

        private List<ConfigItem> GetItemNamesAsCsvRows()
        {
            List<ConfigItem> list = new List<ConfigItem>();
            foreach (ItemListBase<T> item in Items)
            {
                list.Add(new ConfigItem { ItemName = item.ItemName });
            }

            return list;
        }
        #endregion


        #endregion

        #region Error handling


        /// <summary>
        /// IDataErrorInfo.this[]
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                //This will calculate the correct output, depending on the property passed into the indexer
                if (columnName == "ItemName" && !IsValidItemName(ItemName))
                {
                    return itemName.Equals(string.Empty) ? Resources.Resources.TXT_CANNOT_BE_NULL : Resources.Resources.TXT_MUST_BE_UNIQUE;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// IDataErrorInfo.Error
        /// </summary>
        public string Error
        {
            get
            {
                StringBuilder error = new StringBuilder();
                // iterate all the properties, and add property errors to the error output
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(this))
                {
                    string propertyError = this[property.Name];
                    if (propertyError != string.Empty)
                        error.Append((error.Length != 0 ? ", " : string.Empty) + propertyError);
                }

                return error.Length == 0 ? null : error.ToString();
            }
        }

        #endregion
        #region Constructor

        public GenericListViewModel(List<ItemListBase<T>> items, GenericListDisplayData displayData, IItemListFactory<T> itemListFactory)
        {
            // Order matters: Items must be filled before GenerateDefaultItemName scans it, and the
            // factory must be set before any item is created.
            ItemListFactory = itemListFactory;
            DisplayData = displayData;
            DisplayName = DisplayData.DisplayName;
            ImportEnabled = false;
            ExportEnabled = false;
            Items = GetSortedItems(items);
            // Goes through the ItemName setter, so the default name is also stripped of the listed
            // characters.
            ItemName = GenerateDefaultItemName();
            FileEngine = new FileHelpers.FileHelperEngine<ConfigItem>();
        }

        protected override void Dispose(bool disposing)
        {
        }

        private ObservableCollection<ItemListBase<T>> GetSortedItems(List<ItemListBase<T>> items)
        {
            // Entries named with the model's NoValueString placeholder are left out of the
            // editable list.
            return new ObservableCollection<ItemListBase<T>>(items.Where(x => !x.ItemName.Equals(LttConfigModel.NoValueString)).OrderBy(x => x.ItemName, new NaturalSortComparer(true)));
        }

        private string GenerateDefaultItemName()
        {
            // E.g. default "Station" with "Station2", "Station10" and "MyStation" present gives 10
            // and then "Station11"; with no match the result is "Station1". Names merely
            // containing the default also count, so "MyStation5" would count as 5.
            List<string> names = GetAllNamesContainingValue(DisplayData.DefaultItemName);
            int digit = GetMaximumDigit(names);
            ++digit;
            return DisplayData.DefaultItemName + digit.ToString();
        }

        private List<string> GetAllNamesContainingValue(string value)
        {
            return Items.Where(x => x.ItemName.Contains(value)).Select(x => x.ItemName).ToList();
        }

        private int GetMaximumDigit(List<string> names)
        {
            int lastDigits = 0;
            try
            {
                // Keeps the largest trailing number; a digit run too large for an int ends the
                // loop through the catch, returning the maximum found so far.
                foreach (string name in names)
                {
                    Match match = lastDigitsInStringRegex.Match(name);
                    if (match.Success)
                    {
                        int newDigits = Math.Max(0, Convert.ToInt32(match.Value));
                        if (newDigits > lastDigits)
                        {
                            lastDigits = newDigits;
                        }
                    }
                }
            }
            catch (Exception) { }

            return lastDigits;
        }
        #endregion

    }

}
