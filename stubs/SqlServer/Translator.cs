// SQL Server stand-in for AutoScaleWeb (tests and start only; the data lives in SQLite).
// Translator.cs: turns the parsed T-SQL (Parser.cs) into SQLite SQL with SQL Server's meaning,
// and infers the SQL Server type of every result column (from the declared column types of the
// tables, and from the functions and operators applied to them).
using System.Globalization;
using System.Text;

namespace SqlServerStandIn;

/// <summary>
/// Translates parsed T-SQL into SQLite SQL and tracks a SQL Server type for every expression and
/// result column. Names resolve through chains of Scope objects holding Sources and CTE columns;
/// queries go through EmitQuery, EmitSpec and EmitFrom, and expressions through Emit, EmitBin and
/// EmitFunc, which hand T-SQL-specific behaviour to tsql_ function calls in the emitted SQL. The
/// result is SQLite behaviour shaped like SQL Server, so some functions, types and errors differ
/// from the real server.
/// </summary>
public class Source { public string Alias; public List<Col> Cols; }

public class Scope
{
    public Scope Parent; public List<Source> Sources = new();
    public Dictionary<string, List<Col>> Ctes = new(StringComparer.OrdinalIgnoreCase);
    public Scope(Scope parent) { Parent = parent; if (parent != null) foreach (var kv in parent.Ctes) Ctes[kv.Key] = kv.Value; }
}

public class Resolved
{
    public string Sql;          // "cat"."name" or temp."#t" or "cte"
    public string Catalog, Name;
    public List<Col> Cols;
    public bool IsTemp, IsCte;
    public Query View; public string ViewCatalog;
}

public class Emitted { public string Sql; public List<Col> Cols; public List<string> AssignVars; }

public partial class Session
{
    public static string Q(string id) => "\"" + id.Replace("\"", "\"\"") + "\"";
    public static string SqlStr(string s) => "'" + s.Replace("'", "''") + "'";

    // variables referenced by the statement being translated (bound as SQLite parameters)
    public HashSet<string> UsedVars = new(StringComparer.OrdinalIgnoreCase);

    // ------------------------------------------------------------------ names
    public Resolved ResolveTable(List<string> parts, Scope scope, bool mustExist = true)
    {
        parts = parts.ToList();
        while (parts.Count > 4) parts.RemoveAt(0);
        if (parts.Count == 4) parts.RemoveAt(0); // linked server: Tanks.[Db].[dbo].[T]
        string name = parts[^1];
        // Only the database part of a three-part name is used; the schema part of a two- or
        // three-part name is dropped, so dbo.T and x.T resolve to the same table, unlike SQL
        // Server.
        string cat = parts.Count == 3 && parts[0] != "" ? parts[0] : null;
        if (parts.Count == 1 && name.StartsWith("#") || (cat != null && cat.Equals("tempdb", StringComparison.OrdinalIgnoreCase)))
        {
            var cols = TableCols("temp", name);
            if (cols.Count == 0 && mustExist) throw new SqlError($"Invalid object name '{name}'.", 208);
            return new Resolved { Sql = "temp." + Q(name), Catalog = "temp", Name = name, Cols = cols, IsTemp = true };
        }
        if (parts.Count == 1 && scope != null && scope.Ctes.TryGetValue(name, out var cteCols))
            return new Resolved { Sql = Q(name), Name = name, Cols = cteCols, IsCte = true };
        cat = CatalogOf(cat ?? Catalog);
        for (int hop = 0; hop < 8; hop++)
        {
            var obj = Server.GetObject(cat, name);
            if (obj == null) break;
            if (obj.Kind == "SYNONYM")
            {
                var tp = obj.Text.Split('.');
                string tcat = tp.Length >= 3 && tp[^3] != "" ? tp[^3] : obj.Catalog;
                cat = CatalogOf(tcat); name = tp[^1];
                continue;
            }
            if (obj.Kind == "VIEW")
            {
                obj.ParsedView ??= new Parser(obj.Text).ParseQuery();
                return new Resolved { Name = name, Catalog = cat, View = obj.ParsedView, ViewCatalog = cat };
            }
            break;
        }
        var c2 = TableCols(cat, name);
        if (c2.Count == 0 && mustExist) throw new SqlError($"Invalid object name '{string.Join(".", parts)}'.", 208);
        return new Resolved { Sql = Q(cat) + "." + Q(name), Catalog = cat, Name = name, Cols = c2 };
    }

    public string CatalogOf(string cat)
    {
        var real = Server.CatalogName(cat);
        if (real == null) throw new SqlError($"Database '{cat}' does not exist. Make sure that the name is entered correctly.", 911);
        EnsureAttached();
        return real;
    }

    public List<Col> TableCols(string schema, string table)
    {
        List<Col> Load()
        {
            var l = new List<Col>();
            using var cmd = Conn.CreateCommand();
            cmd.CommandText = $"PRAGMA {Q(schema)}.table_info({Q(table)})";
            using var r = cmd.ExecuteReader();
            while (r.Read())
            {
                string decl = r.IsDBNull(2) ? "" : r.GetString(2);
                bool pk = r.GetInt64(5) != 0;
                l.Add(new Col
                {
                    Name = r.GetString(1), Decl = decl, T = SqlType.FromDecl(decl),
                    Identity = decl == "INTEGER" && pk || decl.Equals("int_identity", StringComparison.OrdinalIgnoreCase)
                });
            }
            return l;
        }
        if (schema == "temp") return Load();
        return Server.CachedCols(schema + "|" + table, Load);
    }

