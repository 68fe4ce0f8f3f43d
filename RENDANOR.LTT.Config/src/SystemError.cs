using System.Collections.Generic;

namespace RENDANOR.LTT.Config
{
    /// <summary>
    /// Error numbers below 50 that the LTT raises itself; each has a signal "SYS-&lt;number&gt;" and a
    /// limit in the configuration database.
    /// </summary>
    public enum LttSystemError
    {
        TestStandardFailure = 0,
        VoltageOutOfRange = 5,
        CurrentOutOfRange = 6,
        TemperatureOutOfRange = 9,
        PowerFail = 13,
        LimittestGenericError = 16,
        TemperatureChamberGenericError = 18,
        TestPlanFailure = 21
    }

    /// <summary>
    /// Texts of the system errors. English texts until the GUI sets its localized ones.
    /// </summary>
    public static class SystemError
    {
        private static readonly Dictionary<int, string> defaultTexts = new Dictionary<int, string>
        {
            { (int)LttSystemError.TestStandardFailure, "System error" },
            { (int)LttSystemError.VoltageOutOfRange, "Power supply voltage out of range" },
            { (int)LttSystemError.CurrentOutOfRange, "Power supply current out of range" },
            { (int)LttSystemError.TemperatureOutOfRange, "Temperature out of range" },
            { (int)LttSystemError.PowerFail, "Power fail" },
            { (int)LttSystemError.LimittestGenericError, "Power supply error" },
            { (int)LttSystemError.TemperatureChamberGenericError, "Temperature chamber error" },
            { (int)LttSystemError.TestPlanFailure, "Testplan error" },
        };

        private static Dictionary<int, string> texts = new Dictionary<int, string>(defaultTexts);

        /// <summary>
        /// Replaces the texts of the given numbers; numbers not given keep their text.
        /// </summary>
        public static void SetLocalizedErrorTexts(Dictionary<int, string> localizedTexts)
        {
            var newTexts = new Dictionary<int, string>(defaultTexts);
            foreach (var entry in localizedTexts)
                newTexts[entry.Key] = entry.Value;
            texts = newTexts;
        }

        /// <summary>
        /// Text of a system error; an unknown number gives "SYS-&lt;number&gt;".
        /// </summary>
        public static string GetSystemErrorText(int errorNumber)
        {
            string text;
            return texts.TryGetValue(errorNumber, out text) ? text : "SYS-" + errorNumber;
        }
    }
}
