/*
 * Backs up, transfers, imports and compares a fixed set of configurations, each an ILttConfig
 * registered once in the constructor. Every operation stages files in a folder under the system
 * temp path. Backups and transfers let each config write into that folder and then zip it. Import
 * and compare unzip an archive there and hand the folder to each config. CalculateHashes fills the
 * local hash lists, CompareConfigWith fills the archive's lists, and the two are paired by name
 * into comparison rows. Each hash set is kept twice, with and without the RuntimeConfig entry, so
 * global hashes can be compared with or without test data.
 */
using RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager.Configs;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;

namespace RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager
{
    public class ConfigManager
    {
        /// <summary>
        /// Hash over all local config hashes, set by CalculateHashes; it stays empty until then.
        /// </summary>
        public string GlobalHash { get; private set; }
        /// <summary>
        /// The same for the last compared archive, set by CompareConfigWith; it is empty when that
        /// archive yielded no hashes.
        /// </summary>
        public string OtherGlobalHash { get; private set; }
        /// <summary>
        /// Like GlobalHash, but leaving out the RuntimeConfig hash.
        /// </summary>
        public string GlobalHashNoTestData { get; private set; }
        public string OtherGlobalHashNoTestData { get; private set; }

        /// <summary>
        /// The registered configs in a fixed order; every backup, import and hash pass walks them
        /// in this order.
        /// </summary>
        private IList<ILttConfig >_configs = new List<ILttConfig>();
        /// <summary>
        /// Local hashes from the last CalculateHashes run. The NoTestData lists leave out the
        /// RuntimeConfig entry, and the lists named "other" hold the hashes of the last compared
        /// archive.
        /// </summary>
        private IList<HashResult> _hashes = new List<HashResult>();
        private IList<HashResult> _hashesNoTestData = new List<HashResult>();
        private IList<HashResult> _otherHashes = new List<HashResult>();
        private IList<HashResult> _otherHashesNoTestData = new List<HashResult>();

        /// <summary>
        /// The global hashes start as empty strings, so readers get an empty value and not null
        /// before any hash run.
        /// </summary>
        public ConfigManager()
        {            
            GlobalHash = string.Empty;
            OtherGlobalHash = string.Empty;
            GlobalHashNoTestData = string.Empty;
            OtherGlobalHashNoTestData = string.Empty;

            // Clears any leftover temp backup. CreateTempBackup also clears it before each backup.
            if (Directory.Exists(GetTempBackupPath()))
            {
                Directory.Delete(GetTempBackupPath(), true);
            }

            AddConfigurations();
        }

        public void CalculateHashes()
        {            
            // Rebuilds both local lists from scratch, so repeated calls don't pile up entries.
            CreateHashesForConfigurations();

            GlobalHash = HashGenerator.GetHashOverHashes(_hashes);
            GlobalHashNoTestData = HashGenerator.GetHashOverHashes(_hashesNoTestData);
        }

        /// <summary>
        /// Zips the temp backup onto the desktop under a timestamped name. The temp folder is kept
        /// after zipping and rebuilt by the next backup.
        /// </summary>
        public string CreateBackup()
        {
            string tempFolder = CreateTempBackup();
            // For example, a database named Db gives a zip named Db_Backup_ followed by the
            // timestamp, placed on the desktop.
            string pathToZip = GetBackupOrExportPath(GetNewOutputDirectoryName("Backup")) + ".zip";

            ZipFile.CreateFromDirectory(tempFolder, pathToZip);

            return pathToZip;
        }

        /// <summary>
        /// Uses the same staging as CreateBackup, but the zip goes to the given path as is. A
        /// relative path resolves against the current directory, and ZipFile.CreateFromDirectory
        /// throws if that file already exists.
        /// </summary>
        public string CreateBackup(string backupZipfileName)
        {
            string tempFolder = CreateTempBackup();

            ZipFile.CreateFromDirectory(tempFolder, backupZipfileName);

            return backupZipfileName;
        }

        /// <summary>
        /// Zips only the configs whose ConfigName matches one of the given names, and unknown names
        /// are skipped. Unlike a backup, the staging folder is deleted once the zip is written.
        /// </summary>
        public string CreateTransfer(string[] configurations)
        {
            string tempFolder = CreateTempTransfer(configurations);

            string pathToZip = GetBackupOrExportPath(GetNewOutputDirectoryName("Transfer")) + ".zip";

            ZipFile.CreateFromDirectory(tempFolder, pathToZip);

            Directory.Delete(tempFolder, true);

            return pathToZip;
        }

