using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using RENDANOR.DbService;

namespace RENDANOR.LTT.Config
{
    /// <summary>
    /// Paths of the installation and the loaded configuration, shared by the GUI and the test
    /// step library. The installation keeps its programs and its "LTT Config" folder side by
    /// side: &lt;root&gt;\LTT Config, &lt;root&gt;\LTT TS and the folder of this assembly.
    /// </summary>
    public static class GlobalConfig
    {
        private static readonly object writeLock = new object();

        public const string MainConfigFileName = "ltt_main_config.xml";

        /// <summary>
        /// Folder of this assembly, which is the folder of the program using it; taken from where
        /// the assembly was loaded from, not from a shadow copy.
        /// </summary>
        public static string ExePath => Path.GetDirectoryName(new Uri(typeof(GlobalConfig).Assembly.CodeBase).LocalPath);

        private static string RootPath => Directory.GetParent(ExePath).FullName;

        public static string ConfigPath => Path.Combine(RootPath, "LTT Config");

        public static string TestStandBasePath => Path.Combine(RootPath, "LTT TS");

        public static string MainConfigFile => Path.Combine(ConfigPath, MainConfigFileName);

        public static string LogConfigPath => Path.Combine(ConfigPath, "NLog.config");

        /// <summary>
        /// Stations that were running when the power failed, written while the UPS shuts the PC
        /// down.
        /// </summary>
        public static string RestoreAfterPowerFailDataPath => Path.Combine(ConfigPath, "restore_after_power_fail.csv");

        public static string F11CableIdsPath => Path.Combine(ConfigPath, "f11_cable_ids.csv");

        public static string F11TempChamberIdsPath => Path.Combine(ConfigPath, "f11_temp_chamber_ids.csv");

        private static string BackupMainConfigFile => MainConfigFile + ".bak";

        /// <summary>
        /// Configuration database of this PC and project, "LttConfig_&lt;machine&gt;_&lt;project&gt;"; the
        /// measurement database has "LttMeas" in place of "LttConfig".
        /// </summary>
        public static string DbName => $"LttConfig_{Environment.MachineName}_{MainConfig?.LttSettings.ProjectName}";

        /// <summary>
        /// Version of the program (the entry assembly, else this one).
        /// </summary>
        public static Version AppVersion => (Assembly.GetEntryAssembly() ?? typeof(GlobalConfig).Assembly).GetName().Version;

        public static LttMainConfig MainConfig { get; private set; }

        public static LttModulesConfig ModulesConfig { get; set; }

        /// <summary>
        /// Reads an XML file; with createIfMissing a missing file is written with the type's
        /// defaults first, otherwise it throws FileNotFoundException.
        /// </summary>
        public static T Load<T>(string path, bool createIfMissing) where T : class, new()
        {
            if (!File.Exists(path))
            {
                if (!createIfMissing)
                    throw new FileNotFoundException("Configuration file not found", path);
                T config = new T();
                Save(path, config, true);
                return config;
            }
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        /// <summary>
        /// Writes an object as XML; with createDirectory a missing folder is created first.
        /// </summary>
        public static void Save<T>(string path, T config, bool createDirectory = false)
        {
            lock (writeLock)
            {
                if (createDirectory)
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                var namespaces = new XmlSerializerNamespaces();
                namespaces.Add("", "");
                using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    new XmlSerializer(typeof(T)).Serialize(stream, config, namespaces);
                }
            }
        }

        /// <summary>
        /// Loads the main configuration and makes its relative paths absolute. With reset the
        /// modules configuration is loaded again as well.
        /// </summary>
        public static void LoadMainConfig(bool reset)
        {
            LttMainConfig config = Load<LttMainConfig>(MainConfigFile, false);
            config.Paths.MakeAbsolute(ConfigPath);
            MainConfig = config;
            if (reset || ModulesConfig == null)
                ModulesConfig = LoadModulesConfig();
        }

        public static void SaveMainConfig()
        {
            Save(MainConfigFile, MainConfig, false);
        }

