// SQL Server stand-in for AutoScaleWeb (tests and start only; the data lives in SQLite).
// Session.cs: one client connection: its SQLite connection (every catalog attached under its
// name, #temp tables in SQLite's temp schema), current catalog, variables, transaction, and the
// execution of T-SQL batches statement by statement.
using System.Globalization;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

public class OutCol { public string Name; public SqlType T; }

public interface ISink
{
    void Result(List<OutCol> cols, List<object[]> rows);
    void Done(ushort curCmd, long count, bool hasCount);
    void DatabaseChanged(string oldDb, string newDb);
}

public class Var { public SqlType T; public object Value; }

enum Flow { Normal, Return, Break, Continue }

public partial class Session : IDisposable
{
    public readonly Server Server;
    public SqliteConnection Conn;
    public string Catalog, LoginCatalog;
    public ISink Sink;
    public int TranCount;
    public bool NoCount;
    public long RowCount;
    public int LastErrorNumber; public string LastErrorMessage;
    public int Spid;
    public object ReturnValue;
    int attachedVersion = -1;
    readonly HashSet<string> attached = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Variables declared by a batch stay in the outer scope for later batches on the same session
    /// until Reset, unlike SQL Server, where a variable ends with its batch.
    /// </summary>
    readonly List<Dictionary<string, Var>> varScopes = new() { new(StringComparer.OrdinalIgnoreCase) };
    public string CurrentSql; // last SQLite text, for error reports

    public const ushort CMD_SELECT = 0xC1, CMD_INSERT = 0xC3, CMD_DELETE = 0xC4, CMD_UPDATE = 0xC5;

    public Session(Server server, string catalog, int spid)
    {
        Server = server; Spid = spid;
        Conn = new SqliteConnection("Data Source=:memory:;Pooling=False;Default Timeout=60");
        Conn.Open();
        Fn.Register(Conn, this);
        Conn.CreateFunction("tsql_reverse", (object v) => Fn.IsNull(v) ? null : (object)new string(Convert.ToString(v, CultureInfo.InvariantCulture).Reverse().ToArray()), true);
        Exec("PRAGMA busy_timeout=60000; PRAGMA case_sensitive_like=OFF; PRAGMA recursive_triggers=OFF;");
        EnsureAttached();
        var real = Server.CatalogName(catalog ?? "master");
        if (real == null) throw new SqlError($"Cannot open database \"{catalog}\" requested by the login. The login failed.", 4060);
        Catalog = LoginCatalog = real;
    }

    public void Dispose() { try { Conn?.Dispose(); } catch { } }

    void Exec(string sql)
    {
        using var cmd = Conn.CreateCommand(); cmd.CommandText = sql; cmd.ExecuteNonQuery();
    }

    public void EnsureAttached()
    {
        if (attachedVersion == Server.Version) return;
        List<(string, string)> cats;
        lock (Server.Lock) { cats = Server.CatalogOrder.Select(c => (c, Server.Catalogs[c])).ToList(); attachedVersion = Server.Version; }
        foreach (var (name, file) in cats)
        {
            if (attached.Contains(name)) continue;
            if (TranCount > 0) throw new SqlError($"Database '{name}' was created inside a transaction; it is available after COMMIT.");
            Exec($"ATTACH DATABASE {SqlStr(file)} AS {Q(name)}");
            attached.Add(name);
        }
    }

    // called when the client resets a pooled connection
    public void Reset()
    {
        if (TranCount > 0) { try { Exec("ROLLBACK"); } catch { } TranCount = 0; }
        var temps = new List<string>();
        using (var cmd = Conn.CreateCommand())
        {
            cmd.CommandText = "SELECT name FROM temp.sqlite_master WHERE type='table'";
            using var r = cmd.ExecuteReader(); while (r.Read()) temps.Add(r.GetString(0));
        }
        foreach (var t in temps) Exec("DROP TABLE temp." + Q(t));
        Catalog = LoginCatalog; NoCount = false;
        varScopes.Clear(); varScopes.Add(new(StringComparer.OrdinalIgnoreCase));
    }

    // ------------------------------------------------------------------ transactions
    public void BeginTran() { if (TranCount == 0) Exec("BEGIN IMMEDIATE"); TranCount++; }
    public void CommitTran()
    {
        if (TranCount == 0) throw new SqlError("The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.", 3902);
        TranCount--; if (TranCount == 0) Exec("COMMIT");
    }
    public void RollbackTran()
    {
        if (TranCount == 0) throw new SqlError("The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.", 3903);
        TranCount = 0; Exec("ROLLBACK");
    }

    // ------------------------------------------------------------------ variables
    Var FindVar(string name)
    {
        var scope = varScopes[^1];
        return scope.TryGetValue(name, out var v) ? v : null;
    }

    public static object CoerceValue(object v, SqlType t)
    {
        if (Fn.IsNull(v)) return null;
        switch (t.Kind)
        {
            case TypeKind.DateTime: return Fn.Dt(v);
            case TypeKind.Bit: return Fn.Bit(v);
            // Int and BigInt both become an unchecked long, so 3000000000 set into an int variable
            // is kept whole here, while SQL Server raises an arithmetic overflow error.
            case TypeKind.Int: case TypeKind.BigInt: return v is double d ? (long)Math.Truncate(d) : Fn.ToLong(v);
            case TypeKind.Float: return Fn.ToDouble(v);
            case TypeKind.Decimal: return Math.Round(Fn.ToDouble(v, "numeric").Value, t.S, MidpointRounding.AwayFromZero);
            case TypeKind.String:
                {
                    string s = v is double || v is long ? Fn.NumToString(v) : Convert.ToString(v, CultureInfo.InvariantCulture);
                    if (t.Len > 0 && s.Length > t.Len) s = s.Substring(0, t.Len);
                    return s;
                }
        }
        return v;
    }

    void SetVar(string name, object value)
    {
        var v = FindVar(name) ?? throw new SqlError($"Must declare the scalar variable \"{name}\".", 137);
        v.Value = CoerceValue(value, v.T);
    }

