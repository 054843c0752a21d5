// Stand-in for SQL Server for this project's runs and tests. This file: one SQLite connection per TDS session,
// running each statement of a batch and writing its results, row counts and errors as TDS tokens; the SQL
// Server functions that SQLite lacks are registered here.
using System.Collections.Concurrent;
using System.Globalization;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace TdsServer;

sealed class Engine : IDisposable
{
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
            catch (Exception e)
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
        if (e is SqliteException v && v.SqliteExtendedErrorCode == 1299) return 515;
        if (m.Contains("no such table")) return 208;
        if (m.Contains("no such column")) return 207;
        if (m.Contains("Conversion failed")) return 245;
        return e is SqliteException ? 102 : 50000;
    }

    // One statement through SQLite's own API: parameters bound by name (case-insensitive, as T-SQL variables
    // are here), column types from sqlite3_column_decltype, which keeps the declared size ("nvarchar(50)").
    void Run(string sql, string kind, Dictionary<string, object> prms, TokenWriter w, byte done)
    {
        sqlite3 db = conn.Handle;
        int rc = raw.sqlite3_prepare_v2(db, sql, out sqlite3_stmt stmt, out _);
        if (rc != raw.SQLITE_OK) throw new SqliteException(raw.sqlite3_errmsg(db).utf8_to_string(), rc, raw.sqlite3_extended_errcode(db));
        using (stmt)
        {
            for (int i = 1; i <= raw.sqlite3_bind_parameter_count(stmt); i++)
            {
                string name = raw.sqlite3_bind_parameter_name(stmt, i).utf8_to_string();
                if (!prms.TryGetValue(name, out object v)) throw new TdsError(137, "Must declare the scalar variable \"" + name + "\".");
                Bind(stmt, i, v);
            }
            int n = raw.sqlite3_column_count(stmt);
            var cols = new Column[n];
            for (int i = 0; i < n; i++)
                cols[i] = Column.FromDecl(raw.sqlite3_column_name(stmt, i).utf8_to_string(), raw.sqlite3_column_decltype(stmt, i).utf8_to_string());
            var rows = new List<object[]>();
            while ((rc = raw.sqlite3_step(stmt)) == raw.SQLITE_ROW)
            {
                var row = new object[n];
                for (int i = 0; i < n; i++)
                    switch (raw.sqlite3_column_type(stmt, i))
                    {
                        case raw.SQLITE_INTEGER: row[i] = raw.sqlite3_column_int64(stmt, i); break;
                        case raw.SQLITE_FLOAT: row[i] = raw.sqlite3_column_double(stmt, i); break;
                        case raw.SQLITE_TEXT: row[i] = raw.sqlite3_column_text(stmt, i).utf8_to_string(); break;
                        case raw.SQLITE_BLOB: row[i] = raw.sqlite3_column_blob(stmt, i).ToArray(); break;
                    }
                rows.Add(row);
            }
            if (rc != raw.SQLITE_DONE) throw new SqliteException(raw.sqlite3_errmsg(db).utf8_to_string(), rc, raw.sqlite3_extended_errcode(db));
            if (n > 0)
            {
                for (int i = 0; i < n; i++) cols[i] ??= new Column { Name = raw.sqlite3_column_name(stmt, i).utf8_to_string() };
                ConvertRows(cols, rows);
                w.ColMetadata(cols);
                foreach (object[] row in rows) w.Row(cols, row);
                w.Done(done, 0x10, 0xC1, rows.Count);
                return;
            }
        }
        int changes = raw.sqlite3_changes(db);
        switch (kind)
        {
            case "insert": w.Done(done, 0x10, 0xC3, changes); break;
            case "update": w.Done(done, 0x10, 0xC5, changes); break;
            case "delete": w.Done(done, 0x10, 0xC4, changes); break;
            default: w.Done(done, 0, 0, 0); break;
        }
    }

    // SQL Server values as SQLite stores them: dates as sortable text, GUIDs as text, bit as 0/1.
    static void Bind(sqlite3_stmt stmt, int i, object v)
    {
        switch (v)
        {
            case null: raw.sqlite3_bind_null(stmt, i); break;
            case bool b: raw.sqlite3_bind_int64(stmt, i, b ? 1 : 0); break;
            case byte or short or int or long: raw.sqlite3_bind_int64(stmt, i, System.Convert.ToInt64(v)); break;
            case double d: raw.sqlite3_bind_double(stmt, i, d); break;
            case byte[] a: raw.sqlite3_bind_blob(stmt, i, a); break;
            case DateTime d: raw.sqlite3_bind_text(stmt, i, Dates.Format(d)); break;
            case Guid g: raw.sqlite3_bind_text(stmt, i, g.ToString().ToUpperInvariant()); break;
            default: raw.sqlite3_bind_text(stmt, i, System.Convert.ToString(v, CultureInfo.InvariantCulture)); break;
        }
    }

    // Converts the buffered values to each column's type; a column whose values don't fit its declared type
    // (or that has none) takes the type its values show.
    static void ConvertRows(Column[] cols, List<object[]> rows)
    {
        for (int i = 0; i < cols.Length; i++)
            if (cols[i].Type == 0 || !ConvertAll(cols[i], rows, i))
            {
                cols[i] = Column.Infer(cols[i].Name, rows, i);
                ConvertAll(cols[i], rows, i);
            }
    }

    static bool ConvertAll(Column c, List<object[]> rows, int i)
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

    public static bool IsIso(string s) => s.Length >= 10 && s[4] == '-' && s[7] == '-';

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
        c.CreateFunction<object>("charindex", CharIndex, true);
        c.CreateFunction<object, object>("len", v => Null(v) ? null : (object)(long)Text(v).TrimEnd(' ').Length, true);
        c.CreateFunction("newid", () => Guid.NewGuid().ToString().ToUpperInvariant(), false);
        c.CreateFunction<string, object, object, object>("datediff", DateDiff, true);
        c.CreateFunction<string, object, object, object>("dateadd", DateAdd, true);
        c.CreateCollation("TSQLDATE", (a, b) =>
            a.Length == b.Length && Dates.IsIso(a) && Dates.IsIso(b) ? string.CompareOrdinal(a, b)
            : Dates.TryParse(a, out DateTime x) && Dates.TryParse(b, out DateTime y) ? x.CompareTo(y) : string.CompareOrdinal(a, b));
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
        long Ticks(long per) => y.Ticks / per - x.Ticks / per;
        return Unit(unit) switch
        {
            "year" => (long)(y.Year - x.Year),
            "quarter" => (long)((y.Year - x.Year) * 4 + (y.Month - 1) / 3 - (x.Month - 1) / 3),
            "month" => (long)((y.Year - x.Year) * 12 + y.Month - x.Month),
            "week" => (long)(y.Date.AddDays(-(int)y.DayOfWeek) - x.Date.AddDays(-(int)x.DayOfWeek)).TotalDays / 7,
            "day" => Ticks(TimeSpan.TicksPerDay),
            "hour" => Ticks(TimeSpan.TicksPerHour),
            "minute" => Ticks(TimeSpan.TicksPerMinute),
            "second" => Ticks(TimeSpan.TicksPerSecond),
            "millisecond" => Ticks(TimeSpan.TicksPerMillisecond),
            _ => throw new TdsError(155, "'" + unit + "' is not a recognized datediff option."),
        };
    }

    static object DateAdd(string unit, object n, object d)
    {
        if (Null(n) || Null(d)) return null;
        DateTime x = Dates.Parse(d);
        int k = System.Convert.ToInt32(Number(n));
        return Dates.Format(Unit(unit) switch
        {
            "year" => x.AddYears(k),
            "quarter" => x.AddMonths(3 * k),
            "month" => x.AddMonths(k),
            "week" => x.AddDays(7 * k),
            "day" => x.AddDays(k),
            "hour" => x.AddHours(k),
            "minute" => x.AddMinutes(k),
            "second" => x.AddSeconds(k),
            "millisecond" => x.AddMilliseconds(k),
            _ => throw new TdsError(155, "'" + unit + "' is not a recognized dateadd option."),
        });
    }

    static string Unit(string u) => (u ?? "").ToLowerInvariant() switch
    {
        "yy" or "yyyy" => "year",
        "qq" or "q" => "quarter",
        "mm" or "m" => "month",
        "dd" or "d" or "dy" or "y" or "dayofyear" => "day",
        "wk" or "ww" => "week",
        "hh" => "hour",
        "mi" or "n" => "minute",
        "ss" or "s" => "second",
        "ms" => "millisecond",
        var other => other,
    };
}
