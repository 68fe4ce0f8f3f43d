// Stand-in for the creatable ADOX.Table (msadox.dll): a table definition, name and columns, that
// Catalog.Tables.Append creates in the database.
namespace ADOX
{
    public class Table
    {
        public Table()
        {
            Columns = new ColumnCollection();
        }

        public string Name { get; set; }

        public ColumnCollection Columns { get; }

        public Catalog ParentCatalog { get; set; }
    }
}
