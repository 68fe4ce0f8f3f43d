// Stand-in for NI TestStand's PropertyObject and PropertyObjectType (Interop.API): a tree of named
// properties, each a container or a number, string or boolean value, stored and looked up by
// lookup strings such as "Step.Result.Numeric" ("" is the object itself; names ignore case).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace NationalInstruments.TestStand.Interop.API
{
    public class PropertyObject : MarshalByRefObject
    {
        readonly List<PropertyObject> subProperties = new List<PropertyObject>();
        object value;

        internal PropertyObject(string name = "", PropertyValueTypes valueType = PropertyValueTypes.PropValType_Container, object value = null)
        {
            Name = name;
            Type = new PropertyObjectType(valueType);
            this.value = value;
        }

        public string Name { get; private set; }

        public PropertyObjectType Type { get; private set; }

        /// <summary>printf-like format the value is shown with; empty for the engine's default.</summary>
        public string NumericFormat { get; set; } = "";

        public double GetValNumber(string lookupString, int options)
        {
            return (double)Value(lookupString, options, PropertyValueTypes.PropValType_Number, 0.0);
        }

        public string GetValString(string lookupString, int options)
        {
            return (string)Value(lookupString, options, PropertyValueTypes.PropValType_String, "");
        }

        public bool GetValBoolean(string lookupString, int options)
        {
            return (bool)Value(lookupString, options, PropertyValueTypes.PropValType_Boolean, false);
        }

        public void SetValNumber(string lookupString, int options, double newValue)
        {
            Find(lookupString, options, PropertyValueTypes.PropValType_Number, newValue).value = newValue;
        }

        public void SetValString(string lookupString, int options, string newValue)
        {
            Find(lookupString, options, PropertyValueTypes.PropValType_String, newValue).value = newValue;
        }

        public void SetValBoolean(string lookupString, int options, bool newValue)
        {
            Find(lookupString, options, PropertyValueTypes.PropValType_Boolean, newValue).value = newValue;
        }

        public bool Exists(string lookupString, int options)
        {
            return Find(lookupString, 0, PropertyValueTypes.PropValType_Container, null, false) != null;
        }

        public PropertyObject GetPropertyObject(string lookupString, int options)
        {
            return Find(lookupString, options, PropertyValueTypes.PropValType_Container, null);
        }

        /// <summary>Puts the object itself (not a copy) under the lookup string.</summary>
        public void SetPropertyObject(string lookupString, int options, PropertyObject newValue)
        {
            int dot = lookupString.LastIndexOf('.');
            PropertyObject parent = (dot < 0) ? this : Find(lookupString.Substring(0, dot), options, PropertyValueTypes.PropValType_Container, null);
            newValue.Name = lookupString.Substring(dot + 1);
            parent.subProperties.RemoveAll(p => p.Name.Equals(newValue.Name, StringComparison.OrdinalIgnoreCase));
            parent.subProperties.Add(newValue);
        }

        /// <summary>
        /// Evaluates an expression that is a lookup string in this object and returns a new object
        /// holding a copy of the value found.
        /// </summary>
        public PropertyObject EvaluateEx(string exprString, int options)
        {
            return Find(exprString, 0, PropertyValueTypes.PropValType_Container, null).Clone();
        }

        public PropertyObject[] GetSubProperties(string lookupString, int options)
        {
            return Find(lookupString, options, PropertyValueTypes.PropValType_Container, null).subProperties.ToArray();
        }

        PropertyObject Clone()
        {
            var copy = new PropertyObject(Name, Type.ValueType, value) { NumericFormat = NumericFormat };
            copy.subProperties.AddRange(subProperties.Select(p => p.Clone()));
            return copy;
        }

        object Value(string lookupString, int options, PropertyValueTypes valueType, object defaultValue)
        {
            return Find(lookupString, options, valueType, defaultValue).value;
        }

        /// <summary>
        /// The property under the lookup string; with PropOption_InsertIfMissing a missing one is
        /// created (with its missing containers) holding the given value. A value of another type
        /// than the one asked for is a type mismatch.
        /// </summary>
        PropertyObject Find(string lookupString, int options, PropertyValueTypes valueType, object newValue, bool mustExist = true)
        {
            bool insert = (options & (int)PropertyOptions.PropOption_InsertIfMissing) != 0;
            PropertyObject current = this;
            string[] names = (lookupString.Length == 0) ? new string[0] : lookupString.Split('.');
            for (int i = 0; i < names.Length; i++)
            {
                PropertyObject next = current.subProperties.FirstOrDefault(p => p.Name.Equals(names[i], StringComparison.OrdinalIgnoreCase));
                if (next == null)
                {
                    if (!insert)
                    {
                        if (!mustExist)
                        {
                            return null;
                        }
                        throw new ArgumentException("Unknown variable or property name '" + lookupString + "'.");
                    }
                    bool leaf = (i == names.Length - 1);
                    next = new PropertyObject(names[i], leaf ? valueType : PropertyValueTypes.PropValType_Container, leaf ? newValue : null);
                    current.subProperties.Add(next);
                }
                current = next;
            }
            if (valueType != PropertyValueTypes.PropValType_Container && current.Type.ValueType != valueType)
            {
                throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture,
                    "Type mismatch: '{0}' is {1}, not {2}.", lookupString, current.Type.ValueType, valueType));
            }
            return current;
        }
    }

    public class PropertyObjectType : MarshalByRefObject
    {
        internal PropertyObjectType(PropertyValueTypes valueType)
        {
            ValueType = valueType;
        }

        public PropertyValueTypes ValueType { get; private set; }
    }
}
