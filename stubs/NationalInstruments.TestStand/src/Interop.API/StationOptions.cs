// Stand-in for NI TestStand's StationOptions (Interop.API): the station's run-time settings, held in
// memory for the process as the installed TestStand holds them for the machine.
namespace NationalInstruments.TestStand.Interop.API
{
    public class StationOptions
    {
        internal StationOptions()
        {
        }

        public string StationID { get; set; } = "";
        public RTEOptions RTEOption { get; set; }
        public bool BreakOnSequenceFailure { get; set; }
        public bool BreakOnStepFailure { get; set; }
        public bool BreakpointsEnabled { get; set; }
        public bool TracingEnabled { get; set; }
        public bool DisableResults { get; set; }
        public int UIMessageMinDelay { get; set; }
        public int UIMessageDelay { get; set; }

        // The stand-in runs no breakpoints, traces or time limits; these settings change nothing it does.

        public void SetTimeLimitEnabled(TimeLimitTypes type, TimeLimitOperations operation, bool enabled)
        {
        }

        public void SetTimeLimit(TimeLimitTypes type, TimeLimitOperations operation, double seconds)
        {
        }

        public void SetTimeLimitAction(TimeLimitTypes type, TimeLimitOperations operation, TimeLimitActions action)
        {
        }
    }
}
