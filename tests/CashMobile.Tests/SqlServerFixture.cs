// System.Data.SqlClient is what the app uses; the package marks it obsolete.
#pragma warning disable CS0618
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using CashMobile.Stubs.SqlServer;

namespace CashMobile.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in (stubs/SqlServer) in this process on a free loopback port,
    /// with a fresh data folder whose databases are created from the app's schema files.
    /// Tests insert the rows they need with Execute, read values back with Query/Scalar, point the
    /// app at Address (or ConnectionString), and may Stop the server to try "server down".
    /// </summary>
    public sealed class SqlServerFixture : IDisposable
    {
        public SqlServerFixture()
        {
            DataDir = Path.Combine(Path.GetTempPath(), "cashmobile-sql-" + Guid.NewGuid().ToString("N"));
            Server = new SqlServerStandIn(SqlServerStandIn.FreePort(), DataDir);
            Server.Start();
        }

        public SqlServerStandIn Server { get; }
        public string DataDir { get; }
        public int Port => Server.Port;

        /// <summary>The server as the app's configuration takes it: "127.0.0.1,port".</summary>
        public string Address => "127.0.0.1," + Port;

        public string ConnectionString(string database) => Server.ConnectionString(database);

        /// <summary>Stops the server (same port on a later Start) and empties SqlClient's pool.</summary>
        public void Stop()
        {
            Server.Stop();
            SqlConnection.ClearAllPools();
        }

        public void Start() => Server.Start();

        /// <summary>Runs a statement with parameters ("@Name", value) and returns the row count.</summary>
        public int Execute(string database, string sql, params (string Name, object Value)[] parameters)
        {
            using var connection = new SqlConnection(ConnectionString(database));
            connection.Open();
            using var command = Command(connection, sql, parameters);
            return command.ExecuteNonQuery();
        }

        /// <summary>Runs a query with parameters and returns its rows (DBNull for NULL).</summary>
        public List<object[]> Query(string database, string sql, params (string Name, object Value)[] parameters)
        {
            using var connection = new SqlConnection(ConnectionString(database));
            connection.Open();
            using var command = Command(connection, sql, parameters);
            using var reader = command.ExecuteReader();
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>The first value of the first row, or null when there is no row.</summary>
        public object Scalar(string database, string sql, params (string Name, object Value)[] parameters)
        {
            var rows = Query(database, sql, parameters);
            return rows.Count == 0 ? null : rows[0][0];
        }

        private static SqlCommand Command(SqlConnection connection, string sql, (string Name, object Value)[] parameters)
        {
            var command = new SqlCommand(sql, connection);
            foreach (var (name, value) in parameters) command.Parameters.AddWithValue(name, value ?? DBNull.Value);
            return command;
        }

        public void Dispose()
        {
            Stop();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
