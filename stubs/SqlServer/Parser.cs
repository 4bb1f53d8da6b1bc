// SQL Server stand-in for AutoScaleWeb (tests and start only; the data lives in SQLite).
// Parser.cs: T-SQL tokenizer, syntax tree and recursive-descent parser for the subset of T-SQL
// that the DAL (006_AutoScaleWebDAL) and the scripts under database/ send.
using System.Text;

namespace SqlServerStandIn;

/// <summary>
/// Turns a T-SQL batch into a tree of statement and expression nodes. The constructor lexes the
/// whole text into a token list that always ends with an EOF token. ParseBatch then walks a single
/// cursor through that list by recursive descent, and each statement records its starting line.
/// Expressions bind OR loosest, then AND, NOT, the comparison forms, additive and bitwise
/// operators, multiplicative operators, unary signs and primaries. CREATE PROCEDURE, VIEW, FUNCTION
/// and TRIGGER keep raw source text and consume the rest of the batch. Failures raise SqlError: 105
/// for unclosed quotes and 102 for syntax errors.
/// </summary>
public class SqlError : Exception
{
    public int Number; public int Line;
    public SqlError(string msg, int number = 50000) : base(msg) { Number = number; }
}

public enum TK { Ident, QIdent, Str, Num, Var, Op, EOF }

public class Token
{
    public TK Kind; public string Text; public int Pos; public int End; public int Line;
    public bool Is(string kw) => (Kind == TK.Ident || Kind == TK.Op) && string.Equals(Text, kw, StringComparison.OrdinalIgnoreCase);
    public override string ToString() => Kind == TK.EOF ? "end of batch" : Text;
}

public static class Lexer
{
    public static List<Token> Lex(string s)
    {
        var list = new List<Token>();
        int i = 0, line = 1, n = s.Length;
        while (true)
        {
            // whitespace and comments
            while (i < n)
            {
                char c = s[i];
                if (c == '\n') { line++; i++; }
                else if (char.IsWhiteSpace(c)) i++;
                else if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; }
                else if (c == '/' && i + 1 < n && s[i + 1] == '*')
                {
                    int depth = 0;
                    while (i < n)
                    {
                        if (s[i] == '/' && i + 1 < n && s[i + 1] == '*') { depth++; i += 2; }
                        else if (s[i] == '*' && i + 1 < n && s[i + 1] == '/') { depth--; i += 2; if (depth == 0) break; }
                        else { if (s[i] == '\n') line++; i++; }
                    }
                }
                else break;
            }
            if (i >= n) { list.Add(new Token { Kind = TK.EOF, Text = "", Pos = n, End = n, Line = line }); return list; }
            int start = i; char ch = s[i];
            var t = new Token { Pos = start, Line = line };
            // The N prefix is skipped and an N'...' literal becomes the same Str token as a plain
            // '...' literal, so the tree cannot tell Unicode from non-Unicode strings, unlike SQL
            // Server, which types them as nvarchar and varchar.
            if (ch == '\'' || ((ch == 'N' || ch == 'n') && i + 1 < n && s[i + 1] == '\''))
            {
                if (ch != '\'') i++;
                i++; var sb = new StringBuilder();
                while (true)
                {
                    if (i >= n) throw new SqlError("Unclosed quotation mark after the character string '" + sb + "'.", 105);
                    if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; }
                    if (s[i] == '\n') line++;
                    sb.Append(s[i++]);
                }
                t.Kind = TK.Str; t.Text = sb.ToString();
            }
            else if (ch == '[' || ch == '"')
            {
                char close = ch == '[' ? ']' : '"'; i++; var sb = new StringBuilder();
                while (true)
                {
                    if (i >= n) throw new SqlError("Unclosed quoted identifier.", 105);
                    if (s[i] == close) { if (i + 1 < n && s[i + 1] == close) { sb.Append(close); i += 2; continue; } i++; break; }
                    sb.Append(s[i++]);
                }
                t.Kind = TK.QIdent; t.Text = sb.ToString();
            }
            else if (char.IsDigit(ch) || (ch == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
            {
                if (ch == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
                { i += 2; while (i < n && Uri.IsHexDigit(s[i])) i++; }
                else
                {
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || ((s[i + 1] == '-' || s[i + 1] == '+') && i + 2 < n && char.IsDigit(s[i + 2]))))
                    { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                }
                t.Kind = TK.Num; t.Text = s.Substring(start, i - start);
            }
            else if (ch == '@')
            {
                i++; if (i < n && s[i] == '@') i++;
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '@' || s[i] == '#' || s[i] == '$')) i++;
                t.Kind = TK.Var; t.Text = s.Substring(start, i - start);
            }
            else if (char.IsLetter(ch) || ch == '_' || ch == '#' || ch > 127)
            {
                i++;
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '@' || s[i] == '$' || (s[i] > 127 && !char.IsWhiteSpace(s[i])))) i++;
                t.Kind = TK.Ident; t.Text = s.Substring(start, i - start);
            }
            else
            {
                i++;
                string op = ch.ToString();
                if (i < n)
                {
                    string two = s.Substring(start, 2);
                    if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "!<" || two == "!>" || two == "+=" || two == "-=" || two == "*=" || two == "/=" || two == "||")
                    { op = two; i++; }
                    else if (ch == '!')
                    {   // "! =" with blanks between (accepted by SQL Server)
                        int j = i; while (j < n && (s[j] == ' ' || s[j] == '\t')) j++;
                        if (j < n && s[j] == '=') { op = "!="; i = j + 1; }
                    }
                }
                t.Kind = TK.Op; t.Text = op;
            }
            t.End = i;
            list.Add(t);
        }
    }
}

// ---------------------------------------------------------------- syntax tree
public class TypeSpec
{
    public string Name; public int? P; public int? S; public bool Max;
    public override string ToString() => Name + (Max ? "(max)" : P.HasValue ? "(" + P + (S.HasValue ? "," + S : "") + ")" : "");
}

