// Stand-in for SQL Server for this project's runs and tests. This file: one SQLite connection per TDS session,
// running each statement of a batch and writing its results, row counts and errors as TDS tokens; the SQL
// Server functions that SQLite lacks are registered here.
using System.Collections.Concurrent;
using System.Data;
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace TdsServer;

sealed class Engine : IDisposable
{
    // Declared column types by table, shared by all sessions; dropped whenever any session runs DDL.
    static readonly ConcurrentDictionary<string, Dictionary<string, string>> declTypes =
        new ConcurrentDictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
    readonly SqliteConnection conn;
    public bool InTransaction;
    public string LastError;

    public Engine(string path)
    {
        conn = new SqliteConnection("Data Source=" + path + ";Pooling=False");
        conn.Open();
        Exec("PRAGMA busy_timeout=5000");
        SqlFunctions.Register(conn);
    }

    public void Dispose() => conn.Dispose();

    public void Exec(string sql)
    {
        using var cmd = conn.CreateCommand();
        cmd.CommandText = sql;
        cmd.ExecuteNonQuery();
    }

    public void Begin() { Exec("BEGIN IMMEDIATE"); InTransaction = true; }
    public void Commit() { Exec("COMMIT"); InTransaction = false; }

    public void Rollback()
    {
        InTransaction = false;
        try { Exec("ROLLBACK"); } catch (SqliteException) { } // SQLite may have rolled back already
    }

    // Runs every statement of a batch. Each one ends with DONE (batch) or DONEINPROC (RPC); an error writes
    // ERROR and a DONE with the error bit, stops the batch and returns false.
    public bool Execute(string batch, Dictionary<string, object> prms, TokenWriter w, bool rpc)
    {
        byte done = rpc ? (byte)0xFF : (byte)0xFD;
        bool wrote = false;
        foreach (Statement st in Rewrite.Split(batch))
        {
            if (st.Kind == "set" || st.Kind == "use" || st.Kind == "print" || st.Kind == "go") continue;
            try
            {
                if (st.Kind == "exec" || st.Kind == "execute")
                    throw new TdsError(2812, "Could not find stored procedure '" + st.Word(1) + "'.");
                Run(Rewrite.ToSqlite(st), st.Kind, prms, w, done);
                wrote = true;
            }
            catch (Exception e) when (e is SqliteException || e is TdsError || e is NotSupportedException || e is InvalidOperationException)
            {
                LastError = e.Message + " [" + st.Text.Trim() + "]";
                w.Error(ErrorNumber(e), e.Message, st.Line);
                w.Done(done, 0x02, 0, 0);
                return false;
            }
        }
        if (!wrote) w.Done(done, 0, 0, 0);
        return true;
    }

    static int ErrorNumber(Exception e)
    {
        if (e is TdsError t) return t.Number;
        string m = e.Message;
        if (e is SqliteException s && s.SqliteExtendedErrorCode == 1555) return 2627;
        if (e is SqliteException u && u.SqliteExtendedErrorCode == 2067) return 2601;
        if (m.Contains("no such table")) return 208;
        if (m.Contains("no such column")) return 207;
        if (m.Contains("Conversion failed")) return 245;
        return 102;
    }

    void Run(string sql, string kind, Dictionary<string, object> prms, TokenWriter w, byte done)
    {
        using var cmd = conn.CreateCommand();
        cmd.CommandText = sql;
        foreach (var p in prms) cmd.Parameters.AddWithValue(p.Key, Bind(p.Value));
        using SqliteDataReader rd = cmd.ExecuteReader();
        if (rd.FieldCount > 0)
        {
            var rows = new List<object[]>();
            Column[] cols = Describe(rd);
            while (rd.Read())
            {
                var row = new object[rd.FieldCount];
                rd.GetValues(row);
                rows.Add(row);
            }
            Convert(cols, rows);
            w.ColMetadata(cols);
            foreach (object[] row in rows) w.Row(cols, row);
            w.Done(done, 0x10, 0xC1, rows.Count);
            return;
        }
        while (rd.Read()) { }
        int n = rd.RecordsAffected;
        switch (kind)
        {
            case "insert": w.Done(done, 0x10, 0xC3, n); break;
            case "update": w.Done(done, 0x10, 0xC5, n); break;
            case "delete": w.Done(done, 0x10, 0xC4, n); break;
            default:
                if (kind == "create" || kind == "alter" || kind == "drop") declTypes.Clear();
                w.Done(done, 0, 0, 0);
                break;
        }
    }

    // SQL Server values as SQLite stores them: dates as sortable text, GUIDs as text, bit as 0/1.
    static object Bind(object v)
    {
        switch (v)
        {
            case null: return DBNull.Value;
            case bool b: return b ? 1L : 0L;
            case DateTime d: return Dates.Format(d);
            case DateTimeOffset o: return o.ToString("yyyy-MM-dd HH:mm:ss.fffffff zzz", CultureInfo.InvariantCulture);
            case TimeSpan t: return t.ToString("c", CultureInfo.InvariantCulture);
            case Guid g: return g.ToString().ToUpperInvariant();
            case decimal m: return m.ToString(CultureInfo.InvariantCulture);
            default: return v;
        }
    }

