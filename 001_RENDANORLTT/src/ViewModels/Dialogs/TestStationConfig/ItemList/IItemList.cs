/*
 * Generic list entry wrapping one item of type T with a name, an enable flag and child names.
 */
using RENDANOR.LTT.ViewModels.Base;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList
{
    /// <summary>
    /// Base for item list data
    /// </summary>
    public interface IItemList<T>
    {
        bool Enabled { get; set; }
        T Item { get; set; }
        string ItemName { get; set; }
        System.Collections.Generic.List<string> Childs { get; set; }
    }
}
