/*
 * Hardware module configuration file handled by FileBaseConfig. Its hooks are empty, so the file
 * is hashed and imported byte for byte as stored.
 */
using RENDANOR.LTT.Config;

namespace RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager.Configs
{
    public class HardwareConfig : FileBaseConfig
    {
        public HardwareConfig(string configName) : base(configName)
        {
            FileName = GlobalConfig.MainConfig.Paths.ModuleConfigFileName;
            FilePath = GlobalConfig.MainConfig.Paths.ModuleConfigFile;
            DeleteFiles();
        }

        protected override void SetIgnoreProperties(string path)
        {
        }

        protected override void SetImportProperties(string path)
        {
        }
    }
}
