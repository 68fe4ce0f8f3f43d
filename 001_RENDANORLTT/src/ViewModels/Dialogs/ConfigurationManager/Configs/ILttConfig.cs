/*
 * Contract for a named configuration file that can be backed up, hashed in place or at a path, and
 * imported.
 */
namespace RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager.Configs
{
    public interface ILttConfig
    {
        string ConfigName { get; }
        string FileName { get; }
        void CreateBackup(string path);
        HashResult GenerateHash();
        HashResult GenerateHash(string path);
        void ImportConfig(string path);
    }
}
