// Stand-in for the creatable ADOX.Column (msadox.dll): name, data type and attributes of a column; its provider
// properties (AutoIncrement) can be reached once the column is bound to a catalog. Type and Attributes take the
// caller's own DataTypeEnum and ColumnAttributesEnum values (the ADO constants).
using System;

namespace ADOX
{
    public class Column
    {
        public Column()
        {
            Properties = new PropertyCollection(this);
        }

        public string Name { get; set; }

        public Enum Type { get; set; }

        public Enum Attributes { get; set; }

        public Catalog ParentCatalog { get; set; }

        public PropertyCollection Properties { get; }
    }
}
