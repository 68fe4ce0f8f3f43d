// Stand-in for DevExpress.Mvvm.ViewModelBase (DevExpress MVVM Framework): property storage with change
// notification, and an ICommand property "<Method>Command" for each [Command] method, exposed through the
// type descriptor so that XAML can bind to it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.Native;

namespace DevExpress.Mvvm
{
    public abstract class ViewModelBase : INotifyPropertyChanged, ICustomTypeDescriptor
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected T GetProperty<T>(Expression<Func<T>> expression)
        {
            return _values.TryGetValue(GetPropertyName(expression), out var value) ? (T)value : default(T);
        }

        protected bool SetProperty<T>(Expression<Func<T>> expression, T value)
        {
            string name = GetPropertyName(expression);
            if (EqualityComparer<T>.Default.Equals(GetProperty(expression), value))
                return false;
            _values[name] = value;
            RaisePropertyChanged(name);
            return true;
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> expression)
        {
            RaisePropertyChanged(GetPropertyName(expression));
        }

        static string GetPropertyName<T>(Expression<Func<T>> expression)
        {
            return ((MemberExpression)expression.Body).Member.Name;
        }

        PropertyDescriptorCollection GetPropertiesWithCommands(PropertyDescriptorCollection properties)
        {
            var commands = GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.GetCustomAttribute<CommandAttribute>() != null)
                .Select(m => (PropertyDescriptor)new CommandPropertyDescriptor(GetType(), m));
            return new PropertyDescriptorCollection(properties.Cast<PropertyDescriptor>().Concat(commands).ToArray());
        }

        #region ICustomTypeDescriptor
        AttributeCollection ICustomTypeDescriptor.GetAttributes() => TypeDescriptor.GetAttributes(this, true);
        string ICustomTypeDescriptor.GetClassName() => TypeDescriptor.GetClassName(this, true);
        string ICustomTypeDescriptor.GetComponentName() => TypeDescriptor.GetComponentName(this, true);
        TypeConverter ICustomTypeDescriptor.GetConverter() => TypeDescriptor.GetConverter(this, true);
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() => TypeDescriptor.GetDefaultProperty(this, true);
        object ICustomTypeDescriptor.GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() => TypeDescriptor.GetEvents(this, true);
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() => GetPropertiesWithCommands(TypeDescriptor.GetProperties(this, true));
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes) => GetPropertiesWithCommands(TypeDescriptor.GetProperties(this, attributes, true));
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) => this;
        #endregion
    }
}
