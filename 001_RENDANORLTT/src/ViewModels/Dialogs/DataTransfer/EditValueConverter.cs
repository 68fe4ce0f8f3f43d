/*
 * Converts in both directions between the view model's ObservableCollection of strings and a List
 * of objects used as an editor's value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;

namespace RENDANOR.LTT.ViewModels.Dialogs.DataTransfer
{
    public class EditValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other value type throws InvalidCastException; a new list is built on each call.
            var strList = (ObservableCollection<string>)value;
            List<object> editValue = new List<object>();
            foreach (var data in strList)
            {
                editValue.Add((object)data);
            }
            return editValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ObservableCollection<string> editValue = new ObservableCollection<string>();
            // A null edit value becomes an empty collection. Otherwise the value must be a
            // List<object> holding strings.
            if (value == null)
                return editValue;
            List<object> objList = (List<object>)value;
            foreach (var data in objList)
                editValue.Add((string)data);
            return editValue;
        }
    }
}
