// Stand-in for Microsoft SQL Server, which these machines lack, for ZalviTo's NLSql (System.Data.SqlClient).
// A small TCP server on 127.0.0.1 (port on the command line) that speaks the part of TDS 7.4 that Mono's SqlClient
// uses: PRELOGIN (no encryption), LOGIN7, SQL batch and RPC (stored procedure). It does no SQL of its own: every
// statement goes to SQLite through Mono.Data.Sqlite, one in-memory database for the server's run.
// "CREATE PROCEDURE name [@p type, ...] AS statements" stores the procedure; an RPC runs its statements with the
// call's parameters bound by name. A leading "SET LANGUAGE '...'" is a session setting, accepted and ignored.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public class TdsServer
    {
        const byte DONE = 0xFD, DONEPROC = 0xFE, DONEINPROC = 0xFF;
        const ushort DONE_MORE = 0x01, DONE_ERROR = 0x02, DONE_COUNT = 0x10, DONE_ATTN = 0x20;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // SQL_Latin1_General_CP1_CI_AS

        private readonly TcpListener listener;
        private readonly SqliteConnection db = new SqliteConnection("Data Source=:memory:");
        private readonly Dictionary<string, string> procedures = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public TdsServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            db.Open();
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        /// <summary>Starts listening; each client is served on its own background thread.</summary>
        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        static void Main(string[] args)
        {
            TdsServer server = new TdsServer(int.Parse(args[0]));
            server.Start();
            Console.WriteLine("SQL Server stand-in: 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                int packetSize = 4096;
                byte type;
                byte[] msg;
                while ((msg = ReadMessage(stream, out type)) != null)
                {
                    MemoryStream ms = new MemoryStream();
                    BinaryWriter w = new BinaryWriter(ms);
                    try
                    {
                        switch (type)
                        {
                            case 0x12: PreLogin(w); break;
                            case 0x10: packetSize = Login(msg, w); break;
                            case 0x01: Batch(msg, w); break;
                            case 0x03: Rpc(msg, w); break;
                            // An attention is only answered with a DONE carrying the attention
                            // bit, and nothing is cancelled because each message is answered
                            // before the next is read, whereas SQL Server stops the running
                            // request.
                            case 0x06: Done(w, DONE, DONE_ATTN, 0, 0); break;
                            default: throw new NotSupportedException("TDS packet type 0x" + type.ToString("X2"));
                        }
                    }
                    catch (Exception e)
                    {
                        Error(w, e.Message);
                        Done(w, DONE, DONE_ERROR, 0, 0);
                    }
                    Send(stream, ms.ToArray(), packetSize);
                }
            }
        }

        #region TDS packets

        /// <summary>Reads one message (its packets up to the end-of-message one); null when the client has gone.</summary>
        private static byte[] ReadMessage(Stream s, out byte type)
        {
            MemoryStream msg = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!ReadFull(s, header, 8)) return null;
                type = header[0];
                byte[] data = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFull(s, data, data.Length)) return null;
                msg.Write(data, 0, data.Length);
            } while ((header[1] & 0x01) == 0);
            return msg.ToArray();
        }

        private static bool ReadFull(Stream s, byte[] buffer, int count)
        {
            for (int read = 0, n; read < count; read += n)
                if ((n = s.Read(buffer, read, count - read)) <= 0) return false;
            return true;
        }

        /// <summary>Sends a tabular result (type 4) in packets of the negotiated size.</summary>
        private static void Send(Stream s, byte[] data, int packetSize)
        {
            byte id = 1;
            int offset = 0;
            do
            {
                int len = Math.Min(packetSize - 8, data.Length - offset);
                bool last = offset + len == data.Length;
                s.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((len + 8) >> 8), (byte)(len + 8), 0, 0, id++, 0 }, 0, 8);
                s.Write(data, offset, len);
                offset += len;
            } while (offset < data.Length);
        }

        #endregion

        #region Login

        private static void PreLogin(BinaryWriter w)
        {
            byte[][] options = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 2 } };   // VERSION, ENCRYPTION: not supported
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                w.Write((byte)i);
                w.Write(new byte[] { (byte)(offset >> 8), (byte)offset, 0, (byte)options[i].Length });
                offset += options[i].Length;
            }
            w.Write((byte)0xFF);
            foreach (byte[] o in options) w.Write(o);
        }

        /// <summary>LOGIN7: any user is let in; answers LOGINACK, the database, collation and packet size.</summary>
        private static int Login(byte[] msg, BinaryWriter w)
        {
            int packetSize = BitConverter.ToInt32(msg, 8);
            string database = Encoding.Unicode.GetString(msg, BitConverter.ToUInt16(msg, 68), BitConverter.ToUInt16(msg, 70) * 2);
            Token(w, 0xAD, b =>
            {
                b.Write((byte)1);
                b.Write(new byte[] { 0x74, 0, 0, 4 });   // TDS 7.4
                BVarChar(b, "SQL Server stand-in");
                b.Write(new byte[] { 16, 0, 0, 0 });
            });
            // The requested database is announced as the current one without any check, whereas
            // SQL Server refuses the login when that database does not exist.
            EnvChange(w, 1, database);
            Token(w, 0xE3, b => { b.Write((byte)7); b.Write((byte)Collation.Length); b.Write(Collation); b.Write((byte)0); });
            EnvChange(w, 4, packetSize.ToString(CultureInfo.InvariantCulture));
            Done(w, DONE, 0, 0, 0);
            return packetSize;
        }

        #endregion

        #region Batch and RPC

        private void Batch(byte[] msg, BinaryWriter w)
        {
            int pos = BitConverter.ToInt32(msg, 0);   // ALL_HEADERS
            string sql = Regex.Replace(Encoding.Unicode.GetString(msg, pos, msg.Length - pos), @"^\s*SET\s+LANGUAGE\s+'(?:[^']|'')*'\s*;?", string.Empty, RegexOptions.IgnoreCase);
            Match proc = Regex.Match(sql, @"^\s*CREATE\s+PROC(?:EDURE)?\s+(\S+)(.*?)\bAS\b(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (proc.Success)
            {
                // A second CREATE under a stored name replaces the earlier body, whereas SQL
                // Server refuses it with an error that the object already exists.
                lock (procedures) procedures[proc.Groups[1].Value] = proc.Groups[3].Value;
                Done(w, DONE, 0, 0, 0);
                return;
            }
            Run(sql, new List<SqliteParameter>(), w, DONE);
        }

        /// <summary>RPC: the procedure's name and its parameters (int, nvarchar, decimal), run on its stored statements.</summary>
        private void Rpc(byte[] msg, BinaryWriter w)
        {
            int pos = BitConverter.ToInt32(msg, 0);   // ALL_HEADERS
            int nameLength = BitConverter.ToUInt16(msg, pos);
            if (nameLength == 0xFFFF) throw new NotSupportedException("procedure ids (sp_executesql) are not supported");
            string name = Encoding.Unicode.GetString(msg, pos + 2, nameLength * 2);
            pos += 2 + nameLength * 2 + 2;
            List<SqliteParameter> pars = new List<SqliteParameter>();
            while (pos < msg.Length)
            {
                string parName = Encoding.Unicode.GetString(msg, pos + 1, msg[pos] * 2);
                pos += 1 + msg[pos] * 2 + 1;
                pars.Add(new SqliteParameter(parName, ReadValue(msg, ref pos)));
            }
            string body;
            lock (procedures)
                if (!procedures.TryGetValue(name, out body))
                    throw new InvalidOperationException("Could not find stored procedure '" + name + "'.");
            Run(body, pars, w, DONEINPROC);
            w.Write((byte)0x79);   // RETURNSTATUS
            // The return status is always 0, whereas SQL Server sends the value the procedure
            // returned.
            w.Write(0);
            Done(w, DONEPROC, 0, 0, 0);
        }

        private static object ReadValue(byte[] msg, ref int pos)
        {
            byte type = msg[pos++];
            int len;
            switch (type)
            {
                case 0x26:   // INTN
                    len = msg[pos + 1];
                    pos += 2 + len;
                    if (len == 0) return DBNull.Value;
                    return len == 1 ? msg[pos - 1] : len == 2 ? BitConverter.ToInt16(msg, pos - 2) : len == 4 ? BitConverter.ToInt32(msg, pos - 4) : (object)BitConverter.ToInt64(msg, pos - 8);
                case 0xE7:   // NVARCHAR (PLP when max)
                    bool plp = BitConverter.ToUInt16(msg, pos) == 0xFFFF;
                    pos += 2 + Collation.Length;
                    if (!plp)
                    {
                        len = BitConverter.ToUInt16(msg, pos);
                        pos += 2;
                        if (len == 0xFFFF) return DBNull.Value;
                        pos += len;
                        return Encoding.Unicode.GetString(msg, pos - len, len);
                    }
                    pos += 8;
                    if (BitConverter.ToUInt64(msg, pos - 8) == ulong.MaxValue) return DBNull.Value;
                    MemoryStream text = new MemoryStream();
                    while ((len = BitConverter.ToInt32(msg, pos)) > 0)
                    {
                        text.Write(msg, pos + 4, len);
                        pos += 4 + len;
                    }
                    pos += 4;
                    return Encoding.Unicode.GetString(text.ToArray());
                case 0x6A:   // DECIMALN
                case 0x6C:   // NUMERICN
                    byte scale = msg[pos + 2];
                    len = msg[pos + 3];
                    pos += 4 + len;
                    if (len == 0) return DBNull.Value;
                    byte[] m = new byte[16];
                    Array.Copy(msg, pos - len + 1, m, 0, len - 1);
                    return new decimal(BitConverter.ToInt32(m, 0), BitConverter.ToInt32(m, 4), BitConverter.ToInt32(m, 8), msg[pos - len] == 0, scale);
                default:
                    throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
            }
        }

        /// <summary>
        /// Runs the statements on SQLite: each result set as COLMETADATA, ROWs and a DONE; the last DONE counts
        /// the rows the statements changed. A failing statement answers an ERROR token with SQLite's message.
        /// </summary>
        private void Run(string sql, List<SqliteParameter> pars, BinaryWriter w, byte doneToken)
        {
            ushort more = doneToken == DONEINPROC ? DONE_MORE : (ushort)0;
            lock (db)
            {
                long changes = TotalChanges();
                try
                {
                    using (SqliteCommand cmd = new SqliteCommand(sql, db))
                    {
                        pars.ForEach(p => cmd.Parameters.Add(p));
                        using (SqliteDataReader r = cmd.ExecuteReader())
                            do
                            {
                                if (r.FieldCount == 0) continue;
                                List<object[]> rows = new List<object[]>();
                                while (r.Read())
                                {
                                    object[] row = new object[r.FieldCount];
                                    r.GetValues(row);
                                    rows.Add(row);
                                }
                                ResultSet(w, r, rows);
                                Done(w, doneToken, DONE_MORE | DONE_COUNT, 0xC1, rows.Count);
                            } while (r.NextResult());
                    }
                    Done(w, doneToken, (ushort)(more | DONE_COUNT), 0xC3, TotalChanges() - changes);
                }
                catch (SqliteException e)
                {
                    Error(w, e.Message);
                    Done(w, doneToken, (ushort)(more | DONE_ERROR), 0, 0);
                }
            }
        }

        private long TotalChanges()
        {
            using (SqliteCommand cmd = new SqliteCommand("SELECT total_changes()", db))
                return (long)cmd.ExecuteScalar();
        }

        #endregion

        #region Result tokens

        /// <summary>Column type from the values: 1 int, 2 bigint, 3 float, 4 nvarchar (also a column of NULLs only).</summary>
        private static int Kind(object v)
        {
            switch (Convert.GetTypeCode(v))
            {
                case TypeCode.DBNull: case TypeCode.Empty: return 0;
                case TypeCode.Boolean: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.Int32: return 1;
                case TypeCode.Int64: return (long)v >= int.MinValue && (long)v <= int.MaxValue ? 1 : 2;
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal: return 3;
                default: return 4;
            }
        }

        private static void ResultSet(BinaryWriter w, SqliteDataReader r, List<object[]> rows)
        {
            // Column types come from the values and not from declarations: decimals come back as
            // float and anything that is not a number as nvarchar(max), whereas SQL Server sends
            // each column's declared type.
            int[] kinds = new int[r.FieldCount];
            w.Write((byte)0x81);   // COLMETADATA
            w.Write((ushort)kinds.Length);
            for (int i = 0; i < kinds.Length; i++)
            {
                foreach (object[] row in rows) kinds[i] = Math.Max(kinds[i], Kind(row[i]));
                if (kinds[i] == 0) kinds[i] = 4;
                w.Write(0u);             // user type
                w.Write((ushort)1);      // nullable
                if (kinds[i] == 4)
                {
                    w.Write((byte)0xE7);
                    w.Write((ushort)0xFFFF);   // nvarchar(max)
                    w.Write(Collation);
                }
                else w.Write(kinds[i] == 3 ? new byte[] { 0x6D, 8 } : new byte[] { 0x26, (byte)(kinds[i] == 1 ? 4 : 8) });
                BVarChar(w, r.GetName(i));
            }
            foreach (object[] row in rows)
            {
                w.Write((byte)0xD1);   // ROW
                for (int i = 0; i < kinds.Length; i++)
                {
                    object v = row[i];
                    bool isNull = v == null || v is DBNull;
                    if (kinds[i] == 4)
                    {
                        if (isNull) { w.Write(ulong.MaxValue); continue; }
                        byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
                        w.Write((long)text.Length);
                        if (text.Length > 0) { w.Write(text.Length); w.Write(text); }
                        w.Write(0);
                    }
                    else if (isNull) w.Write((byte)0);
                    else if (kinds[i] == 1) { w.Write((byte)4); w.Write(Convert.ToInt32(v)); }
                    else if (kinds[i] == 2) { w.Write((byte)8); w.Write(Convert.ToInt64(v)); }
                    else { w.Write((byte)8); w.Write(Convert.ToDouble(v)); }
                }
            }
        }

        private static void Done(BinaryWriter w, byte token, ushort status, ushort command, long rows)
        {
            w.Write(token);
            w.Write(status);
            w.Write(command);
            w.Write(rows);
        }

        private static void Error(BinaryWriter w, string message)
        {
            Token(w, 0xAA, b =>
            {
                // Every error gets number 50000 and class 16 whatever failed, whereas SQL Server
                // gives each error its own number and severity.
                b.Write(50000);
                b.Write((byte)1);    // state
                b.Write((byte)16);   // class: the client throws SqlException
                b.Write((ushort)message.Length);
                b.Write(Encoding.Unicode.GetBytes(message));
                BVarChar(b, "SQL Server stand-in");
                BVarChar(b, string.Empty);
                b.Write(1);          // line
            });
        }

        private static void EnvChange(BinaryWriter w, byte type, string value)
        {
            Token(w, 0xE3, b => { b.Write(type); BVarChar(b, value); BVarChar(b, string.Empty); });
        }

        /// <summary>A token with a 2-byte length before its body.</summary>
        private static void Token(BinaryWriter w, byte token, Action<BinaryWriter> body)
        {
            MemoryStream ms = new MemoryStream();
            body(new BinaryWriter(ms));
            w.Write(token);
            w.Write((ushort)ms.Length);
            w.Write(ms.ToArray());
        }

        private static void BVarChar(BinaryWriter w, string s)
        {
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        #endregion
    }
}
