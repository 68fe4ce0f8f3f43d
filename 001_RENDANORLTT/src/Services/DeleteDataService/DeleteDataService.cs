/*
 * Removes the stored data for one project, test order, DUT type and DUT: history files, CSV
 * measurement logs and the matching measurement table. File folders are found by resolving the
 * configured base path and pattern with these values. The folder holding the resolved file is then
 * deleted, and its empty parent folders are pruned.
 */
using System;
using System.Linq;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Config.VariableResolver;
using RENDANOR.DbService;
using System.IO;

namespace RENDANOR.LTT.Services.DeleteDataService
{
    public class DeleteDataService : IDeleteDataService
    {
        private LttConfigModel Model = new LttConfigModel();

        public void DeleteAllData(string projectID, string testOrderID, string dutType, string dutName, int? stationIndex)
        {
            DeleteHistoryData(projectID, testOrderID, dutType, dutName, stationIndex);
            DeleteMeasCSVData(projectID, testOrderID, dutType, dutName);
            DeleteMeasDBData(projectID, testOrderID, dutType, dutName);
        }

        public void DeleteHistoryData(string projectID, string testOrderID, string dutType, string dutName, int? stationIndex)
        {
            var hds = ServiceLocator.Resolve<RENDANOR.LTT.Services.HistoryData.IHistoryDataService>();
            if (stationIndex != null)
            {
                hds.Enable(stationIndex.Value, false); // bei aktiven Station wird überschrieben                
            }
            var resolverData = new VariableResolverData() { DutName = dutName, DutType = dutType, ProjectID = projectID, TestOrderID = testOrderID };            
            DeleteFiles(resolverData, GlobalConfig.MainConfig.Paths.HistoryFilesBasePath, GlobalConfig.MainConfig.Paths.HistoryFilePattern);
        }

        public void DeleteMeasDBData(string projectID, string testOrderID, string dutType, string dutName)
        {
            IDbService dbService = ServiceLocator.Resolve<RENDANOR.DbService.IDbService>();
            dbService.Connect(GlobalConfig.MainConfig.DbSettings.ConfigDbServer, GlobalConfig.MainConfig.DbSettings.ConfigDbUser, GlobalConfig.MainConfig.DbSettings.ConfigDbPass);
            // The measurement database name is the config database name with LttConfig replaced by
            // LttMeas. If no such database exists, there is nothing to drop.
            if (!dbService.GetAvailableDataBases(true).Contains(GlobalConfig.DbName.Replace("LttConfig", "LttMeas")))
                return;
            dbService.UseDB(GlobalConfig.DbName.Replace("LttConfig", "LttMeas"));
            // Joins the four values with @ and doubles each backtick so the name stays inside the
            // quoted identifier; for example, P1, T7, A and B give P1@T7@A@B.
            var TableName = (projectID + "@" + testOrderID + "@" + dutType + "@" + dutName).Replace("`", "``");
            var sql = "DROP TABLE IF EXISTS`" + TableName + "`";
            dbService.ExecuteNonQuery(sql, 60);
            dbService.Disconnect();
        }

        public void DeleteMeasCSVData(string projectID, string testOrderID, string dutType, string dutName)
        {
            var resolverData = new VariableResolverData() { DutName = dutName, DutType = dutType, ProjectID = projectID, TestOrderID = testOrderID };            
            DeleteFiles(resolverData, GlobalConfig.MainConfig.Paths.DataLogsBasePath, GlobalConfig.MainConfig.Paths.DataLogFilePattern);
        }        

        /// <summary>
        /// Deletes the whole folder that the resolved file path lies in, contents first. The next
        /// three levels up are taken as the class, test-order and top-level folders. Only when the
        /// top level is the history or data-log base folder are the two lower ones removed if
        /// empty.
        /// </summary>
        private void DeleteFiles(VariableResolverData resolverData, string FileBasePath, string FilePattern)
        {
            var dirPath = Directory.GetParent(new VariableResolver().Resolve(FileBasePath + FilePattern, resolverData));
            var historyDir = new DirectoryInfo(GlobalConfig.MainConfig.Paths.HistoryBasePath);
            var datlogDir = new DirectoryInfo(GlobalConfig.MainConfig.Paths.DataLogsBasePath);
            if (!dirPath.Exists)
                return;
            foreach (var dir in dirPath.GetDirectories()) dir.Delete(true);
            foreach (var file in dirPath.GetFiles()) file.Delete();
            dirPath.Delete(true);
            var classDir = dirPath.Parent;
            var testOrderDir = classDir.Parent;
            var topLevelDir = testOrderDir.Parent;
            if (topLevelDir.IsEqualTo(historyDir) || topLevelDir.IsEqualTo(datlogDir))
            {
                DeleteDirIfEmpty(classDir);
                DeleteDirIfEmpty(testOrderDir);
            }
        }
        /// <summary>
        /// Only subdirectories count here; a folder holding just files is deleted along with them.
        /// </summary>
        private void DeleteDirIfEmpty(DirectoryInfo path)
        {
            if (path.Exists && path.GetDirectories().Length == 0)
                path.Delete(true);
        }
    }


    public static class DirectoryInfoExtensions
    {
        /// <summary>
        /// Compares full paths case-insensitively after trimming trailing backslashes, so C:\Data\
        /// and c:\data are equal.
        /// </summary>
        public static bool IsEqualTo(this DirectoryInfo left, DirectoryInfo right)
        {
            return String.Compare(left.FullName.TrimEnd('\\'), right.FullName.TrimEnd('\\'), StringComparison.InvariantCultureIgnoreCase) == 0;
        }
    }
}
