// Stand-in for SQL Server for this project's runs and tests. This file: one TDS connection: packets,
// PRELOGIN, LOGIN7, SQL batches, RPCs (sp_executesql, sp_prepexec, sp_execute), transactions, ATTENTION.
using System.Net.Sockets;
using System.Text;

namespace TdsServer;

sealed class Session
{
    const byte Batch = 0x01, Rpc = 0x03, Attention = 0x06, Tm = 0x0E, Login = 0x10, PreLogin = 0x12;
    readonly TcpClient client;
    readonly string dbPath;
    NetworkStream net;
    Engine eng;
    int packetSize = 4096;
    long transactionId;
    int lastHandle;
    readonly Dictionary<int, string[]> prepared = new Dictionary<int, string[]>();

    public Session(TcpClient client, string dbPath)
    {
        this.client = client;
        this.dbPath = dbPath;
    }

    public void Run()
    {
        try
        {
            using (client)
            {
                net = client.GetStream();
                while (true)
                {
                    byte type = 0;
                    bool reset = false;
                    byte[] payload = ReadMessage(ref type, ref reset);
                    if (payload == null) return;
                    if (reset && eng != null && eng.InTransaction) eng.Rollback();
                    Handle(type, payload);
                }
            }
        }
        catch (IOException) { }
        catch (SocketException) { }
        catch (Exception e) { Console.Error.WriteLine("session: " + e); }
        finally { eng?.Dispose(); }
    }

    // A message is one or more packets; the last has status bit 0x01. Bit 0x08 on the first asks for a reset.
    byte[] ReadMessage(ref byte type, ref bool reset)
    {
        var body = new MemoryStream();
        var header = new byte[8];
        for (bool first = true; ; first = false)
        {
            if (!ReadFull(header)) return null;
            if (first) { type = header[0]; reset = (header[1] & 0x08) != 0; }
            var data = new byte[(header[2] << 8 | header[3]) - 8];
            if (!ReadFull(data)) return null;
            body.Write(data, 0, data.Length);
            if ((header[1] & 0x01) != 0) return body.ToArray();
        }
    }

    bool ReadFull(byte[] buf)
    {
        for (int off = 0; off < buf.Length;)
        {
            int n = net.Read(buf, off, buf.Length - off);
            if (n <= 0) return false;
            off += n;
        }
        return true;
    }

