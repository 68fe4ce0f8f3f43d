using System.Data;
using MySql.Data.MySqlClient;

namespace RENDANOR.DbService
{
    /// <summary>
    /// MySql.Data 6.9 reads SHOW COLLATION (columns id and charset) when it opens a connection,
    /// to pick the text encoding of each result column. Newer MariaDB servers list collations
    /// without an id, which the connector cannot read, and call utf8 "utf8mb3", which it does
    /// not know. This interceptor, named in the connection string (commandinterceptors), hands
    /// the connector the collations with an id and utf8mb3 under its older name utf8. On MySQL
    /// servers of the connector's time the answer is the same as SHOW COLLATION's.
    /// </summary>
    public class MariaDbCollationInterceptor : BaseCommandInterceptor
    {
        public const string ConnectionStringValue = "RENDANOR.DbService.MariaDbCollationInterceptor,RENDANOR.DbService";

        public override bool ExecuteReader(string sql, CommandBehavior behavior, ref MySqlDataReader returnValue)
        {
            if (sql != "SHOW COLLATION")
                return false;
            returnValue = new MySqlCommand(
                "SELECT `ID` AS `id`, REPLACE(`CHARACTER_SET_NAME`, 'utf8mb3', 'utf8') AS `charset` " +
                "FROM `information_schema`.`COLLATIONS` WHERE `ID` IS NOT NULL", ActiveConnection).ExecuteReader(behavior);
            return true;
        }
    }
}
