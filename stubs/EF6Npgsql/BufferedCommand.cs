// Part of a stand-in EF6 provider for PostgreSQL (standing in for SQL Server's), written for this
// project's queries.
using System;
using System.Data;
using System.Data.Common;
using Npgsql;

namespace AlriLio.EF6Npgsql
{
    /// <summary>
    /// The command EF runs: an NpgsqlCommand whose result is read to the end before EF gets the
    /// reader. SQL Server let the project lazy-load navigation properties while a query was still
    /// being read (MARS); PostgreSQL has one open reader per connection, so nothing stays open.
    /// Connection, Transaction, Parameters and CommandTimeout are the Npgsql command's own.
    /// </summary>
    internal sealed class BufferedCommand : DbCommand
    {
        readonly NpgsqlCommand inner;
        readonly Type[] columnTypes;

        /// <param name="columnTypes">The CLR types EF reads the columns as (null: as Npgsql gives them).</param>
        public BufferedCommand(NpgsqlCommand inner, Type[] columnTypes)
        {
            this.inner = inner;
            this.columnTypes = columnTypes;
        }

        public override string CommandText { get => inner.CommandText; set => inner.CommandText = value; }
        public override int CommandTimeout { get => inner.CommandTimeout; set => inner.CommandTimeout = value; }
        public override CommandType CommandType { get => inner.CommandType; set => inner.CommandType = value; }
        public override bool DesignTimeVisible { get => inner.DesignTimeVisible; set => inner.DesignTimeVisible = value; }
        public override UpdateRowSource UpdatedRowSource { get => inner.UpdatedRowSource; set => inner.UpdatedRowSource = value; }

        protected override DbConnection DbConnection
        {
            get => inner.Connection;
            set => inner.Connection = (NpgsqlConnection)value;
        }

        protected override DbTransaction DbTransaction
        {
            get => inner.Transaction;
            set => inner.Transaction = (NpgsqlTransaction)value;
        }

        protected override DbParameterCollection DbParameterCollection => inner.Parameters;
        protected override DbParameter CreateDbParameter() => inner.CreateParameter();

        public override void Cancel() => inner.Cancel();
        public override void Prepare() => inner.Prepare();
        public override int ExecuteNonQuery() => inner.ExecuteNonQuery();
        public override object ExecuteScalar() => inner.ExecuteScalar();

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            using (var reader = inner.ExecuteReader(behavior))
                return new BufferedDataReader(reader, columnTypes);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
