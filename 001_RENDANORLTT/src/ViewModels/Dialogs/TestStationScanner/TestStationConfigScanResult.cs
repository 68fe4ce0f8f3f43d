/*
 * Holds one scanned row linking a station, a DUT and a cable device, and derives a numeric station
 * ID from the station name. The device properties never hold null: the constructor creates empty
 * devices, and each setter replaces a null value with a new Device.
 */
namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationScanner
{
    public class TestStationConfigScanResult
    {
        private Device _station;
        private Device _dut;
        private Device _cable;

        /// <summary>
        /// Prefix stripped from the station name to get StationId.
        /// </summary>
        private readonly string _stationPrefix;

        /// <summary>
        /// Example with the prefix Station_: the name Station_12 yields 12 and Station_x yields -1.
        /// A name shorter than the prefix returns -1 before Substring could throw.
        /// </summary>
        public int StationId
        {
            get
            {
                if (_stationPrefix.Length > Station.Name.Length)
                {
                    return -1;
                }

                string extractedId = Station.Name.Substring(_stationPrefix.Length);

                if(int.TryParse(extractedId, out int id))
                {
                    return id;
                }

                return -1;               
            }
        }

        public Device Station
        {
            get
            {
                return _station;
            }
            set
            {
                if (value == null)
                {
                    value = new Device();
                }
                _station = value;
            }
        }

        public Device DUT
        {
            get
            {
                return _dut;
            }
            set
            {
                if (value == null)
                {
                    value = new Device();
                }
                _dut = value;
            }
        }

        public Device Cable
        {
            get
            {
                return _cable;
            }
            set
            {
                if (value == null)
                {
                    value = new Device();
                }
                _cable = value;
            }
        }

        public TestStationConfigScanResult(string stationPrefix)
        {
            _stationPrefix = stationPrefix;
            Station = new Device();
            DUT = new Device();
            Cable = new Device();
        }
    }
}
