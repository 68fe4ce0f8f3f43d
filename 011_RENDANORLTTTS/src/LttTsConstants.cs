/*
 * Holds the string constants used by the LTT TestStand integration: step type names and dotted
 * property lookup paths, most of them under an "LTT." prefix and some under "MesSy.". They are
 * compile-time constants, so any assembly that references them takes in their values when it is
 * built and needs a rebuild after a value changes.
 */
namespace RENDANOR.LTT.TS
{
    public static class LttTsConstants
    {
        public const string PROP_STYPE_NUMLIM = "NumericLimitTest"; //name of limit type used in UserProperties.tsc file

        public const string PROP_STYPE_PASSFAIL = "PassFailTest";

        public const string PROP_STYPE_STRING = "StringValueTest";

        /// <summary>
        /// This name and the NoLog variant below both contain "LttLimitTest", so
        /// ResultProcessor.EvaluateLttStepStatus evaluates steps of either type. All five limit
        /// type names here contain "Test", which is the check ResultProcessor.IsValidResult makes.
        /// </summary>
        public const string PROP_STYPE_LTT = "DynamicLttLimitTest";

        public const string PROP_STYPE_LTTNoLog = "DynamicLttLimitTestNoLog";

        //constants to be used within all bst files
        public const string PROP_STYPE_MESSY1_COMM = "MesSyI_CAN_Communication"; //mesSy comm

        /// <summary>
        /// ResultProcessor.IsValidResult compares step type names with StartsWith against literals
        /// equal to these two values, so a type name that begins with either one passes that check
        /// even if it has a suffix.
        /// </summary>
        public const string PROP_STYPE_MESSY2_COMM = "MesSyII_DUT_Communication"; //mesSy comm

        public const string PROP_SG_MESSY_ENABLED = "LTT.MESSY.ENABLED"; //bool value if mesSy should be enabled or not depending on station runmode

        public const string PROP_TG_TCC_VALUE = "LTT.TCCValue"; //mesSy

        public const string PROP_TG_STATION_STATES = "LTT.StationStates"; //global station run states

        public const string PROP_TG_NUM_STATIONS = "LTT.NumStations";

        public const string PROP_FG_COMMERR = "MesSy.CommErrorCode";

        public const string PROP_FG_COMMSTR = "MesSy.LastCommString";

        public const string PROP_STATION_INDEX = "LTT.Station.Index";

        public const string PROP_STATION_RUNTIME = "LTT.Station.Runtime";

        public const string PROP_STATION_ELECTRIC_RUNTIME = "LTT.Station.ElectricRuntime";

        public const string PROP_STATION_TESTORDER = "LTT.Station.TestOrder";

        public const string PROP_STATION_QUALNAME = "LTT.Station.QualName";

        public const string PROP_STATION_DUTNAME = "LTT.Station.DutName";

        public const string PROP_STATION_VOLTAGE = "LTT.Station.Voltage";

        public const string PROP_STATION_VOLTAGE_OVERRIDE = "LTT.Station.VoltageOverride";

        public const string PROP_STATION_TEMPERATURE = "LTT.Station.Temperature";

        public const string PROP_STATION_HUMIDITY = "LTT.Station.Humidity";

        public const string PROP_STATION_OM = "LTT.Station.OpMode";

        public const string PROP_STATION_CYCLES = "LTT.Station.Cycles";

        public const string PROP_STATION_REC_ACTIVE = "LTT.Station.RecordingActive";

        public const string PROP_STATION_TCC_CHANGE = "LTT.Station.TccChange";

        public const string PROP_STATION_STOP = "LTT.Station.Stop";

        public const string PROP_STATION_PROC_ALL = "LTT.Station.ProcessAllResults";

        public const string PROP_DYN_VALUE_PREFIX = "dynCol_";

        public const string PROP_STATION_ISERROR = "LTT.Station.IsError";

        public const string PROP_STATION_ERRORMSG = "LTT.Station.ErrorMsg";
    }
}
