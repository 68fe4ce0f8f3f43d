/*
 * Turns a test result into text showing its acceptance limits, with x standing for the measured
 * value. Pass/fail tests, anything that is not a TestResult, and unknown CompType codes all yield
 * null. String tests show the raw first expected value. Numeric tests map CompType to a one- or
 * two-sided expression built from the formatted expected values. The converter is one-way.
 */
#region usings

using System;
using RENDANOR.LTT.TS;
using RENDANOR.LTT.Model.EF;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Markup;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors.Settings;

#endregion

namespace RENDANOR.LTT.UI
{
    public class LimitDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is RENDANOR.LTT.TS.TestResult testResult && !testResult.IsPassFailTest)
            {
                // String tests use ExpectedValue1 unformatted and ignore CompType.
                if (testResult.IsStringTest) return $"x = {testResult.ExpectedValue1}";
                switch (testResult.CompType)
                {
                    case "EQ": return $"x = {testResult.FormatedExpectedValue1}";
                    case "NE": return $"x != {testResult.FormatedExpectedValue1}";
                    case "GT": return $"x > {testResult.FormatedExpectedValue1}";
                    case "GE": return $"x >= {testResult.FormatedExpectedValue1}";
                    case "LT":
                        // For LTT limit tests the upper bound is held in the second expected
                        // value, so LT and LE read FormatedExpectedValue2. For example, an LE test
                        // with FormatedExpectedValue2 of "5.0" shows "x <= 5.0".
                        if (testResult.IsLttLimitTest)
                            return $"x < {testResult.FormatedExpectedValue2}";
                        return $"x < {testResult.FormatedExpectedValue1}";
                    case "LE":
                        if (testResult.IsLttLimitTest)
                            return $"x <= {testResult.FormatedExpectedValue2}";
                        return $"x <= {testResult.FormatedExpectedValue1}";
                    // Two-sided codes apply the first operator to value 1 and the second to value
                    // 2. For example, GELT with 1 and 3 gives "1 <= x < 3".
                    case "GTLT": return $"{testResult.FormatedExpectedValue1} < x < {testResult.FormatedExpectedValue2}";
                    case "GELE": return $"{testResult.FormatedExpectedValue1} <= x <= {testResult.FormatedExpectedValue2}";
                    case "GELT": return $"{testResult.FormatedExpectedValue1} <= x < {testResult.FormatedExpectedValue2}";
                    case "GTLE": return $"{testResult.FormatedExpectedValue1} < x <= {testResult.FormatedExpectedValue2}";
                    case "LTGT": return $"{testResult.FormatedExpectedValue1} < x > {testResult.FormatedExpectedValue2}";
                    case "LEGE": return $"{testResult.FormatedExpectedValue1} <= x >= {testResult.FormatedExpectedValue2}";
                    case "LEGT": return $"{testResult.FormatedExpectedValue1} <= x > {testResult.FormatedExpectedValue2}";
                    case "LTGE": return $"{testResult.FormatedExpectedValue1} < x >= {testResult.FormatedExpectedValue2}";
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("ConvertBack not implemented for LimitDisplayConverter");
        }
    }
}
