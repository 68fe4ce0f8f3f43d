// Stand-in for the MySQL EF6 provider (MySql.Data.EntityFramework): the DbProviderServices that EF
// uses for the invariant name "MySql.Data.MySqlClient". It turns command trees into MySQL text run
// through MySql.Data.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.DependencyResolution;
using System.Data.Entity.Infrastructure.Interception;
using System.Linq;

namespace MySql.Data.MySqlClient
{
    public class MySqlProviderServices : DbProviderServices
    {
        public const string ProviderInvariantName = "MySql.Data.MySqlClient";

        public static readonly MySqlProviderServices Instance = new MySqlProviderServices();

        static MySqlProviderServices()
        {
            DbInterception.Add(new MySql.Data.EntityFramework.MariaDbConnectionStringInterceptor());
        }

        public MySqlProviderServices()
        {
            // Lets EF find MySql.Data's factory when the provider is registered in app.config only.
            AddDependencyResolver(new SingletonDependencyResolver<DbProviderFactory>(MySqlClientFactory.Instance, ProviderInvariantName));
            AddDependencyResolver(new SingletonDependencyResolver<IProviderInvariantName>(new InvariantName(), MySqlClientFactory.Instance));
        }

        private class InvariantName : IProviderInvariantName
        {
            public string Name { get { return ProviderInvariantName; } }
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var gen = new SqlGenerator();
            var text = gen.Generate(commandTree);
            var cmd = new MySqlCommand(text);
            foreach (var p in commandTree.Parameters)
            {
                var mp = new MySqlParameter { ParameterName = p.Key };
                mp.DbType = SqlGenerator.GetDbType(p.Value);
                cmd.Parameters.Add(mp);
            }
            foreach (var c in gen.ConstantParameters)
            {
                cmd.Parameters.Add(c);
            }
            return CreateCommandDefinition(new EFMySqlCommand(cmd, gen.ResultTypes));
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            // Always "5.5" whatever the server, unlike the real provider, which reads the server
            // version to choose the token.
            return "5.5";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            // The token is ignored here; the real provider builds a manifest for the server
            // version it names.
            return new MySqlProviderManifest();
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            var builder = new MySqlConnectionStringBuilder(connection.ConnectionString);
            var dbName = builder.Database;
            builder.Database = "";
            using (var server = new MySqlConnection(builder.ConnectionString))
            using (var cmd = new MySqlCommand("SELECT COUNT(*) FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = @db", server))
            {
                cmd.Parameters.AddWithValue("db", dbName);
                if (commandTimeout.HasValue) cmd.CommandTimeout = commandTimeout.Value;
                server.Open();
                return Convert.ToInt64(cmd.ExecuteScalar()) > 0;
            }
        }
    }
}
