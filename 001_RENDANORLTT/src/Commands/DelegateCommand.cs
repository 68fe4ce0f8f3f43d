using System;
using System.Diagnostics;
using System.Windows.Input;

namespace RENDANOR.LTT.Commands
{
    /// <summary>
    /// Class <c>DelegateCommand</c> represents a command that implements <c>ICommand</c>.
    /// </summary>
    /// <remarks>
    /// <para>
    /// It will be the base for all comands in the application.
    /// </para>
    /// </remarks>
    public class DelegateCommand : ICommand
    {
        /// <summary>
        /// This <c>execute</c> method will be assigned by the constructor. 
        /// </summary>
        private readonly Action<object> _execute;

        /// <summary>
        /// This <c>canExecute</c> method will be assigned by the constructor.
        /// </summary>
        private readonly Predicate<object> _canExecute;

        /// <summary>
        /// This <c>canExecuteChanged</c> event will be called once <c>RaiseCanExecuteChanges()</c> is called.
        /// </summary>
        public EventHandler canExecuteChanged;

        /// <summary>
        /// Defines the <c>Execute()</c> method and the <c>CanExecute()</c> method of the <c>DelegateCommand</c> class.
        /// </summary>
        /// <param name="execute">The press action that will be associated with the command.</param>
        /// <param name="canExecute">The condition for when the command should be enabled.</param>
        /// <exception cref="ArgumentNullException">An exception is thrown when execute is null.</exception>
        public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // A null execute is rejected here, so Execute needs no check. A null canExecute means
            // the command is always enabled.
            if (execute == null)
                throw new ArgumentNullException("execute");
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// Defines the <c>Execute()</c> method of the <c>DelegateCommand</c> class.
        /// </summary>
        /// <remarks>
        /// <para>
        /// It will be automatically called on the Command object when the command is triggered(ie: button pressed).
        /// </para>
        /// </remarks>
        /// <param name="parameter">The parameter is defined by the <c>ICommand</c> class. It represents a parameter
        /// to be passed into the Execute method.</param>
        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        public DelegateCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Defines the <c>CanExecute()</c> method of the <c>DelegateCommand</c> class.
        /// </summary>
        /// <remarks>
        /// <para>
        /// It will be automatically called on the Command object whenever the <c>CanExecuteChanged</c> event is raised.
        /// </para>
        /// </remarks>
        /// <param name="parameter">The parameter is defined by the <c>ICommand</c> class. It represents a parameter
        /// to be passed into the CanExecute method.</param>
        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // With no predicate, the command is always executable.
            return _canExecute == null || _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers go both to the local delegate and to CommandManager.RequerySuggested. They
            // therefore fire on RaiseCanExecuteChanged and also on every WPF requery, including
            // CommandRegistry.UpdateCanExecute.
            add { canExecuteChanged += value; CommandManager.RequerySuggested += value; }
            remove { canExecuteChanged -= value; CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// This method calls for the canExecute event.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // Reaches only handlers added through CanExecuteChanged or assigned to the public
            // field, not other RequerySuggested subscribers.
            if (canExecuteChanged != null)
                canExecuteChanged(this, EventArgs.Empty);
        }
    }
}
