/*
 * Holds the error details of a test place. Number is a string, so the parameterless constructor
 * leaves it null and no Number attribute is written.
 */
using System.Xml.Serialization;

namespace RENDANOR.LTT.Services.LttReporting
{
    public class TestPlaceErrorInfo
    {

        [XmlAttribute("Number")]
        public string Number { get; set; }
        [XmlAttribute("ErrorText")]
        public string ErrText { get; set; }
        public TestPlaceErrorInfo() { }
        public TestPlaceErrorInfo(int number, string errText)
        {
            Number = number.ToString();
            ErrText = errText;
        }
    }
}
