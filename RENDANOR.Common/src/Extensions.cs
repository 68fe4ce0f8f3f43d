using System.Collections.Generic;
using System.Dynamic;

namespace RENDANOR.Common
{
    /// <summary>
    /// Access to the members of an ExpandoObject by name, for names that are not valid C#
    /// identifiers ("Meas ID", "Error No.").
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// The value of the named member, or null when the object has no such member.
        /// </summary>
        public static object GetExpandoValue(this ExpandoObject expando, string name)
        {
            ((IDictionary<string, object>)expando).TryGetValue(name, out object value);
            return value;
        }

        /// <summary>
        /// Sets the named member, adding it when missing.
        /// </summary>
        public static void SetExpandoValue(this ExpandoObject expando, string name, object value)
        {
            ((IDictionary<string, object>)expando)[name] = value;
        }
    }
}
