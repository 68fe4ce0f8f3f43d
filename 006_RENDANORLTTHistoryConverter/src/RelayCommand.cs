/*
 * Adapts a parameterless action and an optional predicate to WPF's ICommand. CanExecute uses the
 * predicate when one is given and otherwise reports true whenever an action is set. Execute
 * ignores the command parameter.
 */
using System;
using System.Windows.Input;

namespace RENDANOR.LTT.HistoryConverter
{
   public class RelayCommand : ICommand
   {
      private Action _TargetExecuteMethod;
      private Func<bool> _TargetCanExecuteMethod;
      /// <summary>
      /// Starting with an empty delegate lets RaiseCanExecuteChanged invoke the event without a
      /// null check; bound controls query CanExecute again only when it is raised.
      /// </summary>
      public event EventHandler CanExecuteChanged = delegate { };

      public RelayCommand(Action executeMethod)
      {
         _TargetExecuteMethod = executeMethod;
      }

      public RelayCommand(Action executeMethod, Func<bool> canExecuteMethod)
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
            return _TargetCanExecuteMethod();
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
            _TargetExecuteMethod();
         }
      }
   }
}
