/*
 * Database part for the operation mode, test group, power supply and temperature sensor tables,
 * including their link tables, exported to db_operation_mode_config.sql.
 */
using RENDANOR.LTT.Config;
using System.Collections.Generic;
using System.IO;

namespace RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager.Configs
{
    public class OperationModeConfig : DbBaseConfig
    {
        const string Ts2Tg = "Ts2Tg";
        const string TestGroup = "TestGroup";
        const string TempSensor = "TempSensor";
        const string Ps2Tg = "Ps2Tg";
        const string PowerSupply = "PowerSupply";
        const string OperationModeParameter = "OperationModeParameter";
        const string OperationModeMapping = "OperationModeMapping";
        const string OperationMode = "OperationMode";

        public OperationModeConfig(string configName)
        {
            ConfigName = configName;
            FileName = "db_operation_mode_config.sql";
            if (File.Exists(_hashFilePath))
            {
                File.Delete(_hashFilePath);
            }
            // The tables are passed to the export in this order.
            _configTables = new List<string>()
            {
                OperationMode,
                OperationModeMapping,
                OperationModeParameter,
                TestGroup,
                Ps2Tg,
                PowerSupply,
                Ts2Tg,
                TempSensor
            };
        }
    }
}
