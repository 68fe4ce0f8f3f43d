using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using NLog;
using RENDANOR.LTT;
using RENDANOR.Common;
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.DialogService;
using RENDANOR.LTT.Services.TestExecution;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.Dialogs;
using RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationOverview;
using RENDANOR.LTT.ViewModels.Main;
using RENDANOR.Tests.HistoryConverter;
using RENDANOR.Tests.ModelEF;
using Xunit;

namespace RENDANOR.Tests.Gui
{
    /// <summary>
    /// Jobs of 001's view models on the shipped configuration (copied to GlobalConfig.ConfigPath)
    /// and, where they need it, a fresh configuration database named as GlobalConfig names it.
    /// </summary>
    [Collection("LttConfigDb")]
    public class ViewModelJobTests
    {
        // Before the test methods are compiled: they name classes whose fields are WPF types.
        public ViewModelJobTests() => WpfShell.Register();

        /// <summary>
        /// A UI thread's synchronisation context as async void uses it: posted work waits until
        /// RunUntilError runs it, which returns the first error thrown.
        /// </summary>
        sealed class UiThread : System.Threading.SynchronizationContext
        {
            readonly System.Collections.Concurrent.BlockingCollection<Action> posts = new System.Collections.Concurrent.BlockingCollection<Action>();

            public override void Post(System.Threading.SendOrPostCallback d, object state) => posts.Add(() => d(state));

            public Exception RunUntilError()
            {
                while (posts.TryTake(out Action next, 60000))
                    try { next(); } catch (Exception e) { return e; }
                return null;
            }
        }

        static ConfigDb ShippedConfig()
        {
            Config.GlobalConfigTests.InstallShippedConfig();
            GlobalConfig.LoadMainConfig(true);
            Bootstrap.AppLog = LogManager.GetLogger("ltt.app");
            var db = new ConfigDb(false);
            GlobalConfig.MainConfig.DbSettings.ConfigDbServer = ConfigDb.Server;
            GlobalConfig.MainConfig.DbSettings.ConfigDbUser = ConfigDb.User;
            GlobalConfig.MainConfig.DbSettings.ConfigDbPass = ConfigDb.Password;
            GlobalConfig.MainConfig.LttSettings.ProjectName = LttConfigModel.DbName;
            LttConfigModel.DbName = GlobalConfig.DbName;
            db.CreateFromScript();
            return db;
        }

