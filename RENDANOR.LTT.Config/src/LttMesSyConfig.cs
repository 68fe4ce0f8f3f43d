using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace RENDANOR.LTT.Config
{
    public interface IMesSyConfig
    {
        /// <summary>
        /// Names of the measurement system items of a type, e.g. "ANALOG", in file order without
        /// repeats.
        /// </summary>
        string[] GetItemNames(string type);
    }

    public class LttMesSyStation
    {
        [XmlAttribute]
        public int Index { get; set; }
        [XmlAttribute]
        public string Name { get; set; }
    }

    public class LttMesSyItem
    {
        [XmlAttribute]
        public string Type { get; set; }
        [XmlAttribute]
        public string Name { get; set; }
    }

    /// <summary>
    /// Measurement system (MesSy) configuration (Paths.MesSyConfigFile): its stations and the
    /// signals (items) it measures.
    /// </summary>
    public class LttMesSyConfig : IMesSyConfig
    {
        /// <summary>
        /// Stations of the measurement system; no station list when the file has none.
        /// </summary>
        [XmlArrayItem("Station")]
        public List<LttMesSyStation> Stations { get; set; }
        [XmlArrayItem("Item")]
        public List<LttMesSyItem> Items { get; set; } = new List<LttMesSyItem>();

        public string[] GetItemNames(string type)
        {
            return Items.Where(x => x.Type == type).Select(x => x.Name).Distinct().ToArray();
        }
    }
}
