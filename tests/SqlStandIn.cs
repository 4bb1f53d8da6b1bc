using System;
using System.Diagnostics;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace AutoScaleWeb.Tests
{
    /// <summary>
    /// The SQL Server stand-in (stubs/SqlServer) started as the README starts it: a fresh data folder,
    /// a free port, database/ loaded on its first start. Shared by the database and the site tests.
    /// </summary>
    public class SqlStandIn : IDisposable
    {
        /// <summary>The checkout: the folder of AutoScaleWeb.sln above the test assembly.</summary>
        public static readonly string Root = FindRoot();
        public int Port { get; private set; }
        private readonly string data;
        private readonly Process process;

        public SqlStandIn(string data)
        {
            this.data = data;
            Port = FreePort();
            process = Process.Start(new ProcessStartInfo("dotnet", string.Format("\"{0}\" --port {1} --data \"{2}\" --scripts \"{3}\"",
                Path.Combine(Root, "stubs/SqlServer/bin/Debug/SqlServer.dll"), Port, data, Path.Combine(Root, "database")))
                { WorkingDirectory = Root, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            process.BeginOutputReadLine(); process.BeginErrorReadLine();   // its log is read, not kept, so that it never waits on a full pipe
            WaitForPort(Port, 120);
        }

        public string ConnectionString(string catalog)
        {
            return string.Format("Data Source=127.0.0.1,{0};Initial Catalog={1};User ID=sa;Password=AutoScale1", Port, catalog);
        }

        /// <summary>Runs T-SQL on a catalog, as the machines do when they write records.</summary>
        public int Execute(string catalog, string sql)
        {
            using (var conn = Open(catalog)) return new SqlCommand(sql, conn).ExecuteNonQuery();
        }

        public object Scalar(string catalog, string sql)
        {
            using (var conn = Open(catalog)) return new SqlCommand(sql, conn).ExecuteScalar();
        }

        /// <summary>
        /// The caller owns the returned open connection and must dispose it.
        /// </summary>
        public SqlConnection Open(string catalog)
        {
            var conn = new SqlConnection(ConnectionString(catalog));
            conn.Open();
            return conn;
        }

        public void Dispose()
        {
            // The process is stopped, waiting at most 5 s, before its data folder is deleted;
            // errors are swallowed so Dispose never throws.
            try { if (!process.HasExited) { process.Kill(); process.WaitForExit(5000); } } catch { }
            try { Directory.Delete(data, true); } catch { }
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static void WaitForPort(int port, int seconds)
        {
            if (!WaitFor(() => { try { using (var c = new TcpClient()) c.Connect("127.0.0.1", port); return true; } catch { return false; } }, seconds))
                throw new Exception("Nothing answers on port " + port);
        }

        /// <summary>Asks a condition every 100 ms until it holds or the seconds have passed; whether it held.</summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 5)
        {
            DateTime until = DateTime.Now.AddSeconds(seconds);
            // The condition is always asked at least once, even when seconds is 0; with 5 seconds
            // that is about 50 tries.
            while (!condition())
            {
                if (DateTime.Now > until) return false;
                Thread.Sleep(100);
            }
            return true;
        }

        private static string FindRoot()
        {
            string dir = Path.GetDirectoryName(typeof(SqlStandIn).Assembly.Location);
            while (dir != null && !File.Exists(Path.Combine(dir, "AutoScaleWeb.sln"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }
}
