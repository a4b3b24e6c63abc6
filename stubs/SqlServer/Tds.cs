// Stand-in for SQL Server, used here because SQL Server cannot run on this machine.
// TDS encoding helpers: reading RPC parameter values, writing response tokens.
using System.Globalization;
using System.Text;
using Npgsql;
using NpgsqlTypes;

/// <summary>
/// Converts only a few TDS types, where SQL Server accepts many more: a parameter other than an
/// integer, nvarchar or datetime value fails, and each result column goes out as bigint, int,
/// datetime, bit or nvarchar.
/// </summary>
enum ColumnKind { BigInt, Int, NVarChar, DateTime, Bit }

class TdsReader(byte[] data)
{
    public int Pos;
    static readonly DateTime Epoch = new(1900, 1, 1);

    public byte Byte() => data[Pos++];
    public ushort UShort() { Pos += 2; return BitConverter.ToUInt16(data, Pos - 2); }
    public int Int() { Pos += 4; return BitConverter.ToInt32(data, Pos - 4); }
    public string Unicode(int chars) { Pos += chars * 2; return Encoding.Unicode.GetString(data, Pos - chars * 2, chars * 2); }

    // TYPE_INFO then the value of one RPC parameter, as an Npgsql positional parameter.
    public NpgsqlParameter ParameterValue()
    {
        byte type = Byte();
        switch (type)
        {
            case 0x26: // INTN
            {
                int maxLength = Byte();
                int length = Byte();
                var dbType = maxLength == 8 ? NpgsqlDbType.Bigint : NpgsqlDbType.Integer;
                object value = length switch
                {
                    0 => DBNull.Value,
                    8 => BitConverter.ToInt64(data, Pos),
                    4 => BitConverter.ToInt32(data, Pos),
                    2 => (int)BitConverter.ToInt16(data, Pos),
                    _ => (int)data[Pos],
                };
                Pos += length;
                return new NpgsqlParameter { NpgsqlDbType = dbType, Value = value };
            }
            case 0xE7: // NVARCHAR, sized or max (PLP)
            {
                int maxLength = UShort();
                Pos += 5; // collation
                object value;
                if (maxLength == 0xFFFF)
                {
                    ulong total = BitConverter.ToUInt64(data, Pos);
                    Pos += 8;
                    if (total == ulong.MaxValue) value = DBNull.Value;
                    else
                    {
                        var bytes = new MemoryStream();
                        for (int chunk = Int(); chunk != 0; chunk = Int())
                        {
                            bytes.Write(data, Pos, chunk);
                            Pos += chunk;
                        }
                        value = Encoding.Unicode.GetString(bytes.ToArray());
                    }
                }
                else
                {
                    int length = UShort();
                    value = length == 0xFFFF ? DBNull.Value : Encoding.Unicode.GetString(data, Pos, length);
                    if (length != 0xFFFF) Pos += length;
                }
                return new NpgsqlParameter { NpgsqlDbType = NpgsqlDbType.Text, Value = value };
            }
            case 0x6F: // DATETIMN
            {
                Byte(); // max length
                int length = Byte();
                object value = DBNull.Value;
                if (length == 8)
                {
                    int days = BitConverter.ToInt32(data, Pos);
                    uint ticks = BitConverter.ToUInt32(data, Pos + 4);
                    value = Epoch.AddDays(days).AddMilliseconds((int)(ticks / 0.3 + 0.5));
                }
                else if (length == 4)
                {
                    value = Epoch.AddDays(BitConverter.ToUInt16(data, Pos)).AddMinutes(BitConverter.ToUInt16(data, Pos + 2));
                }
                Pos += length;
                return new NpgsqlParameter { NpgsqlDbType = NpgsqlDbType.Timestamp, Value = value };
            }
            default:
                throw new NotSupportedException($"SQL Server stand-in: parameter type 0x{type:X2} is not supported");
        }
    }
}

