// One client connection of the SQL Server stand-in (see SqlServerStandIn.cs): the TDS 7.4 that
// System.Data.SqlClient 4.9.1 speaks, as laid out in MS-TDS.
//   * PRELOGIN (encryption not supported), LOGIN7 (the database name picks the SQLite file).
//   * SQLBatch and RPC sp_executesql with typed parameters (INTN, BITN, FLTN, NUMERICN, DATETIMN,
//     NVARCHAR incl. PLP and NULL, NTEXT) -> one SQLite command; result sets as COLMETADATA/ROW,
//     row counts in DONE/DONEINPROC, errors as ERROR tokens (SqlException on the client).
//   * TransactionManager BEGIN/COMMIT/ROLLBACK, the reset-connection bit, and Attention.
// Packet headers are big-endian, everything inside little-endian.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace CashMobile.Stubs.SqlServer
{
    /// <summary>
    /// Unlike SQL Server, a session runs every request on one SQLite connection opened at login,
    /// one message at a time, with the T-SQL text passed on almost unchanged. A separate thread
    /// only reads messages, so an Attention can interrupt the running SQLite statement at once.
    /// </summary>
    internal sealed class TdsSession
    {
        // Packet types
        private const byte SqlBatch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06,
            TransactionManager = 0x0E, Login7 = 0x10, PreLogin = 0x12;

        // Tokens
        private const byte TokDone = 0xFD, TokDoneProc = 0xFE, TokDoneInProc = 0xFF;

        // DONE status bits
        private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;

        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly SqlServerStandIn server;
        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly int spid;
        private readonly BlockingCollection<Message> inbox = new BlockingCollection<Message>();
        private readonly object attentionLock = new object();
        private readonly ManualResetEventSlim closed = new ManualResetEventSlim();
        private bool attentionPending;
        private bool executing;
        private int packetSize = 4096;
        private SqliteConnection db;
        private SqliteTransaction tx;
        private long txNumber;

        private sealed class Message
        {
            public byte Type;
            public byte Status;
            public byte[] Data;
        }

        private sealed class Param
        {
            public string Name;
            public object Value;
        }

        private enum Kind { Int, BigInt, Bit, Float, Decimal, DateTime, NVarChar }

        private sealed class Column
        {
            public string Name;
            public Kind Kind;
            public byte Precision = 18, Scale;
            public bool Plp;
        }

        public TdsSession(SqlServerStandIn server, TcpClient client, int spid)
        {
            this.server = server;
            this.client = client;
            this.spid = spid;
            client.NoDelay = true;
            stream = client.GetStream();
        }

        public void Start()
        {
            new Thread(ReadLoop) { IsBackground = true, Name = "SqlServer read " + spid }.Start();
            new Thread(ProcessLoop) { IsBackground = true, Name = "SqlServer session " + spid }.Start();
        }

        public void Close()
        {
            try { client.Close(); } catch (Exception) { }
        }

        public void WaitClosed(int milliseconds) => closed.Wait(milliseconds);

        // ---- Packets ------------------------------------------------------------------------

        /// <summary>Reads packets until the end-of-message bit, and flags an Attention at once.</summary>
        private void ReadLoop()
        {
            try
            {
                while (true)
                {
                    Message m = ReadMessage();
                    if (m == null) break;
                    if (m.Type == Attention)
                    {
                        lock (attentionLock)
                        {
                            attentionPending = true;
                            if (executing) SQLitePCL.raw.sqlite3_interrupt(db.Handle);
                        }
                    }
                    inbox.Add(m);
                }
            }
            catch (Exception) { }
            finally { inbox.CompleteAdding(); }
        }

        private Message ReadMessage()
        {
            var data = new MemoryStream();
            var header = new byte[8];
            Message m = null;
            while (true)
            {
                try { stream.ReadExactly(header); }
                catch (EndOfStreamException) { return null; }
                int length = (header[2] << 8) | header[3];
                var body = new byte[length - 8];
                stream.ReadExactly(body);
                m ??= new Message { Type = header[0], Status = header[1] };
                data.Write(body);
                if ((header[1] & 0x01) != 0) break;
            }
            m.Data = data.ToArray();
            return m;
        }

        private void Send(TdsWriter w)
        {
            byte[] payload = w.ToArray();
            int room = packetSize - 8, offset = 0;
            byte id = 1;
            do
            {
                int n = Math.Min(room, payload.Length - offset);
                bool last = offset + n >= payload.Length;
                int length = n + 8;
                var header = new byte[] { Reply, (byte)(last ? 1 : 0), (byte)(length >> 8), (byte)length, (byte)(spid >> 8), (byte)spid, id++, 0 };
                stream.Write(header);
                stream.Write(payload, offset, n);
                offset += n;
            } while (offset < payload.Length);
        }

        private void ProcessLoop()
        {
            try
            {
                foreach (Message m in inbox.GetConsumingEnumerable())
                {
                    if (m.Type != Attention && !AttentionPending())
                    {
                        // Here the reset-connection bit only rolls back an open transaction, while
                        // SQL Server also resets the rest of the session's state, such as SET
                        // options and temporary tables.
                        if ((m.Status & 0x08) != 0) RollbackOpenTransaction(); // reset connection
                        var w = new TdsWriter();
                        switch (m.Type)
                        {
                            case PreLogin: PreLoginReply(w); break;
                            case Login7: LoginReply(m.Data, w); break;
                            case SqlBatch: Batch(m.Data, w); break;
                            case Rpc: RpcCall(m.Data, w); break;
                            case TransactionManager: Transaction(m.Data, w); break;
                            default:
                                w.Error(50000, 16, $"TDS packet type 0x{m.Type:X2} is not supported by this stand-in.");
                                w.Done(TokDone, DoneError, 0, 0);
                                break;
                        }
                        Send(w);
                    }
                    AnswerAttention();
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { }
            catch (Exception e) { SqlServerStandIn.Log("session ended: " + e); }
            finally
            {
                RollbackOpenTransaction();
                db?.Dispose();
                Close();
                server.Forget(this);
                closed.Set();
            }
        }

        private bool AttentionPending()
        {
            lock (attentionLock) return attentionPending;
        }

        /// <summary>After an Attention the client drops everything up to a DONE with the ATTN bit.</summary>
        private void AnswerAttention()
        {
            lock (attentionLock)
            {
                if (!attentionPending) return;
                attentionPending = false;
            }
            var w = new TdsWriter();
            w.Done(TokDone, DoneAttn, 0, 0);
            Send(w);
        }

        // ---- Login --------------------------------------------------------------------------

        private void PreLoginReply(TdsWriter w)
        {
            // Options VERSION (6 bytes), ENCRYPTION (0x02 = not supported), INSTOPT, MARS (off).
            var options = new (byte Token, byte[] Data)[]
            {
                (0x00, new byte[] { 13, 0, 0x07, 0xD0, 0, 0 }), (0x01, new byte[] { 0x02 }),
                (0x02, new byte[] { 0 }), (0x04, new byte[] { 0 }),
            };
            int offset = options.Length * 5 + 1;
            foreach (var o in options)
            {
                w.Byte(o.Token);
                w.Byte((byte)(offset >> 8)); w.Byte((byte)offset);
                w.Byte(0); w.Byte((byte)o.Data.Length);
                offset += o.Data.Length;
            }
            w.Byte(0xFF);
            foreach (var o in options) w.Bytes(o.Data);
        }

        private void LoginReply(byte[] d, TdsWriter w)
        {
            int requestedSize = BitConverter.ToInt32(d, 8);
            // Unlike SQL Server, the user name and password are not checked. An empty or unknown
            // database name fails the login with error 4060 instead of falling back to a default
            // database.
            string requested = Encoding.Unicode.GetString(d, BitConverter.ToUInt16(d, 68), BitConverter.ToUInt16(d, 70) * 2);
            string name;
            try
            {
                db = server.OpenDatabase(requested, out name);
            }
            catch (Exception e)
            {
                SqlServerStandIn.Log($"cannot open database {requested}: {e.Message}");
                db = null;
                name = null;
            }
            if (db == null)
            {
                w.Error(4060, 11, $"Cannot open database \"{requested}\" requested by the login. The login failed.");
                w.Done(TokDone, DoneError, 0, 0);
                return;
            }
            if (requestedSize >= 512 && requestedSize <= 32767) packetSize = requestedSize;
            w.EnvChange(1, TdsWriter.BVarChar(name), TdsWriter.BVarChar("master"));
            w.EnvChange(7, TdsWriter.BVarByte(Collation), TdsWriter.BVarByte(null));
            w.EnvChange(2, TdsWriter.BVarChar("us_english"), TdsWriter.BVarChar(""));
            var ack = new TdsWriter();
            ack.Byte(1);                               // interface: SQL
            ack.Bytes(new byte[] { 0x74, 0, 0, 0x04 }); // TDS 7.4
            ack.Bytes(TdsWriter.BVarChar("Microsoft SQL Server"));
            ack.Bytes(new byte[] { 13, 0, 0x07, 0xD0 });
            w.Token(0xAD, ack);
            w.EnvChange(4, TdsWriter.BVarChar(packetSize.ToString(CultureInfo.InvariantCulture)), TdsWriter.BVarChar("4096"));
            w.Done(TokDone, 0, 0, 0);
        }

        // ---- Requests -----------------------------------------------------------------------

        private void Batch(byte[] d, TdsWriter w)
        {
            int start = BitConverter.ToInt32(d, 0); // skip ALL_HEADERS
            string sql = Encoding.Unicode.GetString(d, start, d.Length - start);
            bool ok = Execute(sql, new List<Param>(), w, TokDone);
            if (ok) w.EndLastDone();
            else w.Done(TokDone, DoneError, 0, 0);
        }

        private void RpcCall(byte[] d, TdsWriter w)
        {
            bool ok;
            try
            {
                var r = new TdsReader(d, BitConverter.ToInt32(d, 0));
                ushort nameLength = r.UShort();
                // Only sp_executesql is run; any other procedure name ends in an error, as if SQL
                // Server had no such procedure.
                string proc = nameLength == 0xFFFF ? (r.UShort() == 10 ? "sp_executesql" : "?") : r.Unicode(nameLength * 2);
                if (!proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                    throw new NotSupportedException($"Could not find stored procedure '{proc}'.");
                r.UShort(); // option flags
                var ps = new List<Param>();
                while (!r.AtEnd && r.Peek() != 0x80 && r.Peek() != 0xFF)
                {
                    var p = new Param { Name = r.BVarChar() };
                    r.Byte(); // status flags
                    p.Value = r.TypedValue();
                    ps.Add(p);
                }
                string sql = ps.Count > 0 ? ps[0].Value as string : null;
                if (sql == null) throw new NotSupportedException("sp_executesql without a statement.");
                // The second sp_executesql parameter, the declaration list, is skipped, so
                // parameter types come from the values as sent rather than from their declarations
                // as on SQL Server.
                ok = Execute(sql, ps.Skip(2).ToList(), w, TokDoneInProc);
            }
            catch (Exception e) when (e is NotSupportedException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                w.Error(50000, 16, e.Message);
                ok = false;
            }
            w.Token(0x79, BitConverter.GetBytes(ok ? 0 : 1)); // RETURNSTATUS
            w.Done(TokDoneProc, ok ? (ushort)0 : DoneError, 0, 0);
        }

        private void Transaction(byte[] d, TdsWriter w)
        {
            // Only BEGIN, COMMIT and ROLLBACK are handled. The isolation level and transaction
            // name that a BEGIN request carries are ignored, and the transaction descriptor is
            // this session's own counter rather than one the server allocates.
            int request = BitConverter.ToUInt16(d, BitConverter.ToInt32(d, 0));
            try
            {
                switch (request)
                {
                    case 5: // BEGIN
                        if (tx != null) throw new InvalidOperationException("A transaction is already open.");
                        tx = db.BeginTransaction();
                        txNumber++;
                        w.EnvChange(8, TdsWriter.BVarByte(BitConverter.GetBytes(txNumber)), TdsWriter.BVarByte(null));
                        break;
                    case 7: // COMMIT
                        if (tx == null) throw new InvalidOperationException("The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                        tx.Commit();
                        tx.Dispose();
                        tx = null;
                        w.EnvChange(9, TdsWriter.BVarByte(null), TdsWriter.BVarByte(BitConverter.GetBytes(txNumber)));
                        break;
                    case 8: // ROLLBACK
                        RollbackOpenTransaction();
                        w.EnvChange(10, TdsWriter.BVarByte(null), TdsWriter.BVarByte(BitConverter.GetBytes(txNumber)));
                        break;
                    default:
                        throw new NotSupportedException($"Transaction request {request} is not supported by this stand-in.");
                }
                w.Done(TokDone, 0, 0, 0);
            }
            catch (Exception e)
            {
                w.Error(e is SqliteException se ? 50000 + se.SqliteErrorCode : 50000, 16, e.Message);
                w.Done(TokDone, DoneError, 0, 0);
            }
        }

        private void RollbackOpenTransaction()
        {
            if (tx == null) return;
            try { tx.Rollback(); } catch (Exception) { } // SQLite may have rolled it back already
            tx.Dispose();
            tx = null;
        }

        // ---- SQL ----------------------------------------------------------------------------

        private static readonly Regex DeleteWithoutFrom = new Regex(@"^\s*DELETE\s+(?!FROM\b)", RegexOptions.IgnoreCase);
        private static readonly Regex ParamName = new Regex(@"@\w+");

        /// <summary>
        /// Runs one statement (or several) on SQLite and writes its result sets and row count.
        /// On an error writes an ERROR token and returns false; the caller ends the reply.
        /// </summary>
        private bool Execute(string sql, List<Param> ps, TdsWriter w, byte doneToken)
        {
            try
            {
                using var cmd = db.CreateCommand();
                // T-SQL allows DELETE without FROM, which SQLite rejects; this rewrite is the only
                // change made to the statement text.
                cmd.CommandText = DeleteWithoutFrom.Replace(sql, "DELETE FROM ");
                cmd.Transaction = tx;
                foreach (Match m in ParamName.Matches(cmd.CommandText))
                {
                    // SQL Server matches parameter names in any case.
                    if (cmd.Parameters.Contains(m.Value)) continue;
                    Param p = ps.FirstOrDefault(x => string.Equals(x.Name, m.Value, StringComparison.OrdinalIgnoreCase));
                    if (p != null) cmd.Parameters.AddWithValue(m.Value, ToSqlite(p.Value));
                }
                lock (attentionLock) executing = true;
                try
                {
                    using var reader = cmd.ExecuteReader();
                    bool anyResult = false;
                    do
                    {
                        if (reader.FieldCount == 0) continue;
                        WriteResultSet(reader, w, doneToken);
                        anyResult = true;
                    } while (reader.NextResult());
                    if (!anyResult)
                    {
                        int count = reader.RecordsAffected;
                        w.Done(doneToken, (ushort)(DoneMore | (count >= 0 ? DoneCount : 0)), CurCmd(sql), Math.Max(count, 0));
                    }
                }
                finally
                {
                    lock (attentionLock) executing = false;
                }
                return true;
            }
            catch (Exception e) when (!(e is IOException))
            {
                SqlServerStandIn.Log($"error: {e.Message} in: {sql.Trim()}");
                // Error numbers are 50000 plus the SQLite error code, not SQL Server's numbers.
                // Code that tests SqlException.Number sees, for example, 50019 for any constraint
                // failure instead of 2627, and the severity is always 16.
                int number = e is SqliteException se ? 50000 + se.SqliteErrorCode : 50000;
                w.Error(number, 16, e.Message);
                return false;
            }
        }

        private static ushort CurCmd(string sql)
        {
            string first = sql.TrimStart().Split(' ', '\t', '\r', '\n', '(')[0].ToUpperInvariant();
            return first switch { "SELECT" => 0xC1, "INSERT" => 0xC3, "DELETE" => 0xC4, "UPDATE" => 0xC5, _ => 0 };
        }

        /// <summary>The value SQLite gets for a parameter: decimals as REAL, dates in the stored format.</summary>
        private static object ToSqlite(object value) => value switch
        {
            null => DBNull.Value,
            bool b => b ? 1L : 0L,
            decimal m => (double)m,
            DateTime d => d.ToString(SqlServerStandIn.DateFormat, CultureInfo.InvariantCulture),
            _ => value,
        };

        private void WriteResultSet(SqliteDataReader reader, TdsWriter w, byte doneToken)
        {
            int n = reader.FieldCount;
            var declared = new string[n];
            for (int i = 0; i < n; i++)
            {
                try { declared[i] = reader.GetDataTypeName(i); } catch (InvalidOperationException) { }
            }
            // Rows are buffered: expressions have no declared type and are typed from their values.
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[n];
                for (int i = 0; i < n; i++) row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                rows.Add(row);
            }
            var columns = new Column[n];
            for (int i = 0; i < n; i++)
            {
                columns[i] = TypeColumn(declared[i], rows.Select(r => r[i]).ToList());
                columns[i].Name = reader.GetName(i);
                if (columns[i].Kind == Kind.Decimal) DecimalScale(reader, i, columns[i]);
            }
            var values = new TdsWriter();
            foreach (object[] row in rows)
            {
                values.Byte(0xD1);
                for (int i = 0; i < n; i++) WriteValue(values, columns[i], row[i]);
            }
            WriteColMetadata(w, columns);
            w.Bytes(values.ToArray());
            w.Done(doneToken, DoneMore | DoneCount, 0xC1, rows.Count);
        }

        /// <summary>
        /// A declared column keeps its SQL Server type; an expression (no declared type: SQLite
        /// reports the storage class) gets int, bigint, float, datetime (text in the stored
        /// format) or nvarchar from its values.
        /// </summary>
        private static Column TypeColumn(string declared, List<object> values)
        {
            string t = (declared ?? "").ToUpperInvariant();
            if (t == "BIT") return new Column { Kind = Kind.Bit };
            if (t == "BIGINT") return new Column { Kind = Kind.BigInt };
            // SMALLINT and TINYINT come back as int and MONEY as float, so the client reads Int32
            // and Double where SQL Server would give Int16, Byte and Decimal.
            if (t == "INT" || t == "SMALLINT" || t == "TINYINT") return new Column { Kind = Kind.Int };
            if (t == "FLOAT" || t == "DOUBLE" || t == "MONEY") return new Column { Kind = Kind.Float };
            if (t == "DECIMAL" || t == "NUMERIC") return new Column { Kind = Kind.Decimal };
            if (t.Contains("DATE")) return new Column { Kind = Kind.DateTime };
            if (t.Contains("CHAR") || t == "NTEXT") return new Column { Kind = Kind.NVarChar, Plp = LongText(values) };

            // SQL Server types an expression from the query, but here it is typed from the rows.
            // No rows or only NULLs give int, and text where every value parses in the stored date
            // format gives datetime.
            bool text = false, real = false, big = false, number = false, allDates = true;
            foreach (object v in values)
            {
                switch (v)
                {
                    case null: break;
                    case long l: number = true; big |= l < int.MinValue || l > int.MaxValue; break;
                    case double _: number = true; real = true; break;
                    case string s: text = true; allDates &= SqlServerStandIn.TryParseStored(s); break;
                    default: text = true; allDates = false; break;
                }
            }
            if (text) return allDates && !number ? new Column { Kind = Kind.DateTime } : new Column { Kind = Kind.NVarChar, Plp = LongText(values) };
            if (real) return new Column { Kind = Kind.Float };
            return new Column { Kind = big ? Kind.BigInt : Kind.Int };
        }

        private static bool LongText(List<object> values) => values.Any(v => v != null && Convert.ToString(v, CultureInfo.InvariantCulture).Length > 4000);

        /// <summary>DECIMAL(p,s): SQLite's type name drops "(p,s)", so read the base table's declaration.</summary>
        private void DecimalScale(SqliteDataReader reader, int ordinal, Column column)
        {
            try
            {
                var row = reader.GetSchemaTable().Rows[ordinal];
                using var cmd = db.CreateCommand();
                cmd.Transaction = tx;
                cmd.CommandText = "SELECT type FROM pragma_table_info($t) WHERE name = $c COLLATE NOCASE";
                cmd.Parameters.AddWithValue("$t", row["BaseTableName"]);
                cmd.Parameters.AddWithValue("$c", row["BaseColumnName"]);
                Match m = Regex.Match(cmd.ExecuteScalar() as string ?? "", @"\(\s*(\d+)\s*(?:,\s*(\d+)\s*)?\)");
                if (!m.Success) return;
                column.Precision = byte.Parse(m.Groups[1].Value);
                column.Scale = m.Groups[2].Success ? byte.Parse(m.Groups[2].Value) : (byte)0;
            }
            catch (Exception) { } // keep DECIMAL(18,0)
        }

        private static void WriteColMetadata(TdsWriter w, Column[] columns)
        {
            w.Byte(0x81);
            w.UShort((ushort)columns.Length);
            foreach (Column c in columns)
            {
                w.Int(0);         // user type
                w.UShort(0x0001); // flags: nullable
                switch (c.Kind)
                {
                    case Kind.Int: w.Byte(0x26); w.Byte(4); break;
                    case Kind.BigInt: w.Byte(0x26); w.Byte(8); break;
                    case Kind.Bit: w.Byte(0x68); w.Byte(1); break;
                    case Kind.Float: w.Byte(0x6D); w.Byte(8); break;
                    case Kind.Decimal: w.Byte(0x6A); w.Byte(17); w.Byte(c.Precision); w.Byte(c.Scale); break;
                    case Kind.DateTime: w.Byte(0x6F); w.Byte(8); break;
                    // Every text column, CHAR and VARCHAR included, is sent as NVARCHAR(4000), or
                    // as NVARCHAR(MAX) when a value is longer than 4000 characters, whatever
                    // length the table declares.
                    default: w.Byte(0xE7); w.UShort(c.Plp ? (ushort)0xFFFF : (ushort)8000); w.Bytes(Collation); break;
                }
                // An expression without an alias carries SQLite's name for it, such as the
                // expression text, where SQL Server sends an empty name.
                string name = c.Name.Length > 128 ? c.Name.Substring(0, 128) : c.Name;
                w.Bytes(TdsWriter.BVarChar(name));
            }
        }

        private static void WriteValue(TdsWriter w, Column c, object v)
        {
            var inv = CultureInfo.InvariantCulture;
            if (v == null)
            {
                if (c.Kind != Kind.NVarChar) w.Byte(0);
                else if (c.Plp) w.Long(-1);
                else w.UShort(0xFFFF);
                return;
            }
            switch (c.Kind)
            {
                case Kind.Int:
                    w.Byte(4); w.Int(checked((int)ToLong(v))); break;
                case Kind.BigInt:
                    w.Byte(8); w.Long(ToLong(v)); break;
                case Kind.Bit:
                    bool bit = v is string s ? (s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase)) : Convert.ToDouble(v, inv) != 0;
                    w.Byte(1); w.Byte(bit ? (byte)1 : (byte)0); break;
                case Kind.Float:
                    w.Byte(8); w.Double(Convert.ToDouble(v, inv)); break;
                case Kind.Decimal:
                    decimal m = decimal.Round(Convert.ToDecimal(v, inv), c.Scale, MidpointRounding.AwayFromZero);
                    decimal scaled = Math.Abs(m);
                    for (int i = 0; i < c.Scale; i++) scaled *= 10;
                    byte[] magnitude = new BigInteger(decimal.Truncate(scaled)).ToByteArray(isUnsigned: true);
                    w.Byte(17); w.Byte(m < 0 ? (byte)0 : (byte)1);
                    w.Bytes(magnitude); w.Bytes(new byte[16 - magnitude.Length]);
                    break;
                case Kind.DateTime:
                    DateTime d = ToDate(v);
                    int days = (int)(d.Date - new DateTime(1900, 1, 1)).TotalDays;
                    long ticks = (long)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3);
                    // SQL Server rounds 23:59:59.999 up to midnight of the next day; here such a
                    // time is held at the day's last tick, which the client reads as 23:59:59.997.
                    if (ticks >= 25920000) ticks = 25919999;
                    w.Byte(8); w.Int(days); w.Int((int)ticks); break;
                default:
                    byte[] text = Encoding.Unicode.GetBytes(v is double dbl ? dbl.ToString("R", inv) : Convert.ToString(v, inv));
                    if (c.Plp)
                    {
                        w.Long(text.Length);
                        if (text.Length > 0) { w.Int(text.Length); w.Bytes(text); }
                        w.Int(0);
                    }
                    else
                    {
                        w.UShort((ushort)text.Length); w.Bytes(text);
                    }
                    break;
            }
        }

        private static long ToLong(object v)
        {
            switch (v)
            {
                case long l: return l;
                case double d: return (long)Math.Truncate(d);
                case string s when long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long l): return l;
                default: throw new FormatException($"Conversion failed when converting the value '{v}' to data type int.");
            }
        }

        private static DateTime ToDate(object v)
        {
            if (v is string s && SqlServerStandIn.TryParseDate(s, out DateTime d)) return d;
            if (v is long || v is double) return new DateTime(1900, 1, 1).AddDays(Convert.ToDouble(v, CultureInfo.InvariantCulture));
            throw new FormatException($"Conversion failed when converting date and/or time from character string '{v}'.");
        }
    }

    /// <summary>Builds a reply: tokens in little-endian order.</summary>
    internal sealed class TdsWriter
    {
        private readonly MemoryStream buffer = new MemoryStream();
        private long lastDoneStatus = -1;

        public byte[] ToArray() => buffer.ToArray();
        public void Byte(byte b) => buffer.WriteByte(b);
        public void Bytes(byte[] b) => buffer.Write(b, 0, b.Length);
        public void UShort(ushort v) => Bytes(BitConverter.GetBytes(v));
        public void Int(int v) => Bytes(BitConverter.GetBytes(v));
        public void Long(long v) => Bytes(BitConverter.GetBytes(v));
        public void Double(double v) => Bytes(BitConverter.GetBytes(v));

        public static byte[] BVarChar(string s)
        {
            byte[] text = Encoding.Unicode.GetBytes(s);
            return new[] { (byte)s.Length }.Concat(text).ToArray();
        }

        public static byte[] BVarByte(byte[] b) => b == null ? new byte[] { 0 } : new[] { (byte)b.Length }.Concat(b).ToArray();

        /// <summary>A token with a 2-byte length before its body.</summary>
        public void Token(byte token, TdsWriter body) => Token(token, body.ToArray(), true);

        public void Token(byte token, byte[] body, bool withLength = false)
        {
            Byte(token);
            if (withLength) UShort((ushort)body.Length);
            Bytes(body);
        }

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            var body = new TdsWriter();
            body.Byte(type);
            body.Bytes(newValue);
            body.Bytes(oldValue);
            Token(0xE3, body);
        }

        public void Error(int number, byte severity, string message)
        {
            var body = new TdsWriter();
            body.Int(number);
            body.Byte(1); // state
            body.Byte(severity);
            body.UShort((ushort)message.Length);
            body.Bytes(Encoding.Unicode.GetBytes(message));
            body.Bytes(BVarChar("CashMobileSqlServer"));
            body.Bytes(BVarChar(""));
            body.Int(1); // line
            Token(0xAA, body);
        }

        public void Done(byte token, ushort status, ushort curCmd, long count)
        {
            Byte(token);
            lastDoneStatus = buffer.Position;
            UShort(status);
            UShort(curCmd);
            Long(count);
        }

        /// <summary>Clears the MORE bit of the last DONE written: the end of a batch's reply.</summary>
        public void EndLastDone()
        {
            if (lastDoneStatus < 0) return;
            byte[] all = buffer.GetBuffer();
            all[lastDoneStatus] &= 0xFE;
        }
    }

    /// <summary>Reads a request payload: RPC names, parameters and their TYPE_INFO values.</summary>
    internal sealed class TdsReader
    {
        private readonly byte[] d;
        private int pos;

        public TdsReader(byte[] data, int start)
        {
            d = data;
            pos = start;
        }

        public bool AtEnd => pos >= d.Length;
        public byte Peek() => d[pos];
        public byte Byte() => d[pos++];
        public ushort UShort() { ushort v = BitConverter.ToUInt16(d, pos); pos += 2; return v; }
        public int Int() { int v = BitConverter.ToInt32(d, pos); pos += 4; return v; }
        public long Long() { long v = BitConverter.ToInt64(d, pos); pos += 8; return v; }
        public string Unicode(int bytes) { string s = Encoding.Unicode.GetString(d, pos, bytes); pos += bytes; return s; }
        public string BVarChar() => Unicode(Byte() * 2);

        private byte[] Take(int n)
        {
            var b = new byte[n];
            Array.Copy(d, pos, b, 0, n);
            pos += n;
            return b;
        }

        /// <summary>TYPE_INFO followed by the value; returns a .NET value or null.</summary>
        public object TypedValue()
        {
            byte type = Byte();
            int length;
            switch (type)
            {
                case 0x26: // INTN
                    Byte();
                    length = Byte();
                    return length switch { 0 => null, 1 => (long)Byte(), 2 => (long)(short)UShort(), 4 => (long)Int(), _ => Long() };
                case 0x68: // BITN
                    Byte();
                    return Byte() == 0 ? null : (object)(Byte() != 0);
                case 0x6D: // FLTN
                    Byte();
                    length = Byte();
                    if (length == 0) return null;
                    return length == 4 ? (double)BitConverter.ToSingle(Take(4), 0) : BitConverter.ToDouble(Take(8), 0);
                case 0x6A: // DECIMALN
                case 0x6C: // NUMERICN
                {
                    Byte();
                    Byte(); // precision
                    byte scale = Byte();
                    length = Byte();
                    if (length == 0) return null;
                    bool positive = Byte() == 1;
                    decimal value = (decimal)new BigInteger(Take(length - 1), isUnsigned: true);
                    for (int i = 0; i < scale; i++) value /= 10;
                    return positive ? value : -value;
                }
                case 0x6F: // DATETIMN
                    Byte();
                    length = Byte();
                    if (length == 0) return null;
                    if (length == 4) return new DateTime(1900, 1, 1).AddDays(UShort()).AddMinutes(UShort());
                    int days = Int();
                    uint ticks = (uint)Int();
                    return new DateTime(1900, 1, 1).AddDays(days).AddMilliseconds(Math.Round(ticks * 10 / 3.0));
                case 0xE7: // NVARCHAR
                case 0xEF: // NCHAR
                {
                    ushort max = UShort();
                    pos += 5; // collation
                    if (max == 0xFFFF) return Plp();
                    length = UShort();
                    return length == 0xFFFF ? null : Unicode(length);
                }
                case 0x63: // NTEXT
                    Int();
                    pos += 5; // collation
                    length = Int();
                    return length == -1 ? null : Unicode(length);
                default:
                    // Parameters of other types, such as varchar, varbinary or uniqueidentifier,
                    // fail the call here, while SQL Server would accept them.
                    throw new NotSupportedException($"Parameter type 0x{type:X2} is not supported by this stand-in.");
            }
        }

        /// <summary>A PLP value: 8-byte total length (all ones = NULL), then chunks until a zero chunk.</summary>
        private string Plp()
        {
            if ((ulong)Long() == ulong.MaxValue) return null;
            var text = new MemoryStream();
            int chunk;
            while ((chunk = Int()) != 0) text.Write(Take(chunk));
            return Encoding.Unicode.GetString(text.ToArray());
        }
    }
}