public abstract class Expr { }
public class Lit : Expr { public string Value; public bool IsString; public bool IsNull; public bool IsNumber; }
public class VarRef : Expr { public string Name; }
public class ColRef : Expr { public List<string> Parts; }
public class Star : Expr { public string Qualifier; }
public class Func : Expr
{
    public string Name; public List<string> NameParts; public List<Expr> Args = new(); public bool Distinct; public bool StarArg;
    public List<Expr> PartitionBy; public List<OrderItem> OverOrder; public bool HasOver;
}
public class CastE : Expr { public Expr E; public TypeSpec T; public Expr Style; public bool Try; }
public class Bin : Expr { public string Op; public Expr L, R; }
public class Unary : Expr { public string Op; public Expr E; }
public class CaseE : Expr { public Expr Operand; public List<(Expr When, Expr Then)> Whens = new(); public Expr Else; }
public class SubQ : Expr { public Query Q; }
public class ExistsE : Expr { public Query Q; }
public class InE : Expr { public Expr E; public bool Not; public List<Expr> List; public Query Q; }
public class BetweenE : Expr { public Expr E, Lo, Hi; public bool Not; }
public class LikeE : Expr { public Expr E, Pattern, Escape; public bool Not; }
public class IsNullE : Expr { public Expr E; public bool Not; }
public class CollateE : Expr { public Expr E; public string Collation; }
public class Paren : Expr { public Expr E; }

public class OrderItem { public Expr E; public bool Desc; }
public class SelectItem { public Expr E; public string Alias; public string AssignVar; }
public class Cte { public string Name; public List<string> Cols; public Query Q; }

public abstract class QueryBody { }
public class QuerySpec : QueryBody
{
    public bool Distinct; public Expr Top; public bool TopPercent; public List<SelectItem> Items = new();
    public List<string> Into; public List<FromItem> From = new(); public Expr Where; public List<Expr> GroupBy; public Expr Having;
}
public class SetOp : QueryBody { public QueryBody L, R; public string Op; }
public class ParenQuery : QueryBody { public Query Q; }
public class Query { public List<Cte> Ctes; public QueryBody Body; public List<OrderItem> OrderBy; }

public abstract class FromItem { }
public class TableRef : FromItem { public List<string> Parts; public string Alias; }
public class DerivedRef : FromItem { public Query Q; public string Alias; public List<string> ColAliases; }
public class JoinRef : FromItem { public FromItem L, R; public string Type; public Expr On; }

public abstract class Stmt { public int Line; }
public class SelectStmt : Stmt { public Query Q; }
public class InsertStmt : Stmt
{
    public List<Cte> Ctes; public List<string> Target; public List<string> Cols; public List<List<Expr>> Values; public Query Q; public ExecStmt Exec; public bool DefaultValues;
}
public class Assign { public List<string> Col; public string Var; public string Op; public Expr E; }
public class UpdateStmt : Stmt { public List<Cte> Ctes; public List<string> Target; public List<Assign> Sets = new(); public List<FromItem> From; public Expr Where; public Expr Top; }
public class DeleteStmt : Stmt { public List<Cte> Ctes; public List<string> Target; public List<FromItem> From; public Expr Where; public Expr Top; }
public class DeclareStmt : Stmt { public List<(string Name, TypeSpec T, Expr Init)> Vars = new(); }
public class SetVarStmt : Stmt { public string Var; public string Op; public Expr E; }
public class SetOptionStmt : Stmt { public string Option; public List<string> Table; public bool On; }
public class IfStmt : Stmt { public Expr Cond; public Stmt Then, Else; }
public class WhileStmt : Stmt { public Expr Cond; public Stmt Body; }
public class BlockStmt : Stmt { public List<Stmt> Body = new(); }
public class TryStmt : Stmt { public List<Stmt> Try = new(), Catch = new(); }
public class ExecStmt : Stmt { public List<string> Proc; public string ReturnVar; public List<(string Name, Expr E, bool Output)> Args = new(); public Expr Dynamic; }
public class UseStmt : Stmt { public string Db; }
public class TranStmt : Stmt { public string Kind; }
public class ReturnStmt : Stmt { public Expr E; }
public class BreakStmt : Stmt { public bool Continue; }
public class RaiseStmt : Stmt { public Expr Msg; public Expr Severity; public List<Expr> Args = new(); public Expr Number; }
public class PrintStmt : Stmt { public Expr E; }
public class NoopStmt : Stmt { public string What; }
public class CreateDbStmt : Stmt { public string Name; }
public class DropStmt : Stmt { public string Kind; public List<List<string>> Names = new(); public bool IfExists; }
public class TruncateStmt : Stmt { public List<string> Table; }
public class ColumnDef
{
    public string Name; public TypeSpec T; public bool Identity; public bool NotNull; public Expr Default; public bool PrimaryKey; public bool Unique;
    public string Collation;
}
public class CreateTableStmt : Stmt { public List<string> Name; public List<ColumnDef> Cols = new(); public List<string> PrimaryKey; public List<List<string>> Uniques = new(); }
public class AlterAddColumnStmt : Stmt { public List<string> Table; public List<ColumnDef> Cols = new(); }
public class CreateIndexStmt : Stmt { public string Name; public List<string> Table; public List<string> Cols; public bool Unique; }
public class CreateObjStmt : Stmt { public string Kind; public List<string> Name; public string Text; public string BodyText; public List<ProcParam> Params; public List<string> Target; public bool Alter; }
public class ProcParam { public string Name; public TypeSpec T; public Expr Default; public bool Output; }

// ---------------------------------------------------------------- parser
public class Parser
{
    readonly List<Token> t; int p; readonly string src;
    public Parser(string text) { src = text; t = Lexer.Lex(text); }

    static readonly HashSet<string> Reserved = new(StringComparer.OrdinalIgnoreCase) {
        "SELECT","FROM","WHERE","GROUP","ORDER","HAVING","UNION","ALL","EXCEPT","INTERSECT","INTO","ON","JOIN","INNER","LEFT","RIGHT",
        "FULL","OUTER","CROSS","AND","OR","NOT","AS","SET","VALUES","INSERT","UPDATE","DELETE","DECLARE","IF","ELSE","BEGIN","END",
        "WHILE","EXEC","EXECUTE","RETURN","CASE","WHEN","THEN","IS","NULL","LIKE","IN","BETWEEN","EXISTS","WITH","USE","CREATE",
        "DROP","TRUNCATE","ALTER","PRINT","GO","APPLY","BY","DESC","ASC","TOP","DISTINCT","COLLATE","OVER","RAISERROR","COMMIT",
        "ROLLBACK","GRANT","FOR","BREAK","CONTINUE","ESCAPE","OPTION","THROW","MERGE","DENY","REVOKE","CHECKPOINT","DBCC","PIVOT" };
    static readonly HashSet<string> StmtStart = new(StringComparer.OrdinalIgnoreCase) {
        "SELECT","INSERT","UPDATE","DELETE","DECLARE","SET","IF","ELSE","BEGIN","END","WHILE","EXEC","EXECUTE","RETURN","USE","CREATE",
        "DROP","TRUNCATE","ALTER","PRINT","WITH","COMMIT","ROLLBACK","RAISERROR","THROW","GRANT","DENY","REVOKE","BREAK","CONTINUE","GO","CHECKPOINT","DBCC" };

