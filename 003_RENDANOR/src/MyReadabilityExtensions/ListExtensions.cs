/*
 * Adds null and emptiness checks for lists, matching the array version. EmptyCheck throws
 * ArgumentNullException for null and ArgumentException for an empty list.
 */
using System.Collections.Generic;

namespace MyReadabilityExtensions
{
    static class ListExtensions
    {
        public static void EmptyCheck<T>(this List<T> list)
        {
            list.NullCheck();
            if (list.IsEmpty()) {
                throw new System.ArgumentException("List 'list'must not be empty.");
            }
        }

        /// <summary>
        /// Reads Count, so a null list throws here. IsNotNullAndNotEmpty checks null first.
        /// </summary>
        public static bool IsEmpty<T>(this List<T> list)
        {
            return (list.Count == 0);
        }

        public static bool IsNotEmpty<T>(this List<T> list)
        {
            return !IsEmpty(list);
        }


        public static bool IsNotNullAndNotEmpty<T>(this List<T> list)
        {
            return list.IsNotNull() && list.IsNotEmpty();
        }

    }
}