        /// <summary>
        /// Keeps a copy of the main configuration file for RestoreMainConfig.
        /// </summary>
        public static void BackupMainConfig()
        {
            File.Copy(MainConfigFile, BackupMainConfigFile, true);
        }

        /// <summary>
        /// Puts the backup in place of the main configuration file; false when there is none.
        /// </summary>
        public static bool RestoreMainConfig()
        {
            if (!File.Exists(BackupMainConfigFile))
                return false;
            File.Copy(BackupMainConfigFile, MainConfigFile, true);
            return true;
        }

        public static LttModulesConfig LoadModulesConfig()
        {
            return Load<LttModulesConfig>(MainConfig.Paths.ModuleConfigFile, false);
        }

        public static LttHistoryColumnConfig LoadHistoryConfig()
        {
            return Load<LttHistoryColumnConfig>(MainConfig.Paths.HistoryConfigFile, false);
        }

        /// <summary>
        /// The data recording configuration; a missing file is created with recording off.
        /// </summary>
        public static LttDataRecordingConfig LoadDataRecordingConfig()
        {
            return Load<LttDataRecordingConfig>(MainConfig.Paths.DataRecordingConfigFile, true);
        }

        /// <summary>
        /// The measurement system configuration at the path, or at Paths.MesSyConfigFile (taken
        /// relative to Paths.BasePath) when the path is null; an empty one (no stations, no items)
        /// when no file is configured or the file is missing.
        /// </summary>
        public static LttMesSyConfig LoadMesSyConfig(string path = null)
        {
            path = path ?? Path.Combine(MainConfig.Paths.BasePath, MainConfig.Paths.MesSyConfigFile);
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return new LttMesSyConfig();
            return Load<LttMesSyConfig>(path, false);
        }

        /// <summary>
        /// Dumps the whole configuration database (tables and data) into an SQL script; null when
        /// it succeeded, otherwise the error text.
        /// </summary>
        public static string ExportConfiguration(string path)
        {
            return RunDump(path, new string[0]);
        }

        /// <summary>
        /// Dumps the given tables of the configuration database (CREATE TABLE and their rows) into
        /// an SQL script; empty when it succeeded, otherwise the error text.
        /// </summary>
        public static string ExportCreateTableAndData(string path, string[] tables)
        {
            return RunDump(path, tables) ?? "";
        }

        /// <summary>
        /// Runs the server's dump tool, mysqldump, found on PATH. IDbService has no query that
        /// returns rows, so the dump cannot go through it.
        /// </summary>
        private static string RunDump(string path, string[] tables)
        {
            var args = new System.Text.StringBuilder();
            args.AppendFormat("--skip-dump-date --host=\"{0}\" --user=\"{1}\" --result-file=\"{2}\" \"{3}\"",
                MainConfig.DbSettings.ConfigDbServer, MainConfig.DbSettings.ConfigDbUser, path, DbName);
            foreach (string table in tables)
                args.AppendFormat(" \"{0}\"", table);
            var startInfo = new System.Diagnostics.ProcessStartInfo("mysqldump", args.ToString())
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardError = true
            };
            // The password goes through the environment so it does not show in the process list.
            startInfo.EnvironmentVariables["MYSQL_PWD"] = MainConfig.DbSettings.ConfigDbPass;
            try
            {
                using (var process = System.Diagnostics.Process.Start(startInfo))
                {
                    string error = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    return process.ExitCode == 0 ? null : error;
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Runs an SQL script file on the configuration database; null when it succeeded,
        /// otherwise the error text.
        /// </summary>
        public static string ExecuteSqlScript(string path)
        {
            try
            {
                string script = File.ReadAllText(path);
                IDbService db = new MySqlDbService();
                try
                {
                    db.Connect(MainConfig.DbSettings.ConfigDbServer, DbName, MainConfig.DbSettings.ConfigDbUser, MainConfig.DbSettings.ConfigDbPass);
                    db.ExecuteNonQuery(script);
                }
                finally
                {
                    db.Disconnect();
                }
                return null;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
    }
}