    Token Cur => t[p];
    Token Peek(int k = 1) => t[Math.Min(p + k, t.Count - 1)];
    bool Is(string kw) => Cur.Is(kw);
    bool Accept(string kw) { if (Cur.Is(kw)) { p++; return true; } return false; }
    void Expect(string kw) { if (!Accept(kw)) throw Err("Incorrect syntax near '" + Cur + "', expected '" + kw + "'."); }
    SqlError Err(string msg) => new SqlError(msg + " (line " + Cur.Line + ")", 102);
    bool AtEnd => Cur.Kind == TK.EOF;

    public List<Stmt> ParseBatch()
    {
        var list = new List<Stmt>();
        while (!AtEnd)
        {
            if (Accept(";")) continue;
            list.Add(ParseStatement());
        }
        return list;
    }

    bool IsName => Cur.Kind == TK.Ident || Cur.Kind == TK.QIdent;
    bool IsAliasToken => Cur.Kind == TK.QIdent || Cur.Kind == TK.Str || (Cur.Kind == TK.Ident && !Reserved.Contains(Cur.Text) && !Cur.Text.StartsWith("#") && !IsHint(Cur.Text));
    static bool IsHint(string s) => s.Equals("NOLOCK", StringComparison.OrdinalIgnoreCase);

    string Name()
    {
        if (!IsName) throw Err("Incorrect syntax near '" + Cur + "', expected a name.");
        return t[p++].Text;
    }

    List<string> MultiName()
    {
        var parts = new List<string>();
        if (Is(".")) parts.Add(""); else parts.Add(Name());
        while (Is("."))
        {
            p++;
            if (Is(".")) { parts.Add(""); continue; }
            parts.Add(Name());
        }
        return parts;
    }

    Stmt ParseStatement()
    {
        int line = Cur.Line;
        var s = ParseStatementInner();
        s.Line = line;
        Accept(";");
        return s;
    }

