/*
 * Selects which error counters an operation targets: the total counter, the temporary counter, or
 * both.
 */
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Services.ActionLogger;
using RENDANOR.LTT.Services.AuthService;
using RENDANOR.LTT.Services.DialogService;
using RENDANOR.LTT.Services.ErrorService;
using RENDANOR.LTT.Services.HistoryData;
using RENDANOR.LTT.Services.TestExecution;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.Main;
using RENDANOR.LTT.ViewModels.TestGroup;
using RENDANOR.LTT.ViewModels.TestStation;

namespace RENDANOR.LTT.ViewModels.Advanced
{
    public enum ErrorCounterType
    {
        /// <summary>
        /// BOTH is zero, the enum's default value, so an uninitialised field of this type selects
        /// both counters.
        /// </summary>
        BOTH = 0,
        TOTAL = 1,
        TEMP = 2,
    }
}
