// Stand-in for SQL Server, used here because SQL Server cannot run on this machine.
// It speaks just enough TDS 7.4 for System.Data.SqlClient's stored-procedure calls and runs each call
// on PostgreSQL as SELECT * FROM "<procedure>"("<param>" => $1, ...), sending the rows back as TDS tokens.
// Settings: SQLSERVER_STANDIN_PORT (port on 127.0.0.1), TABLECHAIRS_PG (Npgsql connection string).
using System.Net;
using System.Net.Sockets;
using System.Text;
using Npgsql;
using NpgsqlTypes;

// Serves each loopback TDS connection on its own background thread, and accepts less than SQL
// Server does: logins are never checked, calls by procedure number fail, and a procedure's answer
// is only its rows with a return status of 0.
int port = int.Parse(Environment.GetEnvironmentVariable("SQLSERVER_STANDIN_PORT") ?? "14333");
string pgConnectionString = Environment.GetEnvironmentVariable("TABLECHAIRS_PG")
    ?? throw new InvalidOperationException("TABLECHAIRS_PG is not set");

var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}");
while (true)
{
    TcpClient client = listener.AcceptTcpClient();
    new Thread(() => new TdsSession(client, pgConnectionString).Run()) { IsBackground = true }.Start();
}

// One TDS connection: reads client messages, answers each one.
class TdsSession(TcpClient client, string pgConnectionString)
{
    readonly NetworkStream net = client.GetStream();
    NpgsqlConnection pg;
    int packetSize = 4096;
    byte packetId;

    public void Run()
    {
        try
        {
            while (true)
            {
                (byte type, byte[] msg) = ReadMessage();
                if (msg == null) return;
                switch (type)
                {
                    case 0x12: Send(PreLoginResponse()); break;
                    case 0x10: Send(LoginResponse(msg)); break;
                    case 0x03: Send(RpcResponse(msg)); break;
                    case 0x01: Send(new TdsWriter().Done(0xFD, 0, 0).ToArray()); break;     // SQL batch: not run
                    case 0x06: Send(new TdsWriter().Done(0xFD, 0x20, 0).ToArray()); break;  // ATTENTION: ack
                    default: return;
                }
            }
        }
        catch (IOException) { }
        catch (Exception e) { Console.Error.WriteLine("SQL Server stand-in: connection dropped: " + e.Message); }
        finally
        {
            pg?.Dispose();
            client.Dispose();
        }
    }

    // Reads packets until the one marked end-of-message; the status reset-connection bits are just accepted.
    (byte, byte[]) ReadMessage()
    {
        var body = new MemoryStream();
        byte type = 0;
        var header = new byte[8];
        while (true)
        {
            int got = net.ReadAtLeast(header, 8, throwOnEndOfStream: false);
            if (got < 8) return (0, null);
            type = header[0];
            int length = (header[2] << 8) | header[3];
            var data = new byte[length - 8];
            net.ReadExactly(data);
            body.Write(data);
            if ((header[1] & 0x01) != 0) return (type, body.ToArray());
        }
    }

    // Sends one tabular-result message (packet type 4), split into packets of the agreed size.
    void Send(byte[] message)
    {
        int chunk = packetSize - 8;
        int offset = 0;
        do
        {
            int n = Math.Min(chunk, message.Length - offset);
            bool last = offset + n == message.Length;
            var packet = new byte[n + 8];
            packet[0] = 0x04;
            packet[1] = (byte)(last ? 0x01 : 0x00);
            packet[2] = (byte)((n + 8) >> 8);
            packet[3] = (byte)(n + 8);
            packet[4] = 0; packet[5] = 0x34; // SPID 52
            packet[6] = ++packetId;
            Array.Copy(message, offset, packet, 8, n);
            net.Write(packet);
            offset += n;
        } while (offset < message.Length);
    }

    static byte[] PreLoginResponse()
    {
        // Options: VERSION, ENCRYPTION = ENCRYPT_NOT_SUP, INSTOPT, MARS; then the terminator.
        byte[] data = [15, 0, 0x07, 0xD0, 0, 0, /*encryption*/ 0x02, /*instopt*/ 0, /*mars*/ 0];
        (byte option, int offset, int length)[] options = [(0x00, 0, 6), (0x01, 6, 1), (0x02, 7, 1), (0x04, 8, 1)];
        int headerLength = options.Length * 5 + 1;
        var w = new MemoryStream();
        foreach (var (option, offset, length) in options)
        {
            w.WriteByte(option);
            w.WriteByte((byte)((headerLength + offset) >> 8)); w.WriteByte((byte)(headerLength + offset));
            w.WriteByte((byte)(length >> 8)); w.WriteByte((byte)length);
        }
        w.WriteByte(0xFF);
        w.Write(data);
        return w.ToArray();
    }

