// Stand-in for the creatable ADODB.Connection (msado15.dll): a session with an Access database of the engine
// stand-in. Open (State 1) when a catalog creates its database, closed (State 0) after Close.
using System;
using System.Runtime.InteropServices;

namespace ADODB
{
    public class Connection
    {
        const int adStateClosed = 0;
        const int adStateOpen = 1;

        AccessEngine.Database _database;

        public string ConnectionString { get; set; }

        public int State { get; private set; } = adStateClosed;

        internal void Open(AccessEngine.Database database)
        {
            _database = database;
            State = adStateOpen;
        }

        public void Close()
        {
            CheckOpen();
            _database = null;
            State = adStateClosed;
        }

        public Recordset Execute(string CommandText, out object RecordsAffected, int Options = -1)
        {
            CheckOpen();
            RecordsAffected = _database.Execute(CommandText);
            // Only row-less statements (INSERT) are run, so there is no record set to return.
            return null;
        }

        void CheckOpen()
        {
            if (State != adStateOpen)
                throw new COMException("Operation is not allowed when the object is closed.");
        }
    }
}
