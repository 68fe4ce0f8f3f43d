using System;
using System.IO;
using System.Linq;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Config.VariableResolver;
using Xunit;

namespace RENDANOR.Tests.Config
{
    public class ConfigClassesTests
    {
        /// <summary>
        /// Six modules. Only PS1 has a driver path and a parameter. The other names probe type and
        /// index parsing.
        /// </summary>
        private static LttModulesConfig Modules()
        {
            var config = new LttModulesConfig();
            config.Modules.Add(new ModConfig { Name = "PS1", Path = @".\lib\RENDANOR.Mod\RENDANOR.Mod.PS.Sim.lvlibp" });
            config.Modules.Add(new ModConfig { Name = "PS12" });
            config.Modules.Add(new ModConfig { Name = "PSU" });
            config.Modules.Add(new ModConfig { Name = "TS1" });
            config.Modules.Add(new ModConfig { Name = "TCC1" });
            config.Modules.Add(new ModConfig { Name = "UPS" });
            config.Modules[0].Parameters.Add(new ModParam { Name = "MinVoltage", Value = "9" });
            return config;
        }

        [Fact]
        public void ModuleParameterLookups()
        {
            var config = Modules();
            // The module type is the letter part of the name, matched whole. PSU and UPS are not
            // PS, and TCC1 is not TS.
            Assert.Equal(new[] { "PS1", "PS12" }, config.GetModuleNames(ModuleType.PS));
            Assert.Equal(new[] { "TS1" }, config.GetModuleNames(ModuleType.TS));
            // The index is the trailing number, so "PS12" gives 12. A name with no digits gives 0.
            Assert.Equal(12, LttModulesConfig.GetModuleIndex("PS12"));
            Assert.Equal(0, LttModulesConfig.GetModuleIndex("UPS"));

            Assert.Equal("9", config.GetModuleParamValue("PS1", "MinVoltage"));
            // A missing parameter and a missing module both read as null.
            Assert.Null(config.GetModuleParamValue("PS1", "MaxVoltage"));
            Assert.Null(config.GetModuleParamValue("PS7", "MinVoltage"));
            Assert.False(config.ModuleParamValueExists("UPS", "MsToWaitBeforeShutdown"));

            config.SetModuleParamValue("PS1", "MinVoltage", "8");
            // Setting a parameter the module lacks adds it.
            config.SetModuleParamValue("PS1", "MaxVoltage", "16");
            // Setting on a module that does not exist adds nothing; the module count below stays
            // at 6.
            config.SetModuleParamValue("PS7", "MaxVoltage", "16");
            Assert.Equal("8", config.GetModuleParamValue("PS1", "MinVoltage"));
            Assert.True(config.ModuleParamValueExists("PS1", "MaxVoltage"));
            Assert.Equal(6, config.Modules.Count);

            // Template and cache look drivers up by their display name inside the driver path.
            Assert.Equal(2, config.GetModuleParams("PS.Sim").Count);
            // After the sets, PS1 holds MinVoltage and MaxVoltage. No driver path contains
            // "PS.Real", so that lookup is empty.
            Assert.Empty(config.GetModuleParams("PS.Real"));
            var cache = new LttModConfigParamCache();
            cache.SetModuleParameters(config.Modules[0]);
            config.SetModuleParamValue("PS1", "MinVoltage", "1");
            // Caching the same module again must leave a single MinVoltage entry holding the newer
            // value "1".
            cache.SetModuleParameters(config.Modules[0]);
            Assert.Equal("1", cache.GetModuleParams("PS1", "PS.Sim").Single(x => x.Name == "MinVoltage").Value);
            // A module name that was never cached gives null, not an empty list.
            Assert.Null(cache.GetModuleParams("PS2", "PS.Sim"));
        }

