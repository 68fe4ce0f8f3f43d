/*
 * WPF value converter that turns "true" or "false" in any case, as a string or bool, into a bool,
 * and returns other values as string.
 */
using System.Windows.Data;

namespace RENDANOR.LTT.ViewModels.TestStation
{
    [ValueConversion(typeof(bool), typeof(string))]
    public class BoolToCheckboxConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && (value.ToString().ToLower() == "true" || value.ToString().ToLower() == "false"))
                return bool.Parse(value.ToString());

            // Null returns null. A non-null value that is not a string throws InvalidCastException
            // at this cast.
            return (string)value;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns the value's text; for example, a checked bool comes back as "True".
            return value.ToString();
        }

        #endregion IValueConverter Members
    }
}
