/*
 * Holds one hardware reading for display: a fixed type and module index, plus a value, error code
 * and error text. The last three raise change notifications only when they actually change.
 * Description is derived from the error state, so changing ErrorCode or ErrorText also raises
 * Description.
 */
using System;
using RENDANOR.LTT.ViewModels.Base;

namespace RENDANOR.LTT.ViewModels.TestGroup
{
    public class TestSystemHwValue : PropertyChangedBase
    {
        private double _value;
        private int errorCode;
        private string errorText;

        public HwValueType HwType { get; private set; }

        /// <summary>
        /// Module index; SetHwValue uses it as the key to find an existing entry.
        /// </summary>
        public int Index { get; private set; }

        public double Value
        {
            get { return _value; }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        public int ErrorCode
        {
            get { return errorCode; }
            set
            {
                if (errorCode != value)
                {
                    errorCode = value;
                    OnPropertyChanged("ErrorCode");
                    OnPropertyChanged("Description");
                }
            }
        }

        public string ErrorText
        {
            get { return errorText; }
            set
            {
                if (errorText != value)
                {
                    errorText = value;
                    OnPropertyChanged("ErrorText");
                    OnPropertyChanged("Description");
                }
            }
        }

        public string Description
        {
            get
            {
                // Without an error it shows type and index; for example, PS with index 2 gives
                // "PS2". Otherwise it shows the code, a line break, then the text.
                if (ErrorCode == 0)
                    return HwType.ToString() + Index.ToString();

                return ErrorCode.ToString() + Environment.NewLine + ErrorText;
            }
        }

        /// <summary>
        /// Assigns through the setters. HwType and Index can only be set here, since their setters
        /// are private.
        /// </summary>
        public TestSystemHwValue(HwValueType type, int index, double value, int errCode, string errText)
        {
            HwType = type;
            Index = index;
            Value = value;
            ErrorCode = errCode;
            ErrorText = errText;
        }
    }
}
