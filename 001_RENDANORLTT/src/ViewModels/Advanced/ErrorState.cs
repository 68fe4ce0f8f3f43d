/*
 * Error states with explicit values from 0 to 4, running from no failure to off.
 */
using RENDANOR.LTT.Config;
using RENDANOR.LTT.ViewModels.Base;

namespace RENDANOR.LTT.ViewModels.Advanced
{
    public enum ErrorState
    {
        NOFAILURE = 0,
        FAILURE_CURRENT = 1,
        FAILURE_PREV = 2,
        FAILURE_ACK = 3,
        OFF = 4,
    }
}
