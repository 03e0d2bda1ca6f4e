// Stand-in for SQL Server over PostgreSQL: the few rewrites T-SQL text needs to run on PostgreSQL. [names] become
// plain names (quoted when PostgreSQL reserves them), "dbo." goes, @name parameters become $n, N'..' becomes '..',
// SELECT TOP n becomes LIMIT n, SCOPE_IDENTITY() and @@IDENTITY become lastval(), SET NOCOUNT ON/OFF goes,
// COUNT(..) becomes COUNT(..)::int (T-SQL's COUNT is an int, PostgreSQL's a bigint). PostgreSQL folds the names
// of result columns to lower case; Statement.Names keeps each name as the text spelled it, to give them back so, and
// Spelled gives each name as the functions' source (SQLSTANDIN_SQL: db/, its own files and the database's folder) spells it.
// The text is split into statements at ';' and where a new SELECT/INSERT/UPDATE/DELETE starts without one.
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

// One PostgreSQL statement; Params[k] names the T-SQL parameter (without '@', lower case) that $k+1 stands for;
// Names maps each name in the text, in lower case, to its first spelling there.
class Statement
{
    public string Sql;
    public List<string> Params = new();
    public Dictionary<string, string> Names = new();
}

static class TSql
{
    static readonly HashSet<string> Reserved = new(("all analyse analyze and any array as asc asymmetric both case cast check " +
        "collate column constraint create current_catalog current_date current_role current_time current_timestamp current_user " +
        "default deferrable desc distinct do else end except false fetch for foreign from grant group having in initially " +
        "intersect into lateral leading limit localtime localtimestamp not null offset on only or order placing primary " +
        "references returning select session_user some symmetric table then to trailing true union unique user using variadic " +
        "when where window with").Split(' '));
    static readonly HashSet<string> Continues = new() { "union", "all", "except", "intersect", "for", "on", "as", "(" };
    static readonly Regex NoCount = new(@"\Gset\s+nocount\s+o(n|ff)\b\s*;?", RegexOptions.IgnoreCase);
    static readonly Regex Top = new(@"\G\s*(\(\s*)?(\d+|@\w+)(\s*\))?", RegexOptions.IgnoreCase);

    public static string SqlDir;
    static readonly Dictionary<string, Dictionary<string, string>> _spelled = new();

    // Each name in dir's own .sql files and those of its folder for the database, by its lower case, as most often
    // spelled there with a capital letter.
    public static Dictionary<string, string> Spelled(string database)
    {
        lock (_spelled)
        {
            if (_spelled.TryGetValue(database, out var map)) return map;
            _spelled[database] = map = new();
            if (SqlDir == null || !Directory.Exists(SqlDir)) return map;
            var files = Directory.GetFiles(SqlDir, "*.sql").ToList();
            if (Directory.Exists(Path.Combine(SqlDir, database)))
                files.AddRange(Directory.GetFiles(Path.Combine(SqlDir, database), "*.sql", SearchOption.AllDirectories));
            var text = Regex.Replace(string.Concat(files.Select(File.ReadAllText)), @"--[^\n]*|'(?:[^']|'')*'", " ");
            foreach (var g in Regex.Matches(text, @"\b[A-Za-z_][A-Za-z0-9_]*").Select(m => m.Value).Where(w => w != Lower(w))
                         .GroupBy(w => w).OrderByDescending(g => g.Count()))
                map.TryAdd(Lower(g.Key), g.Key);
            return map;
        }
    }

    public static string Lower(string s) => string.Concat(s.Select(c => c is >= 'A' and <= 'Z' ? (char)(c + 32) : c));

    // An identifier as PostgreSQL will match it: folded to lower case, quoted when reserved or not a plain word.
    public static string Name(string s)
    {
        var l = Lower(s);
        return Regex.IsMatch(l, @"^[a-z_][a-z0-9_$]*$") && !Reserved.Contains(l) ? l : "\"" + l.Replace("\"", "\"\"") + "\"";
    }

