/*
 * Compares a bound integer with a number taken from the converter parameter and returns the result
 * as a bool. The parameter's leading operator (>=, <=, <, >) picks the comparison. Equality is
 * used when no operator matches or no parameter is given. Without a parameter the number is 1.
 */
#region usings

using System;
using System.Globalization;
using System.Windows.Data;
using RENDANOR.Common;

#endregion

namespace RENDANOR.LTT.UI
{
    public class NumberToBool : IValueConverter
    {
        private enum Comparator
        {
            LT,
            LE,
            EQU,
            GE,
            GT
        }


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Comparator comparator = Comparator.EQU;
            int checkValue = 1;
            if (parameter != null)
            {
                // Two-character operators are tested before their one-character prefixes;
                // otherwise ">=" would be taken as ">".
                if (parameter.ToString().StartsWith(">="))
                {
                    comparator = Comparator.GE;
                }
                else if (parameter.ToString().StartsWith("<="))
                {
                    comparator = Comparator.LE;
                }
                else if (parameter.ToString().StartsWith("<"))
                {
                    comparator = Comparator.LT;
                }
                else if (parameter.ToString().StartsWith(">"))
                {
                    comparator = Comparator.GT;
                }

                // The number is pulled from the parameter text and truncated to int. For example,
                // if ">=3" yields 3, a bound value of 2 returns false.
                checkValue = (int)Utils.ExtractNumberFromString(parameter.ToString(), 1d);
            }

            if (value != null)
            {
                // The value is unboxed as int, so a boxed long or double throws
                // InvalidCastException. A null value returns false.
                switch (comparator)
                {
                    case Comparator.LT:
                        return (int)value < checkValue;

                    case Comparator.LE:
                        return (int)value <= checkValue;

                    case Comparator.EQU:
                        return (int)value == checkValue;

                    case Comparator.GE:
                        return (int)value >= checkValue;

                    case Comparator.GT:
                        return (int)value > checkValue;
                }
            }

            return false;
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("ConvertBack not implemented for ColumnFilterSelector");
        }
    }
}
