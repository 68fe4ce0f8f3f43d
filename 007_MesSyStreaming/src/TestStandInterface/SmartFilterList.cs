/*
 * Decides whether a numeric message ID passes a filter in one of four modes fixed at construction.
 * Inactive passes everything, WhiteList passes listed IDs, BlackList passes unlisted IDs, and
 * InRange passes IDs inside listed inclusive ranges. The mode is checked against the enum when the
 * object is built, but the list is only examined when IDs are matched.
 */
using RENDANOR.EventMessaging.GenericSubscriber;
using System;
using System.Collections.Generic;
using System.Linq;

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
            // The given list is stored as the same object, not copied.
            this.filterList = filterList;
        }

        public bool Inactive()
        {
            return this.filterMode == SmartFilterMode.Inactive;
        }

        public bool Active()
        {
            return !Inactive();
        }

        private static void ValidateInputParameter(SmartFilterMode filterMode)
        {
            if (!Enum.IsDefined(typeof(SmartFilterMode), filterMode))
            {
                throw new ArgumentException(string.Format("SmartFilterMode: enum element {0} not defined.", filterMode.ToString()));
            }
        }

        /// <summary>
        /// Determines whether a number matches the filter according to the filter settings.
        /// </summary>
        /// <param name="number">ID to compare with filter list</param>
        /// <returns>True if a value match found.</returns>
        public bool IsFilterMatch(uint number)
        {
            switch(filterMode)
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
                    throw new ArgumentException(string.Format("SmartFilterMode: enum element {0} not defined.", filterMode.ToString()));
            }
        }

        private bool InRangeComparison(uint number)
        {
            // The list is read as consecutive min, max pairs with both ends inclusive; for
            // example, {0x100, 0x1FF, 0x300, 0x300} passes 0x150 by the first pair and 0x300 by
            // the second, and rejects 0x200.
            if (filterList.Count >= 2)
            {
                for (int min = 0; min < filterList.Count; min += 2)
                {
                    if (filterList[min] <= number && number <= filterList[min + 1])
                    {
                        return true;
                    }
                }
            }
            else
            {
                // This is thrown on every match call rather than at construction, so a short
                // InRange list only shows up once IDs are checked.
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
