/*
 * Writes and reads a semicolon-separated overview of test stations and their per-error counts.
 * Export builds the text in two passes and writes it to disk: eleven header rows that each have a
 * label, an empty second column and one column per station, then one row for each error that has
 * at least one nonzero count. Import reverses this. It splits the file into a grid, rebuilds
 * TestStations from the header rows, then attaches error collections and lookups to each rebuilt
 * station, so CreateTestStations must run before CreateDutErrors. GetSavePaths turns station
 * fields into distinct target paths through the configured path patterns.
 */
using RENDANOR.Common;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Config.VariableResolver;
using RENDANOR.LTT.ViewModels.Advanced;
using RENDANOR.LTT.ViewModels.TestStation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using RENDANOR.LTT.ViewModels.Main;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationOverview
{
    public class TestStationOverviewFileManager
    {
        /// <summary>
        /// Parsing splits on this character alone, while export writes DelimiterWithSpace; if the
        /// first row lacks it, the file is read as tab-separated instead.
        /// </summary>
        private const char Delimiter = ';';
        private readonly string DelimiterWithSpace = "; ";

        /// <summary>
        /// Set only by Import, and only when the file exists.
        /// </summary>
        public string OverViewFilePath { get; private set; }
        public string ProjectName { get; private set; }
        public IList<TestStationViewModel> TestStations { get; private set; }

        /// <summary>
        /// The project name heads the first exported row; Import overwrites it with cell (0,0) of
        /// the file it reads.
        /// </summary>
        public TestStationOverviewFileManager(string ProjectName)
        {
            this.ProjectName = ProjectName;
            this.TestStations = new List<TestStationViewModel>();
        }

        public void Export(IList<TestStationViewModel> TestStations, DynRecord Errors, string filePath)
        {
            // Frame 1 is the immediate caller; it is used only for the debug log line.
            var callingMethod = new StackTrace().GetFrame(1).GetMethod();
            Bootstrap.AppLog.Debug($"ErrorOverview: Export called from '{callingMethod.DeclaringType.Name}.{callingMethod.Name}' -> '{filePath}'");
            string csvResult = BuildCsvString(TestStations, Errors);
            // The full path is resolved first so that a bare file name yields a real directory
            // rather than an empty directory name; existing folders are left as they are.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
            // This StreamWriter constructor overwrites any existing file at the path.
            using (StreamWriter sw = new StreamWriter(filePath))
            {
                sw.Write(csvResult);
                sw.Close();
            }
        }

        public void Import(string FilePath)
        {
            // A missing file leaves OverViewFilePath, ProjectName and TestStations unchanged.
            if (!File.Exists(FilePath))
                return;

            OverViewFilePath = FilePath;

            string content = File.ReadAllText(FilePath);
            TestStationOverviewCsvData csvResult = GetCsvResultData(content);

            ProjectName = csvResult.GetValue(0, 0);

            CreateTestStations(csvResult);
            CreateDutErrors(csvResult);
        }

        public List<string> GetSavePathsForTemporaryOverview(IList<TestStationViewModel> TestStations)
        {
            string pattern = GlobalConfig.MainConfig.Paths.TemporaryErrorOverviewFilePattern;
            return GetSavePaths(TestStations, pattern);
        }

        public List<string> GetSavePathsForGlobalOverview(IList<TestStationViewModel> TestStations)
        {
            string pattern = GlobalConfig.MainConfig.Paths.GlobalErrorOverviewFilePattern;
            return GetSavePaths(TestStations, pattern);
        }

        /// <summary>
        /// Each non-null station resolves both the base path and the file pattern with its project,
        /// test order, DUT type and DUT name. The HashSet collapses stations that resolve to the
        /// same file. For example, two stations with equal values in all four fields produce one
        /// path, not two.
        /// </summary>
        public List<string> GetSavePaths(IList<TestStationViewModel> TestStations, string filePattern)
        {
            HashSet<string> paths = new HashSet<string>();

            foreach(TestStationViewModel station in TestStations)
            {
                if (station != null)
                {
                    VariableResolverData variables = new VariableResolverData
                    {
                        ProjectID = station.ProjectId,
                        TestOrderID = station.TestOrderId,
                        DutType = station.DutType.Name,
                        DutName = station.DUT.Name
                    };

                    VariableResolver vr = new VariableResolver();
                    string basePath = vr.Resolve(GlobalConfig.MainConfig.Paths.ErrorOverviewBasePath, variables);
                    string fileName = vr.Resolve(filePattern, variables);

                    paths.Add(Path.Combine(basePath, fileName));
                }

            }
            return paths.ToList();

        }

        /// <summary>
        /// The station header must come first. Its last row ends without a line break, and each
        /// error row supplies its own leading line break.
        /// </summary>
        private string BuildCsvString(IList<TestStationViewModel> TestStations, IList<ExpandoObject> Errors)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.Clear();

            BuildStationDataCsvString(stringBuilder, TestStations);
            BuildErrorCountersCsvString(stringBuilder, Errors);

            return stringBuilder.ToString();
        }

        private StringBuilder BuildErrorCountersCsvString(StringBuilder stringBuilder, IList<ExpandoObject> Errors)
        {
            foreach (var errorRow in Errors)
            {
                var stringRow = SingleErrorRowToString(errorRow);
                // Rows where every station count is empty are dropped. Each kept row starts on a
                // new line and ends with a trailing delimiter, the same as the header rows.
                if (RowContainsCountersWithValuesGreaterThanZero(stringRow))
                {
                    stringBuilder.AppendLine();

                    foreach (var item in stringRow)
                    {
                        stringBuilder.Append(item + DelimiterWithSpace);
                    }
                }
            }
            return stringBuilder;
        }

        /// <summary>
        /// Expects the members "Error No." and "Error Text" plus TestStation_0 up to
        /// TestStation_N-1, where N is the member count minus two. Example: four members give
        /// stations 0 and 1; with counts 0 and 3 the result is ["12", "Text", "", "3"]. The zero
        /// becomes an empty cell.
        /// </summary>
        private List<string> SingleErrorRowToString(ExpandoObject errorRow)
        {
            var stringRow = new List<string>();
            stringRow.Add(errorRow.GetExpandoValue("Error No.").ToString());
            stringRow.Add(errorRow.GetExpandoValue("Error Text").ToString());
            var numberOfRemainingColumns = errorRow.Count() - 2; // Error No., Error Text
            for (int i = 0; i < numberOfRemainingColumns; i++)
            {

                var dutError = errorRow.GetExpandoValue("TestStation_" + i.ToString()) as DutErrorViewModel;
                stringRow.Add(dutError.ErrorCount > 0 ? dutError.ErrorCount.ToString() : "");
            }
            return stringRow;
        }

        /// <summary>
        /// Every row is a label, an empty second cell, then one cell per station. With two
        /// stations, row 0 is "Project; ; ; ; ", and its station cells stay empty. Import reads
        /// these rows back by index 0–10, so their order must match CreateTestStations.
        /// </summary>
        private StringBuilder BuildStationDataCsvString(StringBuilder stringBuilder, IList<TestStationViewModel> TestStations)
        {
            stringBuilder.Append(ProjectName + DelimiterWithSpace + DelimiterWithSpace);
            foreach (var station in TestStations)
            {
                stringBuilder.Append(DelimiterWithSpace);
            }
            stringBuilder.AppendLine();

            stringBuilder.Append(Resources.Resources.TXT_TEST_STATION + DelimiterWithSpace + DelimiterWithSpace);
            foreach (var station in TestStations)
            {
                stringBuilder.Append(station.TestStationDisplayIndex.ToString() + DelimiterWithSpace);
            }
            stringBuilder.AppendLine();

            stringBuilder.Append(Resources.Resources.TXT_PROJECT_ID + DelimiterWithSpace + DelimiterWithSpace);
            foreach (var station in TestStations)
            {
                stringBuilder.Append(station.ProjectId + DelimiterWithSpace);
            }
            stringBuilder.AppendLine();

            stringBuilder.Append(Resources.Resources.TXT_TESTORDER_ID + DelimiterWithSpace + DelimiterWithSpace);
            foreach (var station in TestStations)
            {
                stringBuilder.Append(station.TestOrderId + DelimiterWithSpace);
            }
            stringBuilder.AppendLine();

            stringBuilder.Append(Resources.Resources.TXT_CABLE_ID + DelimiterWithSpace + DelimiterWithSpace);
            foreach (var station in TestStations)
            {
                stringBuilder.Append(station.CableId + DelimiterWithSpace);
            }
            stringBuilder.AppendLine();

            stringBuilder.Append(Resources.Resources.TXT_VIBRATION_AXIS + DelimiterWithSpace + DelimiterWithSpace);
            foreach (var station in TestStations)
            {
                stringBuilder.Append(station.VibrationAxis + DelimiterWithSpace);
            }
            stringBuilder.AppendLine();

            stringBuilder.Append(Resources.Resources.TXT_DUT_TYPE + DelimiterWithSpace + DelimiterWithSpace);
            foreach (var station in TestStations)
            {
                stringBuilder.Append(station.DutType.Name + DelimiterWithSpace);
            }
            stringBuilder.AppendLine();

            stringBuilder.Append(Resources.Resources.TXT_DUT_NAME + DelimiterWithSpace + DelimiterWithSpace);
            foreach (var station in TestStations)
            {
                stringBuilder.Append(station.DUT.Name + DelimiterWithSpace);
            }
            stringBuilder.AppendLine();

            stringBuilder.Append(Resources.Resources.TXT_RUNTIME_CYCLE_COUNTER + DelimiterWithSpace + DelimiterWithSpace);
            foreach (var station in TestStations)
            {
                stringBuilder.Append(station.CombinedTimeAndCycles + DelimiterWithSpace);
            }
            stringBuilder.AppendLine();

            stringBuilder.Append(Resources.Resources.TXT_TEMP_ERR_COUNT_LAST_RESET + DelimiterWithSpace + DelimiterWithSpace);
            foreach (var station in TestStations)
            {
                // Line breaks are flattened to spaces so the value stays inside its row; otherwise
                // Import would split it into extra rows.
                stringBuilder.Append(station.LastTempErrResetString.Replace('\n', ' ') + DelimiterWithSpace);
            }
            stringBuilder.AppendLine();

            // Last header row, row index 10. It has no line break here, and GetErrorsForStation
            // starts reading errors at row 11.
            stringBuilder.Append(Resources.Resources.TXT_ERROR_NUMBER + DelimiterWithSpace + Resources.Resources.TXT_ERROR_TEXT + DelimiterWithSpace);
            foreach (var station in TestStations)
            {
                stringBuilder.Append(DelimiterWithSpace);
            }
            return stringBuilder;
        }

        private bool RowContainsCountersWithValuesGreaterThanZero(List<string> row)
        {
            // Zero counts were written as empty strings, so any non-empty station cell means a
            // count above zero.
            for (int i = 2; i < row.Count; i++) // first two are ErrorNo. and Text
            {
                if (!string.IsNullOrEmpty(row[i]))
                    return true;
            }
            return false;
        }

        private TestStationOverviewCsvData GetCsvResultData(string content)
        {
            // Folding \n into \r lets both CRLF and LF files split the same way.
            // RemoveEmptyEntries also drops blank lines, so CRLF does not create empty rows.
            content = content.Replace('\n', '\r');
            string[] rows = content.Split(new char[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);
            char delimiter = Delimiter;
            if (!rows[0].Contains(delimiter)) //try other delimiters
            {
                delimiter = '\t';
            }
            int numOfRows = rows.Length;
            // Row 1 is used because every station cell in it is filled. The trailing delimiter
            // yields one extra empty piece, hence the -1. Example with two stations: "Station; ;
            // 1; 2; " splits into 5 pieces, giving 4 columns.
            int numOfColumns = rows[1].Split(delimiter).Length - 1;

            TestStationOverviewCsvData csvResult = new TestStationOverviewCsvData(numOfRows, numOfColumns);

            for (int i = 0; i < csvResult.NumOfRows; i++)
            {
                string[] columns = rows[i].Split(delimiter);
                for (int j = 0; j < csvResult.NumOfColumns; j++)
                {
                    // Every row must split into at least NumOfColumns pieces; a shorter row throws
                    // IndexOutOfRangeException.
                    csvResult.SetValue(i, j, columns[j]);
                }
            }
            return csvResult;
        }

        /// <summary>
        /// Relies on TestStations having been rebuilt by CreateTestStations in the same column
        /// order.
        /// </summary>
        private void CreateDutErrors(TestStationOverviewCsvData csvResult)
        {
            for (int i = 0; i < csvResult.NumOfStations; i++)
            {
                var dutErrors = GetErrorsForStation(csvResult, i);
                var dutErrorDataLookUp = GetDutErrorDataLookUp(dutErrors);
                TestStations[i].DutErrorData = dutErrors;
                TestStations[i].DutErrorDataLookup = dutErrorDataLookUp;
            }
        }

        /// <summary>
        /// Station i is read from column i + 2. TestStationIndex is renumbered from 1 in file
        /// order, while the display index is taken from row 1.
        /// </summary>
        private void CreateTestStations(TestStationOverviewCsvData csvResult)
        {
            TestStations.Clear();

            for (int i = 0; i < csvResult.NumOfStations; i++)
            {
                var station = new TestStationViewModel();
                station.TestStationIndex = i + 1;
                station.TestStationDisplayIndex = Convert.ToInt32(csvResult.GetValue(1, i + 2));
                station.ProjectId = csvResult.GetValue(2, i + 2);
                station.TestOrderId = csvResult.GetValue(3, i + 2);
                station.CableId = csvResult.GetValue(4, i + 2);
                station.VibrationAxis = csvResult.GetValue(5, i + 2);
                station.DutType.Name = csvResult.GetValue(6, i + 2);
                station.DUT.Name = csvResult.GetValue(7, i + 2);
                // The file stores runtime and cycles only as combined text in row 8, so the
                // numeric cycle count starts at 0.
                station.Cycles = 0;
                station.CombinedTimeAndCycles = csvResult.GetValue(8, i + 2);
                string lastTempErrReset = csvResult.GetValue(9, i + 2);
                station.LastTempErrReset = Utils.ParseDateAndTime(lastTempErrReset);
                station.ActiveTestOrder.LeaveConfigMode();

                TestStations.Add(station);
            }

        }

        /// <summary>
        /// Keyed by error number; Dictionary.Add throws ArgumentException if two rows share a
        /// number.
        /// </summary>
        private Dictionary<int, DutErrorViewModel> GetDutErrorDataLookUp(ObservableCollection<DutErrorViewModel> errors)
        {
            var errorDataLookUp = new Dictionary<int, DutErrorViewModel>();
            foreach (var error in errors)
            {
                errorDataLookUp.Add(error.ErrorNumber, error);
            }
            return errorDataLookUp;
        }

        private DutErrorViewModel GetError(TestStationOverviewCsvData csvResult, int rowIndex, int station)
        {
            int columnOffset = station + 2;
            // An error is fatal only when its text has no '@' and its number is at or above
            // SYSTEM_ERROR_RANGE.
            bool IsFatalError = !csvResult.GetValue(rowIndex, 1).Contains('@') && !(GetValueAsInt(csvResult, rowIndex, 0) < MainViewModel.SYSTEM_ERROR_RANGE);
            var split = csvResult.GetValue(rowIndex, 1).Split('@');
            var errorText = split[0];
            // Example: "Overcurrent@Check supply" gives text "Overcurrent" and description "Check
            // supply". Text without '@' uses the error number cell as its description.
            var errorDescription = split.Count() > 1 ? split[1] : csvResult.GetValue(rowIndex,0);
            var dutError = new DutErrorViewModel(errorText, errorDescription, IsFatalError);
            dutError.ErrorNumber = GetValueAsInt(csvResult, rowIndex, 0);
            dutError.DutError.ErrorTotalCount = GetValueAsInt(csvResult, rowIndex, columnOffset);
            // The file holds one count per station, so the temporary count is set equal to the
            // total.
            dutError.DutError.ErrorTempCount = dutError.ErrorTotalCount;
            dutError.ErrorStateDisabled = true;
            return dutError;
        }

        private ObservableCollection<DutErrorViewModel> GetErrorsForStation(TestStationOverviewCsvData csvResult, int station)
        {
            var errors = new ObservableCollection<DutErrorViewModel>();
            // Rows from index 11 onward are error rows, matching the layout written by
            // BuildStationDataCsvString.
            for (int i = 11; i < csvResult.NumOfRows; i++)
            {
                errors.Add(GetError(csvResult, i, station));
            }
            return errors;
        }

        private int GetValueAsInt(TestStationOverviewCsvData csvResult, int row, int column)
        {
            // An empty cell counts as 0; any other non-numeric text makes Convert.ToInt32 throw
            // FormatException.
            if (!csvResult.GetValue(row, column).Equals(string.Empty))
                return Convert.ToInt32(csvResult.GetValue(row, column));
            else
                return 0;
        }
    }
}
