// Stand-in for NI TestStand's PropertyObject (Interop.API): values stored and looked up by their
// lookup strings.
using System;
using System.Collections.Generic;

namespace NationalInstruments.TestStand.Interop.API
{
    public class PropertyObject
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public string GetValString(string lookupString, int options)
        {
            object value;
            if (!values.TryGetValue(lookupString, out value))
            {
                throw new ArgumentException("Unknown variable or property name '" + lookupString + "'.");
            }
            return Convert.ToString(value);
        }
    }
}
