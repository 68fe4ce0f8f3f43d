/*
 * Holds one named runtime reading of a test station together with its unit, stored either as a
 * number or as text. SetValue sends text that parses as a double to DoubleValue and anything else
 * to StringValue. Value shows StringValue when it is non-empty and the number otherwise.
 */
using System.Xml.Serialization;
using RENDANOR.LTT.ViewModels.Base;

namespace RENDANOR.LTT.ViewModels.TestStation
{
    public class TestStationRuntimeValue : PropertyChangedBase
    {
        private string _stringSalue;
        private double _doubleValue;
        private string _unit;

        public string Name { get; private set; }
        public string Value
        {
            get
            {
                // DoubleValue is formatted with the current culture.
                return string.IsNullOrEmpty(StringValue) ? DoubleValue.ToString() : StringValue;
            }
        }

        public string StringValue
        {
            get
            {
                return _stringSalue;
            }
            set
            {
                if (_stringSalue != value)
                {
                    _stringSalue = value;
                    // Both value setters notify Value, the display property, rather than their own
                    // names.
                    OnPropertyChanged(nameof(Value));
                }
            }
        }

        public double DoubleValue
        {
            get
            {
                return _doubleValue;
            }
            set
            {
                if (_doubleValue != value)
                {
                    _doubleValue = value;
                    OnPropertyChanged(nameof(Value));
                }
            }
        }

        public string Unit
        {
            get
            {
                return _unit;
            }
            set
            {
                if (_unit != value)
                {
                    _unit = value;
                    OnPropertyChanged(nameof(Unit));
                }
            }
        }

        public TestStationRuntimeValue(string name, string value, string unit)
        {
            Name = name;
            Unit = unit;
            SetValue(value);
        }

        public TestStationRuntimeValue()
        {
        }

        public void SetValue(string value)
        {
            double doubleValue;
            // Parsing uses the current culture. With a dot as decimal separator, "12.5" becomes
            // 12.5, while "OK" goes to StringValue.
            if (double.TryParse(value, out doubleValue))
            {
                DoubleValue = doubleValue;
            }
            else
            {
                StringValue = value;
            }
        }
    }
}