    // ------------------------------------------------------------------ running SQLite
    SqliteCommand Cmd(string sql)
    {
        var cmd = Conn.CreateCommand();
        cmd.CommandText = sql; CurrentSql = sql;
        cmd.CommandTimeout = 60;
        foreach (var name in UsedVars)
        {
            var v = FindVar(name);
            cmd.Parameters.AddWithValue(name.Replace("@", "@_v_").Replace("#", "_h_").Replace("$", "_d_"), v?.Value ?? DBNull.Value);
        }
        if (Server.Verbose) Console.Error.WriteLine("  sqlite> " + sql);
        return cmd;
    }

    int NonQuery(string sql) { using var c = Cmd(sql); return c.ExecuteNonQuery(); }

    (List<string> names, List<string> decls, List<object[]> rows) Rows(string sql)
    {
        using var c = Cmd(sql);
        using var r = c.ExecuteReader();
        var names = new List<string>(); var decls = new List<string>();
        for (int i = 0; i < r.FieldCount; i++)
        {
            names.Add(r.GetName(i));
            string d = ""; try { d = r.GetDataTypeName(i); } catch { }
            decls.Add(d);
        }
        var rows = new List<object[]>();
        while (r.Read())
        {
            var row = new object[r.FieldCount];
            for (int i = 0; i < row.Length; i++) row[i] = r.IsDBNull(i) ? null : r.GetValue(i);
            rows.Add(row);
        }
        return (names, decls, rows);
    }

    object Scalar(Expr e)
    {
        UsedVars.Clear();
        var x = Emit(e, new Scope(null));
        var (_, _, rows) = Rows("SELECT " + x.Sql);
        return rows.Count > 0 ? rows[0][0] : null;
    }

    (object, SqlType) ScalarTyped(Expr e)
    {
        UsedVars.Clear();
        var x = Emit(e, new Scope(null));
        var (_, _, rows) = Rows("SELECT " + x.Sql);
        return (rows.Count > 0 ? rows[0][0] : null, x.T);
    }

    bool Condition(Expr e)
    {
        UsedVars.Clear();
        var x = Emit(e, new Scope(null));
        var (_, _, rows) = Rows("SELECT CASE WHEN " + x.Sql + " THEN 1 ELSE 0 END");
        return rows.Count > 0 && Convert.ToInt64(rows[0][0]) == 1;
    }

    // ------------------------------------------------------------------ batches
    public void ExecuteBatch(string text)
    {
        var stmts = new Parser(text).ParseBatch();
        ExecList(stmts);
    }

    Flow ExecList(List<Stmt> stmts)
    {
        foreach (var s in stmts)
        {
            var f = ExecStmt(s);
            if (f != Flow.Normal) return f;
        }
        return Flow.Normal;
    }

    Flow ExecStmt(Stmt s)
    {
        EnsureAttached();
        UsedVars.Clear();
        try
        {
            return ExecStmtInner(s);
        }
        catch (SqlError e) { if (e.Line == 0) e.Line = s.Line; throw; }
        catch (SqliteException e) { throw new SqlError(CleanMessage(e), e.SqliteErrorCode == 19 ? 2627 : 50000) { Line = s.Line }; }
    }

