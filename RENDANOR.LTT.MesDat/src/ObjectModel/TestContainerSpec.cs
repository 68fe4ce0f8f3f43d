using System.Collections.Generic;

namespace RENDANOR.LTT.MesDat.ObjectModel
{
    /// <summary>
    /// Names the records of one DUT in one test order, as recorded on one station.
    /// </summary>
    public class TestContainerSpec
    {
        public string StationID { get; set; }
        public string ProjectID { get; set; }
        public string TestOrderID { get; set; }
        public string DutType { get; set; }
        public string DutName { get; set; }

        /// <summary>
        /// The measurements recorded into MDF files, one channel group each.
        /// </summary>
        public List<Measurement> Measurements { get; set; } = new List<Measurement>();

        public override string ToString()
        {
            return $"{StationID}: {ProjectID}/{TestOrderID}/{DutType}/{DutName}";
        }
    }
}