class TdsWriter
{
    // SQL_Latin1_General_CP1_CI_AS
    static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34];
    static readonly DateTime Epoch = new(1900, 1, 1);
    readonly MemoryStream s = new();

    public byte[] ToArray() => s.ToArray();
    public void Byte(byte b) => s.WriteByte(b);
    public void Bytes(byte[] b) => s.Write(b);
    public void UShort(ushort v) => s.Write(BitConverter.GetBytes(v));
    public void Int(int v) => s.Write(BitConverter.GetBytes(v));
    public void BVarChar(string v) { Byte((byte)v.Length); Bytes(Encoding.Unicode.GetBytes(v)); }

    public void EnvChange(byte type, string newValue, string oldValue)
    {
        Byte(0xE3);
        UShort((ushort)(1 + 1 + newValue.Length * 2 + 1 + oldValue.Length * 2));
        Byte(type);
        BVarChar(newValue);
        BVarChar(oldValue);
    }

    public void EnvChangeCollation()
    {
        Byte(0xE3);
        UShort(1 + 1 + 5 + 1);
        Byte(7);
        Byte(5); Bytes(Collation);
        Byte(0);
    }

    public TdsWriter Done(byte token, ushort status, long rowCount)
    {
        Byte(token);
        UShort(status);
        UShort(0); // current command
        s.Write(BitConverter.GetBytes(rowCount));
        return this;
    }

    public void ReturnStatus(int value) { Byte(0x79); Int(value); }

    public void Error(int number, byte state, byte severity, string message, string server, string proc, int line)
    {
        Byte(0xAA);
        UShort((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + proc.Length * 2 + 4));
        Int(number);
        Byte(state);
        Byte(severity);
        UShort((ushort)message.Length); Bytes(Encoding.Unicode.GetBytes(message));
        BVarChar(server);
        BVarChar(proc);
        Int(line);
    }

    public void ColMetadata(ColumnKind[] kinds, string[] names)
    {
        Byte(0x81);
        UShort((ushort)kinds.Length);
        for (int i = 0; i < kinds.Length; i++)
        {
            Int(0);        // user type
            // Every column is flagged nullable, while SQL Server reports each column's real
            // nullability.
            UShort(0x0001); // flags: nullable
            switch (kinds[i])
            {
                case ColumnKind.BigInt: Byte(0x26); Byte(8); break;
                case ColumnKind.Int: Byte(0x26); Byte(4); break;
                case ColumnKind.DateTime: Byte(0x6F); Byte(8); break;
                case ColumnKind.Bit: Byte(0x68); Byte(1); break;
                // Values of any other .NET type, such as decimal or Guid, go out as nvarchar text,
                // whereas SQL Server sends numeric and uniqueidentifier columns in their own
                // types.
                default: Byte(0xE7); UShort(8000); Bytes(Collation); break;
            }
            BVarChar(names[i]);
        }
    }

    public void Value(ColumnKind kind, object value)
    {
        if (value == null)
        {
            if (kind == ColumnKind.NVarChar) UShort(0xFFFF); else Byte(0);
            return;
        }
        switch (kind)
        {
            case ColumnKind.BigInt: Byte(8); s.Write(BitConverter.GetBytes((long)value)); break;
            case ColumnKind.Int: Byte(4); Int(Convert.ToInt32(value)); break;
            case ColumnKind.Bit: Byte(1); Byte((bool)value ? (byte)1 : (byte)0); break;
            case ColumnKind.DateTime:
            {
                // A date-only value goes out as a datetime at midnight, unlike SQL Server, which
                // sends a date column as its own date type.
                var d = value is DateOnly date ? date.ToDateTime(TimeOnly.MinValue) : (DateTime)value;
                int days = (int)(d.Date - Epoch).TotalDays;
                int ticks = (int)(d.TimeOfDay.Ticks / 10000.0 * 0.3 + 0.5);
                if (ticks >= 300 * 86400) { days++; ticks = 0; }
                Byte(8); Int(days); Int(ticks);
                break;
            }
            default:
            {
                byte[] bytes = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                UShort((ushort)bytes.Length);
                Bytes(bytes);
                break;
            }
        }
    }
}
