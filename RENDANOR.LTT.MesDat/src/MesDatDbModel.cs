using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using MySql.Data.MySqlClient;
using RENDANOR.DbService;
using RENDANOR.LTT.MesDat.ObjectModel;

namespace RENDANOR.LTT.MesDat
{
    /// <summary>
    /// Records to a measurement database (e.g. LttMeas_Station_Project) on a MySQL or MariaDB
    /// server, one table per DUT named ProjectID@TestOrderID@DutType@DutName, as DeleteDataService
    /// drops it. Values go in as parameters; database and table names are quoted identifiers.
    /// </summary>
    public class MesDatDbModel : IMesDatModel
    {
        /// <summary>
        /// INSERT and SELECT share this list, and ReadRecords reads by position 0 to 16, so the
        /// order here must match those indexes.
        /// </summary>
        private const string Columns =
            "`TimeStamp`, `Station`, `Cycles`, `Runtime`, `ElectricRuntime`, `OpMode`, `Voltage`, `Temperature`, `Humidity`, " +
            "`MeasID`, `MeasName`, `MeasVal`, `LimitMin`, `LimitMax`, `Unit`, `Status`, `DynAttributes`";

        private readonly string _server;
        private readonly string _user;
        private readonly string _password;

        /// <summary>
        /// Null before Initialize, after Dispose and after a failed Initialize. Command then throws
        /// MesDatException.
        /// </summary>
        private MySqlConnection _connection;

        /// <summary>
        /// The database name, used in the export file name.
        /// </summary>
        private string _database;

        private List<TestContainer> _testContainers;

        public MesDatDbModel(string server, string user, string password)
        {
            _server = server;
            _user = user;
            _password = password;
        }

        public string DecimalSeparator { get; set; } = ".";

        public string FractSecondSeparator { get; set; } = ".";

        public IList<TestContainer> TestContainerList => _testContainers ?? (_testContainers = ReadTestContainers());

        /// <summary>
        /// Connects and makes the named database the current one; a Writer creates it when it is
        /// missing, a Reader fails with "Database does not exist.".
        /// </summary>
        public void Initialize(string path, ModelDirection direction)
        {
            // Drops any earlier connection and cached containers before connecting again.
            Dispose();
            var builder = new MySqlConnectionStringBuilder
            {
                Server = _server,
                UserID = _user,
                Password = _password,
                CommandInterceptors = MariaDbCollationInterceptor.ConnectionStringValue
            };
            try
            {
                _connection = new MySqlConnection(builder.ConnectionString);
                _connection.Open();
                // The name goes in as a parameter here. Names cannot be parameters in CREATE
                // DATABASE, so it is quoted there instead.
                bool exists = Convert.ToInt64(Command("SELECT COUNT(*) FROM `information_schema`.`SCHEMATA` WHERE `SCHEMA_NAME` = @name", "@name", path).ExecuteScalar()) > 0;
                if (!exists)
                {
                    if (direction != ModelDirection.Writer)
                        throw new MesDatException("Database does not exist.");
                    // IF NOT EXISTS keeps this from failing if the database appears between the
                    // check and the create.
                    Command("CREATE DATABASE IF NOT EXISTS " + Quote(path)).ExecuteNonQuery();
                }
                // Makes unqualified table names in later commands refer to this database.
                _connection.ChangeDatabase(path);
                _database = path;
            }
            catch (Exception e)
            {
                // Any failure leaves no open connection. A MesDatException is rethrown unchanged;
                // other exceptions are wrapped with the database and server names.
                Dispose();
                if (e is MesDatException)
                    throw;
                throw new MesDatException($"Could not open measurement database '{path}' on '{_server}': {e.Message}", e);
            }
        }

        public void CreateTestContainer(TestContainerSpec spec, bool overwrite)
        {
            string table = Quote(GetTableName(spec));
            // Drops the table with all its records, so it is then created empty.
            if (overwrite)
                Command("DROP TABLE IF EXISTS " + table).ExecuteNonQuery();
            // IF NOT EXISTS keeps the records of an existing table. DATETIME(3) keeps
            // milliseconds, and every column but ID and TimeStamp may be NULL.
            Command("CREATE TABLE IF NOT EXISTS " + table + " (" +
                "`ID` BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY, `TimeStamp` DATETIME(3) NOT NULL, " +
                "`Station` INT UNSIGNED, `Cycles` INT UNSIGNED, `Runtime` INT UNSIGNED, `ElectricRuntime` INT UNSIGNED, " +
                "`OpMode` VARCHAR(255), `Voltage` DOUBLE, `Temperature` DOUBLE, `Humidity` DOUBLE, " +
                "`MeasID` INT UNSIGNED, `MeasName` VARCHAR(255), `MeasVal` DOUBLE, `LimitMin` DOUBLE, `LimitMax` DOUBLE, " +
                "`Unit` VARCHAR(64), `Status` TINYINT(1), `DynAttributes` TEXT)").ExecuteNonQuery();
        }