    Flow ExecStmtInner(Stmt s)
    {
        switch (s)
        {
            case SelectStmt ss: ExecSelect(ss.Q); return Flow.Normal;
            case InsertStmt ins: ExecInsert(ins); return Flow.Normal;
            case UpdateStmt up: ExecUpdate(up); return Flow.Normal;
            case DeleteStmt del: ExecDelete(del); return Flow.Normal;
            case DeclareStmt d:
                foreach (var (name, ts, init) in d.Vars)
                {
                    // A second DECLARE of the same name silently replaces the variable here, where
                    // SQL Server rejects the batch with error 134.
                    varScopes[^1][name] = new Var { T = SqlType.FromSpec(ts) };
                    if (init != null) SetVar(name, Scalar(init));
                }
                return Flow.Normal;
            case SetVarStmt sv:
                {
                    Expr e = sv.E;
                    if (sv.Op != "=") e = new Bin { Op = sv.Op.Substring(0, 1), L = new VarRef { Name = sv.Var }, R = new Paren { E = sv.E } };
                    SetVar(sv.Var, Scalar(e));
                    return Flow.Normal;
                }
            // Only NOCOUNT is honoured; any other SET option parses and is dropped, unlike SQL
            // Server, which applies options such as XACT_ABORT.
            case SetOptionStmt so: if (so.Option == "NOCOUNT") NoCount = so.On; return Flow.Normal;
            case IfStmt iff:
                if (Condition(iff.Cond)) return ExecStmt(iff.Then);
                return iff.Else != null ? ExecStmt(iff.Else) : Flow.Normal;
            case WhileStmt w:
                for (int guard = 0; Condition(w.Cond); guard++)
                {
                    if (guard > 1_000_000) throw new SqlError("WHILE loop ran more than 1000000 times (SQL stand-in limit).");
                    var f = ExecStmt(w.Body);
                    if (f == Flow.Break) break;
                    if (f == Flow.Return) return f;
                }
                return Flow.Normal;
            case BreakStmt b: return b.Continue ? Flow.Continue : Flow.Break;
            case BlockStmt blk: return ExecList(blk.Body);
            case TryStmt tr:
                try { return ExecList(tr.Try); }
                catch (Exception ex) when (ex is SqlError || ex is SqliteException)
                {
                    LastErrorMessage = CleanMessage(ex); LastErrorNumber = ex is SqlError se ? se.Number : 50000;
                    return ExecList(tr.Catch);
                }
            case ExecStmt ex: ExecProc(ex); return Flow.Normal;
            case UseStmt u:
                {
                    var real = Server.CatalogName(u.Db) ?? throw new SqlError($"Database '{u.Db}' does not exist. Make sure that the name is entered correctly.", 911);
                    var old = Catalog; Catalog = real;
                    Sink?.DatabaseChanged(old, real);
                    return Flow.Normal;
                }
            case TranStmt t:
                if (t.Kind == "BEGIN") BeginTran(); else if (t.Kind == "COMMIT") CommitTran(); else RollbackTran();
                return Flow.Normal;
            case ReturnStmt r:
                ReturnValue = r.E != null ? Scalar(r.E) : 0L;
                return Flow.Return;
            case RaiseStmt rs:
                {
                    if (rs.Msg == null) throw new SqlError(LastErrorMessage ?? "error", LastErrorNumber);
                    object m = Scalar(rs.Msg);
                    string msg = Convert.ToString(m, CultureInfo.InvariantCulture);
                    var args = rs.Args.Select(x => Convert.ToString(Scalar(x), CultureInfo.InvariantCulture)).ToList();
                    int ai = 0;
                    // Each format spec is replaced by the next argument's invariant text with its
                    // flags and width dropped, so RAISERROR('%5d', 16, 1, 7) gives "7" where SQL
                    // Server pads it to "    7".
                    msg = System.Text.RegularExpressions.Regex.Replace(msg, "%[-+ 0#]*[0-9]*[dsiuxX]", _ => ai < args.Count ? args[ai++] : "");
                    long sev = rs.Severity != null ? Convert.ToInt64(Scalar(rs.Severity)) : 16;
                    // Below severity 11 and without a number, nothing reaches the client, though
                    // SQL Server sends such a RAISERROR as an informational message.
                    if (rs.Number != null || sev >= 11) throw new SqlError(msg, rs.Number != null ? Convert.ToInt32(Scalar(rs.Number)) : 50000);
                    return Flow.Normal;
                }
            // PRINT sends nothing, unlike SQL Server, where the text reaches the client as an
            // informational message.
            case PrintStmt: return Flow.Normal;
            case NoopStmt n:
                if (n.What != "GO") Console.Error.WriteLine($"[sql] ignored: {n.What}");
                return Flow.Normal;
            case TruncateStmt tr2:
                {
                    // TRUNCATE runs as a plain DELETE, so an AUTOINCREMENT identity keeps counting
                    // from its old high value, while SQL Server's TRUNCATE TABLE resets the
                    // identity to its seed.
                    var r = ResolveTable(tr2.Table, null);
                    NonQuery("DELETE FROM " + r.Sql);
                    return Flow.Normal;
                }
            case DropStmt d: ExecDrop(d); return Flow.Normal;
            case CreateDbStmt cd:
                {
                    if (Server.CatalogName(cd.Name) != null) throw new SqlError($"Database '{cd.Name}' already exists. Choose a different database name.", 1801);
                    if (TranCount > 0) throw new SqlError("CREATE DATABASE statement not allowed within multi-statement transaction.", 226);
                    Server.CreateCatalogFile(cd.Name);
                    EnsureAttached();
                    return Flow.Normal;
                }
            case CreateTableStmt ct: ExecCreateTable(ct); return Flow.Normal;
            case AlterAddColumnStmt ac:
                {
                    var r = ResolveTable(ac.Table, null);
                    foreach (var c in ac.Cols) NonQuery("ALTER TABLE " + r.Sql + " ADD COLUMN " + ColumnSql(c, false));
                    Server.Bump();
                    return Flow.Normal;
                }
            case CreateIndexStmt ci:
                {
                    var r = ResolveTable(ci.Table, null);
                    string schema = r.IsTemp ? "temp" : Q(r.Catalog);
                    NonQuery($"CREATE {(ci.Unique ? "UNIQUE " : "")}INDEX IF NOT EXISTS {schema}.{Q(r.Name + "_" + ci.Name)} ON {Q(r.Name)} ({string.Join(", ", ci.Cols.Select(Q))})");
                    return Flow.Normal;
                }
            case CreateObjStmt co: ExecCreateObject(co); return Flow.Normal;
        }
        throw new SqlError("Statement not supported by the SQL stand-in: " + s.GetType().Name);
    }

    public static string CleanMessage(Exception ex)
    {
        string m = ex.Message;
        if (ex is SqliteException)
        {
            var mm = System.Text.RegularExpressions.Regex.Match(m, @"^SQLite Error \d+: '(.*)'\.?$", System.Text.RegularExpressions.RegexOptions.Singleline);
            if (mm.Success) m = mm.Groups[1].Value;
        }
        return m;
    }

    // ------------------------------------------------------------------ SELECT
    void ExecSelect(Query q)
    {
        if (q.Body is QuerySpec spec && spec.Into != null) { ExecSelectInto(q, spec); return; }
        var e = EmitQuery(q, null);
        var (names, decls, rows) = Rows(e.Sql);
        RowCount = rows.Count;
        if (e.AssignVars != null)
        {
            foreach (var row in rows)
                for (int i = 0; i < e.AssignVars.Count && i < row.Length; i++)
                    if (e.AssignVars[i] != null) SetVar(e.AssignVars[i], row[i]);
            return;
        }
        var cols = new List<OutCol>();
        for (int i = 0; i < names.Count; i++)
        {
            var c = i < e.Cols.Count && e.Cols.Count == names.Count ? e.Cols[i] : new Col(names[i], SqlType.FromDecl(decls[i]));
            var t = c.T;
            if (t.Kind == TypeKind.Unknown) t = InferFromValues(rows, i);
            cols.Add(new OutCol { Name = c.Name, T = t });
        }
        Sink?.Result(cols, rows);
        Sink?.Done(CMD_SELECT, rows.Count, !NoCount);
    }

    /// <summary>
    /// The type comes from the values alone: any string gives String, else any double Float, else
    /// Int or BigInt by range; an empty or all-null column is reported as Int.
    /// </summary>
    static SqlType InferFromValues(List<object[]> rows, int i)
    {
        bool anyText = false, anyReal = false, anyInt = false, big = false;
        foreach (var r in rows)
        {
            switch (r[i])
            {
                case null: break;
                case long l: anyInt = true; if (l > int.MaxValue || l < int.MinValue) big = true; break;
                case double: anyReal = true; break;
                default: anyText = true; break;
            }
        }
        if (anyText) return SqlType.String;
        if (anyReal) return SqlType.Float;
        if (anyInt) return big ? SqlType.BigInt : SqlType.Int;
        return SqlType.Int;
    }

