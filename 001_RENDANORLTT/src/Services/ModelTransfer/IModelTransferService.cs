/*
 * Declares import and export of test, module, signal and limit configuration; limit data moves
 * either as files matched by a pattern under a base path or as a single Excel file.
 */
using RENDANOR.LTT.Model.EF;

namespace RENDANOR.LTT.Services.ModelTransfer
{
    public interface IModelTransferService
    {
        void ExportTestConfig(string path);
        void ImportModulesConfig();
        void ImportSignalsConfig(LttConfigModel model, string path, bool merge);
        void ExportLimitDataToXml(string limitsBasePath, string limitFilePattern);
        void ExportLimitDataToExcel(string filePath);
        void ImportLimitData(LttConfigModel model, string limitsBasePath, string limitFilePattern);
        void ImportLimitData(LttConfigModel model, string excelFilePath);
    }
}
