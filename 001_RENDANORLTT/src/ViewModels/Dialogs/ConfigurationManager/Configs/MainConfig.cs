/*
 * Main configuration file, whose LTT number and project name are kept out of both comparison and
 * import. Before hashing, both are blanked in the temp copy. Before importing, they are
 * overwritten in the incoming file with the running station's values, so the imported file keeps
 * this station's number and project name.
 */
using RENDANOR.LTT.Config;
using RENDANOR.LTT.ViewModels.Base;

namespace RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager.Configs
{
    public class MainConfig : FileBaseConfig
    {
        public MainConfig(string configName) : base(configName)
        {
            FileName = GlobalConfig.MainConfigFileName;
            FilePath = GlobalConfig.MainConfigFile;
            DeleteFiles();
        }

        protected override void SetIgnoreProperties(string path)
        {
            LttMainConfig config = GlobalConfig.Load<LttMainConfig>(path, true);
            config.LttSettings.LttNumber = 0;
            config.LttSettings.ProjectName = string.Empty;
            GlobalConfig.Save(path, config, false);
        }

        protected override void SetImportProperties(string path)
        {
            LttMainConfig config = GlobalConfig.Load<LttMainConfig>(path, true);
            config.LttSettings.LttNumber = GlobalConfig.MainConfig.LttSettings.LttNumber;
            config.LttSettings.ProjectName = GlobalConfig.MainConfig.LttSettings.ProjectName;
            GlobalConfig.Save(path, config, false);
        }
    }
}
