using System.IO;
using System.Xml.Serialization;

namespace RENDANOR.LTT.Config
{
    /// <summary>
    /// The main configuration, ltt_main_config.xml in GlobalConfig.ConfigPath. The test sequence
    /// tool reads LttMainConfig/LttSettings/MessyVersion from the same file.
    /// </summary>
    public class LttMainConfig
    {
        public LttMainConfigLttSettings LttSettings { get; set; } = new LttMainConfigLttSettings();
        public LttMainConfigDatabaseSettings DbSettings { get; set; } = new LttMainConfigDatabaseSettings();
        public LttMainConfigGuiSettings GuiSettings { get; set; } = new LttMainConfigGuiSettings();
        public LttMainConfigFlags Flags { get; set; } = new LttMainConfigFlags();
        public LttMainConfigPaths Paths { get; set; } = new LttMainConfigPaths();
        public LttMainConfigMiscSettings MiscSettings { get; set; } = new LttMainConfigMiscSettings();
        public LttMainConfigOpcSettings OpcSettings { get; set; } = new LttMainConfigOpcSettings();
        public LttMainConfigBackupSettings BackupSettings { get; set; } = new LttMainConfigBackupSettings();
        public LttMainConfigScannerSettings ScannerSettings { get; set; } = new LttMainConfigScannerSettings();
    }

    public class LttMainConfigLttSettings
    {
        public int LttNumber { get; set; }
        public string ProjectName { get; set; } = "";
        /// <summary>
        /// Measurement system version: 1, 2 or 2.1.
        /// </summary>
        public double MessyVersion { get; set; } = 2;
    }

    /// <summary>
    /// Server and login of the configuration database; a new instance holds the local server's
    /// defaults.
    /// </summary>
    public class LttMainConfigDatabaseSettings
    {
        public string ConfigDbServer { get; set; } = "localhost";
        public string ConfigDbUser { get; set; } = "root";
        public string ConfigDbPass { get; set; } = "";
    }

    public class LttMainConfigGuiSettings
    {
        /// <summary>
        /// Culture name, e.g. "en-US".
        /// </summary>
        public string Language { get; set; } = "en-US";
        public string Skin { get; set; } = "";
        public int NumColumnsForRuntimeValues { get; set; } = 2;
        /// <summary>
        /// Width of a station tile, a number in invariant format.
        /// </summary>
        public string TestStationDisplayWidth { get; set; } = "300";
    }

    public class LttMainConfigFlags
    {
        public string TestSequenceFile { get; set; } = "";
        public bool AutoLoadTestplan { get; set; }
        public bool AutoUpdateTestplan { get; set; }
        public bool SpecialMode { get; set; }
        public bool ShowErrorStatusColors { get; set; }
        public bool DeleteUnusedDutErrors { get; set; }
        public bool AllowDuplicateExternalErrorNumbers { get; set; }
        public bool StationRuntimeControlledByTestplan { get; set; }
        /// <summary>
        /// "Global" stops a station on its total error count, anything else on the temporary one.
        /// </summary>
        public string ErrCounterUsedForTestStop { get; set; } = "Global";
        /// <summary>
        /// "Stop" stops a station when an error limit is reached.
        /// </summary>
        public string MaxErrorStopBehaviour { get; set; } = "Stop";
        /// <summary>
        /// "Terminate" terminates a station at its maximum runtime.
        /// </summary>
        public string MaxRuntimeStopBehaviour { get; set; } = "Stop";
        /// <summary>
        /// Cycles without a testplan error after which its counter is reset; 0 never.
        /// </summary>
        public int TestplanErrorCounterReset { get; set; }
        public bool AutoSaveOverview { get; set; }
        /// <summary>
        /// Seconds between two automatic saves of the error overview.
        /// </summary>
        public int AutoSaveOverviewCoolDownTime { get; set; } = 60;
        public bool PerformDailyBackup { get; set; }
        public int DailyBackupHour { get; set; }
    }