    // Columns typed from the declared type of the base table column (PRAGMA table_info keeps sizes).
    Column[] Describe(SqliteDataReader rd)
    {
        DataTable schema = rd.GetSchemaTable();
        var cols = new Column[rd.FieldCount];
        for (int i = 0; i < cols.Length; i++)
        {
            string table = schema.Rows[i]["BaseTableName"] as string, column = schema.Rows[i]["BaseColumnName"] as string;
            cols[i] = Column.FromDecl(rd.GetName(i), table == null || column == null ? null : DeclType(table, column));
        }
        return cols;
    }

    string DeclType(string table, string column)
    {
        for (int attempt = 0; attempt < 2; attempt++)
        {
            if (!declTypes.TryGetValue(table, out var types))
            {
                types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                using var cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT name, type FROM pragma_table_info($t)";
                cmd.Parameters.AddWithValue("$t", table);
                using (var rd = cmd.ExecuteReader())
                    while (rd.Read()) types[rd.GetString(0)] = rd.GetString(1);
                declTypes[table] = types;
            }
            if (types.TryGetValue(column, out string decl)) return decl;
            declTypes.TryRemove(table, out _);
        }
        return null;
    }

    // Converts the buffered values to each column's type; a column whose values don't fit its declared type
    // (or that has none) takes the type its values show.
    static void Convert(Column[] cols, List<object[]> rows)
    {
        for (int i = 0; i < cols.Length; i++)
        {
            string name = cols[i]?.Name;
            if (cols[i] == null || !ConvertAll(cols[i], rows, i, false))
            {
                cols[i] = Column.Infer(name ?? "", rows, i);
                ConvertAll(cols[i], rows, i, true);
            }
        }
    }

    static bool ConvertAll(Column c, List<object[]> rows, int i, bool inferred)
    {
        var converted = new object[rows.Count];
        for (int r = 0; r < rows.Count; r++)
            if (!c.TryConvert(rows[r][i], out converted[r])) return false;
        for (int r = 0; r < rows.Count; r++) rows[r][i] = converted[r];
        return true;
    }
}

// A SQL Server error raised by the stand-in itself (number as SQL Server uses it).
sealed class TdsError : Exception
{
    public readonly int Number;
    public TdsError(int number, string message) : base(message) { Number = number; }
}

static class Dates
{
    static readonly string[] formats =
    {
        "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF",
        "yyyyMMdd", "yyyyMMdd HH:mm:ss",
    };
    static readonly ConcurrentDictionary<string, DateTime?> cache = new ConcurrentDictionary<string, DateTime?>();

    public static string Format(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

    // ISO text as this server writes it, or text a .NET program wrote with DateTime.ToString() (US/invariant
    // or Chinese culture), as SQL Server would have converted it when storing it in a datetime column.
    public static bool TryParse(string s, out DateTime d)
    {
        if (cache.TryGetValue(s, out DateTime? c)) { d = c ?? default; return c != null; }
        var inv = CultureInfo.InvariantCulture;
        bool ok = DateTime.TryParseExact(s.Trim(), formats, inv, DateTimeStyles.AllowWhiteSpaces, out d)
            || DateTime.TryParse(s, inv, DateTimeStyles.AllowWhiteSpaces, out d)
            || DateTime.TryParse(s, CultureInfo.GetCultureInfo("zh-CN"), DateTimeStyles.AllowWhiteSpaces, out d);
        if (cache.Count > 100000) cache.Clear();
        cache[s] = ok ? d : null;
        return ok;
    }

    public static DateTime Parse(object v)
    {
        if (v is string s && TryParse(s, out DateTime d)) return d;
        if (v is string e && e.Trim().Length == 0) return new DateTime(1900, 1, 1);
        if (v is long || v is double) return new DateTime(1900, 1, 1).AddDays(System.Convert.ToDouble(v));
        throw new TdsError(241, "Conversion failed when converting date and/or time from character string.");
    }
}

// T-SQL functions and semantics SQLite lacks, registered on every connection.
static class SqlFunctions
{
    public static void Register(SqliteConnection c)
    {
        c.CreateFunction<object, object, object>("tsql_add", Add, true);
        c.CreateFunction<object[], object>("charindex", CharIndex, true);
        c.CreateFunction<object, object>("len", v => Null(v) ? null : (object)(long)Text(v).TrimEnd(' ').Length, true);
        c.CreateFunction("newid", () => Guid.NewGuid().ToString().ToUpperInvariant(), false);
        c.CreateFunction<string, object, object, object>("datediff", DateDiff, true);
        c.CreateFunction<string, object, object, object>("dateadd", DateAdd, true);
        c.CreateCollation("TSQLDATE", (a, b) =>
            Dates.TryParse(a, out DateTime x) && Dates.TryParse(b, out DateTime y) ? x.CompareTo(y) : string.CompareOrdinal(a, b));
    }