        /// <summary>
        /// A backup compares equal to the station it came from; an archive of another station
        /// (own LttNumber, other history columns, no test data) differs only where it should.
        /// </summary>
        [Fact]
        public void ConfigurationHashesCompareWithBackup()
        {
            using (ShippedConfig())
            {
                string ini = GlobalConfig.MainConfig.Paths.LttStationGlobalsIniFile;
                Directory.CreateDirectory(Path.GetDirectoryName(ini));
                File.WriteAllText(ini, "[StationGlobals]\r\n");
                string work = Path.Combine(Path.GetTempPath(), "cm_" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(work);
                try
                {
                    var manager = new ConfigManager();
                    manager.CalculateHashes();
                    manager.CalculateHashes();
                    string backup = manager.CreateBackup(Path.Combine(work, "backup.zip"));

                    var same = manager.CompareConfigWith(backup);
                    Assert.Equal(10, same.Count);
                    Assert.All(same, x => Assert.Equal(HashResultStatus.Equal, x.Status));
                    Assert.Equal(manager.GlobalHash, manager.OtherGlobalHash);
                    Assert.NotEqual(manager.GlobalHash, manager.GlobalHashNoTestData);

                    string other = Path.Combine(work, "other");
                    ZipFile.ExtractToDirectory(backup, other);
                    string main = Path.Combine(other, GlobalConfig.MainConfigFileName);
                    var mainConfig = GlobalConfig.Load<LttMainConfig>(main, false);
                    mainConfig.LttSettings.LttNumber = 99;
                    GlobalConfig.Save(main, mainConfig);
                    string history = Path.Combine(other, GlobalConfig.MainConfig.Paths.HistoryConfigFileName);
                    File.WriteAllText(history, File.ReadAllText(history).Replace("ColumnName=\"Comment\"", "ColumnName=\"Remark\""));
                    File.Delete(Path.Combine(other, "db_runtime_config.sql"));
                    ZipFile.CreateFromDirectory(other, Path.Combine(work, "other.zip"));

                    var diff = manager.CompareConfigWith(Path.Combine(work, "other.zip"));
                    Assert.Equal(HashResultStatus.Equal, diff.Single(x => x.Name == "Main configuration").Status);
                    Assert.Equal(HashResultStatus.NotEqual, diff.Single(x => x.Name == "History configuration").Status);
                    Assert.Equal(HashResultStatus.Missing, diff.Single(x => x.Name == "Test data").Status);
                    Assert.Equal(8, diff.Count(x => x.Status == HashResultStatus.Equal));
                    Assert.NotEqual(manager.GlobalHashNoTestData, manager.OtherGlobalHashNoTestData);

                    // A fresh dump of the unchanged database, a second later, still equals the backup.
                    System.Threading.Thread.Sleep(1000);
                    var fresh = new ConfigManager();
                    fresh.CalculateHashes();
                    Assert.All(fresh.CompareConfigWith(backup), x => Assert.Equal(HashResultStatus.Equal, x.Status));

                    // Import on a new installation (no backup folder beside the program yet), confirmed
                    // by the dialog service mock: the changed file is restored and a restart asked for.
                    string safety = Path.Combine(GlobalConfig.ExePath, "backup");
                    if (Directory.Exists(safety))
                        Directory.Delete(safety, true);
                    File.WriteAllText(ini, "[Changed]\r\n");
                    typeof(ViewModelBase).GetField("_isInDesignMode", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, (bool?)false);
                    ServiceLocator.RegisterSingleton<IDialogService, DialogServiceMock>();
                    var restart = new System.Threading.ManualResetEventSlim();
                    var vm = new ConfigManagerViewModel { ImportPath = backup };
                    vm.RequestRestartApplication += restart.Set;
                    vm.ImportCommand.Execute(null);
                    Assert.True(restart.Wait(60000));
                    Assert.Equal("[StationGlobals]\r\n", File.ReadAllText(ini));
                    Assert.Single(Directory.GetFiles(safety, "*_ImportBackup_*.zip"));

                    // An archive that is no zip: the import fails, the dialog is no longer busy and
                    // the error goes to the UI thread, whose handler reports it.
                    Directory.Delete(safety, true);
                    File.WriteAllText(Path.Combine(work, "bad.zip"), "no zip");
                    vm.ImportPath = Path.Combine(work, "bad.zip");
                    var ui = new UiThread();
                    var before = System.Threading.SynchronizationContext.Current;
                    System.Threading.SynchronizationContext.SetSynchronizationContext(ui);
                    vm.ImportCommand.Execute(null);
                    System.Threading.SynchronizationContext.SetSynchronizationContext(before);
                    Assert.IsType<InvalidDataException>(ui.RunUntilError());
                    Assert.False(vm.IsBusy);
                }
                finally
                {
                    Directory.Delete(work, true);
                    // What the configuration manager leaves in the temp folder.
                    if (Directory.Exists(Path.Combine(Path.GetTempPath(), "RendanorLttBackupFiles")))
                        Directory.Delete(Path.Combine(Path.GetTempPath(), "RendanorLttBackupFiles"), true);
                    foreach (var file in Directory.GetFiles(Path.GetTempPath(), "hashltt_*.xml"))
                        File.Delete(file);
                }
            }
        }

        /// <summary>
        /// A second backup of the same manager holds the configuration as it is then.
        /// </summary>
        [Fact]
        public void SecondBackupHoldsTheCurrentConfiguration()
        {
            using (ShippedConfig())
            {
                string ini = GlobalConfig.MainConfig.Paths.LttStationGlobalsIniFile;
                Directory.CreateDirectory(Path.GetDirectoryName(ini));
                File.WriteAllText(ini, "[StationGlobals]\r\n");
                string work = Path.Combine(Path.GetTempPath(), "cm_" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(work);
                try
                {
                    var manager = new ConfigManager();
                    manager.CreateBackup(Path.Combine(work, "first.zip"));
                    File.WriteAllText(ini, "[Changed]\r\n");
                    string second = manager.CreateBackup(Path.Combine(work, "second.zip"));
                    ZipFile.ExtractToDirectory(second, Path.Combine(work, "second"));
                    Assert.Equal("[Changed]\r\n", File.ReadAllText(Path.Combine(work, "second", Path.GetFileName(ini))));
                }
                finally
                {
                    Directory.Delete(work, true);
                    if (Directory.Exists(Path.Combine(Path.GetTempPath(), "RendanorLttBackupFiles")))
                        Directory.Delete(Path.Combine(Path.GetTempPath(), "RendanorLttBackupFiles"), true);
                }
            }
        }

        /// <summary>
        /// An overview file read back into stations and written again from the overview data
        /// built on them gives the same file: header rows per station, error rows with counts only (the
        /// error text written as "text @ description").
        /// The stations read their orders from the configuration database. It is saved where F4 saves it,
        /// into the project's and order's folder, which does not exist yet.
        /// </summary>
        [Fact]
        public void StationOverviewCsvReadsBackAndWritesTheSame()
        {
            // Not in a designer; the designer property it is read from is WPF's.
            typeof(ViewModelBase).GetField("_isInDesignMode", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, (bool?)false);
            string file = Path.GetTempFileName();
            string dir = Path.Combine(Path.GetTempPath(), "ov_" + Guid.NewGuid().ToString("N"));
            using (ShippedConfig())
            try
            {
                GlobalConfig.MainConfig.Paths.ErrorOverviewBasePath = Path.Combine(dir, "{PROJECT_ID}", "{TEST_ORDER_ID}");
                var r = RENDANOR.LTT.Resources.Resources.ResourceManager;
                string text = string.Join("\r\n",
                    "P1; ; ; ; ",
                    r.GetString("TXT_TEST_STATION") + "; ; 11; 12; ",
                    r.GetString("TXT_PROJECT_ID") + "; ; P1; P1; ",
                    r.GetString("TXT_TESTORDER_ID") + "; ; O1; O2; ",
                    r.GetString("TXT_CABLE_ID") + "; ; C1; C2; ",
                    r.GetString("TXT_VIBRATION_AXIS") + "; ; X; Y; ",
                    r.GetString("TXT_DUT_TYPE") + "; ; T1; T2; ",
                    r.GetString("TXT_DUT_NAME") + "; ; D1; D2; ",
                    r.GetString("TXT_RUNTIME_CYCLE_COUNTER") + "; ; 01:02:03 h | 7; 00:00:05 h | 1; ",
                    r.GetString("TXT_TEMP_ERR_COUNT_LAST_RESET") + "; ; 05.01.24 10:20:30; 06.01.24 11:00:00; ",
                    r.GetString("TXT_ERROR_NUMBER") + "; " + r.GetString("TXT_ERROR_TEXT") + "; ; ; ",
                    "60; Overheat@Too hot; 3; ; ",
                    "70; Undervoltage@Too low; ; 2; ");
                File.WriteAllText(file, text);

                var manager = new TestStationOverviewFileManager("");
                manager.Import(file);
                Assert.Equal("P1", manager.ProjectName);
                Assert.Equal(new[] { 11, 12 }, manager.TestStations.Select(x => x.TestStationDisplayIndex));
                Assert.Equal(3, manager.TestStations[0].DutErrorDataLookup[60].ErrorCount);

                var data = new TestStationOverviewData(manager.TestStations, manager.ProjectName, false);
                data.ShowTotalErrorCounters();
                string saved = manager.GetSavePathsForGlobalOverview(manager.TestStations)[0];
                manager.Export(data.TestStations, data.Errors, saved);
                Assert.Equal(text.Replace("@", " @ "), File.ReadAllText(saved).Replace(Environment.NewLine, "\r\n"));
            }
            finally
            {
                File.Delete(file);
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Errors of 012's Validate (two limits of a DUT type with one error number) stop
        /// MainViewModel.Validate with the configuration error.
        /// </summary>
        [Fact]
        public void ValidateThrowsTheModelsErrors()
        {
            typeof(ViewModelBase).GetField("_isInDesignMode", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, (bool?)false);
            using (ShippedConfig())
            {
                ServiceLocator.RegisterSingleton<ITestExecController, TsControllerMock>();
                ServiceLocator.RegisterSingleton<ICommandRegistry, CommandRegistry>();
                using (var m = new LttConfigModel())
                {
                    var map = new Signal2DutType { DutType = ConfigDb.Seed(m).DUT.DutType, Signal = new Signal { Name = "S1" } };
                    foreach (var name in new[] { "L1", "L2" })
                        m.Limits.Add(new Limit { Signal2DutType = map, ErrorNumber = 5, Name = name });
                    m.SaveChanges();
                }
                var vm = (MainViewModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MainViewModel));
                var e = Assert.Throws<CustomException>(() => vm.Validate());
                Assert.Contains("TXT_VALIDATION_DUP_LIMITS {0}: 5", e.Message);
            }
        }

        /// <summary>
        /// Applying the recording settings keeps a record for every DUT type of an error number
        /// whose text differs between DUT types, also for two types that share one text.
        /// </summary>
        [Fact]
        public void RecordingApplyKeepsEveryDutTypeOfAnErrorNumber()
        {
            typeof(ViewModelBase).GetField("_isInDesignMode", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, (bool?)false);
            using (ShippedConfig())
            {
                using (var m = new LttConfigModel())
                {
                    var s1 = new Signal { Name = "S1" };
                    var s2 = new Signal { Name = "S2" };
                    foreach (var type in new[] { "A", "B", "C" })
                        m.Limits.Add(new Limit { Signal2DutType = new Signal2DutType { DutType = new DutType { Name = type }, Signal = type == "C" ? s2 : s1 }, ErrorNumber = 120, Name = "Max" });
                    m.SaveChanges();
                }
                new DataRecordingConfigViewModel(false).OnApply();
                Assert.Equal(new[] { "A", "B", "C" }, GlobalConfig.LoadDataRecordingConfig().Measurements.Select(x => x.DutType).OrderBy(x => x));
            }
        }

        /// <summary>
        /// The shipped settings open with the error numbers from 50 on selected; once all are
        /// deselected and applied, the dialog opens again with none selected.
        /// </summary>
        [Fact]
        public void RecordingKeepsAnAppliedEmptySelection()
        {
            typeof(ViewModelBase).GetField("_isInDesignMode", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, (bool?)false);
            using (ShippedConfig())
            {
                using (var m = new LttConfigModel())
                {
                    m.Limits.Add(new Limit { Signal2DutType = new Signal2DutType { DutType = new DutType { Name = "A" }, Signal = new Signal { Name = "S1" } }, ErrorNumber = 120, Name = "Max" });
                    m.SaveChanges();
                }
                var vm = new DataRecordingConfigViewModel(false);
                Assert.True(vm.Limits.Single().IsSelected);
                vm.Limits.Single().IsSelected = false;
                vm.OnApply();
                Assert.False(new DataRecordingConfigViewModel(false).Limits.Single().IsSelected);
            }
        }

        /// <summary>
        /// Each table of conflicting limits is headed by the DUT type it belongs to.
        /// </summary>
        [Fact]
        public void LimitGeneratorInfoHeadsEachTableWithItsDutType()
        {
            typeof(ViewModelBase).GetField("_isInDesignMode", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, (bool?)false);
            var info = new LimitGeneratorInfo { DutType = new DutType { Name = "T1" } };
            info.GeneratedErrorNumbers.Add(100);
            info.ConflictingSignals.Add(new Signal { Name = "S1" });
            info.ConflictingLimits.Add(new Limit { ErrorNumber = 100, Name = "Max" });
            var vm = new LimitGeneratorInfoViewModel(new[] { info }.ToList());
            Assert.Equal(RENDANOR.LTT.Resources.Resources.TXT_DUT_TYPE + ": T1", vm.ListData.Single().HeaderText);
        }

        [Fact]
        public void CommandRegistryClearEmptiesTheContextMenu()
        {
            var registry = new CommandRegistry();
            registry.Add(new UiCommand("CMD_A", "A", new DelegateCommand(p => { })), true, true);
            registry.Clear();
            Assert.Empty(registry.ContextMenuCommands);
            registry.Add(new UiCommand("CMD_A", "A", new DelegateCommand(p => { })), false, true);
            Assert.Single(registry.ContextMenuCommands);
        }
    }
}