    /// <summary>
    /// Folders, files and file name patterns. Patterns take the variables of VariableResolver;
    /// base paths end with a separator because patterns are appended to them. Relative paths are
    /// taken from GlobalConfig.ConfigPath when the main configuration is loaded.
    /// </summary>
    public class LttMainConfigPaths
    {
        public string BasePath { get; set; }
        public string ToolsPath { get; set; }
        public string HelpFile { get; set; }
        public string SysLogsBasePath { get; set; }
        public string CommLogsBasePath { get; set; }
        public string HistoryBasePath { get; set; }
        public string HistoryFilesBasePath { get; set; }
        public string HistoryFilePattern { get; set; }
        public string DataLogsBasePath { get; set; }
        public string DataLogFilePattern { get; set; }
        public string ActionLogsBasePath { get; set; }
        public string ActionLogsFilesBasePath { get; set; }
        public string ActionLogFilePattern { get; set; }
        public string ErrorOverviewBasePath { get; set; }
        public string GlobalErrorOverviewFilePattern { get; set; }
        public string GlobalErrorOverviewFinalFilePattern { get; set; }
        public string TemporaryErrorOverviewFilePattern { get; set; }
        public string TemporaryErrorOverviewFinalFilePattern { get; set; }
        public string LimitFilesBasePath { get; set; }
        public string LimitFilePattern { get; set; }
        public string RendanorReportingPath { get; set; }
        public string LttReportingOverviewFile { get; set; }
        public string LttReportingStatusFile { get; set; }
        public string DbErrorLogFile { get; set; }
        public string ModuleConfigFile { get; set; }
        public string HistoryConfigFile { get; set; }
        public string DataRecordingConfigFile { get; set; }
        public string MesSyConfigFile { get; set; } = "";
        public string TestConfigFile { get; set; }
        public string LttStationGlobalsIniFile { get; set; }
        /// <summary>
        /// Separator between the parts of generated file names; the data transfer turns its first
        /// occurrence in a remote path into a folder, so "Project__Order" goes to "Project/Order".
        /// </summary>
        public string PathItemSeparator { get; set; } = "__";

        [XmlIgnore]
        public string ModuleConfigFileName => Path.GetFileName(ModuleConfigFile);
        [XmlIgnore]
        public string HistoryConfigFileName => Path.GetFileName(HistoryConfigFile);
        [XmlIgnore]
        public string DataRecordingConfigFileName => Path.GetFileName(DataRecordingConfigFile);
        [XmlIgnore]
        public string MesSyConfigFileName => Path.GetFileName(MesSyConfigFile);
        [XmlIgnore]
        public string LttStationGlobalsIniFileName => Path.GetFileName(LttStationGlobalsIniFile);

        /// <summary>
        /// Makes the relative folders and files absolute against the folder; patterns, the
        /// separator and empty entries stay as they are.
        /// </summary>
        internal void MakeAbsolute(string folder)
        {
            foreach (var property in GetType().GetProperties())
            {
                if (property.PropertyType != typeof(string) || !property.CanWrite
                    || property.Name.EndsWith("Pattern") || property.Name == nameof(PathItemSeparator))
                    continue;
                string value = (string)property.GetValue(this);
                if (string.IsNullOrEmpty(value) || System.IO.Path.IsPathRooted(value))
                    continue;
                string full = System.IO.Path.GetFullPath(System.IO.Path.Combine(folder, value));
                if (value.EndsWith("/") || value.EndsWith("\\"))
                    full = full.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
                property.SetValue(this, full);
            }
        }
    }

    public class LttMainConfigMiscSettings
    {
        /// <summary>
        /// Seconds between two memory use log entries; 0 logs none.
        /// </summary>
        public int MemWatchInvervall { get; set; }
    }

    public class LttMainConfigOpcSettings
    {
        public bool EnableOpcAutomation { get; set; }
        /// <summary>
        /// OPC configuration file in GlobalConfig.ConfigPath.
        /// </summary>
        public string OpcConfigFile { get; set; } = "";
    }

    public class LttMainConfigBackupSettings
    {
        public string NetworkDirectory { get; set; } = "";
        public string FtpHostname { get; set; } = "";
        public string FtpUsername { get; set; } = "";
        /// <summary>
        /// Stored encrypted by the GUI.
        /// </summary>
        public string FtpPassword { get; set; } = "";
        public string FtpRemoteDirectory { get; set; } = "";
    }

    public class LttMainConfigScannerSettings
    {
        public bool HasScanner { get; set; }
        public string ScannerStationPrefix { get; set; } = "";
        public string ScannerDutPrefix { get; set; } = "";
        public string ScannerCablePrefix { get; set; } = "";
        public int ScannerMaxChars { get; set; } = 20;
    }
}