    static bool Null(object v) => v == null || v is DBNull;
    static string Text(object v) => v as string ?? System.Convert.ToString(v, CultureInfo.InvariantCulture);

    // T-SQL '+': strings concatenate, numbers add, a string meeting a number converts to the number.
    static object Add(object a, object b)
    {
        if (Null(a) || Null(b)) return null;
        if (a is string sa && b is string sb) return sa + sb;
        if (a is byte[] ba && b is byte[] bb) return ba.Concat(bb).ToArray();
        a = Number(a); b = Number(b);
        if (a is long x && b is long y) return x + y;
        return System.Convert.ToDouble(a) + System.Convert.ToDouble(b);
    }

    static object Number(object v)
    {
        if (!(v is string s)) return v;
        var inv = CultureInfo.InvariantCulture;
        if (long.TryParse(s.Trim(), NumberStyles.Integer, inv, out long l)) return l;
        if (double.TryParse(s.Trim(), NumberStyles.Float, inv, out double d)) return d;
        throw new TdsError(245, "Conversion failed when converting the nvarchar value '" + s + "' to data type int.");
    }

    // CHARINDEX(find, in[, start]): 1-based, 0 when absent, case-insensitive like the default collation.
    static object CharIndex(object[] a)
    {
        if (a.Length < 2 || Null(a[0]) || Null(a[1])) return null;
        string find = Text(a[0]), s = Text(a[1]);
        int start = a.Length > 2 && !Null(a[2]) ? Math.Max(1, (int)System.Convert.ToInt64(a[2])) : 1;
        if (start > s.Length) return 0L;
        return (long)(s.IndexOf(find, start - 1, StringComparison.OrdinalIgnoreCase) + 1);
    }

    // DATEDIFF counts the unit boundaries crossed between the two dates, as SQL Server does.
    static object DateDiff(string unit, object a, object b)
    {
        if (Null(a) || Null(b)) return null;
        DateTime x = Dates.Parse(a), y = Dates.Parse(b);
        switch (Unit(unit))
        {
            case "year": return (long)(y.Year - x.Year);
            case "quarter": return (long)((y.Year - x.Year) * 4 + (y.Month - 1) / 3 - (x.Month - 1) / 3);
            case "month": return (long)((y.Year - x.Year) * 12 + y.Month - x.Month);
            case "day": return (long)(y.Date - x.Date).TotalDays;
            case "week": return (long)(y.Date.AddDays(-(int)y.DayOfWeek) - x.Date.AddDays(-(int)x.DayOfWeek)).TotalDays / 7;
            case "hour": return y.Ticks / TimeSpan.TicksPerHour - x.Ticks / TimeSpan.TicksPerHour;
            case "minute": return y.Ticks / TimeSpan.TicksPerMinute - x.Ticks / TimeSpan.TicksPerMinute;
            case "second": return y.Ticks / TimeSpan.TicksPerSecond - x.Ticks / TimeSpan.TicksPerSecond;
            case "millisecond": return y.Ticks / TimeSpan.TicksPerMillisecond - x.Ticks / TimeSpan.TicksPerMillisecond;
        }
        throw new TdsError(155, "'" + unit + "' is not a recognized datediff option.");
    }

    static object DateAdd(string unit, object n, object d)
    {
        if (Null(n) || Null(d)) return null;
        DateTime x = Dates.Parse(d);
        double k = System.Convert.ToDouble(Number(n));
        int i = (int)k;
        switch (Unit(unit))
        {
            case "year": return Dates.Format(x.AddYears(i));
            case "quarter": return Dates.Format(x.AddMonths(3 * i));
            case "month": return Dates.Format(x.AddMonths(i));
            case "day": return Dates.Format(x.AddDays(i));
            case "week": return Dates.Format(x.AddDays(7 * i));
            case "hour": return Dates.Format(x.AddHours(i));
            case "minute": return Dates.Format(x.AddMinutes(i));
            case "second": return Dates.Format(x.AddSeconds(i));
            case "millisecond": return Dates.Format(x.AddMilliseconds(k));
        }
        throw new TdsError(155, "'" + unit + "' is not a recognized dateadd option.");
    }

    static string Unit(string u)
    {
        switch ((u ?? "").ToLowerInvariant())
        {
            case "yy": case "yyyy": case "year": return "year";
            case "qq": case "q": case "quarter": return "quarter";
            case "mm": case "m": case "month": return "month";
            case "dd": case "d": case "day": case "dy": case "y": case "dayofyear": return "day";
            case "wk": case "ww": case "week": return "week";
            case "hh": case "hour": return "hour";
            case "mi": case "n": case "minute": return "minute";
            case "ss": case "s": case "second": return "second";
            case "ms": case "millisecond": return "millisecond";
        }
        return u;
    }
}
