/*
 * Generic counterpart of the parameterless relay command. The command parameter is cast to T and
 * passed to the action and to the optional predicate. Without a predicate, CanExecute is true
 * whenever an action is set, and the event starts as an empty delegate so raising it needs no null
 * check.
 */
using System;
using System.Windows.Input;

namespace RENDANOR.LTT.HistoryConverter
{
   public class RelayCommand<T> : ICommand
   {
      private Action<T> _TargetExecuteMethod;
      private Func<T, bool> _TargetCanExecuteMethod;
      public event EventHandler CanExecuteChanged = delegate { };

      public RelayCommand(Action<T> executeMethod)
      {
         _TargetExecuteMethod = executeMethod;
      }

      public RelayCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
      {
         _TargetExecuteMethod = executeMethod;
         _TargetCanExecuteMethod = canExecuteMethod;
      }

      public void RaiseCanExecuteChanged()
      {
         CanExecuteChanged(this, EventArgs.Empty);
      }

      bool ICommand.CanExecute(object parameter)
      {
         if (_TargetCanExecuteMethod != null)
         {
            // The parameter must be a T: another type throws InvalidCastException, and null throws
            // when T is a value type.
            T tparm = (T)parameter;
            return _TargetCanExecuteMethod(tparm);
         }

         if (_TargetExecuteMethod != null)
         {
            return true;
         }

         return false;
      }

      void ICommand.Execute(object parameter)
      {
         if (_TargetExecuteMethod != null)
         {
            // The same cast rule applies here, so a binding must supply a parameter of type T.
            _TargetExecuteMethod((T)parameter);
         }
      }
   }
}
