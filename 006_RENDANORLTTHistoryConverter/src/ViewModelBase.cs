/*
 * Base for bindable objects, which raises PropertyChanged for a named property. SetField stores a
 * value and raises the event only when the value differs from the old one under the default
 * equality comparer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace RENDANOR.LTT.HistoryConverter
{
   public class ViewModelBase : System.ComponentModel.INotifyPropertyChanged
   {
      public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

      protected virtual void OnPropertyChanged(String propertyName)
      {
         PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
      }

      /// <summary>
      /// CallerMemberName fills in the calling property's name when the argument is left out.
      /// </summary>
      protected Boolean SetField<T>(ref T field, T value, [CallerMemberName] String propertyName = "")
      {
         if (EqualityComparer<T>.Default.Equals(field, value))
            return false;

         field = value;
         OnPropertyChanged(propertyName);
         return true;
      }
   }
}
