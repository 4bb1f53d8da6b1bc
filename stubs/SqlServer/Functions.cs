// SQL Server stand-in for AutoScaleWeb (tests and start only; the data lives in SQLite).
// Functions.cs: SQL Server column types, value conversions and the T-SQL built-in functions
// registered on each SQLite connection (tsql_*), with SQL Server's meaning.
using System.Globalization;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

/// <summary>
/// Maps SQL Server type declarations to a few kinds (SqlType). It supplies the conversion and
/// built-in functions that Register attaches to a SQLite connection as tsql_* user functions.
/// Values cross as SQLite's long, double, string and byte[]. Dates travel as text in DtFormat, and
/// numbers read as dates count days from 1900-01-01.
/// </summary>
public enum TypeKind { Unknown, Int, BigInt, Bit, Decimal, Float, DateTime, String, Binary }

public class SqlType
{
    public TypeKind Kind; public int P = 18, S = 0; public int Len = 0;
    public static readonly SqlType Unknown = new() { Kind = TypeKind.Unknown };
    public static readonly SqlType Int = new() { Kind = TypeKind.Int };
    public static readonly SqlType BigInt = new() { Kind = TypeKind.BigInt };
    public static readonly SqlType Bit = new() { Kind = TypeKind.Bit };
    public static readonly SqlType Float = new() { Kind = TypeKind.Float };
    public static readonly SqlType DateTime = new() { Kind = TypeKind.DateTime };
    public static readonly SqlType String = new() { Kind = TypeKind.String };
    public static SqlType Dec(int p, int s) => new() { Kind = TypeKind.Decimal, P = Math.Min(38, Math.Max(1, p)), S = Math.Max(0, Math.Min(s, p)) };
    public bool IsNumeric => Kind is TypeKind.Int or TypeKind.BigInt or TypeKind.Bit or TypeKind.Decimal or TypeKind.Float;
    public bool IsString => Kind == TypeKind.String;

    // declared type text (T-SQL spelling or the SQLite spelling written by the stand-in)
    public static SqlType FromDecl(string decl)
    {
        if (string.IsNullOrWhiteSpace(decl)) return Unknown;
        string d = decl.Trim().ToLowerInvariant();
        int paren = d.IndexOf('(');
        string name = (paren >= 0 ? d.Substring(0, paren) : d).Trim();
        int? p = null, s = null; bool max = false;
        if (paren >= 0)
        {
            var inner = d.Substring(paren + 1).TrimEnd(')', ' ').Split(',');
            if (inner[0].Trim() == "max") max = true;
            else if (int.TryParse(inner[0].Trim(), out var pp)) p = pp;
            if (inner.Length > 1 && int.TryParse(inner[1].Trim(), out var ss)) s = ss;
        }
        return FromSpec(new TypeSpec { Name = name, P = p, S = s, Max = max });
    }

    public static SqlType FromSpec(TypeSpec ts)
    {
        switch (ts.Name)
        {
            case "int": case "integer": case "smallint": case "tinyint": case "int_identity": return Int;
            case "bigint": return BigInt;
            case "bit": return Bit;
            case "decimal": case "numeric": case "decimal_real": return Dec(ts.P ?? 18, ts.S ?? 0);
            case "money": return Dec(19, 4);
            case "smallmoney": return Dec(10, 4);
            case "float": case "real": case "double": return Float;
            case "datetime": case "smalldatetime": case "date": case "datetime2": case "datetimeoffset": return DateTime;
            case "binary": case "varbinary": case "image": case "blob": case "timestamp": case "rowversion": return new SqlType { Kind = TypeKind.Binary };
            case "char": case "varchar": case "nchar": case "nvarchar":
                return new SqlType { Kind = TypeKind.String, Len = ts.Max ? -1 : (ts.P ?? (ts.Name.EndsWith("char") && !ts.Name.Contains("var") ? 1 : 30)) };
            default: return String; // text, ntext, uniqueidentifier, xml, time, sysname ...
        }
    }

    public override string ToString() => Kind switch
    {
        TypeKind.Decimal => $"decimal({P},{S})",
        TypeKind.String => Len > 0 ? $"nvarchar({Len})" : "nvarchar(max)",
        _ => Kind.ToString().ToLowerInvariant()
    };
}

public static class Fn
{
    public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    public const string DtFormat = "yyyy-MM-dd HH:mm:ss.fff";
    static readonly DateTime Base = new(1900, 1, 1);

    public static bool IsNull(object v) => v == null || v is DBNull;

    public static string FormatDt(DateTime d) => d.ToString(DtFormat, Inv);

