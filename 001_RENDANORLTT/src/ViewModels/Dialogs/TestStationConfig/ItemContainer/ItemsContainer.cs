/*
 * Keeps two raw lists, the available items and the assigned subset, and derives from them a
 * naturally sorted observable list of wrapper entries, each disabled when its item is assigned.
 * Changes to available items rebuild the whole display list through GenerateNewItemsList, which
 * creates fresh entries via the factory, sorts them by name and pins ItemOnTop at the front.
 * Changes to assignments only flip Enabled on the existing entries. Validation keeps every
 * assigned item among the available ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RENDANOR.Common;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList;

#nullable enable

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemContainer
{
    public abstract class ItemsContainer<T>
    {
        private ItemListBase<T>? itemOnTop;

        protected IItemListFactory<T> ItemListFactory { get; private set; }
        public List<T> AvailableItems { get; private set; }
        public List<T> AssignedItems { get; private set; }

        /// <summary>
        /// Setting a different entry triggers a full rebuild, which moves it to index 0. Assigning
        /// the same entry again does nothing.
        /// </summary>
        public ItemListBase<T>? ItemOnTop
        {
            get
            {
                return itemOnTop;
            }
            set
            {
                if (itemOnTop != value)
                {
                    itemOnTop = value;
                    GenerateNewItemsList();
                }
            }
        }

        public List<ItemListBase<T>> ItemsListNoItemOnTop
        {
            get
            {
                return ItemsList.Where(x => !x.Equals(ItemOnTop)).ToList();
            }
        }

        public ObservableCollection<ItemListBase<T>> ItemsList { get; private set; }

        public ItemsContainer(List<T> availableItems, List<T> assignedItems, IItemListFactory<T> itemListFactory)
        {
            // The factory must be set before GenerateNewItemsList runs below, since that method
            // creates every entry through it.
            ItemListFactory = itemListFactory;

            ValidateItems(availableItems, assignedItems);
            AvailableItems = availableItems;
            AssignedItems = assignedItems;
            GenerateNewItemsList();
        }

        private void ValidateItems(List<T> AvailableItems, List<T> AssignedItems)
        {
            if (AvailableItems == null)
                throw new ArgumentNullException("AvailableItems");

            if (AssignedItems == null)
                throw new ArgumentNullException("AssignedItems");

            // This is a cheap early rejection, and duplicates in the assigned list still pass if
            // the count fits. For example, available [A, B] with assigned [A, A] is accepted,
            // while [A, A, A] throws here.
            if (AvailableItems.Count < AssignedItems.Count)
                throw new Exception("more items assigned than available");

            foreach (var item in AssignedItems)
            {
                if (!AvailableItems.Contains(item))
                    throw new Exception("assigned item does not exist");
            }
        }

        private void GenerateNewItemsList()
        {
            // Entries are recreated from scratch, so no state held on the previous entries carries
            // over. ItemsList also refers to a new collection object after each rebuild.
            ItemsList = new ObservableCollection<ItemListBase<T>>();

            foreach (T item in AvailableItems)
            {
                ItemListBase<T> itemList = ItemListFactory.CreateNewItemList(item);
                itemList.Enabled = !AssignedItems.Contains(item);
                ItemsList.Add(itemList);
            }

            ItemsList = new ObservableCollection<ItemListBase<T>>(ItemsList.OrderBy(x => x.ItemName, new NaturalSortComparer(true)).ToList());

            SetItemOnTop();
        }

        private void SetItemOnTop()
        {
            if (ItemOnTop != null)
            {
                // Insert runs even when Remove found no equal entry, so a set ItemOnTop always
                // ends up first.
                ItemsList.Remove(ItemOnTop);
                ItemsList.Insert(0, ItemOnTop);
            }
        }

        public void AddItem(T item)
        {
            AvailableItems.Add(item);
            GenerateNewItemsList();
        }

        public void AddItemAt(int index, T item)
        {
            ValidateIndex(index);
            AvailableItems.Insert(index, item);
            GenerateNewItemsList();
        }

        private void ValidateIndex(int index)
        {
            if (index < 0)
                throw new InvalidOperationException();

            // An index equal to Count is allowed and appends. With 3 items, index 3 inserts at the
            // end while 4 throws.
            if (index > AvailableItems.Count)
                throw new IndexOutOfRangeException();
        }

        public void RemoveItem(T item)
        {
            // Unlike the add paths, this does not rebuild, so the remaining entries keep their
            // order and the ItemOnTop position. Only the first occurrence is removed from each
            // list.
            AvailableItems.Remove(item);
            AssignedItems.Remove(item);
            ItemsList.Remove(GetItemAsListElement(item));
        }

        private ItemListBase<T> GetItemAsListElement(T item)
        {
            return (from x in ItemsList where x.Item.Equals(item) select x).FirstOrDefault();
        }

        public void ReplaceAvailableItems(List<T> newItems)
        {
            // The top entry's item is added to the caller's own list before validation, so the
            // pinned entry survives a replacement that omits it.
            if (ItemOnTop != null && !newItems.Contains(ItemOnTop.Item))
                newItems.Add(ItemOnTop.Item);

            // Throws if any currently assigned item is missing from the new list, and in that case
            // the container keeps its previous lists.
            ValidateItems(newItems, AssignedItems);
            AvailableItems = newItems;
            GenerateNewItemsList();
        }

        public void ReplaceAssignedItems(List<T> newItems)
        {
            ValidateItems(AvailableItems, newItems);
            AssignedItems = newItems;
            // Assignments change only Enabled, so the existing entries are updated in place
            // instead of being rebuilt.
            UpdateItemsList();
        }

        public void ClearAssignedItems()
        {
            ReplaceAssignedItems(new List<T>());
        }

        public void ClearAssignedItem(T item)
        {
            AssignedItems.Remove(item);
            UpdateItemsList();
        }

        public void ReplaceAvailableItems(ObservableCollection<ItemListBase<T>> newItems)
        {
            List<T> items = newItems.Select(x => x.Item).ToList();
            ReplaceAvailableItems(items);
        }

        private void UpdateItemsList()
        {
            foreach (ItemListBase<T> item in ItemsList)
            {
                if (AssignedItems.Contains(item.Item))
                    item.Enabled = false;
                else
                    item.Enabled = true;
            }
        }

        public T GetSelectedItem(IItemList<T> item)
        {
            return ((from x in ItemsList where x.Item.Equals(item.Item) select x).Select(y => y.Item)).FirstOrDefault();
        }
    }
}