    // ------------------------------------------------------------------ queries
    public Emitted EmitQuery(Query q, Scope parent, List<SqlType> coerce = null)
    {
        var scope = new Scope(parent);
        var sb = new StringBuilder();
        if (q.Ctes != null && q.Ctes.Count > 0)
        {
            sb.Append("WITH ");
            for (int i = 0; i < q.Ctes.Count; i++)
            {
                var c = q.Ctes[i];
                var e = EmitQuery(c.Q, scope);
                var cols = e.Cols.Select(x => new Col(x.Name, x.T)).ToList();
                if (c.Cols != null) for (int k = 0; k < c.Cols.Count && k < cols.Count; k++) cols[k].Name = c.Cols[k];
                if (i > 0) sb.Append(", ");
                sb.Append(Q(c.Name));
                sb.Append(" (" + string.Join(", ", cols.Select(x => Q(x.Name))) + ")");
                sb.Append(" AS (" + e.Sql + ")");
                // Each CTE is registered only after its body is emitted, so later CTEs and the
                // main query can use it but its own body cannot; a recursive CTE fails with error
                // 208 unless a table of that name exists, whereas SQL Server allows recursion.
                scope.Ctes[c.Name] = cols;
            }
            sb.Append(' ');
        }
        Emitted body;
        if (q.Body is QuerySpec spec) body = EmitSpec(spec, scope, q.OrderBy, false, coerce);
        else
        {
            body = EmitBody(q.Body, scope, coerce);
            if (q.OrderBy != null)
            {
                var os = new Scope(scope);
                os.Sources.Add(new Source { Alias = null, Cols = body.Cols });
                body.Sql += " ORDER BY " + string.Join(", ", q.OrderBy.Select(o => EmitOrderForCompound(o, body.Cols, os)));
            }
        }
        sb.Append(body.Sql);
        return new Emitted { Sql = sb.ToString(), Cols = body.Cols, AssignVars = body.AssignVars };
    }

    string EmitOrderForCompound(OrderItem o, List<Col> cols, Scope os)
    {
        string s;
        if (o.E is ColRef cr)
        {
            int idx = cols.FindIndex(c => c.Name.Equals(cr.Parts[^1], StringComparison.OrdinalIgnoreCase));
            s = idx >= 0 ? (idx + 1).ToString() : Q(cr.Parts[^1]);
        }
        else s = Emit(o.E, os).Sql;
        return s + (o.Desc ? " DESC" : "");
    }

    Emitted EmitBody(QueryBody b, Scope scope, List<SqlType> coerce)
    {
        switch (b)
        {
            case QuerySpec s: return EmitSpec(s, scope, null, true, coerce);
            case ParenQuery pq:
                {
                    var e = EmitQuery(pq.Q, scope, coerce);
                    e.Sql = "SELECT * FROM (" + e.Sql + ")"; return e;
                }
            case SetOp so:
                {
                    var l = EmitBody(so.L, scope, coerce); var r = EmitBody(so.R, scope, coerce);
                    var cols = l.Cols.Select((c, i) => new Col(c.Name, c.T.Kind == TypeKind.Unknown && i < r.Cols.Count ? r.Cols[i].T : Wider(c.T, i < r.Cols.Count ? r.Cols[i].T : c.T))).ToList();
                    return new Emitted { Sql = l.Sql + " " + so.Op + " " + r.Sql, Cols = cols };
                }
        }
        throw new SqlError("Unsupported query.");
    }

    static SqlType Wider(SqlType a, SqlType b)
    {
        if (a.Kind == TypeKind.Unknown) return b;
        if (b.Kind == TypeKind.Unknown) return a;
        if (a.Kind == b.Kind)
        {
            if (a.Kind == TypeKind.Decimal) { int s = Math.Max(a.S, b.S); return SqlType.Dec(Math.Max(a.P - a.S, b.P - b.S) + s, s); }
            if (a.Kind == TypeKind.String) return new SqlType { Kind = TypeKind.String, Len = a.Len < 0 || b.Len < 0 ? -1 : Math.Max(a.Len, b.Len) };
            return a;
        }
        if (a.IsNumeric && b.IsNumeric) return NumResult(a, b);
        if (a.Kind == TypeKind.DateTime || b.Kind == TypeKind.DateTime) return SqlType.DateTime;
        if (a.IsNumeric) return a; if (b.IsNumeric) return b;
        return a;
    }

