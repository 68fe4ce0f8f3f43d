// Stand-in for the collections of ADOX (msadox.dll): Tables, Views and Columns of a catalog and a table, and the
// provider properties of a column.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ADODB;

namespace ADOX
{
    public class TableCollection : _Collection
    {
        readonly Catalog _catalog;

        internal TableCollection(Catalog catalog)
        {
            _catalog = catalog;
        }

        public void Append(object Item)
        {
            var table = (Table)Item;
            var columns = table.Columns.Items.Select(c => new AccessEngine.ColumnDefinition(
                c.Name,
                c.Type == null ? AccessEngine.ColumnDefinition.adVarWChar : Convert.ToInt32(c.Type),
                c.Attributes != null && (Convert.ToInt32(c.Attributes) & AccessEngine.ColumnDefinition.adColNullable) != 0,
                Equals(c.Properties.Find("AutoIncrement")?.Value, true)));
            _catalog.OpenDatabase().CreateTable(table.Name, columns);
        }
    }

    public class ViewCollection : _Collection
    {
        readonly Catalog _catalog;

        internal ViewCollection(Catalog catalog)
        {
            _catalog = catalog;
        }

        public void Append(string Name, object Command)
        {
            _catalog.OpenDatabase().CreateView(Name, ((Command)Command).CommandText);
        }
    }

    public class ColumnCollection : _Collection, IEnumerable
    {
        readonly List<Column> _columns = new List<Column>();

        internal IEnumerable<Column> Items => _columns;

        /// <summary>
        /// Item is a Column, which keeps its own type, or the name of a new column of the given type (the
        /// default, null, is a variable-length Unicode string).
        /// </summary>
        public void Append(object Item, Enum Type = null, int DefinedSize = 0)
        {
            var column = Item as Column ?? new Column { Name = (string)Item, Type = Type };
            if (_columns.Any(c => string.Equals(c.Name, column.Name, StringComparison.OrdinalIgnoreCase)))
                throw new COMException("The object is already in the collection.");
            _columns.Add(column);
        }

        public IEnumerator GetEnumerator()
        {
            return _columns.GetEnumerator();
        }
    }

    public class PropertyCollection : _Collection
    {
        // Provider properties of a column in the Access engine.
        static readonly string[] ColumnProperties = { "AutoIncrement", "Default", "Description", "Nullable", "Fixed Length", "Seed", "Increment" };

        readonly Dictionary<string, Property> _properties = new Dictionary<string, Property>(StringComparer.OrdinalIgnoreCase);
        readonly Column _column;

        internal PropertyCollection(Column column)
        {
            _column = column;
        }

        public Property this[object Item]
        {
            get
            {
                string name = (string)Item;
                // The provider's properties are known only once the column belongs to a catalog.
                if (_column.ParentCatalog == null || !ColumnProperties.Contains(name, StringComparer.OrdinalIgnoreCase))
                    throw new COMException("Item cannot be found in the collection corresponding to the requested name or ordinal.");
                Property property;
                if (!_properties.TryGetValue(name, out property))
                    _properties[name] = property = new Property();
                return property;
            }
        }

        internal Property Find(string name)
        {
            Property property;
            return _properties.TryGetValue(name, out property) ? property : null;
        }
    }

    public class Property
    {
        public object Value { get; set; }
    }
}
