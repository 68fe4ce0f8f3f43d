/*
 * Observable collection of overview entries that subscribes to each inserted entry's
 * ErrorCounterChangedToOne event. It reports that event as a Replace change with the entry as both
 * old and new item, so bound views redraw that entry. ClearItems calls Cleanup on each entry and
 * unsubscribes before the base clears the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace RENDANOR.LTT.ViewModels.Advanced {
    public class ErrorOverViewCollection : ObservableCollection<DutErrorOverViewModel> {
        // Protected interface //

        protected override void InsertItem(int index, DutErrorOverViewModel item) {
            item.ErrorCounterChangedToOne += OnErrorCounterChangedToOne;
            base.InsertItem(index, item);
        }

        protected override void ClearItems() {
            foreach(var item in Items) {
                item.Cleanup();
                item.ErrorCounterChangedToOne -= OnErrorCounterChangedToOne;
            }
            base.ClearItems();
        }

        // Private interface //

        private void OnErrorCounterChangedToOne(object sender, EventArgs e) {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, sender, sender));
        }
    }
}
