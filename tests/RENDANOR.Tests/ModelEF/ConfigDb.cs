using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using MySql.Data.EntityFramework;
using RENDANOR.DbService;
using RENDANOR.LTT.Model.EF;
using Xunit;

namespace RENDANOR.Tests.ModelEF
{
    /// <summary>
    /// LttConfigModel's connection settings are static, so tests in this collection must not run at
    /// the same time.
    /// </summary>
    [CollectionDefinition("LttConfigDb", DisableParallelization = true)]
    public class LttConfigDbCollection { }

    /// <summary>
    /// A fresh configuration database for one test, made the way 001 makes it at start-up: the
    /// shipped schema script through IDbService with the database name put in. Dropped on dispose.
    /// </summary>
    public sealed class ConfigDb : IDisposable
    {
        /// <summary>
        /// Each setting can be overridden through an environment variable; the defaults point at a
        /// local server.
        /// </summary>
        public static readonly string Server = Environment.GetEnvironmentVariable("LTT_TEST_DB_SERVER") ?? "127.0.0.1";
        public static readonly string User = Environment.GetEnvironmentVariable("LTT_TEST_DB_USER") ?? "ltt_test";
        public static readonly string Password = Environment.GetEnvironmentVariable("LTT_TEST_DB_PASSWORD") ?? "ltt_test";

        /// <summary>
        /// Runs once, before any LttConfigModel is built here; EF6 accepts a code-based
        /// configuration only before its first use.
        /// </summary>
        static ConfigDb()
        {
            // Code-based registration of the MySQL EF6 provider, as its documentation offers.
            DbConfiguration.SetConfiguration(new MySqlEFConfiguration());
        }

        public ConfigDb(bool create = true)
        {
            LttConfigModel.ServerName = Server;
            LttConfigModel.UserName = User;
            LttConfigModel.Password = Password;
            // A unique name per test keeps databases from other runs out of the way; Dispose drops
            // it.
            LttConfigModel.DbName = "ltt_cfg_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            LttConfigModel.NoValueString = "<none>";
            // Each resource text becomes its enum name plus " {0}", so tests can compare messages
            // by name.
            foreach (LttConfigModel.ResourceId id in Enum.GetValues(typeof(LttConfigModel.ResourceId)))
                LttConfigModel.Localization[id] = id + " {0}";
            // create: false leaves the database absent, so a test can check creating it.
            if (create) CreateFromScript();
        }

        public void CreateFromScript()
        {
            var db = new MySqlDbService();
            db.Connect(Server, User, Password);
            // Every occurrence of "LttConfig" in the script becomes the test database name.
            db.ExecuteNonQuery(File.ReadAllText(ScriptPath()).Replace("LttConfig", LttConfigModel.DbName));
            db.Disconnect();
        }

        private static string ScriptPath()
        {
            // Walks up from the test output directory; throws FileNotFoundException if no ancestor
            // holds the script.
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            for (; dir != null; dir = dir.Parent)
            {
                var path = Path.Combine(dir.FullName, "001_RENDANORLTT", "src", "Resources", "Files", "mysql_configdb_create.sql");
                if (File.Exists(path)) return path;
            }
            throw new FileNotFoundException("mysql_configdb_create.sql");
        }

        public void Dispose()
        {
            var db = new MySqlDbService();
            db.Connect(Server, User, Password);
            // IF EXISTS lets Dispose run when the database was never created.
            db.ExecuteNonQuery("DROP DATABASE IF EXISTS `" + LttConfigModel.DbName + "`");
            db.Disconnect();
        }

        /// <summary>Station 1 with DUT "D1" (type T1, group G1, mask 0x0F) and its active order O1.</summary>
        public static TestOrder Seed(LttConfigModel m)
        {
            var t1 = new DutType { Name = "T1" };
            var g1 = new TestGroup { Name = "G1", TccMask = 0x0F };
            var s1 = new TestStation { TestStationIndex = 1, DisplayIndex = 11, Resource = "1:1" };
            var d1 = new DUT { Name = "D1", DutType = t1, TestGroup = g1, TestStation = s1 };
            var o1 = new TestOrder { DUT = d1, TestOrderName = "O1", QualificationName = "Q1", CableId = "C1", Active = true };
            // Adding the order is enough: SaveChanges inserts the DUT, type, group and station
            // reachable from it.
            m.TestOrders.Add(o1);
            m.SaveChanges();
            return o1;
        }
    }
}
