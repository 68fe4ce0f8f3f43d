/*
 * Declares deletion of stored test data selected by project, test order, DUT type and DUT name.
 */
namespace RENDANOR.LTT.Services.DeleteDataService
{
    public interface IDeleteDataService
    {
        /// <summary>
        /// Only the all-data and history deletions take a nullable station index; the measurement
        /// CSV and database deletions take none.
        /// </summary>
        void DeleteAllData(string projectID, string testOrderID, string dutType, string dutName, int? stationIndex);
        void DeleteHistoryData(string projectID, string testOrderID, string dutType, string dutName, int? index);
        void DeleteMeasCSVData(string projectID, string testOrderID, string dutType, string dutName);
        void DeleteMeasDBData(string projectID, string testOrderID, string dutType, string dutName);



    }
}
