// Stand-in for the Access database engine (ACE/Jet OLEDB provider) behind ADO/ADOX: one database per data source,
// kept in memory, with tables (typed columns, auto-increment, nullability), stored queries (views) and the
// INSERT statements run on it. Values are read the way the engine reads them, with the current culture.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace AccessEngine
{
    public class ColumnDefinition
    {
        // ADO constants of the data types and attributes the engine tells apart.
        internal const int adSmallInt = 2, adInteger = 3, adSingle = 4, adDouble = 5, adCurrency = 6, adDate = 7,
                           adDecimal = 14, adTinyInt = 16, adUnsignedTinyInt = 17, adBigInt = 20, adNumeric = 131,
                           adDBDate = 133, adDBTimeStamp = 135, adVarWChar = 202;
        internal const int adColNullable = 2;

        public ColumnDefinition(string name, int type, bool nullable, bool autoIncrement)
        {
            Name = name;
            Type = type;
            Nullable = nullable;
            AutoIncrement = autoIncrement;
        }

        public string Name { get; }
        public int Type { get; }
        public bool Nullable { get; }
        public bool AutoIncrement { get; }
    }

    public class TableData
    {
        int _nextId = 1;

        internal TableData(string name, IEnumerable<ColumnDefinition> columns)
        {
            Name = name;
            Columns = columns.ToList();
        }

        public string Name { get; }
        public IReadOnlyList<ColumnDefinition> Columns { get; }
        public List<object[]> Rows { get; } = new List<object[]>();

        public object Value(int row, string column)
        {
            return Rows[row][IndexOf(column)];
        }

        internal int IndexOf(string column)
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                if (string.Equals(Columns[i].Name, column, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            throw new COMException($"The INSERT INTO statement contains the following unknown field name: '{column}'.");
        }

        internal void Insert(IList<string> columns, IList<object> values)
        {
            var row = new object[Columns.Count];
            for (int i = 0; i < columns.Count; i++)
            {
                // A field named twice keeps its last value here; Access rejects the statement as a
                // duplicate output destination.
                int index = IndexOf(columns[i]);
                row[index] = ToColumnType(Columns[index].Type, values[i]);
            }
            for (int i = 0; i < Columns.Count; i++)
            {
                // A value given for an auto-increment column is overwritten here; Access stores an
                // explicitly inserted AutoNumber value.
                if (Columns[i].AutoIncrement)
                    row[i] = _nextId++;
                else if (row[i] == null && !Columns[i].Nullable)
                    throw new COMException($"The field '{Name}.{Columns[i].Name}' cannot contain a Null value.");
            }
            Rows.Add(row);
        }

        static object ToColumnType(int type, object value)
        {
            string text = value as string;
            if (value == null || text == null)
                return value;
            try
            {
                switch (type)
                {
                    case ColumnDefinition.adTinyInt:
                    case ColumnDefinition.adSmallInt:
                    case ColumnDefinition.adInteger:
                    case ColumnDefinition.adBigInt:
                    case ColumnDefinition.adUnsignedTinyInt:
                        return int.Parse(text.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture);
                    case ColumnDefinition.adSingle:
                    case ColumnDefinition.adDouble:
                    case ColumnDefinition.adCurrency:
                    case ColumnDefinition.adDecimal:
                    case ColumnDefinition.adNumeric:
                        return double.Parse(text.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture);
                    case ColumnDefinition.adDate:
                    case ColumnDefinition.adDBDate:
                    case ColumnDefinition.adDBTimeStamp:
                        return DateTime.Parse(text.Trim(), CultureInfo.CurrentCulture);
                    default:
                        return text;
                }
            }
            catch (FormatException)
            {
                throw new COMException("Data type mismatch in criteria expression.");
            }
        }
    }

    public class Database
    {
        static readonly Dictionary<string, Database> Databases = new Dictionary<string, Database>(StringComparer.OrdinalIgnoreCase);
        static readonly string[] Providers = { "Microsoft.ACE.OLEDB.12.0", "Microsoft.ACE.OLEDB.16.0", "Microsoft.Jet.OLEDB.4.0" };

        static readonly Regex InsertStatement = new Regex(@"^\s*INSERT\s+INTO\s+\[?(\w+)\]?\s*\(([^)]*)\)\s*VALUES\s*\((.*)\)\s*;?\s*$",
                                                          RegexOptions.IgnoreCase | RegexOptions.Singleline);

        Database(string dataSource)
        {
            DataSource = dataSource;
        }

        public string DataSource { get; }
        public Dictionary<string, TableData> Tables { get; } = new Dictionary<string, TableData>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Views { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal static bool IsProvider(string provider)
        {
            return Providers.Contains(provider, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A new, empty database for the data source; one created earlier under that name is replaced.
        /// </summary>
        internal static Database Create(string dataSource)
        {
            lock (Databases)
            {
                return Databases[dataSource] = new Database(dataSource);
            }
        }

        /// <summary>
        /// The database last created for the data source, or null.
        /// </summary>
        public static Database Find(string dataSource)
        {
            lock (Databases)
            {
                Database database;
                return Databases.TryGetValue(dataSource, out database) ? database : null;
            }
        }

        internal void CreateTable(string name, IEnumerable<ColumnDefinition> columns)
        {
            if (string.IsNullOrEmpty(name) || Tables.ContainsKey(name) || Views.ContainsKey(name))
                throw new COMException($"Table '{name}' already exists.");
            Tables[name] = new TableData(name, columns);
        }

        internal void CreateView(string name, string commandText)
        {
            if (string.IsNullOrEmpty(name) || Tables.ContainsKey(name) || Views.ContainsKey(name))
                throw new COMException($"Table '{name}' already exists.");
            Views[name] = commandText;
        }

        /// <summary>
        /// Runs an INSERT INTO statement and returns the number of rows it added.
        /// </summary>
        internal int Execute(string commandText)
        {
            Match match = InsertStatement.Match(commandText ?? "");
            // Any other statement, such as SELECT or UPDATE, fails here, and so do bracketed table
            // names with spaces; Access runs both.
            if (!match.Success)
                throw new COMException("Invalid SQL statement; expected 'DELETE', 'INSERT', 'PROCEDURE', 'SELECT', or 'UPDATE'.");

            TableData table;
            // Only tables are looked up, so an INSERT through a stored query fails here; Access
            // can append through an updatable query.
            if (!Tables.TryGetValue(match.Groups[1].Value, out table))
                throw new COMException($"The Microsoft Access database engine cannot find the input table or query '{match.Groups[1].Value}'.");

            var columns = match.Groups[2].Value.Split(',').Select(x => x.Trim().Trim('[', ']')).ToList();
            var values = SplitValues(match.Groups[3].Value).Select(ParseLiteral).ToList();
            if (columns.Count != values.Count)
                throw new COMException("Number of query values and destination fields are not the same.");

            table.Insert(columns, values);
            return 1;
        }

        /// <summary>
        /// Splits a value list at the commas outside quotes and parentheses.
        /// </summary>
        static IEnumerable<string> SplitValues(string list)
        {
            var current = new StringBuilder();
            int depth = 0;
            bool quoted = false;
            foreach (char c in list)
            {
                if (c == '\'')
                    quoted = !quoted;
                else if (!quoted && c == '(')
                    depth++;
                else if (!quoted && c == ')')
                    depth--;
                else if (!quoted && depth == 0 && c == ',')
                {
                    yield return current.ToString();
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            if (quoted || depth != 0)
                throw new COMException("Syntax error in INSERT INTO statement.");
            yield return current.ToString();
        }

        /// <summary>
        /// A literal, optionally in parentheses: 'text' (with '' for a quote), NULL, or a number.
        /// </summary>
        static object ParseLiteral(string literal)
        {
            string value = literal.Trim();
            while (value.StartsWith("(") && value.EndsWith(")"))
                value = value.Substring(1, value.Length - 2).Trim();

            if (value.Length >= 2 && value.StartsWith("'") && value.EndsWith("'"))
                return value.Substring(1, value.Length - 2).Replace("''", "'");
            if (string.Equals(value, "NULL", StringComparison.OrdinalIgnoreCase))
                return null;
            double number;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return value;
            // Access date literals in # signs and expressions are rejected here.
            throw new COMException("Syntax error in INSERT INTO statement.");
        }
    }
}
