/*
 * Wraps a group's test places and writes each list item as a repeated TestPlace element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RENDANOR.LTT.Services.LttReporting
{
    public class TestPlaces
    {
        [XmlElement("TestPlace")]
        public List<TestPlace> TestPlace { get; set; }
        public TestPlaces()
        {
            TestPlace = new List<TestPlace>();
        }
    }
}