        /// <summary>
        /// CalculateHashes must run first, because rows are built from _hashes; without it the
        /// result is empty. A missing file returns an empty list, with the archive lists cleared
        /// but both OtherGlobalHash values left as they were.
        /// </summary>
        public IList<HashItem> CompareConfigWith(string filePath)
        {
            List<HashItem> hashItems = new List<HashItem>();

            _otherHashes.Clear();
            _otherHashesNoTestData.Clear();
            if (!File.Exists(filePath))
                return hashItems;

            string tempDirectoryPath = UnzipConfigFileInTempFolder(filePath);

            // The unzipped folder is only needed while hashing, so it is deleted before the rows
            // are built.
            GenerateHashValues(tempDirectoryPath);

            Directory.Delete(tempDirectoryPath, true);

            GetHashResults(hashItems);

            OtherGlobalHash = GetOtherGlobalHashValue();
            OtherGlobalHashNoTestData = GetOtherGlobalHashValueNoTestData();
            
            return hashItems;
        }

        /// <summary>
        /// Unzips the archive and lets each config read its own part of the folder, in registration
        /// order, with no hash check beforehand. If one config throws, the later configs are not
        /// imported and the temp folder stays.
        /// </summary>
        public void ImportConfig(string filePath)
        {
            Bootstrap.AppLog.Info($"import '{filePath}' ...");
            string tempDirectoryPath = UnzipConfigFileInTempFolder(filePath);

            foreach (var config in _configs)
            {
                Bootstrap.AppLog.Info($"import '{config.ConfigName}' -> {config.FileName} ...");
                config.ImportConfig(tempDirectoryPath);
            }

            Directory.Delete(tempDirectoryPath, true);
        }

        private string CreateTempBackup()
        {
            string tempFolder = GetTempBackupPath();
            // An existing folder is removed first, so the configuration backups are always
            // written fresh.
            if (Directory.Exists(tempFolder))
            {
                Directory.Delete(tempFolder, true);
            }

            Directory.CreateDirectory(tempFolder); // Create a new directory in the system's temp path

            foreach (var config in _configs)
            {
                // Each config writes its own file into the shared folder.
                config.CreateBackup(tempFolder);
            }

            return tempFolder;
        }

        private static string GetTempBackupPath()
        {
            // The name is fixed, so each new backup replaces the previous staging folder and the
            // constructor can find leftovers.
            return Path.Combine(Path.GetTempPath(), "RendanorLttBackupFiles");
        }

        private string CreateTempTransfer(string[] configurations)
        {
            string tempFolder = GetTempTransferPath();
                        
            Directory.CreateDirectory(tempFolder);

            foreach (var configName in configurations)
            {
                // Matches ConfigName exactly and case-sensitively; FirstOrDefault yields null for
                // an unknown name.
                var config = _configs.Where(x => x.ConfigName.Equals(configName)).FirstOrDefault();
                if(config != null)
                {
                    config.CreateBackup(tempFolder);
                }                
            }

            return tempFolder;
        }

        private string GetTempTransferPath()
        {
            // The name holds the database name and a second-resolution timestamp, for example
            // DbName_RendanorLttTransferFiles_240105031522.
            string defaultName = $"{GetNewOutputDirectoryName("RendanorLttTransferFiles")}";
            string fileName = Path.Combine(Path.GetTempPath(), defaultName);
            int i = 1;
            while(File.Exists(fileName))
            {
                fileName += $"({i++})";
            }
            
            return fileName;
        }

        public static string GetNewOutputDirectoryName(string parameter)
        {
            // Builds DbName_parameter_timestamp. For example, DbName Db and parameter Backup give
            // Db_Backup_ followed by twelve timestamp digits.
            return $"{Config.GlobalConfig.DbName}_{parameter}_{DateTime.Now:yyMMddhhmmss}";
        }

        private static string GetBackupOrExportPath(string fileName)
        {
            // Backup and transfer zips land on the current user's desktop.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), fileName);
        }

