// Stand-in for the MySQL EF6 provider (MySql.Data.EntityFramework): lets the MySql.Data 6.9
// connections that EF creates open on newer MariaDB servers. MySql.Data reads SHOW COLLATION on
// open; MariaDB lists collations without an id (which the connector cannot read) and names utf8
// "utf8mb3" (which it does not know). EF sets each store connection's string through its
// interception dispatcher; this interceptor adds the collation command interceptor to it.
using System.Data;
using System.Data.Common;
using System.Data.Entity.Infrastructure.Interception;
using MySql.Data.MySqlClient;

namespace MySql.Data.EntityFramework
{
    public class MariaDbCollationInterceptor : BaseCommandInterceptor
    {
        public const string TypeName = "MySql.Data.EntityFramework.MariaDbCollationInterceptor,MySql.Data.EntityFramework";

        public override bool ExecuteReader(string sql, CommandBehavior behavior, ref MySqlDataReader returnValue)
        {
            if (sql != "SHOW COLLATION")
                return false;
            returnValue = new MySqlCommand("SELECT `ID` AS `id`, REPLACE(`CHARACTER_SET_NAME`, 'utf8mb3', 'utf8') AS `charset` " +
                "FROM `information_schema`.`COLLATIONS` WHERE `ID` IS NOT NULL", ActiveConnection).ExecuteReader(behavior);
            return true;
        }
    }

    internal class MariaDbConnectionStringInterceptor : IDbConnectionInterceptor
    {
        public void ConnectionStringSet(DbConnection connection, DbConnectionPropertyInterceptionContext<string> interceptionContext)
        {
            var mysql = connection as MySqlConnection;
            if (mysql == null || string.IsNullOrEmpty(mysql.ConnectionString)) return;
            var builder = new MySqlConnectionStringBuilder(mysql.ConnectionString);
            if (!string.IsNullOrEmpty(builder.CommandInterceptors)) return;
            builder.CommandInterceptors = MariaDbCollationInterceptor.TypeName;
            mysql.ConnectionString = builder.ConnectionString;
        }

        public void BeganTransaction(DbConnection c, BeginTransactionInterceptionContext i) { }
        public void BeginningTransaction(DbConnection c, BeginTransactionInterceptionContext i) { }
        public void Closed(DbConnection c, DbConnectionInterceptionContext i) { }
        public void Closing(DbConnection c, DbConnectionInterceptionContext i) { }
        public void ConnectionStringGetting(DbConnection c, DbConnectionInterceptionContext<string> i) { }
        public void ConnectionStringGot(DbConnection c, DbConnectionInterceptionContext<string> i) { }
        public void ConnectionStringSetting(DbConnection c, DbConnectionPropertyInterceptionContext<string> i) { }
        public void ConnectionTimeoutGetting(DbConnection c, DbConnectionInterceptionContext<int> i) { }
        public void ConnectionTimeoutGot(DbConnection c, DbConnectionInterceptionContext<int> i) { }
        public void DatabaseGetting(DbConnection c, DbConnectionInterceptionContext<string> i) { }
        public void DatabaseGot(DbConnection c, DbConnectionInterceptionContext<string> i) { }
        public void DataSourceGetting(DbConnection c, DbConnectionInterceptionContext<string> i) { }
        public void DataSourceGot(DbConnection c, DbConnectionInterceptionContext<string> i) { }
        public void Disposed(DbConnection c, DbConnectionInterceptionContext i) { }
        public void Disposing(DbConnection c, DbConnectionInterceptionContext i) { }
        public void EnlistedTransaction(DbConnection c, EnlistTransactionInterceptionContext i) { }
        public void EnlistingTransaction(DbConnection c, EnlistTransactionInterceptionContext i) { }
        public void Opened(DbConnection c, DbConnectionInterceptionContext i) { }
        public void Opening(DbConnection c, DbConnectionInterceptionContext i) { }
        public void ServerVersionGetting(DbConnection c, DbConnectionInterceptionContext<string> i) { }
        public void ServerVersionGot(DbConnection c, DbConnectionInterceptionContext<string> i) { }
        public void StateGetting(DbConnection c, DbConnectionInterceptionContext<ConnectionState> i) { }
        public void StateGot(DbConnection c, DbConnectionInterceptionContext<ConnectionState> i) { }
    }
}
