/*
 * Builds a status report from the live test groups and stations and saves it as XML. CreateReport
 * records the current time and adds one base entry and one software-version entry. It then walks
 * the groups in order, attaching each group's TCC bits and matching stations, and passes the
 * finished CReport to GlobalConfig.Save with the configured status file path.
 */
using RENDANOR.LTT.Config;
using RENDANOR.LTT.ViewModels.Main;
using RENDANOR.LTT.ViewModels.TestGroup;
using RENDANOR.LTT.ViewModels.TestStation;
using System.Collections.Generic;
using System.Linq;

namespace RENDANOR.LTT.Services.LttReporting
{
    public class LttReportingService : ILttReportingService
    {
        public void CreateReport(TestGroupCollection TestGroups, TestStationCollection TestStations)
        {
            var cReport = new CReport();
            cReport.LttReporting.SetDateTime(System.DateTime.Now);
            cReport.LttReporting.LttInfo.LttBase.Add(GetLttBase(TestGroups));
            cReport.LttReporting.LttInfo.SwVersion.Add(GetSwVersion());
            GenerateTestGroupsData(TestGroups, TestStations, cReport);
            GlobalConfig.Save<CReport>(GlobalConfig.MainConfig.Paths.LttReportingStatusFile, cReport, true);
        }

        private static LttBase GetLttBase(TestGroupCollection TestGroups)
        {
            return new LttBase("RENDANOR", GlobalConfig.MainConfig.LttSettings.LttNumber, GlobalConfig.MainConfig.LttSettings.ProjectName, TestGroups.Count);
        }

        private static SwVersion GetSwVersion()
        {
            return new SwVersion("LTT_SW", GlobalConfig.AppVersion.ToString());
        }

        private static void GenerateTestGroupsData(TestGroupCollection testGroups, TestStationCollection testStations, CReport cReport)
        {
            for (int i = 0; i < testGroups.Count; i++)
            {
                // The group is added to the report before it is filled, which works because the
                // list holds the same object that the later calls change.
                var newGroup = CreateNewGroup(testGroups, i);
                cReport.LttReporting.GroupInfo.Groups.Add(newGroup);
                GenerateTccInfos(testGroups[i], newGroup);
                GenerateTestPlaces(testGroups[i], newGroup, testStations);
            }
        }

        private static Group CreateNewGroup(TestGroupCollection testGroups, int i)
        {
            // Group numbers are 1-based positions, so the third group gets Number 3. TPCount is
            // the group's configured station count, not the number of stations matched later.
            return new Group(i + 1, testGroups[i].NumberTestStations, GetTemperatureValue(testGroups[i]));
        }

        private static string GetTemperatureValue(TestGroupViewModel testGroup)
        {
            // Only the first temperature value is reported, and a group without values gets an
            // empty Temperature. N1 rounds to one decimal, and commas become dots, so 21.26 gives
            // "21.3°C" even in a comma-decimal culture.
            if (testGroup.TempValues.Count > 0)
            {
                return string.Format("{0:N1}°C", testGroup.TempValues[0].Value).Replace(',', '.');
            }
            return string.Empty;
        }

        private static void GenerateTccInfos(TestGroupViewModel testGroup, Group group)
        {
            for (int i = 0; i < testGroup.TccBits.Count; i++)
            {
                int number = i + 1;
                // A set bit is written as "Open" and a cleared bit as "Closed". Numbers count from
                // 1 in bit order.
                string value = testGroup.TccBits[i].Value ? "Open" : "Closed";
                var tccInfo = new TccInfo(number, value);
                group.TccInfos.TccInfo.Add(tccInfo);
            }
        }

        private static void GenerateTestPlaces(TestGroupViewModel testGroup, Group group, TestStationCollection testStations)
        {
            var stationsPerGroup = GetCurrentStationsForGroup(testGroup, testStations);
            foreach (var station in stationsPerGroup)
            {
                var testPlace = new TestPlace();
                // The place number is the station's own index, not its position in the filtered
                // list.
                testPlace.Number = station.TestStationIndex;
                testPlace.RLPN = station.ProjectId;
                testPlace.RTON = station.TestOrderId;
                testPlace.SampleType = station.DutType.Name;
                testPlace.SampleNumber = station.DUT.Name;
                testPlace.Cable = station.ActiveTestOrder.CableId;
                testPlace.VibAxis = station.VibrationAxis;
                // One decimal place and a dot separator are used here, so 90 minutes gives "1.5h".
                // The voltage follows the same pattern, so 13.62 gives "13.6V".
                testPlace.TRT = string.Format("{0:F1}h", station.TotalRuntime.TotalHours).Replace(',', '.');
                testPlace.CC = System.Convert.ToInt32(station.Cycles);
                testPlace.TS = station.StationStatus;
                testPlace.InvNumTempChamber = station.ActiveTestOrder.TempChamberId;
                testPlace.OperationMode = station.OperationMode;
                testPlace.SupplyVoltage = string.Format("{0:N1}V", station.Voltage).Replace(',', '.');
                testPlace.StatusInfo = GetStatusInfo(station);
                // Every test place gets exactly one ErrorInfo element, and that element has
                // attributes only when StatusInfo is "Error".
                testPlace.ErrorInfo.Add(GetErrorInfo(station, testPlace.StatusInfo));
                group.TestPlaces.TestPlace.Add(testPlace);
            }
        }

        private static string GetStatusInfo(TestStationViewModel station)
        {
            // Idle or starting states read "Off", running or pending stop, termination or abort
            // read "On", and ERROR reads "Error". Any other state yields an empty string rather
            // than null, so GetErrorInfo can safely call Equals on it.
            if (station.TestStationState.Equals(TestStationState.NONE) || station.TestStationState.Equals(TestStationState.STOPPED) || station.TestStationState.Equals(TestStationState.START_REQUESTED))
            {
                return "Off";
            }
            if (station.TestStationState.Equals(TestStationState.RUNNING) || station.TestStationState.Equals(TestStationState.STOP_REQUESTED) || station.TestStationState.Equals(TestStationState.TERMINATION_REQUESTED) || station.TestStationState.Equals(TestStationState.ABORT_REQUESTED))
            {
                return "On";
            }
            if (station.TestStationState.Equals(TestStationState.ERROR))
            {
                return "Error";
            }
            return string.Empty;
        }

        private static List<TestStationViewModel> GetCurrentStationsForGroup(TestGroupViewModel testGroup, TestStationCollection testStations)
        {
            // Keeps the stations whose group id equals this group's GroupId, in collection order.
            // A group without matches gets an empty TestPlaces element.
            return testStations.Where(x => x.TestGroup.TestGroupId.Equals(testGroup.GroupId)).ToList();
        }

        private static TestPlaceErrorInfo GetErrorInfo(TestStationViewModel station, string statusInfo)
        {
            if (!statusInfo.Equals("Error"))
            {
                // Both string properties stay null here, so the element is written without
                // attributes.
                return new TestPlaceErrorInfo();
            }
            return new TestPlaceErrorInfo(station.CurrentErrorCode, station.CurrentErrMsg);
        }
    }
}
