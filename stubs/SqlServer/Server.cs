// SQL Server stand-in for AutoScaleWeb (tests and start only; the data lives in SQLite).
// Server.cs: the catalogs (one SQLite file per database, all attached to each session under their
// names) and the objects SQLite has no place for: procedures, views and synonyms, stored as their
// T-SQL text in each catalog's table _tsql_objects.
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

public class ObjDef
{
    public string Kind, Catalog, Name, Text;          // Text: procedure/view body, synonym target "cat.schema.name"
    public List<ProcParam> Params;
    public List<Stmt> ParsedBody; public Query ParsedView;
}

public class Col
{
    public string Name; public SqlType T; public string Decl; public bool Identity;
    public Col() { }
    public Col(string n, SqlType t) { Name = n; T = t; }
}

public class Server
{
    public readonly string DataDir;
    public readonly object Lock = new();
    public readonly Dictionary<string, string> Catalogs = new(StringComparer.OrdinalIgnoreCase); // name -> file
    public readonly List<string> CatalogOrder = new();
    public readonly Dictionary<string, ObjDef> Objects = new(StringComparer.OrdinalIgnoreCase);   // "cat|name"
    public int Version;
    public bool Verbose;
    readonly Dictionary<string, List<Col>> colCache = new(StringComparer.OrdinalIgnoreCase);
    int colCacheVersion = -1;

    public Server(string dataDir) { DataDir = Path.GetFullPath(dataDir); }

    public void Init()
    {
        Directory.CreateDirectory(DataDir);
        foreach (var f in Directory.GetFiles(DataDir, "*.db").OrderBy(x => x, StringComparer.Ordinal))
        {
            string name = Path.GetFileNameWithoutExtension(f);
            Catalogs[name] = f; CatalogOrder.Add(name);
        }
        // Only master is made on an empty folder; model and msdb, which every SQL Server instance
        // has, get no catalog here, and tempdb exists only as each session's temp schema.
        if (!Catalogs.ContainsKey("master")) CreateCatalogFile("master");
        foreach (var cat in CatalogOrder.ToList()) LoadObjects(cat);
    }

    void LoadObjects(string cat)
    {
        using var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Catalogs[cat], Pooling = false }.ToString());
        c.Open();
        using var cmd = c.CreateCommand();
        cmd.CommandText = "SELECT kind, name, def, params FROM _tsql_objects";
        using var r = cmd.ExecuteReader();
        while (r.Read())
        {
            var o = new ObjDef { Kind = r.GetString(0), Catalog = cat, Name = r.GetString(1), Text = r.GetString(2) };
            if (o.Kind == "PROCEDURE") o.Params = ParseParams(r.IsDBNull(3) ? "" : r.GetString(3));
            Objects[cat + "|" + o.Name] = o;
        }
    }

    // procedure parameters are kept as the T-SQL text of "CREATE PROCEDURE x <params> AS" for reparsing
    public static List<ProcParam> ParseParams(string text)
    {
        if (string.IsNullOrWhiteSpace(text)) return new List<ProcParam>();
        var stmts = new Parser("CREATE PROCEDURE __p " + text + " AS RETURN").ParseBatch();
        return ((CreateObjStmt)stmts[0]).Params;
    }

    public string CreateCatalogFile(string name)
    {
        lock (Lock)
        {
            if (Catalogs.ContainsKey(name)) return Catalogs[name];
            string path = Path.Combine(DataDir, name + ".db");
            using (var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString()))
            {
                c.Open();
                using var cmd = c.CreateCommand();
                cmd.CommandText = "PRAGMA journal_mode=WAL; CREATE TABLE IF NOT EXISTS _tsql_objects(kind TEXT, name TEXT COLLATE NOCASE PRIMARY KEY, def TEXT, params TEXT);";
                cmd.ExecuteNonQuery();
            }
            Catalogs[name] = path; CatalogOrder.Add(name);
            Version++;
            return path;
        }
    }

    public object DbId(string name)
    {
        lock (Lock)
        {
            // tempdb keeps SQL Server's id 2, but every other catalog gets its place in
            // CatalogOrder plus 5, so master, whose id is 1 in SQL Server, gets 5 or more here; a
            // name not found gives null.
            if (name.Equals("tempdb", StringComparison.OrdinalIgnoreCase)) return 2L;
            int i = CatalogOrder.FindIndex(x => x.Equals(name, StringComparison.OrdinalIgnoreCase));
            return i < 0 ? null : (object)(long)(i + 5);
        }
    }

    public string CatalogName(string name)
    {
        lock (Lock)
        {
            if (Catalogs.ContainsKey(name)) return CatalogOrder.First(x => x.Equals(name, StringComparison.OrdinalIgnoreCase));
            return null;
        }
    }

    public ObjDef GetObject(string cat, string name)
    {
        lock (Lock) { return Objects.TryGetValue(cat + "|" + name, out var o) ? o : null; }
    }

    public void PutObject(ObjDef o) { lock (Lock) { Objects[o.Catalog + "|" + o.Name] = o; Version++; } }
    public void RemoveObject(string cat, string name) { lock (Lock) { Objects.Remove(cat + "|" + name); Version++; } }
    public void Bump() { lock (Lock) { Version++; } }

    public List<Col> CachedCols(string key, Func<List<Col>> load)
    {
        lock (Lock)
        {
            if (colCacheVersion != Version) { colCache.Clear(); colCacheVersion = Version; }
            if (colCache.TryGetValue(key, out var l)) return l;
        }
        var cols = load();
        lock (Lock) { if (cols != null && cols.Count > 0) colCache[key] = cols; }
        return cols;
    }
}
