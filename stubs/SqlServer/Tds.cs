// SQL Server stand-in for AutoScaleWeb (tests and start only; the data lives in SQLite).
// Tds.cs: TDS 7.4 as System.Data.SqlClient (Mono 6.8 / corefx managed SNI) speaks it: PRELOGIN
// (encryption not supported), LOGIN7, SQL batches, transaction-manager requests, attention;
// answers with typed COLMETADATA/ROW tokens, DONE row counts and ERROR tokens.
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

/// <summary>
/// Serves one client socket as a SQL Server endpoint over TDS. Run reads each whole message and
/// dispatches it by packet type; the handlers write reply tokens into outBuf, and Flush splits them
/// into packets. Statements are executed by a Session backed by SQLite rather than by a SQL Server
/// engine, so the replies imitate the server but are not produced by it.
/// </summary>
public class TdsConnection : ISink
{
    readonly TcpClient client; readonly NetworkStream ns; readonly Server server; readonly int spid;
    Session session; int packetSize = 4096; byte packetId;
    MemoryStream outBuf = new(); BinaryWriter w;
    long tranDescriptor;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS (strings are sent as nvarchar)

    const byte PKT_BATCH = 0x01, PKT_RPC = 0x03, PKT_REPLY = 0x04, PKT_ATTN = 0x06, PKT_TM = 0x0E, PKT_LOGIN7 = 0x10, PKT_PRELOGIN = 0x12;

