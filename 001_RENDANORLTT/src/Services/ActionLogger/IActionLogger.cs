/*
 * Contract for logging test-station actions: writing the action log at a given time, and
 * error-counter resets.
 */
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.ViewModels.TestStation;
using System;

namespace RENDANOR.LTT.Services.ActionLogger
{
    public interface IActionLogger
    {
        void UpdateActionLog(TestStationViewModel station, DateTime now);

        void ErrorCounterReset(TestStationViewModel station, int type, int errNum = 0);
    }
}
