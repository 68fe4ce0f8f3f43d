using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace RENDANOR.LTT.Config
{
    /// <summary>
    /// Kind of value a limit checks; the names are those the configuration database stores in
    /// Limit.Type, the numbers those of the test steps' LimitData.DataType.
    /// </summary>
    public enum LimitDataType
    {
        NUMERIC = 0,
        STRING = 1,
        BOOL = 2
    }

    /// <summary>
    /// Names a limit of a signal; equal when signal, limit name and ID are equal.
    /// </summary>
    public class LimitData
    {
        public string SignalName { get; set; }
        public string LimitName { get; set; }
        public int ID { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as LimitData;
            return other != null && other.SignalName == SignalName && other.LimitName == LimitName && other.ID == ID;
        }

        public override int GetHashCode()
        {
            return (SignalName ?? "").GetHashCode() ^ (LimitName ?? "").GetHashCode() ^ ID;
        }
    }

    /// <summary>
    /// The limits file of one DUT type (Paths.LimitFilesBasePath + Paths.LimitFilePattern): its
    /// signals, each with its limits.
    /// </summary>
    public class LttLimitConfig
    {
        public class Signal
        {
            [XmlAttribute]
            public string Name { get; set; }
            [XmlAttribute]
            public string Description { get; set; }
            [XmlArrayItem("Limit")]
            public List<Limit> Limits { get; set; } = new List<Limit>();
        }

        /// <summary>
        /// A limit, identified by its error number ID.
        /// </summary>
        public class Limit
        {
            [XmlAttribute]
            public string Name { get; set; }
            [XmlAttribute]
            public int ID { get; set; }
            [XmlAttribute]
            public LimitDataType Type { get; set; }
            [XmlAttribute]
            public double NumVal1 { get; set; }
            [XmlAttribute]
            public double NumVal2 { get; set; }
            [XmlAttribute]
            public string StringVal { get; set; }
            [XmlAttribute]
            public string Unit { get; set; }

            public override string ToString()
            {
                return Type == LimitDataType.NUMERIC
                    ? string.Format(CultureInfo.InvariantCulture, "{0} .. {1} {2}", NumVal1, NumVal2, Unit).TrimEnd()
                    : StringVal ?? "";
            }
        }

        public string DutType { get; set; }
        [XmlArrayItem("Signal")]
        public List<Signal> Signals { get; set; } = new List<Signal>();

        public IEnumerable<string> GetSignalNames()
        {
            return Signals.Select(x => x.Name);
        }

        public void AddSignal(Signal signal)
        {
            Signals.Add(signal);
        }

        public void RemoveSignal(string signalName)
        {
            Signals.RemoveAll(x => x.Name == signalName);
        }

        /// <summary>
        /// Removes the limits with the ID from the named signal.
        /// </summary>
        public void RemoveLimit(LimitData limit)
        {
            foreach (var signal in Signals.Where(x => x.Name == limit.SignalName))
                signal.Limits.RemoveAll(x => x.ID == limit.ID);
        }

        /// <summary>
        /// Limits that differ from an earlier limits file, named "signal @ limit (ID)"; a limit
        /// only one side has shows an empty value on the other.
        /// </summary>
        public List<ConfigChange> Compare(LttLimitConfig last)
        {
            return ConfigChange.Compare(GetItems(), last.GetItems());
        }

        private Dictionary<string, string> GetItems()
        {
            var items = new Dictionary<string, string>();
            foreach (var signal in Signals)
                foreach (var limit in signal.Limits)
                    items[string.Format("{0} @ {1} ({2})", signal.Name, limit.Name, limit.ID)] = limit.ToString();
            return items;
        }
    }
}
