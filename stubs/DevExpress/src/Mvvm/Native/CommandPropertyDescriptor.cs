// Stand-in for the DevExpress MVVM Framework's generated command properties: the read-only property
// "<Method>Command" of a view model, whose ICommand calls the [Command] method and its CanExecuteMethodName.
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using DevExpress.Mvvm.DataAnnotations;

namespace DevExpress.Mvvm.Native
{
    public class CommandPropertyDescriptor : PropertyDescriptor
    {
        readonly Type _owner;
        readonly MethodInfo _method;

        public CommandPropertyDescriptor(Type owner, MethodInfo method)
            : base(method.Name + "Command", null)
        {
            _owner = owner;
            _method = method;
        }

        public override Type ComponentType => _owner;
        public override bool IsReadOnly => true;
        public override Type PropertyType => typeof(ICommand);
        public override bool CanResetValue(object component) => false;
        public override void ResetValue(object component) { }
        public override void SetValue(object component, object value) => throw new NotSupportedException();
        public override bool ShouldSerializeValue(object component) => false;

        public override object GetValue(object component)
        {
            string canExecute = _method.GetCustomAttribute<CommandAttribute>().CanExecuteMethodName;
            // When CanExecuteMethodName is unset, no Can<Method> is looked up here, unlike
            // DevExpress.
            return new MethodCommand(component, _method, canExecute == null ? null : _owner.GetMethod(canExecute));
        }

        class MethodCommand : ICommand
        {
            readonly object _target;
            readonly MethodInfo _execute;
            readonly MethodInfo _canExecute;

            public MethodCommand(object target, MethodInfo execute, MethodInfo canExecute)
            {
                _target = target;
                _execute = execute;
                _canExecute = canExecute;
            }

            public event EventHandler CanExecuteChanged
            {
                add { CommandManager.RequerySuggested += value; }
                remove { CommandManager.RequerySuggested -= value; }
            }

            public bool CanExecute(object parameter) => _canExecute == null || (bool)_canExecute.Invoke(_target, null);

            /// <summary>
            /// The parameter is ignored here; DevExpress passes it on.
            /// </summary>
            public void Execute(object parameter) => _execute.Invoke(_target, null);
        }
    }
}