    Emitted EmitSpec(QuerySpec s, Scope parent, List<OrderItem> orderBy, bool inCompound, List<SqlType> coerce)
    {
        var scope = new Scope(parent);
        var sb = new StringBuilder("SELECT ");
        if (s.Distinct) sb.Append("DISTINCT ");
        string from = null;
        if (s.From.Count > 0) from = string.Join(", ", s.From.Select(f => EmitFrom(f, scope, parent)));
        var items = new List<string>(); var cols = new List<Col>(); var assigns = new List<string>();
        bool anyAssign = s.Items.Any(i => i.AssignVar != null);
        foreach (var it in s.Items)
        {
            if (it.E is Star st)
            {
                var srcs = st.Qualifier == null ? scope.Sources : scope.Sources.Where(x => x.Alias != null && x.Alias.Equals(st.Qualifier, StringComparison.OrdinalIgnoreCase)).ToList();
                if (st.Qualifier != null && srcs.Count == 0) throw new SqlError($"The column prefix '{st.Qualifier}' does not match with a table name or alias name used in the query.", 107);
                foreach (var src in srcs)
                    foreach (var c in src.Cols)
                    {
                        string cs = (src.Alias != null ? Q(src.Alias) + "." : "") + Q(c.Name);
                        if (coerce != null && cols.Count < coerce.Count) cs = Coerce(cs, c.T, coerce[cols.Count]);
                        items.Add(cs); cols.Add(new Col(c.Name, c.T));
                    }
                continue;
            }
            var e = Emit(it.E, scope);
            string name = it.Alias ?? it.AssignVar ?? (it.E is ColRef cr ? cr.Parts[^1] : "");
            string sql = e.Sql;
            if (coerce != null && cols.Count < coerce.Count) sql = Coerce(sql, e.T, coerce[cols.Count]);
            items.Add(sql + (it.Alias != null ? " AS " + Q(it.Alias) : ""));
            cols.Add(new Col(name, e.T));
            assigns.Add(it.AssignVar);
        }
        sb.Append(string.Join(", ", items));
        if (from != null) sb.Append(" FROM ").Append(from);
        if (s.Where != null) sb.Append(" WHERE ").Append(Emit(s.Where, scope).Sql);
        if (s.GroupBy != null) sb.Append(" GROUP BY ").Append(string.Join(", ", s.GroupBy.Select(g => Emit(g, scope).Sql)));
        if (s.Having != null) sb.Append(" HAVING ").Append(Emit(s.Having, scope).Sql);
        if (orderBy != null)
        {
            var os = new Scope(scope) { };
            os.Sources.AddRange(scope.Sources);
            sb.Append(" ORDER BY ").Append(string.Join(", ", orderBy.Select(o => EmitOrderItem(o, scope, s, cols))));
        }
        if (s.Top != null)
        {
            if (s.TopPercent) throw new SqlError("TOP ... PERCENT is not supported by the SQL stand-in.");
            sb.Append(" LIMIT ").Append(Emit(s.Top, scope).Sql);
        }
        string result = sb.ToString();
        if (inCompound && s.Top != null) result = "SELECT * FROM (" + result + ")";
        return new Emitted { Sql = result, Cols = cols, AssignVars = anyAssign ? assigns : null };
    }

    string EmitOrderItem(OrderItem o, Scope scope, QuerySpec s, List<Col> cols)
    {
        string sql;
        // ORDER BY <select alias> (not a column of the sources): let SQLite resolve the alias
        if (o.E is ColRef cr && cr.Parts.Count == 1 && s.Items.Any(i => i.Alias != null && i.Alias.Equals(cr.Parts[0], StringComparison.OrdinalIgnoreCase)))
            sql = Q(cr.Parts[0]);
        // ORDER BY <name> of an unaliased select-list column (t1.X): SQL Server binds it to that column first
        else if (o.E is ColRef cn && cn.Parts.Count == 1 && s.Items.FirstOrDefault(i => i.Alias == null && i.E is ColRef c && c.Parts[^1].Equals(cn.Parts[0], StringComparison.OrdinalIgnoreCase)) is SelectItem item)
            sql = Emit(item.E, scope).Sql;
        else if (o.E is Lit l && l.IsNumber) sql = l.Value;
        else sql = Emit(o.E, scope).Sql;
        return sql + (o.Desc ? " DESC" : "");
    }

    string EmitFrom(FromItem f, Scope scope, Scope outer)
    {
        switch (f)
        {
            case TableRef tr:
                {
                    var r = ResolveTable(tr.Parts, scope);
                    string alias = tr.Alias ?? tr.Parts[^1];
                    if (r.View != null)
                    {
                        string saved = Catalog; Catalog = r.ViewCatalog;
                        try
                        {
                            var e = EmitQuery(r.View, null);
                            scope.Sources.Add(new Source { Alias = alias, Cols = e.Cols });
                            return "(" + e.Sql + ") AS " + Q(alias);
                        }
                        finally { Catalog = saved; }
                    }
                    scope.Sources.Add(new Source { Alias = alias, Cols = r.Cols });
                    return r.Sql + " AS " + Q(alias);
                }
            case DerivedRef d:
                {
                    var e = EmitQuery(d.Q, outer);
                    var cols = e.Cols.Select(x => new Col(x.Name, x.T)).ToList();
                    if (d.ColAliases != null) for (int i = 0; i < d.ColAliases.Count && i < cols.Count; i++) cols[i].Name = d.ColAliases[i];
                    string alias = d.Alias ?? "__d" + scope.Sources.Count;
                    scope.Sources.Add(new Source { Alias = alias, Cols = cols });
                    string sql = e.Sql;
                    if (d.ColAliases != null) throw new SqlError("Column aliases on a derived table are not supported by the SQL stand-in.");
                    return "(" + sql + ") AS " + Q(alias);
                }
            case JoinRef j:
                {
                    string l = EmitFrom(j.L, scope, outer);
                    string r = EmitFrom(j.R, scope, outer);
                    string type = j.Type switch { "LEFT" => "LEFT JOIN", "RIGHT" => "RIGHT JOIN", "FULL" => "FULL JOIN", "CROSS" => "CROSS JOIN", _ => "JOIN" };
                    string s = l + " " + type + " " + r;
                    if (j.On != null) s += " ON " + Emit(j.On, scope).Sql;
                    return s;
                }
        }
        throw new SqlError("Unsupported FROM item.");
    }

