/*
 * Keeps a per-station CSV action log, separated by semicolons, and records in it when the limit
 * and test configuration files change. InitializeActionLog must run first on each call: it
 * resolves the log folder and file name from path patterns and the station's data, and stores them
 * with the resolver data in fields that every later step reads. CheckForDifference keeps
 * read-only, time-stamped copies of each configuration file next to the log. When the live file
 * differs from the newest copy, the two are loaded and compared, and each reported item is
 * appended as its own row. Every row is written by opening the file, appending and closing it.
 */
using System;
using System.IO;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Config.VariableResolver;
using RENDANOR.LTT.ViewModels.TestStation;
using System.Globalization;
using CsvHelper;
using CsvHelper.Configuration;

namespace RENDANOR.LTT.Services.ActionLogger
{
    public class LttActionLogger : IActionLogger
    {
        /// <summary>
        /// One CSV row; the timestamp is split into date text (day, month, two-digit year) and
        /// 24-hour time text.
        /// </summary>
        private class ActionLogRecord
        {
            public string Date { get; set; }
            public string Time { get; set; }
            public string Action { get; set; }
            public string OldValue { get; set; }
            public string NewValue { get; set; }

            public ActionLogRecord(DateTime now, string action, string oldVal, string newVal)
            {
                Date = now.ToString("dd.MM.yy");
                Time = now.ToString("HH:mm:ss");
                Action = action;
                OldValue = oldVal;
                NewValue = newVal;
            }
        }

        /// <summary>
        /// Fixes the column order to Date, Time, Action, OldValue, NewValue for both the header and
        /// the rows.
        /// </summary>
        private sealed class ActionLogRecordCsvMapper : ClassMap<ActionLogRecord>
        {
            public ActionLogRecordCsvMapper()
            {
                Map(m => m.Date);
                Map(m => m.Time);
                Map(m => m.Action);
                Map(m => m.OldValue);
                Map(m => m.NewValue);
            }
        }

        private VariableResolver varResolver = new VariableResolver();
        private const string DELIMITER = ";";

        /// <summary>
        /// Set by InitializeActionLog and read by every later step, so they always describe the log
        /// of the station initialized last.
        /// </summary>
        private string currentActionLogBasePath;
        private string currentActionLogFilePath;
        private IVariableResolverData currentResolverData;

        public void UpdateActionLog(TestStationViewModel station, DateTime now)
        {
            // A missing or disabled station is skipped, so no log or archive copy is created for
            // it.
            if (station == null || !station.Enabled)
                return;

            bool createdNew = InitializeActionLog(station, now);

            // createdNew makes each check also record the archive name in a freshly created log.
            CheckForLimitConfigChanges(createdNew);
            CheckForTestConfigChanges(createdNew);
        }

        /// <summary>
        /// Builds the text from the reset type, the station's display index and, when errNum is not
        /// zero, the number in parentheses. For example, type 2 with errNum 5 gives the
        /// temporary-reset text, the station text, the index and "(5)". Any other type leaves only
        /// the station part.
        /// </summary>
        public void ErrorCounterReset(TestStationViewModel station, int type, int errNum = 0)
        {
            var now = DateTime.Now;
            // Reinitializes because the shared path fields may still point at another station's
            // log.
            InitializeActionLog(station, now);
            string resetText = "";
            if (type == 0)
                resetText = Resources.Resources.TXT_RESET_ERROR_COUNTERS;
            if (type == 1)
                resetText = Resources.Resources.TXT_RESET_ERROR_COUNTERS;
            if (type == 2)
                resetText = Resources.Resources.TXT_RESET_TMP_ERROR_COUNTERS;
            resetText = resetText + " " + Resources.Resources.TXT_STATION + " " + station.TestStationDisplayIndex.ToString();
            if (errNum != 0)
                resetText = resetText + " (" + errNum.ToString() + ")";   
            WriteActionLog(resetText);
        }