    Stmt ParseStatementInner()
    {
        var c = Cur;
        if (c.Kind == TK.Op && c.Text == "(") return new SelectStmt { Q = ParseQuery() };
        if (c.Kind != TK.Ident) throw Err("Incorrect syntax near '" + c + "'.");
        string kw = c.Text.ToUpperInvariant();
        switch (kw)
        {
            case "SELECT": return new SelectStmt { Q = ParseQuery() };
            case "WITH":
                {
                    var ctes = ParseCtes();
                    if (Is("SELECT") || Is("(")) { var q = ParseQuery(); q.Ctes = ctes; return new SelectStmt { Q = q }; }
                    if (Is("INSERT")) { var s = ParseInsert(); s.Ctes = ctes; return s; }
                    if (Is("UPDATE")) { var s = ParseUpdate(); s.Ctes = ctes; return s; }
                    if (Is("DELETE")) { var s = ParseDelete(); s.Ctes = ctes; return s; }
                    throw Err("Incorrect syntax near '" + Cur + "'.");
                }
            case "INSERT": return ParseInsert();
            case "UPDATE": return ParseUpdate();
            case "DELETE": return ParseDelete();
            case "DECLARE":
                {
                    p++; var d = new DeclareStmt();
                    do
                    {
                        if (Cur.Kind != TK.Var) throw Err("Incorrect syntax near '" + Cur + "'.");
                        string v = t[p++].Text; Accept("AS");
                        // Table variables and cursor variables are refused with an error here,
                        // while SQL Server accepts DECLARE @x TABLE (...) and DECLARE @x CURSOR.
                        if (Is("CURSOR") || Is("TABLE")) throw Err("DECLARE " + Cur.Text + " is not supported by the SQL stand-in.");
                        var ts = ParseType(); Expr init = null;
                        if (Accept("=")) init = ParseExpr();
                        d.Vars.Add((v, ts, init));
                    } while (Accept(","));
                    return d;
                }
            case "SET":
                {
                    p++;
                    if (Cur.Kind == TK.Var)
                    {
                        string v = t[p++].Text; string op = Cur.Text;
                        if (op == "=" || op == "+=" || op == "-=" || op == "*=" || op == "/=") p++; else throw Err("Incorrect syntax near '" + Cur + "'.");
                        return new SetVarStmt { Var = v, Op = op, E = ParseExpr() };
                    }
                    var o = new SetOptionStmt { Option = Name().ToUpperInvariant() };
                    if (o.Option == "IDENTITY_INSERT") { o.Table = MultiName(); o.On = Accept("ON"); if (!o.On) Accept("OFF"); return o; }
                    // After SET TRANSACTION, the following words, such as ISOLATION LEVEL READ
                    // COMMITTED, are consumed but not recorded, so the chosen level is lost,
                    // unlike SQL Server, which changes the session's isolation level.
                    if (o.Option == "TRANSACTION") { while (IsName && !StmtStart.Contains(Cur.Text)) p++; return o; }
                    // SET NOCOUNT ON, SET ANSI_NULLS ON, SET DATEFORMAT ymd, SET LANGUAGE x, ...
                    while (Accept(",")) Name();
                    if (!AtEnd && (Cur.Kind == TK.Ident || Cur.Kind == TK.Num || Cur.Kind == TK.Str)) { o.On = Cur.Is("ON"); p++; }
                    return o;
                }
            case "IF":
                {
                    p++; var s = new IfStmt { Cond = ParseExpr() };
                    s.Then = ParseStatement();
                    if (Accept("ELSE")) s.Else = ParseStatement();
                    return s;
                }
            case "WHILE": { p++; var s = new WhileStmt { Cond = ParseExpr() }; s.Body = ParseStatement(); return s; }
            case "BREAK": p++; return new BreakStmt();
            case "CONTINUE": p++; return new BreakStmt { Continue = true };
            case "BEGIN":
                {
                    p++;
                    if (Accept("TRAN") || Accept("TRANSACTION")) { if (IsName && !StmtStart.Contains(Cur.Text)) p++; return new TranStmt { Kind = "BEGIN" }; }
                    if (Accept("TRY"))
                    {
                        var tr = new TryStmt();
                        while (!(Is("END") && Peek().Is("TRY"))) { if (AtEnd) throw Err("END TRY expected."); if (Accept(";")) continue; tr.Try.Add(ParseStatement()); }
                        p += 2; Accept(";"); Expect("BEGIN"); Expect("CATCH");
                        while (!(Is("END") && Peek().Is("CATCH"))) { if (AtEnd) throw Err("END CATCH expected."); if (Accept(";")) continue; tr.Catch.Add(ParseStatement()); }
                        p += 2; return tr;
                    }
                    var b = new BlockStmt();
                    while (!Is("END")) { if (AtEnd) throw Err("END expected."); if (Accept(";")) continue; b.Body.Add(ParseStatement()); }
                    p++; return b;
                }
            case "COMMIT": case "ROLLBACK":
                {
                    p++; if (Accept("TRAN") || Accept("TRANSACTION") || Accept("WORK")) { }
                    if (IsName && !StmtStart.Contains(Cur.Text)) p++;
                    return new TranStmt { Kind = kw };
                }
            case "EXEC": case "EXECUTE": p++; return ParseExecBody();
            case "RETURN":
                {
                    p++; Expr e = null;
                    if (!AtEnd && !Is(";") && !(Cur.Kind == TK.Ident && StmtStart.Contains(Cur.Text)) && !Is("END")) e = ParseExpr();
                    return new ReturnStmt { E = e };
                }
            case "USE": p++; return new UseStmt { Db = Name() };
            case "PRINT": p++; return new PrintStmt { E = ParseExpr() };
            case "RAISERROR":
                {
                    p++; Expect("("); var r = new RaiseStmt { Msg = ParseExpr() }; Expect(","); r.Severity = ParseExpr();
                    while (Accept(",")) r.Args.Add(ParseExpr());
                    Expect(")"); if (Accept("WITH")) { Name(); while (Accept(",")) Name(); }
                    // The state argument of RAISERROR is parsed and then removed, and the WITH
                    // options are read and discarded, so neither reaches the tree, whereas SQL
                    // Server carries both into the raised error.
                    if (r.Args.Count > 0) r.Args.RemoveAt(0); // state
                    return r;
                }
            case "THROW":
                {
                    p++; var r = new RaiseStmt();
                    if (!AtEnd && !Is(";") && !Is("END")) { r.Number = ParseExpr(); Expect(","); r.Msg = ParseExpr(); Expect(","); ParseExpr(); }
                    return r;
                }
            case "TRUNCATE": p++; Expect("TABLE"); return new TruncateStmt { Table = MultiName() };
            case "DROP":
                {
                    p++; var d = new DropStmt { Kind = Name().ToUpperInvariant() };
                    if (d.Kind == "PROC") d.Kind = "PROCEDURE";
                    if (Is("IF") && Peek().Is("EXISTS")) { p += 2; d.IfExists = true; }
                    do { d.Names.Add(MultiName()); if (d.Kind == "INDEX" && Accept("ON")) MultiName(); } while (Accept(","));
                    return d;
                }
            case "CREATE": case "ALTER": return ParseCreate();
            // GO becomes a statement of its own here and a following count is skipped, unlike SQL
            // Server, which rejects GO because it is a batch separator handled by client tools,
            // where GO n repeats the batch n times.
            case "GO": p++; if (Cur.Kind == TK.Num) p++; return new NoopStmt { What = "GO" };
            default:
                // GRANT, DENY, REVOKE, CHECKPOINT and DBCC are skipped without being parsed and
                // leave only a NoopStmt naming the keyword, whereas SQL Server executes them.
                if (kw == "GRANT" || kw == "DENY" || kw == "REVOKE" || kw == "CHECKPOINT" || kw == "DBCC")
                { SkipStatement(); return new NoopStmt { What = kw }; }
                // a procedure name alone as the first statement of a batch
                if (p == 0) return ParseExecBody();
                throw Err("Incorrect syntax near '" + c + "'.");
        }
    }

    void SkipStatement()
    {
        p++; int depth = 0;
        while (!AtEnd)
        {
            if (Is("(")) depth++; else if (Is(")")) depth--;
            else if (depth == 0 && (Is(";") || (Cur.Kind == TK.Ident && StmtStart.Contains(Cur.Text)))) break;
            p++;
        }
    }

    ExecStmt ParseExecBody()
    {
        var e = new ExecStmt();
        if (Is("("))
        {
            p++; e.Dynamic = ParseExpr(); Expect(")"); return e;
        }
        if (Cur.Kind == TK.Var && Peek().Is("=")) { e.ReturnVar = Cur.Text; p += 2; }
        if (Cur.Kind == TK.Var) { e.Dynamic = new VarRef { Name = t[p++].Text }; return e; }
        e.Proc = MultiName();
        if (AtEnd || Is(";") || (Cur.Kind == TK.Ident && StmtStart.Contains(Cur.Text) && !(Cur.Text.Equals("DEFAULT", StringComparison.OrdinalIgnoreCase)))) return e;
        do
        {
            string name = null;
            if (Cur.Kind == TK.Var && Peek().Is("=")) { name = Cur.Text; p += 2; }
            Expr v;
            if (Is("DEFAULT")) { p++; v = null; } else v = ParseExpr();
            bool output = Accept("OUTPUT") || Accept("OUT");
            e.Args.Add((name, v, output));
        } while (Accept(","));
        return e;
    }

