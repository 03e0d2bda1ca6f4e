// Stand-in for SQL Server over PostgreSQL: the TDS side, i.e. packets, the tokens sent back (MS-TDS 2.2.7) and
// the values of RPC parameters read from the client (MS-TDS 2.2.5), each turned into its invariant text form.
using System.Globalization;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

static class TdsType
{
    public const byte IntN = 0x26, BitN = 0x68, FltN = 0x6D, MoneyN = 0x6E, DateTimeN = 0x6F, DateN = 0x28, TimeN = 0x29,
        DecimalN = 0x6A, Guid = 0x24, NVarChar = 0xE7, VarBinary = 0xA5;
}

// One result column as sent in COLMETADATA: the TDS type, its length (0xFFFF = max) and scale.
class Column
{
    public string Name;
    public byte Type;
    public int Len;
    public byte Scale;
    public bool Local;  // timestamptz: sent as local time
}

class TdsWriter
{
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
    readonly MemoryStream _m = new();
    public int Length => (int)_m.Length;
    public byte[] ToArray() => _m.ToArray();

    public void U8(int v) => _m.WriteByte((byte)v);
    public void U16(int v) { U8(v); U8(v >> 8); }
    public void I32(int v) { U16(v); U16(v >> 16); }
    public void I64(long v) { I32((int)v); I32((int)(v >> 32)); }
    public void Bytes(byte[] b) => _m.Write(b);
    public void BVarChar(string s) { U8(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void USVarChar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    // A token whose body starts with its own 2-byte length.
    public void Token(byte token, Action<TdsWriter> body)
    {
        var t = new TdsWriter();
        body(t);
        U8(token); U16(t.Length); Bytes(t.ToArray());
    }

    public void EnvString(byte type, string newValue, string oldValue) =>
        Token(0xE3, t => { t.U8(type); t.BVarChar(newValue); t.BVarChar(oldValue); });

    public void EnvBinary(byte type, byte[] newValue, byte[] oldValue) =>
        Token(0xE3, t => { t.U8(type); t.U8(newValue.Length); t.Bytes(newValue); t.U8(oldValue.Length); t.Bytes(oldValue); });

    public const int DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
    public const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;

    // curCmd 0xC1 (SELECT) keeps the client from counting the rows as affected.
    public void DoneToken(byte token, int status, int curCmd, long count) { U8(token); U16(status); U16(curCmd); I64(count); }

    public void ReturnStatus(int value) { U8(0x79); I32(value); }

    public void Error(int number, byte cls, string message) => Token(0xAA, t =>
    {
        t.I32(number); t.U8(1); t.U8(cls);
        t.USVarChar(message.Length > 4000 ? message[..4000] : message);
        t.BVarChar("SQLSTANDIN"); t.BVarChar(""); t.I32(1);
    });

    public void ColMetadata(List<Column> cols)
    {
        U8(0x81); U16(cols.Count);
        foreach (var c in cols)
        {
            // Every column is marked nullable with user type 0, whereas SQL Server sets
            // nullability, identity and updatability for each column.
            I32(0); U16(0x0001); TypeInfo(c);
            BVarChar(c.Name.Length > 128 ? c.Name[..128] : c.Name);
        }
    }

    void TypeInfo(Column c)
    {
        U8(c.Type);
        switch (c.Type)
        {
            case TdsType.DateN: break;
            case TdsType.TimeN: U8(c.Scale); break;
            // Decimals always go out with precision 38, not with the column's declared precision
            // as SQL Server sends it.
            case TdsType.DecimalN: U8(17); U8(38); U8(c.Scale); break;
            // Strings always go out as nvarchar of 8000 bytes or max, with one fixed collation,
            // rather than with the declared length and collation.
            case TdsType.NVarChar: U16(c.Len); Bytes(Collation); break;
            case TdsType.VarBinary: U16(c.Len); break;
            default: U8(c.Len); break;
        }
    }

    // RETURNVALUE: an output parameter's value.
    public void ReturnValue(int ordinal, string name, Column c, object v)
    {
        U8(0xAC); U16(ordinal); BVarChar(name); U8(0x01); I32(0); U16(0x0001); TypeInfo(c);
        Value(c, v);
    }


    public void Row(List<Column> cols, object[] row)
    {
        U8(0xD1);
        for (var i = 0; i < cols.Count; i++) Value(cols[i], row[i]);
    }

    void Value(Column c, object v)
    {
        if (v == null || v is DBNull)
        {
            if (c.Type == TdsType.NVarChar || c.Type == TdsType.VarBinary)
            {
                if (c.Len == 0xFFFF) I64(-1); else U16(0xFFFF);
            }
            else U8(0);
            return;
        }
        switch (c.Type)
        {
            case TdsType.IntN:
                U8(c.Len);
                var n = Convert.ToInt64(v);
                if (c.Len == 1) U8((int)n); else if (c.Len == 2) U16((int)n); else if (c.Len == 4) I32((int)n); else I64(n);
                break;
            case TdsType.BitN: U8(1); U8((bool)v ? 1 : 0); break;
            case TdsType.FltN:
                U8(c.Len);
                if (c.Len == 4) Bytes(BitConverter.GetBytes(Convert.ToSingle(v))); else Bytes(BitConverter.GetBytes(Convert.ToDouble(v)));
                break;
            case TdsType.DateTimeN:
                var dt = (DateTime)v;
                if (c.Local) dt = dt.ToLocalTime();
                var days = (dt.Date - new DateTime(1900, 1, 1)).Days;
                U8(8); I32(days); I32((int)Math.Round((dt - dt.Date).Ticks * 300.0 / TimeSpan.TicksPerSecond));
                break;
            case TdsType.DateN:
                var d = v is DateOnly od ? od.ToDateTime(TimeOnly.MinValue) : (DateTime)v;
                var dn = (d.Date - DateTime.MinValue).Days;
                U8(3); U16(dn); U8(dn >> 16);
                break;
            case TdsType.TimeN:
                var ticks = v is TimeOnly ot ? ot.Ticks : ((TimeSpan)v).Ticks;
                U8(5); I32((int)ticks); U8((int)(ticks >> 32));
                break;
            case TdsType.DecimalN:
                var m = Math.Round((decimal)v, c.Scale);
                var bits = decimal.GetBits(m);
                var mag = (new BigInteger((uint)bits[2]) << 64) | (new BigInteger((uint)bits[1]) << 32) | (uint)bits[0];
                mag *= BigInteger.Pow(10, c.Scale - m.Scale);
                var b = new byte[16];
                mag.TryWriteBytes(b, out _, isUnsigned: true);
                U8(17); U8(m < 0 ? 0 : 1); Bytes(b);
                break;
            case TdsType.Guid: U8(16); Bytes(((Guid)v).ToByteArray()); break;
            case TdsType.NVarChar: Var(c, Encoding.Unicode.GetBytes((string)v)); break;
            case TdsType.VarBinary: Var(c, (byte[])v); break;
        }
    }

    void Var(Column c, byte[] b)
    {
        if (c.Len != 0xFFFF) { U16(b.Length); Bytes(b); return; }
        I64(b.Length); // PLP: total length, one chunk, terminator
        if (b.Length > 0) { I32(b.Length); Bytes(b); }
        I32(0);
    }
}

// Reads a request message; Value() gives an RPC parameter value as invariant text, byte[] (binary) or DBNull.
class TdsReader
{
    readonly byte[] _b;
    public int Pos;
    public TdsReader(byte[] b, int pos = 0) { _b = b; Pos = pos; }
    public bool More => Pos < _b.Length;
    public byte Peek => _b[Pos];

    public byte U8() => _b[Pos++];
    public ushort U16() { var v = BitConverter.ToUInt16(_b, Pos); Pos += 2; return v; }
    public int I32() { var v = BitConverter.ToInt32(_b, Pos); Pos += 4; return v; }
    public long I64() { var v = BitConverter.ToInt64(_b, Pos); Pos += 8; return v; }
    public byte[] Bytes(int n) { var v = _b.AsSpan(Pos, n).ToArray(); Pos += n; return v; }
    public string Chars(int n) => Encoding.Unicode.GetString(Bytes(n * 2));

    // ALL_HEADERS (TDS 7.2+): skipped as a whole.
    public void SkipAllHeaders() { var total = BitConverter.ToInt32(_b, Pos); Pos += total; }

    static string S(IFormattable v) => v.ToString(null, CultureInfo.InvariantCulture);
    static readonly DateTime Day0 = new(1900, 1, 1);

    /// <summary>
    /// The client sends typed values, but here each becomes text, bytes or DBNull. The text is
    /// later passed to PostgreSQL with an unknown type so that PostgreSQL infers one, whereas SQL
    /// Server keeps the declared type.
    /// </summary>
    public object Value()
    {
        var t = U8();
        switch (t)
        {
            case 0x1F: return DBNull.Value;
            case 0x30: return S(U8());
            case 0x32: return U8() != 0 ? "1" : "0";
            case 0x34: return S((short)U16());
            case 0x38: return S(I32());
            case 0x7F: return S(I64());
            case 0x3B: return S(BitConverter.Int32BitsToSingle(I32()));
            case 0x3E: return S(BitConverter.Int64BitsToDouble(I64()));
            case 0x3C: return Fixed(t, 8);
            case 0x7A: case 0x3A: return Fixed(t, 4);
            case 0x3D: return Fixed(0x6F, 8);
            case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F:
            {
                U8();
                var n = U8();
                return n == 0 ? DBNull.Value : Fixed(t, n);
            }
            case 0x6A: case 0x6C:
            {
                U8(); U8();
                var scale = U8();
                var n = U8();
                if (n == 0) return DBNull.Value;
                var positive = U8() == 1;
                var s = new BigInteger(Bytes(n - 1), isUnsigned: true).ToString().PadLeft(scale + 1, '0');
                if (scale > 0) s = s[..^scale] + "." + s[^scale..];
                return positive ? s : "-" + s;
            }
            case 0x28: case 0x29: case 0x2A: case 0x2B:
            {
                var scale = t == 0x28 ? (byte)0 : U8();
                var n = U8();
                return n == 0 ? DBNull.Value : DateAndTime(t, scale, n);
            }
            case 0xA5: case 0xAD: return VarBytes(U16()) ?? (object)DBNull.Value;
            // The 5-byte collation is skipped and the text is decoded as Latin-1 whatever the
            // collation's code page, whereas SQL Server uses that code page.
            case 0xA7: case 0xAF: { var max = U16(); Pos += 5; return Text(VarBytes(max), Encoding.Latin1); }
            case 0xE7: case 0xEF: { var max = U16(); Pos += 5; return Text(VarBytes(max), Encoding.Unicode); }
            case 0x22: { I32(); var n = I32(); return n == -1 ? DBNull.Value : Bytes(n); }
            case 0x23: case 0x63:
            {
                I32(); Pos += 5;
                var n = I32();
                return n == -1 ? DBNull.Value : (t == 0x23 ? Encoding.Latin1 : Encoding.Unicode).GetString(Bytes(n));
            }
            case 0xF1:
                if (U8() == 1) { Pos += U8() * 2; Pos += U8() * 2; Pos += U16() * 2; }
                return Text(Plp(), Encoding.Unicode) is string x ? x.TrimStart('\uFEFF') : DBNull.Value;
            // Types such as sql_variant, user-defined types and table-valued parameters end up
            // here, though SQL Server accepts them.
            default: throw new NotSupportedException($"parameter type 0x{t:X2} is not supported by the SQL Server stand-in");
        }
    }

    static object Text(byte[] b, Encoding e) => b == null ? DBNull.Value : e.GetString(b);

    byte[] VarBytes(ushort max)
    {
        if (max == 0xFFFF) return Plp();
        var n = U16();
        return n == 0xFFFF ? null : Bytes(n);
    }

    byte[] Plp()
    {
        if (I64() == -1) return null;
        var m = new MemoryStream();
        for (int n; (n = I32()) != 0;) m.Write(Bytes(n));
        return m.ToArray();
    }

    string Fixed(byte t, int n)
    {
        switch (t)
        {
            case 0x24: return new Guid(Bytes(16)).ToString();
            case 0x26: return n == 1 ? S(U8()) : n == 2 ? S((short)U16()) : n == 4 ? S(I32()) : S(I64());
            case 0x68: return U8() != 0 ? "1" : "0";
            case 0x6D: return n == 4 ? S(BitConverter.Int32BitsToSingle(I32())) : S(BitConverter.Int64BitsToDouble(I64()));
            case 0x6E: case 0x3C: case 0x7A:
                var money = n == 4 ? I32() : ((long)I32() << 32) | (uint)I32();
                return S(money / 10000m);
            default: // 0x6F, 0x3A: datetime (days, 1/300 s) or smalldatetime (days, minutes)
                var dt = n == 4 ? Day0.AddDays(U16()).AddMinutes(U16())
                    : Day0.AddDays(I32()).AddTicks((long)Math.Round((uint)I32() * (double)TimeSpan.TicksPerSecond / 300));
                return dt.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }
    }

    string DateAndTime(byte t, byte scale, int n)
    {
        long ticks = 0;
        var timeLen = t == 0x28 ? 0 : t == 0x2B ? n - 5 : t == 0x2A ? n - 3 : n;
        for (var i = timeLen - 1; i >= 0; i--) ticks = ticks << 8 | _b[Pos + i];
        Pos += timeLen;
        ticks *= (long)Math.Pow(10, 7 - scale);
        if (t == 0x29) return new TimeSpan(ticks).ToString(@"hh\:mm\:ss\.fffffff", CultureInfo.InvariantCulture);
        var days = _b[Pos] | _b[Pos + 1] << 8 | _b[Pos + 2] << 16;
        Pos += 3;
        var dt = DateTime.MinValue.AddDays(days).AddTicks(ticks);
        if (t == 0x28) return dt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        if (t == 0x2A) return dt.ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture);
        var offset = TimeSpan.FromMinutes((short)U16());
        return new DateTimeOffset(dt.Add(offset), offset).ToString("yyyy-MM-dd HH:mm:ss.fffffffzzz", CultureInfo.InvariantCulture);
    }
}
