/*
 * Pairs one CAN and one LIN SmartFilterList so that both ID filters travel as one object; the
 * constructors accept the modes as enums or ints and the IDs as a list or arrays.
 */
using RENDANOR.EventMessaging.GenericSubscriber;
using System.Collections.Generic;
using System.Linq;
using RENDANOR.EventMessaging;

namespace MesSyStreaming.TestStandInterface
{
    public sealed class CanLinFilter
    {
        internal SmartFilterList CanFilter { get; }

        internal SmartFilterList LinFilter { get; }

        public CanLinFilter(SmartFilterMode CanFilterMode, List<uint> CanFilterList, SmartFilterMode LinFilterMode, List<uint> LinFilterList)
        {
            CanFilter = new SmartFilterList(CanFilterMode, CanFilterList);
            LinFilter = new SmartFilterList(LinFilterMode, LinFilterList);
        }

        /// <summary>
        /// Int modes are cast without a check here; the SmartFilterList constructor throws
        /// ArgumentException for any value outside SmartFilterMode.
        /// </summary>
        public CanLinFilter(int CanFilterMode, uint[] CanFilterIDs, int LinFilterMode, uint[] LinFilterIDs)
        {
            // ToList copies the array, whereas the list constructor hands the caller's own list to
            // the filter.
            CanFilter = new SmartFilterList((SmartFilterMode)CanFilterMode, CanFilterIDs.ToList());
            LinFilter = new SmartFilterList((SmartFilterMode)LinFilterMode, LinFilterIDs.ToList());
        }

        public CanLinFilter(SmartFilterMode CanFilterMode, uint[] CanFilterIDs, SmartFilterMode LinFilterMode, uint[] LinFilterIDs)
        {
            CanFilter = new SmartFilterList(CanFilterMode, CanFilterIDs.ToList());
            LinFilter = new SmartFilterList(LinFilterMode, LinFilterIDs.ToList());
        }

        /// <summary>
        /// True when at least one of the two filters is in a mode other than Inactive.
        /// </summary>
        public bool Active()
        {
            return CanFilter.Active() || LinFilter.Active();
        }

    }
}
