using System;
using RENDANOR.DbService;
using Xunit;

namespace RENDANOR.Tests.DbService
{
    public class MySqlDbServiceTests
    {
        private static readonly string Server = ModelEF.ConfigDb.Server;
        private static readonly string User = ModelEF.ConfigDb.User;
        private static readonly string Password = ModelEF.ConfigDb.Password;

        [Fact]
        public void ListsCreatesAndUsesADatabase()
        {
            // A random eight-character suffix keeps runs apart on a shared server.
            string dbName = "LttMeas_dbservice_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            IDbService db = new MySqlDbService();
            db.Connect(Server, User, Password);
            try
            {
                db.ExecuteNonQuery("CREATE DATABASE `" + dbName + "`");
                // Passing true leaves out system databases such as "mysql"; passing false includes
                // them.
                var names = db.GetAvailableDataBases(true);
                Assert.Contains(dbName, names);
                Assert.DoesNotContain("mysql", names);
                Assert.Contains("mysql", db.GetAvailableDataBases(false));

                db.UseDB(dbName);
                db.ExecuteNonQuery("CREATE TABLE `P1@O1@Type@DUT 1` (`ID` INT AUTO_INCREMENT PRIMARY KEY, `Value` DOUBLE NULL)");
                // An INSERT with no columns takes the defaults (an auto ID and a NULL Value) and
                // reports 1 affected row.
                Assert.Equal(1, db.ExecuteNonQuery("INSERT INTO `P1@O1@Type@DUT 1` () VALUES ()", 60));
                // A NULL column is expected to come back as null, not DBNull.
                Assert.Null(db.ExecuteScalar("SELECT `Value` FROM `P1@O1@Type@DUT 1`"));
                db.Disconnect();

                // The four-argument Connect selects the database on connect, as DATABASE()
                // confirms below.
                db.Connect(Server, dbName, User, Password);
                // Convert.ToInt64 accepts whichever integer type the count comes back as.
                Assert.Equal(1L, Convert.ToInt64(db.ExecuteScalar("SELECT COUNT(*) FROM `P1@O1@Type@DUT 1`")));
                Assert.Equal(dbName, db.ExecuteScalar("SELECT DATABASE()"));
            }
            finally
            {
                // Reconnecting without a database lets the drop run whatever state the try block
                // left. IF EXISTS covers a create that failed.
                db.Connect(Server, User, Password);
                db.ExecuteNonQuery("DROP DATABASE IF EXISTS `" + dbName + "`");
                db.Disconnect();
            }
        }
    }
}
