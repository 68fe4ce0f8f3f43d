/*
 * Bundles one SmartFilterList for CAN IDs and one for LIN IDs. They can be built from lists,
 * arrays or raw integer modes, and StartStreaming reads Active to decide whether filtering is
 * applied at all.
 */
using System.Collections.Generic;
using System.Linq;

namespace MesSyStreaming.TestStandInterface
{
    public sealed class CanLinFilter
    {
        internal SmartFilterList CanFilter { get;}
        internal SmartFilterList LinFilter { get;}
        
        public CanLinFilter(SmartFilterMode CanFilterMode, List<uint> CanFilterList, SmartFilterMode LinFilterMode, List<uint> LinFilterList)
        {
            CanFilter = new SmartFilterList(CanFilterMode, CanFilterList);
            LinFilter = new SmartFilterList(LinFilterMode, LinFilterList);
        }
        /// <summary>
        /// Integer modes are cast unchecked here; SmartFilterList's constructor throws
        /// ArgumentException for values SmartFilterMode does not define.
        /// </summary>
        public CanLinFilter(int CanFilterMode, uint[] CanFilterIDs, int LinFilterMode, uint[] LinFilterIDs)
        {
            CanFilter = new SmartFilterList((SmartFilterMode) CanFilterMode, CanFilterIDs.ToList());
            LinFilter = new SmartFilterList((SmartFilterMode) LinFilterMode, LinFilterIDs.ToList());
        }
        public CanLinFilter(SmartFilterMode CanFilterMode, uint[] CanFilterIDs, SmartFilterMode LinFilterMode, uint[] LinFilterIDs)
        {
            CanFilter = new SmartFilterList(CanFilterMode, CanFilterIDs.ToList());
            LinFilter = new SmartFilterList(LinFilterMode, LinFilterIDs.ToList());
        }
        /// <summary>
        /// True when either filter is in a mode other than Inactive.
        /// </summary>
        public bool Active()
        {
            if (CanFilter.Active() || LinFilter.Active())
            {
                return true;
            }
            return false;
        }
    }
}