        /// <summary>
        /// Returns true only when the log file did not exist yet. In that case it writes the header
        /// and two opening rows: the file name and the software version.
        /// </summary>
        private bool InitializeActionLog(TestStationViewModel station, DateTime now)
        {
            currentResolverData = new VariableResolverData()
            {
                ProjectID = station.ProjectId,
                TestOrderID = station.TestOrderId,
                DutType = station.DutType.Name,
                DutName = station.DUT.Name,
                DateAndTime = now
            };

            currentActionLogBasePath = varResolver.Resolve(GlobalConfig.MainConfig.Paths.ActionLogsFilesBasePath, currentResolverData);
            if (!Directory.Exists(currentActionLogBasePath))
                Directory.CreateDirectory(currentActionLogBasePath);

            bool createdNew = false;
            string fileName = varResolver.Resolve(GlobalConfig.MainConfig.Paths.ActionLogFilePattern, currentResolverData);
            currentActionLogFilePath = Path.Combine(currentActionLogBasePath, fileName);

            // The header is written first because it opens the file without append and so would
            // truncate any rows written before it.
            if (!File.Exists(currentActionLogFilePath))
            {
                WriteActionLogHeader();
                WriteActionLog("Logfile created", Path.GetFileName(currentActionLogFilePath));
                WriteActionLog("LTT SW Version", LttApp.Version);
                createdNew = true;
            }

            return createdNew;
        }

        /// <summary>
        /// The limit file is found by joining the base path and the file pattern. The archive
        /// search pattern is the resolved name without its extension plus "*", so it matches the
        /// time-stamped copies made by GetArchivePath.
        /// </summary>
        private void CheckForLimitConfigChanges(bool createdNew)
        {
            string limitConfigFile = varResolver.Resolve(GlobalConfig.MainConfig.Paths.LimitFilesBasePath + GlobalConfig.MainConfig.Paths.LimitFilePattern, currentResolverData);
            string limitFilePattern = varResolver.Resolve(GlobalConfig.MainConfig.Paths.LimitFilePattern, currentResolverData);
            limitFilePattern = Path.GetFileNameWithoutExtension(limitFilePattern) + "*";

            string currentFile = CheckForDifference(limitConfigFile, limitFilePattern);

            // The name comes from the current timestamp rather than from disk, so it is logged
            // even when no copy was written at this time.
            if (createdNew)
                WriteActionLog(Resources.Resources.TXT_CONFIG_LIMITS + " " + Resources.Resources.TXT_ARCHIVED, Path.GetFileName(GetArchivePath(limitConfigFile)));

            if (currentFile != null)
            {
                WriteActionLog(Resources.Resources.TXT_CONFIG_LIMITS + " " + Resources.Resources.TXT_CHANGED, Path.GetFileName(GetArchivePath(limitConfigFile)));

                // Loads the live file and the previous archive copy, then logs each item Compare
                // reports, passing new before old to match WriteActionLog's parameter order.
                LttLimitConfig currentConfig = GlobalConfig.Load<LttLimitConfig>(limitConfigFile, true);
                LttLimitConfig lastConfig = GlobalConfig.Load<LttLimitConfig>(currentFile, true);

                foreach (var spec in currentConfig.Compare(lastConfig))
                    WriteActionLog(spec.ItemName, spec.NewValue, spec.OldValue);
            }
        }

        private void CheckForTestConfigChanges(bool createdNew)
        {
            string testConfigFile = GlobalConfig.MainConfig.Paths.TestConfigFile;
            // The test config archive copies are searched with the fixed pattern
            // ltt_test_config*.xml rather than a resolved one.
            string currentFile = CheckForDifference(testConfigFile, "ltt_test_config*.xml");

            if (createdNew)
                WriteActionLog(Resources.Resources.TXT_TEST_CONFIG + " " +Resources.Resources.TXT_ARCHIVED, Path.GetFileName(GetArchivePath(testConfigFile)));

            if (currentFile != null)
            {
                WriteActionLog(Resources.Resources.TXT_TEST_CONFIG + " " + Resources.Resources.TXT_CHANGED, Path.GetFileName(GetArchivePath(testConfigFile)));


                LttTestConfig currentConfig = GlobalConfig.Load<LttTestConfig>(testConfigFile, true);
                LttTestConfig lastConfig = GlobalConfig.Load<LttTestConfig>(currentFile, true);

                foreach (var spec in currentConfig.Compare(lastConfig))
                    WriteActionLog(spec.ItemName, spec.NewValue, spec.OldValue);
            }
        }

