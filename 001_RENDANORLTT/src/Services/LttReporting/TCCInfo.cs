/*
 * Represents one TCC entry with Number and Value attributes. The service numbers these entries
 * from 1 and sets Value to "Open" or "Closed".
 */
using System.Xml.Serialization;

namespace RENDANOR.LTT.Services.LttReporting
{
    public class TccInfo
    {
        [XmlAttribute("Number")]
        public int Number { get; set; }

        [XmlAttribute("Value")]
        public string Value { get; set; }
        public TccInfo() { }
        public TccInfo(int number, string value)
        {
            Number = number;
            Value = value;
        }
    }
}
