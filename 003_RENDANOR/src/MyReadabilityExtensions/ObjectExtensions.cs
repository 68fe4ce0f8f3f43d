/*
 * Adds null tests that work on any reference. Being extension methods, they can be called on a
 * null receiver.
 */
using System;

namespace MyReadabilityExtensions
{
    static class ObjectExtensions
    {
        public static void NullCheck(this object obj)
        {
            if (obj == null) {
                // No parameter name is given to the exception.
                throw new ArgumentNullException();
            }
        }

        public static bool IsNull(this object obj)
        {
            return (obj == null);
        }

        public static bool IsNotNull(this object obj)
        {
            return !obj.IsNull();
        }
    }
}
