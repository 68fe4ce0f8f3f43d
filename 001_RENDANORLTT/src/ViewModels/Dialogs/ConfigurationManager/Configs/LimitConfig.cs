/*
 * Database part for the DutType, Signal, Signal2DutType, Limit and GlobalError tables, exported to
 * db_limit_config.sql.
 */
using RENDANOR.LTT.Config;
using System.Collections.Generic;
using System.IO;

namespace RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager.Configs
{
    public class LimitConfig : DbBaseConfig
    {
        const string DutType = "DutType";
        const string Signal = "Signal";
        const string Signal2DutType = "Signal2DutType";
        const string Limit = "Limit";
        const string GlobalError = "GlobalError";

        public LimitConfig(string configName)
        {
            ConfigName = configName;
            FileName = "db_limit_config.sql";
            // Clears a stale export under this class's file name, because the base constructor saw
            // only the default name.
            if (File.Exists(_hashFilePath))
            {
                File.Delete(_hashFilePath);
            }
            _configTables = new List<string>()
            {
                DutType,
                Signal,
                Signal2DutType,
                Limit,
                GlobalError
            };
        }
    }
}