        /// <summary>
        /// Returns the path of the previous archive copy when the live file differs from it, and
        /// null otherwise. With no earlier copy, the live file is archived and null is returned. If
        /// a copy for the current timestamp already exists, nothing is compared. Otherwise the
        /// contents are compared as text, and a change archives the live file under the new
        /// timestamp.
        /// </summary>
        private string CheckForDifference(string currentConfigFile, string currentConfigFilePattern)
        {
            if (!File.Exists(currentConfigFile))
                return null;

            string currentFile = GetLastWrittenFile(currentActionLogBasePath, currentConfigFilePattern);
            string currentArchiveFile = GetArchivePath(currentConfigFile);

            if (currentFile == null)
            {
                // Copies are marked read-only after they are written.
                File.Copy(currentConfigFile, currentArchiveFile, true);
                File.SetAttributes(currentArchiveFile, FileAttributes.ReadOnly);
                return null;
            }
            else if (File.Exists(currentArchiveFile))
            {
                return null;
            }

            var currntConfigFileCont = File.ReadAllText(currentConfigFile);
            var currentArchiveFileCont = File.ReadAllText(currentFile);

            if (currntConfigFileCont.Equals(currentArchiveFileCont))
                return null;

            File.Copy(currentConfigFile, currentArchiveFile, true);
            File.SetAttributes(currentArchiveFile, FileAttributes.ReadOnly);
            return currentFile;
        }

        /// <summary>
        /// Inserts _{DATE}_{TIME} before the extension, so limits.xml becomes
        /// limits_{DATE}_{TIME}.xml before resolving. It is resolved with currentResolverData,
        /// whose DateAndTime is the time passed to InitializeActionLog. Folder and name are joined
        /// without a separator, so the base path needs a trailing one.
        /// </summary>
        private string GetArchivePath(string fileName)
        {
            string currentConfigFileArchive = Path.GetFileNameWithoutExtension(fileName) + "_{DATE}_{TIME}" + Path.GetExtension(fileName);
            return varResolver.Resolve(currentActionLogBasePath + currentConfigFileArchive, currentResolverData);
        }

        /// <summary>
        /// Picks the entry with the latest write time. The default start value lets the first entry
        /// win, ties keep the earlier one, and no match yields null.
        /// </summary>
        private string GetLastWrittenFile(string path, string pattern)
        {
            string lastWrittenFile = null;
            DateTime maxLastWrite = default(DateTime);
            DirectoryInfo di = new DirectoryInfo(path);
            foreach (var file in di.GetFiles(pattern))
            {
                DateTime lastWrite = Directory.GetLastWriteTime(file.FullName);
                if (lastWrite > maxLastWrite)
                {
                    lastWrittenFile = file.FullName;
                    maxLastWrite = lastWrite;
                }
            }
            return lastWrittenFile;
        }

        /// <summary>
        /// Uses a semicolon delimiter and the invariant culture, and turns quoting off so fields
        /// are written exactly as given.
        /// </summary>
        private CsvConfiguration GetCsvConfiguration()
        {
            return new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                Delimiter = DELIMITER,
                HasHeaderRecord = true,
                ShouldQuote = (args) => { return false; }
            };
        }

        /// <summary>
        /// Opens the log in append mode for each row, so the file is closed between writes. The row
        /// time is the current clock, not the time passed to InitializeActionLog.
        /// </summary>
        private void WriteActionLog(string action, string newValue = "", string oldValue = "")
        {
            using (var streamWriter = new StreamWriter(currentActionLogFilePath, true))
            using (var csvWriter = new CsvWriter(streamWriter, GetCsvConfiguration()))
            {
                csvWriter.Context.RegisterClassMap<ActionLogRecordCsvMapper>();
                csvWriter.WriteRecord(new ActionLogRecord(DateTime.Now, action, oldValue, newValue));
                csvWriter.NextRecord();
            }
        }

        /// <summary>
        /// Opens without append, which creates or overwrites the file, and writes only the column
        /// names.
        /// </summary>
        private void WriteActionLogHeader()
        {
            using (var streamWriter = new StreamWriter(currentActionLogFilePath))
            using (var csvWriter = new CsvWriter(streamWriter, GetCsvConfiguration()))
            {
                csvWriter.Context.RegisterClassMap<ActionLogRecordCsvMapper>();
                csvWriter.WriteHeader<ActionLogRecord>();
                csvWriter.NextRecord();
            }
        }
    }
}
