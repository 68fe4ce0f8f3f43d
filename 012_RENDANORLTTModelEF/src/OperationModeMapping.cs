/*
 * Maps a test group to an operation mode through a TCC value. TccBits exposes the group-masked
 * bits of that value as BitViewModel items. A change to any item is written back into TccValue
 * through TccBitChanged. The item list is cached, and it is rebuilt when TccValue no longer
 * matches lastTccValue.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace RENDANOR.LTT.Model.EF
{
    public class OperationModeMapping : INotifyPropertyChanged
    {
        public int MappingId { get; set; }

        public int TestGroupId { get; set; }

        public int? OperationModeId { get; set; }

        public long TccValue { get; set; }

        public virtual OperationMode OperationMode { get; set; }

        public virtual TestGroup TestGroup { get; set; }

        /// <summary>
        /// Shallow copy: OperationMode and TestGroup are shared with the source. The copy starts
        /// with no cached TccBits and no subscribers.
        /// </summary>
        public OperationModeMapping Clone()
        {
            return new OperationModeMapping()
            {
                MappingId = MappingId,
                TestGroupId = TestGroupId,
                OperationModeId = OperationModeId,
                TccValue = TccValue,
                OperationMode = OperationMode,
                TestGroup = TestGroup
            };
        }

        /// <summary>
        /// Each item is subscribed to TccBitChanged, so toggling one in the view updates TccValue
        /// directly.
        /// </summary>
        [NotMapped]
        public IEnumerable<BitViewModel> TccBits {
            get
            {
                // Before dropping the old items, their handlers are removed so they stop writing
                // into TccValue.
                if (tccBits != null && lastTccValue != TccValue)
                {
                    // We need to invalidate the TccBits cache, because the TccValue has changed sice last time that TccBits has been accessed.
                    foreach(var bit in tccBits)
                    {
                        bit.PropertyChanged -= TccBitChanged;
                    }
                    tccBits = null;
                    lastTccValue = TccValue;
                }
                if (tccBits == null)
                {
                    // Without a TestGroup the mask is 0xFF, so only bits 0 to 7 appear.
                    tccBits = BitViewModel.ToBitViewModel((ulong) TccValue, TestGroup == null ? (uint) 0xFF : (uint) TestGroup.TccMask);
                    foreach (var bit in tccBits)
                    {
                        bit.PropertyChanged += TccBitChanged;
                    }
                }
                return tccBits;
            }
        }

        /// <summary>
        /// For example, with TccValue 5 and bit position 1 set to true, TccValue becomes 7. Because
        /// TccValue then differs from lastTccValue, the next TccBits read rebuilds the list.
        /// </summary>
        private void TccBitChanged(object sender, PropertyChangedEventArgs e)
        {
            var bit = sender as BitViewModel;
            if (bit == null || bit.Position >= 64) return;
            var tmpValue = (ulong)TccValue;
            if (bit.Value)
            {
                // The shift is done on a ulong, so positions 32 to 63 reach the upper half of the
                // value.
                tmpValue |= (1UL << bit.Position);
            }
            else
            {
                tmpValue &= ~(1UL << bit.Position);
            }
            TccValue = (long) tmpValue;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Updated only when a cached list is dropped, not when the first list is built.
        /// </summary>
        private long? lastTccValue = 0;

        private IEnumerable<BitViewModel> tccBits;
    }
}