    public TdsConnection(TcpClient c, Server s, int spid)
    {
        client = c; ns = c.GetStream(); server = s; this.spid = spid; w = new BinaryWriter(outBuf, Encoding.Unicode);
        client.NoDelay = true;
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, status, payload) = ReadMessage();
                if (payload == null) break;
                if ((status & 0x18) != 0 && session != null) session.Reset();
                switch (type)
                {
                    case PKT_PRELOGIN: SendPrelogin(); break;
                    case PKT_LOGIN7: Login(payload); break;
                    case PKT_BATCH: Batch(payload); break;
                    case PKT_TM: Tm(payload); break;
                    // SQL Server cancels the running request on an attention; here each request
                    // runs to completion before the next packet is read, so only a DONE token with
                    // the attention bit is sent.
                    case PKT_ATTN: Done(0x20, 0, 0); Flush(); break;
                    case PKT_RPC:
                        // SQL Server executes RPC requests such as sp_executesql; this stub
                        // answers every one with error 50000 and a DONE carrying the error bit, so
                        // parameterized commands fail.
                        Error(new SqlError("RPC requests (SqlParameter, CommandType.StoredProcedure) are not supported by the SQL stand-in; send the statement as text.", 50000));
                        Done(0x02, 0, 0); Flush(); break;
                    default: return;
                }
            }
        }
        catch (IOException) { }
        catch (SocketException) { }
        catch (Exception ex) { Console.Error.WriteLine("[tds] connection error: " + ex); }
        finally
        {
            try { if (session != null && session.TranCount > 0) session.RollbackTran(); } catch { }
            session?.Dispose();
            client.Close();
        }
    }

    (byte, byte, byte[]) ReadMessage()
    {
        var body = new MemoryStream(); byte type = 0, firstStatus = 0; bool first = true;
        var hdr = new byte[8];
        while (true)
        {
            if (!ReadExact(hdr, 8)) return (0, 0, null);
            int len = (hdr[2] << 8) | hdr[3];
            var data = new byte[len - 8];
            if (!ReadExact(data, data.Length)) return (0, 0, null);
            if (first) { type = hdr[0]; firstStatus = hdr[1]; first = false; }
            body.Write(data);
            if ((hdr[1] & 0x01) != 0) break;
        }
        return (type, firstStatus, body.ToArray());
    }

    bool ReadExact(byte[] buf, int n)
    {
        int off = 0;
        while (off < n) { int r = ns.Read(buf, off, n - off); if (r <= 0) return false; off += r; }
        return true;
    }

    void Flush(byte type = PKT_REPLY)
    {
        var data = outBuf.ToArray(); outBuf.SetLength(0);
        int max = packetSize - 8, off = 0;
        do
        {
            int n = Math.Min(max, data.Length - off);
            var pkt = new byte[n + 8];
            pkt[0] = type; pkt[1] = (byte)(off + n >= data.Length ? 1 : 0);
            pkt[2] = (byte)((n + 8) >> 8); pkt[3] = (byte)(n + 8);
            pkt[4] = (byte)(spid >> 8); pkt[5] = (byte)spid; pkt[6] = ++packetId; pkt[7] = 0;
            Buffer.BlockCopy(data, off, pkt, 8, n);
            ns.Write(pkt, 0, pkt.Length);
            off += n;
        } while (off < data.Length);
        ns.Flush();
    }

    // ---------------------------------------------------------------- PRELOGIN / LOGIN7
    void SendPrelogin()
    {
        // option tokens: VERSION, ENCRYPTION, INSTOPT, THREADID, MARS, terminator
        var opts = new (byte token, byte[] data)[] {
            (0x00, new byte[] { 16, 0, 0x07, 0xD0, 0, 0 }),
            (0x01, new byte[] { 0x02 }),           // ENCRYPT_NOT_SUP
            (0x02, new byte[] { 0x00 }),
            (0x03, new byte[] { 0, 0, 0, 0 }),
            (0x04, new byte[] { 0x00 }) };
        int off = opts.Length * 5 + 1;
        foreach (var (tok, data) in opts)
        {
            w.Write(tok); w.Write((byte)(off >> 8)); w.Write((byte)off); w.Write((byte)(data.Length >> 8)); w.Write((byte)data.Length);
            off += data.Length;
        }
        w.Write((byte)0xFF);
        foreach (var (_, data) in opts) w.Write(data);
        Flush();
    }

    static string Ucs2(byte[] p, int offPos)
    {
        int ib = BitConverter.ToUInt16(p, offPos), cch = BitConverter.ToUInt16(p, offPos + 2);
        if (cch == 0 || ib + cch * 2 > p.Length) return "";
        return Encoding.Unicode.GetString(p, ib, cch * 2);
    }

    /// <summary>
    /// The user name and password in LOGIN7 are never read, so any credentials are accepted unless
    /// creating the Session throws; SQL Server would authenticate the login.
    /// </summary>
    void Login(byte[] p)
    {
        int requested = BitConverter.ToInt32(p, 8);
        string db = Ucs2(p, 68);
        if (string.IsNullOrEmpty(db)) db = "master";
        try
        {
            session = new Session(server, db, spid) { Sink = this };
        }
        catch (SqlError e)
        {
            Error(e); Done(0x02, 0, 0); Flush(); return;
        }
        if (requested >= 512 && requested <= 32767) packetSize = requested;
        EnvChange(1, session.Catalog, "master");
        // collation
        w.Write((byte)0xE3); w.Write((ushort)(1 + 1 + Collation.Length + 1)); w.Write((byte)7); w.Write((byte)Collation.Length); w.Write(Collation); w.Write((byte)0);
        EnvChange(2, "us_english", "");
        // LOGINACK
        string prog = "Microsoft SQL Server";
        w.Write((byte)0xAD); w.Write((ushort)(1 + 4 + 1 + prog.Length * 2 + 4));
        w.Write((byte)1); w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        BVarchar(prog); w.Write(new byte[] { 16, 0, 0x07, 0xD0 });
        EnvChange(4, packetSize.ToString(), "4096");
        Done(0, 0, 0);
        Flush();
    }

    void EnvChange(byte type, string nv, string ov)
    {
        w.Write((byte)0xE3); w.Write((ushort)(1 + 1 + nv.Length * 2 + 1 + ov.Length * 2)); w.Write(type); BVarchar(nv); BVarchar(ov);
    }

    void BVarchar(string s) { w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }
    void UsVarchar(string s) { w.Write((ushort)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

    // ---------------------------------------------------------------- requests
    static int SkipAllHeaders(byte[] p) => p.Length >= 4 ? BitConverter.ToInt32(p, 0) : 0;

    void Batch(byte[] p)
    {
        int off = SkipAllHeaders(p);
        if (off < 0 || off > p.Length) off = 0;
        string sql = Encoding.Unicode.GetString(p, off, p.Length - off);
        if (server.Verbose) Console.Error.WriteLine($"[tds {spid}] batch on {session?.Catalog}:\n{sql}");
        if (session == null) { Error(new SqlError("Not logged in.")); Done(0x02, 0, 0); Flush(); return; }
        try
        {
            session.ExecuteBatch(sql);
            Done(0, 0, 0);
        }
        catch (Exception ex) when (ex is SqlError || ex is SqliteException || ex is FormatException || ex is InvalidCastException || ex is OverflowException)
        {
            var se = ex as SqlError ?? new SqlError(Session.CleanMessage(ex));
            Console.Error.WriteLine($"[sql] error {se.Number} (line {se.Line}): {se.Message}\n  batch: {Trunc(sql)}\n  sqlite: {Trunc(session.CurrentSql)}");
            Error(se); Done(0x02, 0, 0);
        }
        Flush();
    }

    static string Trunc(string s) => s == null ? "" : s.Length > 2000 ? s.Substring(0, 2000) + "..." : s;

    void Tm(byte[] p)
    {
        int off = SkipAllHeaders(p);
        int req = BitConverter.ToUInt16(p, off);
        try
        {
            switch (req)
            {
                case 5: // TM_BEGIN_XACT
                    session.BeginTran();
                    tranDescriptor++;
                    w.Write((byte)0xE3); w.Write((ushort)(1 + 1 + 8 + 1)); w.Write((byte)8); w.Write((byte)8); w.Write(tranDescriptor); w.Write((byte)0);
                    break;
                case 7: // TM_COMMIT_XACT
                case 8: // TM_ROLLBACK_XACT
                    {
                        if (req == 7) session.CommitTran(); else if (session.TranCount > 0) session.RollbackTran();
                        w.Write((byte)0xE3); w.Write((ushort)(1 + 1 + 1 + 8)); w.Write((byte)(req == 7 ? 9 : 10)); w.Write((byte)0); w.Write((byte)8); w.Write(tranDescriptor);
                        // fBeginXact: begin a new transaction right away
                        int nameLen = p.Length > off + 2 ? p[off + 2] : 0;
                        int flagPos = off + 3 + nameLen * 2;
                        if (flagPos < p.Length && (p[flagPos] & 1) != 0)
                        {
                            session.BeginTran(); tranDescriptor++;
                            w.Write((byte)0xE3); w.Write((ushort)(1 + 1 + 8 + 1)); w.Write((byte)8); w.Write((byte)8); w.Write(tranDescriptor); w.Write((byte)0);
                        }
                        break;
                    }
                case 9: break; // TM_SAVE_XACT: savepoints are not needed by the DAL
                default: throw new SqlError("Transaction manager request " + req + " is not supported by the SQL stand-in.");
            }
            Done(0, 0, 0);
        }
        catch (Exception ex) when (ex is SqlError || ex is SqliteException)
        {
            Error(ex as SqlError ?? new SqlError(Session.CleanMessage(ex))); Done(0x02, 0, 0);
        }
        Flush();
    }

    // ---------------------------------------------------------------- tokens
    void Done(ushort status, ushort cmd, long count)
    {
        w.Write((byte)0xFD); w.Write(status); w.Write(cmd); w.Write(count);
    }

    void Error(SqlError e)
    {
        string msg = e.Message; string srv = "localhost";
        w.Write((byte)0xAA);
        w.Write((ushort)(4 + 1 + 1 + 2 + msg.Length * 2 + 1 + srv.Length * 2 + 1 + 4));
        // State is always 1, severity always 16 and the server name fixed, whereas SQL Server
        // reports each error's own severity and state.
        w.Write(e.Number); w.Write((byte)1); w.Write((byte)16);
        UsVarchar(msg); BVarchar(srv); BVarchar(""); w.Write(Math.Max(1, e.Line));
    }

    // ISink
    public void Done(ushort curCmd, long count, bool hasCount) => Done((ushort)(0x01 | (hasCount ? 0x10 : 0)), curCmd, count);

    public void DatabaseChanged(string oldDb, string newDb) => EnvChange(1, newDb, oldDb);

    public void Result(List<OutCol> cols, List<object[]> rows)
    {
        // widen int columns whose values do not fit; decide on nvarchar(max) for long strings
        var kinds = new TypeKind[cols.Count]; var plp = new bool[cols.Count];
        for (int i = 0; i < cols.Count; i++)
        {
            // Binary columns are sent as nvarchar holding hex text, not as varbinary as SQL Server
            // sends them.
            kinds[i] = cols[i].T.Kind == TypeKind.Binary ? TypeKind.String : cols[i].T.Kind;
            if (kinds[i] == TypeKind.Unknown) kinds[i] = TypeKind.String;
            // Types are partly chosen from the values: an int column holding any value outside the
            // 32-bit range is sent as bigint, whereas SQL Server sends the declared type.
            if (kinds[i] == TypeKind.Int)
                foreach (var r in rows) { try { var l = Fn.ToLong(r[i]); if (l > int.MaxValue || l < int.MinValue) { kinds[i] = TypeKind.BigInt; break; } } catch { } }
            if (kinds[i] == TypeKind.String)
                foreach (var r in rows) if (r[i] is string s && s.Length > 4000) { plp[i] = true; break; }
        }
        w.Write((byte)0x81); w.Write((ushort)cols.Count);
        for (int i = 0; i < cols.Count; i++)
        {
            w.Write((uint)0); w.Write((ushort)0x0001 /* nullable */);
            var t = cols[i].T;
            switch (kinds[i])
            {
                case TypeKind.Int: w.Write((byte)0x26); w.Write((byte)4); break;
                case TypeKind.BigInt: w.Write((byte)0x26); w.Write((byte)8); break;
                case TypeKind.Bit: w.Write((byte)0x68); w.Write((byte)1); break;
                case TypeKind.Float: w.Write((byte)0x6D); w.Write((byte)8); break;
                case TypeKind.DateTime: w.Write((byte)0x6F); w.Write((byte)8); break;
                case TypeKind.Decimal: w.Write((byte)0x6A); w.Write((byte)17); w.Write((byte)Math.Max(t.P, 1)); w.Write((byte)t.S); break;
                default: w.Write((byte)0xE7); w.Write((ushort)(plp[i] ? 0xFFFF : 8000)); w.Write(Collation); break;
            }
            BVarchar(cols[i].Name ?? "");
        }
        foreach (var r in rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < cols.Count; i++) WriteValue(kinds[i], cols[i].T, plp[i], r[i]);
        }
    }

    void WriteValue(TypeKind k, SqlType t, bool plp, object v)
    {
        object conv = null;
        try
        {
            if (!Fn.IsNull(v))
                conv = k switch
                {
                    TypeKind.Int or TypeKind.BigInt => Fn.ToLong(v),
                    TypeKind.Bit => Fn.Bit(v),
                    TypeKind.Float => Fn.ToDouble(v),
                    TypeKind.Decimal => Fn.ToDouble(v),
                    TypeKind.DateTime => Fn.ToDateTime(v),
                    _ => v is string s ? s : v is byte[] b ? Convert.ToHexString(b) : Fn.NumToString(v)
                };
        }
        catch (Exception) { conv = null; }
        switch (k)
        {
            case TypeKind.Int:
                if (conv == null) w.Write((byte)0); else { w.Write((byte)4); w.Write((int)(long)conv); }
                break;
            case TypeKind.BigInt:
                if (conv == null) w.Write((byte)0); else { w.Write((byte)8); w.Write((long)conv); }
                break;
            case TypeKind.Bit:
                if (conv == null) w.Write((byte)0); else { w.Write((byte)1); w.Write((byte)((long)conv != 0 ? 1 : 0)); }
                break;
            case TypeKind.Float:
                if (conv == null) w.Write((byte)0); else { w.Write((byte)8); w.Write((double)conv); }
                break;
            case TypeKind.DateTime:
                if (conv == null) w.Write((byte)0);
                else
                {
                    var d = (DateTime)conv;
                    if (d < new DateTime(1753, 1, 1)) d = new DateTime(1753, 1, 1);
                    int days = (int)(d.Date - new DateTime(1900, 1, 1)).TotalDays;
                    long ticks300 = (long)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3);
                    if (ticks300 >= 25920000) { days++; ticks300 = 0; }
                    w.Write((byte)8); w.Write(days); w.Write((uint)ticks300);
                }
                break;
            case TypeKind.Decimal:
                if (conv == null) { w.Write((byte)0); break; }
                {
                    BigInteger scaled;
                    try { scaled = new BigInteger(Math.Round((decimal)(double)conv, t.S, MidpointRounding.AwayFromZero) * Pow10(t.S)); }
                    catch (OverflowException) { scaled = new BigInteger(Math.Round((double)conv * Math.Pow(10, t.S))); }
                    var mag = BigInteger.Abs(scaled).ToByteArray(isUnsigned: true, isBigEndian: false);
                    var bytes = new byte[16]; Array.Copy(mag, bytes, Math.Min(16, mag.Length));
                    w.Write((byte)17); w.Write((byte)(scaled.Sign < 0 ? 0 : 1)); w.Write(bytes);
                }
                break;
            default:
                {
                    var s = (string)conv;
                    if (plp)
                    {
                        if (s == null) { w.Write(ulong.MaxValue); break; }
                        var b = Encoding.Unicode.GetBytes(s);
                        w.Write((ulong)b.Length);
                        if (b.Length > 0) { w.Write((uint)b.Length); w.Write(b); }
                        w.Write((uint)0);
                    }
                    else
                    {
                        if (s == null) { w.Write((ushort)0xFFFF); break; }
                        var b = Encoding.Unicode.GetBytes(s);
                        w.Write((ushort)b.Length); w.Write(b);
                    }
                    break;
                }
        }
    }

    static decimal Pow10(int n) { decimal r = 1; for (int i = 0; i < n; i++) r *= 10; return r; }
}
