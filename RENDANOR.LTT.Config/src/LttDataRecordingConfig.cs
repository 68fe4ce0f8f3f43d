using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace RENDANOR.LTT.Config
{
    /// <summary>
    /// Measurement data recording (Paths.DataRecordingConfigFile): where results go, when they are
    /// recorded and which measurements.
    /// </summary>
    public class LttDataRecordingConfig
    {
        [Flags]
        public enum RecordingOutputTypeEnum
        {
            None = 0,
            Database = 1,
            Csv = 2,
            Mdf4 = 4
        }

        public enum RecordingSchemaEnum
        {
            RecordAll,
            RecordByTime,
            RecordByCycle,
            RecordByTcc
        }

        /// <summary>
        /// A measurement to record; without DutType it is recorded for every DUT type.
        /// </summary>
        public class RecordedMeasurement
        {
            [XmlAttribute]
            public int ID { get; set; }
            [XmlAttribute]
            public string Name { get; set; }
            [XmlAttribute]
            public string DutType { get; set; }
        }

        public RecordingOutputTypeEnum RecordingOutputType { get; set; } = RecordingOutputTypeEnum.None;
        public RecordingSchemaEnum RecordingSchema { get; set; } = RecordingSchemaEnum.RecordAll;
        /// <summary>
        /// Recording interval of RecordByTime.
        /// </summary>
        public int RecordInvervall { get; set; }
        /// <summary>
        /// RecordByCycle records every this many cycles.
        /// </summary>
        public int RecordCycles { get; set; } = 1;
        /// <summary>
        /// RecordByTcc records while the station's TCC value equals this one.
        /// </summary>
        public int RecordTCC { get; set; }
        public bool OncePerCycle { get; set; }
        public bool AlwaysRecordLimitFails { get; set; }
        public bool MdfAutoMergeDaily { get; set; }
        public string DecimalSeparator { get; set; } = ".";
        public string MillisecondsSeparator { get; set; } = ".";
        /// <summary>
        /// Error numbers chosen for recording.
        /// </summary>
        [XmlArrayItem("ID")]
        public HashSet<int> Limits { get; set; } = new HashSet<int>();
        /// <summary>
        /// Set once a choice of Limits has been applied; an empty Limits is then kept as chosen.
        /// </summary>
        public bool LimitsChosen { get; set; }
        [XmlArrayItem("Measurement")]
        public List<RecordedMeasurement> Measurements { get; set; } = new List<RecordedMeasurement>();

        /// <summary>
        /// The schema's own setting: cycles for RecordByCycle, TCC value for RecordByTcc, interval
        /// for RecordByTime, 0 for RecordAll.
        /// </summary>
        [XmlIgnore]
        public int Parameter
        {
            get
            {
                switch (RecordingSchema)
                {
                    case RecordingSchemaEnum.RecordByCycle: return RecordCycles;
                    case RecordingSchemaEnum.RecordByTcc: return RecordTCC;
                    case RecordingSchemaEnum.RecordByTime: return RecordInvervall;
                    default: return 0;
                }
            }
        }

        public bool HasOutputTypeSet(RecordingOutputTypeEnum outputType)
        {
            return outputType != RecordingOutputTypeEnum.None && (RecordingOutputType & outputType) == outputType;
        }

        public bool ContainsMeasurement(int errorNumber)
        {
            return Measurements.Any(x => x.ID == errorNumber);
        }
    }
}
