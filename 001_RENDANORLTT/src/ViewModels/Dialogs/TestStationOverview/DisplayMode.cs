/*
 * Chooses the station overview's data source, actual or loaded; ACTUAL_OVERVIEW_DATA is zero and
 * therefore the default.
 */
using RENDANOR.LTT.ViewModels;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.Main;
using RENDANOR.LTT.ViewModels.TestGroup;
using RENDANOR.LTT.ViewModels.TestStation;
using System.Windows.Threading;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationOverview
{
    public enum DisplayMode
    {
        ACTUAL_OVERVIEW_DATA,
        LOADED_OVERVIEW_DATA
    }
}
