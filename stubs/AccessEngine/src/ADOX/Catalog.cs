// Stand-in for the creatable ADOX.Catalog (msadox.dll): Create makes a new database in the engine stand-in and
// opens a connection to it; Tables and Views add table and query definitions to that database.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using ADODB;

namespace ADOX
{
    public class Catalog
    {
        public object ActiveConnection { get; set; }

        public TableCollection Tables { get; }

        public ViewCollection Views { get; }

        internal AccessEngine.Database Database { get; private set; }

        public Catalog()
        {
            Tables = new TableCollection(this);
            Views = new ViewCollection(this);
        }

        public object Create(string ConnectString)
        {
            var settings = ConnectString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                                        .Select(x => x.Split(new[] { '=' }, 2))
                                        .Where(x => x.Length == 2)
                                        .ToDictionary(x => x[0].Trim(), x => x[1].Trim(), StringComparer.OrdinalIgnoreCase);
            string provider, dataSource;
            if (!settings.TryGetValue("Provider", out provider) || !AccessEngine.Database.IsProvider(provider))
                throw new COMException("Provider cannot be found. It may not be properly installed.");
            if (!settings.TryGetValue("Data Source", out dataSource) || dataSource.Length == 0)
                throw new COMException("Could not find file ''.");

            // ADOX fails when the database file already exists; this stub replaces the in-memory
            // database instead.
            Database = AccessEngine.Database.Create(dataSource);
            var connection = new Connection { ConnectionString = ConnectString };
            connection.Open(Database);
            ActiveConnection = connection;
            return connection;
        }

        internal AccessEngine.Database OpenDatabase()
        {
            if (Database == null)
                throw new COMException("Operation is not allowed when the object is closed.");
            return Database;
        }
    }
}
