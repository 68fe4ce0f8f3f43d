/*
 * Represents one test group in the report as a Group element with Number, TPCount and Temperature
 * attributes and TCCInfo and TestPlaces children.
 */
using System.Xml.Serialization;

namespace RENDANOR.LTT.Services.LttReporting
{
    public class Group
    {
        [XmlAttribute("Number")]
        public int Number { get; set; }

        [XmlAttribute("TPCount")]
        public int TPCount { get; set; }

        [XmlAttribute("Temperature")]
        public string Temperature { get; set; }

        [XmlElement("TCCInfo")]
        public TccInfos TccInfos { get; set; }

        [XmlElement("TestPlaces")]
        public TestPlaces TestPlaces { get; set; }

        /// <summary>
        /// Creates empty child containers so callers can add entries without null checks. The
        /// parameterized constructor chains here through this().
        /// </summary>
        public Group()
        {
            TccInfos = new TccInfos();
            TestPlaces = new TestPlaces();
        }

        public Group(int number, int tpCount, string temperature) : this()
        {
            Number = number;
            TPCount = tpCount;
            Temperature = temperature;
        }
    }
}
