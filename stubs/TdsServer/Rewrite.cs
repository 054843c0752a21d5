// Stand-in for SQL Server for this project's runs and tests. This file: splits a T-SQL batch into statements
// and rewrites the T-SQL forms this project's code and schema use into SQLite's dialect (TOP, ISNULL,
// GETDATE, DATEDIFF/DATEADD units, CONVERT, '+' on strings, @@IDENTITY, dbo., N'', 0x.., INSERT without INTO,
// IDENTITY, (max), case-insensitive text columns, DDL options SQLite lacks).
using System.Text;
using System.Text.RegularExpressions;

namespace TdsServer;

enum K { Space, Word, Str, Num, Brk, Quo, Op, Raw, Group }

sealed class Tok
{
    public K K;
    public string T;
    public List<Tok> Kids; // a parenthesised group: Kids hold what is between '(' and ')'
    public Tok(K k, string t) { K = k; T = t; }
    public bool Is(string w) => (K == K.Word || K == K.Op) && string.Equals(T, w, StringComparison.OrdinalIgnoreCase);
    public string Lower => T.ToLowerInvariant();
    public override string ToString() => K == K.Group ? "(" + Rewrite.Text(Kids) + ")" : T;
}

sealed class Statement
{
    public List<Tok> Toks = new List<Tok>();
    public int Line;
    public string Kind => Word(0) ?? "";
    public string Text => Rewrite.Text(Toks);
    public string Word(int n)
    {
        foreach (Tok t in Toks)
            if (t.K != K.Space && n-- == 0) return t.K == K.Word ? t.Lower : t.T;
        return null;
    }
}

static class Rewrite
{
    const string Now = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";
    static readonly HashSet<string> keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
    {
        "select", "from", "where", "and", "or", "not", "on", "as", "like", "in", "is", "between", "case", "when",
        "then", "else", "end", "order", "by", "group", "having", "asc", "desc", "union", "all", "join", "left",
        "right", "inner", "outer", "full", "cross", "set", "values", "into", "exists", "distinct", "limit", "top",
        "insert", "update", "delete", "escape", "collate", "with", "default", "except", "intersect", "any", "some",
    };
    static readonly HashSet<string> comparisons = new HashSet<string> { ",", "=", "<", ">", "<=", ">=", "<>", "!=", "!<", "!>", ";", "&", "|", "^", "||" };

    public static string Text(IEnumerable<Tok> toks)
    {
        var sb = new StringBuilder();
        foreach (Tok t in toks) sb.Append(t.ToString());
        return sb.ToString();
    }

