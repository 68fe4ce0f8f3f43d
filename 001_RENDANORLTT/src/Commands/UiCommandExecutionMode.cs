using System;
using System.Windows.Input;

namespace RENDANOR.LTT.Commands
{
    /// <summary>
    /// How a UiCommand runs its command. SingleInvoke: while the command runs (e.g. behind a
    /// modal dialog that still takes key presses) it can't be started a second time.
    /// </summary>
    public enum UiCommandExecutionMode
    {
        SingleInvoke,
    }

    /// <summary>
    /// Runs a command at most once at a time; further calls while it runs are ignored.
    /// </summary>
    internal class SingleInvokeCommand : ICommand
    {
        private readonly ICommand command;
        private bool running;

        public SingleInvokeCommand(ICommand command)
        {
            this.command = command;
        }

        public event EventHandler CanExecuteChanged
        {
            add { command.CanExecuteChanged += value; }
            remove { command.CanExecuteChanged -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return !running && command.CanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            if (running)
                return;
            running = true;
            try
            {
                command.Execute(parameter);
            }
            finally
            {
                running = false;
            }
        }
    }
}
