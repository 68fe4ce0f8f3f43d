/*
 * Represents a test station whose Resource string holds a bus and a slot as "bus:slot". Bus and
 * Slot parse that string on each read. SetBusAndSlot writes it.
 */
using System;
using System.Collections.ObjectModel;

namespace RENDANOR.LTT.Model.EF
{
    public class TestStation
    {
        public TestStation() {
            DUTs = new ObservableCollection<DUT>();
        }

        public int TestStationIndex { get; set; }

        public int DisplayIndex { get; set; }

        public string Resource { get; set; }

        public virtual ObservableCollection<DUT> DUTs { get; set; }

        /// <summary>
        /// "3:7" gives 3. A null string, a string without exactly one colon such as "3" or "1:2:3",
        /// or a part that is not a number gives -1.
        /// </summary>
        private int GetBusFromResource(string resource)
        {
            if (resource == null) return -1;
            var splittedResource = resource.Split(':');
            int bus;
            if (splittedResource.Length == 2)
            {
                try
                {
                    // Convert.ToInt32 throws on text that is not a number or is out of range. The
                    // catch turns both cases into -1.
                    bus = System.Convert.ToInt32(splittedResource[0]);
                }
                catch (Exception)
                {
                    bus = -1;
                }
            }
            else
            {
                return -1;
            }
            return bus;
        }

        /// <summary>
        /// "3:7" gives 7. It follows the same rules as GetBusFromResource, but reads the part after
        /// the colon.
        /// </summary>
        private int GetSlotFromResource(string resource)
        {
            if (resource == null) return -1;
            var splittedResource = resource.Split(':');
            int slot;
            if (splittedResource.Length == 2)
            {
                try
                {
                    slot = System.Convert.ToInt32(splittedResource[1]);
                }
                catch (Exception)
                {
                    slot = -1;
                }
            }
            else
            {
                return -1;
            }
            return slot;
        }

        /// <summary>
        /// A negative bus or slot leaves Resource unchanged. For example, 2 and 5 give "2:5".
        /// </summary>
        public void SetBusAndSlot(int bus, int slot)
        {
            if (bus < 0 || slot < 0) return;
            Resource = bus.ToString() + ":" + slot.ToString();
        }

        public int Bus { get { return GetBusFromResource(Resource); } }

        public int Slot { get { return GetSlotFromResource(Resource); } }
    }
}
