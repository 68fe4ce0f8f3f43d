/*
 * Adds string checks where empty means exactly "". Whitespace counts as not empty, and EmptyCheck
 * throws a plain Exception for "".
 */
using System;

namespace MyReadabilityExtensions
{
    static class StringExtensions
    {
        public static void EmptyCheck(this string str)
        {
            str.NullCheck();
            if (str.IsEmpty()) {
                throw new Exception("String 'str' must not be an empty string.");
            }
        }

        public static bool IsEmpty(this string str)
        {
            // Returns false for null, so IsNotEmpty is true for null. Only IsNotNullAndNotEmpty
            // rejects both.
            return (str == string.Empty);
        }

        public static bool IsNotEmpty(this string str)
        {
            return !str.IsEmpty();
        }


        public static bool IsNotNullAndNotEmpty(this string str)
        {
            return str.IsNotNull() && str.IsNotEmpty();
        }
    }
}
