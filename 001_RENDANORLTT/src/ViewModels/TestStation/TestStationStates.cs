/*
 * Defines test-station lifecycle states, including pending start, stop, termination and abort
 * requests, plus an error-status scale and system error codes with explicit values.
 */
using RENDANOR.LTT.ViewModels;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.Main;
using RENDANOR.LTT.ViewModels.TestGroup;
using RENDANOR.LTT.ViewModels.TestStation;
using System.Windows.Threading;

namespace RENDANOR.LTT.ViewModels.TestStation
{
    public enum TestStationState
    {
        NONE,
        STOPPED,
        START_REQUESTED,
        RUNNING,
        STOP_REQUESTED,
        TERMINATION_REQUESTED,
        ABORT_REQUESTED,
        ERROR,
    }

    public enum ErrorStatusState
    {
        NOFAILURE = 0,
        FAILURE_CURRENT = 1,
        FAILURE_PREV = 2,
        FAILURE_ACK = 3,
        OFF = 4,
    }

    /// <summary>
    /// The codes are not contiguous (0, 5, 6, 9, 13, 16, 18, 21), so casting any other integer
    /// gives a value that has no name.
    /// </summary>
    public enum SystemErrors
    {
        HW_SYS = 0,
        HW_PS_VOLTAGE = 5,
        HW_PS_CURRENT = 6,
        HW_TS_LIMIT = 9,
        HW_POW_FAIL = 13,
        HW_PS_ERR = 16,
        HW_TS_ERR = 18,
        HW_Testplan_ERR = 21,
    }
}
