namespace JetBrains.Annotations
{
    /// <summary>
    /// Values 0 to 3 are explicit, so keep them as they are.
    /// </summary>
    internal enum AssertionConditionType
    {
        IS_TRUE = 0, // May be used with bool type arguments 

        IS_FALSE = 1, // May be used with bool type arguments 

        IS_NULL = 2, // May be used with any type arguments 

        IS_NOT_NULL = 3 // May be used with any type arguments 
    }
}