    static string DeclOf(SqlType t) => t.Kind switch
    {
        TypeKind.Int => "int", TypeKind.BigInt => "bigint", TypeKind.Bit => "bit",
        TypeKind.Decimal => $"decimal_real({t.P},{t.S})", TypeKind.Float => "float", TypeKind.DateTime => "datetime",
        TypeKind.String => (t.Len > 0 ? $"nvarchar({t.Len})" : "nvarchar(max)") + " COLLATE NOCASE", TypeKind.Binary => "blob", _ => ""
    };

    void ExecSelectInto(Query q, QuerySpec spec)
    {
        var into = spec.Into; spec.Into = null;
        try
        {
            var e = EmitQuery(q, null);
            string name = into[^1];
            bool temp = into.Count == 1 && name.StartsWith("#");
            string target;
            if (temp) target = "temp." + Q(name);
            else
            {
                string cat = CatalogOf(into.Count >= 3 && into[^3] != "" ? into[^3] : Catalog);
                target = Q(cat) + "." + Q(name);
            }
            var names = new List<string>();
            foreach (var c in e.Cols)
            {
                // A blank name becomes ColumnN and a repeated name gets underscores, so SELECT 1,
                // 1 AS a, 2 AS a INTO t gives columns Column1, a and a_; SQL Server instead
                // rejects a missing or duplicate column name in SELECT INTO.
                string n = string.IsNullOrEmpty(c.Name) ? "Column" + (names.Count + 1) : c.Name;
                while (names.Contains(n, StringComparer.OrdinalIgnoreCase)) n += "_";
                names.Add(n);
            }
            string vars = string.Join(",", UsedVars);
            NonQuery($"CREATE {(temp ? "TEMP " : "")}TABLE {target} ({string.Join(", ", e.Cols.Select((c, i) => Q(names[i]) + " " + DeclOf(c.T)))})");
            int n2 = NonQuery($"INSERT INTO {target} {e.Sql}");
            if (!temp) Server.Bump();
            RowCount = n2;
            Sink?.Done(CMD_SELECT, n2, !NoCount);
        }
        finally { spec.Into = into; }
    }

    // ------------------------------------------------------------------ INSERT / UPDATE / DELETE
    string CtePrefix(List<Cte> ctes, Scope scope)
    {
        if (ctes == null || ctes.Count == 0) return "";
        var q = new Query { Ctes = ctes, Body = new QuerySpec { Items = { new SelectItem { E = new Lit { Value = "1", IsNumber = true } } } } };
        var e = EmitQuery(q, null);
        foreach (var c in ctes) scope.Ctes[c.Name] = e.Cols; // names only matter for resolution
        int idx = e.Sql.LastIndexOf(" SELECT 1", StringComparison.Ordinal);
        return e.Sql.Substring(0, idx + 1);
    }

    void ExecInsert(InsertStmt s)
    {
        var scope = new Scope(null);
        string prefix = "";
        if (s.Ctes != null)
        {
            // CTE column types: emit each CTE to register its columns
            var probe = new Query { Ctes = s.Ctes, Body = new QuerySpec { Items = { new SelectItem { E = new Lit { Value = "1", IsNumber = true } } } } };
            var pe = EmitQuery(probe, null);
            prefix = pe.Sql.Substring(0, pe.Sql.LastIndexOf(" SELECT 1", StringComparison.Ordinal) + 1);
        }
        var r = ResolveTable(s.Target, scope);
        if (r.Cols == null || r.IsCte || r.View != null) throw new SqlError($"Cannot insert into '{string.Join(".", s.Target)}' (SQL stand-in: tables only).");
        List<Col> cols;
        if (s.Cols != null)
        {
            cols = new List<Col>();
            foreach (var cn in s.Cols)
                cols.Add(r.Cols.FirstOrDefault(c => c.Name.Equals(cn, StringComparison.OrdinalIgnoreCase)) ?? throw new SqlError($"Invalid column name '{cn}'.", 207));
        }
        else cols = r.Cols.Where(c => !c.Identity).ToList();
        string colList = "(" + string.Join(", ", cols.Select(c => Q(c.Name))) + ")";
        string sql;
        if (s.DefaultValues) sql = $"INSERT INTO {r.Sql} DEFAULT VALUES";
        else if (s.Values != null)
        {
            var rows = new List<string>();
            foreach (var row in s.Values)
            {
                if (row.Count != cols.Count) throw new SqlError("There are more columns in the INSERT statement than values specified in the VALUES clause. The number of values in the VALUES clause must match the number of columns specified in the INSERT statement.", 109);
                if (row.Any(x => x == null)) throw new SqlError("DEFAULT in VALUES is not supported by the SQL stand-in; leave the column out.");
                rows.Add("(" + string.Join(", ", row.Select((x, i) => { var e = Emit(x, scope); return Coerce(e.IsStrLit && cols[i].T.IsNumeric && cols[i].T.Kind != TypeKind.Bit ? NumFromString(e) : e.Sql, e.T, cols[i].T); })) + ")");
            }
            sql = $"INSERT INTO {r.Sql} {colList} VALUES {string.Join(", ", rows)}";
        }
        else if (s.Q != null)
        {
            var e = EmitQuery(s.Q, scope, cols.Select(c => c.T).ToList());
            if (e.Cols.Count != cols.Count) throw new SqlError("The select list for the INSERT statement contains " + (e.Cols.Count < cols.Count ? "fewer" : "more") + " items than the insert list. The number of SELECT values must match the number of INSERT columns.", 120);
            sql = $"INSERT INTO {r.Sql} {colList} {e.Sql}";
        }
        else
        {
            // INSERT ... EXEC: run the procedure, take its first result set
            var capture = new CaptureSink(); var saved = Sink; Sink = capture;
            try { ExecProc(s.Exec); } finally { Sink = saved; }
            int total = 0;
            if (capture.Rows != null)
                foreach (var row in capture.Rows)
                {
                    UsedVars.Clear();
                    using var c = Conn.CreateCommand();
                    c.CommandText = $"INSERT INTO {r.Sql} {colList} VALUES ({string.Join(", ", cols.Select((_, i) => "@p" + i))})";
                    // A result row with fewer values than the insert list fills NULLs and extra
                    // values are dropped, where SQL Server fails an INSERT ... EXEC whose column
                    // count does not match.
                    for (int i = 0; i < cols.Count; i++) c.Parameters.AddWithValue("@p" + i, CoerceValue(i < row.Length ? row[i] : null, cols[i].T) ?? DBNull.Value);
                    total += c.ExecuteNonQuery();
                }
            RowCount = total; Sink?.Done(CMD_INSERT, total, !NoCount);
            return;
        }
        int n;
        try { n = NonQuery(prefix + sql); }
        catch (SqliteException ex) when (ex.SqliteErrorCode == 19)
        {
            if (ex.Message.Contains("NOT NULL")) throw new SqlError("Cannot insert the value NULL into column. " + CleanMessage(ex), 515);
            throw new SqlError("Violation of PRIMARY KEY or UNIQUE constraint. Cannot insert duplicate key. " + CleanMessage(ex), 2627);
        }
        RowCount = n;
        Sink?.Done(CMD_INSERT, n, !NoCount);
    }

