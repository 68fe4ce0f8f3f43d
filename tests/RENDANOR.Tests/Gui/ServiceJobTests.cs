using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using RENDANOR.DbService;
using RENDANOR.LTT;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Config.VariableResolver;
using RENDANOR.LTT.MesDat;
using RENDANOR.LTT.MesDat.ObjectModel;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.ActionLogger;
using RENDANOR.LTT.Services.DeleteDataService;
using RENDANOR.LTT.Services.DialogService;
using RENDANOR.LTT.Services.HistoryData;
using RENDANOR.LTT.Services.LttReporting;
using RENDANOR.LTT.Services.ModelTransfer;
using RENDANOR.LTT.Services.TestExecution;
using NationalInstruments.TestStand.Interop.API;
using Thread = System.Threading.Thread;
using OfficeOpenXml;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.Dialogs;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationOverview;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig;
using RENDANOR.LTT.ViewModels.Main;
using RENDANOR.LTT.ViewModels.TestGroup;
using RENDANOR.LTT.ViewModels.TestStation;
using RENDANOR.Tests.HistoryConverter;
using RENDANOR.Tests.ModelEF;
using Xunit;

namespace RENDANOR.Tests.Gui
{
    /// <summary>
    /// 001's services as Bootstrap.Init(NonUI) registers them (DialogServiceMock, TsControllerMock), on
    /// the shipped configuration and a fresh configuration database with station 1 (DUT D1 of type T1,
    /// order O1 of project Q1). Data goes to the Data folder beside the configuration folder.
    /// </summary>
    [Collection("LttConfigDb")]
    public sealed class ServiceJobTests : IDisposable
    {
        readonly ConfigDb db;
        readonly TestStationCollection stations = new TestStationCollection();
        static string DataPath => Path.GetFullPath(Path.Combine(GlobalConfig.ConfigPath, "..", "Data"));

        // The WPF shell is registered before a test method naming 001's view models is compiled.
        public ServiceJobTests()
        {
            WpfShell.Register();
            // ViewModelBase reads the designer flag through DependencyPropertyDescriptor, which Mono lacks.
            typeof(ViewModelBase).GetField("_isInDesignMode", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, (bool?)false);
            Config.GlobalConfigTests.InstallShippedConfig();
            var main = GlobalConfig.Load<LttMainConfig>(GlobalConfig.MainConfigFile, false);
            main.DbSettings.ConfigDbServer = ConfigDb.Server;
            main.DbSettings.ConfigDbUser = ConfigDb.User;
            main.DbSettings.ConfigDbPass = ConfigDb.Password;
            GlobalConfig.Save(GlobalConfig.MainConfigFile, main);
            if (Directory.Exists(DataPath))
                Directory.Delete(DataPath, true);

            Assert.True(Bootstrap.Init(Bootstrap.InitFlags.NonUI));
            // The mappings name every view, whose WPF and DevExpress controls Mono cannot load; the
            // dialog service mock shows no view and ignores them.
            ServiceLocator.RegisterSingleton<IWindowViewModelMappings, NoViews>();
            db = new ConfigDb();
            using (var m = new LttConfigModel())
                ConfigDb.Seed(m);
        }

        public void Dispose()
        {
            if (stations.Count == 0) { db.Dispose(); return; }
            foreach (var station in stations)
                station.Dispose();
            ServiceLocator.Resolve<IHistoryDataService>().Dispose();
            db.Dispose();
        }

        public class NoViews : IWindowViewModelMappings
        {
            public Type GetWindowTypeFromViewModelType(Type viewModelType) => null;
        }

        /// <summary>
        /// A dialog service that confirms every dialog; a project dialog that lists project Q1
        /// deletes it and ends with the given result. A proxy, as a class naming the service's WPF
        /// types cannot be loaded here.
        /// </summary>
        class DialogsDeletingQ1 : System.Runtime.Remoting.Proxies.RealProxy
        {
            readonly bool projectDialogResult;

            public DialogsDeletingQ1(bool projectDialogResult) : base(typeof(IDialogService)) { this.projectDialogResult = projectDialogResult; }

