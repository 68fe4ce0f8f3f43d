/*
 * Identifies the test system, and every value is written as an XML attribute. The XML serializer
 * uses the parameterless constructor, and the reporting service uses the other one, setting
 * GroupCount to the number of test groups.
 */
using System.Xml.Serialization;

namespace RENDANOR.LTT.Services.LttReporting
{
    public class LttBase
    {
        [XmlAttribute("LTTManu")]
        public string LttManu { get; set; }

        [XmlAttribute("LTTNumber")]
        public int LttNumber { get; set; }

        [XmlAttribute("LTTName")]
        public string LttName { get; set; }

        [XmlAttribute("GroupCount")]
        public int GroupCount { get; set; }
        public LttBase() { }
        public LttBase(string lttManu, int lttNumber, string lttName, int groupCount)
        {
            LttManu = lttManu;
            LttNumber = lttNumber;
            LttName = lttName;
            GroupCount = groupCount;
        }
    }
}