    static readonly string[] DtFormats = {
        "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss.ff", "yyyy-MM-dd HH:mm:ss.f", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd",
        "yyyy-MM-ddTHH:mm:ss.fff", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd HH:mm:ss.fffffff", "yyyy/MM/dd HH:mm:ss", "yyyy/MM/dd HH:mm", "yyyy/MM/dd",
        "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyy-M-d H:m:s", "yyyy-M-d H:m", "yyyy-M-d", "yyyy/M/d H:m:s", "yyyy/M/d", "HH:mm:ss", "HH:mm",
        // culture-default DateTime.ToString() of the callers (en-US and invariant)
        "M/d/yyyy h:mm:ss tt", "M/d/yyyy h:mm tt", "M/d/yyyy H:mm:ss", "M/d/yyyy H:mm", "M/d/yyyy", "MM/dd/yyyy HH:mm:ss", "MMM d yyyy h:mmtt", "MMM d yyyy h:mm tt" };

    public static DateTime? ToDateTime(object v)
    {
        if (IsNull(v)) return null;
        switch (v)
        {
            case DateTime d: return d;
            case long l: return Base.AddDays(l);
            case int i: return Base.AddDays(i);
            case double db: return Base.AddDays(db);
            case decimal dc: return Base.AddDays((double)dc);
        }
        string s = Convert.ToString(v, Inv).Trim();
        if (s.Length == 0) return Base;
        if (System.DateTime.TryParseExact(s, DtFormats, Inv, DateTimeStyles.AllowWhiteSpaces, out var r))
        {
            if (s.Length <= 8 && s.Contains(':')) r = Base + r.TimeOfDay;
            return r;
        }
        if (System.DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces, out r)) return r;
        throw new SqlError("Conversion failed when converting date and/or time from character string.", 241);
    }

    public static object Dt(object v) { var d = ToDateTime(v); return d.HasValue ? FormatDt(d.Value) : null; }

    public static object Bit(object v)
    {
        if (IsNull(v)) return null;
        switch (v)
        {
            case long l: return l != 0 ? 1L : 0L;
            case double d: return d != 0 ? 1L : 0L;
        }
        string s = Convert.ToString(v, Inv).Trim();
        if (s.Length == 0) return 0L; // SQL Server converts '' to bit 0
        if (s.Equals("true", StringComparison.OrdinalIgnoreCase)) return 1L;
        if (s.Equals("false", StringComparison.OrdinalIgnoreCase)) return 0L;
        if (double.TryParse(s, NumberStyles.Float, Inv, out var x)) return x != 0 ? 1L : 0L;
        throw new SqlError($"Conversion failed when converting the varchar value '{s}' to data type bit.", 245);
    }

    public static double? ToDouble(object v, string target = "float")
    {
        if (IsNull(v)) return null;
        switch (v)
        {
            case long l: return l;
            case double d: return d;
            case int i: return i;
            case decimal m: return (double)m;
        }
        string s = Convert.ToString(v, Inv).Trim();
        // An empty string gives 0 for every target here, including numeric. SQL Server gives 0
        // only for float, and raises error 8114 when converting an empty string to decimal or
        // numeric.
        if (s.Length == 0) return 0;
        if (double.TryParse(s, NumberStyles.Float, Inv, out var r)) return r;
        throw new SqlError($"Error converting data type varchar to {target}.", 8114);
    }

    public static long? ToLong(object v)
    {
        if (IsNull(v)) return null;
        switch (v)
        {
            case long l: return l;
            case double d: return (long)Math.Truncate(d);
        }
        string s = Convert.ToString(v, Inv).Trim();
        if (s.Length == 0) return 0;
        if (long.TryParse(s, NumberStyles.Integer, Inv, out var r)) return r;
        // SQL Server fails to convert 'true' or 'false' to int, but this stub gives 1 or 0.
        if (s.Equals("true", StringComparison.OrdinalIgnoreCase)) return 1;
        if (s.Equals("false", StringComparison.OrdinalIgnoreCase)) return 0;
        throw new SqlError($"Conversion failed when converting the varchar value '{s}' to data type int.", 245);
    }

    public static string NumToString(object v)
    {
        return v switch
        {
            double d => d == Math.Floor(d) && Math.Abs(d) < 1e15 ? ((long)d).ToString(Inv) : d.ToString("0.###############", Inv),
            long l => l.ToString(Inv),
            _ => Convert.ToString(v, Inv)
        };
    }

    public static string FormatDateStyle(DateTime d, int style) => style switch
    {
        1 => d.ToString("MM/dd/yy", Inv), 101 => d.ToString("MM/dd/yyyy", Inv),
        2 => d.ToString("yy.MM.dd", Inv), 102 => d.ToString("yyyy.MM.dd", Inv),
        3 => d.ToString("dd/MM/yy", Inv), 103 => d.ToString("dd/MM/yyyy", Inv),
        8 or 108 or 24 => d.ToString("HH:mm:ss", Inv),
        11 => d.ToString("yy/MM/dd", Inv), 111 => d.ToString("yyyy/MM/dd", Inv),
        12 => d.ToString("yyMMdd", Inv), 112 => d.ToString("yyyyMMdd", Inv),
        14 or 114 => d.ToString("HH:mm:ss:fff", Inv),
        20 or 120 => d.ToString("yyyy-MM-dd HH:mm:ss", Inv),
        21 or 25 or 121 => d.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv),
        23 => d.ToString("yyyy-MM-dd", Inv),
        126 or 127 => d.ToString("yyyy-MM-ddTHH:mm:ss.fff", Inv),
        _ => d.ToString("MMM d yyyy h:mmtt", Inv)
    };

    // CAST / CONVERT: value, target type text, style, source type text
    public static object Convert_(object v, string target, object style, string source)
    {
        if (IsNull(v)) return null;
        var tt = SqlType.FromDecl(target);
        var st = SqlType.FromDecl(source);
        switch (tt.Kind)
        {
            case TypeKind.String:
                {
                    string s;
                    if (st.Kind == TypeKind.DateTime)
                    {
                        var d = ToDateTime(v).Value;
                        int sty = IsNull(style) ? 0 : (int)ToLong(style).Value;
                        s = FormatDateStyle(d, sty);
                    }
                    else if (st.Kind == TypeKind.Decimal && (v is double || v is long))
                        s = Convert.ToDecimal(v, Inv).ToString("F" + st.S, Inv);
                    else if (st.Kind == TypeKind.Bit) s = (ToLong(v) ?? 0) != 0 ? "1" : "0";
                    else if (v is double || v is long) s = NumToString(v);
                    else if (v is byte[] b) s = Encoding.UTF8.GetString(b);
                    else s = Convert.ToString(v, Inv);
                    if (tt.Len > 0 && s.Length > tt.Len)
                    {
                        if (v is double || v is long) return "*";
                        s = s.Substring(0, tt.Len);
                    }
                    return s;
                }
            // There is no range check against the target type. SQL Server raises an arithmetic
            // overflow for values outside int, smallint or tinyint, while this stub returns any
            // long.
            case TypeKind.Int: case TypeKind.BigInt:
                if (v is double dd) return (long)Math.Truncate(dd);
                if (v is string sv && sv.Contains('.') && double.TryParse(sv, NumberStyles.Float, Inv, out _))
                    throw new SqlError($"Conversion failed when converting the varchar value '{sv}' to data type int.", 245);
                if (st.Kind == TypeKind.DateTime) return (long)(ToDateTime(v).Value - Base).TotalDays;
                return ToLong(v);
            case TypeKind.Bit: return Bit(v);
            case TypeKind.Float: return ToDouble(v);
            case TypeKind.Decimal:
                {
                    // Precision P is ignored, and the result stays a double. SQL Server raises an
                    // arithmetic overflow when the value needs more integer digits than
                    // decimal(P,S) allows.
                    var d = ToDouble(v, "numeric").Value;
                    return Math.Round(d, tt.S, MidpointRounding.AwayFromZero);
                }
            case TypeKind.DateTime:
                {
                    if (v is string s2 && !IsNull(style)) { var sty = (int)ToLong(style).Value; if (sty == 103 || sty == 3) { if (System.DateTime.TryParseExact(s2.Trim(), new[] { "dd/MM/yyyy", "dd/MM/yy" }, Inv, DateTimeStyles.None, out var r)) return FormatDt(r); } }
                    var d = ToDateTime(v).Value;
                    if (target.StartsWith("date", StringComparison.OrdinalIgnoreCase) && !target.StartsWith("datetime", StringComparison.OrdinalIgnoreCase)) d = d.Date;
                    return FormatDt(d);
                }
            default: return v;
        }
    }

    static string Part(string p) => p.ToLowerInvariant() switch
    {
        "year" or "yy" or "yyyy" => "year", "quarter" or "qq" or "q" => "quarter", "month" or "mm" or "m" => "month",
        "dayofyear" or "dy" or "y" => "dayofyear", "day" or "dd" or "d" => "day", "week" or "wk" or "ww" => "week",
        "weekday" or "dw" or "w" => "weekday", "hour" or "hh" => "hour", "minute" or "mi" or "n" => "minute",
        "second" or "ss" or "s" => "second", "millisecond" or "ms" => "millisecond",
        _ => throw new SqlError($"'{p}' is not a recognized datepart option.", 155)
    };

    public static object DateAdd(object part, object n, object d)
    {
        if (IsNull(n) || IsNull(d)) return null;
        var dt = ToDateTime(d).Value; double k = ToDouble(n).Value; int ki = (int)Math.Truncate(k);
        dt = Part((string)part) switch
        {
            "year" => dt.AddYears(ki), "quarter" => dt.AddMonths(3 * ki), "month" => dt.AddMonths(ki),
            "dayofyear" or "day" or "weekday" => dt.AddDays(ki), "week" => dt.AddDays(7 * ki),
            "hour" => dt.AddHours(ki), "minute" => dt.AddMinutes(ki), "second" => dt.AddSeconds(ki), "millisecond" => dt.AddMilliseconds(ki),
            _ => dt
        };
        return FormatDt(dt);
    }

    public static object DateDiff(object part, object a, object b)
    {
        if (IsNull(a) || IsNull(b)) return null;
        var x = ToDateTime(a).Value; var y = ToDateTime(b).Value;
        return Part((string)part) switch
        {
            "year" => (long)(y.Year - x.Year),
            "quarter" => (long)((y.Year * 4 + (y.Month - 1) / 3) - (x.Year * 4 + (x.Month - 1) / 3)),
            "month" => (long)((y.Year * 12 + y.Month) - (x.Year * 12 + x.Month)),
            "dayofyear" or "day" or "weekday" => (long)(y.Date - x.Date).TotalDays,
            "week" => (long)Math.Floor(((y.Date - x.Date).TotalDays + ((int)x.DayOfWeek) - ((int)y.DayOfWeek)) / 7.0) + 0,
            "hour" => (long)((y.Date - x.Date).TotalHours + y.Hour - x.Hour),
            "minute" => (long)Math.Floor((Trunc(y, 60) - Trunc(x, 60)).TotalMinutes),
            "second" => (long)Math.Floor((Trunc(y, 1) - Trunc(x, 1)).TotalSeconds),
            "millisecond" => (long)(y - x).TotalMilliseconds,
            _ => null
        };
    }
    static DateTime Trunc(DateTime d, int seconds) => new DateTime(d.Ticks - d.Ticks % (TimeSpan.TicksPerSecond * seconds));

    public static object DatePart(object part, object d)
    {
        if (IsNull(d)) return null;
        var dt = ToDateTime(d).Value;
        // Weekday always counts Sunday as 1. In SQL Server that holds only while SET DATEFIRST is
        // 7, the us_english default.
        return Part((string)part) switch
        {
            "year" => (long)dt.Year, "quarter" => (long)((dt.Month - 1) / 3 + 1), "month" => (long)dt.Month, "dayofyear" => (long)dt.DayOfYear,
            "day" => (long)dt.Day, "week" => (long)CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(dt, CalendarWeekRule.FirstDay, DayOfWeek.Sunday),
            "weekday" => (long)dt.DayOfWeek + 1, "hour" => (long)dt.Hour, "minute" => (long)dt.Minute, "second" => (long)dt.Second,
            "millisecond" => (long)dt.Millisecond, _ => null
        };
    }

    static string Str(object v) => v is double || v is long ? NumToString(v) : Convert.ToString(v, Inv);

    public static object Plus(object a, object b)
    {
        if (IsNull(a) || IsNull(b)) return null;
        if (a is string sa && b is string sb) return sa + sb;
        if (a is long la && b is long lb) return la + lb;
        return ToDouble(a).Value + ToDouble(b).Value;
    }

    public static void Register(SqliteConnection c, Session session)
    {
        c.CreateFunction("tsql_now", () => FormatDt(System.DateTime.Now), false);
        c.CreateFunction("tsql_dt", (object v) => Dt(v), true);
        c.CreateFunction("tsql_bit", (object v) => Bit(v), true);
        c.CreateFunction("tsql_convert", (object v, string t, object style, string src) => Convert_(v, t, style, src), true);
        c.CreateFunction("tsql_dateadd", (object p, object n, object d) => DateAdd(p, n, d), true);
        c.CreateFunction("tsql_datediff", (object p, object a, object b) => DateDiff(p, a, b), true);
        c.CreateFunction("tsql_datepart", (object p, object d) => DatePart(p, d), true);
        c.CreateFunction("tsql_plus", (object a, object b) => Plus(a, b), true);
        c.CreateFunction("tsql_len", (object v) => IsNull(v) ? null : (object)(long)Str(v).TrimEnd(' ').Length, true);
        c.CreateFunction("tsql_left", (object v, object n) =>
        {
            if (IsNull(v) || IsNull(n)) return null;
            string s = Str(v); long k = ToLong(n).Value;
            if (k < 0) throw new SqlError("Invalid length parameter passed to the left function.", 537);
            return (object)(k >= s.Length ? s : s.Substring(0, (int)k));
        }, true);
        c.CreateFunction("tsql_right", (object v, object n) =>
        {
            if (IsNull(v) || IsNull(n)) return null;
            string s = Str(v); long k = ToLong(n).Value;
            if (k < 0) throw new SqlError("Invalid length parameter passed to the right function.", 536);
            return (object)(k >= s.Length ? s : s.Substring(s.Length - (int)k));
        }, true);
        c.CreateFunction("tsql_substring", (object v, object st, object n) =>
        {
            if (IsNull(v) || IsNull(st) || IsNull(n)) return null;
            string s = Str(v); long a = ToLong(st).Value, k = ToLong(n).Value;
            if (k < 0) throw new SqlError("Invalid length parameter passed to the substring function.", 537);
            long from = Math.Max(a, 1), to = Math.Min(a + k, s.Length + 1);
            return (object)(to <= from ? "" : s.Substring((int)from - 1, (int)(to - from)));
        }, true);
        c.CreateFunction("tsql_charindex", (object f, object v, object st) =>
        {
            if (IsNull(f) || IsNull(v)) return null;
            int start = IsNull(st) ? 0 : (int)Math.Max(0, ToLong(st).Value - 1);
            string s = Str(v); if (start > s.Length) return 0L;
            return (object)(long)(s.IndexOf(Str(f), start, StringComparison.OrdinalIgnoreCase) + 1);
        }, true);
        c.CreateFunction("tsql_replace", (object v, object a, object b) =>
            IsNull(v) || IsNull(a) || IsNull(b) ? null : (object)(Str(a).Length == 0 ? Str(v) : Str(v).Replace(Str(a), Str(b), StringComparison.OrdinalIgnoreCase)), true);
        // A negative count gives an empty string here, whereas SQL Server's REPLICATE returns
        // NULL.
        c.CreateFunction("tsql_replicate", (object v, object n) =>
            IsNull(v) || IsNull(n) ? null : (object)string.Concat(Enumerable.Repeat(Str(v), (int)Math.Max(0, ToLong(n).Value))), true);
        c.CreateFunction("tsql_str", (object v) => IsNull(v) ? null : (object)Str(v), true);
        c.CreateFunction("tsql_ceiling", (object v) => IsNull(v) ? null : v is long ? v : (object)Math.Ceiling(ToDouble(v).Value), true);
        c.CreateFunction("tsql_floor", (object v) => IsNull(v) ? null : v is long ? v : (object)Math.Floor(ToDouble(v).Value), true);
        // Integers come back unchanged, and a negative length counts as 0. SQL Server's ROUND with
        // a negative length rounds left of the decimal point, so ROUND(125, -1) is 130.
        c.CreateFunction("tsql_round", (object v, object n) => IsNull(v) || IsNull(n) ? null : v is long ? v : (object)Math.Round(ToDouble(v).Value, (int)Math.Max(0, ToLong(n).Value), MidpointRounding.AwayFromZero), true);
        c.CreateFunction("tsql_isnumeric", (object v) => IsNull(v) ? 0L : v is long || v is double ? 1L : (double.TryParse(Str(v), NumberStyles.Any, Inv, out _) ? 1L : 0L), true);
        c.CreateFunction("tsql_newid", () => Guid.NewGuid().ToString().ToUpperInvariant(), false);
        c.CreateFunction("tsql_db_id", (object n) => IsNull(n) ? null : session.Server.DbId(Str(n)), false);
        c.CreateFunction("tsql_object_id", (object n) => IsNull(n) ? null : session.ObjectId(Str(n)), false);
        c.CreateFunction("tsql_div", (object a, object b) =>
        {
            if (IsNull(a) || IsNull(b)) return null;
            if (a is long la && b is long lb) { if (lb == 0) throw new SqlError("Divide by zero error encountered.", 8134); return la / lb; }
            double db = ToDouble(b).Value; if (db == 0) throw new SqlError("Divide by zero error encountered.", 8134);
            return (object)(ToDouble(a).Value / db);
        }, true);
    }
}