    void Send(byte[] data)
    {
        var ms = new MemoryStream();
        int max = packetSize - 8, id = 1, off = 0;
        do
        {
            int n = Math.Min(max, data.Length - off);
            bool last = off + n >= data.Length;
            ms.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0x00, 0x34, (byte)id++, 0 }, 0, 8);
            ms.Write(data, off, n);
            off += n;
        } while (off < data.Length);
        net.Write(ms.GetBuffer(), 0, (int)ms.Length);
    }

    void Handle(byte type, byte[] payload)
    {
        var w = new TokenWriter();
        if (type == PreLogin) { Send(PreLoginReply()); return; }
        if (type == Attention) { w.Done(0xFD, 0x20, 0, 0); Send(w.Finish()); return; }
        try
        {
            var r = new TdsReader(payload);
            switch (type)
            {
                case Login: DoLogin(r, w); break;
                case Batch: r.SkipAllHeaders(); Engine().Execute(r.Chars((payload.Length - r.Pos) / 2), new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), w, false); break;
                case Rpc: r.SkipAllHeaders(); DoRpc(r, w); break;
                case Tm: r.SkipAllHeaders(); DoTransaction(r, w); break;
                default: throw new NotSupportedException("The stand-in does not handle TDS message type 0x" + type.ToString("X2") + ".");
            }
        }
        catch (Exception e) when (!(e is IOException))
        {
            w = new TokenWriter();
            w.Error(e is TdsError t ? t.Number : 50000, e.Message, 1);
            if (type == Rpc) { w.Done(0xFF, 0x02, 0, 0); w.ReturnStatus(0); }
            w.Done(type == Rpc ? (byte)0xFE : (byte)0xFD, 0x02, 0, 0);
        }
        Send(w.Finish());
    }

    Engine Engine() => eng ?? throw new InvalidOperationException("Login first.");

    static byte[] PreLoginReply()
    {
        // VERSION, ENCRYPTION (02 = not supported), INSTOPT, THREADID (empty), MARS, terminator; then the data.
        byte[] data = { 0x0F, 0x00, 0x07, 0xD0, 0x00, 0x00, 0x02, 0x00, 0x00 };
        int[] lengths = { 6, 1, 1, 0, 1 };
        var ms = new MemoryStream();
        int offset = 5 * 5 + 1;
        for (int i = 0; i < 5; i++)
        {
            ms.Write(new byte[] { (byte)i, (byte)(offset >> 8), (byte)offset, 0, (byte)lengths[i] }, 0, 5);
            offset += lengths[i];
        }
        ms.WriteByte(0xFF);
        ms.Write(data, 0, data.Length);
        return ms.ToArray();
    }

    void DoLogin(TdsReader r, TokenWriter w)
    {
        r.Pos = 8;
        int size = r.I32();
        if (size >= 512 && size <= 32767) packetSize = size;
        r.Pos = 68;
        int dbOffset = r.U16(), dbLength = r.U16();
        r.Pos = dbOffset;
        string database = dbLength > 0 ? r.Chars(dbLength) : "cms";
        eng?.Dispose();
        eng = new Engine(dbPath);
        w.EnvString(1, database, "master");
        w.EnvBytes(7, TokenWriter.Collation, new byte[0]);
        w.EnvString(2, "us_english", "");
        w.LoginAck();
        w.EnvString(4, packetSize.ToString(), "4096");
        w.Done(0xFD, 0, 0, 0);
    }

    // sp_executesql(stmt, params, values...), sp_prepexec(handle out, params, stmt, values...),
    // sp_prepare(handle out, params, stmt, options), sp_execute(handle, values...), sp_unprepare(handle).
    void DoRpc(TdsReader r, TokenWriter w)
    {
        int nameLength = r.U16();
        string proc = nameLength == 0xFFFF ? ProcName(r.U16()) : r.Chars(nameLength);
        r.U16();
        var ps = new List<Param>();
        while (!r.End && r.Peek != 0x80 && r.Peek != 0xFF && r.Peek != 0xFE) ps.Add(r.ReadParam());
        string name = proc.ToLowerInvariant();
        if (name.StartsWith("dbo.")) name = name.Substring(4);
        string stmt;
        int handle = 0, first;
        switch (name)
        {
            case "sp_executesql": stmt = ps.Count > 0 ? ps[0].Value as string : null; first = 2; break;
            case "sp_prepexec": case "sp_prepare":
                stmt = ps.Count > 2 ? ps[2].Value as string : null;
                handle = ++lastHandle;
                prepared[handle] = new[] { stmt };
                first = name == "sp_prepare" ? ps.Count : 3;
                break;
            case "sp_execute":
                handle = Convert.ToInt32(ps[0].Value);
                if (!prepared.TryGetValue(handle, out string[] p)) throw new TdsError(8179, "Could not find prepared statement with handle " + handle + ".");
                stmt = p[0];
                handle = 0;
                first = 1;
                break;
            case "sp_unprepare":
                prepared.Remove(Convert.ToInt32(ps[0].Value));
                w.ReturnStatus(0);
                w.Done(0xFE, 0, 0, 0);
                return;
            default: throw new TdsError(2812, "Could not find stored procedure '" + proc + "'.");
        }
        var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        for (int i = first; i < ps.Count; i++)
            if (ps[i].Name.Length > 0) values[ps[i].Name] = ps[i].Value;
        bool ok = name == "sp_prepare" || Engine().Execute(stmt ?? "", values, w, true);
        w.ReturnStatus(0);
        if (handle != 0) w.ReturnValueInt(0, ps[0].Name, handle);
        w.Done(0xFE, ok ? 0 : 0x02, 0, 0);
    }

    static string ProcName(int id) => id switch
    {
        10 => "sp_executesql", 11 => "sp_prepare", 12 => "sp_execute", 13 => "sp_prepexec", 15 => "sp_unprepare",
        _ => "procedure id " + id,
    };

    // TM_BEGIN_XACT 5, TM_COMMIT_XACT 7, TM_ROLLBACK_XACT 8; the reply carries the transaction descriptor.
    void DoTransaction(TdsReader r, TokenWriter w)
    {
        int request = r.U16();
        byte[] current = BitConverter.GetBytes(transactionId);
        switch (request)
        {
            case 5:
                Engine().Begin();
                w.EnvBytes(8, BitConverter.GetBytes(++transactionId), new byte[0]);
                break;
            case 7:
            case 8:
                r.BVarChar();
                bool beginAgain = !r.End && (r.U8() & 0x01) != 0;
                if (request == 7) Engine().Commit(); else Engine().Rollback();
                w.EnvBytes(request == 7 ? (byte)9 : (byte)10, new byte[0], current);
                if (beginAgain) { Engine().Begin(); w.EnvBytes(8, BitConverter.GetBytes(++transactionId), new byte[0]); }
                break;
            default: throw new NotSupportedException("The stand-in does not support transaction request " + request + ".");
        }
        w.Done(0xFD, 0, 0, 0);
    }
}
