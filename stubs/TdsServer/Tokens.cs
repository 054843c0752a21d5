// Stand-in for SQL Server for this project's runs and tests. This file: the TDS tokens the server sends
// (login reply, ENVCHANGE, DONE, ERROR, COLMETADATA, ROW) and how result columns and values are encoded.
using System.Globalization;
using System.Numerics;
using System.Text;

namespace TdsServer;

sealed class TokenWriter
{
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
    readonly MemoryStream ms = new MemoryStream();
    readonly List<long> dones = new List<long>();

    public void B(byte b) => ms.WriteByte(b);
    public void Bytes(byte[] b) => ms.Write(b, 0, b.Length);
    public void U16(int v) { B((byte)v); B((byte)(v >> 8)); }
    public void I32(int v) => Bytes(BitConverter.GetBytes(v));
    public void U64(ulong v) => Bytes(BitConverter.GetBytes(v));
    public void BVarChar(string s) { B((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    public void EnvString(byte type, string newValue, string oldValue)
    {
        B(0xE3); U16(3 + 2 * (newValue.Length + oldValue.Length)); B(type);
        BVarChar(newValue); BVarChar(oldValue);
    }

    public void EnvBytes(byte type, byte[] newValue, byte[] oldValue)
    {
        B(0xE3); U16(3 + newValue.Length + oldValue.Length); B(type);
        B((byte)newValue.Length); Bytes(newValue); B((byte)oldValue.Length); Bytes(oldValue);
    }

    public void LoginAck()
    {
        const string name = "Microsoft SQL Server";
        B(0xAD); U16(1 + 4 + 1 + 2 * name.Length + 4);
        B(1); Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }); BVarChar(name); Bytes(new byte[] { 0x0F, 0x00, 0x07, 0xD0 });
        B(0xAE); B(0xFF); // FEATUREEXTACK with nothing acknowledged
    }

    // DONE 0xFD, DONEPROC 0xFE, DONEINPROC 0xFF. MORE (0x01) is added to all but the last one by Finish.
    public void Done(byte token, int status, int curCmd, long count)
    {
        B(token); dones.Add(ms.Position); U16(status); U16(curCmd); U64((ulong)count);
    }

    public void Error(int number, string message, int line)
    {
        if (message.Length > 4000) message = message.Substring(0, 4000);
        const string server = "TdsServer";
        B(0xAA); U16(4 + 1 + 1 + 2 + 2 * message.Length + 1 + 2 * server.Length + 1 + 4);
        I32(number); B(1); B(16); UsVarChar(message); BVarChar(server); BVarChar(""); I32(line);
    }

    public void ReturnStatus(int value) { B(0x79); I32(value); }

    public void ReturnValueInt(int ordinal, string name, int value)
    {
        B(0xAC); U16(ordinal); BVarChar(name); B(1); I32(0); U16(0);
        B(0x26); B(4); B(4); I32(value);
    }

    public void ColMetadata(Column[] cols)
    {
        B(0x81); U16(cols.Length);
        foreach (Column c in cols)
        {
            I32(0); U16(0x0009); B(c.Type);
            switch (c.Type)
            {
                case Column.NVarChar: U16(c.Size); Bytes(Collation); break;
                case Column.VarBinary: U16(c.Size); break;
                case Column.Decimal: B(17); B(c.Precision); B(c.Scale); break;
                default: B((byte)c.Size); break;
            }
            BVarChar(c.Name.Length > 128 ? c.Name.Substring(0, 128) : c.Name);
        }
    }

    public void Row(Column[] cols, object[] values)
    {
        B(0xD1);
        for (int i = 0; i < cols.Length; i++) Value(cols[i], values[i]);
    }

    void Value(Column c, object v)
    {
        bool plp = c.Size == 0xFFFF && (c.Type == Column.NVarChar || c.Type == Column.VarBinary);
        if (v == null)
        {
            if (plp) U64(ulong.MaxValue);
            else if (c.Type == Column.NVarChar || c.Type == Column.VarBinary) U16(0xFFFF);
            else B(0);
            return;
        }
        switch (c.Type)
        {
            case Column.NVarChar:
            case Column.VarBinary:
                byte[] data = v as byte[] ?? Encoding.Unicode.GetBytes((string)v);
                if (!plp) { U16(data.Length); Bytes(data); break; }
                U64((ulong)data.Length);
                if (data.Length > 0) { I32(data.Length); Bytes(data); }
                I32(0);
                break;
            case Column.Int:
                long l = (long)v; B((byte)c.Size);
                for (int i = 0; i < c.Size; i++) B((byte)(l >> (8 * i)));
                break;
            case Column.Bit: B(1); B((bool)v ? (byte)1 : (byte)0); break;
            case Column.Float:
                if (c.Size == 4) { B(4); Bytes(BitConverter.GetBytes((float)(double)v)); }
                else { B(8); Bytes(BitConverter.GetBytes((double)v)); }
                break;
            case Column.Money:
                long m = (long)decimal.Round((decimal)v * 10000m);
                B(8); I32((int)(m >> 32)); I32((int)m);
                break;
            case Column.Decimal:
                decimal d = decimal.Round((decimal)v, c.Scale);
                BigInteger n = BigInteger.Abs(BigInteger.Parse(d.ToString("F" + c.Scale, CultureInfo.InvariantCulture).Replace(".", "").TrimStart('-')));
                byte[] mag = n.ToByteArray(isUnsigned: true);
                B(17); B(d < 0 ? (byte)0 : (byte)1); Bytes(mag); Bytes(new byte[16 - mag.Length]);
                break;
            case Column.DateTime:
                DateTime t = (DateTime)v;
                long ticks = (long)Math.Round(t.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                int days = (t.Date - new DateTime(1900, 1, 1)).Days;
                if (ticks >= 25920000) { days++; ticks = 0; }
                B(8); I32(days); I32((int)ticks);
                break;
            case Column.Guid: B(16); Bytes(((Guid)v).ToByteArray()); break;
        }
    }

    public byte[] Finish()
    {
        byte[] buf = ms.ToArray();
        for (int i = 0; i < dones.Count - 1; i++) buf[dones[i]] |= 0x01;
        return buf;
    }
}

// One result column: TDS type, its length (bytes; 0xFFFF = PLP for NVARCHAR/VARBINARY), precision and scale.
sealed class Column
{
    public const byte Int = 0x26, Bit = 0x68, Float = 0x6D, Money = 0x6E, DateTime = 0x6F, Decimal = 0x6A,
        Guid = 0x24, NVarChar = 0xE7, VarBinary = 0xA5;
    public string Name;
    public byte Type;
    public int Size;
    public byte Precision, Scale;

    // Column from a declared SQL type such as "nvarchar(50)", "int" or "decimal(18,2)"; null when not known.
    public static Column FromDecl(string name, string decl)
    {
        if (string.IsNullOrWhiteSpace(decl)) return null;
        string d = decl.Trim().ToLowerInvariant();
        int p = d.IndexOf('(');
        string baseName = (p < 0 ? d : d.Substring(0, p)).Trim();
        string[] args = p < 0 ? new string[0] : d.Substring(p + 1).TrimEnd(')', ' ').Split(',');
        long size = args.Length > 0 && long.TryParse(args[0].Trim(), out long s) ? s : args.Length > 0 ? int.MaxValue : 0;
        var c = new Column { Name = name };
        switch (baseName)
        {
            case "int": case "integer": c.Type = Int; c.Size = 4; break;
            case "bigint": c.Type = Int; c.Size = 8; break;
            case "smallint": c.Type = Int; c.Size = 2; break;
            case "tinyint": c.Type = Int; c.Size = 1; break;
            case "bit": c.Type = Bit; c.Size = 1; break;
            case "float": case "double": c.Type = Float; c.Size = 8; break;
            case "real": c.Type = Float; c.Size = 4; break;
            case "money": case "smallmoney": c.Type = Money; c.Size = 8; break;
            case "decimal": case "numeric":
                c.Type = Decimal; c.Precision = 38;
                c.Scale = (byte)(args.Length > 1 && byte.TryParse(args[1].Trim(), out byte sc) ? sc : 0);
                break;
            case "datetime": case "smalldatetime": case "datetime2": case "date": c.Type = DateTime; c.Size = 8; break;
            case "uniqueidentifier": c.Type = Guid; c.Size = 16; break;
            case "char": case "varchar": case "nchar": case "nvarchar": case "sysname":
                c.Type = NVarChar; c.Size = size > 0 && size <= 4000 ? (int)size * 2 : size == 0 ? 8000 : 0xFFFF; break;
            case "text": case "ntext": case "xml": case "clob": c.Type = NVarChar; c.Size = 0xFFFF; break;
            case "binary": case "varbinary":
                c.Type = VarBinary; c.Size = size > 0 && size <= 8000 ? (int)size : size == 0 ? 8000 : 0xFFFF; break;
            case "image": case "blob": c.Type = VarBinary; c.Size = 0xFFFF; break;
            default: return null;
        }
        return c;
    }

    // Converts a SQLite value (long, double, string, byte[]) to this column's CLR form; false when it can't.
    public bool TryConvert(object v, out object r)
    {
        r = null;
        if (v == null) return true;
        var inv = CultureInfo.InvariantCulture;
        string s = (v as string)?.Trim();
        switch (Type)
        {
            case Int:
                if (v is double f && f == Math.Floor(f) && Math.Abs(f) < 9e18) v = (long)f;
                if (s == "") v = 0L; // SQL Server converts '' to 0
                else if (s != null && long.TryParse(s, NumberStyles.Integer, inv, out long x)) v = x;
                if (!(v is long n)) return false;
                if (Size < 8 && (n > MaxOf(Size) || n < (Size == 1 ? 0 : -MaxOf(Size) - 1))) Size = 8;
                r = n;
                return true;
            case Bit:
                if (v is long b) r = b != 0;
                else if (s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase)) r = true;
                else if (s == "0" || string.Equals(s, "false", StringComparison.OrdinalIgnoreCase)) r = false;
                return r != null;
            case Float:
                if (v is long || v is double) r = Convert.ToDouble(v);
                else if (double.TryParse(s, NumberStyles.Float, inv, out double g)) r = g;
                return r != null;
            case Money:
            case Decimal:
                if (v is long || v is double) r = Convert.ToDecimal(v);
                else if (decimal.TryParse(s, NumberStyles.Float, inv, out decimal m)) r = m;
                return r != null;
            case DateTime:
                if (s == "") r = new System.DateTime(1900, 1, 1); // as SQL Server converts ''
                else if (s != null && Dates.TryParse(s, out System.DateTime t)) r = t;
                return r != null;
            case Guid:
                if (System.Guid.TryParse(s, out Guid id)) r = id;
                else if (v is byte[] a && a.Length == 16) r = new Guid(a);
                return r != null;
            case NVarChar:
                string text = v is byte[] blob ? "0x" + Convert.ToHexString(blob)
                    : v is double d ? d.ToString("R", inv) : Convert.ToString(v, inv);
                if (Size != 0xFFFF && text.Length * 2 > Size) Size = text.Length <= 4000 ? 8000 : 0xFFFF;
                r = text;
                return true;
            case VarBinary:
                if (!(v is byte[] bytes)) return false;
                if (Size != 0xFFFF && bytes.Length > Size) Size = bytes.Length <= 8000 ? 8000 : 0xFFFF;
                r = bytes;
                return true;
        }
        return false;
    }

    static long MaxOf(int size) => size == 1 ? 255 : size == 2 ? short.MaxValue : int.MaxValue;

    // Type of a column with no declared type, from the values it holds.
    public static Column Infer(string name, List<object[]> rows, int i)
    {
        bool any = false, allLong = true, allNum = true, allBlob = true;
        foreach (object[] row in rows)
        {
            object v = row[i];
            if (v == null) continue;
            any = true;
            allLong &= v is long;
            allNum &= v is long || v is double;
            allBlob &= v is byte[];
        }
        if (any && allLong) return new Column { Name = name, Type = Int, Size = 4 };
        if (any && allNum) return new Column { Name = name, Type = Float, Size = 8 };
        if (any && allBlob) return new Column { Name = name, Type = VarBinary, Size = 8000 };
        return new Column { Name = name, Type = NVarChar, Size = 8000 };
    }
}
