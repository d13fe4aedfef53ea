// Stand-in for Microsoft SQL Server, the restaurant's database server that the app reaches through
// System.Data.SqlClient. It speaks the part of TDS that SqlClient 4.9.1 uses (see TdsSession.cs)
// over SQLite (Microsoft.Data.Sqlite): each database name the app logs in to (Config, Datos,
// Impre; any case) is one SQLite file in the data folder, created on first use from the app's
// schema file 001_CashMobile/Schema/<Name>.sql. It listens on 127.0.0.1 only.
//
//   dotnet run --project stubs/SqlServer -- --port 14330 --data ./data
//
// Tests start it in-process: new SqlServerStandIn(SqlServerStandIn.FreePort(), dir).Start().
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace CashMobile.Stubs.SqlServer
{
    public sealed class SqlServerStandIn : IDisposable
    {
        public static readonly string[] DatabaseNames = { "Config", "Datos", "Impre" };

        // All datetimes are stored as text in this one sortable format.
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        private readonly object gate = new object();
        private readonly List<TdsSession> sessions = new List<TdsSession>();
        private TcpListener listener;
        private int nextSpid = 51;

        public SqlServerStandIn(int port, string dataDir)
        {
            Port = port;
            DataDir = Path.GetFullPath(dataDir);
        }

        public int Port { get; private set; }
        public string DataDir { get; }
        public bool Running => listener != null;

        /// <summary>A loopback port that is free now (bound once to port 0).</summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>A SqlClient connection string for one database of this server.</summary>
        public string ConnectionString(string database) =>
            $"Data Source=127.0.0.1,{Port};Initial Catalog={database};User ID=sa;Password=sa";

        public void Start()
        {
            lock (gate)
            {
                if (listener != null) return;
                Directory.CreateDirectory(DataDir);
                var l = new TcpListener(IPAddress.Loopback, Port);
                l.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                l.Start();
                Port = ((IPEndPoint)l.LocalEndpoint).Port;
                listener = l;
                new Thread(() => AcceptLoop(l)) { IsBackground = true, Name = "SqlServer accept" }.Start();
            }
        }

        /// <summary>Stops listening and drops every connection (their open transactions roll back).</summary>
        public void Stop()
        {
            TcpListener l;
            lock (gate)
            {
                l = listener;
                listener = null;
            }
            l?.Stop();
            List<TdsSession> all;
            lock (sessions)
            {
                all = sessions.ToList();
                sessions.Clear();
            }
            foreach (var s in all) s.Close();
            foreach (var s in all) s.WaitClosed(5000);
        }

        public void Dispose() => Stop();

        private void AcceptLoop(TcpListener l)
        {
            while (true)
            {
                TcpClient client;
                try { client = l.AcceptTcpClient(); }
                catch (Exception) { return; }
                if (listener != l)
                {
                    client.Close();
                    return;
                }
                var session = new TdsSession(this, client, Interlocked.Increment(ref nextSpid));
                lock (sessions) sessions.Add(session);
                session.Start();
            }
        }

        internal void Forget(TdsSession session)
        {
            lock (sessions) sessions.Remove(session);
        }

        internal static void Log(string text) => Console.Error.WriteLine("[SqlServer] " + text);

        // ---- Databases ------------------------------------------------------------------------

        /// <summary>
        /// Opens the SQLite file of a database name, creating its tables from the schema file when
        /// the file is new. Returns null for an unknown name.
        /// </summary>
        internal SqliteConnection OpenDatabase(string requested, out string name)
        {
            name = DatabaseNames.FirstOrDefault(n => string.Equals(n, requested?.Trim(), StringComparison.OrdinalIgnoreCase));
            if (name == null) return null;
            string file = Path.Combine(DataDir, name + ".db");
            lock (gate)
            {
                bool isNew = !File.Exists(file);
                string schema = null;
                if (isNew)
                {
                    string schemaFile = FindSchemaFile(name);
                    if (schemaFile == null) throw new FileNotFoundException("Schema file not found: Schema/" + name + ".sql");
                    schema = File.ReadAllText(schemaFile);
                }
                // SQLite locks the whole file where SQL Server locks rows: a writer waits for
                // another connection's transaction, and gives up before SqlClient's 30 s timeout.
                var builder = new SqliteConnectionStringBuilder { DataSource = file, Pooling = false, DefaultTimeout = 25 };
                var db = new SqliteConnection(builder.ToString());
                db.Open();
                try
                {
                    db.CreateFunction("GetDate", () => DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture));
                    db.CreateFunction<object, object>("tsql_datetime", ToStoredDate, isDeterministic: true);
                    Run(db, "PRAGMA journal_mode=WAL; PRAGMA busy_timeout=5000;");
                    if (isNew) Run(db, schema);
                    AddDateTriggers(db);
                }
                catch (Exception)
                {
                    db.Dispose();
                    if (isNew) File.Delete(file);
                    throw;
                }
                return db;
            }
        }

        private static string FindSchemaFile(string name)
        {
            foreach (var dir in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(typeof(SqlServerStandIn).Assembly.Location) })
            {
                if (string.IsNullOrEmpty(dir)) continue;
                string path = Path.Combine(dir, "Schema", name + ".sql");
                if (File.Exists(path)) return path;
            }
            return null;
        }

        private static void Run(SqliteConnection db, string sql)
        {
            using var cmd = db.CreateCommand();
            cmd.CommandText = sql;
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// SQL Server converts text such as "30/12/1899 9:05:00" that goes into a DATETIME column.
        /// SQLite keeps whatever it gets, so every table with DATETIME columns gets two triggers
        /// that rewrite those columns, after each INSERT and UPDATE, into the one stored format.
        /// </summary>
        private static void AddDateTriggers(SqliteConnection db)
        {
            var tables = new List<string>();
            using (var cmd = db.CreateCommand())
            {
                cmd.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%'";
                using var r = cmd.ExecuteReader();
                while (r.Read()) tables.Add(r.GetString(0));
            }
            foreach (string table in tables)
            {
                var dates = new List<string>();
                using (var cmd = db.CreateCommand())
                {
                    cmd.CommandText = "SELECT name, type FROM pragma_table_info($t)";
                    cmd.Parameters.AddWithValue("$t", table);
                    using var r = cmd.ExecuteReader();
                    while (r.Read())
                        if (r.GetString(1).ToUpperInvariant().Contains("DATE")) dates.Add(r.GetString(0));
                }
                if (dates.Count == 0) continue;
                string q(string id) => "\"" + id.Replace("\"", "\"\"") + "\"";
                string set = string.Join(", ", dates.Select(c => $"{q(c)} = tsql_datetime({q(c)})"));
                string body = $"BEGIN UPDATE {q(table)} SET {set} WHERE rowid = NEW.rowid; END;";
                Run(db, $"CREATE TRIGGER IF NOT EXISTS {q(table + "_dates_ins")} AFTER INSERT ON {q(table)} {body}" +
                        $"CREATE TRIGGER IF NOT EXISTS {q(table + "_dates_upd")} AFTER UPDATE OF {string.Join(", ", dates.Select(q))} ON {q(table)} {body}");
            }
        }

        // ---- Dates ----------------------------------------------------------------------------

        private static readonly DateTime Base1900 = new DateTime(1900, 1, 1);
        private static readonly Regex DayFirst = new Regex(
            @"^\s*(\d{1,2})/(\d{1,2})/(\d{4})(?:\s+(\d{1,2}):(\d{2})(?::(\d{2})(?:[.,](\d{1,3}))?)?)?\s*$");
        private static readonly Regex TimeOnly = new Regex(@"^\s*(\d{1,2}):(\d{2})(?::(\d{2})(?:[.,](\d{1,3}))?)?\s*$");
        private static readonly string[] IsoFormats =
            { DateFormat, "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.FFFFFFF" };

        /// <summary>The value to store in a DATETIME column (the function tsql_datetime).</summary>
        internal static object ToStoredDate(object value)
        {
            if (value == null || value is DBNull) return value;
            if (value is long || value is double) // as SQL Server: a number of days since 1900-01-01
                return Base1900.AddDays(Convert.ToDouble(value, CultureInfo.InvariantCulture)).ToString(DateFormat, CultureInfo.InvariantCulture);
            return TryParseDate(value.ToString(), out var d) ? d.ToString(DateFormat, CultureInfo.InvariantCulture) : value;
        }

        /// <summary>Whether text is a datetime in the stored format (how expressions are typed).</summary>
        internal static bool TryParseStored(string text) =>
            DateTime.TryParseExact(text, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out _);

        /// <summary>Stored format, ISO text, dd/MM/yyyy[ H:mm[:ss]] (Spanish day-first) or a bare time.</summary>
        internal static bool TryParseDate(string text, out DateTime date)
        {
            if (DateTime.TryParseExact(text.Trim(), IsoFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) return true;
            Match m = DayFirst.Match(text);
            if (m.Success)
            {
                try
                {
                    date = new DateTime(int.Parse(m.Groups[3].Value), int.Parse(m.Groups[2].Value), int.Parse(m.Groups[1].Value))
                        .Add(TimeOfDay(m.Groups[4], m.Groups[5], m.Groups[6], m.Groups[7]));
                    return true;
                }
                catch (ArgumentOutOfRangeException) { return false; }
            }
            m = TimeOnly.Match(text);
            if (m.Success)
            {
                date = Base1900.Add(TimeOfDay(m.Groups[1], m.Groups[2], m.Groups[3], m.Groups[4]));
                return date.Date == Base1900;
            }
            return false;
        }

        private static TimeSpan TimeOfDay(Group h, Group min, Group s, Group ms)
        {
            int Num(Group g) => g.Success ? int.Parse(g.Value) : 0;
            int millis = ms.Success ? int.Parse(ms.Value.PadRight(3, '0')) : 0;
            return new TimeSpan(0, Num(h), Num(min), Num(s), millis);
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 14330;
            string data = "data";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
                else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else
                {
                    Console.Error.WriteLine("usage: SqlServer --port P --data DIR");
                    return 2;
                }
            }
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            using (var server = new SqlServerStandIn(port, data))
            {
                server.Start();
                Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{server.Port}, databases {string.Join(", ", SqlServerStandIn.DatabaseNames)} in {server.DataDir}");
                stop.Wait();
            }
            return 0;
        }
    }
}
