// Stand-in for the MySQL EF6 provider (MySql.Data.EntityFramework): the code-based EF configuration
// that registers the MySQL factory and provider services.
using System.Data.Entity;
using MySql.Data.MySqlClient;

namespace MySql.Data.EntityFramework
{
    public class MySqlEFConfiguration : DbConfiguration
    {
        public MySqlEFConfiguration()
        {
            SetProviderFactory(MySqlProviderServices.ProviderInvariantName, MySqlClientFactory.Instance);
            SetProviderServices(MySqlProviderServices.ProviderInvariantName, MySqlProviderServices.Instance);
        }
    }
}
