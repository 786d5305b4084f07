// Stand-in for SQL Server: speaks TDS 7.4 (no TLS) to System.Data.SqlClient on 127.0.0.1:1433 (or the
// port given) and hands every batch and procedure call to PostgreSQL (PG_CONNECTION, else local familymanage).
// Its collation is LCID 0x0804 (bytes 4, 8, 0, 0, 0), code page 936, in which the client sends varchar.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Npgsql;
using NpgsqlTypes;

Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
TcpListener listener = new TcpListener(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : 1433);
listener.Start();
while (true)
{
    TcpClient client = listener.AcceptTcpClient();
    new Thread(() => Serve(client)) { IsBackground = true }.Start();
}

static void Serve(TcpClient client)
{
    using NpgsqlConnection db = new NpgsqlConnection(Environment.GetEnvironmentVariable("PG_CONNECTION")
        ?? "Host=/var/run/postgresql;Username=root;Database=familymanage");
    using Stream s = client.GetStream();
    byte[] header = new byte[8];
    try
    {
        while (true)
        {
            MemoryStream message = new MemoryStream(), o = new MemoryStream();
            do
            {
                s.ReadExactly(header);
                byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                s.ReadExactly(body);
                message.Write(body);
            } while ((header[1] & 1) == 0);
            message.Position = 0;
            BinaryWriter w = new BinaryWriter(o);
            try
            {
                Answer(header[0], new BinaryReader(message), db, w);
            }
            catch (Exception e)
            {
                string text = e is PostgresException pe ? pe.MessageText : e.Message;
                o.SetLength(0);
                w.Write((byte)0xAA); // ERROR, class 16
                w.Write((short)(15 + 2 * text.Length));
                w.Write(new byte[] { 0x50, 0xC3, 0, 0, 1, 16 });
                w.Write((short)text.Length);
                w.Write(Encoding.Unicode.GetBytes(text));
                w.Write(new byte[6]);
                Done(w, 0xFD, 2);
            }
            byte[] data = o.ToArray();
            for (int at = 0, n; at < data.Length; at += n)
            {
                n = Math.Min(4088, data.Length - at);
                s.Write(new byte[] { 4, (byte)(at + n == data.Length ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, 1, 0 });
                s.Write(data, at, n);
            }
        }
    }
    catch (IOException)
    {
    }
}

static void Answer(byte type, BinaryReader r, NpgsqlConnection db, BinaryWriter w)
{
    if (type == 0x12) // PRELOGIN: version 12.0, encryption not supported
        w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 12, 0, 0, 0, 0, 0, 2 });
    else if (type == 0x10) // LOGIN7: LOGINACK for TDS 7.4, ENVCHANGE to the collation
    {
        db.Open();
        w.Write(new byte[] { 0xAD, 30, 0, 1, 0x74, 0, 0, 4 });
        Name(w, "PostgreSQL");
        w.Write(new byte[] { 12, 0, 0, 0, 0xE3, 8, 0, 7, 5, 4, 8, 0, 0, 0, 0 });
        Done(w, 0xFD, 0);
    }
    else if (type == 0x01) // SQL batch, after ALL_HEADERS
    {
        r.ReadBytes(r.ReadInt32() - 4);
        Run(new NpgsqlCommand(Encoding.Unicode.GetString(r.ReadBytes((int)r.BaseStream.Length)), db), w, 0xFD);
    }
    else if (type == 0x03)
        Rpc(r, db, w);
    else
        throw new NotSupportedException("TDS message type " + type);
}

static void Done(BinaryWriter w, byte token, int status, long count = 0)
{
    w.Write(token);
    w.Write((short)status);
    w.Write((short)0);
    w.Write(count);
}

static void Name(BinaryWriter w, string text)
{
    w.Write((byte)text.Length);
    w.Write(Encoding.Unicode.GetBytes(text));
}

