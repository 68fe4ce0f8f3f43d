/*
 * Declares a disposable history-data store addressed by an integer index, which every per-index
 * member takes: table access, file paths, enable flag, adding data and comments, archiving,
 * clearing, flushing and error counts, alongside a shared delimiter and column configuration.
 */
using RENDANOR.Common;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.ViewModels.Main;

namespace RENDANOR.LTT.Services.HistoryData
{
    public interface IHistoryDataService : System.IDisposable
    {
        string Delimiter { get; }
        LttHistoryColumnConfig Configuration { get; }

        TestStationCollection TestStations { get; set; }
        IDynTable this[int index] { get; }
        IDynTable GetDataFromFile(string path);
        string GetFullPath(int index);
        string GetBasePath(int index);
        void Enable(int index, bool flag);
        void AddData(int index, HistoryDataContainer data);
        /// <summary>
        /// A comment is placed at a given row number within the indexed history.
        /// </summary>
        void AddCommentData(int index, string comment, int row);
        void ArchiveData(int index);
        void ClearData(int index);
        void ClearAllData(int index);
        void Flush(int index);
        int GetErrorCount(int index, int errorCode);
        void ConfigHasChanged();
    }
}