    // ------------------------------------------------------------------ expressions
    public class E2 { public string Sql; public SqlType T; public bool IsNullLit; public bool IsStrLit; public string StrValue; }

    static E2 R(string sql, SqlType t) => new() { Sql = sql, T = t };

    public static string Coerce(string sql, SqlType from, SqlType to)
    {
        if (to == null) return sql;
        if (to.Kind == TypeKind.DateTime && from.Kind != TypeKind.DateTime) return "tsql_dt(" + sql + ")";
        if (to.Kind == TypeKind.Bit && from.Kind != TypeKind.Bit) return "tsql_bit(" + sql + ")";
        if (to.Kind == TypeKind.String && from.Kind == TypeKind.DateTime) return "tsql_convert(" + sql + ", 'varchar(30)', 0, 'datetime')";
        return sql;
    }

    Col LookupCol(ColRef cr, Scope scope, out string alias)
    {
        string col = cr.Parts[^1];
        string q = cr.Parts.Count >= 2 ? cr.Parts[^2] : null;
        alias = q;
        for (var s = scope; s != null; s = s.Parent)
        {
            foreach (var src in s.Sources)
            {
                if (q != null && (src.Alias == null || !src.Alias.Equals(q, StringComparison.OrdinalIgnoreCase))) continue;
                var c = src.Cols.FirstOrDefault(x => x.Name.Equals(col, StringComparison.OrdinalIgnoreCase));
                if (c != null) return c;
            }
        }
        return null;
    }

    static SqlType NumResult(SqlType a, SqlType b)
    {
        if (a.Kind == TypeKind.Float || b.Kind == TypeKind.Float) return SqlType.Float;
        if (a.Kind == TypeKind.Decimal || b.Kind == TypeKind.Decimal)
        {
            int s = Math.Max(a.Kind == TypeKind.Decimal ? a.S : 0, b.Kind == TypeKind.Decimal ? b.S : 0);
            // Any decimal operand gives decimal(38, s), where s is the larger operand scale; SQL
            // Server derives the precision from the operands, e.g. decimal(5,2) + decimal(5,2) is
            // decimal(6,2).
            return SqlType.Dec(38, s);
        }
        if (a.Kind == TypeKind.BigInt || b.Kind == TypeKind.BigInt) return SqlType.BigInt;
        if (a.Kind == TypeKind.Unknown) return b.Kind == TypeKind.Bit ? SqlType.Int : b;
        if (b.Kind == TypeKind.Unknown) return a.Kind == TypeKind.Bit ? SqlType.Int : a;
        return SqlType.Int;
    }

    static readonly HashSet<string> CompOps = new() { "=", "<>", "!=", "<", ">", "<=", ">=", "!<", "!>" };

    (string, string) CoercePair(E2 l, E2 r)
    {
        string ls = l.Sql, rs = r.Sql;
        if (l.IsNullLit || r.IsNullLit) return (ls, rs);
        if (l.T.Kind == TypeKind.DateTime && r.T.Kind != TypeKind.DateTime) rs = "tsql_dt(" + rs + ")";
        else if (r.T.Kind == TypeKind.DateTime && l.T.Kind != TypeKind.DateTime) ls = "tsql_dt(" + ls + ")";
        else if (l.T.Kind == TypeKind.Bit && r.T.IsString) rs = "tsql_bit(" + rs + ")";
        else if (r.T.Kind == TypeKind.Bit && l.T.IsString) ls = "tsql_bit(" + ls + ")";
        else if (l.T.IsNumeric && r.T.IsString) rs = NumFromString(r);
        else if (r.T.IsNumeric && l.T.IsString) ls = NumFromString(l);
        return (ls, rs);
    }

    static string NumFromString(E2 e)
    {
        if (e.IsStrLit && double.TryParse(e.StrValue.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out _)) return e.StrValue.Trim();
        // A string that is not numeric gives 0 under SQLite's CAST, whereas SQL Server raises a
        // conversion error.
        return "CAST(" + e.Sql + " AS NUMERIC)";
    }

