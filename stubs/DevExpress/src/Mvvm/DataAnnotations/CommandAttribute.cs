// Stand-in for DevExpress.Mvvm.DataAnnotations.CommandAttribute (DevExpress MVVM Framework): marks a view
// model method that ViewModelBase exposes as the ICommand property "<Method>Command".
using System;

namespace DevExpress.Mvvm.DataAnnotations
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
        public string CanExecuteMethodName { get; set; }
    }
}
