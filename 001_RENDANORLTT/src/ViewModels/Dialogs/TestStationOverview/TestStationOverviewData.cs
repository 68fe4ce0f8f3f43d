/*
 * Builds two row sets for a test station overview grid: header rows, one ExpandoObject per
 * description line with a "Description" value and one "TestStation_i" value per station, and error
 * rows, one per distinct error number and text found across the stations, holding one
 * DutErrorViewModel per station. When asked, it subscribes to each station's OnRefreshDUTErrors
 * and rebuilds the error rows in place; CleanUp detaches those handlers. Switching between
 * temporary and total counters flips a flag on every DutErrorViewModel and removes or restores the
 * last header row, which shows the time of the last temporary error reset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using RENDANOR.Common;
using RENDANOR.LTT.ViewModels.Advanced;
using RENDANOR.LTT.ViewModels.TestStation;
using RENDANOR.LTT.Resources;
using System.ComponentModel;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationOverview
{
    public class TestStationOverviewData
    {
        /// <summary>
        /// With an empty list the header grid gets ten rows holding only descriptions, and the
        /// error grid stays empty.
        /// </summary>
        public TestStationOverviewData(string projectName) : this(new ObservableCollection<TestStationViewModel>(), projectName, false)
        {
        }

        /// <summary>
        /// TestStations must be assigned before the header build, because GetTestStationsHeaderData
        /// reads that property rather than the parameter.
        /// </summary>
        public TestStationOverviewData(IList<TestStationViewModel> testStations, string projectName, bool registerOnRefresh)
        {
            ProjectName = projectName;
            LastTempErrResetBackup = null;
            TestStations = testStations;
            Errors = new DynRecord();
            BuildTestStationsHeaderData();
            BuildErrorOverViewData(testStations);
            if (registerOnRefresh)
            {
                foreach (TestStationViewModel station in TestStations)
                {
                    // Every raised event rebuilds the whole error grid; the stations keep a
                    // reference to this instance until CleanUp removes the handlers.
                    station.OnRefreshDUTErrors += Station_OnRefreshDUTErrors;
                }
            }
        }

        public void CleanUp()
        {
            // Removing a handler that was never added does nothing, so this is harmless after the
            // single-argument constructor.
            foreach (TestStationViewModel station in TestStations)
            {
                station.OnRefreshDUTErrors -= Station_OnRefreshDUTErrors;
            }
        }

        public void RefreshLastTempErrReset()
        { 
            // Only runs while the last-reset row is shown; a hidden row in LastTempErrResetBackup
            // keeps its old values.
            if (TestStationsDataContainsLastTempErrReset)
            {
                for (int ix = 0; ix < TestStations.Count; ix++)
                {
                    // The key "TestStation_{ix}" matches the names used when the header rows were
                    // built, so cell ix belongs to station ix.
                    TestStationsHeaderData[TestStationsHeaderData.Count - 1].SetExpandoValue(String.Format(ErrorObjectExpandoPropertyName, ix), TestStations[ix].LastTempErrResetString);
                }
            }
        }

        public void RefreshTotalRuntime()
        {
            for (int ix = 0; ix < TestStations.Count; ix++)
            {
                // TotalRuntimeIndex resolves to row 8 whether the grid has 10 rows (10 - 2) or 9
                // rows (9 - 1).
                TestStationsHeaderData[TotalRuntimeIndex].SetExpandoValue(String.Format(ErrorObjectExpandoPropertyName, ix), TestStations[ix].CombinedTimeAndCycles);
            }
        }

        public void ResetTempErrors()
        {
            foreach (TestStationViewModel station in TestStations)
            {
                station.ResetTempErrorCounter();
            }
        }

        public void ShowTempErrorCounters()
        {
            foreach (TestStationViewModel station in TestStations)
            {
                // Stations without error data are skipped.
                if (station.DutErrorData != null)
                {
                    foreach (DutErrorViewModel error in station.DutErrorData)
                    {
                        error.ShowTotalErrorCount = false;
                    }
                }
            }
            // The temporary-counter view also shows the last-reset row.
            DisplayLastTempErrReset();
        }

        public void ShowTotalErrorCounters()
        {
            foreach (TestStationViewModel station in TestStations)
            {
                if (station.DutErrorData != null)
                {
                    foreach (DutErrorViewModel error in station.DutErrorData)
                    {
                        error.ShowTotalErrorCount = true;
                    }
                }
            }
            // The total-counter view hides the last-reset row, since it only relates to temporary
            // counts.
            HideLastTempErrReset();
        }
        private void DisplayLastTempErrReset()
        {
            // Only restores when the grid has 9 rows; the row is appended at the end because that
            // is where it was removed.
            if (!TestStationsDataContainsLastTempErrReset)
            {
                TestStationsHeaderData.Add(LastTempErrResetBackup);
                LastTempErrResetBackup = null;
            }
        }
        private void HideLastTempErrReset()
        {
            // Repeated calls remove nothing further, because after the first removal the count is
            // no longer 10.
            if (TestStationsDataContainsLastTempErrReset)
            {
                LastTempErrResetBackup = TestStationsHeaderData[TestStationsHeaderData.Count - 1];
                TestStationsHeaderData.RemoveAt(TestStationsHeaderData.Count - 1);
            }
        }

        /// <summary>
        /// Holds the removed last-reset row while it is hidden, and is null while it is shown.
        /// </summary>
        private ExpandoObject LastTempErrResetBackup { get; set; }

        private void BuildTestStationsHeaderData()
        {
            List<string> description = GetDescriptionContent();
            List<List<object>> tsd = GetTestStationsHeaderData();
            TestStationsHeaderData = new DynRecord();
            // Each station list must have one entry per description line, because
            // tsd[columnIx][rowIx] is read for every row.
            for (int rowIx = 0; rowIx < description.Count; rowIx++)
            {
                ExpandoObject rowValues = new ExpandoObject();
                rowValues.SetExpandoValue("Description", description[rowIx]);
                for (int columnIx = 0; columnIx < tsd.Count; columnIx++)
                {
                    rowValues.SetExpandoValue("TestStation_" + columnIx.ToString(), tsd[columnIx][rowIx]);
                }
                TestStationsHeaderData.Add(rowValues);
            }
        }

        private void BuildErrorOverViewData(IList<TestStationViewModel> testStations)
        {
            // The same DynRecord instance is cleared and refilled, so anything bound to Errors
            // sees the new rows.
            Errors.Clear();
            int totalErrorCount = 0;
            int tempErrorCount = 0;
            if (TestStationsAreValid(testStations))
            {
                foreach (Tuple<int, string> uniqueStationError in GetCombinedErrorNumbersForTestStations(testStations))
                {
                    // Column numbers follow the station's position in the list, not its
                    // TestStationIndex.
                    int stationIndexCounter = 0;
                    ExpandoObject error = new ExpandoObject();
                    error.SetExpandoValue(ErrorNumberExpandoPropertyName, uniqueStationError.Item1);
                    error.SetExpandoValue(ErrorNameExpandoPropertyName, uniqueStationError.Item2);
                    foreach (TestStationViewModel station in testStations)
                    {
                        DutErrorViewModel dutError = null;
                        // A station lacking this error gets a new DutErrorViewModel carrying the
                        // error number, so every row has a value in every station column.
                        station.DutErrorDataLookup.TryGetValue(uniqueStationError.Item1, out dutError);
                        if (dutError == null)
                        {
                            dutError = new DutErrorViewModel(station.TestStationIndex);
                            dutError.ErrorNumber = uniqueStationError.Item1;
                        }
                        // These sums only feed the debug log below.
                        totalErrorCount += dutError.ErrorTotalCount;
                        tempErrorCount += dutError.ErrorTempCount;
                        error.SetExpandoValue(String.Format(ErrorObjectExpandoPropertyName, stationIndexCounter++), dutError);
                    }
                    Errors.Add(error);
                }
            }
            // Also logged with zero counts when there are no stations.
            Bootstrap.AppLog.Debug(string.Format("ErrorOverview: overview data was newly generated -> {0} total errors | {1} temp errors ", totalErrorCount, tempErrorCount));
        }

        private void Station_OnRefreshDUTErrors(object sender, EventArgs e)
        {
            BuildErrorOverViewData(TestStations);
        }

        /// <summary>
        /// Union removes duplicates by Tuple value equality, so stations A {(1,"X"),(2,"Y")} and B
        /// {(2,"Y"),(3,"Z")} give (1,"X"), (2,"Y"), (3,"Z"); one number with two different texts
        /// gives two rows. The query is deferred and reads DutErrorData when it is enumerated.
        /// </summary>
        private IEnumerable<Tuple<int, string>> GetCombinedErrorNumbersForTestStations(IList<TestStationViewModel> testStations)
        {
            IEnumerable<Tuple<int, string>> stationErrors = new List<Tuple<int, string>>();
            for (int stationIx = 0; stationIx < testStations.Count; stationIx++)
            {
                if (testStations[stationIx].DutErrorData != null)
                {
                    if (stationErrors.Count() == 0)
                    {
                        stationErrors = testStations[stationIx].DutErrorData.Select(x => new Tuple<int, string>(x.ErrorNumber, x.ErrorText));
                    }
                    else
                    {
                        stationErrors = stationErrors.Union(testStations[stationIx].DutErrorData.Select(x => new Tuple<int, string>(x.ErrorNumber, x.ErrorText)));
                    }
                }
            }
            return stationErrors;
        }

        private List<string> GetDescriptionContent()
        {
            // Ten entries whose order must match the values added per station in
            // GetTestStationsHeaderData.
            List<string> descriptionContent = new List<string>()
            {
                ProjectName,
                Resources.Resources.TXT_TEST_STATION,
                Resources.Resources.TXT_PROJECT_ID,
                Resources.Resources.TXT_TESTORDER_ID,
                Resources.Resources.TXT_CABLE_ID,
                Resources.Resources.TXT_VIBRATION_AXIS,
                Resources.Resources.TXT_DUT_TYPE,
                Resources.Resources.TXT_DUT_NAME,
                Resources.Resources.TXT_RUNTIME_CYCLE_COUNTER,
                Resources.Resources.TXT_TEMP_ERR_COUNT_LAST_RESET
            };

            return descriptionContent;
        }

        private List<List<object>> GetTestStationsHeaderData()
        {
            List<List<object>> testStationData = new List<List<object>>();
            foreach (TestStationViewModel station in TestStations)
            {
                List<object> encodedStation = new List<object>();
                // Blank cell under the project-name row.
                encodedStation.Add(String.Empty);
                encodedStation.Add(station.TestStationDisplayIndex);
                encodedStation.Add(station.ProjectId);
                encodedStation.Add(station.TestOrderId);
                encodedStation.Add(station.CableId);
                encodedStation.Add(station.VibrationAxis);
                encodedStation.Add(station.DutType.Name);
                encodedStation.Add(station.DUT.Name);
                encodedStation.Add(station.CombinedTimeAndCycles);
                // Must stay last, because hiding and showing the last-reset row treats the final
                // header row as this one.
                encodedStation.Add(station.LastTempErrResetString);
                testStationData.Add(encodedStation);
            }
            return testStationData;
        }

        private bool TestStationsAreValid(IList<TestStationViewModel> testStations)
        {
            // A null or empty list yields no error rows.
            if (testStations == null || testStations.Count == 0)
            {
                return false;
            }
            return true;
        }

        #region Properties

        public IList<ExpandoObject> TestStationsHeaderData { get; private set; }
        public DynRecord Errors { get; private set; }
        public string ProjectName { get; private set; }
        public IList<TestStationViewModel> TestStations { get; private set; }

        private bool TestStationsDataContainsLastTempErrReset
        {
            get
            {
                // 10 is the number of description lines, so a count of 10 means the last-reset row
                // is present.
                return TestStationsHeaderData.Count == 10;
            }
        }

        private int TotalRuntimeIndex
        {
            get
            {
                if (TestStationsDataContainsLastTempErrReset)
                {
                    // With 10 rows the runtime row sits just before the last-reset row.
                    return TestStationsHeaderData.Count - 2;
                }
                return TestStationsHeaderData.Count - 1;
            }
        }

        #endregion

        #region Constants

        /// <summary>
        /// Keys for the error number and error text cells of each error row.
        /// </summary>
        public const string ErrorNumberExpandoPropertyName = "Error No.";
        public const string ErrorNameExpandoPropertyName = "Error Text";
        /// <summary>
        /// Formatted with a station position, for example "TestStation_0", and shared as the column
        /// key by the header rows and the error rows.
        /// </summary>
        public const string ErrorObjectExpandoPropertyName = "TestStation_{0}";

        #endregion
    }
}
