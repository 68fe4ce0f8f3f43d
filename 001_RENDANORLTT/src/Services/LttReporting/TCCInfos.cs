/*
 * Wraps the TCC entries, and each list item is written as a repeated TCC element inside TCCInfo.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RENDANOR.LTT.Services.LttReporting
{
    public class TccInfos
    {
        [XmlElement("TCC")]
        public List<TccInfo> TccInfo { get; set; }
        public TccInfos()
        {
            TccInfo = new List<TccInfo>();
        }
    }
}
