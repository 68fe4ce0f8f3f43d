/*
 * Forms the body of the report. Order fixes its child elements to DateTime, then LTTInfo, then
 * GroupInfo.
 */
using System;
using System.Xml.Serialization;

namespace RENDANOR.LTT.Services.LttReporting
{
    public class LttReporting
    {
        [XmlElement("DateTime", Order = 1)]
        public string DateTime { get; set; }
        [XmlElement("LTTInfo", Order = 2)]
        public LttInfo LttInfo { get; set; }
        [XmlElement("GroupInfo", Order = 3)]
        public GroupInfo GroupInfo { get; set; }

        /// <summary>
        /// The quoted colons stay literal whatever the culture's time separator is, which gives
        /// day.month.year followed by 24-hour time.
        /// </summary>
        public void SetDateTime(DateTime date)
        {
            DateTime = date.ToString("dd.MM.yyyy HH':'mm':'ss");
        }

        public LttReporting()
        {
            GroupInfo = new GroupInfo();
            LttInfo = new LttInfo();
        }
    }
}
