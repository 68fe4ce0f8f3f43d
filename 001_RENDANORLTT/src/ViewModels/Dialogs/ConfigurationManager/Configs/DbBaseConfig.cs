/*
 * Base for configuration parts stored as database tables. Each instance exports its table list to
 * a SQL file in the temp folder, named by FileName, and uses that one file for both backup and
 * hashing. The export is made by the first CreateBackup or GenerateHash call and is reused while
 * the file exists. GenerateHash(path) and ImportConfig(path) instead read a file of the same name
 * from another folder.
 */
using RENDANOR.Common;
using RENDANOR.DbService;
using RENDANOR.LTT.Config;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager.Configs
{
    public abstract class DbBaseConfig : ILttConfig
    {
        protected IList<string> _configTables;

        protected string _hashFilePath => Path.Combine(Path.GetTempPath(), FileName);

        public string FileName { get; protected set; } = "db_station_config.sql";

        public string ConfigName { get; protected set; }

        /// <summary>
        /// This runs before a subclass constructor sets FileName, so it deletes only the temp file
        /// of the default name. Subclasses repeat the check with their own name.
        /// </summary>
        public DbBaseConfig()
        {
            if (File.Exists(_hashFilePath))
            {
                File.Delete(_hashFilePath);
            }
        }

        public virtual void CreateBackup(string path)
        {
            if (!File.Exists(_hashFilePath))
            {
                CreateDbConfig(_hashFilePath, _configTables);
            }
            string destinationPath = Path.Combine(path, FileName);

            File.Copy(_hashFilePath, destinationPath);
        }

        public virtual HashResult GenerateHash()
        {
            if (!File.Exists(_hashFilePath))
            {
                CreateDbConfig(_hashFilePath, _configTables);
            }
            var result = HashGenerator.GenerateHashBytesOverFile(_hashFilePath);
            if (result != null)
            {
                result.Name = ConfigName;
            }
            return result;
        }

        /// <summary>
        /// Returns null when the folder has no file of this name, rather than a hash.
        /// </summary>
        public virtual HashResult GenerateHash(string path)
        {
            string comparePath = Path.Combine(path, FileName);
            if (!File.Exists(comparePath))
            {
                return null;
            }
            var result = HashGenerator.GenerateHashBytesOverFile(comparePath);
            if (result != null)
            {
                result.Name = ConfigName;
            }
            return result;
        }

        /// <summary>
        /// Writes nothing when the table list is empty. Otherwise, a non-empty error string from
        /// the export becomes a CustomException with the trimmed message.
        /// </summary>
        protected void CreateDbConfig(string path, IList<string> selectedTables)
        {
            if (selectedTables.Count <= 0)
            {
                return;
            }
            string error = GlobalConfig.ExportCreateTableAndData(path, selectedTables.ToArray());
            if (!string.IsNullOrEmpty(error))
            {
                throw new CustomException($"Error exporting configuration:\n'{error.Trim()}'", true);
            }
        }

        /// <summary>
        /// A missing script in the folder is skipped silently. An error reported by the SQL run
        /// aborts with a CustomException.
        /// </summary>
        public virtual void ImportConfig(string path)
        {
            string configPath = Path.Combine(path, FileName);
            if (!File.Exists(configPath))
            {
                return;
            }
            string error = GlobalConfig.ExecuteSqlScript(configPath);
            if (!string.IsNullOrEmpty(error))
            {
                throw new CustomException($"Error importing configuration:\n'{error.Trim()}'", true);
            }
        }
    }
}
