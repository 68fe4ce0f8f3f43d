/*
 * Station globals ini file handled by FileBaseConfig with empty hooks, so it is hashed and
 * imported unchanged. Here FilePath is set before FileName, which does not affect DeleteFiles.
 */
using RENDANOR.LTT.Config;

namespace RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager.Configs
{
    public class StationGlobalsIni : FileBaseConfig
    {
        public StationGlobalsIni(string configName) : base(configName)
        {
            FilePath = GlobalConfig.MainConfig.Paths.LttStationGlobalsIniFile;
            FileName = GlobalConfig.MainConfig.Paths.LttStationGlobalsIniFileName;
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
