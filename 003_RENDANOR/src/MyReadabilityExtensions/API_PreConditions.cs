/*
 * Extension methods that turn null and emptiness tests into named calls: the Check methods throw,
 * and the Is methods return a bool.
 */
using System;
using System.Collections.Generic;

namespace MyReadabilityExtensions
{
    static class ObjectExtensions
    {
        public static void NullCheck(this object obj)
        {
            if(obj==null)
               throw new ArgumentNullException();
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
        /// <summary>
        /// Null throws ArgumentNullException and an empty string a plain Exception; whitespace
        /// passes.
        /// </summary>
        public static void EmptyCheck(this string str)
        {
            str.NullCheck();
            if (str.IsEmpty())
                throw new Exception($"String 'str' must not be an empty string.");
        }

        /// <summary>
        /// A null string does not equal string.Empty, so for null IsEmpty returns false and
        /// IsNotEmpty returns true; this is why IsNotNullAndNotEmpty tests for null first.
        /// </summary>
        public static bool IsEmpty(this string str)
        {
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

    static class BoolExtensions
    {
        public static bool IsTrue(this bool b)
        {
            return b;
        }

        public static bool IsFalse(this bool b)
        {
            return !(BoolExtensions.IsTrue(b));
        }
    }

    static class ListExtensions
    {
        /// <summary>
        /// Null throws ArgumentNullException and an empty list throws ArgumentException.
        /// </summary>
        public static void EmptyCheck<T>(this List<T> list)
        {
            list.NullCheck();
            if(list.IsEmpty())
                throw new ArgumentException($"List 'list'must not be empty.");
        }

        /// <summary>
        /// Reads Count directly, so a null list throws NullReferenceException here;
        /// IsNotNullAndNotEmpty avoids this by short-circuiting on the null test.
        /// </summary>
        public static bool IsEmpty<T>(this List<T> list)
        {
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