    Stmt ParseCreate()
    {
        bool alter = Cur.Is("ALTER"); p++;
        if (Is("OR") && Peek().Is("ALTER")) { p += 2; alter = true; }
        bool unique = false;
        if (Accept("UNIQUE")) unique = true;
        Accept("CLUSTERED"); Accept("NONCLUSTERED");
        string what = Name().ToUpperInvariant();
        switch (what)
        {
            case "DATABASE":
                {
                    var name = Name();
                    if (alter) { SkipRestUntilStatement(); return new NoopStmt { What = "ALTER DATABASE" }; }
                    SkipRestUntilStatement();
                    return new CreateDbStmt { Name = name };
                }
            case "TABLE":
                if (alter) return ParseAlterTable();
                return ParseCreateTable();
            case "INDEX":
                {
                    var ci = new CreateIndexStmt { Unique = unique, Name = Name() }; Expect("ON"); ci.Table = MultiName(); Expect("(");
                    ci.Cols = new List<string>();
                    do { ci.Cols.Add(Name()); Accept("ASC"); Accept("DESC"); } while (Accept(","));
                    Expect(")");
                    SkipRestUntilStatement();
                    return ci;
                }
            case "PROC": case "PROCEDURE":
                {
                    int startPos = Cur.Pos;
                    var o = new CreateObjStmt { Kind = "PROCEDURE", Name = MultiName(), Alter = alter, Params = new List<ProcParam>() };
                    bool paren = Accept("(");
                    while (Cur.Kind == TK.Var)
                    {
                        var pp = new ProcParam { Name = t[p++].Text }; Accept("AS"); pp.T = ParseType();
                        if (Accept("=")) pp.Default = ParseExpr();
                        if (Accept("OUTPUT") || Accept("OUT")) pp.Output = true;
                        Accept("READONLY");
                        o.Params.Add(pp);
                        if (!Accept(",")) break;
                    }
                    if (paren) Expect(")");
                    if (Accept("WITH")) { Name(); while (Accept(",")) Name(); }
                    Expect("AS");
                    o.BodyText = src.Substring(Cur.Pos);
                    o.Text = src.Substring(startPos);
                    p = t.Count - 1;
                    return o;
                }
            case "VIEW":
                {
                    var o = new CreateObjStmt { Kind = "VIEW", Name = MultiName(), Alter = alter };
                    if (Accept("WITH")) { Name(); while (Accept(",")) Name(); }
                    Expect("AS");
                    o.BodyText = src.Substring(Cur.Pos).Trim();
                    p = t.Count - 1;
                    return o;
                }
            case "FUNCTION": case "TRIGGER":
                {
                    var o = new CreateObjStmt { Kind = what, Name = MultiName(), Alter = alter, BodyText = src.Substring(Cur.Pos) };
                    p = t.Count - 1;
                    return o;
                }
            case "SYNONYM":
                {
                    var o = new CreateObjStmt { Kind = "SYNONYM", Name = MultiName() }; Expect("FOR"); o.Target = MultiName();
                    return o;
                }
            default:
                // Any other CREATE or ALTER kind, such as SCHEMA, is skipped up to the next
                // statement keyword and leaves only a NoopStmt, while SQL Server creates or alters
                // that object.
                SkipRestUntilStatement();
                return new NoopStmt { What = "CREATE " + what };
        }
    }

    void SkipRestUntilStatement()
    {
        int depth = 0;
        while (!AtEnd)
        {
            if (Is("(")) depth++; else if (Is(")")) depth--;
            else if (depth == 0 && (Is(";") || (Cur.Kind == TK.Ident && StmtStart.Contains(Cur.Text)))) break;
            p++;
        }
    }

    Stmt ParseAlterTable()
    {
        var tbl = MultiName();
        if (Accept("ADD"))
        {
            // Constraints added through ALTER TABLE ADD are skipped unparsed and leave only a
            // NoopStmt, while SQL Server adds and enforces them.
            if (Is("CONSTRAINT") || Is("PRIMARY") || Is("FOREIGN") || Is("UNIQUE") || Is("CHECK") || Is("DEFAULT"))
            { SkipRestUntilStatement(); return new NoopStmt { What = "ALTER TABLE ADD CONSTRAINT" }; }
            var a = new AlterAddColumnStmt { Table = tbl };
            do { a.Cols.Add(ParseColumnDef(null)); } while (Accept(","));
            return a;
        }
        // Every ALTER TABLE form other than ADD column, such as ALTER COLUMN or DROP COLUMN, is
        // skipped and leaves only a NoopStmt, whereas SQL Server changes the table.
        SkipRestUntilStatement();
        return new NoopStmt { What = "ALTER TABLE" };
    }

    Stmt ParseCreateTable()
    {
        var ct = new CreateTableStmt { Name = MultiName() };
        Expect("(");
        while (true)
        {
            if (Is("CONSTRAINT") || Is("PRIMARY") || Is("UNIQUE") || Is("FOREIGN") || Is("CHECK") || Is("INDEX"))
                ParseTableConstraint(ct);
            else ct.Cols.Add(ParseColumnDef(ct));
            if (Accept(",")) { if (Is(")")) break; continue; }
            break;
        }
        Expect(")");
        while (Accept("ON") || Accept("TEXTIMAGE_ON")) Name();
        if (Accept("WITH")) SkipParens();
        return ct;
    }

    void SkipParens()
    {
        if (!Is("(")) return;
        int depth = 0;
        do { if (Is("(")) depth++; else if (Is(")")) depth--; p++; } while (depth > 0 && !AtEnd);
    }

    List<string> ColList()
    {
        Expect("("); var l = new List<string>();
        do { l.Add(Name()); Accept("ASC"); Accept("DESC"); } while (Accept(","));
        Expect(")"); return l;
    }

    void ParseTableConstraint(CreateTableStmt ct)
    {
        // Constraint names, FOREIGN KEY, CHECK and inline INDEX definitions are read and thrown
        // away, and only the PRIMARY KEY and UNIQUE column lists reach the tree, whereas SQL
        // Server creates and enforces all of them.
        if (Accept("CONSTRAINT")) Name();
        if (Accept("PRIMARY")) { Expect("KEY"); Accept("CLUSTERED"); Accept("NONCLUSTERED"); ct.PrimaryKey = ColList(); if (Accept("WITH")) SkipParens(); if (Accept("ON")) Name(); }
        else if (Accept("UNIQUE")) { Accept("CLUSTERED"); Accept("NONCLUSTERED"); ct.Uniques.Add(ColList()); if (Accept("WITH")) SkipParens(); if (Accept("ON")) Name(); }
        else if (Accept("FOREIGN")) { Expect("KEY"); ColList(); Expect("REFERENCES"); MultiName(); if (Is("(")) ColList(); SkipFkActions(); }
        else if (Accept("CHECK")) SkipParens();
        else if (Accept("INDEX")) { Name(); Accept("CLUSTERED"); Accept("NONCLUSTERED"); ColList(); }
        else throw Err("Incorrect syntax near '" + Cur + "'.");
    }

