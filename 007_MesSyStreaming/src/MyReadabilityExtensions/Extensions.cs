/*
 * Extension methods that write null and emptiness tests as words for objects, strings, booleans
 * and lists. The Check variants throw instead of returning a result.
 */
using System;
using System.Collections.Generic;

namespace MyReadabilityExtensions
{
    static class ObjectExtensions
    {
        public static void NullCheck(this object obj)
        {
            if (obj == null)
            {
                // Thrown without a parameter name, so the exception does not say which argument
                // was null.
                throw new ArgumentNullException();
            }
        }

        public static bool IsNull(this object obj)
        {
            return obj == null;
        }

        public static bool IsNotNull(this object obj)
        {
            return !obj.IsNull();
        }
    }

    static class StringExtensions
    {
        public static void EmptyCheck(this string str)
        {
            str.NullCheck();

            // Null has already been rejected with ArgumentNullException, so only the exact empty
            // string reaches this throw. Whitespace passes.
            if (str.IsEmpty())
            {
                throw new Exception("String 'str' must not be an empty string.");
            }            
        }

        public static bool IsEmpty(this string str)
        {
            // A null string is not equal to string.Empty, so IsEmpty is false and IsNotEmpty is
            // true for null. IsNotNullAndNotEmpty therefore tests null first.
            return str == string.Empty;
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

    static class BooleanExtensions
    {
        public static bool IsTrue(this bool b)
        {
            return b;
        }

        public static bool IsFalse(this bool b)
        {
            return !b.IsTrue();
        }

    }

    static class ListExtensions
    {
        public static void EmptyCheck<T>(this List<T> list)
        {
            list.NullCheck();

            if (list.IsEmpty())
            {
                throw new ArgumentException("List 'list'must not be empty.");
            }
        }

        public static bool IsEmpty<T>(this List<T> list)
        {
            // Reads Count directly, so a null list throws NullReferenceException here.
            // IsNotNullAndNotEmpty avoids this by short-circuiting on the null test.
            return list.Count == 0;
        }

        public static bool IsNotEmpty<T>(this List<T> list)
        {
            return !list.IsEmpty();
        }

        public static bool IsNotNullAndNotEmpty<T>(this List<T> list)
        {
            return list.IsNotNull() && list.IsNotEmpty();
        }
    }
}
