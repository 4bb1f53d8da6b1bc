// SQL Server stand-in for AutoScaleWeb's tests and start.
//
// SQL Server can't be had on the project's machines, so the code's own DB class
// (001_dbHelper, System.Data.SqlClient on Mono) talks TDS 7.4 to this program instead. It keeps
// the data in SQLite (Microsoft.Data.Sqlite), one file per catalog in --data DIR, and translates
// the T-SQL that the DAL sends (and the DDL of database/*.sql) into SQLite with SQL Server's
// meaning. It does the real work for that T-SQL and nothing more; it is not a general SQL Server.
//
//   dotnet run --project stubs/SqlServer -- [--port 1433] [--data DIR] [--scripts DIR] [--verbose]
//
// --port     TCP port, bound to 127.0.0.1 (default 1433)
// --data     folder of the SQLite files (default: <temp>/AutoScaleWeb-sql-<port>)
// --scripts  T-SQL scripts run on first start, i.e. when --data holds no files yet, in file-name
//            order, each split into batches on GO lines (default: the repository's database/)
// --verbose  log every batch and the SQLite statements it became
//
// Prints "SQL stand-in listening on 127.0.0.1:<port>" once it accepts connections.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        int port = 1433; string data = null, scripts = null; bool verbose = false;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--port": port = int.Parse(args[++i]); break;
                case "--data": data = args[++i]; break;
                case "--scripts": scripts = args[++i]; break;
                case "--verbose": verbose = true; break;
                case "-h": case "--help":
                    Console.WriteLine("usage: SqlServer [--port N] [--data DIR] [--scripts DIR] [--verbose]"); return 0;
                default: Console.Error.WriteLine("unknown argument " + args[i]); return 2;
            }
        }
        data ??= Path.Combine(Path.GetTempPath(), "AutoScaleWeb-sql-" + port);
        scripts ??= FindRepoDatabaseDir();
        bool firstStart = !Directory.Exists(data) || Directory.GetFileSystemEntries(data).Length == 0;
        var server = new Server(data) { Verbose = verbose };
        server.Init();
        Console.Error.WriteLine($"[sql] data: {server.DataDir}");
        if (firstStart)
        {
            if (scripts != null && Directory.Exists(scripts)) RunScripts(server, scripts);
            else Console.Error.WriteLine("[sql] no scripts folder found; starting empty");
        }
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL stand-in listening on 127.0.0.1:{port}");
        Console.Out.Flush();
        int spid = 50;
        while (true)
        {
            var c = listener.AcceptTcpClient();
            int id = Interlocked.Increment(ref spid);
            var conn = new TdsConnection(c, server, id);
            new Thread(conn.Run) { IsBackground = true, Name = "tds-" + id }.Start();
        }
    }

    static string FindRepoDatabaseDir()
    {
        foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
        {
            for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "stubs")) && Directory.Exists(Path.Combine(d.FullName, "database")))
                    return Path.Combine(d.FullName, "database");
        }
        return null;
    }

    class NullSink : ISink
    {
        public void Result(List<OutCol> cols, List<object[]> rows) { }
        public void Done(ushort curCmd, long count, bool hasCount) { }
        public void DatabaseChanged(string o, string n) { }
    }

    static readonly Regex GoLine = new(@"^\s*GO\s*(\d+)?\s*(--.*)?$", RegexOptions.IgnoreCase);

    public static void RunScripts(Server server, string dir)
    {
        var files = Directory.GetFiles(dir, "*.sql").OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal).ToList();
        int batches = 0, errors = 0;
        foreach (var file in files)
        {
            string text = File.ReadAllText(file, Encoding.UTF8); // detects UTF-16/UTF-8 byte order marks
            using var session = new Session(server, "master", 1) { Sink = new NullSink() };
            var lines = text.Replace("\r\n", "\n").Split('\n');
            var sb = new StringBuilder(); int batchStart = 1;
            void RunBatch(int endLine)
            {
                string b = sb.ToString(); sb.Clear();
                if (string.IsNullOrWhiteSpace(b)) return;
                batches++;
                try { session.ExecuteBatch(b); }
                catch (Exception ex) when (ex is SqlError || ex is Microsoft.Data.Sqlite.SqliteException || ex is FormatException)
                {
                    errors++;
                    int line = ex is SqlError se && se.Line > 0 ? batchStart + se.Line - 1 : batchStart;
                    Console.Error.WriteLine($"[sql] {Path.GetFileName(file)}:{line}: error: {Session.CleanMessage(ex)}");
                    if (session.TranCount > 0) try { session.RollbackTran(); } catch { }
                }
            }
            for (int i = 0; i < lines.Length; i++)
            {
                if (GoLine.IsMatch(lines[i])) { RunBatch(i); batchStart = i + 2; continue; }
                sb.Append(lines[i]).Append('\n');
            }
            RunBatch(lines.Length);
        }
        Console.Error.WriteLine($"[sql] scripts: {files.Count} file(s), {batches} batch(es), {errors} error(s) from {dir}");
    }
}
