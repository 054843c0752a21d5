// Stand-in for SQL Server for this project's runs and tests. This file: reads request payloads, and the
// RPC parameters (TYPE_INFO and value) that SqlClient sends with sp_executesql / sp_prepexec / sp_execute.
using System.Globalization;
using System.Numerics;
using System.Text;

namespace TdsServer;

sealed class Param
{
    public string Name;
    public bool Output;
    public object Value;
}

sealed class TdsReader
{
    readonly byte[] b;
    public int Pos;
    public TdsReader(byte[] data) { b = data; }

    public bool End => Pos >= b.Length;
    public byte Peek => b[Pos];
    public byte U8() => b[Pos++];
    public int U16() { int v = b[Pos] | b[Pos + 1] << 8; Pos += 2; return v; }
    public int I32() { int v = BitConverter.ToInt32(b, Pos); Pos += 4; return v; }
    public uint U32() { uint v = BitConverter.ToUInt32(b, Pos); Pos += 4; return v; }
    public ulong U64() { ulong v = BitConverter.ToUInt64(b, Pos); Pos += 8; return v; }

    public byte[] Bytes(int n)
    {
        if (n < 0 || Pos + n > b.Length) throw new InvalidDataException("The request is shorter than its lengths say.");
        var r = new byte[n];
        Buffer.BlockCopy(b, Pos, r, 0, n);
        Pos += n;
        return r;
    }

    public string Chars(int n) => Encoding.Unicode.GetString(Bytes(2 * n));
    public string BVarChar() => Chars(U8());

    // ALL_HEADERS (total length includes its own 4 bytes) precede batches, RPCs and TM requests.
    public void SkipAllHeaders()
    {
        int total = BitConverter.ToInt32(b, Pos);
        Pos += total;
    }

    public Param ReadParam()
    {
        var p = new Param { Name = BVarChar() };
        p.Output = (U8() & 0x01) != 0;
        p.Value = ReadValue();
        return p;
    }

    object ReadValue()
    {
        byte t = U8();
        switch (t)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
            {
                U8();
                int len = U8();
                return len == 0 ? null : Fixed(t, Bytes(len));
            }
            case 0x6A: case 0x6C:
            {
                U8();
                U8();
                int scale = U8(), len = U8();
                if (len == 0) return null;
                bool positive = U8() == 1;
                string digits = new BigInteger(Bytes(len - 1), isUnsigned: true).ToString().PadLeft(scale + 1, '0');
                string s = (positive ? "" : "-") + digits.Substring(0, digits.Length - scale) + (scale > 0 ? "." + digits.Substring(digits.Length - scale) : "");
                return decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal d) ? d : (object)s;
            }
            case 0x28: { int len = U8(); return len == 0 ? null : Date(Bytes(3), 0); }
            case 0x2A:
            {
                int scale = U8(), len = U8();
                if (len == 0) return null;
                long units = 0;
                byte[] time = Bytes(len - 3);
                for (int i = time.Length - 1; i >= 0; i--) units = units << 8 | time[i];
                for (int i = scale; i < 7; i++) units *= 10;
                return Date(Bytes(3), units);
            }
            case 0xE7: case 0xA7: case 0xAF: case 0xEF: case 0xA5: case 0xAD:
            {
                int max = U16();
                byte[] collation = t == 0xA5 || t == 0xAD ? null : Bytes(5);
                byte[] data;
                if (max == 0xFFFF) data = Plp();
                else { int len = U16(); data = len == 0xFFFF ? null : Bytes(len); }
                return Decode(t, collation, data);
            }
            case 0x63: case 0x23: case 0x22:
            {
                I32();
                byte[] collation = t == 0x22 ? null : Bytes(5);
                int len = I32();
                return Decode(t, collation, len < 0 ? null : Bytes(len));
            }
        }
        throw new NotSupportedException("The stand-in does not support parameters of TDS type 0x" + t.ToString("X2") + ".");
    }

    byte[] Plp()
    {
        ulong total = U64();
        if (total == ulong.MaxValue) return null;
        var ms = new MemoryStream();
        for (int n = I32(); n != 0; n = I32()) ms.Write(Bytes(n), 0, n);
        return ms.ToArray();
    }

    // Non-Unicode values come in the code page of the collation this server announced (1252).
    static object Decode(byte t, byte[] collation, byte[] data)
    {
        if (data == null || collation == null) return data;
        return t == 0xE7 || t == 0xEF || t == 0x63 ? Encoding.Unicode.GetString(data) : Encoding.GetEncoding(1252).GetString(data);
    }

    static object Fixed(byte t, byte[] v)
    {
        switch (t)
        {
            case 0x26:
                return v.Length == 1 ? (object)v[0] : v.Length == 2 ? BitConverter.ToInt16(v, 0) : v.Length == 4 ? BitConverter.ToInt32(v, 0) : (object)BitConverter.ToInt64(v, 0);
            case 0x68: return v[0] != 0;
            case 0x6D: return v.Length == 4 ? (double)BitConverter.ToSingle(v, 0) : BitConverter.ToDouble(v, 0);
            case 0x6E:
                return v.Length == 4 ? BitConverter.ToInt32(v, 0) / 10000m
                    : ((long)BitConverter.ToInt32(v, 0) << 32 | BitConverter.ToUInt32(v, 4)) / 10000m;
            case 0x6F:
                if (v.Length == 4) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(v, 0)).AddMinutes(BitConverter.ToUInt16(v, 2));
                return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(v, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(v, 4) * 10 / 3.0));
            default: return new Guid(v);
        }
    }

    static DateTime Date(byte[] v, long timeTicks) => new DateTime(1, 1, 1).AddDays(v[0] | v[1] << 8 | v[2] << 16).AddTicks(timeTicks);
}
