using System.Collections.ObjectModel;

namespace RENDANOR.Common
{
    /// <summary>
    /// Observable collection that holds at most Capacity items: adding to a full buffer first
    /// removes the oldest item.
    /// </summary>
    public class ObservableRingBuffer<T> : ObservableCollection<T>
    {
        public ObservableRingBuffer(int capacity)
        {
            Capacity = capacity;
        }

        public int Capacity { get; private set; }

        protected override void InsertItem(int index, T item)
        {
            if (Count >= Capacity)
            {
                RemoveItem(0);
                if (index > 0) index--;
            }
            base.InsertItem(index, item);
        }
    }
}