    /// <summary>
    /// The user name and password in the login record are never read, whereas SQL Server rejects a
    /// login it cannot verify.
    /// </summary>
    byte[] LoginResponse(byte[] login)
    {
        int requestedPacketSize = BitConverter.ToInt32(login, 8);
        int dbOffset = BitConverter.ToUInt16(login, 68), dbLength = BitConverter.ToUInt16(login, 70);
        string database = Encoding.Unicode.GetString(login, dbOffset, dbLength * 2);
        if (database == "") database = "master";
        var w = new TdsWriter();
        w.EnvChange(1, database, "master");
        w.EnvChangeCollation();
        w.EnvChange(2, "us_english", "");
        // LOGINACK: interface SQL, TDS 7.4, program name, program version.
        string progName = "Microsoft SQL Server";
        w.Byte(0xAD);
        w.UShort((ushort)(1 + 4 + 1 + progName.Length * 2 + 4));
        w.Byte(1);
        w.Bytes([0x74, 0x00, 0x00, 0x04]);
        w.BVarChar(progName);
        w.Bytes([15, 0, 0x07, 0xD0]);
        if (requestedPacketSize >= 512 && requestedPacketSize <= 32767)
        {
            w.EnvChange(4, requestedPacketSize.ToString(), packetSize.ToString());
            packetSize = requestedPacketSize;
        }
        w.Done(0xFD, 0, 0);
        return w.ToArray();
    }

    byte[] RpcResponse(byte[] msg)
    {
        string proc = "?";
        try
        {
            var reader = new TdsReader(msg);
            reader.Pos = BitConverter.ToInt32(msg, 0); // skip ALL_HEADERS
            int nameLength = reader.UShort();
            // Calls by procedure number, which SQL Server accepts for its system procedures, fail
            // here.
            if (nameLength == 0xFFFF) throw new NotSupportedException($"procedure id {reader.UShort()} is not supported");
            proc = reader.Unicode(nameLength);
            reader.UShort(); // option flags
            var names = new List<string>();
            var values = new List<NpgsqlParameter>();
            while (reader.Pos < msg.Length && msg[reader.Pos] != 0x80 && msg[reader.Pos] != 0xFF)
            {
                string name = reader.Unicode(reader.Byte());
                names.Add(name.StartsWith('@') ? name.Substring(1) : name);
                reader.Byte(); // status flags
                values.Add(reader.ParameterValue());
            }
            return RunOnPostgres(proc, names, values);
        }
        catch (Exception e)
        {
            if (pg != null && pg.State != System.Data.ConnectionState.Open) { pg.Dispose(); pg = null; }
            string message = e is PostgresException pe ? pe.MessageText : e.Message;
            var w = new TdsWriter();
            // Every failure comes back as error number 50000 with severity 16, instead of the
            // number SQL Server gives that error.
            w.Error(50000, 1, 16, message, "standin", proc, 1);
            w.Done(0xFE, 0x02, 0);
            return w.ToArray();
        }
    }

    byte[] RunOnPostgres(string proc, List<string> names, List<NpgsqlParameter> values)
    {
        var sql = new StringBuilder("SELECT * FROM ").Append(Quote(proc)).Append('(');
        for (int i = 0; i < names.Count; i++)
            sql.Append(i > 0 ? ", " : "").Append(Quote(names[i])).Append(" => $").Append(i + 1);
        sql.Append(')');

        if (pg == null) { pg = new NpgsqlConnection(pgConnectionString); pg.Open(); }
        using var cmd = new NpgsqlCommand(sql.ToString(), pg);
        cmd.Parameters.AddRange(values.ToArray());
        using var rows = cmd.ExecuteReader();
        var w = new TdsWriter();
        if (rows.FieldCount == 0 || (rows.FieldCount == 1 && rows.GetDataTypeName(0) == "void"))
        {
            while (rows.Read()) { }
            w.ReturnStatus(0);
            w.Done(0xFE, 0, 0);
            return w.ToArray();
        }
        var kinds = new ColumnKind[rows.FieldCount];
        for (int i = 0; i < kinds.Length; i++)
        {
            Type t = rows.GetFieldType(i);
            kinds[i] = t == typeof(long) ? ColumnKind.BigInt
                : t == typeof(int) || t == typeof(short) ? ColumnKind.Int
                : t == typeof(DateTime) || t == typeof(DateOnly) ? ColumnKind.DateTime
                : t == typeof(bool) ? ColumnKind.Bit
                : ColumnKind.NVarChar;
        }
        w.ColMetadata(kinds, Enumerable.Range(0, kinds.Length).Select(rows.GetName).ToArray());
        long count = 0;
        while (rows.Read())
        {
            w.Byte(0xD1);
            for (int i = 0; i < kinds.Length; i++) w.Value(kinds[i], rows.IsDBNull(i) ? null : rows.GetValue(i));
            count++;
        }
        // No output parameters are sent back, whereas SQL Server returns the procedure's output
        // values along with its own status.
        w.ReturnStatus(0);
        w.Done(0xFE, 0x10, count);
        return w.ToArray();
    }

    static string Quote(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";
}
