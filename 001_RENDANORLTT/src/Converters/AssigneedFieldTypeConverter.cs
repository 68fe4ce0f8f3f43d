using System;
using System.Globalization;
using System.Windows.Data;

namespace RENDANOR.LTT.Converters
{
    /// <summary>
    /// Gives the type of the value assigned to a field (null for no value); one way only.
    /// </summary>
    public class AssigneedFieldTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.GetType();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
