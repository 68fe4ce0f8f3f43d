/*
 * Declares report creation from the full collections of test groups and test stations.
 */
using RENDANOR.LTT.ViewModels.Main;

namespace RENDANOR.LTT.Services.LttReporting
{
    public interface ILttReportingService
    {
        void CreateReport(TestGroupCollection TestGroups, TestStationCollection TestStations);
    }
}
