// Part of a stand-in EF6 provider for PostgreSQL (standing in for SQL Server's), written for this
// project's queries.
using System;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using Npgsql;

namespace AlriLio.EF6Npgsql
{
    /// <summary>
    /// EF6's entry point for the provider, registered in configuration as
    /// <c>&lt;provider invariantName="Npgsql" type="AlriLio.EF6Npgsql.NpgsqlProviderServices, AlriLio.EF6Npgsql" /&gt;</c>.
    /// It turns command trees into PostgreSQL commands; it creates no databases (the project ships
    /// its schema script and runs no initializer).
    /// </summary>
    public sealed class NpgsqlProviderServices : DbProviderServices
    {
        /// <summary>EF looks the provider up through this static member.</summary>
        public static readonly NpgsqlProviderServices Instance = new NpgsqlProviderServices();

        NpgsqlProviderServices()
        {
        }

        /// <summary>One manifest serves every server version, so no connection is opened to ask.</summary>
        protected override string GetDbProviderManifestToken(DbConnection connection) => "PostgreSQL";

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken) => NpgsqlProviderManifest.Instance;

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var command = new NpgsqlCommand();
            var columnTypes = SqlGenerator.Generate(commandTree, command);
            foreach (var parameter in commandTree.Parameters)
                command.Parameters.Add(SqlGenerator.CreateParameter(parameter.Key, parameter.Value, null));
            return new CommandDefinition(command, columnTypes);
        }

        /// <summary>Hands EF a fresh buffered copy of the prepared command each time.</summary>
        sealed class CommandDefinition : DbCommandDefinition
        {
            readonly NpgsqlCommand prototype;
            readonly Type[] columnTypes;

            public CommandDefinition(NpgsqlCommand prototype, Type[] columnTypes)
            {
                this.prototype = prototype;
                this.columnTypes = columnTypes;
            }

            public override DbCommand CreateCommand() => new BufferedCommand(prototype.Clone(), columnTypes);
        }
    }
}
