/*
 * Base for configuration parts kept as a single file at FilePath. Backups and imports copy that
 * file to or from a folder under FileName. Hashes are taken over a temp copy after
 * SetIgnoreProperties has edited it, so fields a subclass blanks there do not affect the
 * comparison.
 */
using RENDANOR.LTT.Config;
using System.IO;

namespace RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager.Configs
{
    public abstract class FileBaseConfig : ILttConfig
    {
        protected abstract void SetIgnoreProperties(string path);

        protected abstract void SetImportProperties(string path);

        public string ConfigName { get; protected set; }
        public string FileName { get; protected set; }
        public string FilePath { get; protected set; }
        private string _hashFilePath => Path.Combine(Path.GetTempPath(), $"hash{FileName}");
        private string _otherHashFilePath => Path.Combine(Path.GetTempPath(), $"otherHash{FileName}");

        /// <summary>
        /// DeleteFiles runs here before FileName is set, so the temp names are only "hash" and
        /// "otherHash" at this point. Subclasses call DeleteFiles again once FileName is known.
        /// </summary>
        public FileBaseConfig(string configName)
        {
            ConfigName = configName;
            DeleteFiles();
        }

        public void CreateBackup(string path)
        {
            string destinationPath = Path.Combine(path, FileName);
            File.Copy(FilePath, destinationPath);
        }

        public HashResult GenerateHash()
        {
            // Overwrites the temp copy of an earlier calculation, so the hashes can be calculated
            // again.
            File.Copy(FilePath, _hashFilePath, true);
            if (File.Exists(_hashFilePath))
            {
                SetIgnoreProperties(_hashFilePath);
            }
            var result = HashGenerator.GenerateHashBytesOverFile(_hashFilePath);
            if (result != null)
            {
                result.Name = ConfigName;
            }
            return result;
        }

        /// <summary>
        /// The other side's file is copied to its own temp name, so SetIgnoreProperties edits the
        /// copy rather than the file in the compared folder. The temp copy is deleted after
        /// hashing. Returns null when the folder lacks the file.
        /// </summary>
        public HashResult GenerateHash(string path)
        {
            string comparePath = Path.Combine(path, FileName);
            if (!File.Exists(comparePath))
            {
                return null;
            }
            File.Copy(comparePath, _otherHashFilePath);
            SetIgnoreProperties(_otherHashFilePath);
            var result = HashGenerator.GenerateHashBytesOverFile(_otherHashFilePath);
            if (result != null)
            {
                result.Name = ConfigName;
            }
            if (File.Exists(_otherHashFilePath))
            {
                File.Delete(_otherHashFilePath);
            }
            return result;
        }

        /// <summary>
        /// SetImportProperties edits the incoming file in place before that file overwrites
        /// FilePath, which lets a subclass keep local values. A missing file leaves FilePath
        /// unchanged.
        /// </summary>
        public void ImportConfig(string path)
        {
            string configPath = Path.Combine(path, FileName);
            SetImportProperties(configPath);
            if (File.Exists(configPath))
            {
                File.Copy(configPath, FilePath, true);
            }
        }

        protected void DeleteFiles()
        {
            if (File.Exists(_hashFilePath))
            {
                File.Delete(_hashFilePath);
            }
            if (File.Exists(_otherHashFilePath))
            {
                File.Delete(_otherHashFilePath);
            }
        }
    }
}
