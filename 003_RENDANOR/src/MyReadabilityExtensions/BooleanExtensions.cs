/*
 * Adds IsTrue and IsFalse, which return the value and its negation.
 */
namespace MyReadabilityExtensions
{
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
}