    static bool IsWord(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '#';

    public static List<Statement> Split(string sql)
    {
        var result = new List<Statement>();
        var cur = new StringBuilder();
        var st = new Statement();
        var tops = new List<(int depth, string limit)>();
        var counts = new List<int>();
        int depth = 0, i = 0;
        string prev = null, first = null;
        var values = false;

        string Param(string name)
        {
            var k = st.Params.IndexOf(name);
            if (k < 0) { st.Params.Add(name); k = st.Params.Count - 1; }
            return "$" + (k + 1);
        }
        void CloseTops()
        {
            for (var t = tops.Count - 1; t >= 0 && tops[t].depth == depth; t--)
            {
                cur.Append(" LIMIT ").Append(tops[t].limit);
                tops.RemoveAt(t);
            }
        }
        void Flush()
        {
            CloseTops();
            st.Sql = cur.ToString().Trim();
            if (st.Sql.Length > 0) result.Add(st);
            cur.Clear(); st = new Statement(); tops.Clear(); counts.Clear();
            depth = 0; prev = first = null; values = false;
        }

        while (i < sql.Length)
        {
            var c = sql[i];
            if (char.IsWhiteSpace(c)) { cur.Append(c); i++; continue; }
            var start = i;
            if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
            {
                while (i < sql.Length && sql[i] != '\n') i++;
                cur.Append(sql, start, i - start);
                continue;
            }
            if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
            {
                var e = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                i = e < 0 ? sql.Length : e + 2;
                cur.Append(sql, start, i - start);
                continue;
            }
            if (c == '\'' || c == '"')
            {
                for (i++; i < sql.Length; i++)
                    if (sql[i] == c) { if (i + 1 < sql.Length && sql[i + 1] == c) i++; else break; }
                i = Math.Min(i + 1, sql.Length);
                cur.Append(sql, start, i - start);
                prev = "'";
                continue;
            }
            if (c == '[')
            {
                var name = new StringBuilder();
                for (i++; i < sql.Length; i++)
                    if (sql[i] == ']') { if (i + 1 < sql.Length && sql[i + 1] == ']') { name.Append(']'); i++; } else break; }
                    else name.Append(sql[i]);
                i++;
                if (Dbo(name.ToString())) continue;
                st.Names.TryAdd(Lower(name.ToString()), name.ToString());
                if (cur.Length > 0 && IsWord(cur[^1])) cur.Append(' '); // Select[a] From[t]
                cur.Append(Name(name.ToString()));
                prev = "name";
                continue;
            }
            if (c == '@')
            {
                if (i + 1 < sql.Length && sql[i + 1] == '@')
                {
                    for (i += 2; i < sql.Length && IsWord(sql[i]);) i++;
                    var v = sql[start..i];
                    cur.Append(v.Equals("@@identity", StringComparison.OrdinalIgnoreCase) ? "lastval()" : v);
                }
                else
                {
                    for (i++; i < sql.Length && IsWord(sql[i]);) i++;
                    cur.Append(Param(Lower(sql[(start + 1)..i])));
                }
                prev = "name";
                continue;
            }
            if (char.IsLetter(c) || c == '_' || c == '#')
            {
                while (i < sql.Length && IsWord(sql[i])) i++;
                var word = sql[start..i];
                var lw = Lower(word);
                if (lw == "n" && i < sql.Length && sql[i] == '\'') continue;
                if (Dbo(word)) continue;
                st.Names.TryAdd(lw, word);
                if (lw == "set" && NoCount.Match(sql, start) is { Success: true } nc) { i = start + nc.Length; continue; }
                if (depth == 0 && first != null && lw is "select" or "insert" or "update" or "delete"
                    && !Continues.Contains(prev) && !(first == "insert" && !values) && first is "select" or "insert" or "update" or "delete")
                    Flush();
                first ??= lw;
                if (lw is "values" or "select") values = true; // an INSERT takes one VALUES list or one SELECT
                if (lw == "top" && prev is "select" or "distinct" && Top.Match(sql, i) is { Success: true } tm)
                {
                    var n = tm.Groups[2].Value;
                    tops.Add((depth, n.StartsWith('@') ? Param(Lower(n[1..])) : n));
                    i += tm.Length;
                    continue;
                }
                if (lw == "count" && sql.AsSpan(i).TrimStart().StartsWith("(")) counts.Add(depth);
                cur.Append(lw == "scope_identity" ? "lastval" : word);
                prev = lw;
                continue;
            }
            i++;
            if (c == ';' && depth == 0) { Flush(); continue; }
            if (c == ')') { CloseTops(); depth--; }
            cur.Append(c);
            if (c == ')' && counts.Count > 0 && counts[^1] == depth) { cur.Append("::int"); counts.RemoveAt(counts.Count - 1); }
            if (c == '(') depth++;
            prev = c.ToString();
        }
        Flush();
        return result;

        // "dbo." before a name: SQL Server's default schema, dropped.
        bool Dbo(string name)
        {
            if (!name.Equals("dbo", StringComparison.OrdinalIgnoreCase) || i >= sql.Length || sql[i] != '.') return false;
            i++;
            return true;
        }
    }
}
