using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using OfficeOpenXml;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Config.VariableResolver;
using ConfigFile = RENDANOR.LTT.HistoryConverter.Config;
using RENDANOR.LTT.HistoryConverter.Converter;
using RENDANOR.LTT.HistoryConverter.ViewModels;
using Xunit;

namespace RENDANOR.Tests.HistoryConverter
{
    public class HistoryConverterTests : IDisposable
    {
        static readonly HistoryColumnID[] Layout =
        {
            HistoryColumnID.Date, HistoryColumnID.Time, HistoryColumnID.Station, HistoryColumnID.SerialNo, HistoryColumnID.DutType,
            HistoryColumnID.CableId, HistoryColumnID.VibrationAxis, HistoryColumnID.Category, HistoryColumnID.MeasId,
            HistoryColumnID.Info, HistoryColumnID.ActualValue, HistoryColumnID.SwTime, HistoryColumnID.Cycle
        };

        readonly string _dir = Path.Combine(Path.GetTempPath(), "histconv_" + Guid.NewGuid().ToString("N"));

        public HistoryConverterTests()
        {
            WpfShell.Register();
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            File.Delete(_dir + "\\\\" + "Converted.xlsx");
            Directory.Delete(_dir, true);
        }

        LttHistoryColumnConfig WriteLayout(string name = "layout.xml")
        {
            var config = new LttHistoryColumnConfig();
            config.CreateDefaultConfiguration();
            config.ColumnDefinitions = Layout.Select(id => new HistoryColumnDefinition { ID = id, ColumnName = id.ToString() }).ToList();
            ConfigFile.Save(Path.Combine(_dir, name), config);
            HistoryConversionBase.LoadColumnConfiguration(Path.Combine(_dir, name));
            return config;
        }

        string WriteHis(string name, string header, params string[] rows)
        {
            string path = Path.Combine(_dir, name);
            File.WriteAllText(path, string.Join("\r\n", new[] { header }.Concat(rows)) + "\r\n");
            return path;
        }

        // Execute asks through dialogs (preview, progress); the tests run the steps it runs after them.
        static object Call(object target, string method, params object[] args)
        {
            var type = target.GetType();
            while (type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly) == null)
                type = type.BaseType;
            try
            {
                return type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        // A history row as 001's HistoryDataService writes it: the time in the layout's formats, the
        // values (in Layout order after Date and Time) in their columns, the rest empty.
        static string Row(LttHistoryColumnConfig config, DateTime time, string values)
        {
            string[] v = values.Split(';');
            return string.Join(config.Separator, config.ColumnDefinitions.Select(c => c.Format != null
                ? string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:" + c.Format + "}", time)
                : Array.IndexOf(Layout, c.ID) < 2 ? "" : v[Array.IndexOf(Layout, c.ID) - 2]));
        }

