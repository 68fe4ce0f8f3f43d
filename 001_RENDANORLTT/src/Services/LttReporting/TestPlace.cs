/*
 * Holds one test station's status inside a group. Every scalar is written as an XML attribute, and
 * error details are written as child ErrorInfo elements. The service fills it from a station view
 * model and turns runtime, voltage and status into preformatted strings.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RENDANOR.LTT.Services.LttReporting
{
    public class TestPlace
    {
        [XmlAttribute("Number")]
        public int Number { get; set; }

        [XmlAttribute("RLPN")]
        public string RLPN { get; set; }

        [XmlAttribute("RTON")]
        public string RTON { get; set; }

        [XmlAttribute("SampleType")]
        public string SampleType { get; set; }

        [XmlAttribute("SampleNumber")]
        public string SampleNumber { get; set; }

        [XmlAttribute("Cable")]
        public string Cable { get; set; }

        [XmlAttribute("VibAxis")]
        public string VibAxis { get; set; }

        [XmlAttribute("TRT")]
        public string TRT { get; set; }

        /// <summary>
        /// Because CC is an int, it is always written, even as 0, whereas null string properties
        /// are left out of the output.
        /// </summary>
        [XmlAttribute("CC")]
        public int CC { get; set; }

        [XmlAttribute("TS")]
        public string TS { get; set; }

        [XmlAttribute("InvNumTempChamber")]
        public string InvNumTempChamber { get; set; }

        [XmlAttribute("OperationMode")]
        public string OperationMode { get; set; }

        [XmlAttribute("SupplyVoltage")]
        public string SupplyVoltage { get; set; }

        [XmlAttribute("StatusInfo")]
        public string StatusInfo { get; set; }

        [XmlElement("ErrorInfo")]
        public List<TestPlaceErrorInfo> ErrorInfo { get; set; }
        /// <summary>
        /// The list starts empty, and the service adds exactly one entry per test place.
        /// </summary>
        public TestPlace()
        {
            ErrorInfo = new List<TestPlaceErrorInfo>();
        }

    }
}
