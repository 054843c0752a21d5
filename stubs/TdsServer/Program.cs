// Stand-in for SQL Server for this project's runs and tests: a small TDS server on 127.0.0.1 that hands every
// statement to SQLite after rewriting the T-SQL the project sends. This file: command line, --init, listener.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace TdsServer;

static class Program
{
    static int Main(string[] args)
    {
        int port = 14330;
        string db = null, init = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--db") db = args[i + 1];
            else if (args[i] == "--init") init = args[i + 1];
        }
        if (db == null)
        {
            Console.Error.WriteLine("usage: TdsServer --port <port> --db <path.sqlite> [--init <schema.sql>]");
            return 2;
        }
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        db = Path.GetFullPath(db);
        bool fresh = !File.Exists(db);
        using (var eng = new Engine(db))
        {
            eng.Exec("PRAGMA journal_mode=WAL");
            if (fresh && init != null)
            {
                string error = RunScript(eng, File.ReadAllText(init));
                if (error != null)
                {
                    eng.Dispose();
                    foreach (var f in new[] { db, db + "-wal", db + "-shm" }) File.Delete(f);
                    Console.Error.WriteLine("init failed: " + error);
                    return 1;
                }
            }
        }
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("listening on 127.0.0.1:" + port);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => new Session(client, db).Run()) { IsBackground = true }.Start();
        }
    }

    // A T-SQL script: batches separated by lines holding GO, statements by ';' (or by statement starts).
    static string RunScript(Engine eng, string script)
    {
        foreach (string batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
        {
            var w = new TokenWriter();
            if (!eng.Execute(batch, new Dictionary<string, object>(), w, false)) return eng.LastError;
        }
        return null;
    }
}