    public E2 Emit(Expr e, Scope scope)
    {
        switch (e)
        {
            case Lit l:
                if (l.IsNull) return new E2 { Sql = "NULL", T = SqlType.Unknown, IsNullLit = true };
                if (l.IsString) return new E2 { Sql = SqlStr(l.Value), T = new SqlType { Kind = TypeKind.String, Len = Math.Max(1, l.Value.Length) }, IsStrLit = true, StrValue = l.Value };
                {
                    string v = l.Value;
                    if (v.StartsWith("0x", StringComparison.OrdinalIgnoreCase)) return R("X'" + v.Substring(2) + "'", new SqlType { Kind = TypeKind.Binary });
                    if (v.Contains('e') || v.Contains('E')) return R(v, SqlType.Float);
                    if (v.Contains('.'))
                    {
                        var parts = v.TrimStart('-').Split('.');
                        int s = parts[1].Length, pr = Math.Max(1, parts[0].TrimStart('0').Length + s);
                        return R(v.StartsWith(".") ? "0" + v : v.StartsWith("-.") ? "-0" + v.Substring(1) : v, SqlType.Dec(pr, s));
                    }
                    return R(v, long.TryParse(v, out var n) && n >= int.MinValue && n <= int.MaxValue ? SqlType.Int : SqlType.Dec(Math.Min(38, v.TrimStart('-').Length), 0));
                }
            case VarRef vr: return EmitVar(vr.Name);
            case ColRef cr:
                {
                    var c = LookupCol(cr, scope, out var alias);
                    string sql = (alias != null ? Q(alias) + "." : "") + Q(cr.Parts[^1]);
                    return R(sql, c?.T ?? SqlType.Unknown);
                }
            case Star st: return R(st.Qualifier != null ? Q(st.Qualifier) + ".*" : "*", SqlType.Unknown);
            case Paren p: { var x = Emit(p.E, scope); return new E2 { Sql = "(" + x.Sql + ")", T = x.T, IsNullLit = x.IsNullLit, IsStrLit = x.IsStrLit, StrValue = x.StrValue }; }
            case CollateE ce:
                {
                    var x = Emit(ce.E, scope);
                    // Only case sensitivity is kept: any collation name containing _CS or BIN
                    // becomes SQLite's BINARY, and every other name becomes NOCASE. Accent and
                    // other collation rules are lost.
                    string coll = ce.Collation.IndexOf("_CS", StringComparison.OrdinalIgnoreCase) >= 0 || ce.Collation.IndexOf("BIN", StringComparison.OrdinalIgnoreCase) >= 0 ? "BINARY" : "NOCASE";
                    return R(x.Sql + " COLLATE " + coll, x.T);
                }
            case CastE c:
                {
                    var x = Emit(c.E, scope);
                    var tt = SqlType.FromSpec(c.T);
                    string style = c.Style != null ? Emit(c.Style, scope).Sql : "NULL";
                    string srcDecl = x.T.Kind == TypeKind.DateTime ? "datetime" : x.T.Kind == TypeKind.Decimal ? $"decimal({x.T.P},{x.T.S})" : x.T.Kind == TypeKind.Bit ? "bit" : "";
                    return R($"tsql_convert({x.Sql}, {SqlStr(c.T.ToString())}, {style}, {SqlStr(srcDecl)})", tt);
                }
            case Unary u:
                {
                    var x = Emit(u.E, scope);
                    if (u.Op == "NOT") return R("NOT (" + x.Sql + ")", SqlType.Bit);
                    return R(u.Op + "(" + x.Sql + ")", x.T);
                }
            case Bin b: return EmitBin(b, scope);
            case IsNullE n: return R(Emit(n.E, scope).Sql + (n.Not ? " IS NOT NULL" : " IS NULL"), SqlType.Bit);
            case LikeE lk:
                {
                    var x = Emit(lk.E, scope); var pt = Emit(lk.Pattern, scope);
                    string s = (x.T.Kind == TypeKind.DateTime ? $"tsql_convert({x.Sql}, 'varchar(30)', 0, 'datetime')" : x.Sql) + (lk.Not ? " NOT LIKE " : " LIKE ") + pt.Sql;
                    if (lk.Escape != null) s += " ESCAPE " + Emit(lk.Escape, scope).Sql;
                    return R(s, SqlType.Bit);
                }
            case BetweenE be:
                {
                    var x = Emit(be.E, scope); var lo = Emit(be.Lo, scope); var hi = Emit(be.Hi, scope);
                    var (xs, los) = CoercePair(x, lo); var (xs2, his) = CoercePair(x, hi);
                    return R(xs + (be.Not ? " NOT BETWEEN " : " BETWEEN ") + los + " AND " + his, SqlType.Bit);
                }
            case InE ie:
                {
                    var x = Emit(ie.E, scope);
                    if (ie.Q != null) return R(x.Sql + (ie.Not ? " NOT IN (" : " IN (") + EmitQuery(ie.Q, scope).Sql + ")", SqlType.Bit);
                    var items = ie.List.Select(i => { var y = Emit(i, scope); return CoercePair(x, y).Item2; });
                    return R(x.Sql + (ie.Not ? " NOT IN (" : " IN (") + string.Join(", ", items) + ")", SqlType.Bit);
                }
            case ExistsE ex: return R("EXISTS (" + EmitQuery(ex.Q, scope).Sql + ")", SqlType.Bit);
            case SubQ sq:
                {
                    var q = EmitQuery(sq.Q, scope);
                    return R("(" + q.Sql + ")", q.Cols.Count > 0 ? q.Cols[0].T : SqlType.Unknown);
                }
            case CaseE ce:
                {
                    var sb = new StringBuilder("CASE");
                    E2 op = ce.Operand != null ? Emit(ce.Operand, scope) : null;
                    if (op != null) sb.Append(' ').Append(op.Sql);
                    SqlType t = SqlType.Unknown;
                    foreach (var (w, th) in ce.Whens)
                    {
                        var we = Emit(w, scope);
                        string ws = we.Sql;
                        if (op != null) ws = CoercePair(op, we).Item2;
                        var te = Emit(th, scope);
                        t = Wider(t, te.T);
                        sb.Append(" WHEN ").Append(ws).Append(" THEN ").Append(te.Sql);
                    }
                    if (ce.Else != null) { var ee = Emit(ce.Else, scope); t = Wider(t, ee.T); sb.Append(" ELSE ").Append(ee.Sql); }
                    sb.Append(" END");
                    return R(sb.ToString(), t);
                }
            case Func f: return EmitFunc(f, scope);
        }
        throw new SqlError("Unsupported expression " + e.GetType().Name);
    }

