/*
 * Database part for the single TestStation table. Its file name matches the base default, so the
 * base constructor and this one check the same temp file.
 */
using RENDANOR.LTT.Config;
using System.Collections.Generic;
using System.IO;

namespace RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager.Configs
{
    public class StationConfig : DbBaseConfig
    {
        #region Variables

        const string _testStation = "TestStation";

        #endregion Variables

        public StationConfig(string configName)
        {
            ConfigName = configName;
            FileName = "db_station_config.sql";
            if (File.Exists(_hashFilePath))
            {
                File.Delete(_hashFilePath);
            }

            _configTables = new List<string>()
            {
                _testStation
            };
        }
    }
}