    void SkipFkActions()
    {
        while (Is("ON") && (Peek().Is("DELETE") || Peek().Is("UPDATE")))
        {
            p += 2;
            if (Accept("NO")) Expect("ACTION"); else if (Accept("SET")) { if (!Accept("NULL")) Accept("DEFAULT"); } else Accept("CASCADE");
        }
    }

    ColumnDef ParseColumnDef(CreateTableStmt ct)
    {
        var c = new ColumnDef { Name = Name(), T = ParseType() };
        while (true)
        {
            // The seed and increment of IDENTITY(seed, increment) are skipped, so the tree only
            // marks the column as an identity. Inline CHECK and REFERENCES clauses are also
            // dropped. SQL Server honours the seed and increment and enforces both constraints.
            if (Accept("IDENTITY")) { c.Identity = true; if (Is("(")) SkipParens(); }
            else if (Accept("NOT")) { Expect("NULL"); c.NotNull = true; }
            else if (Accept("NULL")) { }
            else if (Accept("CONSTRAINT")) Name();
            else if (Accept("DEFAULT")) c.Default = ParseExpr();
            else if (Accept("PRIMARY")) { Expect("KEY"); Accept("CLUSTERED"); Accept("NONCLUSTERED"); c.PrimaryKey = true; }
            else if (Accept("UNIQUE")) { Accept("CLUSTERED"); Accept("NONCLUSTERED"); c.Unique = true; }
            else if (Accept("COLLATE")) c.Collation = Name();
            else if (Accept("CHECK")) SkipParens();
            else if (Accept("REFERENCES")) { MultiName(); if (Is("(")) ColList(); SkipFkActions(); }
            else if (Accept("FOREIGN")) { Expect("KEY"); Expect("REFERENCES"); MultiName(); if (Is("(")) ColList(); SkipFkActions(); }
            else if (Accept("ROWGUIDCOL") || Accept("SPARSE")) { }
            else break;
        }
        return c;
    }

    public TypeSpec ParseType()
    {
        var ts = new TypeSpec { Name = Name().ToLowerInvariant() };
        if (Is(".")) { p++; ts.Name = Name().ToLowerInvariant(); }
        if (ts.Name == "double" && Accept("PRECISION")) ts.Name = "float";
        if (Accept("("))
        {
            if (Accept("MAX")) ts.Max = true;
            else
            {
                ts.P = int.Parse(t[p++].Text);
                if (Accept(",")) ts.S = int.Parse(t[p++].Text);
            }
            Expect(")");
        }
        return ts;
    }

    // ------------------------------------------------------------ DML
    InsertStmt ParseInsert()
    {
        p++; var s = new InsertStmt();
        Accept("INTO"); s.Target = MultiName();
        if (Accept("WITH")) SkipParens();
        if (Is("(") && !(Peek().Is("SELECT") || Peek().Is("WITH")))
        {
            p++; s.Cols = new List<string>();
            do { var mn = MultiName(); s.Cols.Add(mn[^1]); } while (Accept(","));
            Expect(")");
        }
        if (Accept("VALUES"))
        {
            s.Values = new List<List<Expr>>();
            do
            {
                Expect("("); var row = new List<Expr>();
                do { if (Is("DEFAULT")) { p++; row.Add(null); } else row.Add(ParseExpr()); } while (Accept(","));
                Expect(")"); s.Values.Add(row);
            } while (Accept(","));
        }
        else if (Is("DEFAULT")) { p++; Expect("VALUES"); s.DefaultValues = true; }
        else if (Is("EXEC") || Is("EXECUTE")) { p++; s.Exec = ParseExecBody(); }
        else s.Q = ParseQuery();
        return s;
    }

    UpdateStmt ParseUpdate()
    {
        p++; var s = new UpdateStmt();
        if (Accept("TOP")) { Expect("("); s.Top = ParseExpr(); Expect(")"); }
        s.Target = MultiName();
        if (Accept("WITH")) SkipParens();
        Expect("SET");
        do
        {
            var a = new Assign();
            if (Cur.Kind == TK.Var) a.Var = t[p++].Text;
            else a.Col = MultiName();
            a.Op = Cur.Text;
            if (a.Op == "=" || a.Op == "+=" || a.Op == "-=" || a.Op == "*=" || a.Op == "/=") p++; else throw Err("Incorrect syntax near '" + Cur + "'.");
            if (a.Var != null && IsName && Peek().Is("=") && !Peek(2).Is("="))
            {   // SET @v = col = expr
                a.Col = MultiName(); p++;
            }
            a.E = ParseExpr();
            s.Sets.Add(a);
        } while (Accept(","));
        if (Accept("FROM")) s.From = ParseFromList();
        if (Accept("WHERE")) s.Where = ParseExpr();
        return s;
    }

    DeleteStmt ParseDelete()
    {
        p++; var s = new DeleteStmt();
        if (Accept("TOP")) { Expect("("); s.Top = ParseExpr(); Expect(")"); }
        Accept("FROM");
        s.Target = MultiName();
        if (IsAliasToken && !Is("FROM") && !Is("WHERE")) p++; // DELETE FROM t alias (rare)
        if (Accept("WITH")) SkipParens();
        if (Accept("FROM")) s.From = ParseFromList();
        if (Accept("WHERE")) s.Where = ParseExpr();
        return s;
    }

    // ------------------------------------------------------------ queries
    List<Cte> ParseCtes()
    {
        Expect("WITH"); var l = new List<Cte>();
        do
        {
            var c = new Cte { Name = Name() };
            if (Is("(")) c.Cols = ColList();
            Expect("AS"); Expect("("); c.Q = ParseQuery(); Expect(")");
            l.Add(c);
        } while (Accept(","));
        return l;
    }

    public Query ParseQuery()
    {
        var q = new Query();
        if (Is("WITH")) q.Ctes = ParseCtes();
        q.Body = ParseQueryTerm();
        while (Is("UNION") || Is("EXCEPT") || Is("INTERSECT"))
        {
            string op = t[p++].Text.ToUpperInvariant();
            if (op == "UNION" && Accept("ALL")) op = "UNION ALL";
            q.Body = new SetOp { L = q.Body, Op = op, R = ParseQueryTerm() };
        }
        if (Is("ORDER") && Peek().Is("BY")) { p += 2; q.OrderBy = ParseOrderList(); }
        if (Is("OPTION")) { p++; SkipParens(); }
        return q;
    }

