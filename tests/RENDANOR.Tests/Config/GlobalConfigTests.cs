using System;
using System.IO;
using System.Linq;
using System.Xml;
using RENDANOR.LTT.Config;
using Xunit;

namespace RENDANOR.Tests.Config
{
    /// <summary>
    /// Start-up of a job: the shipped "LTT Config" folder of 001 is put where GlobalConfig.ConfigPath
    /// points and loaded the way Bootstrap and the result processor load it.
    /// </summary>
    public class GlobalConfigTests
    {
        /// <summary>The configuration folder that ships with 001, found above the test assembly.</summary>
        internal static string ShippedConfigFolder()
        {
            var dir = new DirectoryInfo(GlobalConfig.ExePath);
            while (!Directory.Exists(Path.Combine(dir.FullName, "001_RENDANORLTT", "LTT Config")))
                dir = dir.Parent;
            return Path.Combine(dir.FullName, "001_RENDANORLTT", "LTT Config");
        }

        /// <summary>Copies the shipped configuration to where GlobalConfig looks for it.</summary>
        internal static void InstallShippedConfig()
        {
            Directory.CreateDirectory(GlobalConfig.ConfigPath);
            foreach (string file in Directory.GetFiles(ShippedConfigFolder()))
                File.Copy(file, Path.Combine(GlobalConfig.ConfigPath, Path.GetFileName(file)), true);
        }

        [Fact]
        public void ShippedConfigurationLoadsAndRoundTrips()
        {
            InstallShippedConfig();
            GlobalConfig.LoadMainConfig(true);

            var paths = GlobalConfig.MainConfig.Paths;
            Assert.Equal(Path.Combine(GlobalConfig.ConfigPath, "ltt_modules_config.xml"), paths.ModuleConfigFile);
            Assert.Equal("ltt_history_config.xml", paths.HistoryConfigFileName);
            Assert.EndsWith(Path.DirectorySeparatorChar.ToString(), paths.LimitFilesBasePath);
            Assert.Equal("limits_{DUT_TYPE}.xml", paths.LimitFilePattern);
            Assert.Equal(new[] { "PS1" }, GlobalConfig.ModulesConfig.GetModuleNames(ModuleType.PS));
            Assert.Equal(LttHistoryColumnConfig.GetAvailableColumnIds().Count() - 2, GlobalConfig.LoadHistoryConfig().ColumnDefinitions.Count);
            Assert.False(GlobalConfig.LoadDataRecordingConfig().HasOutputTypeSet(LttDataRecordingConfig.RecordingOutputTypeEnum.Csv));
            Assert.Empty(GlobalConfig.LoadMesSyConfig().GetItemNames("ANALOG"));
            Assert.StartsWith("LttConfig_", GlobalConfig.DbName);

            // The changed configuration is written and read back, and the test sequence tool still
            // finds the measurement system version in it.
            GlobalConfig.MainConfig.LttSettings.MessyVersion = 2.1;
            GlobalConfig.MainConfig.Flags.TestSequenceFile = "main.seq";
            GlobalConfig.SaveMainConfig();
            GlobalConfig.BackupMainConfig();
            var loaded = GlobalConfig.Load<LttMainConfig>(GlobalConfig.MainConfigFile, false);
            Assert.Equal("main.seq", loaded.Flags.TestSequenceFile);
            Assert.Equal(paths.HistoryFilesBasePath, loaded.Paths.HistoryFilesBasePath);
            var doc = new XmlDocument();
            doc.Load(GlobalConfig.MainConfigFile);
            Assert.Equal("2.1", doc.SelectSingleNode("LttMainConfig/LttSettings/MessyVersion").InnerText);

            // A broken file fails to load; the backup taken after the last good load restores it.
            File.WriteAllText(GlobalConfig.MainConfigFile, "<LttMainConfig>");
            Assert.ThrowsAny<Exception>(() => GlobalConfig.LoadMainConfig(true));
            Assert.True(GlobalConfig.RestoreMainConfig());
            GlobalConfig.LoadMainConfig(true);
            Assert.Equal("main.seq", GlobalConfig.MainConfig.Flags.TestSequenceFile);
        }

        [Fact]
        public void LoadCreatesMissingFileOnlyWhenAsked()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            Assert.Throws<FileNotFoundException>(() => GlobalConfig.Load<LttModConfigParamCache>(path, false));
            Assert.Empty(GlobalConfig.Load<LttModConfigParamCache>(path, true).Entries);
            Assert.True(File.Exists(path));
            File.Delete(path);
        }
    }
}
