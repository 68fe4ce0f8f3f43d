/*
 * Holds the report's base entries and software-version entries as flat lists. Each item becomes
 * its own LTTBase or SWVersion element, and both lists start empty.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RENDANOR.LTT.Services.LttReporting
{
    public class LttInfo
    {
        [XmlElement("LTTBase")]
        public List<LttBase> LttBase { get; set; }
        [XmlElement("SWVersion")]
        public List<SwVersion> SwVersion { get; set; }
        public LttInfo()
        {
            LttBase = new List<LttBase>();
            SwVersion = new List<SwVersion>();
        }
    }
}
