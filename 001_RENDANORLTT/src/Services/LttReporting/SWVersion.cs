/*
 * Represents a named software version as an SWVersion element with Name and Value attributes. The
 * service adds one entry carrying the application version.
 */
using System.Xml.Serialization;

namespace RENDANOR.LTT.Services.LttReporting
{
    public class SwVersion
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("Value")]
        public string Value { get; set; }
        public SwVersion() { }
        public SwVersion(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
