// Stand-in for NI TestStand's PropertyObject and PropertyObjectType (Interop.API): a tree of named
// properties, each a container, an array or a number, string, boolean or enumeration value, stored
// and looked up by lookup strings such as "Step.Result.Numeric" ("" is the object itself; names
// ignore case). The elements of an array, and the sub-properties of a container in their order, are
// reached by offset. One lock guards every tree, as the engine guards property access across threads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace NationalInstruments.TestStand.Interop.API
{
    public class PropertyObject : MarshalByRefObject
    {
        static readonly object sync = new object();
        readonly List<PropertyObject> subProperties = new List<PropertyObject>();
        object value;
        // the value type of the elements when this is an array
        PropertyValueTypes? elementType;

        internal PropertyObject(string name = "", PropertyValueTypes valueType = PropertyValueTypes.PropValType_Container, object value = null)
        {
            Name = name;
            Type = new PropertyObjectType(valueType);
            this.value = value;
        }

        public string Name { get; private set; }

        public PropertyObjectType Type { get; private set; }

        public string Comment { get; set; } = "";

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

        /// <summary>The value whatever its type; null for a container.</summary>
        public object GetValVariant(string lookupString, int options)
        {
            return Find(lookupString, options, PropertyValueTypes.PropValType_Container, null).value;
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
            lock (sync)
            {
                int dot = lookupString.LastIndexOf('.');
                PropertyObject parent = (dot < 0) ? this : Find(lookupString.Substring(0, dot), options | (int)PropertyOptions.PropOption_InsertIfMissing, PropertyValueTypes.PropValType_Container, null);
                newValue.Name = lookupString.Substring(dot + 1);
                parent.subProperties.RemoveAll(p => p.Name.Equals(newValue.Name, StringComparison.OrdinalIgnoreCase));
                parent.subProperties.Add(newValue);
            }
        }

        /// <summary>
        /// Creates a property (see New) with its missing containers. An existing one is replaced, or
        /// kept with PropOption_DoNothingIfExists.
        /// </summary>
        public void NewSubProperty(string lookupString, PropertyValueTypes valueType, bool asArray, string typeNameParam, int options)
        {
            lock (sync)
            {
                if ((options & (int)PropertyOptions.PropOption_DoNothingIfExists) != 0 && Exists(lookupString, 0))
                {
                    return;
                }
                SetPropertyObject(lookupString, (int)PropertyOptions.PropOption_InsertIfMissing, New(valueType, asArray));
            }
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
            lock (sync) { return Find(lookupString, options, PropertyValueTypes.PropValType_Container, null).subProperties.ToArray(); }
        }

        public int GetNumSubProperties(string lookupString)
        {
            lock (sync) { return Find(lookupString, 0, PropertyValueTypes.PropValType_Container, null).subProperties.Count; }
        }

        public PropertyObject GetNthSubProperty(string lookupString, int index, int options)
        {
            lock (sync) { return Find(lookupString, options, PropertyValueTypes.PropValType_Container, null).subProperties[index]; }
        }

        /// <summary>The stand-in keeps no separate type definitions: a property is its own.</summary>
        public PropertyObject GetTypeDefinition(string lookupString, int options)
        {
            return Find(lookupString, options, PropertyValueTypes.PropValType_Container, null);
        }

        /// <summary>The number of elements of an array, or of sub-properties of a container.</summary>
        public int GetNumElements()
        {
            lock (sync) { return subProperties.Count; }
        }

        /// <summary>Grows the array with default elements named "[i]", or cuts it.</summary>
        public void SetNumElements(int numElements, int options)
        {
            lock (sync)
            {
                if (subProperties.Count > numElements)
                {
                    subProperties.RemoveRange(numElements, subProperties.Count - numElements);
                }
                while (subProperties.Count < numElements)
                {
                    var element = New(elementType ?? PropertyValueTypes.PropValType_Container);
                    element.Name = "[" + subProperties.Count + "]";
                    subProperties.Add(element);
                }
            }
        }

        public PropertyObject GetPropertyObjectByOffset(int arrayOffset, int options)
        {
            return Element(arrayOffset, PropertyValueTypes.PropValType_Container);
        }

        public double GetValNumberByOffset(int arrayOffset, int options)
        {
            return (double)Element(arrayOffset, PropertyValueTypes.PropValType_Number).value;
        }

        public string GetValStringByOffset(int arrayOffset, int options)
        {
            return (string)Element(arrayOffset, PropertyValueTypes.PropValType_String).value;
        }

        public void SetValNumberByOffset(int arrayOffset, int options, double newValue)
        {
            Element(arrayOffset, PropertyValueTypes.PropValType_Number).value = newValue;
        }

        internal PropertyObject Clone()
        {
            lock (sync)
            {
                var copy = new PropertyObject(Name, Type.ValueType, value) { NumericFormat = NumericFormat, Comment = Comment, elementType = elementType };
                copy.subProperties.AddRange(subProperties.Select(p => p.Clone()));
                return copy;
            }
        }

        /// <summary>
        /// A property of the type with its default value, or an empty array of such elements (a named
        /// type is an empty container: the stand-in reads no type definitions).
        /// </summary>
        internal static PropertyObject New(PropertyValueTypes valueType, bool asArray = false)
        {
            if (asArray)
            {
                return new PropertyObject() { elementType = valueType };
            }
            switch (valueType)
            {
                case PropertyValueTypes.PropValType_Number: return new PropertyObject("", valueType, 0.0);
                case PropertyValueTypes.PropValType_String:
                case PropertyValueTypes.PropValType_Enum: return new PropertyObject("", valueType, "");
                case PropertyValueTypes.PropValType_Boolean: return new PropertyObject("", valueType, false);
                default: return new PropertyObject();
            }
        }

        object Value(string lookupString, int options, PropertyValueTypes valueType, object defaultValue)
        {
            return Find(lookupString, options, valueType, defaultValue).value;
        }

        PropertyObject Element(int arrayOffset, PropertyValueTypes valueType)
        {
            lock (sync)
            {
                return Checked(subProperties[arrayOffset], "[" + arrayOffset + "]", valueType);
            }
        }

        /// <summary>
        /// The property under the lookup string; with PropOption_InsertIfMissing a missing one is
        /// created (with its missing containers) holding the given value. A value of another type
        /// than the one asked for is a type mismatch (an enumeration is read and written as a string).
        /// </summary>
        PropertyObject Find(string lookupString, int options, PropertyValueTypes valueType, object newValue, bool mustExist = true)
        {
            lock (sync)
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
                return Checked(current, lookupString, valueType);
            }
        }

        static PropertyObject Checked(PropertyObject property, string lookupString, PropertyValueTypes valueType)
        {
            PropertyValueTypes actual = property.Type.ValueType;
            if (valueType != PropertyValueTypes.PropValType_Container && actual != valueType
                && !(valueType == PropertyValueTypes.PropValType_String && actual == PropertyValueTypes.PropValType_Enum))
            {
                throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture,
                    "Type mismatch: '{0}' is {1}, not {2}.", lookupString, actual, valueType));
            }
            return property;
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