            public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage message)
            {
                var call = (System.Runtime.Remoting.Messaging.IMethodCallMessage)message;
                bool confirmed = true;
                if (call.ArgCount > 1 && call.Args[1] is ProjectIdsConfigViewModel projects && projects.Items.Any(x => x.ItemName == "Q1"))
                {
                    projects.SelectedItems.Add(projects.Items.Single(x => x.ItemName == "Q1"));
                    projects.DeleteSelectedItems();
                    confirmed = projectDialogResult;
                }
                object result = ((MethodInfo)call.MethodBase).ReturnType == typeof(bool?) ? (object)confirmed : null;
                return new System.Runtime.Remoting.Messaging.ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        TestStationViewModel Station1()
        {
            var station = new TestStationViewModel(1);
            ServiceLocator.Resolve<IHistoryDataService>().TestStations = stations;
            stations.Add(station);
            return station;
        }

        string[] HistoryFiles(string pattern = "*.his") =>
            Directory.GetFiles(Path.Combine(DataPath, "10_LTT_Results", "Q1__O1 (LTT results)", "T1", "D1"), pattern).OrderBy(x => x).ToArray();

        /// <summary>
        /// The history service with station 1 and a size limit of one byte, so every record starts a new file.
        /// </summary>
        IHistoryDataService HistoryOfStation1RotatingAtEachRecord()
        {
            var config = GlobalConfig.LoadHistoryConfig();
            config.FileSizeLimit = 1;
            GlobalConfig.Save(GlobalConfig.MainConfig.Paths.HistoryConfigFile, config);
            var history = ServiceLocator.Resolve<IHistoryDataService>();
            Station1();
            return history;
        }

        [Fact]
        public void HistoryIsWrittenToHisFilesReadBackRotatedArchivedAndCleared()
        {
            var history = HistoryOfStation1RotatingAtEachRecord();
            // A file name carries its start second; rotation within one second would append to the same file.
            Thread.Sleep(1100);
            history.AddData(1, new HistoryDataContainer("first;line", HistoryInfoCategory.INFO));
            Thread.Sleep(1100);
            history.AddData(1, new HistoryDataContainer("second", HistoryInfoCategory.INFO));

            string[] files = HistoryFiles();
            Assert.Equal(3, files.Length);
            Assert.Equal(history.GetFullPath(1), files[2]);
            Assert.Equal("Q1__O1__T1__D1__", Path.GetFileName(files[0]).Substring(0, 16));
            var first = history.GetDataFromFile(files[1]).Records.Single();
            Assert.Equal("first@line", RENDANOR.Common.Extensions.GetExpandoValue(first, "Info"));
            Assert.Equal("D1", RENDANOR.Common.Extensions.GetExpandoValue(first, "SerialNo"));
            Assert.Equal("second", RENDANOR.Common.Extensions.GetExpandoValue(history.GetDataFromFile(files[2]).Records.Single(), "Info"));

            history.ArchiveData(1);
            Assert.Equal(files.Select(x => "arch_" + Path.GetFileName(x)), HistoryFiles("arch_*").Select(Path.GetFileName));
            Assert.Empty(history.GetDataFromFile(history.GetFullPath(1)).Records);
            history.ClearAllData(1);
            Assert.Equal(new[] { history.GetFullPath(1) }, HistoryFiles());
        }

        [Fact]
        public void HistoryRecordAddedAtTheSizeLimitStaysInTheTableAndTakesAComment()
        {
            var history = HistoryOfStation1RotatingAtEachRecord();
            Thread.Sleep(1100);
            history.AddData(1, new HistoryDataContainer("first", HistoryInfoCategory.INFO));
            string path = history.GetFullPath(1);
            Assert.Equal("first", RENDANOR.Common.Extensions.GetExpandoValue(history[1].Records.Single(), "Info"));
            // The comment's rewrite rotates the full file; a new second gives the next file its own name.
            Thread.Sleep(1100);
            history.AddCommentData(1, "checked\nok", 0);
            Assert.Equal("checked@ok", RENDANOR.Common.Extensions.GetExpandoValue(history.GetDataFromFile(path).Records.Single(), "Comment"));
        }

        [Fact]
        public void ActionLogRecordsCreationConfigChangesAndCounterResets()
        {
            var station = Station1();
            var logger = ServiceLocator.Resolve<IActionLogger>();
            logger.UpdateActionLog(station, new DateTime(2024, 3, 5, 14, 7, 9));
            var test = GlobalConfig.Load<LttTestConfig>(GlobalConfig.MainConfig.Paths.TestConfigFile, true);
            GlobalConfig.Save(GlobalConfig.MainConfig.Paths.TestConfigFile, test);
            logger.UpdateActionLog(station, new DateTime(2024, 3, 5, 15, 0, 0));
            logger.ErrorCounterReset(station, 2, 21);

            string[] lines = File.ReadAllLines(Path.Combine(DataPath, "ActionLogs", "Q1", "O1", "T1_D1_actions.csv"));
            Assert.Equal("Date;Time;Action;OldValue;NewValue", lines[0]);
            Assert.EndsWith(";Logfile created;;T1_D1_actions.csv", lines[1]);
            Assert.Contains(";LTT SW Version;;V", lines[2]);
            Assert.Contains(lines, x => x.Contains("ltt_test_config_20240305_140709.xml"));
            Assert.EndsWith(";" + LTT.Resources.Resources.TXT_RESET_TMP_ERROR_COUNTERS + " " + LTT.Resources.Resources.TXT_STATION + " 11 (21);;", lines.Last());
        }

        /// <summary>
        /// Resetting the temporary counters in the station overview first saves them to the
        /// temporary overview file. While a file is shown loaded, the reset is not offered, and
        /// the dialog closes also when the file holds other stations.
        /// </summary>
        [Fact]
        public void OverviewResetSavesTheTemporaryCountsAndIsOffWhileAFileIsShown()
        {
            using (var m = new LttConfigModel())
            {
                m.AddLimit(new Limit { Signal2DutType = new Signal2DutType { DutType = m.DutTypes.Single(), Signal = new Signal { Name = "SIG" } }, ErrorNumber = 60, Name = "L60" });
                m.SaveChanges();
            }
            var station = Station1();
            station.DutErrorData.Single(x => x.ErrorNumber == 60).IncrementErrorCount();
            var overview = new TestStationOverViewModel(stations);
            overview.ResetTempErrorCountersCommand.Command.Execute(null);
            string tmp = new TestStationOverviewFileManager("").GetSavePathsForTemporaryOverview(stations).Single();
            Assert.Contains("60; SIG @ L60; 1; ", File.ReadAllText(tmp));
            Assert.Equal(0, station.GetTemporaryErrorCount(60));

            // A file of two stations shown loaded, the reset is not offered, as it would save the
            // loaded stations; the dialog still closes.
            var two = new[] { station, station };
            string file = Path.Combine(DataPath, "two.csv");
            new TestStationOverviewFileManager("Q1").Export(two, new TestStationOverviewData(two, "Q1", false).Errors, file);
            ((DialogServiceMock)ServiceLocator.Resolve<IDialogService>()).PresetFileName = file;
            overview.LoadCommand.Command.Execute(null);
            Assert.True(overview.ShowLoadedErrCounts);
            Assert.False(overview.ResetTempErrorCountersCommand.Command.CanExecute(null));
            overview.Dispose();
        }

        /// <summary>
        /// Saving the overview under another folder with no stations has no file names to save
        /// and does nothing, without throwing.
        /// </summary>
        [Fact]
        public void OverviewSaveAsWithNoStationsDoesNotThrow()
        {
            ((DialogServiceMock)ServiceLocator.Resolve<IDialogService>()).PresetFileName = DataPath;
            using (var overview = new TestStationOverViewModel(stations))
                overview.SaveAsCommand.Command.Execute(null);
        }

        [Fact]
        public void TsControllerLoadsTheTestplanAndStartsAndStopsAStation()
        {
            // The LTT sequence file with an opmode and the process model whose controller starts one
            // socket execution per station; a socket runs as the LTT sequences do through the station states.
            string dir = GlobalConfig.TestStandBasePath, path = Path.Combine(dir, "LTT.seq");
            Directory.CreateDirectory(Path.Combine(dir, "config"));
            File.WriteAllText(Path.Combine(dir, "config", "RENDANOR.LTT.Types.ini"), "");
            var engine = new Engine();
            var file = engine.NewSequenceFile();
            var model = engine.NewSequenceFile();
            file.ModelPath = "LTT Model.seq";
            file.FileGlobalsDefaultValues.NewSubProperty(TsController.PROP_FG_OM_PREFIX, PropertyValueTypes.PropValType_Container, false, "", 0);
            file.FileGlobalsDefaultValues.NewSubProperty(TsController.PROP_FG_DutName, PropertyValueTypes.PropValType_String, false, "", 0);
            Action<string, Action<SequenceContext>, SequenceFile> add = (name, code, f) =>
            {
                var seq = engine.NewSequence();
                seq.Name = name;
                seq.CodeModule = code;
                f.InsertSequenceEx(f.NumSequences, seq);
            };
            Func<SequenceContext, bool> running = c => { c.Execution.GetStates(out _, out var term); Thread.Sleep(5); return term == ExecutionTerminationStates.ExecTermState_Normal; };
            add("OPMODE Run", null, file);
            add("LTT Main", c =>
            {
                for (int i = 0; i < c.Engine.TemporaryGlobals.GetValNumber("LTT.NumStations", 0); i++)
                {
                    var args = c.Engine.NewPropertyObject(PropertyValueTypes.PropValType_Container, false, "", 0);
                    args.SetValNumber("Socket", 1, i);
                    c.Engine.NewExecution(file, "LTT Test Socket", model, false, 0, args, null, null);
                }
                while (running(c)) { }
            }, model);
            add("LTT Test Socket", c =>
            {
                int socket = (int)c.AsPropertyObject().GetValNumber("Parameters.Socket", 0);
                var states = c.Engine.TemporaryGlobals.GetPropertyObject("LTT.StationStates", 0);
                c.Thread.PostUIMessageEx((UIMessageCodes)TsController.UserMsgCodes.UIMsg_StationReady, socket, "", null, true);
                while (running(c))
                    if (states.GetValNumberByOffset(socket, 0) == 2)
                    {
                        states.SetValNumberByOffset(socket, 0, 3);
                        c.Thread.PostUIMessageEx((UIMessageCodes)TsController.UserMsgCodes.UIMsg_StationStarted, 0, "", null, true);
                        c.Thread.PostUIMessageEx((UIMessageCodes)TsController.UserMsgCodes.UIMsg_Status, 0,
                            c.Execution.GetFileGlobals(file).GetValString(TsController.PROP_FG_DutName, 0), null, true);
                    }
                    else if (c.Execution.RunTimeVariables.Exists("LTT.Station.Stop", 0) && c.Execution.RunTimeVariables.GetValBoolean("LTT.Station.Stop", 0))
                    {
                        c.Execution.RunTimeVariables.SetValBoolean("LTT.Station.Stop", 0, false);
                        states.SetValNumberByOffset(socket, 0, 1);
                        c.Thread.PostUIMessageEx((UIMessageCodes)TsController.UserMsgCodes.UIMsg_StationStopped, 0, "", null, true);
                    }
            }, model);
            model.Save(Path.Combine(dir, "LTT Model.seq"));
            file.Save(path);

            var ts = new TsController();
            // The background load reports its end to the caller's synchronisation context, the UI
            // thread's (the application manager control set it); the test thread waits, so the pool's.
            SynchronizationContext.SetSynchronizationContext(null);
            var events = new System.Collections.Concurrent.BlockingCollection<string>();
            ts.LoadUnloadFinished += (s, e) => events.Add("loaded " + e.IsLoaded + " " + e.Error?.Message);
            ts.StationReady += (s, e) => events.Add("ready " + e.SocketIndex);
            ts.StationStarted += (s, e) => events.Add("started " + e.SocketIndex);
            ts.StationStatusMessage += (s, e) => events.Add("status " + e.StatusMessage);
            ts.StationStopped += (s, e) => events.Add("stopped " + e.SocketIndex);
            ts.ExecutionTerminated += (s, e) => events.Add("terminated " + e.Execution.SocketIndex);
            Func<string> next = () => { Assert.True(events.TryTake(out string x, 10000)); return x; };

            // The opmode's parameter from an earlier file, which the file no longer defines.
            using (var m = new LttConfigModel())
            {
                m.InsertOperationMode("OPMODE Run").OperationModeParameters.Add(new OperationModeParameter { Name = "Old", Value = "1", Type = "NUMBER", TestGroup = m.TestGroups.Single() });
                m.SaveChanges();
            }
            ts.Load(path);
            // The load finishes once every station is ready.
            Assert.Equal(new[] { "loaded True ", "ready 0" }, new[] { next(), next() }.OrderBy(x => x));
            Assert.True(ts.IsReady);
            using (var m = new LttConfigModel())
                Assert.Empty(m.OperationModeParameters);
            Assert.Equal(new[] { "OPMODE Run" }, ts.AvailableOpModes);
            Assert.Equal(new[] { "OPMODE Run" }, ts.OperationModesForGroup.Values.Single());
            Assert.Equal("LTT", engine.StationOptions.StationID);
            ts.SetParameters(new[] { new TestExecParam { Name = TsController.PROP_FG_DutName, Value = "D1", Type = TestExecParamType.STRING } });
            ts.Start(1);
            Assert.Equal("started 0", next());
            Assert.Equal("status D1", next());
            ts.Stop(1);
            Assert.Equal("stopped 0", next());
            ts.Unload();
            Assert.Equal("terminated 0", next());
            Assert.Equal("loaded False ", next());
            Assert.False(ts.IsSequenceLoaded);
            // Loaded again, the file without a group config gives its groups the opmodes anew.
            ts.Load(path);
            Assert.Equal(new[] { "loaded True ", "ready 0" }, new[] { next(), next() }.OrderBy(x => x));
            Assert.Equal(new[] { "OPMODE Run" }, ts.OperationModesForGroup.Values.Single());
            ts.Unload();
            Assert.Equal("terminated 0", next());
            Assert.Equal("loaded False ", next());
        }

        [Fact]
        public void StatusReportListsGroupsAndTheirStations()
        {
            var station = Station1();
            var groups = new TestGroupCollection { new TestGroupViewModel(0, station.TestGroup.TestGroupId, stations, null) };
            ServiceLocator.Resolve<ILttReportingService>().CreateReport(groups, stations);

            var report = GlobalConfig.Load<CReport>(GlobalConfig.MainConfig.Paths.LttReportingStatusFile, false);
            Assert.Equal("LTT", report.LttReporting.LttInfo.LttBase.Single().LttName);
            var place = report.LttReporting.GroupInfo.Groups.Single().TestPlaces.TestPlace.Single();
            Assert.Equal(new object[] { 1, "Q1", "O1", "T1", "D1", "C1", "Off" },
                new object[] { place.Number, place.RLPN, place.RTON, place.SampleType, place.SampleNumber, place.Cable, place.StatusInfo });
        }

        [Fact]
        public void CycleFinishedCountsWithTheResetSetAndNoError21()
        {
            var station = Station1();
            GlobalConfig.MainConfig.Flags.TestplanErrorCounterReset = 1;
            typeof(TestStationViewModel).GetMethod("OnExecutionCycleFinished", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(station, new object[] { null, new TestExecEventData { SocketIndex = 0 } });
            Assert.Equal(1u, station.Cycles);
        }

        [Fact]
        public void GroupUpdateKeepsTheReadingOfItsPowerSupply()
        {
            var station = Station1();
            ServiceLocator.Resolve<IModelTransferService>().ImportModulesConfig();
            using (var m = new LttConfigModel())
            {
                m.TestGroups.Single().PowerSupplies.Add(m.PowerSupplies.Find(1));
                m.SaveChanges();
            }
            var group = new TestGroupViewModel(0, station.TestGroup.TestGroupId, stations, null);
            var reading = new HwValue { HwType = (int)HwValueType.PS, ModuleIndex = 1, Values = new[] { 12.0, 1.0 } };
            typeof(TestGroupViewModel).GetMethod("OnChangedHwValue", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(group, new object[] { null, new TestExecEventData { HwValue = reading } });
            group.Update();
            Assert.Equal(12.0, group.PsVoltages.Single().Value);
        }

        [Fact]
        public void DeleteDataRemovesHistoryCsvAndTheMeasurementTable()
        {
            Station1();
            var paths = GlobalConfig.MainConfig.Paths;
            // D2, a second DUT of the same order, keeps its history and CSV.
            var csv = new MesDatCsvModel();
            csv.Initialize(paths.DataLogsBasePath, ModelDirection.Writer);
            foreach (string dut in new[] { "D1", "D2" })
                csv.CreateTestContainer(new TestContainerSpec { ProjectID = "Q1", TestOrderID = "O1", DutType = "T1", DutName = dut }, false);
            string history2 = new VariableResolver().Resolve(paths.HistoryFilesBasePath + paths.HistoryFilePattern + ".his",
                new VariableResolverData { ProjectID = "Q1", TestOrderID = "O1", DutType = "T1", DutName = "D2" });
            Directory.CreateDirectory(Path.GetDirectoryName(history2));
            File.WriteAllText(history2, "x");
            Func<string[]> files = () => Directory.GetFiles(paths.HistoryBasePath, "*.his", SearchOption.AllDirectories)
                .Concat(Directory.GetFiles(paths.DataLogsBasePath, "*.csv", SearchOption.AllDirectories)).Select(Path.GetFileName).OrderBy(x => x).ToArray();
            Assert.Equal(4, files().Length);
            string measDb = GlobalConfig.DbName.Replace("LttConfig", "LttMeas");
            var dbService = new MySqlDbService();
            dbService.Connect(ConfigDb.Server, ConfigDb.User, ConfigDb.Password);
            dbService.ExecuteNonQuery("CREATE DATABASE IF NOT EXISTS `" + measDb + "`; CREATE TABLE IF NOT EXISTS `" + measDb + "`.`Q1@O1@T1@D1` (x INT); CREATE TABLE IF NOT EXISTS `" + measDb + "`.`Q1@O1@T1@D2` (x INT)");
            try
            {
                ServiceLocator.Resolve<IDeleteDataService>().DeleteAllData("Q1", "O1", "T1", "D1", 1);

                Assert.Equal(new[] { "Q1__O1__T1__D2.his", "T1_D2.csv" }, files());
                Assert.Equal(1L, Convert.ToInt64(dbService.ExecuteScalar("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = '" + measDb + "'")));
                Assert.Equal(0L, Convert.ToInt64(dbService.ExecuteScalar("SELECT COUNT(*) FROM information_schema.tables WHERE table_name = 'Q1@O1@T1@D1'")));
            }
            finally
            {
                dbService.ExecuteNonQuery("DROP DATABASE IF EXISTS `" + measDb + "`");
                dbService.Disconnect();
            }
        }

        /// <summary>
        /// The station configuration of station 1, whose project Q1 has CSV data, with project
        /// dialogs that delete Q1 and end with the given result.
        /// </summary>
        TestStationConfigViewModel ConfigWithQ1Data(bool projectDialogResult)
        {
            var station = Station1();
            var csv = new MesDatCsvModel();
            csv.Initialize(GlobalConfig.MainConfig.Paths.DataLogsBasePath, ModelDirection.Writer);
            csv.CreateTestContainer(new TestContainerSpec { ProjectID = "Q1", TestOrderID = "O1", DutType = "T1", DutName = "D1" }, false);
            // The empty entry as the program names it at start.
            LttConfigModel.NoValueString = LTT.Resources.Resources.TXT_NONE1;
            var registrations = (System.Collections.IDictionary)typeof(ServiceLocator).GetField("registrations", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var registration = registrations[typeof(IDialogService)];
            registration.GetType().GetField("Instance").SetValue(registration, new DialogsDeletingQ1(projectDialogResult).GetTransparentProxy());
            return new TestStationConfigViewModel(stations, new TestGroupCollection { new TestGroupViewModel(0, station.TestGroup.TestGroupId, stations, null) });
        }

        /// <summary>
        /// A project deleted in the first of two runs of the project dialog has its CSV data
        /// deleted when the station configuration is applied.
        /// </summary>
        [Fact]
        public void ProjectDeletedInAnEarlierProjectDialogRunLosesItsDataOnApply()
        {
            using (var config = ConfigWithQ1Data(true))
            {
                config.ConfigProjectIdsCommand.Execute(null);
                config.ConfigProjectIdsCommand.Execute(null);
                Assert.True(config.OnApply());
            }
            Assert.Empty(Directory.GetFiles(GlobalConfig.MainConfig.Paths.DataLogsBasePath, "*.csv", SearchOption.AllDirectories));
        }

        /// <summary>
        /// A project deleted in a cancelled run of the project dialog keeps its CSV data when the
        /// station configuration is applied.
        /// </summary>
        [Fact]
        public void ProjectDeletedInACancelledProjectDialogKeepsItsDataOnApply()
        {
            using (var config = ConfigWithQ1Data(false))
            {
                config.ConfigProjectIdsCommand.Execute(null);
                Assert.True(config.OnApply());
            }
            Assert.NotEmpty(Directory.GetFiles(GlobalConfig.MainConfig.Paths.DataLogsBasePath, "*.csv", SearchOption.AllDirectories));
        }

        /// <summary>
        /// A loaded station configuration whose first entry names a station that does not exist
        /// still applies the valid entry after it.
        /// </summary>
        [Fact]
        public void LoadedStationConfigAppliesTheValidStationAfterAnInvalidOne()
        {
            var station = Station1();
            string file = Path.Combine(GlobalConfig.ConfigPath, "stations.xml");
            var loaded = new LttTestStationsConfig();
            loaded.TestStations.Add(new LttTestStationConfig { DisplayIndex = 99, DutName = "D9", DutType = "T1", Group = "G1" });
            loaded.TestStations.Add(new LttTestStationConfig { DisplayIndex = 11, ProjectID = "Q1", TestOrderId = "O1", DutName = "D9", DutType = "T1", Group = "G1" });
            GlobalConfig.Save(file, loaded);
            ((DialogServiceMock)ServiceLocator.Resolve<IDialogService>()).PresetFileName = file;
            using (var config = new TestStationConfigViewModel(stations, new TestGroupCollection { new TestGroupViewModel(0, station.TestGroup.TestGroupId, stations, null) }))
            {
                config.LoadCommand.Execute(null);
                Assert.Equal("D9", station.DUT.Name);
            }
        }

        [Fact]
        public void DataTransferToAShareFindsTheProjectAndCopiesTheDutsFilesAndMeasurementExport()
        {
            Station1();
            var history = ServiceLocator.Resolve<IHistoryDataService>();
            history.AddData(1, new HistoryDataContainer("x", HistoryInfoCategory.INFO));
            var spec = new TestContainerSpec { ProjectID = "Q1", TestOrderID = "O1", DutType = "T1", DutName = "D1" };
            var csv = new MesDatCsvModel();
            csv.Initialize(GlobalConfig.MainConfig.Paths.DataLogsBasePath, ModelDirection.Writer);
            csv.CreateTestContainer(spec, false);
            csv.WriteMeasurement(spec, new MeasurementRecordSet());
            string measDb = GlobalConfig.DbName.Replace("LttConfig", "LttMeas");
            var meas = new MesDatDbModel(ConfigDb.Server, ConfigDb.User, ConfigDb.Password);
            meas.Initialize(measDb, ModelDirection.Writer);
            meas.CreateTestContainer(spec, false);
            meas.Dispose();
            Directory.CreateDirectory(GlobalConfig.MainConfig.Paths.CommLogsBasePath);
            string share = Directory.CreateDirectory(Path.Combine(DataPath, "share")).FullName;
            try
            {
                // The error overview is looked up in "Q1__O1 (LTT Results)", which only a file system
                // that ignores case finds.
                var vm = new DataTransferViewModel { ErrorOverviewIsChecked = false, NetworkBackupPath = share };
                Assert.Equal(new[] { "Q1" }, vm.Projects);
                vm.SelectedProject = "Q1";
                vm.SelectedTest = "O1";
                var done = new ManualResetEventSlim();
                vm.TransferFinished += (s, e) => done.Set();
                vm.NetworkTransferData();
                Assert.True(done.Wait(30000));

                string target = Path.Combine(share, "Q1__O1");
                Assert.True(File.Exists(Path.Combine(target, "Q1__O1 (LTT results)", "T1", "D1", Path.GetFileName(history.GetFullPath(1)))));
                Assert.True(File.Exists(Path.Combine(target, "Q1__O1 (Data logs)", "T1", "D1", "T1_D1.csv")));
                Assert.Single(Directory.GetFiles(target, measDb + "_Q1@O1_*.zip"));
            }
            finally
            {
                var dbService = new MySqlDbService();
                dbService.Connect(ConfigDb.Server, ConfigDb.User, ConfigDb.Password);
                dbService.ExecuteNonQuery("DROP DATABASE IF EXISTS `" + measDb + "`");
                dbService.Disconnect();
            }
        }

        /// <summary>
        /// The test configuration handed to the engine gives each group the parameters of its
        /// operation modes, those for every group included.
        /// </summary>
        [Fact]
        public void TestConfigExportListsTheParametersForEveryGroupUnderEachGroup()
        {
            using (var m = new LttConfigModel())
            {
                var om = m.InsertOperationMode("Run");
                om.OperationModeParameters.Add(new OperationModeParameter { Name = "All", Value = "1", Type = "NUMBER" });
                om.OperationModeParameters.Add(new OperationModeParameter { Name = "Own", Value = "2", Type = "NUMBER", TestGroup = m.TestGroups.Single() });
                m.SaveChanges();
            }
            string path = Path.Combine(DataPath, "TestConfig.xml");
            ServiceLocator.Resolve<IModelTransferService>().ExportTestConfig(path);
            var group = GlobalConfig.Load<LttTestConfig>(path, false).OpModeConfig.OperationModes.Single().TestGroups.Single();
            Assert.Equal(new[] { "All=1", "Own=2" }, group.Parameters.Select(x => x.Name + "=" + x.Value).OrderBy(x => x));
        }

        [Fact]
        public void LimitsExportedToExcelAndImportedBackUpdateAddAndDelete()
        {
            using (var m = new LttConfigModel())
            {
                var map = new Signal2DutType { DutType = m.DutTypes.Single(), Signal = new Signal { Name = "SIG" } };
                foreach (int id in new[] { 10, 60, 70 })
                    map.Limits.Add(new Limit { DutTypeId = map.DutType.DutTypeId, Name = "L" + id, ErrorNumber = id, NumVal1 = 1, NumVal2 = 2, Type = "GELE" });
                m.Signal2DutType.Add(map);
                m.SaveChanges();
            }
            string path = Path.Combine(DataPath, "limits.xlsx");
            Directory.CreateDirectory(DataPath);
            var transfer = ServiceLocator.Resolve<IModelTransferService>();
            transfer.ExportLimitDataToExcel(path);
            using (var package = new ExcelPackage(new FileInfo(path)))
            {
                var sheet = package.Workbook.Worksheets["T1"];
                // System limits (below 50) stay out of the export.
                Assert.Equal(3, sheet.Dimension.End.Row);
                Assert.Equal(new object[] { "SIG", 60.0, "L60", 1.0, 2.0 }, Enumerable.Range(1, 5).Select(c => sheet.Cells[2, c].Value));
                sheet.Cells[2, 5].Value = 3.0;
                sheet.DeleteRow(3);
                sheet.Cells[3, 1].Value = "SIG2";
                sheet.Cells[3, 2].Value = 80;
                sheet.Cells[3, 3].Value = "L80";
                sheet.Cells[3, 4].Value = 0.0;
                sheet.Cells[3, 5].Value = 5.0;
                package.Save();
            }
            using (var m = new LttConfigModel())
            {
                transfer.ImportLimitData(m, path);
                m.SaveChanges();
            }
            using (var m = new LttConfigModel())
                Assert.Equal(new[] { "L10 1-2 SIG", "L60 1-3 SIG", "L80 0-5 SIG2" },
                    m.Limits.Include("Signal2DutType.Signal").OrderBy(x => x.ErrorNumber).ToList()
                     .Select(x => x.Name + " " + x.NumVal1 + "-" + x.NumVal2 + " " + x.Signal2DutType.Signal.Name));
        }
    }

    public class ScannerTests
    {
        [Fact]
        public void ScansPairStationsAndDutsWithCablesAndMoveThemBetweenCables()
        {
            var scanner = new LTT.ViewModels.Dialogs.TestStationScanner.Scanner("S_", "C_", "D_");
            foreach (var code in new[] { "S_1", "C_1", "C_2", "D_7", "S_1", "C_2", "X", "S_2" })
                scanner.AddItem(code);
            // After a station a cable must follow.
            Assert.Throws<LTT.ViewModels.Dialogs.TestStationScanner.InvalidScannerInputException>(() => scanner.AddItem("D_9"));

            Assert.Equal(new[] { "|C_1|", "S_1|C_2|D_7", "S_2||" }, scanner.GetResults().Select(x => x.Station.Name + "|" + x.Cable.Name + "|" + x.DUT.Name));
            Assert.Equal(1, scanner.GetResults()[1].StationId);
            scanner.AbortCurrentScan();
            Assert.Equal(2, scanner.GetResults().Count);
        }

        [Fact]
        public void AbortAfterAMoveKeepsTheCableLeftBehind()
        {
            var scanner = new LTT.ViewModels.Dialogs.TestStationScanner.Scanner("S_", "C_", "D_");
            foreach (var code in new[] { "S_1", "C_1", "C_2", "D_7", "S_1", "C_2" })
                scanner.AddItem(code);
            scanner.AbortCurrentScan();
            Assert.Equal(new[] { "|C_1|", "S_1|C_2|D_7" }, scanner.GetResults().Select(x => x.Station.Name + "|" + x.Cable.Name + "|" + x.DUT.Name));
        }
    }
}