    E2 EmitVar(string name)
    {
        switch (name.ToUpperInvariant())
        {
            case "@@ROWCOUNT": return R(RowCount.ToString(CultureInfo.InvariantCulture), SqlType.Int);
            case "@@IDENTITY": return R("last_insert_rowid()", SqlType.Dec(38, 0));
            case "@@ERROR": return R(LastErrorNumber.ToString(CultureInfo.InvariantCulture), SqlType.Int);
            case "@@TRANCOUNT": return R(TranCount.ToString(CultureInfo.InvariantCulture), SqlType.Int);
            case "@@SPID": return R(Spid.ToString(CultureInfo.InvariantCulture), SqlType.Int);
            case "@@VERSION": return R("'Microsoft SQL Server stand-in (SQLite)'", SqlType.String);
            case "@@SERVERNAME": return R("'localhost'", SqlType.String);
        }
        var v = FindVar(name);
        if (v == null) throw new SqlError($"Must declare the scalar variable \"{name}\".", 137);
        UsedVars.Add(name);
        return R(name.Replace("@", "@_v_").Replace("#", "_h_").Replace("$", "_d_"), v.T);
    }

    E2 EmitBin(Bin b, Scope scope)
    {
        var l = Emit(b.L, scope); var r = Emit(b.R, scope);
        string op = b.Op;
        if (op == "AND" || op == "OR") return R("(" + l.Sql + " " + op + " " + r.Sql + ")", SqlType.Bit);
        if (CompOps.Contains(op))
        {
            var (ls, rs) = CoercePair(l, r);
            if (op == "!<") op = ">="; else if (op == "!>") op = "<="; else if (op == "!=") op = "<>";
            return R(ls + " " + op + " " + rs, SqlType.Bit);
        }
        if (l.IsNullLit || r.IsNullLit) return R("NULL", l.IsNullLit ? r.T : l.T);
        if (op == "+" || op == "-")
        {
            if (l.T.Kind == TypeKind.DateTime && (r.T.IsNumeric || r.T.Kind == TypeKind.Unknown))
                return R($"tsql_dateadd('day', {(op == "-" ? "-(" + r.Sql + ")" : r.Sql)}, {l.Sql})", SqlType.DateTime);
            if (op == "+" && r.T.Kind == TypeKind.DateTime && l.T.IsNumeric) return R($"tsql_dateadd('day', {l.Sql}, {r.Sql})", SqlType.DateTime);
            if (op == "-" && l.T.Kind == TypeKind.DateTime && r.T.Kind == TypeKind.DateTime)
                return R($"tsql_dateadd('day', 0, julianday({l.Sql}) - julianday({r.Sql}))", SqlType.DateTime);
        }
        if (op == "+")
        {
            bool ls = l.T.IsString || l.T.Kind == TypeKind.DateTime && r.T.IsString, rs = r.T.IsString;
            if ((ls && rs) || (ls && r.T.Kind == TypeKind.Unknown) || (rs && l.T.Kind == TypeKind.Unknown))
            {
                int len = l.T.Len < 0 || r.T.Len < 0 ? -1 : l.T.Len + r.T.Len;
                return R("(" + StrSql(l) + " || " + StrSql(r) + ")", new SqlType { Kind = TypeKind.String, Len = len == 0 ? 8000 : Math.Min(len, 8000) });
            }
            if (l.T.Kind == TypeKind.Unknown && r.T.Kind == TypeKind.Unknown)
                return R("tsql_plus(" + l.Sql + ", " + r.Sql + ")", SqlType.Unknown);
            return R("(" + NumSql(l) + " + " + NumSql(r) + ")", NumResult(l.T, r.T));
        }
        if (op == "^") return R($"(({l.Sql}) | ({r.Sql})) - (({l.Sql}) & ({r.Sql}))", SqlType.Int);
        if (op == "/")
        {
            var t = NumResult(l.T, r.T);
            if (t.Kind == TypeKind.Decimal) t = SqlType.Dec(38, Math.Max(6, t.S));
            if (l.T.Kind is TypeKind.Int or TypeKind.BigInt && r.T.Kind is TypeKind.Int or TypeKind.BigInt)
                return R("(" + l.Sql + " / " + r.Sql + ")", t);
            return R("(CAST(" + NumSql(l) + " AS REAL) / " + NumSql(r) + ")", t);
        }
        return R("(" + NumSql(l) + " " + op + " " + NumSql(r) + ")", op == "&" || op == "|" ? SqlType.Int : NumResult(l.T, r.T));
    }