    // finds the TableRef with the given alias (or name) inside FROM items
    static TableRef FindRef(List<FromItem> from, string name, out int topIndex)
    {
        topIndex = -1;
        for (int i = 0; i < from.Count; i++)
        {
            var t = FindRef(from[i], name);
            if (t != null) { topIndex = i; return t; }
        }
        return null;
    }
    static TableRef FindRef(FromItem f, string name) => f switch
    {
        TableRef t when (t.Alias ?? t.Parts[^1]).Equals(name, StringComparison.OrdinalIgnoreCase) => t,
        JoinRef j => FindRef(j.L, name) ?? FindRef(j.R, name),
        _ => null
    };

    // removes the target table from a FROM list (T-SQL: UPDATE alias ... FROM T alias JOIN ...); inner joins only
    static List<FromItem> WithoutTarget(List<FromItem> from, TableRef target, int topIndex, List<Expr> extraWhere)
    {
        var res = new List<FromItem>();
        for (int i = 0; i < from.Count; i++)
        {
            if (i != topIndex) { res.Add(from[i]); continue; }
            var leaves = new List<FromItem>();
            void Walk(FromItem f)
            {
                if (f is JoinRef j)
                {
                    if (j.Type != "INNER" && j.Type != "CROSS" && (FindRef(j.L, target.Alias ?? target.Parts[^1]) != null && j.Type != "LEFT" || FindRef(j.R, target.Alias ?? target.Parts[^1]) != null))
                        throw new SqlError("UPDATE/DELETE with the target in an outer join is not supported by the SQL stand-in.");
                    Walk(j.L);
                    if (j.Type == "LEFT" && FindRef(j.L, target.Alias ?? target.Parts[^1]) != null && j.L == target)
                    { leaves.Add(j.R); if (j.On != null) extraWhere.Add(j.On); return; }
                    Walk(j.R); if (j.On != null) extraWhere.Add(j.On);
                }
                else if (f != target) leaves.Add(f);
            }
            Walk(from[i]);
            res.AddRange(leaves);
        }
        return res;
    }

    void ExecUpdate(UpdateStmt s)
    {
        if (s.Top != null) throw new SqlError("UPDATE TOP is not supported by the SQL stand-in.");
        var scope = new Scope(null);
        string prefix = CtePrefix(s.Ctes, scope);
        List<FromItem> from = s.From;
        var where = new List<Expr>();
        TableRef targetRef = null;
        if (from != null && s.Target.Count == 1)
        {
            targetRef = FindRef(from, s.Target[0], out int ti);
            if (targetRef != null) from = WithoutTarget(from, targetRef, ti, where);
        }
        else if (from != null)
        {
            targetRef = FindRef(from, s.Target[^1], out int ti);
            if (targetRef != null && targetRef.Alias == null) from = WithoutTarget(from, targetRef, ti, where); else targetRef = null;
        }
        var parts = targetRef?.Parts ?? s.Target;
        string alias = targetRef?.Alias ?? parts[^1];
        var r = ResolveTable(parts, scope);
        if (r.Cols == null || r.View != null || r.IsCte) throw new SqlError("UPDATE of a view is not supported by the SQL stand-in.");
        scope.Sources.Add(new Source { Alias = alias, Cols = r.Cols });
        string fromSql = null;
        if (from != null && from.Count > 0) fromSql = string.Join(", ", from.Select(f => EmitFrom(f, scope, null)));
        var sets = new List<string>();
        foreach (var a in s.Sets)
        {
            if (a.Var != null && a.Col == null) throw new SqlError("SET @variable inside UPDATE is not supported by the SQL stand-in.");
            string cn = a.Col[^1];
            var col = r.Cols.FirstOrDefault(c => c.Name.Equals(cn, StringComparison.OrdinalIgnoreCase)) ?? throw new SqlError($"Invalid column name '{cn}'.", 207);
            Expr ex = a.E;
            if (a.Op != "=") ex = new Bin { Op = a.Op.Substring(0, 1), L = new ColRef { Parts = new List<string> { alias, cn } }, R = new Paren { E = a.E } };
            var e = Emit(ex, scope);
            sets.Add(Q(col.Name) + " = " + Coerce(e.IsStrLit && col.T.IsNumeric && col.T.Kind != TypeKind.Bit ? NumFromString(e) : e.Sql, e.T, col.T));
        }
        var sb = new StringBuilder(prefix + "UPDATE " + r.Sql + " AS " + Q(alias) + " SET " + string.Join(", ", sets));
        if (fromSql != null) sb.Append(" FROM ").Append(fromSql);
        if (s.Where != null) where.Insert(0, s.Where);
        if (where.Count > 0) sb.Append(" WHERE ").Append(string.Join(" AND ", where.Select(w => "(" + Emit(w, scope).Sql + ")")));
        int n;
        try { n = NonQuery(sb.ToString()); }
        catch (SqliteException ex) when (ex.SqliteErrorCode == 19)
        { throw new SqlError("Violation of PRIMARY KEY or UNIQUE constraint. " + CleanMessage(ex), 2627); }
        RowCount = n;
        Sink?.Done(CMD_UPDATE, n, !NoCount);
    }

