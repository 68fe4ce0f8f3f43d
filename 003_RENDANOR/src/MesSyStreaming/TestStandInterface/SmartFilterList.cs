/*
 * Decides whether an ID passes a filter in one of four modes. Inactive passes everything,
 * WhiteList passes listed IDs, BlackList passes unlisted IDs, and InRange passes IDs that fall
 * inside any inclusive low/high pair. The mode is validated at construction, while the list is
 * kept as given and only checked when InRange compares.
 */
using System;
using System.Collections.Generic;

namespace MesSyStreaming.TestStandInterface
{
    internal sealed class SmartFilterList
    {
        private SmartFilterMode filterMode;
        private List<uint> filterList;

        public SmartFilterList(SmartFilterMode filterMode, List<uint> filterList)
        {
            ValidateInputParameter(filterMode);
            this.filterMode = filterMode;
            this.filterList = filterList;
        }

        public bool Inactive()
        {
            return filterMode == SmartFilterMode.Inactive;
        }

        public bool Active()
        {
            return !Inactive();
        }

        private void ValidateInputParameter(SmartFilterMode filterMode)
        {
            if (!Enum.IsDefined(typeof(SmartFilterMode), filterMode))
            {
                throw new ArgumentException(string.Format("SmartFilterMode: enum element {0} not defined.", filterMode.ToString()));
            }
        }

        public bool IsFilterMatch(uint number)
        {
            switch (filterMode)
            {
                case SmartFilterMode.Inactive:
                    return InactiveComparison();

                case SmartFilterMode.WhiteList:
                    return WhiteListComparison(number);

                case SmartFilterMode.BlackList:
                    return BlackListComparison(number);

                case SmartFilterMode.InRange:
                    return InRangeComparison(number);
                default:
                    // Reachable only if a defined enum value has no case here, since undefined
                    // values are rejected at construction.
                    throw new ArgumentException(string.Format("SmartFilterMode: enum element {0} not defined.", filterMode.ToString()));
            }
        }
        /// <summary>
        /// The list is read as low/high pairs. With [256, 511, 768, 783], the number 770 matches
        /// the second pair. A trailing unpaired element is ignored. A list with fewer than two
        /// elements throws on each call rather than at construction.
        /// </summary>
        private bool InRangeComparison(uint number)
        {
            if (filterList.Count >= 2)
            {
                for (int i = 0; i + 1 < filterList.Count; i += 2)
                {
                    if (filterList[i] <= number && number <= filterList[i + 1])
                    {
                        return true;
                    }
                }
            }
            else
            {
                throw new ArgumentException("Filter List must contain at least 2 elements for this operation.");
            }
            return false;
        }

        private bool WhiteListComparison(uint number)
        {
            return filterList.Contains(number);
        }

        private bool BlackListComparison(uint number)
        {
            return !filterList.Contains(number);
        }

        private bool InactiveComparison()
        {
            return true;
        }
    }
}
