/*
 * Starts a complete copy of the site for the tests and stops it again in Dispose. SqlStandIn runs
 * on its own data folder, and a Modbus device stub gets a free port. A copy of the web root has
 * its web.config rewritten to those ports and is served by fastcgi-mono-server4 behind nginx.
 * Everything lives under one temporary work folder that holds the logs and is deleted at the end.
 * The constructor returns only once the login page answers, so tests can go straight to LogIn or
 * Open for pages and to Execute or Scalar for data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using AutoScaleWeb.Common;

namespace AutoScaleWeb.Tests.Site
{
    /// <summary>
    /// Starts what start.sh starts, on free ports: the SQL Server stand-in on a fresh data folder
    /// (database/ loaded), and a copy of the web root under fastcgi-mono-server4 behind nginx,
    /// its settings pointing at that stand-in.
    /// </summary>
    public class SiteFixture : IDisposable
    {
        /// <summary>
        /// Root is the repository folder that the device stub, the web root and the nginx template
        /// are read from.
        /// </summary>
        public string Root { get { return SqlStandIn.Root; } }
        public string BaseUrl { get; private set; }
        public int SqlPort { get { return sql.Port; } }
        public string WebRoot { get; private set; }
        private readonly string work;
        private readonly SqlStandIn sql;
        private Process device, fastcgi, nginx;

        public SiteFixture()
        {
            // A random suffix keeps the work folders of different runs apart.
            work = Path.Combine(Path.GetTempPath(), "autoscaleweb-tests-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(Path.Combine(work, "tmp"));
            sql = new SqlStandIn(Path.Combine(work, "sql"));

            int devicePort = SqlStandIn.FreePort();
            device = Start("mono", string.Format("\"{0}\" --port {1}", Path.Combine(Root, "stubs/ModbusDevice/bin/ModbusDevice.exe"), devicePort), Root, "device.log");
            // Waits up to 60 seconds for the stub to accept connections before the site that
            // points at it is started.
            SqlStandIn.WaitForPort(devicePort, 60);

            WebRoot = Path.Combine(work, "web");
            // The site runs from a copy, so rewriting web.config never touches the source tree.
            CopyWebRoot(Path.Combine(Root, "004_AutoScaleWeb/web"), WebRoot);
            string config = File.ReadAllText(Path.Combine(WebRoot, "web.config"));
            // Appends the SQL port to DBIP in the host,port form, and only when the setting is
            // exactly 127.0.0.1.
            config = config.Replace("key=\"DBIP\" value=\"127.0.0.1\"", "key=\"DBIP\" value=\"127.0.0.1," + SqlPort + "\"");
            // The connection string keeps {0} and {1} for the site to fill in and is stored
            // encrypted with Mtd.Encrypt.
            config = ReplaceSetting(config, "pcconnstring", Mtd.Encrypt("DECRYPT_KEY_PLACEHOLDER",
                "Data Source={0}," + SqlPort + ";Initial Catalog={1};User ID=sa;Password=AutoScale1"));
            config = ReplaceSetting(config, "MachinePort", devicePort.ToString());
            File.WriteAllText(Path.Combine(WebRoot, "web.config"), config);

            int fcgiPort = SqlStandIn.FreePort(), webPort = SqlStandIn.FreePort();
            var fcgiInfo = Info("fastcgi-mono-server4", string.Format("/applications=/:\"{0}\" /socket=tcp:127.0.0.1:{1}", WebRoot, fcgiPort), WebRoot);
            // MONO_IOMAP=all makes Mono resolve file paths regardless of case and slash direction.
            fcgiInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            fastcgi = Start(fcgiInfo, "fastcgi.log");
            string nginxConf = File.ReadAllText(Path.Combine(Root, "host/nginx.conf"))
                .Replace("@RUN@", work).Replace("@PORT@", webPort.ToString()).Replace("@FCGI@", fcgiPort.ToString());
            File.WriteAllText(Path.Combine(work, "nginx.conf"), nginxConf);
            nginx = Start("nginx", string.Format("-c \"{0}\" -p \"{1}\"", Path.Combine(work, "nginx.conf"), work), work, "nginx.log");
            BaseUrl = "http://127.0.0.1:" + webPort;
            // Waits first for nginx's port and then up to 240 seconds for the login page to load
            // without error.
            SqlStandIn.WaitForPort(webPort, 30);
            WaitForSite(240);
        }

        /// <summary>Logs in on the desktop login page, or the mobile one.</summary>
        public Browser LogIn(string user = "admin", string password = "123456", bool mobile = false)
        {
            var browser = new Browser(BaseUrl);
            browser.Get(mobile ? "/m/Login.aspx" : "/Login.aspx");
            // On the login page the fields carry plain, unprefixed names, and Browser follows the
            // redirect that a successful login returns.
            browser.Post(new Dictionary<string, string> { { "txtUserID", user }, { "txtPwd", password } }, "btnLogin");
            return browser;
        }

        /// <summary>Logs in as admin (desktop or mobile), chooses a machine on the index page and opens a page.</summary>
        public Browser Open(string machine, string page, bool mobile = false)
        {
            Browser browser = LogIn(mobile: mobile);
            // ChooseMachine looks for ddlMachine on the page reached after login, so the login
            // must land on the index page.
            browser.ChooseMachine(machine);
            browser.Get(page);
            return browser;
        }

        /// <summary>Runs T-SQL on a catalog of the stand-in, as the machines do when they write records.</summary>
        public int Execute(string catalog, string text)
        {
            return sql.Execute(catalog, text);
        }

        public object Scalar(string catalog, string text)
        {
            return sql.Scalar(catalog, text);
        }

        public string ConnectionString(string catalog)
        {
            return sql.ConnectionString(catalog);
        }

        public void Dispose()
        {
            // nginx -s stop ends nginx's master and its worker; a kill would end only the master
            try { Process.Start(Info("nginx", string.Format("-s stop -c \"{0}\" -p \"{1}\"", Path.Combine(work, "nginx.conf"), work), work)).WaitForExit(5000); nginx.WaitForExit(5000); } catch { }
            foreach (var p in new[] { nginx, fastcgi, device })
            {
                // Anything still running is killed, including nginx if the stop above failed;
                // every error is ignored so the cleanup goes on.
                try { if (p != null && !p.HasExited) { p.Kill(); p.WaitForExit(5000); } } catch { }
            }
            sql.Dispose();
            try { Directory.Delete(work, true); } catch { }
        }

        private static string ReplaceSetting(string config, string key, string value)
        {
            int i = config.IndexOf("key=\"" + key + "\"");
            // The value sought is the first one after the first occurrence of the key; a missing
            // key leaves i at -1, and IndexOf then throws. With port 40123, key="MachinePort"
            // value="x" becomes value="40123".
            int v = config.IndexOf("value=\"", i) + 7;
            int e = config.IndexOf('"', v);
            return config.Substring(0, v) + value + config.Substring(e);
        }

        private static void CopyWebRoot(string from, string to)
        {
            foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
            {
                if (dir.Contains("node_modules")) continue;
                // Paths are mapped by replacing the source root with the target root; anything
                // under node_modules is skipped.
                Directory.CreateDirectory(dir.Replace(from, to));
            }
            // The target root is created even when the source has no subfolders.
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                if (file.Contains("node_modules")) continue;
                File.Copy(file, file.Replace(from, to), true);
            }
        }

        private void WaitForSite(int seconds)
        {
            Exception last = null;
            // Each try uses a new Browser; the last failure and the FastCGI log end up in the
            // message if the site never answers.
            if (!SqlStandIn.WaitFor(() => { try { new Browser(BaseUrl).Get("/Login.aspx"); return true; } catch (Exception ex) { last = ex; return false; } }, seconds))
                throw new Exception("The site did not start: " + last + "\n" + Log("fastcgi.log"));
        }

        public string Log(string name)
        {
            try { return File.ReadAllText(Path.Combine(work, name)); } catch { return ""; }
        }

        private ProcessStartInfo Info(string file, string args, string dir)
        {
            // Shell execution is turned off, which output redirection and the environment variable
            // set above both need.
            return new ProcessStartInfo(file, args) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
        }

        private Process Start(string file, string args, string dir, string log)
        {
            return Start(Info(file, args, dir), log);
        }

        private Process Start(ProcessStartInfo info, string log)
        {
            var p = new Process { StartInfo = info };
            // Output and error lines arrive on separate threads, so the writer is synchronized;
            // AutoFlush keeps the log readable while the process runs.
            var writer = TextWriter.Synchronized(new StreamWriter(Path.Combine(work, log)) { AutoFlush = true });
            p.OutputDataReceived += (s, e) => { if (e.Data != null) writer.WriteLine(e.Data); };
            p.ErrorDataReceived += (s, e) => { if (e.Data != null) writer.WriteLine(e.Data); };
            p.Start();
            // Asynchronous reading can begin only after Start.
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            return p;
        }
    }
}
