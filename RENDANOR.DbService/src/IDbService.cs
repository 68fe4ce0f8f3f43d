using System.Collections.Generic;

namespace RENDANOR.DbService
{
    /// <summary>
    /// Plain SQL access to the database server, for what the EF model does not cover: creating
    /// the configuration database, server variables and the measurement tables.
    /// </summary>
    public interface IDbService
    {
        /// <summary>
        /// Connects to the server without selecting a database.
        /// </summary>
        void Connect(string server, string user, string password);

        /// <summary>
        /// Connects to the server and selects the database.
        /// </summary>
        void Connect(string server, string database, string user, string password);

        /// <summary>
        /// Names of the databases on the server; with excludeSystemDbs the server's own
        /// (information_schema, mysql, performance_schema, sys) are left out.
        /// </summary>
        IList<string> GetAvailableDataBases(bool excludeSystemDbs);

        /// <summary>
        /// Makes the named database the current one.
        /// </summary>
        void UseDB(string database);

        /// <summary>
        /// Runs a statement (or a script of statements) and returns the rows affected;
        /// timeout in seconds, 0 for the connector's default.
        /// </summary>
        int ExecuteNonQuery(string sql, int timeout = 0);

        /// <summary>
        /// Runs a query and returns the first column of its first row, null when there is none.
        /// </summary>
        object ExecuteScalar(string sql);

        void Disconnect();
    }
}
