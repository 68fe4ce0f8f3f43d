using RENDANOR.LTT.Config;
using RENDANOR.LTT.TS;
using System;

namespace RENDANOR.LTT.Services.TestExecution
{
    /// <summary>
    /// Shared payload for the station events, each event filling only the fields it needs.
    /// </summary>
    public class TestExecEventData : EventArgs
    {
        #region Properties

        /// <summary>
        /// Identifies which test socket the event came from.
        /// </summary>
        public int SocketIndex { get; set; }

        /// <summary>
        /// System tick count for the current sequence execution- 3ms update.
        /// </summary>
        public ulong TccValue { get; set; }

        /// <summary>
        /// Appropriate message for listeners
        /// </summary>
        public string StatusMessage { get; set; }

        /// <summary>
        /// Rutnime value for a TestStep- Voltage/Current
        /// </summary>
        public RuntimeValue RuntimeValue { get; set; }

        /// <summary>
        /// Hardware reading, filled for StationHwValue events.
        /// </summary>
        public HwValue HwValue { get; set; }

        /// <summary>
        /// Result of a finished step, filled for StationTestResult events.
        /// </summary>
        public TestResult TestResult { get; set; }

        public TestStep Step { get; set; }

        /// <summary>
        /// Classifies the failure for ExecutionError events.
        /// </summary>
        public TestExecErrorType ErrorType { get; set; }

        /// <summary>
        /// Can be any value that has to be passed as single bool variable
        /// </summary>
        public bool BoolFlag { get; set; }

        public string StringParameter { get; set; }

        public double NumParameter { get; set; }

        public HistoryInfoCategory Category { get; set; }

        #endregion Properties
    }
}
