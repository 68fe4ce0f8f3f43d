/*
 * Database part for the DUT, DutError and TestOrder tables, exported to db_runtime_config.sql.
 * Like the other database parts, it clears a stale temp export under its own name when
 * constructed.
 */
using RENDANOR.LTT.Config;
using System.Collections.Generic;
using System.IO;

namespace RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager.Configs
{
    public class RuntimeConfig : DbBaseConfig
    {
        const string DutError = "DutError";
        const string DUT = "DUT";
        const string TestOrder = "TestOrder";

        public RuntimeConfig(string configName)
        {
            ConfigName = configName;
            FileName = "db_runtime_config.sql";
            if (File.Exists(_hashFilePath))
            {
                File.Delete(_hashFilePath);
            }
            _configTables = new List<string>()
            {
                DUT,
                DutError,
                TestOrder
            };
        }
    }
}
