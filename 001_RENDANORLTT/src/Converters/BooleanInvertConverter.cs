using System;
using System.Globalization;
using System.Windows.Data;

namespace RENDANOR.LTT.Converters
{
    /// <summary>
    /// Turns true into false and false into true, both ways.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(bool))]
    public class BooleanInvertConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
