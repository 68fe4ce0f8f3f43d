/*
 * Lists the report's groups. XmlElement on the list writes each group as a repeated Group element
 * with no wrapper element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RENDANOR.LTT.Services.LttReporting
{
    public class GroupInfo
    {
        [XmlElement(ElementName = "Group")]
        public List<Group> Groups { get; set; }
        public GroupInfo()
        {
            Groups = new List<Group>();
        }
    }
}
