using System.ComponentModel;

namespace RENDANOR.Common
{
    /// <summary>
    /// Base of list entries that can be ticked in a selection list.
    /// </summary>
    public class SelectableItem : INotifyPropertyChanged
    {
        private bool isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected == value) return;
                isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }
    }
}
