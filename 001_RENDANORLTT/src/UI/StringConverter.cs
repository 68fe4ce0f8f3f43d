#region usings

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.TS;
using DutType = RENDANOR.LTT.Model.EF.DutType;

#endregion

namespace RENDANOR.LTT.UI
{
    /// <summary>
    /// Shows a DutType or TestGroup by its name; any other object is passed through unchanged so
    /// the binding falls back to its own text.
    /// </summary>
    public class
        StringConverter : IValueConverter
    {
        #region Interface Implementations

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value produced by the binding source.</param><param name="targetType">The type of the binding target property.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            // DutType is tried before TestGroup, and the first non-empty name wins; a matching
            // object with a null or empty name is passed through as the object itself.
            var propertyTypes = new List<string>();
            propertyTypes.Add(GetDutTypeName(value));
            propertyTypes.Add(GetTestGroupName(value));

            foreach (var prop in propertyTypes)
            {
                if (!prop.Equals(string.Empty))
                {
                    return prop;
                }
            }

            return value;
        }

        private static string GetTestGroupName(object value)
        {
            var testGroup = value as TestGroup;

            if (testGroup != null && testGroup.Name != null)
            {
                return testGroup.Name;
            }

            return string.Empty;
        }

        private static string GetDutTypeName(object value)
        {
            var testGroup = value as DutType;

            if (testGroup != null && testGroup.Name != null)
            {
                return testGroup.Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value that is produced by the binding target.</param><param name="targetType">The type to convert to.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the edited text as is; a name is never turned back into a DutType or
            // TestGroup.
            return value;
        }

        #endregion
    }
}