    void ExecDelete(DeleteStmt s)
    {
        if (s.Top != null) throw new SqlError("DELETE TOP is not supported by the SQL stand-in.");
        var scope = new Scope(null);
        string prefix = CtePrefix(s.Ctes, scope);
        int n;
        if (s.From == null)
        {
            var r = ResolveTable(s.Target, scope);
            string alias = s.Target[^1];
            scope.Sources.Add(new Source { Alias = alias, Cols = r.Cols });
            string sql = prefix + "DELETE FROM " + r.Sql + " AS " + Q(alias);
            if (s.Where != null) sql += " WHERE " + Emit(s.Where, scope).Sql;
            n = NonQuery(sql);
        }
        else
        {
            var tref = FindRef(s.From, s.Target[^1], out _);
            List<string> parts = tref?.Parts ?? s.Target;
            string alias = tref != null ? (tref.Alias ?? tref.Parts[^1]) : s.Target[^1];
            var r = ResolveTable(parts, scope);
            var from = s.From;
            if (tref == null) { from = new List<FromItem>(s.From) { new TableRef { Parts = parts, Alias = alias } }; }
            var inner = new Scope(scope);
            string fromSql = string.Join(", ", from.Select(f => EmitFrom(f, inner, scope)));
            string sql = prefix + "DELETE FROM " + r.Sql + " WHERE rowid IN (SELECT " + Q(alias) + ".rowid FROM " + fromSql;
            if (s.Where != null) sql += " WHERE " + Emit(s.Where, inner).Sql;
            sql += ")";
            n = NonQuery(sql);
        }
        RowCount = n;
        Sink?.Done(CMD_DELETE, n, !NoCount);
    }

    // ------------------------------------------------------------------ DDL
    string ColumnSql(ColumnDef c, bool rowidPk)
    {
        var ts = c.T; string decl; bool text = false;
        switch (ts.Name)
        {
            case "int": case "integer": case "smallint": case "tinyint": case "bigint":
                decl = c.Identity ? (rowidPk ? "INTEGER" : "int_identity") : ts.Name; break;
            case "decimal": case "numeric": decl = $"decimal_real({ts.P ?? 18},{ts.S ?? 0})"; break;
            case "money": decl = "decimal_real(19,4)"; break;
            case "smallmoney": decl = "decimal_real(10,4)"; break;
            case "float": case "real": decl = "float"; break;
            case "bit": decl = "bit"; break;
            case "datetime": case "smalldatetime": case "date": case "datetime2": case "datetimeoffset": decl = ts.Name; break;
            case "binary": case "varbinary": case "image": case "timestamp": case "rowversion": decl = "blob"; break;
            default: decl = ts.Max ? ts.Name + "(1073741823)" : ts.ToString(); text = true; break;
        }
        var sb = new StringBuilder(Q(c.Name) + " " + decl);
        if (c.Identity && rowidPk) sb.Append(" PRIMARY KEY AUTOINCREMENT");
        else if (c.PrimaryKey) sb.Append(" PRIMARY KEY");
        if (c.NotNull && !c.Identity) sb.Append(" NOT NULL");
        if (c.Unique) sb.Append(" UNIQUE");
        if (c.Default != null) sb.Append(" DEFAULT ").Append(DefaultSql(c.Default, SqlType.FromSpec(ts)));
        // SQLite's NOCASE folds only ASCII letters, so ä and Ä compare unequal here although SQL
        // Server's case-insensitive collations treat them as equal; a collation name holding _CS
        // becomes byte-wise BINARY.
        if (text) sb.Append(c.Collation != null && c.Collation.IndexOf("_CS", StringComparison.OrdinalIgnoreCase) >= 0 ? " COLLATE BINARY" : " COLLATE NOCASE");
        return sb.ToString();
    }

