/*
 * Models one bit of a numeric value as a bindable view item that holds its position, a display
 * name, a value and an enabled flag, and raises PropertyChanged whenever Value or IsEnabled is
 * set. ToBitViewModel splits a 64-bit value into such items and keeps only the bits selected by a
 * mask. ToggleBit writes one item's state back into an int.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;

namespace RENDANOR.LTT.Model.EF
{
    public class BitViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        private bool _value;
        private bool isEnabled;
        public ushort Position { get; private set; }
        public string DisplayName { get; private set; }

        public bool Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                this.OnBitChanged();
            }
        }

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
                this.OnIsEnabledChanged();
            }
        }

        /// <summary>
        /// The setters run here, so PropertyChanged is raised, but no handler can be attached yet.
        /// DisplayName stays null.
        /// </summary>
        public BitViewModel()
        {
            Position = 0;
            Value = true;
            IsEnabled = true;
        }

        public BitViewModel(ushort pos, bool value, string prefix)
        {
            Position = pos;
            Value = value;
            // For example, position 0 with prefix "TCC" gives "TCC1".
            DisplayName = prefix + (pos + 1).ToString(); // It's only a bit number in view format.
            IsEnabled = true;
        }

        public static IList<BitViewModel> ToBitViewModel(ulong value, ulong mask = 255)
        {
            // BitConverter.GetBytes gives the 8 bytes in machine byte order. On a little-endian
            // machine, array index i is therefore bit i of the value.
            var boolArray = new BitArray(BitConverter.GetBytes(value)).Cast<bool>().ToArray();
            var maskArray = new BitArray(BitConverter.GetBytes(mask)).Cast<bool>().ToArray();
            List<int> maskedBits = new List<int>();
            // Only mask bits 0 to 62 are checked. With the default mask 255, indices 0 to 7 are
            // kept, giving 8 items.
            for (int i = 0; i < maskArray.Count()-1; i++)
            {
                if (maskArray[i] == true)
                {
                    maskedBits.Add(i);
                }
            }
            // An item is built for all 64 bits before the mask is applied. The masked items are
            // picked out by index below.
            var allBits = boolArray.Select((v, i) => new BitViewModel((ushort)i, v, "TCC")).ToArray();
            var maskedBitsArray = new List<BitViewModel>();
            foreach (var mBit in maskedBits)
            {
                maskedBitsArray.Add(allBits[mBit]);
            }
            return new List<BitViewModel>(maskedBitsArray.ToArray());
        }

        /// <summary>
        /// Sets the bit at Position when Value is true and clears it otherwise. For example,
        /// Position 2, Value true and value 1 give 5. A null bit returns value unchanged.
        /// </summary>
        public static int ToggleBit(BitViewModel bit, int value)
        {
            if (bit != null && bit.Position < 64)
            {
                if (bit.Value)
                {
                    value |= (1 << bit.Position);
                }
                else
                {
                    value &= ~(1 << bit.Position);
                }
            }
            return value;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised on every set of Value, even when the new value equals the old one.
        /// </summary>
        private void OnBitChanged()
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new System.ComponentModel.PropertyChangedEventArgs("Value"));
        }

        private void OnIsEnabledChanged()
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new System.ComponentModel.PropertyChangedEventArgs("IsEnabled"));
        }
    }
}
