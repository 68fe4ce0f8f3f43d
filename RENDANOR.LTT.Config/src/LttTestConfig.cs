using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace RENDANOR.LTT.Config
{
    /// <summary>
    /// The test configuration the GUI exports for the test sequences (Paths.TestConfigFile):
    /// stations, DUT types, groups, power supply and temperature sensor mappings, operation modes.
    /// </summary>
    public class LttTestConfig
    {
        /// <summary>
        /// Sequences whose name starts with one of these (ignoring case) are operation modes.
        /// </summary>
        public static readonly string[] OPMODE_PREFIX_LIST = { "OPMODE" };

        public LttTestStationsConfig TestStationConfig { get; set; } = new LttTestStationsConfig();
        /// <summary>
        /// DUT type names, comma separated.
        /// </summary>
        public string DutTypes { get; set; } = "";
        /// <summary>
        /// Test group names, comma separated.
        /// </summary>
        public string TestGroups { get; set; } = "";
        public List<LttPsMapping> PsMappings { get; set; } = new List<LttPsMapping>();
        public List<LttTsMapping> TsMappings { get; set; } = new List<LttTsMapping>();
        public LttOpModeConfig OpModeConfig { get; set; } = new LttOpModeConfig();

        /// <summary>
        /// Operation mode sequence name without its prefix, e.g. "OPMODE Heat" gives "Heat"; a
        /// name without a prefix is returned as it is, null as "".
        /// </summary>
        public static string GetOpModeName(string opMode)
        {
            if (string.IsNullOrEmpty(opMode))
                return "";
            foreach (string prefix in OPMODE_PREFIX_LIST)
            {
                if (opMode.StartsWith(prefix, System.StringComparison.InvariantCultureIgnoreCase))
                    return opMode.Substring(prefix.Length).Trim();
            }
            return opMode;
        }

        /// <summary>
        /// What differs from an earlier test configuration, item by item (stations, lists,
        /// mappings, operation modes).
        /// </summary>
        public List<ConfigChange> Compare(LttTestConfig last)
        {
            return ConfigChange.Compare(GetItems(), last.GetItems());
        }

        private Dictionary<string, string> GetItems()
        {
            var items = new Dictionary<string, string>();
            items["DutTypes"] = DutTypes;
            items["TestGroups"] = TestGroups;
            foreach (var s in TestStationConfig.TestStations)
                items["Station " + s.DisplayIndex] = string.Join("; ", s.ProjectID, s.TestOrderId, s.DutName, s.DutType, s.Group, s.CableId, s.TempChamberId, s.VibrationAxis);
            foreach (var m in PsMappings)
                items["PS " + m.Group] = string.Join(",", m.Mappings.Select(x => x.Name));
            foreach (var m in TsMappings)
                items["TS " + m.Group] = string.Join(",", m.Mappings.Select(x => x.Name));
            foreach (var op in OpModeConfig.OperationModes)
            {
                foreach (var m in op.Mappings)
                    items[op.Name + " " + m.Group] = "TCC " + m.TccValue;
                foreach (var g in op.TestGroups)
                    foreach (var p in g.Parameters)
                        items[op.Name + " " + g.Name + " " + p.Name] = p.Value;
            }
            return items;
        }
    }

    public class LttTestStationsConfig
    {
        [XmlArrayItem("TestStation")]
        public List<LttTestStationConfig> TestStations { get; set; } = new List<LttTestStationConfig>();
    }

    /// <summary>
    /// The test order running on one station, by display index.
    /// </summary>
    public class LttTestStationConfig
    {
        [XmlAttribute]
        public int DisplayIndex { get; set; }
        public string ProjectID { get; set; }
        public string TestOrderId { get; set; }
        public string DutName { get; set; }
        public string DutType { get; set; }
        public string Group { get; set; }
        public string CableId { get; set; }
        public string TempChamberId { get; set; }
        public string VibrationAxis { get; set; }
    }

    /// <summary>
    /// A module of a group: its name (e.g. "PS3") and its zero-based index.
    /// </summary>
    public class LttMappingItem
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public int Index { get; set; }
    }

    public class LttPsMapping
    {
        [XmlAttribute]
        public string Group { get; set; }
        [XmlArrayItem("Item")]
        public List<LttMappingItem> Mappings { get; set; } = new List<LttMappingItem>();
    }

    public class LttTsMapping
    {
        [XmlAttribute]
        public string Group { get; set; }
        [XmlArrayItem("Item")]
        public List<LttMappingItem> Mappings { get; set; } = new List<LttMappingItem>();
    }

    public class LttOpModeConfig
    {
        [XmlArrayItem("OperationMode")]
        public List<LttOpMode> OperationModes { get; set; } = new List<LttOpMode>();
    }

    /// <summary>
    /// An operation mode: the TCC value that selects it per group, and its parameters per group.
    /// </summary>
    public class LttOpMode
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlArrayItem("Mapping")]
        public List<LttOpModeMapping> Mappings { get; set; } = new List<LttOpModeMapping>();
        [XmlArrayItem("TestGroup")]
        public List<LttOpModeTestGroup> TestGroups { get; set; } = new List<LttOpModeTestGroup>();
    }

    public class LttOpModeMapping
    {
        [XmlAttribute]
        public string Group { get; set; }
        [XmlAttribute]
        public long TccValue { get; set; }
    }

    public class LttOpModeTestGroup
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public int TccMask { get; set; }
        [XmlArrayItem("Parameter")]
        public List<LttOpModeParameter> Parameters { get; set; } = new List<LttOpModeParameter>();
    }

    public class LttOpModeParameter
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string Value { get; set; }
    }
}