    string DefaultSql(Expr e, SqlType t)
    {
        while (e is Paren p) e = p.E;
        switch (e)
        {
            // GETUTCDATE and SYSDATETIME defaults get the same local time as GETDATE, to the
            // millisecond, whereas SQL Server gives UTC for GETUTCDATE and more fractional digits
            // for SYSDATETIME.
            case Func f when f.Name is "GETDATE" or "SYSDATETIME" or "GETUTCDATE":
                return "(strftime('%Y-%m-%d %H:%M:%f','now','localtime'))";
            case Func f when f.Name == "NEWID":
                return "(upper(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6))))";
            case Lit l:
                {
                    if (l.IsNull) return "NULL";
                    object v = l.IsString ? l.Value : (object)l.Value;
                    if (t.Kind == TypeKind.Bit) return Convert.ToString(Fn.Bit(v), CultureInfo.InvariantCulture);
                    if (t.Kind == TypeKind.DateTime) return SqlStr((string)Fn.Dt(v));
                    if (l.IsString) return t.IsNumeric && double.TryParse(l.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? l.Value : SqlStr(l.Value);
                    return "(" + l.Value + ")";
                }
        }
        UsedVars.Clear();
        return "(" + Emit(e, new Scope(null)).Sql + ")";
    }

    void ExecCreateTable(CreateTableStmt ct)
    {
        string name = ct.Name[^1];
        bool temp = ct.Name.Count == 1 && name.StartsWith("#");
        string schema = temp ? "temp" : CatalogOf(ct.Name.Count >= 3 && ct.Name[^3] != "" ? ct.Name[^3] : Catalog);
        if (!temp && TableCols(schema, name).Count > 0) throw new SqlError($"There is already an object named '{name}' in the database.", 2714);
        var ident = ct.Cols.FirstOrDefault(c => c.Identity);
        var pkCols = ct.PrimaryKey ?? ct.Cols.Where(c => c.PrimaryKey).Select(c => c.Name).ToList();
        bool rowidPk = ident != null && (pkCols.Count == 0 || (pkCols.Count == 1 && pkCols[0].Equals(ident.Name, StringComparison.OrdinalIgnoreCase)));
        var defs = new List<string>();
        foreach (var c in ct.Cols)
        {
            bool savedPk = c.PrimaryKey;
            if (rowidPk && c == ident) c.PrimaryKey = false;
            defs.Add(ColumnSql(c, rowidPk));
            c.PrimaryKey = savedPk;
        }
        if (ct.PrimaryKey != null && !rowidPk) defs.Add("PRIMARY KEY (" + string.Join(", ", ct.PrimaryKey.Select(Q)) + ")");
        foreach (var u in ct.Uniques) defs.Add("UNIQUE (" + string.Join(", ", u.Select(Q)) + ")");
        string target = temp ? "temp." + Q(name) : Q(schema) + "." + Q(name);
        NonQuery($"CREATE {(temp ? "TEMP " : "")}TABLE {target} ({string.Join(", ", defs)})");
        if (ident != null && !rowidPk)
        {
            string sch = temp ? "temp" : Q(schema);
            // Without a rowid key the identity is the column's current maximum plus 1, so a
            // deleted highest value is handed out again, while a SQL Server identity does not
            // reuse values.
            NonQuery($"CREATE TRIGGER {sch}.{Q("__identity_" + name)} AFTER INSERT ON {Q(name)} FOR EACH ROW WHEN NEW.{Q(ident.Name)} IS NULL BEGIN " +
                     $"UPDATE {Q(name)} SET {Q(ident.Name)} = (SELECT ifnull(max({Q(ident.Name)}), 0) + 1 FROM {Q(name)}) WHERE rowid = NEW.rowid; END");
        }
        if (!temp) Server.Bump();
    }

    void ExecDrop(DropStmt d)
    {
        foreach (var parts in d.Names)
        {
            switch (d.Kind)
            {
                case "TABLE":
                    {
                        var r = ResolveTable(parts, null, false);
                        if (r.Cols == null || r.Cols.Count == 0) { if (d.IfExists) continue; throw new SqlError($"Cannot drop the table '{string.Join(".", parts)}', because it does not exist or you do not have permission.", 3701); }
                        NonQuery("DROP TABLE " + r.Sql);
                        if (!r.IsTemp) Server.Bump();
                        break;
                    }
                case "PROCEDURE": case "VIEW": case "SYNONYM": case "FUNCTION": case "TRIGGER":
                    {
                        string cat = CatalogOf(parts.Count >= 3 && parts[^3] != "" ? parts[^3] : Catalog);
                        var o = Server.GetObject(cat, parts[^1]);
                        if (o == null) { if (d.IfExists) continue; throw new SqlError($"Cannot drop the {d.Kind.ToLowerInvariant()} '{parts[^1]}', because it does not exist or you do not have permission.", 3701); }
                        NonQuery($"DELETE FROM {Q(cat)}._tsql_objects WHERE name = {SqlStr(parts[^1])}");
                        Server.RemoveObject(cat, parts[^1]);
                        break;
                    }
                case "INDEX":
                    {
                        string cat = Catalog;
                        using var c = Conn.CreateCommand();
                        // Only the current catalog is searched, by a LIKE on the name's ending
                        // that ignores any table part; the first match is dropped, and no match is
                        // no error, unlike SQL Server's error 3701.
                        c.CommandText = $"SELECT name FROM {Q(cat)}.sqlite_master WHERE type='index' AND name LIKE {SqlStr("%_" + parts[^1])}";
                        var idx = c.ExecuteScalar() as string;
                        if (idx != null) NonQuery($"DROP INDEX {Q(cat)}.{Q(idx)}");
                        break;
                    }
                case "DATABASE":
                    throw new SqlError("DROP DATABASE is not supported by the SQL stand-in; start it with a fresh --data folder.");
                default:
                    Console.Error.WriteLine("[sql] ignored: DROP " + d.Kind);
                    break;
            }
        }
    }

    void ExecCreateObject(CreateObjStmt co)
    {
        string cat = CatalogOf(co.Name.Count >= 3 && co.Name[^3] != "" ? co.Name[^3] : Catalog);
        string name = co.Name[^1];
        // CREATE TRIGGER is only logged, so no trigger body ever runs here, unlike in SQL Server.
        if (co.Kind == "TRIGGER") { Console.Error.WriteLine($"[sql] ignored: CREATE TRIGGER {name}"); return; }
        var existing = Server.GetObject(cat, name);
        if (existing != null && !co.Alter) throw new SqlError($"There is already an object named '{name}' in the database.", 2714);
        var o = new ObjDef { Kind = co.Kind, Catalog = cat, Name = name };
        string paramsText = null;
        switch (co.Kind)
        {
            case "PROCEDURE":
                {
                    o.Text = co.BodyText; o.Params = co.Params;
                    // keep the parameter list text: everything between the name and the AS before the body
                    string head = co.Text.Substring(0, co.Text.Length - co.BodyText.Length);
                    var toks = Lexer.Lex(head);
                    int start = 0; while (start < toks.Count && toks[start].Kind != TK.Var && !toks[start].Is("(")) start++;
                    int asIdx = toks.Count - 2; // last token before EOF is AS
                    paramsText = start < asIdx ? head.Substring(toks[start].Pos, toks[asIdx].Pos - toks[start].Pos) : "";
                    // WITH options
                    var wm = System.Text.RegularExpressions.Regex.Match(paramsText, @"\bWITH\s+\w+(\s*,\s*\w+)*\s*$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    if (wm.Success) paramsText = paramsText.Substring(0, wm.Index);
                    break;
                }
            case "VIEW": case "FUNCTION": o.Text = co.BodyText; break;
            case "SYNONYM":
                {
                    var tp = co.Target.ToList(); while (tp.Count > 3) tp.RemoveAt(0);
                    if (tp.Count == 1) tp.Insert(0, "dbo");
                    if (tp.Count == 2) tp.Insert(0, cat);
                    o.Text = string.Join(".", tp);
                    break;
                }
        }
        NonQuery($"INSERT OR REPLACE INTO {Q(cat)}._tsql_objects(kind, name, def, params) VALUES ({SqlStr(o.Kind)}, {SqlStr(name)}, {SqlStr(o.Text)}, {(paramsText == null ? "NULL" : SqlStr(paramsText))})");
        Server.PutObject(o);
        if (co.Kind == "FUNCTION") Console.Error.WriteLine($"[sql] note: function {name} stored but user-defined functions cannot be called (SQL stand-in).");
    }

    // ------------------------------------------------------------------ EXEC
    void ExecProc(ExecStmt x)
    {
        if (x.Dynamic != null)
        {
            string text = Convert.ToString(Scalar(x.Dynamic), CultureInfo.InvariantCulture);
            varScopes.Add(new(StringComparer.OrdinalIgnoreCase));
            // A USE inside the dynamic text changes the session's catalog for good, since Catalog
            // is not restored here, whereas SQL Server returns to the caller's database when EXEC
            // of a string ends.
            try { ExecList(new Parser(text).ParseBatch()); }
            finally { varScopes.RemoveAt(varScopes.Count - 1); }
            return;
        }
        var parts = x.Proc.ToList();
        string pname = parts[^1];
        if (pname.StartsWith("sp_", StringComparison.OrdinalIgnoreCase) || pname.StartsWith("xp_", StringComparison.OrdinalIgnoreCase))
        {
            if (pname.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) && x.Args.Count > 0)
            {
                // Only the statement text runs; the parameter definitions and values passed after
                // it reach nothing, unlike SQL Server, which binds them to the text's parameters,
                // and any other sp_ or xp_ procedure is just logged.
                ExecProc(new ExecStmt { Dynamic = x.Args[0].E });
                return;
            }
            Console.Error.WriteLine("[sql] ignored: EXEC " + pname);
            return;
        }
        string cat = CatalogOf(parts.Count >= 3 && parts[^3] != "" ? parts[^3] : Catalog);
        ObjDef o = null;
        for (int hop = 0; hop < 8; hop++)
        {
            o = Server.GetObject(cat, pname);
            if (o?.Kind == "SYNONYM") { var tp = o.Text.Split('.'); cat = CatalogOf(tp[0]); pname = tp[^1]; continue; }
            break;
        }
        if (o == null || o.Kind != "PROCEDURE") throw new SqlError($"Could not find stored procedure '{string.Join(".", x.Proc)}'.", 2812);
        o.ParsedBody ??= new Parser(o.Text).ParseBatch();
        // evaluate arguments in the caller's scope
        var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        var outputs = new List<(string param, string callerVar)>();
        for (int i = 0; i < x.Args.Count; i++)
        {
            var (name, e, output) = x.Args[i];
            ProcParam pp = name != null ? o.Params.FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) : (i < o.Params.Count ? o.Params[i] : null);
            if (pp == null) throw new SqlError($"Procedure or function {o.Name} has too many arguments specified.", 8144);
            if (e == null) continue;
            values[pp.Name] = Scalar(e);
            if (output && e is VarRef vr) outputs.Add((pp.Name, vr.Name));
        }
        var scope = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
        foreach (var pp in o.Params)
        {
            var t = SqlType.FromSpec(pp.T);
            object v;
            if (values.TryGetValue(pp.Name, out var given)) v = given;
            else if (pp.Default != null) v = Scalar(pp.Default);
            else if (pp.Output) v = null;
            else throw new SqlError($"Procedure or function '{o.Name}' expects parameter '{pp.Name}', which was not supplied.", 201);
            scope[pp.Name] = new Var { T = t, Value = CoerceValue(v, t) };
        }
        string savedCat = Catalog; bool savedNoCount = NoCount;
        varScopes.Add(scope);
        Dictionary<string, Var> procScope = scope;
        ReturnValue = 0L;
        try
        {
            Catalog = o.Catalog;
            ExecList(o.ParsedBody);
        }
        finally
        {
            varScopes.RemoveAt(varScopes.Count - 1);
            Catalog = savedCat; NoCount = savedNoCount;
        }
        foreach (var (param, callerVar) in outputs) SetVar(callerVar, procScope[param].Value);
        if (x.ReturnVar != null) SetVar(x.ReturnVar, ReturnValue);
    }

