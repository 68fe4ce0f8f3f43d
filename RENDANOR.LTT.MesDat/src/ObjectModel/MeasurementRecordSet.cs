using System;
using System.Collections.Generic;

namespace RENDANOR.LTT.MesDat.ObjectModel
{
    /// <summary>
    /// One recorded measurement with the station's conditions at that time. A limit that does
    /// not apply is NaN.
    /// </summary>
    public class MeasurementRecordSet
    {
        public DateTime TimeStamp { get; set; }
        public uint Station { get; set; }
        public uint Cycles { get; set; }
        public uint Runtime { get; set; }
        public uint ElectricRuntime { get; set; }
        public string OpMode { get; set; }
        public double Voltage { get; set; }
        public double Temperature { get; set; }
        public double Humidity { get; set; }
        public uint MeasID { get; set; }
        public string MeasName { get; set; }
        public double MeasVal { get; set; }
        public double LimitMin { get; set; }
        public double LimitMax { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// True when the measurement passed its limits.
        /// </summary>
        public bool Status { get; set; }
        /// <summary>
        /// Extra attributes (the sequence's "dynCol_" variables) by name.
        /// </summary>
        public Dictionary<string, string> DynMeasurementAttributeValues { get; set; } = new Dictionary<string, string>();
    }
}