        private string UnzipConfigFileInTempFolder(string sourcePath)
        {
            // Removes every ".zip" from the file name to name the folder, so Db_Backup_1.zip is
            // unzipped into a temp folder named Db_Backup_1.
            string resultFolderPath = Path.GetFileName(sourcePath).Replace(".zip", "");

            string tempPath = Path.Combine(Path.GetTempPath(), resultFolderPath);
            if (Directory.Exists(tempPath))
            {
                // ZipFile.ExtractToDirectory throws when a file it extracts already exists, so an
                // earlier extraction under the same name is removed first.
                Directory.Delete(tempPath, true);
            }
            
            ZipFile.ExtractToDirectory(sourcePath, tempPath);

            return tempPath;
        }

        /// <summary>
        /// Comparison rows are numbered in this order. RuntimeConfig, labelled Test data, is the
        /// one config left out of the NoTestData hashes.
        /// </summary>
        private void AddConfigurations()
        {
            _configs.Add(new StationConfig("Station configuration"));
            _configs.Add(new LimitConfig("Limit configuration"));
            _configs.Add(new OperationModeConfig("Operation mode configuration"));
            _configs.Add(new MainConfig("Main configuration"));
            _configs.Add(new MessyConfig("MesSy configuration"));
            _configs.Add(new HardwareConfig("Hardware configuration"));
            _configs.Add(new RecordingConfig("Recording configuration"));
            _configs.Add(new HistoryConfig("History configuration"));
            _configs.Add(new StationGlobalsIni("Station globals"));
            _configs.Add(new RuntimeConfig("Test data"));
        }

        private void CreateHashesForConfigurations()
        {
            _hashes.Clear();
            _hashesNoTestData.Clear();
            foreach (var config in _configs)
            {
                HashResult hash = config.GenerateHash();
                
                // A config that returns a null hash gets no entry, and so no comparison row.
                if (hash != null)
                {
                    // Only RuntimeConfig is excluded from the no-test-data set; every non-null
                    // hash still goes into _hashes.
                    if(config as RuntimeConfig == null)
                    {
                        _hashesNoTestData.Add(hash);
                    }
                    _hashes.Add(hash);
                }
            }
        }

        private void GenerateHashValues(string tempDirectoryPath)
        {
            _otherHashes.Clear();
            _otherHashesNoTestData.Clear();
            
            foreach (var config in _configs)
            {
                // Uses the same split as CreateHashesForConfigurations, but each config hashes its
                // file inside the unzipped folder.
                HashResult hash = config.GenerateHash(tempDirectoryPath);

                if (hash != null)
                {
                    if (config as RuntimeConfig == null)
                    {
                        _otherHashesNoTestData.Add(hash);
                    }

                    _otherHashes.Add(hash);
                }
            }
        }
        
        /// <summary>
        /// Rows are numbered from 1 in _hashes order. A config found only in the archive gets no
        /// row. One missing from the archive is marked Missing, with an empty other hash.
        /// </summary>
        private void GetHashResults(List<HashItem> hashItems)
        {
            int number = 1;
            foreach (var hash in _hashes)
            {
                // Pairing is by exact Name; if the archive held two hashes with one name, the
                // first is used.
                var otherHash = _otherHashes.Where(x => x.Name.Equals(hash.Name)).FirstOrDefault();

                // For example, local AB with archive AB gives Equal, archive CD gives NotEqual,
                // and no archive entry gives Missing.
                HashResultStatus status = otherHash == null ? HashResultStatus.Missing :
                   hash.Hash.Equals(otherHash.Hash) ? HashResultStatus.Equal :
                   HashResultStatus.NotEqual;

                hashItems.Add(new HashItem(0, number++, hash.Name, hash.Hash, otherHash != null ? otherHash.Hash : "", status));
            }
        }

        private string GetOtherGlobalHashValue()
        {
            // An archive with no hashable configs yields an empty string instead of a hash over an
            // empty list.
            if (_otherHashes.Count() <= 0)
                return string.Empty;

            return HashGenerator.GetHashOverHashes(_otherHashes);
        }

        private string GetOtherGlobalHashValueNoTestData()
        {
            if (_otherHashesNoTestData.Count() <= 0)
                return string.Empty;

            return HashGenerator.GetHashOverHashes(_otherHashesNoTestData);
        }        
    }
}