        /// <summary>
        /// Inserts the record into the DUT's table; a limit that does not apply (NaN) is NULL, the
        /// extra attributes are one "name=value" line each.
        /// </summary>
        public void WriteMeasurement(TestContainerSpec spec, MeasurementRecordSet record)
        {
            // Parameters go as name, value pairs, and Number turns NaN into NULL. e.g. attributes
            // a=1 and b=2 are stored as "a=1\nb=2".
            using (var cmd = Command("INSERT INTO " + Quote(GetTableName(spec)) + " (" + Columns + ") VALUES (" +
                "@TimeStamp, @Station, @Cycles, @Runtime, @ElectricRuntime, @OpMode, @Voltage, @Temperature, @Humidity, " +
                "@MeasID, @MeasName, @MeasVal, @LimitMin, @LimitMax, @Unit, @Status, @DynAttributes)",
                "@TimeStamp", record.TimeStamp, "@Station", record.Station, "@Cycles", record.Cycles, "@Runtime", record.Runtime,
                "@ElectricRuntime", record.ElectricRuntime, "@OpMode", record.OpMode, "@Voltage", Number(record.Voltage),
                "@Temperature", Number(record.Temperature), "@Humidity", Number(record.Humidity), "@MeasID", record.MeasID,
                "@MeasName", record.MeasName, "@MeasVal", Number(record.MeasVal), "@LimitMin", Number(record.LimitMin),
                "@LimitMax", Number(record.LimitMax), "@Unit", record.Unit, "@Status", record.Status,
                "@DynAttributes", record.DynMeasurementAttributeValues == null ? null : string.Join("\n", record.DynMeasurementAttributeValues.Select(x => x.Key + "=" + x.Value))))
                cmd.ExecuteNonQuery();
        }

        public void GetFirstAndLastDateOfMeasurements(TestContainerSpec spec)
        {
            var container = TestContainerList.FirstOrDefault(x => x.ContainerSpec.ProjectID == spec.ProjectID && x.ContainerSpec.TestOrderID == spec.TestOrderID);
            if (container == null)
                return;
            foreach (var dut in container.Duts)
                dut.SetRecords(ReadRecords(dut.Sources[0]));
        }

        /// <summary>
        /// Writes the tables of the test order whose DUT name is selected, as CSV files
        /// DutType_DutName.csv, into "Database_ProjectID@TestOrderID_yyyy-MM-dd_HH-mm-ss.zip" in the
        /// destination folder; nothing when no table matches.
        /// </summary>
        public void ExportData(string projectID, string testOrderID, List<string> selectedDUTs, string destination)
        {
            // Reads the table list afresh rather than using the cached one, so tables created
            // since Initialize are included.
            var container = ReadTestContainers().FirstOrDefault(x => x.ContainerSpec.ProjectID == projectID && x.ContainerSpec.TestOrderID == testOrderID);
            // Selection is by DUT name only, so a name used under two DUT types exports both.
            var duts = container?.Duts.Where(x => selectedDUTs.Contains(x.Name)).ToList();
            if (duts == null || duts.Count == 0)
                return;
            Directory.CreateDirectory(destination);
            // e.g. database LttMeas_A, P1 and O7 give "LttMeas_A_P1@O7_<time>.zip". ZipFile.Open
            // in Create mode fails when a file of that name already exists.
            string zipPath = Path.Combine(destination, $"{_database}_{projectID}@{testOrderID}_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.zip");
            var format = new RecordCsvFormat(DecimalSeparator, FractSecondSeparator);
            using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                foreach (var dut in duts)
                {
                    var spec = new TestContainerSpec { ProjectID = projectID, TestOrderID = testOrderID, DutType = dut.Type, DutName = dut.Name };
                    // One entry per DUT, with the header first and lines in the format the CSV
                    // model writes.
                    using (var writer = new StreamWriter(zip.CreateEntry(dut.Type + "_" + dut.Name + ".csv").Open(), Encoding.UTF8))
                    {
                        writer.WriteLine(RecordCsvFormat.Header);
                        // The whole table is loaded into a list before the first line is written.
                        foreach (var record in ReadRecords(dut.Sources[0]))
                            writer.WriteLine(format.Format(spec, record));
                    }
                }
            }
        }

        public void Dispose()
        {
            // Can run more than once. Initialize calls it first.
            _connection?.Dispose();
            _connection = null;
            _testContainers = null;
        }