        [Fact, MethodImpl(MethodImplOptions.NoInlining)]
        public void ExcelConversion_WritesOverviewsChartAndHistoryOfTheChosenRange()
        {
            string shipped = Path.Combine(Config.GlobalConfigTests.ShippedConfigFolder(), "ltt_history_config.xml");
            HistoryConversionBase.LoadColumnConfiguration(shipped);
            var config = ConfigFile.Load<LttHistoryColumnConfig>(shipped);
            string header = string.Join(config.Separator, config.ColumnDefinitions.Select(c => c.ColumnName));
            string system = config.GetCategoryName(HistoryInfoCategory.System);
            // The files are named as LTT names them with the shipped configuration.
            var paths = ConfigFile.Load<LttMainConfig>(Path.Combine(Config.GlobalConfigTests.ShippedConfigFolder(), "ltt_main_config.xml")).Paths;
            Func<string, string, DateTime, string> lttName = (dutType, dutName, time) => string.Join(paths.PathItemSeparator, new VariableResolver().Resolve(paths.HistoryFilePattern,
                new VariableResolverData { ProjectID = "P1", TestOrderID = "O7", DutType = dutType, DutName = dutName }), time.ToString("yyyyMMdd"), time.ToString("HHmmss")) + ".his";
            var files = new List<string>
            {
                WriteHis(lttName("T1", "DUT1", new DateTime(2021, 2, 1, 10, 0, 0)), header,
                    Row(config, new DateTime(2021, 2, 1, 10, 0, 0), "3;DUT1;T1;C1;X;ERROR;5;Undervoltage;12.5;1:00:00 h;10"),
                    Row(config, new DateTime(2021, 2, 1, 10, 0, 1, 500), "3;DUT1;T1;C1;X;ERROR;5;Undervoltage again;11.5;1:00:01 h;11"),
                    Row(config, new DateTime(2021, 2, 1, 10, 0, 2), "4;DUT2;T2;C2;Y;ERROR;7;Overcurrent;3;2:00:00 h;20"),
                    Row(config, new DateTime(2021, 2, 1, 10, 0, 3), "3;DUT1;T1;C1;X;ERROR;9;Disabled: voltage;0;1:00:03 h;12"),
                    Row(config, new DateTime(2021, 2, 1, 10, 0, 4), "3;DUT1;T1;C1;X;INFO;;Test started;;1:00:04 h;13")),
                WriteHis(lttName("T2", "DUT2", new DateTime(2021, 2, 2, 8, 0, 0)), header,
                    Row(config, new DateTime(2021, 2, 2, 8, 0, 0), "4;DUT2;T2;C2;Y;" + system + ";1;SYS-133;;2:00:05 h;21"),
                    Row(config, new DateTime(2021, 2, 2, 8, 30, 0), "4;DUT2;T2;C2;Y;ERROR;5;Undervoltage;10;2:30:00 h;22"),
                    Row(config, new DateTime(2021, 2, 3, 9, 0, 0), "3;DUT1;T1;C1;X;ERROR;7;Overcurrent;4;1:30:00 h;14"))
            };
            var converter = new HistoryToExcelConverter(_dir);
            Call(converter, "CheckColumnConfiguration", files);
            var info = (HistoryConversionInfo)Call(converter, "PreFetchInfo", files);
            Assert.Equal(new DateTime(2021, 2, 1, 10, 0, 0), info.FromDate);
            Assert.Equal(new DateTime(2021, 2, 3, 9, 0, 0), info.ToDate);
            info.TargetPath = _dir;
            info.TargetFileName = "Converted";
            // The preview: overview on, the last day left out, numbers read with the culture's separator.
            var preview = new ExcelPreViewModel(info) { EndDate = new DateTime(2021, 2, 2, 23, 59, 59) };
            typeof(HistoryToExcelConverter).GetField("_numberDelimiter", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(converter, preview.DecDelimiter);
            Call(converter, "ConvertToExcel", null, new DoWorkEventArgs(info));

            using (var excel = new ExcelPackage(new FileInfo(new DirectoryInfo(_dir).FullName + "\\\\" + "Converted.xlsx")))
            {
                var book = excel.Workbook;
                Assert.Equal(new[] { "Error Overview (Total)", "Error Overview (per DUT)", "Histogram", "History" }, book.Worksheets.Select(x => x.Name));
                var history = book.Worksheets["History"];
                Assert.Equal(new[] { "Date", "Time", "Date & Time", "Station", "SerialNo" }, Enumerable.Range(1, 5).Select(c => history.Cells[1, c].Text));
                Assert.Equal(8, history.Dimension.Rows);
                Assert.Equal(new DateTime(2021, 2, 1, 10, 0, 1, 500), history.Cells[3, 3].GetValue<DateTime>());
                // ActualValue is an integer column (the measured value); a decimal stays text.
                Assert.Equal(new object[] { 5d, "Undervoltage again", "11.5" }, Enumerable.Range(8, 3).Select(c => history.Cells[3, c].Value));
                Assert.Equal("SYS-133", history.Cells[7, 9].Value);

                var total = book.Worksheets["Error Overview (Total)"];
                Assert.Equal(new object[] { 5d, "Undervoltage", 3d }, Enumerable.Range(2, 3).Select(c => total.Cells[3, c].Value));
                Assert.Equal(new object[] { 7d, "Overcurrent", 1d }, Enumerable.Range(2, 3).Select(c => total.Cells[4, c].Value));
                Assert.Equal(new object[] { 133d, SystemError.GetSystemErrorText(133), 1d }, Enumerable.Range(2, 3).Select(c => total.Cells[5, c].Value));
                Assert.Null(total.Cells[6, 2].Value);

                var perDut = book.Worksheets["Error Overview (per DUT)"];
                Assert.Equal(new object[] { "DUT1", "DUT2" }, new[] { perDut.Cells[7, 3].Value, perDut.Cells[7, 4].Value });
                Assert.Equal(new object[] { "P1", "O7", "1:00:04 h / 13" }, new[] { perDut.Cells[2, 3].Value, perDut.Cells[3, 3].Value, perDut.Cells[8, 3].Value });
                Assert.Equal(new object[] { 2d, null, null }, Enumerable.Range(10, 3).Select(r => perDut.Cells[r, 3].Value));
                Assert.Equal(new object[] { 1d, 1d, 1d }, Enumerable.Range(10, 3).Select(r => perDut.Cells[r, 4].Value));

                Assert.Equal(1, ((OfficeOpenXml.ExcelChartsheet)book.Worksheets["Histogram"]).Chart.Series.Count);
            }
        }

        [Fact, MethodImpl(MethodImplOptions.NoInlining)]
        public void ExcelConversion_InSeconds_KeepsARuntimeNotGivenAsHoursMinutesSeconds()
        {
            string shipped = Path.Combine(Config.GlobalConfigTests.ShippedConfigFolder(), "ltt_history_config.xml");
            HistoryConversionBase.LoadColumnConfiguration(shipped);
            var config = ConfigFile.Load<LttHistoryColumnConfig>(shipped);
            var files = new List<string> { WriteHis("P1__O7__T1__DUT1__20210201__100000.his", string.Join(config.Separator, config.ColumnDefinitions.Select(c => c.ColumnName)),
                Row(config, new DateTime(2021, 2, 1, 10, 0, 0), "3;DUT1;T1;C1;X;ERROR;5;Undervoltage;12;1234h;10")) };
            var converter = new HistoryToExcelConverter(_dir);
            Call(converter, "CheckColumnConfiguration", files);
            var info = (HistoryConversionInfo)Call(converter, "PreFetchInfo", files);
            info.TargetPath = _dir;
            info.TargetFileName = "Converted";
            new ExcelPreViewModel(info) { TimeInSeconds = true };
            Call(converter, "ConvertToExcel", null, new DoWorkEventArgs(info));

            using (var excel = new ExcelPackage(new FileInfo(new DirectoryInfo(_dir).FullName + "\\\\" + "Converted.xlsx")))
            {
                Assert.Equal("1234h / 10", excel.Workbook.Worksheets["Error Overview (per DUT)"].Cells[8, 3].Value);
            }
        }

        [Fact, MethodImpl(MethodImplOptions.NoInlining)]
        public void ColumnCheck_FollowsTheLayout_AndReadsTheOldPipeFormat()
        {
            var config = WriteLayout();
            var converter = new HistoryToExcelConverter(_dir);
            var check = new Func<string[], bool>(rows => (bool)Call(converter, "CheckColumnConfig", rows, config));

            Assert.True(check(new[] { string.Join(";", Layout) }));
            Assert.False(check(new string[0]));
            var wrong = Assert.Throws<Exception>(() => check(new[] { string.Join(";", Layout).Replace("Info", "Text") }));
            Assert.Contains("Failed with column 'Info'", wrong.Message);

            // An empty file is dropped from the conversion; an old file is split at '|'.
            var files = new List<string> { WriteHis("empty.his", ""), WriteHis("old.his", string.Join("|", Layout), "01.02.2021|10:00:00:05|3|DUT1|T1|C1|X|ERROR|5|HWE #5|12|1:00:00|10") };
            File.WriteAllText(files[0], "");
            var oldConverter = new HistoryToExcelConverter(_dir);
            Call(oldConverter, "CheckColumnConfiguration", files);
            Assert.Equal(new[] { Path.Combine(_dir, "old.his") }, files);
            var info = (HistoryConversionInfo)Call(oldConverter, "PreFetchInfo", files);
            Assert.Equal(Layout.Select(x => x.ToString()), info.ColumnNames);
            Assert.Equal(new DateTime(2021, 2, 1, 10, 0, 0, 50), info.FromDate);
        }

        [Fact, MethodImpl(MethodImplOptions.NoInlining)]
        public void AccessConversion_CreatesTheHistoryTableAndInsertsTheRows()
        {
            var config = new LttHistoryColumnConfig();
            config.CreateDefaultConfiguration();
            var values = new Dictionary<HistoryColumnID, string>
            {
                [HistoryColumnID.Date] = "01.02.2021", [HistoryColumnID.Time] = "10:00:00.250", [HistoryColumnID.Station] = "3",
                [HistoryColumnID.SerialNo] = "DUT1", [HistoryColumnID.Category] = "ERROR", [HistoryColumnID.Info] = "Undervoltage",
                [HistoryColumnID.ActualValue] = "12.5", [HistoryColumnID.SwTime] = "1234h", [HistoryColumnID.StTime] = "0",
                [HistoryColumnID.Preload] = "5", [HistoryColumnID.Cycle] = "20", [HistoryColumnID.Max] = "0x1F"
            };
            Func<string, string> row = info => string.Join(";", config.ColumnDefinitions.Select(c => c.ID == HistoryColumnID.Info ? info : values.TryGetValue(c.ID, out var v) ? v : ""));
            string file = WriteHis("P1__O7__S3__DUT1__T1__a.his", string.Join(";", config.ColumnDefinitions.Select(c => c.ColumnName)),
                                   row("Undervoltage"), row("Disabled: undervoltage"), row("Overvoltage"));

            var database = ConvertToAccess("P1__O7__S3__DUT1__T1", config, File.ReadAllText(file).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries));
            var history = database.Tables["History"];
            Assert.Equal(24, history.Columns.Count);
            Assert.Equal(2, history.Rows.Count);
            // [Action] gets the Info text, copied over the Category value.
            Assert.Equal(new object[] { 1, "Undervoltage", new DateTime(2021, 2, 1, 10, 0, 0), "DUT1", 3, 12.34, 12.5, "Undervoltage", "0000 0101" },
                         new[] { "ID", "Action", "Date_Time", "DUT_Number", "Testplace", "Hourmeter_total__h", "Actual_Value", "Errortext", "TCC1_8" }.Select(c => history.Value(0, c)));
            // Numbers are decimal; only a "0x" value is hexadecimal.
            Assert.Equal(new object[] { 20d, 31d }, new[] { "Cycles", "Upper_Nominal_Value" }.Select(c => history.Value(0, c)));
            Assert.Equal(new object[] { 2, "Overvoltage" }, new[] { "ID", "Errortext" }.Select(c => history.Value(1, c)));
            Assert.StartsWith("SELECT HISTORY.Errortext", database.Views["Create Error List"]);
        }

