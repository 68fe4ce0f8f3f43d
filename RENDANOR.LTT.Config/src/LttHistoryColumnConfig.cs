using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace RENDANOR.LTT.Config
{
    /// <summary>
    /// Columns a history (.his) file can have. Step columns show the station runtime value named
    /// like the column, so a file may have several of them.
    /// </summary>
    public enum HistoryColumnID
    {
        undefined,
        Date,
        Time,
        Station,
        SerialNo,
        DutType,
        Category,
        MeasId,
        Info,
        ActualValue,
        Unit,
        Min,
        Max,
        Confail,
        Cycle,
        SwTime,
        StTime,
        SeqTime,
        Voltage,
        Temp,
        Humidity,
        Status,
        OpMode,
        Preload,
        Step,
        CableId,
        TempChamber,
        VibrationAxis,
        Comment
    }

    public enum HistoryColumnAlignment
    {
        center,
        left,
        right
    }

    /// <summary>
    /// Kinds of history rows. The names are what the test sequences send after the '@' of a log
    /// message, e.g. "Heater on@INFO".
    /// </summary>
    public enum HistoryInfoCategory
    {
        Unused,
        INFO,
        TST_BEGIN,
        TST_END,
        OPERATOR,
        MEASUREMENT,
        MeasureError,
        ERROR,
        ALARM,
        COMMENT,
        CONFIG,
        FOLDER_MOUNT,
        HIDDEN,
        DEBUG,
        SESSION_START,
        TESTPLAN,
        System,
        StationStatus,
        OperationModeChanged
    }

    public class HistoryColumnDefinition
    {
        [XmlAttribute]
        public HistoryColumnID ID { get; set; }
        [XmlAttribute]
        public string ColumnName { get; set; }
        [XmlAttribute]
        public HistoryColumnAlignment Alignment { get; set; }
        /// <summary>
        /// .NET format string of the values, e.g. "HH:mm:ss"; none when empty.
        /// </summary>
        [XmlAttribute]
        public string Format { get; set; }
        /// <summary>
        /// .NET type name of the values, e.g. "System.DateTime"; strings when empty.
        /// </summary>
        [XmlAttribute("Type")]
        public string TypeName { get; set; }
        /// <summary>
        /// Whether the station panel shows the runtime value of a Step column.
        /// </summary>
        [XmlAttribute]
        public bool ShowInStationPanel { get; set; }

        [XmlIgnore]
        public Type Type
        {
            get { return string.IsNullOrEmpty(TypeName) ? typeof(string) : System.Type.GetType(TypeName, true); }
            set { TypeName = value?.FullName; }
        }
    }

    public class HistoryCategoryDefinition
    {
        [XmlAttribute]
        public HistoryInfoCategory ID { get; set; }
        /// <summary>
        /// Text written into the category column for rows of this kind.
        /// </summary>
        [XmlAttribute]
        public string Value { get; set; }
    }

    /// <summary>
    /// Layout of the history files (Paths.HistoryConfigFile): separator, size limit, columns in
    /// file order and the category texts.
    /// </summary>
    public class LttHistoryColumnConfig
    {
        /// <summary>
        /// Columns sent to the measurement data recording, in this order.
        /// </summary>
        public static readonly HistoryColumnID[] ColumnsForMdf =
        {
            HistoryColumnID.Time, HistoryColumnID.Station, HistoryColumnID.SerialNo, HistoryColumnID.DutType,
            HistoryColumnID.Category, HistoryColumnID.MeasId, HistoryColumnID.Info, HistoryColumnID.ActualValue,
            HistoryColumnID.Unit, HistoryColumnID.Min, HistoryColumnID.Max, HistoryColumnID.Cycle,
            HistoryColumnID.OpMode, HistoryColumnID.Comment
        };

        public string Separator { get; set; } = ";";
        /// <summary>
        /// Size in bytes at which a new history file is started.
        /// </summary>
        public int FileSizeLimit { get; set; } = 1024 * 1024;
        [XmlArrayItem("Column")]
        public List<HistoryColumnDefinition> ColumnDefinitions { get; set; } = new List<HistoryColumnDefinition>();
        [XmlArrayItem("Category")]
        public List<HistoryCategoryDefinition> CategoryDefinitions { get; set; } = new List<HistoryCategoryDefinition>();

        public static IEnumerable<string> GetAvailableColumnIds()
        {
            return Enum.GetNames(typeof(HistoryColumnID));
        }

        /// <summary>
        /// Position of the first column with the id, -1 when there is none.
        /// </summary>
        public int GetIndex(HistoryColumnID id)
        {
            return ColumnDefinitions.FindIndex(x => x.ID == id);
        }

        /// <summary>
        /// Name of the first column with the id, null when there is none.
        /// </summary>
        public string GetName(HistoryColumnID id)
        {
            return ColumnDefinitions.FirstOrDefault(x => x.ID == id)?.ColumnName;
        }

        /// <summary>
        /// Configured text of a category; the category's own name when none is configured.
        /// </summary>
        public string GetCategoryName(HistoryInfoCategory category)
        {
            return CategoryDefinitions.FirstOrDefault(x => x.ID == category)?.Value ?? category.ToString();
        }

        /// <summary>
        /// Replaces the layout with the standard one: every column but undefined and Step, each
        /// category under its own name.
        /// </summary>
        public void CreateDefaultConfiguration()
        {
            Separator = ";";
            FileSizeLimit = 1024 * 1024;
            ColumnDefinitions = new List<HistoryColumnDefinition>();
            foreach (HistoryColumnID id in Enum.GetValues(typeof(HistoryColumnID)))
            {
                if (id == HistoryColumnID.undefined || id == HistoryColumnID.Step)
                    continue;
                var column = new HistoryColumnDefinition { ID = id, ColumnName = id.ToString(), Alignment = HistoryColumnAlignment.left };
                if (id == HistoryColumnID.Date || id == HistoryColumnID.Time)
                {
                    column.Type = typeof(DateTime);
                    column.Format = id == HistoryColumnID.Date ? "dd.MM.yyyy" : "HH:mm:ss.fff";
                }
                ColumnDefinitions.Add(column);
            }
            CategoryDefinitions = Enum.GetValues(typeof(HistoryInfoCategory)).Cast<HistoryInfoCategory>()
                .Where(x => x != HistoryInfoCategory.Unused)
                .Select(x => new HistoryCategoryDefinition { ID = x, Value = x.ToString() }).ToList();
        }
    }
}