    QueryBody ParseQueryTerm()
    {
        if (Is("(")) { p++; var q = ParseQuery(); Expect(")"); return new ParenQuery { Q = q }; }
        Expect("SELECT");
        var s = new QuerySpec();
        if (Accept("DISTINCT")) s.Distinct = true; else Accept("ALL");
        if (Accept("TOP"))
        {
            if (Accept("(")) { s.Top = ParseExpr(); Expect(")"); } else s.Top = ParsePrimary();
            if (Accept("PERCENT")) s.TopPercent = true;
            // WITH TIES is consumed but not recorded, so TOP n here cannot return the extra tied
            // rows that SQL Server includes under ORDER BY.
            if (Is("WITH") && Peek().Is("TIES")) p += 2;
        }
        do { s.Items.Add(ParseSelectItem()); } while (Accept(","));
        if (Accept("INTO")) s.Into = MultiName();
        if (Accept("FROM")) s.From = ParseFromList();
        if (Accept("WHERE")) s.Where = ParseExpr();
        if (Is("GROUP") && Peek().Is("BY")) { p += 2; s.GroupBy = new List<Expr>(); do { s.GroupBy.Add(ParseExpr()); } while (Accept(",")); }
        if (Accept("HAVING")) s.Having = ParseExpr();
        return s;
    }

    SelectItem ParseSelectItem()
    {
        if (Is("*")) { p++; return new SelectItem { E = new Star() }; }
        if (Cur.Kind == TK.Var && Peek().Is("=")) { string v = Cur.Text; p += 2; return new SelectItem { AssignVar = v, E = ParseExpr() }; }
        if ((Cur.Kind == TK.QIdent || Cur.Kind == TK.Str || (Cur.Kind == TK.Ident && !Reserved.Contains(Cur.Text))) && Peek().Is("="))
        { string a = Cur.Text; p += 2; return new SelectItem { Alias = a, E = ParseExpr() }; }
        var it = new SelectItem { E = ParseExpr() };
        if (Accept("AS")) it.Alias = t[p++].Text;
        else if (IsAliasToken) it.Alias = t[p++].Text;
        return it;
    }

    List<OrderItem> ParseOrderList()
    {
        var l = new List<OrderItem>();
        do
        {
            var o = new OrderItem { E = ParseExpr() };
            if (Accept("DESC")) o.Desc = true; else Accept("ASC");
            l.Add(o);
        } while (Accept(","));
        return l;
    }

    List<FromItem> ParseFromList()
    {
        var l = new List<FromItem>();
        do { l.Add(ParseJoined()); } while (Accept(","));
        return l;
    }

    FromItem ParseJoined()
    {
        var left = ParseTablePrimary();
        while (true)
        {
            string type;
            if (Is("JOIN")) { p++; type = "INNER"; }
            else if (Is("INNER") && Peek().Is("JOIN")) { p += 2; type = "INNER"; }
            else if ((Is("LEFT") || Is("RIGHT") || Is("FULL")) && (Peek().Is("JOIN") || (Peek().Is("OUTER") && Peek(2).Is("JOIN"))))
            { type = Cur.Text.ToUpperInvariant(); p++; Accept("OUTER"); p++; }
            else if (Is("CROSS") && Peek().Is("JOIN")) { p += 2; type = "CROSS"; }
            else if ((Is("CROSS") || Is("OUTER")) && Peek().Is("APPLY")) throw Err("APPLY is not supported by the SQL stand-in.");
            else break;
            var right = ParseTablePrimary();
            Expr on = null;
            if (type != "CROSS") { Expect("ON"); on = ParseExpr(); }
            left = new JoinRef { L = left, R = right, Type = type, On = on };
        }
        return left;
    }

    FromItem ParseTablePrimary()
    {
        if (Is("("))
        {
            if (Peek().Is("SELECT") || Peek().Is("WITH") || Peek().Is("("))
            {
                p++; var q = ParseQuery(); Expect(")");
                var d = new DerivedRef { Q = q };
                Accept("AS"); if (IsAliasToken) d.Alias = t[p++].Text;
                if (Is("(") && d.Alias != null) d.ColAliases = ColList();
                return d;
            }
            p++; var inner = ParseJoined(); Expect(")"); return inner;
        }
        var tr = new TableRef { Parts = MultiName() };
        if (Accept("AS")) tr.Alias = t[p++].Text;
        else if (IsAliasToken) tr.Alias = t[p++].Text;
        if (Is("WITH") && Peek().Is("(")) { p++; SkipParens(); }
        else if (Is("(") && Peek().Kind == TK.Ident && IsHint(Peek().Text)) SkipParens();
        return tr;
    }

    // ------------------------------------------------------------ expressions
    public Expr ParseExpr() => ParseOr();

