/*
 * Creates list entries of type T either from a name alone or from an existing item.
 */
using RENDANOR.LTT.ViewModels.Base;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList
{
    public interface IItemListFactory<T>
    {
        ItemListBase<T> CreateNewItemList(string name);
        ItemListBase<T> CreateNewItemList(T item);
    }
}
