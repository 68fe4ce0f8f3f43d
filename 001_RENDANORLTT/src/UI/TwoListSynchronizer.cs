using System.Collections;
using System.Collections.Specialized;

namespace RENDANOR.LTT.UI
{
    /// <summary>
    /// Keeps two lists holding the same items: a selector's SelectedItems (master) and the list
    /// bound to it. Starting copies the master into the target; afterwards every change of either
    /// list that reports its changes is made in the other as well.
    /// </summary>
    public class TwoListSynchronizer
    {
        private readonly IList masterList;
        private readonly IList targetList;
        private bool updating;

        public TwoListSynchronizer(IList masterList, IList targetList)
        {
            this.masterList = masterList;
            this.targetList = targetList;
        }

        public void StartSynchronizing()
        {
            updating = true;
            targetList.Clear();
            foreach (var item in masterList)
            {
                targetList.Add(item);
            }
            updating = false;
            // Handlers are attached after the copy, so the initial fill is not echoed. Calling
            // this twice attaches them twice.
            if (masterList is INotifyCollectionChanged master)
                master.CollectionChanged += HandleCollectionChanged;
            if (targetList is INotifyCollectionChanged target)
                target.CollectionChanged += HandleCollectionChanged;
        }

        public void StopSynchronizing()
        {
            if (masterList is INotifyCollectionChanged master)
                master.CollectionChanged -= HandleCollectionChanged;
            if (targetList is INotifyCollectionChanged target)
                target.CollectionChanged -= HandleCollectionChanged;
        }

        private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Changing the other list raises its CollectionChanged into this handler again; the
            // flag stops that echo.
            if (updating)
                return;
            IList source = (IList)sender;
            // Any sender other than the master list is treated as the target list.
            IList other = ReferenceEquals(sender, masterList) ? targetList : masterList;
            updating = true;
            try
            {
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    // Reset carries no item lists, so the other list is rebuilt from the whole
                    // source.
                    other.Clear();
                    foreach (var item in source)
                        other.Add(item);
                    return;
                }
                // Replace and Move carry both lists and become a remove followed by an add, so the
                // item order in the other list is not kept.
                if (e.OldItems != null)
                {
                    foreach (var item in e.OldItems)
                        other.Remove(item);
                }
                if (e.NewItems != null)
                {
                    foreach (var item in e.NewItems)
                    {
                        // The Contains check keeps an item from being added twice when both lists
                        // already hold it.
                        if (!other.Contains(item))
                            other.Add(item);
                    }
                }
            }
            finally
            {
                // The flag is cleared here also after the Reset branch returns and when a list
                // throws.
                updating = false;
            }
        }
    }
}