    Expr ParseOr()
    {
        var e = ParseAnd();
        while (Is("OR")) { p++; e = new Bin { Op = "OR", L = e, R = ParseAnd() }; }
        return e;
    }
    Expr ParseAnd()
    {
        var e = ParseNot();
        while (Is("AND")) { p++; e = new Bin { Op = "AND", L = e, R = ParseNot() }; }
        return e;
    }
    Expr ParseNot()
    {
        if (Is("NOT")) { p++; return new Unary { Op = "NOT", E = ParseNot() }; }
        return ParseComparison();
    }
    Expr ParseComparison()
    {
        if (Is("EXISTS")) { p++; Expect("("); var q = ParseQuery(); Expect(")"); return new ExistsE { Q = q }; }
        var e = ParseAdd();
        while (true)
        {
            if (Is("IS")) { p++; bool not = Accept("NOT"); Expect("NULL"); e = new IsNullE { E = e, Not = not }; continue; }
            bool negate = false;
            if (Is("NOT") && (Peek().Is("LIKE") || Peek().Is("IN") || Peek().Is("BETWEEN"))) { p++; negate = true; }
            if (Accept("LIKE"))
            {
                var l = new LikeE { E = e, Not = negate, Pattern = ParseAdd() };
                if (Accept("ESCAPE")) l.Escape = ParseAdd();
                e = l; continue;
            }
            if (Accept("IN"))
            {
                Expect("("); var ie = new InE { E = e, Not = negate };
                if (Is("SELECT") || Is("WITH")) ie.Q = ParseQuery();
                else { ie.List = new List<Expr>(); do { ie.List.Add(ParseExpr()); } while (Accept(",")); }
                Expect(")"); e = ie; continue;
            }
            if (Accept("BETWEEN"))
            {
                var lo = ParseAdd(); Expect("AND"); var hi = ParseAdd();
                e = new BetweenE { E = e, Lo = lo, Hi = hi, Not = negate }; continue;
            }
            if (Cur.Kind == TK.Op && (Cur.Text == "=" || Cur.Text == "<>" || Cur.Text == "!=" || Cur.Text == "<" || Cur.Text == ">" || Cur.Text == "<=" || Cur.Text == ">=" || Cur.Text == "!<" || Cur.Text == "!>"))
            {
                string op = t[p++].Text;
                e = new Bin { Op = op, L = e, R = ParseAdd() }; continue;
            }
            return e;
        }
    }
    Expr ParseAdd()
    {
        var e = ParseMul();
        while (Cur.Kind == TK.Op && (Cur.Text == "+" || Cur.Text == "-" || Cur.Text == "&" || Cur.Text == "|" || Cur.Text == "^" || Cur.Text == "||"))
        { string op = t[p++].Text; e = new Bin { Op = op, L = e, R = ParseMul() }; }
        return e;
    }
    Expr ParseMul()
    {
        var e = ParseUnary();
        while (Cur.Kind == TK.Op && (Cur.Text == "*" || Cur.Text == "/" || Cur.Text == "%"))
        { string op = t[p++].Text; e = new Bin { Op = op, L = e, R = ParseUnary() }; }
        return e;
    }
    Expr ParseUnary()
    {
        if (Cur.Kind == TK.Op && (Cur.Text == "-" || Cur.Text == "+" || Cur.Text == "~"))
        {
            string op = t[p++].Text; var inner = ParseUnary();
            if (op == "-" && inner is Lit l && l.IsNumber) { l.Value = l.Value.StartsWith("-") ? l.Value.Substring(1) : "-" + l.Value; return l; }
            return op == "+" ? inner : new Unary { Op = op, E = inner };
        }
        var e = ParsePrimary();
        while (Is("COLLATE")) { p++; e = new CollateE { E = e, Collation = Name() }; }
        return e;
    }

    static readonly HashSet<string> DatePartFuncs = new(StringComparer.OrdinalIgnoreCase) { "DATEADD", "DATEDIFF", "DATEPART", "DATENAME", "DATEDIFF_BIG" };

    Expr ParsePrimary()
    {
        var c = Cur;
        switch (c.Kind)
        {
            case TK.Num: p++; return new Lit { Value = c.Text, IsNumber = true };
            case TK.Str: p++; return new Lit { Value = c.Text, IsString = true };
            case TK.Var: p++; return new VarRef { Name = c.Text };
            case TK.Op:
                if (c.Text == "(")
                {
                    p++;
                    if (Is("SELECT") || Is("WITH")) { var q = ParseQuery(); Expect(")"); return new SubQ { Q = q }; }
                    var e = ParseExpr(); Expect(")"); return new Paren { E = e };
                }
                if (c.Text == "*") { p++; return new Star(); }
                break;
            case TK.Ident:
            case TK.QIdent:
                if (c.Kind == TK.Ident)
                {
                    string u = c.Text.ToUpperInvariant();
                    if (u == "NULL") { p++; return new Lit { IsNull = true, Value = "NULL" }; }
                    if (u == "CASE") return ParseCase();
                    if ((u == "CAST" || u == "TRY_CAST") && Peek().Is("("))
                    {
                        p += 2; var e = ParseExpr(); Expect("AS"); var ts = ParseType(); Expect(")");
                        return new CastE { E = e, T = ts, Try = u == "TRY_CAST" };
                    }
                    if ((u == "CONVERT" || u == "TRY_CONVERT") && Peek().Is("("))
                    {
                        p += 2; var ts = ParseType(); Expect(","); var e = ParseExpr(); Expr style = null;
                        if (Accept(",")) style = ParseExpr();
                        Expect(")");
                        return new CastE { E = e, T = ts, Style = style, Try = u == "TRY_CONVERT" };
                    }
                    if (u == "CURRENT_TIMESTAMP") { p++; return new Func { Name = "GETDATE" }; }
                    if (Reserved.Contains(u) && !Peek().Is("(") && u != "LEFT" && u != "RIGHT")
                        throw Err("Incorrect syntax near '" + c + "'.");
                }
                {
                    var parts = new List<string> { t[p++].Text };
                    while (Is("."))
                    {
                        p++;
                        if (Is("*")) { p++; return new Star { Qualifier = parts[^1] }; }
                        if (Is(".")) { parts.Add(""); continue; }
                        parts.Add(Name());
                    }
                    if (Is("(") && c.Kind == TK.Ident)
                    {
                        p++;
                        var f = new Func { Name = parts[^1].ToUpperInvariant(), NameParts = parts };
                        if (DatePartFuncs.Contains(f.Name) && parts.Count == 1)
                        {
                            f.Args.Add(new Lit { Value = Name().ToLowerInvariant(), IsString = true });
                            if (!Is(")")) { Expect(","); do { f.Args.Add(ParseExpr()); } while (Accept(",")); }
                        }
                        else if (Is("*")) { p++; f.StarArg = true; }
                        else if (!Is(")"))
                        {
                            if (Accept("DISTINCT")) f.Distinct = true; else Accept("ALL");
                            do { f.Args.Add(ParseExpr()); } while (Accept(","));
                        }
                        Expect(")");
                        if (Is("OVER"))
                        {
                            p++; Expect("("); f.HasOver = true;
                            if (Is("PARTITION")) { p++; Expect("BY"); f.PartitionBy = new List<Expr>(); do { f.PartitionBy.Add(ParseExpr()); } while (Accept(",")); }
                            if (Is("ORDER")) { p++; Expect("BY"); f.OverOrder = ParseOrderList(); }
                            Expect(")");
                        }
                        return f;
                    }
                    return new ColRef { Parts = parts };
                }
        }
        throw Err("Incorrect syntax near '" + c + "'.");
    }

    Expr ParseCase()
    {
        p++; var ce = new CaseE();
        if (!Is("WHEN")) ce.Operand = ParseExpr();
        while (Accept("WHEN")) { var w = ParseExpr(); Expect("THEN"); ce.Whens.Add((w, ParseExpr())); }
        if (Accept("ELSE")) ce.Else = ParseExpr();
        Expect("END");
        return ce;
    }
}