    static string StrSql(E2 e) => e.T.Kind == TypeKind.DateTime ? $"tsql_convert({e.Sql}, 'varchar(30)', 0, 'datetime')" : e.T.IsNumeric ? "tsql_str(" + e.Sql + ")" : e.Sql;
    static string NumSql(E2 e) => e.IsStrLit ? NumFromString(e) : e.Sql;

    static readonly HashSet<string> Aggregates = new(StringComparer.OrdinalIgnoreCase) { "COUNT", "COUNT_BIG", "SUM", "AVG", "MIN", "MAX", "ROW_NUMBER", "RANK", "DENSE_RANK", "NTILE" };

    E2 EmitFunc(Func f, Scope scope)
    {
        if (f.NameParts.Count > 1 && !f.NameParts[0].Equals("sys", StringComparison.OrdinalIgnoreCase))
            throw new SqlError($"Cannot find either column \"{f.NameParts[0]}\" or the user-defined function or aggregate \"{string.Join(".", f.NameParts)}\" (user-defined functions are not supported by the SQL stand-in).", 4121);
        var a = f.Args.Select(x => Emit(x, scope)).ToList();
        string A(int i) => a[i].Sql;
        void N(int n) { if (a.Count < n) throw new SqlError($"The {f.Name} function requires {n} argument(s).", 174); }
        E2 res;
        switch (f.Name)
        {
            case "ISNULL":
                N(2);
                {
                    var t = a[0].T.Kind != TypeKind.Unknown ? a[0].T : a[1].T;
                    res = R($"ifnull({A(0)}, {Coerce(a[1].IsStrLit && t.IsNumeric ? NumFromString(a[1]) : A(1), a[1].T, t.Kind is TypeKind.DateTime or TypeKind.Bit ? t : null)})", t);
                    break;
                }
            case "COALESCE": res = R("coalesce(" + string.Join(", ", a.Select(x => x.Sql)) + ")", a.Select(x => x.T).Aggregate(SqlType.Unknown, Wider)); break;
            case "NULLIF": N(2); res = R($"nullif({A(0)}, {A(1)})", a[0].T); break;
            case "IIF": N(3); res = R($"CASE WHEN {A(0)} THEN {A(1)} ELSE {A(2)} END", Wider(a[1].T, a[2].T)); break;
            // All three give the same tsql_now() value, whereas in SQL Server GETUTCDATE differs
            // from GETDATE by the server's time-zone offset and SYSDATETIME returns datetime2.
            case "GETDATE": case "SYSDATETIME": case "GETUTCDATE": res = R("tsql_now()", SqlType.DateTime); break;
            case "DATEADD": N(3); res = R($"tsql_dateadd({A(0)}, {A(1)}, {A(2)})", SqlType.DateTime); break;
            // DATEDIFF_BIG is typed int here; SQL Server returns bigint.
            case "DATEDIFF": case "DATEDIFF_BIG": N(3); res = R($"tsql_datediff({A(0)}, {A(1)}, {A(2)})", SqlType.Int); break;
            case "DATEPART": N(2); res = R($"tsql_datepart({A(0)}, {A(1)})", SqlType.Int); break;
            // Returns the same number as DATEPART, turned into text, where SQL Server's DATENAME
            // gives names such as the month's name.
            case "DATENAME": N(2); res = R($"tsql_str(tsql_datepart({A(0)}, {A(1)}))", SqlType.String); break;
            case "YEAR": case "MONTH": case "DAY": N(1); res = R($"tsql_datepart('{f.Name.ToLowerInvariant()}', {A(0)})", SqlType.Int); break;
            case "LEN": N(1); res = R($"tsql_len({A(0)})", SqlType.Int); break;
            case "DATALENGTH": N(1); res = R($"length(CAST({A(0)} AS BLOB))", SqlType.Int); break;
            case "LEFT": N(2); res = R($"tsql_left({A(0)}, {A(1)})", StrT(a[0].T)); break;
            case "RIGHT": N(2); res = R($"tsql_right({A(0)}, {A(1)})", StrT(a[0].T)); break;
            case "SUBSTRING": N(3); res = R($"tsql_substring({A(0)}, {A(1)}, {A(2)})", StrT(a[0].T)); break;
            case "REPLACE": N(3); res = R($"tsql_replace({A(0)}, {A(1)}, {A(2)})", SqlType.String); break;
            case "CHARINDEX": N(2); res = R($"tsql_charindex({A(0)}, {A(1)}, {(a.Count > 2 ? A(2) : "NULL")})", SqlType.Int); break;
            case "REPLICATE": N(2); res = R($"tsql_replicate({A(0)}, {A(1)})", SqlType.String); break;
            case "SPACE": N(1); res = R($"tsql_replicate(' ', {A(0)})", SqlType.String); break;
            case "UPPER": case "LOWER": N(1); res = R($"{f.Name.ToLowerInvariant()}({A(0)})", StrT(a[0].T)); break;
            case "LTRIM": case "RTRIM": case "TRIM": N(1); res = R($"{f.Name.ToLowerInvariant()}({A(0)}, ' ')", StrT(a[0].T)); break;
            case "REVERSE": N(1); res = R($"tsql_reverse({A(0)})", StrT(a[0].T)); break;
            case "CONCAT": res = R("(" + string.Join(" || ", a.Select(x => "ifnull(" + StrSql(x) + ", '')")) + ")", SqlType.String); break;
            case "STR": N(1); res = R($"tsql_str({A(0)})", SqlType.String); break;
            case "ABS": N(1); res = R($"abs({A(0)})", a[0].T); break;
            case "SIGN": N(1); res = R($"sign({A(0)})", a[0].T); break;
            // A third argument of ROUND is ignored, so the truncating form of SQL Server's ROUND
            // rounds instead.
            case "ROUND": N(2); res = R($"tsql_round({A(0)}, {A(1)})", a[0].T); break;
            case "CEILING": N(1); res = R($"tsql_ceiling({A(0)})", a[0].T.Kind == TypeKind.Decimal ? SqlType.Dec(a[0].T.P, 0) : a[0].T); break;
            case "FLOOR": N(1); res = R($"tsql_floor({A(0)})", a[0].T.Kind == TypeKind.Decimal ? SqlType.Dec(a[0].T.P, 0) : a[0].T); break;
            // NEWID is typed as a 36-character string rather than SQL Server's uniqueidentifier.
            case "NEWID": res = R("tsql_newid()", new SqlType { Kind = TypeKind.String, Len = 36 }); break;
            case "DB_ID": res = R($"tsql_db_id({(a.Count > 0 ? A(0) : SqlStr(Catalog))})", SqlType.Int); break;
            // Any argument is ignored and the current catalog is returned, whereas SQL Server's
            // DB_NAME(id) names the database with that id.
            case "DB_NAME": res = R(SqlStr(Catalog), SqlType.String); break;
            case "OBJECT_ID": N(1); res = R($"tsql_object_id({A(0)})", SqlType.Int); break;
            // IDENT_CURRENT ignores its table argument and, like SCOPE_IDENTITY, returns SQLite's
            // last_insert_rowid(). SQL Server returns the named table's last identity value from
            // any session.
            case "SCOPE_IDENTITY": case "IDENT_CURRENT": res = R("last_insert_rowid()", SqlType.Dec(38, 0)); break;
            case "ISNUMERIC": N(1); res = R($"tsql_isnumeric({A(0)})", SqlType.Int); break;
            case "ERROR_MESSAGE": res = R(SqlStr(LastErrorMessage ?? ""), SqlType.String); break;
            case "ERROR_NUMBER": res = R(LastErrorNumber.ToString(CultureInfo.InvariantCulture), SqlType.Int); break;
            // Severity and state are fixed values, whereas SQL Server reports those of the caught
            // error.
            case "ERROR_SEVERITY": res = R("16", SqlType.Int); break;
            case "ERROR_STATE": res = R("1", SqlType.Int); break;
            case "COUNT": case "COUNT_BIG":
                res = R("count(" + (f.StarArg ? "*" : (f.Distinct ? "DISTINCT " : "") + A(0)) + ")", f.Name == "COUNT" ? SqlType.Int : SqlType.BigInt); break;
            case "SUM":
                {
                    N(1); var t = a[0].T;
                    // SUM over a string column is accepted and typed float; SQL Server rejects SUM
                    // on varchar and nvarchar operands with an error.
                    var rt = t.Kind switch { TypeKind.Decimal => SqlType.Dec(38, t.S), TypeKind.Bit => SqlType.Int, TypeKind.String => SqlType.Float, _ => t };
                    res = R("sum(" + (f.Distinct ? "DISTINCT " : "") + A(0) + ")", rt); break;
                }
            case "AVG":
                {
                    N(1); var t = a[0].T; string s = "avg(" + (f.Distinct ? "DISTINCT " : "") + A(0) + ")";
                    if (t.Kind is TypeKind.Int or TypeKind.BigInt) { res = R("CAST(" + s + " AS INTEGER)", t); break; }
                    res = R(s, t.Kind == TypeKind.Decimal ? SqlType.Dec(38, Math.Max(6, t.S)) : t.Kind == TypeKind.Unknown ? SqlType.Unknown : SqlType.Float); break;
                }
            case "MIN": case "MAX": N(1); res = R(f.Name.ToLowerInvariant() + "(" + A(0) + ")", a[0].T); break;
            case "ROW_NUMBER": case "RANK": case "DENSE_RANK": res = R(f.Name.ToLowerInvariant() + "()", SqlType.BigInt); break;
            case "NTILE": N(1); res = R("ntile(" + A(0) + ")", SqlType.BigInt); break;
            default:
                throw new SqlError($"'{f.Name}' is not a recognized built-in function name (SQL stand-in).", 195);
        }
        if (f.HasOver)
        {
            var parts = new List<string>();
            if (f.PartitionBy != null) parts.Add("PARTITION BY " + string.Join(", ", f.PartitionBy.Select(x => Emit(x, scope).Sql)));
            if (f.OverOrder != null) parts.Add("ORDER BY " + string.Join(", ", f.OverOrder.Select(o => Emit(o.E, scope).Sql + (o.Desc ? " DESC" : ""))));
            res.Sql += " OVER (" + string.Join(" ", parts) + ")";
        }
        return res;
    }

    static SqlType StrT(SqlType t) => t.IsString ? t : SqlType.String;
}
