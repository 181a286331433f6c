// Stand-in for SQL Server: a small TDS 7.4 server on loopback that hands each statement, as it is,
// to SQLite (Microsoft.Data.Sqlite). It speaks what System.Data.SqlClient uses: PRELOGIN (no encryption),
// LOGIN7, SQL batches, sp_executesql RPCs, result sets, row counts, errors and attention.
// Arguments: [port=1433] [sqlite file=weixin.db] [schema file, applied when the database file is new].
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

public static class Program
{
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly DateTime Epoch1900 = new DateTime(1900, 1, 1);
    static SqliteConnection db;

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
        string file = args.Length > 1 ? args[1] : "weixin.db";
        bool isNew = !File.Exists(file);
        db = new SqliteConnection("Data Source=" + file);
        db.Open();
        if (isNew && args.Length > 2)
        {
            // The two rewrites: T-SQL identity keys become SQLite's autoincrement keys, and (max) lengths go.
            string schema = Regex.Replace(File.ReadAllText(args[2]), @"\b(big)?int\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)\s+(NOT\s+NULL\s+)?PRIMARY\s+KEY", "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
            schema = Regex.Replace(schema, @"\(\s*max\s*\)", "", RegexOptions.IgnoreCase);
            using var cmd = db.CreateCommand();
            cmd.CommandText = schema;
            cmd.ExecuteNonQuery();
        }
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("SQL Server stand-in on 127.0.0.1," + port + " over " + file);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    static void Serve(TcpClient client)
    {
        int packetSize = 4096;
        using var stream = client.GetStream();
        try
        {
            while (true)
            {
                byte[] header = new byte[8];
                var payload = new MemoryStream();
                do
                {
                    stream.ReadExactly(header);
                    int length = header[2] << 8 | header[3];
                    byte[] part = new byte[length - 8];
                    stream.ReadExactly(part);
                    payload.Write(part);
                } while ((header[1] & 0x01) == 0);
                byte[] data = payload.ToArray();
                var w = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                switch (header[0])
                {
                    case 0x12: PreLogin(w); break;
                    case 0x10: packetSize = BitConverter.ToInt32(data, 8); Login(w, packetSize); break;
                    case 0x01: Execute(w, Encoding.Unicode.GetString(data, BitConverter.ToInt32(data, 0), data.Length - BitConverter.ToInt32(data, 0)), new List<SqliteParameter>()); break;
                    case 0x03: Rpc(w, data); break;
                    // Attention gets an immediate DONE with the attention flag, and nothing is
                    // cancelled.
                    case 0x06: Done(w, 0x20, 0); break;
                    default: Done(w, 0, 0); break;
                }
                Send(stream, ((MemoryStream)w.BaseStream).ToArray(), packetSize);
            }
        }
        catch (Exception e) when (e is IOException || e is EndOfStreamException || e is SocketException) { }
        finally { client.Close(); }
    }

    static void Send(Stream stream, byte[] data, int packetSize)
    {
        int chunk = packetSize - 8, offset = 0;
        byte id = 1;
        do
        {
            int n = Math.Min(chunk, data.Length - offset);
            bool last = offset + n >= data.Length;
            stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, id++, 0 });
            stream.Write(data, offset, n);
            offset += n;
        } while (offset < data.Length);
    }

    static void PreLogin(BinaryWriter w)
    {
        // Option tokens: VERSION, ENCRYPTION (0x02: not supported), INSTOPT, THREADID, MARS; then 0xFF and their data.
        byte[][] values = { new byte[] { 12, 0, 0, 0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
        int offset = values.Length * 5 + 1;
        for (int i = 0; i < values.Length; i++)
        {
            w.Write((byte)i);
            w.Write(new[] { (byte)(offset >> 8), (byte)offset, (byte)0, (byte)values[i].Length });
            offset += values[i].Length;
        }
        w.Write((byte)0xFF);
        foreach (byte[] v in values) w.Write(v);
    }

    /// <summary>
    /// Any login is accepted, because the user name and password in LOGIN7 are never read, unlike
    /// SQL Server, which checks them. Only the packet size at offset 8 is taken and echoed back in
    /// the ENVCHANGE.
    /// </summary>
    static void Login(BinaryWriter w, int packetSize)
    {
        EnvChange(w, 1, BVarChar("weixin"), BVarChar("master"));
        EnvChange(w, 7, new byte[] { 5 }.Concat(Collation).ToArray(), new byte[] { 0 });
        string prog = "SQL Server stand-in";
        w.Write((byte)0xAD);
        w.Write((ushort)(1 + 4 + 1 + prog.Length * 2 + 4));
        w.Write(new byte[] { 1, 0x74, 0x00, 0x00, 0x04 });
        w.Write(BVarChar(prog));
        w.Write(new byte[] { 12, 0, 0, 0 });
        EnvChange(w, 4, BVarChar(packetSize.ToString()), BVarChar("4096"));
        Done(w, 0, 0);
    }

    static byte[] BVarChar(string s)
    {
        return new[] { (byte)s.Length }.Concat(Encoding.Unicode.GetBytes(s)).ToArray();
    }

    static void EnvChange(BinaryWriter w, byte type, byte[] newValue, byte[] oldValue)
    {
        w.Write((byte)0xE3);
        w.Write((ushort)(1 + newValue.Length + oldValue.Length));
        w.Write(type);
        w.Write(newValue);
        w.Write(oldValue);
    }

    static void Done(BinaryWriter w, ushort status, long count)
    {
        w.Write((byte)0xFD);
        w.Write(status);
        w.Write((ushort)0);
        w.Write(count);
    }

    // sp_executesql: the statement, its declarations, then the values, bound to SQLite as @name.
    static void Rpc(BinaryWriter w, byte[] data)
    {
        var r = new BinaryReader(new MemoryStream(data), Encoding.Unicode);
        r.BaseStream.Position = r.ReadInt32();
        ushort nameLength = r.ReadUInt16();
        // The procedure name or id is skipped, so every RPC runs as if it were sp_executesql,
        // whereas SQL Server runs the procedure it names.
        r.ReadBytes(nameLength == 0xFFFF ? 2 : nameLength * 2);
        r.ReadUInt16();
        var values = new List<KeyValuePair<string, object>>();
        try
        {
            while (r.BaseStream.Position < data.Length)
            {
                string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
                r.ReadByte();
                values.Add(new KeyValuePair<string, object>(name, ReadValue(r)));
            }
        }
        catch (NotSupportedException e)
        {
            Error(w, e.Message);
            return;
        }
        var parameters = values.Skip(2).Select(v => new SqliteParameter(v.Key, v.Value ?? DBNull.Value)).ToList();
        Execute(w, (string)values[0].Value, parameters);
    }

    // The values the site's SqlClient sends: nvarchar (strings), intn (int, long) and datetimen (DateTime).
    static object ReadValue(BinaryReader r)
    {
        byte type = r.ReadByte();
        if (type == 0xE7)
        {
            ushort max = r.ReadUInt16();
            r.ReadBytes(5);
            if (max != 0xFFFF)
            {
                ushort length = r.ReadUInt16();
                return length == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(length));
            }
            if (r.ReadUInt64() == ulong.MaxValue) return null;
            var bytes = new MemoryStream();
            for (uint chunk = r.ReadUInt32(); chunk != 0; chunk = r.ReadUInt32()) bytes.Write(r.ReadBytes((int)chunk));
            return Encoding.Unicode.GetString(bytes.ToArray());
        }
        // Only nvarchar, intn and datetimen parameter values are read. Any other type ends the
        // request with an error, where SQL Server would accept it.
        if (type != 0x26 && type != 0x6F) throw new NotSupportedException("TDS type 0x" + type.ToString("X2") + " is not supported");
        r.ReadByte();
        byte n = r.ReadByte();
        if (n == 0) return null;
        byte[] v = r.ReadBytes(n);
        if (type == 0x26) return n == 4 ? BitConverter.ToInt32(v) : BitConverter.ToInt64(v);
        return Epoch1900.AddDays(BitConverter.ToInt32(v, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(v, 4) / 0.3));
    }

    enum Kind { Int, Date, Text }

    static void Execute(BinaryWriter w, string sql, List<SqliteParameter> parameters)
    {
        lock (db)
        {
            try
            {
                using var cmd = db.CreateCommand();
                // The text goes to SQLite unchanged, so T-SQL that SQLite does not understand
                // fails with SQLite's message instead of running.
                cmd.CommandText = sql;
                cmd.Parameters.AddRange(parameters);
                using var reader = cmd.ExecuteReader();
                do
                {
                    if (reader.FieldCount == 0) continue;
                    bool more = reader.Read();
                    var kinds = Enumerable.Range(0, reader.FieldCount).Select(i => KindOf(reader, i)).ToArray();
                    ColMetadata(w, reader, kinds);
                    long rows = 0;
                    for (; more; more = reader.Read(), rows++) Row(w, reader, kinds);
                    Done(w, 0x11, rows);
                } while (reader.NextResult());
                Done(w, 0x10, Math.Max(reader.RecordsAffected, 0));
            }
            catch (Exception e) when (e is SqliteException || e is InvalidOperationException || e is NotSupportedException)
            {
                Console.WriteLine("error: " + e.Message + " in: " + sql);
                Error(w, e.Message);
            }
        }
    }

    // An ERROR token and the DONE that ends the failed request.
    static void Error(BinaryWriter w, string message)
    {
        w.Write((byte)0xAA);
        w.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + 1 + 4));
        // Every failure is reported as error 50000, state 1, class 16, not with the error number
        // SQL Server would give.
        w.Write(50000);
        w.Write((byte)1);
        w.Write((byte)16);
        w.Write((ushort)message.Length);
        w.Write(Encoding.Unicode.GetBytes(message));
        w.Write((byte)0);
        w.Write((byte)0);
        w.Write(0);
        Done(w, 0x02, 0);
    }

    static Kind KindOf(SqliteDataReader reader, int i)
    {
        string type;
        try { type = reader.GetDataTypeName(i).ToUpperInvariant(); } catch (InvalidOperationException) { return Kind.Text; }
        // The column type is guessed from the declared type name. Anything containing INT is sent
        // as an 8-byte integer, anything containing DATE as datetime, and everything else
        // (including expressions with no declared type) as nvarchar(max), whatever type SQL Server
        // would report.
        return type.Contains("INT") ? Kind.Int : type.Contains("DATE") ? Kind.Date : Kind.Text;
    }

    static void ColMetadata(BinaryWriter w, SqliteDataReader reader, Kind[] kinds)
    {
        w.Write((byte)0x81);
        w.Write((ushort)kinds.Length);
        for (int i = 0; i < kinds.Length; i++)
        {
            w.Write(0);
            w.Write((ushort)0x0001);
            if (kinds[i] == Kind.Text)
            {
                w.Write((byte)0xE7);
                w.Write((ushort)0xFFFF);
                w.Write(Collation);
            }
            else
            {
                w.Write(kinds[i] == Kind.Int ? (byte)0x26 : (byte)0x6F);
                w.Write((byte)8);
            }
            w.Write(BVarChar(reader.GetName(i)));
        }
    }

    static void Row(BinaryWriter w, SqliteDataReader reader, Kind[] kinds)
    {
        w.Write((byte)0xD1);
        for (int i = 0; i < kinds.Length; i++)
        {
            bool isNull = reader.IsDBNull(i);
            if (kinds[i] == Kind.Int)
            {
                w.Write(isNull ? (byte)0 : (byte)8);
                if (!isNull) w.Write(reader.GetInt64(i));
            }
            else if (kinds[i] == Kind.Date)
            {
                DateTime dt = default;
                isNull = isNull || !DateTime.TryParse(Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
                w.Write(isNull ? (byte)0 : (byte)8);
                if (isNull) continue;
                w.Write((dt.Date - Epoch1900).Days);
                w.Write((uint)Math.Min(Math.Round(dt.TimeOfDay.TotalMilliseconds * 0.3), 25919999));
            }
            else if (isNull)
            {
                w.Write(ulong.MaxValue);
            }
            else
            {
                byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture));
                w.Write((ulong)text.Length);
                if (text.Length > 0)
                {
                    w.Write(text.Length);
                    w.Write(text);
                }
                w.Write(0);
            }
        }
    }
}