// Sends each result set with every column as nullable nvarchar(4000), then DONE with the changed rows.
static void Run(NpgsqlCommand cmd, BinaryWriter w, byte done)
{
    using NpgsqlDataReader r = cmd.ExecuteReader();
    do
    {
        if (r.FieldCount == 0)
            continue;
        w.Write((byte)0x81);
        w.Write((short)r.FieldCount);
        for (int i = 0; i < r.FieldCount; i++)
        {
            w.Write(new byte[] { 0, 0, 0, 0, 1, 0, 0xE7, 0x40, 0x1F, 4, 8, 0, 0, 0 });
            Name(w, r.GetName(i));
        }
        while (r.Read())
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < r.FieldCount; i++)
            {
                byte[] value = r.IsDBNull(i) ? null : Encoding.Unicode.GetBytes(Convert.ToString(r.GetValue(i), CultureInfo.InvariantCulture));
                w.Write((ushort)(value?.Length ?? 0xFFFF));
                w.Write(value ?? []);
            }
        }
        Done(w, 0xFD, 1);
    } while (r.NextResult());
    Done(w, done, r.RecordsAffected < 0 ? 0 : 0x10, Math.Max(r.RecordsAffected, 0));
}

// sp_executesql runs its statement with the parameters after the declarations; a procedure runs as
// CALL name(inputs, NULL for each money output), whose row gives the outputs. Inputs, varchar or
// nvarchar, go on untyped for PostgreSQL to convert.
static void Rpc(BinaryReader r, NpgsqlConnection db, BinaryWriter w)
{
    r.ReadBytes(r.ReadInt32() - 4);
    int length = r.ReadUInt16(); // 0xFFFF and a number: this client's sp_executesql
    string proc = length == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(2 * length));
    r.ReadBytes(length == 0xFFFF ? 4 : 2);
    NpgsqlCommand cmd = new NpgsqlCommand("", db);
    List<string> args = new List<string>(), outputs = new List<string>();
    while (r.BaseStream.Position < r.BaseStream.Length)
    {
        string name = Encoding.Unicode.GetString(r.ReadBytes(2 * r.ReadByte()));
        bool output = (r.ReadByte() & 1) != 0;
        byte type = r.ReadByte();
        if (output && type == 0x6E)
        {
            r.ReadBytes(1 + r.ReadBytes(2)[1]);
            args.Add("NULL");
            outputs.Add(name);
            continue;
        }
        if (type != 0xA7 && type != 0xE7)
            throw new NotSupportedException("parameter type " + type);
        r.ReadBytes(7); // max length, collation
        length = r.ReadUInt16();
        string value = length == 0xFFFF ? null : Encoding.GetEncoding(type == 0xA7 ? 936 : 1200).GetString(r.ReadBytes(length));
        if (cmd.CommandText == "" && proc == null)
            cmd.CommandText = value;
        else
        {
            args.Add(name);
            cmd.Parameters.Add(new NpgsqlParameter(name, NpgsqlDbType.Unknown) { Value = (object)value ?? DBNull.Value });
        }
    }
    if (proc == null)
    {
        cmd.Parameters.RemoveAt(0); // @params, the declarations
        Run(cmd, w, 0xFE);
        return;
    }
    cmd.CommandText = "CALL " + proc + "(" + string.Join(",", args) + ")";
    using (NpgsqlDataReader result = cmd.ExecuteReader())
    {
        result.Read();
        for (int i = 0; i < outputs.Count; i++)
        {
            w.Write((byte)0xAC); // RETURNVALUE, money as declared
            w.Write((short)i);
            Name(w, outputs[i]);
            w.Write(new byte[] { 1, 0, 0, 0, 0, 1, 0, 0x6E, 8, (byte)(result.IsDBNull(i) ? 0 : 8) });
            if (!result.IsDBNull(i))
                w.Write(ulong.RotateLeft((ulong)(long)(result.GetDecimal(i) * 10000), 32)); // high half first
        }
    }
    Done(w, 0xFE, 0);
}
