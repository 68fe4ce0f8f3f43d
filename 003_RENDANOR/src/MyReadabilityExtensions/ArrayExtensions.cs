/*
 * Adds null and emptiness checks for arrays. EmptyCheck throws ArgumentNullException for null and
 * ArgumentException for a zero-length array.
 */
using System.Collections.Generic;

namespace MyReadabilityExtensions
{
    static class ArrayExtensions
    {
        public static void EmptyCheck<T>(this T[] list)
        {
            list.NullCheck();
            if (list.IsEmpty()) {
                throw new System.ArgumentException("List 'list'must not be empty.");
            }
        }

        /// <summary>
        /// Reads Length, so a null array throws here. Use IsNotNullAndNotEmpty when null is
        /// possible.
        /// </summary>
        public static bool IsEmpty<T>(this T[] list)
        {
            return (list.Length == 0);
        }

        public static bool IsNotEmpty<T>(this T[] list)
        {
            return !IsEmpty(list);
        }


        public static bool IsNotNullAndNotEmpty<T>(this T[] list)
        {
            // Short-circuits, so a null array never reaches IsNotEmpty.
            return list.IsNotNull() && list.IsNotEmpty();
        }

    }
}