    public object ObjectId(string name)
    {
        var parts = name.Split('.').Select(p => p.Trim().Trim('[', ']')).ToList();
        string obj = parts[^1];
        // Ids come from string.GetHashCode, which .NET randomizes per process, so an object's id
        // changes when the program restarts and two objects can share one, unlike SQL Server's
        // stored object ids.
        if (obj.StartsWith("#"))
            return TableCols("temp", obj).Count > 0 ? (object)(long)(Math.Abs(obj.GetHashCode()) % 1000000 + 1) : null;
        string cat;
        try { cat = CatalogOf(parts.Count >= 3 && parts[^3] != "" ? parts[^3] : Catalog); } catch (SqlError) { return null; }
        if (Server.GetObject(cat, obj) != null) return (long)(Math.Abs((cat + obj).ToLowerInvariant().GetHashCode()) % 1000000 + 1);
        using var c = Conn.CreateCommand();
        c.CommandText = $"SELECT count(*) FROM {Q(cat)}.sqlite_master WHERE type IN ('table','view') AND name = {SqlStr(obj)} COLLATE NOCASE";
        return Convert.ToInt64(c.ExecuteScalar()) > 0 ? (long)(Math.Abs((cat + obj).ToLowerInvariant().GetHashCode()) % 1000000 + 1) : null;
    }
}

public class CaptureSink : ISink
{
    public List<object[]> Rows;
    /// <summary>
    /// Only the first result set is kept, while SQL Server's INSERT ... EXEC inserts the rows of
    /// every result set the procedure returns.
    /// </summary>
    public void Result(List<OutCol> cols, List<object[]> rows) { Rows ??= rows; }
    public void Done(ushort curCmd, long count, bool hasCount) { }
    public void DatabaseChanged(string o, string n) { }
}