        [Fact]
        public void HistoryColumnIdsAndIndexes()
        {
            var config = new LttHistoryColumnConfig();
            config.CreateDefaultConfiguration();
            // Two columns share the Step ID; lookups by ID take the first one, "Heater" at index
            // 0.
            config.ColumnDefinitions.Insert(0, new HistoryColumnDefinition { ID = HistoryColumnID.Step, ColumnName = "Heater" });
            config.ColumnDefinitions.Add(new HistoryColumnDefinition { ID = HistoryColumnID.Step, ColumnName = "Fan" });
            config.CategoryDefinitions.Single(x => x.ID == HistoryInfoCategory.ERROR).Value = "Fehler";
            config.CategoryDefinitions.RemoveAll(x => x.ID == HistoryInfoCategory.DEBUG);

            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            GlobalConfig.Save(path, config);
            // Saving and loading back checks that types, formats and category names survive the
            // XML.
            config = GlobalConfig.Load<LttHistoryColumnConfig>(path, false);
            File.Delete(path);

            Assert.Equal(0, config.GetIndex(HistoryColumnID.Step));
            Assert.Equal("Heater", config.GetName(HistoryColumnID.Step));
            // Time sits at index 2 because the insert at 0 shifted the default columns up by one.
            Assert.Equal(2, config.GetIndex(HistoryColumnID.Time));
            Assert.Equal(typeof(DateTime), config.ColumnDefinitions[2].Type);
            Assert.Equal("HH:mm:ss.fff", config.ColumnDefinitions[2].Format);
            Assert.Equal(typeof(string), config.ColumnDefinitions[3].Type);
            // An ID with no column gives -1 and a null name.
            Assert.Equal(-1, config.GetIndex(HistoryColumnID.undefined));
            Assert.Null(config.GetName(HistoryColumnID.undefined));
            Assert.Equal("Fehler", config.GetCategoryName(HistoryInfoCategory.ERROR));
            // A removed category falls back to its enum name.
            Assert.Equal("DEBUG", config.GetCategoryName(HistoryInfoCategory.DEBUG));
            // Every listed ID must parse as a HistoryColumnID, which keeps the list and the enum
            // in step.
            Assert.All(LttHistoryColumnConfig.GetAvailableColumnIds(), id => Enum.Parse(typeof(HistoryColumnID), id));
        }

        [Fact]
        public void HasOutputTypeSetAndSchemaParameter()
        {
            var config = new LttDataRecordingConfig { RecordCycles = 100, RecordTCC = 5 };
            // None counts as unset both before and after other flags are set.
            Assert.False(config.HasOutputTypeSet(LttDataRecordingConfig.RecordingOutputTypeEnum.None));
            Assert.False(config.HasOutputTypeSet(LttDataRecordingConfig.RecordingOutputTypeEnum.Database));
            config.RecordingOutputType = LttDataRecordingConfig.RecordingOutputTypeEnum.Csv | LttDataRecordingConfig.RecordingOutputTypeEnum.Mdf4;
            Assert.True(config.HasOutputTypeSet(LttDataRecordingConfig.RecordingOutputTypeEnum.Csv));
            Assert.True(config.HasOutputTypeSet(LttDataRecordingConfig.RecordingOutputTypeEnum.Mdf4));
            Assert.False(config.HasOutputTypeSet(LttDataRecordingConfig.RecordingOutputTypeEnum.Database));
            Assert.False(config.HasOutputTypeSet(LttDataRecordingConfig.RecordingOutputTypeEnum.None));

            // Parameter follows the schema: 0 by default, RecordCycles (100) under RecordByCycle,
            // RecordTCC (5) under RecordByTcc.
            Assert.Equal(0, config.Parameter);
            config.RecordingSchema = LttDataRecordingConfig.RecordingSchemaEnum.RecordByCycle;
            Assert.Equal(100, config.Parameter);
            config.RecordingSchema = LttDataRecordingConfig.RecordingSchemaEnum.RecordByTcc;
            Assert.Equal(5, config.Parameter);

            config.Limits.Add(120);
            config.Measurements.Add(new LttDataRecordingConfig.RecordedMeasurement { ID = 120, Name = "U1" });
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            GlobalConfig.Save(path, config);
            config = GlobalConfig.Load<LttDataRecordingConfig>(path, false);
            File.Delete(path);
            Assert.True(config.HasOutputTypeSet(LttDataRecordingConfig.RecordingOutputTypeEnum.Mdf4));
            Assert.Contains(120, config.Limits);
            // ContainsMeasurement matches on measurement ID, and ID 120 survives the XML round
            // trip.
            Assert.True(config.ContainsMeasurement(120));
            Assert.False(config.ContainsMeasurement(121));
        }