    static readonly Regex tokens = new Regex(@"(?<sp>\s+|--[^\n]*|/\*[\s\S]*?(?:\*/|$))|[Nn]?(?<str>'[^']*(?:''[^']*)*'?)"
        + @"|(?<brk>\[[^\]]*(?:\]\][^\]]*)*\]?)|(?<quo>""[^""]*(?:""""[^""]*)*""?)|0[xX](?<hex>[0-9a-fA-F]*)"
        + @"|(?<num>(?:\d+\.?\d*|\.\d+)(?:[eE][+-]?\d+)?)|(?<word>[\p{L}_@#][\p{L}\p{Nd}_@#$]*)|(?<op><>|<=|>=|!=|!<|!>|\|\||[\s\S])",
        RegexOptions.Compiled);

    // Tokens; comments become a space, N'..' loses its N, 0x.. becomes X'..'.
    public static List<Tok> Tokenize(string s)
    {
        var r = new List<Tok>();
        foreach (Match m in tokens.Matches(s))
        {
            if (m.Groups["sp"].Success) r.Add(new Tok(K.Space, m.Value[0] == '-' || m.Value[0] == '/' ? " " : m.Value));
            else if (m.Groups["str"].Success) r.Add(new Tok(K.Str, m.Groups["str"].Value));
            else if (m.Groups["brk"].Success) r.Add(new Tok(K.Brk, m.Value));
            else if (m.Groups["quo"].Success) r.Add(new Tok(K.Quo, m.Value));
            else if (m.Groups["hex"].Success) r.Add(new Tok(K.Raw, "X'" + (m.Groups["hex"].Length % 2 == 1 ? "0" : "") + m.Groups["hex"].Value + "'"));
            else if (m.Groups["num"].Success) r.Add(new Tok(K.Num, m.Value));
            else r.Add(new Tok(m.Groups["word"].Success ? K.Word : K.Op, m.Value));
        }
        return r;
    }

    // Statements end at ';' or where a new statement starts without one ("... FROM t SET NO_BROWSETABLE OFF").
    public static List<Statement> Split(string batch)
    {
        var list = new List<Statement>();
        var cur = new Statement { Line = 1 };
        int depth = 0, line = 1;
        bool sawSet = false, sawValues = false;
        string prev = "";
        foreach (Tok t in Tokenize(batch))
        {
            if (t.T == "(" && t.K == K.Op) depth++;
            if (t.T == ")" && t.K == K.Op) depth--;
            bool end = depth == 0 && t.K == K.Op && t.T == ";";
            if (!end && depth == 0 && t.K == K.Word && cur.Kind != "" && StartsStatement(cur.Kind, t.Lower, prev, sawSet, sawValues))
                end = true;
            if (end)
            {
                if (cur.Kind != "") list.Add(cur);
                cur = new Statement { Line = line };
                sawSet = sawValues = false;
                prev = "";
                if (t.T == ";") continue;
            }
            if (t.K == K.Space) { foreach (char c in t.T) if (c == '\n') line++; if (cur.Toks.Count == 0) cur.Line = line; }
            cur.Toks.Add(t);
            if (t.K != K.Space) prev = t.K == K.Word ? t.Lower : t.T;
            if (depth == 0 && t.Is("set")) sawSet = true;
            if (depth == 0 && t.Is("values")) sawValues = true;
        }
        if (cur.Kind != "") list.Add(cur);
        return list;
    }

    static bool StartsStatement(string first, string w, string prev, bool sawSet, bool sawValues)
    {
        switch (w)
        {
            case "select":
                if (prev == "union" || prev == "all" || prev == "except" || prev == "intersect") return false;
                if (first == "insert") return sawValues;
                return first != "create" && first != "alter" && first != "with";
            case "set":
                if (prev == "delete" || prev == "update" || first == "alter") return false;
                return !(first == "update" && !sawSet);
            case "insert": case "update": case "delete":
                return prev != "on" && prev != "for" && prev != "of" && prev != "instead" && prev != "," && first != "create";
            case "drop":
                return first != "alter";
            case "create": case "alter": case "exec": case "execute": case "declare": case "print": case "use":
            case "truncate": case "commit": case "rollback":
                return true;
        }
        return false;
    }

    // The statement in SQLite's dialect.
    public static string ToSqlite(Statement st)
    {
        var flat = new List<Tok>();
        List<Tok> t = st.Toks;
        for (int i = 0; i < t.Count; i++)
        {
            Tok k = t[i];
            int next = NextSig(t, i + 1);
            if ((k.Is("dbo") || k.T.Equals("[dbo]", StringComparison.OrdinalIgnoreCase)) && next < t.Count && t[next].Is(".")) { i = next; continue; }
            if (k.K == K.Word && k.T.StartsWith("@@"))
            {
                if (k.Is("@@identity")) k = new Tok(K.Raw, "last_insert_rowid()");
                else if (k.Is("@@rowcount")) k = new Tok(K.Raw, "changes()");
                else throw new NotSupportedException("The stand-in does not support " + k.T + ".");
            }
            else if (k.K == K.Brk && k.T.Contains("]]")) k = new Tok(K.Quo, "\"" + k.T.Substring(1, k.T.Length - 2).Replace("]]", "]").Replace("\"", "\"\"") + "\"");
            flat.Add(k);
        }
        int first = NextSig(flat, 0), second = NextSig(flat, first + 1);
        if (first < flat.Count && flat[first].Is("insert") && second < flat.Count && !flat[second].Is("into")) flat.Insert(first + 1, new Tok(K.Raw, " into"));
        int pos = 0;
        List<Tok> tree = Tree(flat, ref pos);
        if (pos < flat.Count) throw new TdsError(102, "Incorrect syntax near ')'.");
        tree = Rw(tree);
        string kind = st.Kind;
        if (kind == "create" || kind == "alter") tree = Ddl(tree, st);
        return Text(tree);
    }

    static List<Tok> Tree(List<Tok> t, ref int i)
    {
        var r = new List<Tok>();
        for (; i < t.Count; i++)
        {
            if (t[i].K == K.Op && t[i].T == ")") return r;
            if (t[i].K == K.Op && t[i].T == "(")
            {
                i++;
                r.Add(new Tok(K.Group, "") { Kids = Tree(t, ref i) });
            }
            else r.Add(t[i]);
        }
        return r;
    }

    static int NextSig(List<Tok> t, int i)
    {
        while (i < t.Count && t[i].K == K.Space) i++;
        return i;
    }

    // Rewrites one level of the tree after its groups: functions, TOP, then '+'.
    static List<Tok> Rw(List<Tok> ns)
    {
        foreach (Tok g in ns) if (g.K == K.Group) g.Kids = Rw(g.Kids);
        for (int i = 0; i < ns.Count; i++)
        {
            Tok w = ns[i];
            int j = NextSig(ns, i + 1);
            bool call = w.K == K.Word && j < ns.Count && ns[j].K == K.Group;
            if (call && w.Is("in") && ns[j].Kids.All(x => x.K == K.Space)) throw new TdsError(102, "Incorrect syntax near ')'."); // SQL Server rejects in(); SQLite takes it
            if (w.K == K.Group && w.Kids.Count(x => x.K != K.Space) == 1 && w.Kids.First(x => x.K != K.Space).Is("max"))
                ns[i] = new Tok(K.Raw, "(2147483647)");
            else if (w.Is("current_timestamp")) ns[i] = new Tok(K.Raw, Now);
            else if (!call) continue;
            else if (w.Is("isnull")) ns[i] = new Tok(K.Word, "ifnull");
            else if (w.Is("getdate") || w.Is("sysdatetime") || w.Is("scope_identity"))
            {
                ns.RemoveRange(i + 1, j - i);
                ns[i] = new Tok(K.Raw, w.Is("scope_identity") ? "last_insert_rowid()" : Now);
            }
            else if (w.Is("datediff") || w.Is("dateadd"))
            {
                List<Tok> kids = ns[j].Kids;
                int u = NextSig(kids, 0);
                if (u < kids.Count && kids[u].K == K.Word) kids[u] = new Tok(K.Str, "'" + kids[u].Lower + "'");
            }
            else if (w.Is("convert"))
            {
                List<List<Tok>> args = SplitCommas(ns[j].Kids);
                if (args.Count < 2) continue;
                ns.RemoveRange(i + 1, j - i);
                ns[i] = new Tok(K.Raw, "cast(" + Text(args[1]) + " as " + Text(args[0]) + ")");
            }
        }
        Top(ns);
        return Plus(ns);
    }

    // SELECT [DISTINCT] TOP n|(n) ... -> SELECT ... LIMIT n; a TOP select inside UNION becomes a sub-select.
    static void Top(List<Tok> ns)
    {
        for (int i = 0; i < ns.Count; i++)
        {
            if (!ns[i].Is("select")) continue;
            int k = NextSig(ns, i + 1);
            if (k < ns.Count && (ns[k].Is("distinct") || ns[k].Is("all"))) k = NextSig(ns, k + 1);
            if (k >= ns.Count || !ns[k].Is("top")) continue;
            int m = NextSig(ns, k + 1);
            if (m >= ns.Count) continue;
            string count = ns[m].K == K.Group ? Text(ns[m].Kids).Trim() : ns[m].T;
            int p = NextSig(ns, m + 1);
            if (p < ns.Count && ns[p].Is("percent")) throw new NotSupportedException("The stand-in does not support TOP ... PERCENT.");
            ns.RemoveRange(k, m - k + 1);
            ns.Insert(k, new Tok(K.Space, " "));
            int end = i + 1;
            while (end < ns.Count && !ns[end].Is("union") && !ns[end].Is("except") && !ns[end].Is("intersect")) end++;
            bool member = end < ns.Count || ns.Take(i).Any(x => x.Is("union") || x.Is("except") || x.Is("intersect"));
            if (member)
            {
                string body = Text(ns.GetRange(i, end - i));
                ns.RemoveRange(i, end - i);
                ns.Insert(i, new Tok(K.Raw, "select * from (" + body + " limit " + count + ") "));
            }
            else ns.Insert(end, new Tok(K.Raw, " limit " + count));
        }
    }

    // T-SQL '+' adds numbers and joins strings: each additive chain with a '+' becomes tsql_add(...) calls.
    static List<Tok> Plus(List<Tok> ns)
    {
        if (!ns.Any(x => x.K == K.Op && x.T == "+")) return ns;
        var r = new List<Tok>();
        var seg = new List<Tok>();
        Tok prev = null;
        foreach (Tok t in ns)
        {
            bool operand = t.K == K.Str || t.K == K.Num || t.K == K.Brk || t.K == K.Quo || t.K == K.Raw || t.K == K.Group
                || (t.K == K.Word && !keywords.Contains(t.T));
            bool separator = (t.K == K.Op && comparisons.Contains(t.T)) || (t.K == K.Word && keywords.Contains(t.T));
            bool alias = operand && prev != null && IsOperandEnd(prev) && !(t.K == K.Group && (prev.K == K.Word || prev.K == K.Raw));
            if (separator || alias)
            {
                r.AddRange(Fold(seg));
                seg.Clear();
                if (separator) { r.Add(t); prev = null; continue; }
            }
            seg.Add(t);
            if (t.K != K.Space) prev = t;
        }
        r.AddRange(Fold(seg));
        return r;
    }

    static bool IsOperandEnd(Tok t) => t.K != K.Op && t.K != K.Space;

    static List<Tok> Fold(List<Tok> seg)
    {
        var terms = new List<List<Tok>> { new List<Tok>() };
        var ops = new List<string>();
        bool afterOperand = false;
        foreach (Tok t in seg)
        {
            if (t.K == K.Op && (t.T == "+" || t.T == "-") && afterOperand)
            {
                ops.Add(t.T);
                terms.Add(new List<Tok>());
                afterOperand = false;
                continue;
            }
            terms[terms.Count - 1].Add(t);
            if (t.K != K.Space) afterOperand = t.K != K.Op || t.T == ")";
        }
        if (!ops.Contains("+") || terms.Any(x => Text(x).Trim().Length == 0)) return seg;
        string acc = Text(terms[0]).Trim();
        for (int i = 0; i < ops.Count; i++)
            acc = ops[i] == "+" ? "tsql_add(" + acc + ", " + Text(terms[i + 1]).Trim() + ")" : "(" + acc + " - " + Text(terms[i + 1]).Trim() + ")";
        return new List<Tok> { new Tok(K.Space, " "), new Tok(K.Raw, acc), new Tok(K.Space, " ") };
    }

    static List<List<Tok>> SplitCommas(List<Tok> ns)
    {
        var r = new List<List<Tok>> { new List<Tok>() };
        foreach (Tok t in ns)
            if (t.K == K.Op && t.T == ",") r.Add(new List<Tok>());
            else r[r.Count - 1].Add(t);
        return r;
    }

    // CREATE TABLE / ALTER TABLE ADD column definitions; SQL Server-only options dropped.
    static List<Tok> Ddl(List<Tok> ns, Statement st)
    {
        ns = Clean(ns);
        string second = st.Word(1);
        if (st.Kind == "create" && second == "table")
        {
            int g = ns.FindIndex(x => x.K == K.Group);
            if (g < 0) return ns;
            List<List<Tok>> items = SplitCommas(Clean(ns[g].Kids));
            string identity = null;
            var defs = new List<string>();
            foreach (List<Tok> item in items)
                if (!IsConstraint(item)) defs.Add(ColumnDef(item, ref identity));
            foreach (List<Tok> item in items)
            {
                if (!IsConstraint(item)) continue;
                Tok key = item.FirstOrDefault(x => x.K == K.Group);
                if (identity != null && item.Any(x => x.Is("primary")) && key != null
                    && Unquote(Text(key.Kids).Replace(" asc", "", StringComparison.OrdinalIgnoreCase)) == identity) continue;
                defs.Add(Text(item));
            }
            ns[g] = new Tok(K.Raw, "(" + string.Join(",", defs) + ")");
        }
        else if (st.Kind == "alter" && second == "table")
        {
            int add = ns.FindIndex(x => x.Is("add"));
            if (add < 0 || ns.Skip(add).Any(x => x.Is("constraint") || x.Is("primary") || x.Is("foreign"))) return ns;
            List<List<Tok>> items = SplitCommas(ns.GetRange(add + 1, ns.Count - add - 1));
            if (items.Count > 1) throw new NotSupportedException("The stand-in adds one column per ALTER TABLE.");
            string identity = null;
            string def = ColumnDef(items[0], ref identity);
            ns.RemoveRange(add, ns.Count - add);
            ns.Add(new Tok(K.Raw, "ADD COLUMN " + def));
        }
        return ns;
    }

    static bool IsConstraint(List<Tok> item)
    {
        int i = NextSig(item, 0);
        return i < item.Count && new[] { "constraint", "primary", "unique", "foreign", "check", "index" }.Any(w => item[i].Is(w));
    }

    static string Unquote(string name) => name.Trim().Trim('[', ']', '"').ToLowerInvariant();

    // name type [(n)] [options]: IDENTITY -> INTEGER PRIMARY KEY AUTOINCREMENT, text columns COLLATE NOCASE,
    // date columns COLLATE TSQLDATE (compares the text forms as dates), DEFAULT f() -> DEFAULT (f()).
    static string ColumnDef(List<Tok> item, ref string identity)
    {
        var sig = item.Where(x => x.K != K.Space).ToList();
        if (sig.Count < 2) return Text(item);
        string name = sig[0].T, type = Unquote(sig[1].T);
        int restAt = sig.Count > 2 && (sig[2].K == K.Group || sig[2].K == K.Raw) ? 3 : 2;
        string typeText = type + (restAt == 3 ? sig[2].ToString() : "");
        var rest = new List<Tok>();
        for (int i = restAt; i < sig.Count; i++)
        {
            Tok t = sig[i];
            if (t.Is("collate")) { i++; continue; }
            if (t.Is("identity"))
            {
                identity = Unquote(name);
                if (i + 1 < sig.Count && sig[i + 1].K == K.Group) i++;
                continue;
            }
            if (t.Is("constraint") && i + 2 < sig.Count && sig[i + 2].Is("primary") && identity != null) { i++; continue; }
            if (t.Is("primary") && i + 1 < sig.Count && sig[i + 1].Is("key") && identity != null) { i++; continue; }
            if (t.Is("default") && i + 1 < sig.Count && (sig[i + 1].K == K.Raw || (sig[i + 1].K == K.Word && i + 2 < sig.Count && sig[i + 2].K == K.Group)))
            {
                bool fn = sig[i + 1].K == K.Word;
                rest.Add(t);
                rest.Add(new Tok(K.Raw, "(" + sig[i + 1] + (fn ? sig[i + 2].ToString() : "") + ")"));
                i += fn ? 2 : 1;
                continue;
            }
            rest.Add(t);
        }
        if (identity == Unquote(name) && (type.EndsWith("int") || type == "numeric" || type == "decimal"))
            return name + " INTEGER PRIMARY KEY AUTOINCREMENT " + string.Join(" ", rest);
        string collate = "";
        if (new[] { "char", "varchar", "nchar", "nvarchar", "text", "ntext", "sysname", "uniqueidentifier" }.Contains(type)) collate = " COLLATE NOCASE";
        if (new[] { "datetime", "smalldatetime", "datetime2", "date" }.Contains(type)) collate = " COLLATE TSQLDATE";
        return name + " " + typeText + collate + " " + string.Join(" ", rest);
    }

    // Drops CLUSTERED / NONCLUSTERED, WITH (index options), ON [PRIMARY] and TEXTIMAGE_ON [PRIMARY].
    static List<Tok> Clean(List<Tok> ns)
    {
        var r = new List<Tok>();
        for (int i = 0; i < ns.Count; i++)
        {
            Tok t = ns[i];
            int j = NextSig(ns, i + 1);
            if (t.Is("clustered") || t.Is("nonclustered")) continue;
            if (t.Is("with") && j < ns.Count && ns[j].K == K.Group) { i = j; continue; }
            if ((t.Is("on") || t.Is("textimage_on")) && j < ns.Count && Unquote(ns[j].T) == "primary") { i = j; continue; }
            r.Add(t);
        }
        return r;
    }
}
