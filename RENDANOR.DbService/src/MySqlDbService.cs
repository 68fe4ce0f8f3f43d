using System;
using System.Collections.Generic;
using System.Linq;
using MySql.Data.MySqlClient;

namespace RENDANOR.DbService
{
    /// <summary>
    /// IDbService on a MySQL (or MariaDB) server through MySql.Data. One connection at a time:
    /// Connect closes a connection left open before.
    /// </summary>
    public class MySqlDbService : IDbService
    {
        private static readonly string[] SystemDbs = { "information_schema", "mysql", "performance_schema", "sys" };

        private MySqlConnection connection;

        public void Connect(string server, string user, string password)
        {
            Connect(server, null, user, password);
        }

        public void Connect(string server, string database, string user, string password)
        {
            // Closes an earlier connection, so the service never holds more than one.
            Disconnect();
            var builder = new MySqlConnectionStringBuilder
            {
                Server = server,
                UserID = user,
                Password = password,
                // Raw scripts may set user variables (@name), which the connector would
                // otherwise take for undefined parameters.
                AllowUserVariables = true,
                CommandInterceptors = MariaDbCollationInterceptor.ConnectionStringValue
            };
            // Without a database, the connection is to the server alone; UseDB can select one
            // later.
            if (!string.IsNullOrEmpty(database))
                builder.Database = database;
            connection = new MySqlConnection(builder.ConnectionString);
            connection.Open();
        }

        public IList<string> GetAvailableDataBases(bool excludeSystemDbs)
        {
            var names = new List<string>();
            using (var cmd = new MySqlCommand("SHOW DATABASES", OpenConnection()))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                    names.Add(reader.GetString(0));
            }
            // Compared without regard to case, so "MYSQL" is left out as well.
            if (excludeSystemDbs)
                names = names.Where(x => !SystemDbs.Contains(x, StringComparer.OrdinalIgnoreCase)).ToList();
            return names;
        }

        public void UseDB(string database)
        {
            OpenConnection().ChangeDatabase(database);
        }

        public int ExecuteNonQuery(string sql, int timeout = 0)
        {
            using (var cmd = new MySqlCommand(sql, OpenConnection()))
            {
                // Zero or less keeps the connector's default CommandTimeout.
                if (timeout > 0)
                    cmd.CommandTimeout = timeout;
                return cmd.ExecuteNonQuery();
            }
        }

        public object ExecuteScalar(string sql)
        {
            using (var cmd = new MySqlCommand(sql, OpenConnection()))
            {
                object result = cmd.ExecuteScalar();
                // A NULL in the first cell comes back as null, the same as when there is no row at
                // all.
                return result is DBNull ? null : result;
            }
        }

        public void Disconnect()
        {
            if (connection != null)
            {
                // After this, every call but Connect throws until Connect runs again.
                connection.Dispose();
                connection = null;
            }
        }

        private MySqlConnection OpenConnection()
        {
            // Gives a clear error instead of a NullReferenceException when Connect was never
            // called.
            if (connection == null)
                throw new InvalidOperationException("Not connected: call Connect first.");
            return connection;
        }
    }
}
