using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Web.Hosting;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A copy of the site root served by start.sh (the SQL Server stand-in on a new database made from
    /// the schema, fastcgi-mono-server4, nginx) on free ports, and an ASP.NET application domain on the
    /// same root, in which tests run the program's classes as the site runs them (see Run).
    /// </summary>
    public class Site : IDisposable
    {
        public static readonly string Repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        public static Site Current;
        public readonly string Root;
        public readonly int HttpPort;
        public readonly int TdsPort;
        private readonly Process start;
        private readonly Host host;

        public Site()
        {
            Root = Path.Combine(Path.GetTempPath(), "welvoza-" + Guid.NewGuid().ToString("N")) + "/";
            CopyDir(Path.Combine(Repo, "site"), Root);
            foreach (string f in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                File.Copy(f, Root + "bin/" + Path.GetFileName(f), true);
            }
            HttpPort = FreePort();
            TdsPort = FreePort();
            string wc = Root + "web.config";
            File.WriteAllText(wc, File.ReadAllText(wc).Replace("127.0.0.1,14330", "127.0.0.1," + TdsPort));
            ProcessStartInfo psi = new ProcessStartInfo("bash", "\"" + Repo + "/start.sh\"");
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.EnvironmentVariables["NO_BUILD"] = "1";
            psi.EnvironmentVariables["SITE_ROOT"] = Root;
            psi.EnvironmentVariables["RUN_DIR"] = Root + "../" + Path.GetFileName(Root.TrimEnd('/')) + "-run";
            psi.EnvironmentVariables["HTTP_PORT"] = HttpPort.ToString();
            psi.EnvironmentVariables["TDS_PORT"] = TdsPort.ToString();
            psi.EnvironmentVariables["FCGI_PORT"] = FreePort().ToString();
            start = Process.Start(psi);
            WaitPort(TdsPort);
            WaitPort(HttpPort);
            host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", Root);
            Current = this;
        }

        /// <summary>
        /// Runs a public static method of the test assembly inside the site's application domain.
        /// </summary>
        public static void Run(Type type, string method)
        {
            string err = Current.host.Run(type.FullName, method);
            if (err != null)
            {
                throw new Exception(err);
            }
        }

        public string Url(string path)
        {
            return "http://127.0.0.1:" + HttpPort + "/" + path;
        }

        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static void WaitPort(int port)
        {
            for (int i = 0; i < 600; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new Exception("nothing listens on " + port);
        }

        public static void CopyDir(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from))
            {
                if (!f.Contains(".sqlite"))
                {
                    File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
                }
            }
            foreach (string d in Directory.GetDirectories(from))
            {
                CopyDir(d, Path.Combine(to, Path.GetFileName(d)));
            }
        }

        public void Dispose()
        {
            Process.Start("kill", "-TERM " + start.Id).WaitForExit();
            start.WaitForExit(10000);
            try { Directory.Delete(Root, true); } catch { }
            try { Directory.Delete(Root.TrimEnd('/') + "-run", true); } catch { }
        }
    }

    /// <summary>
    /// Lives in the site's application domain; returns a failure's text, or null.
    /// </summary>
    public class Host : MarshalByRefObject
    {
        public string Run(string type, string method)
        {
            try
            {
                Type.GetType(type).GetMethod(method).Invoke(null, null);
                return null;
            }
            catch (TargetInvocationException e)
            {
                return e.InnerException.ToString();
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site>
    {
    }
}
