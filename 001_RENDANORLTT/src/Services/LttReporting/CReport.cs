/*
 * Root object of the serialized report. The constructor creates the LTTReporting child so that
 * callers can fill it directly.
 */
using System.Xml.Serialization;

namespace RENDANOR.LTT.Services.LttReporting
{
    public class CReport
    {
        [XmlElement("LTTReporting")]
        public LttReporting LttReporting { get; set; }
        public CReport()
        {
            LttReporting = new LttReporting();
        }
    }
}
