/*
 * Reconciles an EF IDbSet with a list of dialog entries. UpdateModel stores the entries in Items,
 * removes tracked entities that no entry matches, then adds entries the model lacks. Subclasses
 * decide how entities and entries are matched and how adding and removing are done.
 */
using System.Collections.Generic;
using System.Data.Entity;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemController
{
    public abstract class GenericItemDbController<TEntity> where TEntity : class
    {
        public IList<ItemListBase<TEntity>> Items { get; set; }

        protected IDbSet<TEntity> DbSet { get; set; }

        public GenericItemDbController(IDbSet<TEntity> dbSet)
        {
            DbSet = dbSet;
            // Load fills DbSet.Local, which both reconciliation steps enumerate.
            DbSet.Load();
        }

        public void UpdateModel(IList<ItemListBase<TEntity>> items)
        {
            Items = items;
            RemoveUnusedItems();
            AddNewItems();
        }

        private void RemoveUnusedItems()
        {
            // The removal candidates are gathered into a separate list first, because removing
            // from DbSet.Local while enumerating it would throw.
            var itemsToRemove = GetItemsToRemove();
            foreach (var item in itemsToRemove)
            {
                RemoveItemFromModel(item);
            }
        }

        /// <summary>
        /// Reads Items, so it must be called after Items is set.
        /// </summary>
        internal IList<TEntity> GetItemsToRemove()
        {
            var itemsToRecmpve = new List<TEntity>();
            foreach (var item in DbSet.Local)
            {
                if (!ItemsContainsDbItem(item))
                {
                    itemsToRecmpve.Add(item);
                }
            }

            return itemsToRecmpve;
        }

        private void AddNewItems()
        {
            foreach (var item in Items)
            {
                if (!ModelContainsItem(item))
                {
                    AddItemToModel(item);
                }
            }
        }

        protected abstract bool ItemsContainsDbItem(TEntity item);

        protected abstract void RemoveItemFromModel(TEntity item);

        protected abstract bool ModelContainsItem(IItemList<TEntity> item);

        protected abstract void AddItemToModel(IItemList<TEntity> item);
    }
}
