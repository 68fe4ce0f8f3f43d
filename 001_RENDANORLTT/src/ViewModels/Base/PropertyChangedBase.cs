/*
 * Base for view-model objects that implement INotifyPropertyChanged. Subclasses store values
 * through SetProperty, which raises PropertyChanged with the calling property's name only when the
 * value really changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RENDANOR.LTT.ViewModels.Base
{
    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetProperty<T>(ref T oldValue, T newValue, [CallerMemberName] string propertyName = null)
        {
            // object.Equals compares by value and treats two nulls as equal, so equal values are
            // not stored and no event is raised.
            if (object.Equals(oldValue, newValue))
            {
                return false;
            }

            oldValue = newValue;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