        // The history lines converted into Access under the column configuration. Convert's CreateDbFile
        // cannot be compiled under Mono (its WindowsBase lacks Dispatcher.Invoke(Action)): the catalog is
        // created as there, the steps after it are the converter's.
        AccessEngine.Database ConvertToAccess(string name, LttHistoryColumnConfig config, params string[] lines)
        {
            ConfigFile.Save(Path.Combine(_dir, name + ".xml"), config);
            HistoryConversionBase.LoadColumnConfiguration(Path.Combine(_dir, name + ".xml"));
            string mdb = Path.Combine(_dir, name + ".mdb");
            var catalog = new ADOX.Catalog();
            catalog.Create("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + mdb + ";");
            var converter = new HistoryToAccessConverter();
            var worker = new BackgroundWorker { WorkerSupportsCancellation = true };
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Call(converter, "CreateTable", catalog, worker);
                Call(converter, "CreateErrorListView", catalog, catalog.ActiveConnection);
                Call(converter, "AddHistoryDataToAccess", lines, catalog.ActiveConnection, worker);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
            return AccessEngine.Database.Find(mdb);
        }

        // One row under a layout of the given columns.
        AccessEngine.TableData ConvertToAccess(string name, HistoryColumnID[] layout, string row) =>
            ConvertToAccess(name, new LttHistoryColumnConfig { ColumnDefinitions = layout.Select(id => new HistoryColumnDefinition { ID = id, ColumnName = id.ToString() }).ToList() },
                            string.Join(";", layout), row).Tables["History"];

        [Fact, MethodImpl(MethodImplOptions.NoInlining)]
        public void AccessConversion_FollowsALayoutWithInfoBeforeCategoryOrWithoutTimeOrInfo()
        {
            // [Action] gets the Info text also when the Info column comes first.
            var history = ConvertToAccess("infofirst", new[] { HistoryColumnID.Date, HistoryColumnID.Time, HistoryColumnID.Info, HistoryColumnID.Category },
                                          "01.02.2021;10:00:00.250;Undervoltage;ERROR");
            Assert.Equal(new object[] { "Undervoltage", "Undervoltage" }, new[] { "Action", "Errortext" }.Select(c => history.Value(0, c)));

            // A layout with a date but no time column stores the date at midnight; an Info text after
            // Category loses its quote in [Action] as in Errortext.
            history = ConvertToAccess("dateonly", new[] { HistoryColumnID.Date, HistoryColumnID.Category, HistoryColumnID.Info }, "01.02.2021;ERROR;Operator's note");
            Assert.Equal(new object[] { new DateTime(2021, 2, 1), "Operators note", "Operators note" }, new[] { "Date_Time", "Action", "Errortext" }.Select(c => history.Value(0, c)));

            // A layout without an Info column is converted with [Action] and Errortext blank.
            history = ConvertToAccess("noinfo", new[] { HistoryColumnID.Date, HistoryColumnID.Time, HistoryColumnID.Category, HistoryColumnID.SerialNo }, "01.02.2021;10:00:00.250;ERROR;DUT1");
            Assert.Equal(new object[] { " ", "DUT1", " " }, new[] { "Action", "DUT_Number", "Errortext" }.Select(c => history.Value(0, c)));
        }

        [Fact]
        public void DefaultConfiguration_IsWrittenAndLoadedBack()
        {
            var written = new LttHistoryColumnConfig();
            written.CreateDefaultConfiguration();
            string path = Path.Combine(_dir, "ltt_history_config.xml");
            ConfigFile.Save(path, written);

            var loaded = ConfigFile.Load<LttHistoryColumnConfig>(path);
            Assert.Equal(written.ColumnDefinitions.Select(x => x.ID + "=" + x.ColumnName), loaded.ColumnDefinitions.Select(x => x.ID + "=" + x.ColumnName));
            Assert.Equal(written.CategoryDefinitions.Select(x => x.ID + "=" + x.Value), loaded.CategoryDefinitions.Select(x => x.ID + "=" + x.Value));
            Assert.Equal(written.GetIndex(HistoryColumnID.Time), loaded.GetIndex(HistoryColumnID.Time));

            // A missing file is created with an empty layout.
            string missing = Path.Combine(_dir, "new.xml");
            Assert.Empty(ConfigFile.Load<LttHistoryColumnConfig>(missing).ColumnDefinitions);
            Assert.True(File.Exists(missing));
        }
    }
}
