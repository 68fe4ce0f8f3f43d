/*
 * Names the action a test-station selection dialog performs: resetting counters, deleting or
 * archiving history, or adding log entries.
 */
using RENDANOR.LTT.ViewModels.Base;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    public enum TestStationSelectViewModelType
    {
        RESET_ERROR_COUNTERS,
        RESET_TEMP_ERROR_COUNTERS,
        RESET_CYCLES_TIME_ERRORS,
        RESET_ALL,
        DEL_HISTORY,
        ARCH_HISTORY,
        ADD_HIST_LOG_ENTRY,
    }
}