        private static string GetTableName(TestContainerSpec spec)
        {
            // e.g. P1, O7, T and D give "P1@O7@T@D". A part that holds '@' gives more than four
            // parts when read back, so ReadTestContainers skips that table.
            return spec.ProjectID + "@" + spec.TestOrderID + "@" + spec.DutType + "@" + spec.DutName;
        }

        private static string Quote(string identifier)
        {
            // Backticks in the name are doubled so they cannot end the quoted identifier.
            return "`" + identifier.Replace("`", "``") + "`";
        }

        private static object Number(double value)
        {
            // NaN marks a value that does not apply. ReadRecords turns NULL back into NaN.
            return double.IsNaN(value) ? null : (object)value;
        }

        /// <summary>
        /// A command on the connection with the parameters given as name, value pairs (null as NULL).
        /// </summary>
        private MySqlCommand Command(string sql, params object[] parameters)
        {
            if (_connection == null)
                throw new MesDatException("Measurement database is not initialized.");
            var cmd = new MySqlCommand(sql, _connection);
            // Pairs of name and value. An odd count throws at the missing value.
            for (int i = 0; i < parameters.Length; i += 2)
                cmd.Parameters.AddWithValue((string)parameters[i], parameters[i + 1] ?? DBNull.Value);
            return cmd;
        }

        /// <summary>
        /// Test orders and DUTs from the tables whose names have the four parts of GetTableName.
        /// </summary>
        private List<TestContainer> ReadTestContainers()
        {
            var containers = new List<TestContainer>();
            var tables = new List<string>();
            // Names are collected and the reader closed before they are processed.
            using (var reader = Command("SHOW TABLES").ExecuteReader())
            {
                while (reader.Read())
                    tables.Add(reader.GetString(0));
            }
            foreach (string table in tables.OrderBy(x => x))
            {
                string[] parts = table.Split('@');
                // Tables not named by the four parts of GetTableName are left out.
                if (parts.Length != 4)
                    continue;
                var container = containers.FirstOrDefault(x => x.ContainerSpec.ProjectID == parts[0] && x.ContainerSpec.TestOrderID == parts[1]);
                if (container == null)
                {
                    container = new TestContainer { ContainerSpec = new TestContainerSpec { ProjectID = parts[0], TestOrderID = parts[1] } };
                    containers.Add(container);
                }
                var dut = new DutContainer { Type = parts[2], Name = parts[3] };
                dut.Sources.Add(table);
                container.Duts.Add(dut);
            }
            return containers;
        }

        private List<MeasurementRecordSet> ReadRecords(string table)
        {
            var records = new List<MeasurementRecordSet>();
            // ORDER BY ID returns the records in insertion order.
            using (var reader = Command("SELECT " + Columns + " FROM " + Quote(table) + " ORDER BY `ID`").ExecuteReader())
            {
                while (reader.Read())
                {
                    // NULL text gives null and NULL numbers give NaN, the reverse of Number.
                    var record = new MeasurementRecordSet
                    {
                        TimeStamp = reader.GetDateTime(0),
                        Station = reader.GetUInt32(1),
                        Cycles = reader.GetUInt32(2),
                        Runtime = reader.GetUInt32(3),
                        ElectricRuntime = reader.GetUInt32(4),
                        OpMode = reader.IsDBNull(5) ? null : reader.GetString(5),
                        Voltage = reader.IsDBNull(6) ? double.NaN : reader.GetDouble(6),
                        Temperature = reader.IsDBNull(7) ? double.NaN : reader.GetDouble(7),
                        Humidity = reader.IsDBNull(8) ? double.NaN : reader.GetDouble(8),
                        MeasID = reader.GetUInt32(9),
                        MeasName = reader.IsDBNull(10) ? null : reader.GetString(10),
                        MeasVal = reader.IsDBNull(11) ? double.NaN : reader.GetDouble(11),
                        LimitMin = reader.IsDBNull(12) ? double.NaN : reader.GetDouble(12),
                        LimitMax = reader.IsDBNull(13) ? double.NaN : reader.GetDouble(13),
                        Unit = reader.IsDBNull(14) ? null : reader.GetString(14),
                        Status = reader.GetBoolean(15)
                    };
                    if (!reader.IsDBNull(16))
                    {
                        // One "name=value" per line. Empty lines are skipped.
                        foreach (string attribute in reader.GetString(16).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            // Split at the first '=', so a value may itself contain '='.
                            int eq = attribute.IndexOf('=');
                            record.DynMeasurementAttributeValues[attribute.Substring(0, eq)] = attribute.Substring(eq + 1);
                        }
                    }
                    records.Add(record);
                }
            }
            return records;
        }
    }
}
