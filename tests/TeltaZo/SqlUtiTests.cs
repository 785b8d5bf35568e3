using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Npgsql;
using TeltaZo;
using Xunit;

namespace Tests.TeltaZo
{
    /// <summary>
    /// SqlUti's extension point filled in for PostgreSQL (SQL Server is not available here).
    /// </summary>
    public class PostgreSqlHelper : SqlHelper
    {
        /// <summary>
        /// Connection type this helper serves.
        /// </summary>
        public override Type type => typeof(NpgsqlConnection);
        /// <summary>
        /// A null value becomes DBNull.Value, since ADO.NET parameters send SQL NULL only as
        /// DBNull.
        /// </summary>
        public override DbParameter GetParameter(DataColumn column, object value, DbConnection connection) => new NpgsqlParameter(column.ColumnName, value ?? DBNull.Value);
        public override DbParameter GetParameter(string name, DbConnection connection) => new NpgsqlParameter(name, DBNull.Value);
        public override DbDataAdapter GetAdapter(string command, DbConnection connection) => new NpgsqlDataAdapter(command, (NpgsqlConnection)connection);
        /// <summary>
        /// Double quotes are PostgreSQL's identifier quoting, so enclosed names keep their case.
        /// </summary>
        public override string Enclose(string name) => "\"" + name + "\"";
        public override string ToSql(DateTime dateTime, DbConnection connection) => "'" + dateTime.ToString("yyyy-MM-dd HH:mm:ss.fff") + "'";

        public override IEnumerable<string> Tables(DbConnection connection)
        {
            // Only tables of the public schema are listed; the using disposes the reader once
            // enumeration ends.
            using (var ri = new RecordInterface("SELECT table_name FROM information_schema.tables WHERE table_schema = 'public'", connection))
                foreach (var r in ri)
                    yield return (string)r[0];
        }
    }

    public class SqlUtiTests
    {
        public class Row
        {
            public int id;
            public string label;
            public double length;
        }

        [Fact]
        public void SqlUtiReadsRowsFromALiveDatabase()
        {
            string cs = Environment.GetEnvironmentVariable("HISTRA_PG");
            // A missing connection string fails the test instead of skipping it.
            Assert.False(string.IsNullOrEmpty(cs), "HISTRA_PG (set by .ci/run) must name a PostgreSQL database");
            // The helper must be registered before SqlUti is used on an Npgsql connection.
            SqlUti.AddHelper(new PostgreSqlHelper());
            using (var conn = new NpgsqlConnection(cs))
            {
                conn.Open();
                // DROP IF EXISTS lets a rerun start from an empty table; the GO line splits the
                // text into two commands.
                SqlUti.ExecuteCommand("DROP TABLE IF EXISTS teltazo_rows\nGO\nCREATE TABLE teltazo_rows (Id int PRIMARY KEY, Label varchar(20), Length double precision)", conn);
                foreach (var (id, label, length) in new[] { (1, "B1", 2.5), (2, "B2", 4.0) })
                    using (var c = new NpgsqlCommand("INSERT INTO teltazo_rows VALUES (@i, @l, @n)", conn))
                    {
                        c.Parameters.AddWithValue("i", id);
                        c.Parameters.AddWithValue("l", label);
                        c.Parameters.AddWithValue("n", length);
                        c.ExecuteNonQuery();
                    }

                // PostgreSQL returns COUNT(*) as bigint, so GetScalarAsInt has to convert it.
                Assert.Equal(2, SqlUti.GetScalarAsInt("SELECT COUNT(*) FROM " + conn.Enclose("teltazo_rows"), conn));
                // PostgreSQL folds the unquoted column names to id, label, length, which match the
                // fields of Row.
                var rows = conn.GetObjects<Row>("SELECT * FROM teltazo_rows ORDER BY Id").ToList();
                Assert.Equal(new[] { (1, "B1", 2.5), (2, "B2", 4.0) }, rows.Select(r => (r.id, r.label, r.length)));
                // The record member is label in lower case for the same folding.
                dynamic record = conn.GetRecords("SELECT Label FROM teltazo_rows WHERE Id = 2").Single();
                Assert.Equal("B2", (string)record.label);
                Assert.Equal("B1", RecordInterface.ReadRecord<Row>("teltazo_rows", 1, conn).label);
                Assert.Contains("teltazo_rows", conn.Tables());
                // The driver's PostgresException must come through unwrapped.
                Assert.Throws<PostgresException>(() => SqlUti.ExecuteCommand("SELECT * FROM teltazo_no_such_table", conn));
            }
        }
    }
}
