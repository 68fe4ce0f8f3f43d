// Stand-in for the creatable ADODB.Command (msado15.dll): holds the SQL text of a query that a catalog stores
// as a view.
namespace ADODB
{
    public class Command
    {
        public string CommandText { get; set; }
    }
}
