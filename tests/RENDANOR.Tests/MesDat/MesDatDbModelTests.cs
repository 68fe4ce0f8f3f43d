using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using MySql.Data.MySqlClient;
using RENDANOR.DbService;
using RENDANOR.LTT.MesDat;
using RENDANOR.LTT.MesDat.ObjectModel;
using Xunit;

namespace RENDANOR.Tests.MesDat
{
    public class MesDatDbModelTests
    {
        /// <summary>
        /// The test needs the database server of the configuration to be reachable.
        /// </summary>
        private static readonly string Server = ModelEF.ConfigDb.Server;
        private static readonly string User = ModelEF.ConfigDb.User;
        private static readonly string Password = ModelEF.ConfigDb.Password;

        [Fact]
        public void RecordsIntoOneTablePerDut_ReadBackByQuery_ListedAndExported()
        {
            // A name of its own per run; the database is dropped in the finally block even when an
            // assertion fails.
            string dbName = "LttMeas_mesdat_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string exportDir = Path.Combine(Path.GetTempPath(), dbName);
            // A backtick in a name from the configuration stays inside the quoted table name.
            var spec = new TestContainerSpec { StationID = "3", ProjectID = "P1", TestOrderID = "O1", DutType = "Inverter", DutName = "DUT`7" };
            var t0 = new DateTime(2024, 3, 1, 12, 0, 0, 250);
            IMesDatModel model = new MesDatDbModel(Server, User, Password);
            try
            {
                model.Initialize(dbName, ModelDirection.Writer);
                model.CreateTestContainer(spec, false);
                model.WriteMeasurement(spec, MesDatCsvModelTests.Record(t0, 1, 10, 1.5));
                model.WriteMeasurement(spec, MesDatCsvModelTests.Record(t0.AddSeconds(1), 2, 11, 2.25, 3));
                model.Dispose();

                var rows = new List<object[]>();
                using (var connection = new MySqlConnection($"server={Server};user id={User};password={Password};database={dbName};commandinterceptors={MariaDbCollationInterceptor.ConnectionStringValue}"))
                {
                    connection.Open();
                    // The table is named ProjectID@TestOrderID@DutType@DutName; the backtick in
                    // the DUT name is doubled inside the quotes.
                    using (var reader = new MySqlCommand("SELECT `TimeStamp`, `MeasID`, `MeasVal`, `LimitMax`, `Status`, `DynAttributes` FROM `P1@O1@Inverter@DUT``7` ORDER BY `ID`", connection).ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var row = new object[6];
                            reader.GetValues(row);
                            rows.Add(row);
                        }
                    }
                }
                Assert.Equal(2, rows.Count);
                Assert.Equal(t0, rows[0][0]);
                // Status may come back as sbyte or bool depending on the column, so both are
                // turned into bool; a NaN LimitMax is stored as NULL.
                Assert.Equal(new object[] { 10u, 1.5, DBNull.Value, true, "Batch=B7" }, rows[0].Skip(1).Select(x => x is sbyte || x is bool ? (object)Convert.ToBoolean(x) : x));
                Assert.Equal(3.0, rows[1][3]);

                // The variable is reassigned, so the finally block disposes this reader.
                model = new MesDatDbModel(Server, User, Password);
                model.Initialize(dbName, ModelDirection.Reader);
                DutContainer dut = Assert.Single(Assert.Single(model.TestContainerList).Duts);
                Assert.Equal("DUT`7", dut.Name);
                model.GetFirstAndLastDateOfMeasurements(spec);
                Assert.Equal(new[] { t0, t0.AddSeconds(1) }, new[] { dut.MinDate, dut.MaxDate });

                model.ExportData("P1", "O1", new List<string> { "DUT`7" }, exportDir);
                string zip = Assert.Single(Directory.GetFiles(exportDir));
                // The archive is named after the database, then ProjectID@TestOrderID and a
                // suffix.
                Assert.StartsWith(dbName + "_P1@O1_", Path.GetFileName(zip));
                using (var archive = ZipFile.OpenRead(zip))
                using (var reader = new StreamReader(Assert.Single(archive.Entries).Open()))
                {
                    Assert.Equal("Inverter_DUT`7.csv", archive.Entries[0].FullName);
                    string[] lines = reader.ReadToEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                    // A header plus the two records.
                    Assert.Equal(3, lines.Length);
                    // The export writes milliseconds after a dot; this is the second record, of
                    // cycle 2.
                    Assert.StartsWith("2024-03-01 12:00:01.250;P1;O1;Inverter;DUT`7;3;2;", lines[2]);
                }
            }
            finally
            {
                model.Dispose();
                if (Directory.Exists(exportDir))
                    Directory.Delete(exportDir, true);
                IDbService db = new MySqlDbService();
                db.Connect(Server, User, Password);
                db.ExecuteNonQuery("DROP DATABASE IF EXISTS `" + dbName + "`");
                db.Disconnect();
            }
        }

        [Fact]
        public void Reader_OfAMissingDatabase_FailsWithDatabaseDoesNotExist_AndCreatesNone()
        {
            string dbName = "LttMeas_mesdat_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            IMesDatModel model = new MesDatDbModel(Server, User, Password);

            var e = Assert.Throws<MesDatException>(() => model.Initialize(dbName, ModelDirection.Reader));

            Assert.Equal("Database does not exist.", e.Message);
            IDbService db = new MySqlDbService();
            db.Connect(Server, User, Password);
            // A reader must not create the database it was asked to open.
            Assert.DoesNotContain(dbName, db.GetAvailableDataBases(true));
            db.Disconnect();
        }
    }
}