        [Fact]
        public void LimitConfigCompare()
        {
            // Builds signal U1 with a numeric Range limit (ID 100, 1 .. max V) and a string State
            // limit whose ID varies.
            LttLimitConfig Config(double max, int extraId)
            {
                var config = new LttLimitConfig { DutType = "DT1" };
                var signal = new LttLimitConfig.Signal { Name = "U1" };
                signal.Limits.Add(new LttLimitConfig.Limit { Name = "Range", ID = 100, NumVal1 = 1, NumVal2 = max, Unit = "V" });
                signal.Limits.Add(new LttLimitConfig.Limit { Name = "State", ID = extraId, Type = LimitDataType.STRING, StringVal = "ON" });
                config.AddSignal(signal);
                return config;
            }

            var current = Config(5.5, 101);
            var last = Config(5, 102);
            // Limits pair up by ID. Range changes value; 101 is new, so its old value is empty;
            // 102 is gone, so its new value is empty. That makes three changes.
            var changes = current.Compare(last);
            Assert.Equal(3, changes.Count);
            Assert.Equal("U1 @ Range (100)", changes[0].ItemName);
            // A numeric limit renders as "NumVal1 .. NumVal2 Unit", for example 1 .. 5.5 V.
            Assert.Equal("1 .. 5.5 V", changes[0].NewValue);
            Assert.Equal("1 .. 5 V", changes[0].OldValue);
            Assert.Equal("", changes[1].OldValue);
            Assert.Equal("ON", changes[2].OldValue);
            Assert.Equal("", changes[2].NewValue);
            // Identical configurations give no changes.
            Assert.Empty(current.Compare(Config(5.5, 101)));

            // Removal matches signal, limit name and ID, leaving only the State limit with ID 101.
            current.RemoveLimit(new LimitData { SignalName = "U1", LimitName = "Range", ID = 100 });
            Assert.Equal(101, current.Signals[0].Limits.Single().ID);
            current.RemoveSignal("U1");
            Assert.Empty(current.GetSignalNames());
            Assert.Equal(LimitDataType.NUMERIC, (LimitDataType)Enum.Parse(typeof(LimitDataType), "NUMERIC"));
        }

        [Fact]
        public void TestConfigCompareAndOpModeName()
        {
            var current = new LttTestConfig { DutTypes = "DT1,DT2" };
            current.TestStationConfig.TestStations.Add(new LttTestStationConfig { DisplayIndex = 1, DutName = "D1" });
            var last = new LttTestConfig { DutTypes = "DT1" };
            last.TestStationConfig.TestStations.Add(new LttTestStationConfig { DisplayIndex = 1, DutName = "D1" });
            // Only DutTypes differs; equal station lists add no entries.
            var change = Assert.Single(current.Compare(last));
            Assert.Equal("DutTypes", change.ItemName);
            // The "OPMODE " prefix is stripped. Text without it passes through unchanged, and null
            // gives "".
            Assert.Equal("Heat", LttTestConfig.GetOpModeName("OPMODE Heat"));
            Assert.Equal("Idle", LttTestConfig.GetOpModeName("Idle"));
            Assert.Equal("", LttTestConfig.GetOpModeName(null));
        }

        [Fact]
        public void ResolvePatternWithEachVariable()
        {
            var data = new VariableResolverData
            {
                ProjectID = "P1",
                TestOrderID = "T2",
                DutType = "DT",
                DutName = "D7",
                DateAndTime = new DateTime(2024, 3, 5, 14, 7, 9)
            };
            // DATE renders as yyyyMMdd and TIME as HHmmss, so 5 March 2024 14:07:09 gives 20240305
            // and 140709.
            Assert.Equal("P1/T2/DT_D7_20240305_140709.csv",
                new VariableResolver().Resolve("{PROJECT_ID}/{TEST_ORDER_ID}/{DUT_TYPE}_{DUT_NAME}_{DATE}_{TIME}.csv", data));
            // A variable with no value resolves to the empty string.
            Assert.Equal("limits_.xml", new VariableResolver().Resolve("limits_{DUT_NAME}.xml", new VariableResolverData()));
        }

        [Fact]
        public void SystemErrorTexts()
        {
            Assert.Equal("Power fail", SystemError.GetSystemErrorText((int)LttSystemError.PowerFail));
            // A code with no text yields "SYS-" followed by the number.
            Assert.Equal("SYS-3", SystemError.GetSystemErrorText(3));
        }
    }
}
