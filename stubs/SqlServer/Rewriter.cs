// Stand-in for SQL Server, which is not served here (LocalDB can't run on this machine): it speaks
// TDS 7.4 and runs the statements on SQLite. This part turns the T-SQL of a batch into statements
// SQLite runs (TOP, ISNULL, CONVERT, FORMAT, TRUNCATE, dbo., nvarchar(MAX), deferred-ON joins,
// identity and case-insensitive text columns in DDL, ...) and types a query's computed columns as SQL Server does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SqlServer
{
    sealed class Statement
    {
        public string Kind = "sql";
        public string Sql;
        public string Original;
        public readonly List<string> Args = new List<string>();
    }

    static class Rewriter
    {
        enum K { Space, Word, Quoted, Str, Num, Param, Sym }

        sealed class Tok
        {
            public K Kind;
            public string Orig, Text, Low;
            public bool Dead;
        }

        static readonly HashSet<string> NotAlias = new HashSet<string>
        {
            "on", "where", "group", "order", "having", "union", "except", "intersect", "limit", "join", "inner", "left", "right",
            "full", "cross", "natural", "outer", "with", "set", "window", "values", "select", "from", "as", "option", "for",
        };

        static readonly HashSet<string> ConditionEnd = new HashSet<string>
        {
            "on", "where", "group", "order", "having", "union", "except", "intersect", "limit", "window", "option", "for",
        };

        static readonly HashSet<string> Comparison = new HashSet<string> { "=", "<>", "!=", "<", ">", "<=", ">=" };

        static readonly HashSet<string> TextFunctions = new HashSet<string>
        {
            "substring", "substr", "convert", "left", "right", "ltrim", "rtrim", "replace", "upper", "lower", "trim",
        };

        static readonly HashSet<string> TableConstraint = new HashSet<string> { "constraint", "primary", "unique", "foreign", "check", "index" };

        public static string FirstWord(string sql) => Lex(sql).FirstOrDefault(t => t.Kind == K.Word)?.Low ?? "";

        public static List<Statement> Translate(string batch, ICollection<string> parameterNames, ICollection<string> bitColumns = null)
        {
            var result = new List<Statement>();
            var current = new List<Tok>();
            foreach (var t in Lex(batch))
            {
                if (t.Kind == K.Sym && t.Orig == ";")
                {
                    Add(current, parameterNames, bitColumns, result);
                    current = new List<Tok>();
                }
                else current.Add(t);
            }
            Add(current, parameterNames, bitColumns, result);
            return result;
        }

        /// <summary>The SQL Server type of each of a query's n result columns that SQL Server types from their
        /// expression (null where unknown): a column has its declared type (column(table, name)), SUM and AVG of an
        /// int column are int and of money, decimal or float that type, MIN/MAX and ISNULL their argument's,
        /// COUNT int, arithmetic, IIF and UNION the operands' type of highest precedence.</summary>
        public static string[] ResultTypes(string sql, int n, Func<string, string, string> column)
        {
            return new Rewrite(Lex(sql).Where(t => t.Kind != K.Space).ToList()).ResultTypes(n, column);
        }

        static void Add(List<Tok> tokens, ICollection<string> names, ICollection<string> bits, List<Statement> result)
        {
            var sig = tokens.Where(t => t.Kind != K.Space).ToList();
            if (sig.Count == 0) return;
            var s = new Statement { Original = string.Concat(tokens.Select(t => t.Orig)).Trim() };
            var r = new Rewrite(sig) { Bits = bits };
            string w0 = r.W(0), w1 = r.W(1);
            switch (w0)
            {
                // USE and SET statements do nothing in this stub, while SQL Server switches the
                // current database or changes the session option they name.
                case "use":
                case "set":
                    s.Kind = "noop";
                    break;
                case "backup":
                    s.Kind = "backup";
                    s.Args.Add(r.After("disk"));
                    break;
                case "restore":
                    // RESTORE HEADERONLY, LABELONLY and VERIFYONLY do nothing here, while SQL
                    // Server returns backup header or media information for the first two and
                    // checks the backup for the last.
                    if (w1 == "filelistonly" || w1 == "headeronly" || w1 == "labelonly" || w1 == "verifyonly")
                    {
                        s.Kind = w1 == "filelistonly" ? "filelist" : "noop";
                        s.Args.Add(r.After("disk"));
                        break;
                    }
                    s.Kind = "restore";
                    s.Args.Add(r.O(2));
                    s.Args.Add(r.After("disk"));
                    s.Args.Add(sig.Any(t => t.Low == "replace") ? "replace" : "");
                    for (int k = 0; k < sig.Count; k++)
                        if (r.W(k) == "move")
                        {
                            s.Args.Add(r.O(k + 1));
                            s.Args.Add(r.O(k + 3));
                        }
                    break;
                case "begin":
                    s.Kind = w1 == "tran" || w1 == "transaction" ? "begin" : "sql";
                    break;
                case "commit":
                case "rollback":
                    s.Kind = w0;
                    break;
            }
            if (s.Kind != "sql")
            {
                s.Sql = s.Original;
                result.Add(s);
                return;
            }
            // TRUNCATE TABLE runs as DELETE FROM in this stub; SQL Server's TRUNCATE resets an
            // identity column to its seed, but a SQLite DELETE leaves an AUTOINCREMENT counter
            // where it was, so new rows keep counting up.
            if (w0 == "truncate" && w1 == "table")
            {
                sig[0].Text = "DELETE";
                sig[1].Text = "FROM";
            }
            r.General(names);
            if (w0 == "create" && w1 == "table") r.CreateTable();
            int add = w0 == "alter" && w1 == "table" ? sig.FindIndex(t => t.Kind == K.Word && t.Low == "add") : -1;
            if (add > 2) s.Sql = r.AlterAdd(add);
            else s.Sql = string.Concat(tokens.Select(t => t.Text)).Trim();
            result.Add(s);
        }

        sealed class Rewrite
        {
            readonly List<Tok> sig;
            readonly int n;
            public ICollection<string> Bits;

            public Rewrite(List<Tok> sig)
            {
                this.sig = sig;
                n = sig.Count;
            }

            public string W(int k) => k >= 0 && k < n && sig[k].Kind == K.Word ? sig[k].Low : "";
            public string O(int k) => k >= 0 && k < n ? sig[k].Orig : "";
            string Name(int k) => k < 0 || k >= n ? "" : sig[k].Kind == K.Quoted ? sig[k].Low.Trim('[', ']', '"') : sig[k].Kind == K.Word ? sig[k].Low : "";

            void Blank(int from, int to)
            {
                for (int k = from; k <= to && k < n; k++)
                {
                    sig[k].Text = "";
                    sig[k].Dead = true;
                }
            }

            int Match(int open)
            {
                int depth = 0;
                for (int k = open; k < n; k++)
                {
                    if (sig[k].Orig == "(") depth++;
                    else if (sig[k].Orig == ")" && --depth == 0) return k;
                }
                return n - 1;
            }

            /// <summary>The value after "word =" (as in DISK = @disk).</summary>
            public string After(string word)
            {
                for (int k = 0; k + 2 < n; k++)
                    if (W(k) == word && O(k + 1) == "=") return O(k + 2);
                return "";
            }

            /// <summary>Rewrites that apply to every statement.</summary>
            public void General(ICollection<string> names)
            {
                for (int i = 0; i < n; i++)
                {
                    var t = sig[i];
                    if (t.Dead) continue;
                    if (t.Kind == K.Param)
                    {
                        // @@VERSION gives a fixed string in this stub, while SQL Server reports
                        // the build of the instance that runs the query.
                        if (t.Low == "@@version") t.Text = "'Microsoft SQL Server 2019 (RTM) - 15.0.2000.5'";
                        else if (t.Low == "@@identity") t.Text = "last_insert_rowid()";
                        else if (t.Low == "@@rowcount") t.Text = "changes()";
                        else if (!t.Low.StartsWith("@@")) t.Text = names.FirstOrDefault(p => string.Equals(p, t.Orig, StringComparison.OrdinalIgnoreCase)) ?? t.Text;
                    }
                    else if (t.Kind == K.Str && (t.Low == "'true'" || t.Low == "'false'") && O(i - 1) == "=" && Bits != null
                        && Bits.Contains(Name(O(i - 2) == ")" ? i - 3 : i - 2))) t.Text = t.Low == "'true'" ? "1" : "0";
                    else if (t.Kind == K.Sym && t.Orig == "+" && (i > 0 && sig[i - 1].Kind == K.Str || i + 1 < n && sig[i + 1].Kind == K.Str)) t.Text = "||";
                    else if ((t.Kind == K.Word || t.Kind == K.Quoted) && Name(i) == "dbo" && O(i + 1) == ".") Blank(i, i + 1);
                    else if (t.Kind == K.Word)
                    {
                        bool call = O(i + 1) == "(";
                        // ISNULL becomes ifnull, which returns the chosen value as it is; SQL
                        // Server gives ISNULL the type of its first argument and truncates a
                        // longer replacement to fit it.
                        if (call && t.Low == "isnull") t.Text = "ifnull";
                        else if (call && t.Low == "format") t.Text = "tsql_format";
                        else if (call && t.Low == "scope_identity") t.Text = "last_insert_rowid";
                        else if (call && t.Low == "convert") Convert(i);
                        else if (t.Low == "max" && O(i - 1) == "(" && O(i + 1) == ")" && (Name(i - 2).Contains("char") || Name(i - 2).Contains("binary"))) t.Text = "-1";
                        else if (t.Low == "with" && call && (W(i + 2) == "nolock" || W(i + 2) == "readuncommitted" || W(i + 2) == "rowlock" || W(i + 2) == "updlock" || W(i + 2) == "holdlock")) Blank(i, Match(i + 1));
                        else if (t.Low == "clustered" || t.Low == "nonclustered") Blank(i, i);
                        else if (t.Low == "top" && (W(i - 1) == "select" || W(i - 1) == "distinct" || W(i - 1) == "all")) Top(i);
                    }
                }
                for (int k = 0; k < n; k++)
                {
                    if (W(k) == "from") Chain(k + 1, n, true);
                    if (Comparison.Contains(O(k))) NumericComparison(k);
                }
            }

            /// <summary>SQL Server compares a string with a number as numbers: substring(…) = 04 reads the
            /// text as a number, which SQLite does not do for a function's result.</summary>
            void NumericComparison(int op)
            {
                int call = -1;
                if (O(op - 1) == ")" && op + 1 < n && sig[op + 1].Kind == K.Num)
                {
                    int depth = 0;
                    for (int k = op - 1; k >= 0; k--)
                    {
                        if (O(k) == ")") depth++;
                        else if (O(k) == "(" && --depth == 0) { call = k - 1; break; }
                    }
                    if (call >= 0 && TextFunctions.Contains(W(call)))
                    {
                        sig[call].Text = "CAST(" + sig[call].Text;
                        sig[op - 1].Text += " AS NUMERIC)";
                    }
                }
                else if (op > 0 && sig[op - 1].Kind == K.Num && TextFunctions.Contains(W(op + 1)) && O(op + 2) == "(")
                {
                    sig[op + 1].Text = "CAST(" + sig[op + 1].Text;
                    int close = Match(op + 2);
                    sig[close].Text += " AS NUMERIC)";
                }
            }

            /// <summary>CONVERT(type, x[, style]) → tsql_convert('type', x[, style]).</summary>
            void Convert(int i)
            {
                int depth = 0, comma = -1;
                for (int k = i + 1; k < n && comma < 0; k++)
                {
                    if (O(k) == "(") depth++;
                    else if (O(k) == ")" && --depth == 0) break;
                    else if (O(k) == "," && depth == 1) comma = k;
                }
                if (comma < i + 3) return;
                string type = string.Concat(sig.Skip(i + 2).Take(comma - i - 2).Select(t => t.Orig));
                sig[i].Text = "tsql_convert";
                Blank(i + 2, comma - 1);
                sig[i + 2].Text = "'" + type.Replace("'", "''") + "'";
            }

            /// <summary>SELECT TOP n … → SELECT … LIMIT n at the end of that SELECT.</summary>
            void Top(int i)
            {
                string count;
                int after;
                if (i + 1 < n && sig[i + 1].Kind == K.Num) { count = sig[i + 1].Orig; after = i + 2; }
                else if (O(i + 1) == "(") { after = Match(i + 1) + 1; count = string.Join(" ", sig.Skip(i + 2).Take(after - i - 3).Select(t => t.Text)); }
                else return;
                Blank(i, after - 1);
                int start = i - 1;
                while (start > 0 && W(start) != "select") start--;
                int depth = 0, end = after;
                string before = W(start - 1);
                bool compound = before == "union" || before == "all" || before == "except" || before == "intersect";
                for (; end < n; end++)
                {
                    if (O(end) == "(") depth++;
                    else if (O(end) == ")") { if (depth == 0) break; depth--; }
                    else if (depth == 0 && (W(end) == "union" || W(end) == "except" || W(end) == "intersect")) { compound = true; break; }
                }
                string limit = " LIMIT " + count + " ";
                if (compound)
                {
                    sig[start].Text = "SELECT * FROM (" + sig[start].Text;
                    if (end < n) sig[end].Text = limit + ") " + sig[end].Text;
                    else sig[n - 1].Text += limit + ")";
                }
                else if (end < n) sig[end].Text = limit + sig[end].Text;
                else sig[n - 1].Text += limit;
            }

            bool JoinStart(int k)
            {
                string w = W(k);
                if (w == "join" || w == "inner" || w == "cross" || w == "natural") return true;
                return (w == "left" || w == "right" || w == "full") && O(k + 1) != "(";
            }

            int Primary(int k, int end)
            {
                if (k >= end) return k;
                if (O(k) == "(")
                {
                    int close = Match(k);
                    if (W(k + 1) != "select" && W(k + 1) != "with" && W(k + 1) != "values") Chain(k + 1, close, true);
                    k = close + 1;
                }
                else
                {
                    k++;
                    while (k + 1 < end && O(k) == ".") k += 2;
                    if (k < end && O(k) == "(") k = Match(k) + 1;
                }
                if (W(k) == "as") k += 2;
                else if (k < end && (sig[k].Kind == K.Quoted || sig[k].Kind == K.Word && !NotAlias.Contains(sig[k].Low))) k++;
                if (W(k) == "with" && O(k + 1) == "(") k = Match(k + 1) + 1;
                return Math.Min(k, end);
            }

            int Condition(int k, int end)
            {
                int depth = 0;
                for (; k < end; k++)
                {
                    if (O(k) == "(") depth++;
                    else if (O(k) == ")") { if (depth == 0) return k; depth--; }
                    else if (depth == 0 && (JoinStart(k) || ConditionEnd.Contains(W(k)) || O(k) == ",")) return k;
                }
                return k;
            }

            /// <summary>Parses a join tree; a joined table whose ON comes after further joins (SQL Server's
            /// "A JOIN B JOIN C ON … ON …") gets parentheses around its right side, which SQLite needs.</summary>
            int Chain(int k, int end, bool topLevel)
            {
                return Chain(k, end, topLevel, out _);
            }

            int Chain(int k, int end, bool topLevel, out bool joined)
            {
                joined = false;
                k = Primary(k, end);
                while (k < end)
                {
                    if (topLevel && O(k) == ",") { k = Primary(k + 1, end); continue; }
                    if (!JoinStart(k)) break;
                    joined = true;
                    bool cross = false;
                    while (k < end && W(k) != "join") { if (W(k) == "cross") cross = true; k++; }
                    int right = ++k;
                    k = Chain(k, end, false, out bool nested);
                    if (cross || W(k) != "on") continue;
                    if (nested)
                    {
                        sig[right].Text = "(" + sig[right].Text;
                        sig[k].Text = ") " + sig[k].Text;
                    }
                    k = Condition(k + 1, end);
                }
                return k;
            }

            static readonly string[] Precedence = { "float", "real", "decimal", "numeric", "money", "smallmoney", "bigint", "int", "smallint", "tinyint", "bit" };
            Func<string, string, string> lookup;
            readonly Dictionary<string, string> tables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            readonly Dictionary<string, (int, int)> derived = new Dictionary<string, (int, int)>(StringComparer.OrdinalIgnoreCase);
            readonly HashSet<string> typing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            public string[] ResultTypes(int count, Func<string, string, string> column)
            {
                lookup = column;
                for (int k = 0; k < n; k++)
                {
                    int before = k - 1;
                    while (O(before) == "(") before--;
                    if (W(before) != "from" && W(before) != "join") continue;
                    bool query = O(k) == "(" && W(k + 1) == "select";
                    if (!query && (Name(k) == "" || NotAlias.Contains(W(k)) || O(k + 1) == "(")) continue;
                    int end = query ? Match(k) : k, alias = W(end + 1) == "as" ? end + 2 : end + 1;
                    if (!query) tables[Name(k)] = Name(k);
                    if (alias >= n || sig[alias].Kind != K.Quoted && (sig[alias].Kind != K.Word || NotAlias.Contains(sig[alias].Low))) continue;
                    if (query) derived[Name(alias)] = (k + 1, end);
                    else tables[Name(alias)] = Name(k);
                }
                var types = new string[count];
                var items = Select(0, n);
                int star = items.FindIndex(t => t.Type == "*");
                if (star < 0 && items.Count != count) return types;
                for (int i = 0; i < items.Count; i++)
                    if (i != star && (star < 0 || i < star || count - items.Count + i > star))
                        types[star < 0 || i < star ? i : count - items.Count + i] = items[i].Type == "" || items[i].Type == "*" ? null : items[i].Type;
                return types;
            }

            /// <summary>The names and types of the select list of the query at a to b ("*" for a star), each branch of a UNION joined.</summary>
            List<(string Name, string Type)> Select(int a, int b)
            {
                List<(string Name, string Type)> result = null;
                int depth = 0;
                for (int k = a; k < b; k++)
                {
                    if (O(k) == "(") depth++;
                    else if (O(k) == ")") depth--;
                    if (depth != 0 || W(k) != "select") continue;
                    int from = k + 1;
                    while (W(from) == "distinct" || W(from) == "all") from++;
                    int end = from;
                    for (int d = 0; end < b && (d > 0 || O(end) != ")" && W(end) != "from" && W(end) != "union" && W(end) != "except" && W(end) != "intersect"); end++)
                        d += O(end) == "(" ? 1 : O(end) == ")" ? -1 : 0;
                    var items = Split(from, end).Select(p => Item(p.Item1, p.Item2)).ToList();
                    result = result == null ? items : result.Count == items.Count ? result.Select((t, i) => (t.Name, Higher(t.Type, items[i].Type))).ToList() : new List<(string, string)>();
                    k = end - 1;
                }
                return result ?? new List<(string, string)>();
            }

            (string Name, string Type) Item(int a, int b)
            {
                string name = Name(b - 1);
                if (b - a > 1 && (sig[b - 1].Kind == K.Word || sig[b - 1].Kind == K.Quoted) && (sig[b - 2].Kind != K.Sym || O(b - 2) == ")"))
                    b -= W(b - 2) == "as" ? 2 : 1;
                return (name, O(b - 1) == "*" ? "*" : Expression(a, b));
            }

            /// <summary>The type of a column of the statement's tables and derived tables, or of the one a qualifier names.</summary>
            string Column(string qualifier, string column)
            {
                foreach (var t in tables)
                    if ((qualifier == null || t.Key.Equals(qualifier, StringComparison.OrdinalIgnoreCase)) && lookup(t.Value, column) is string type) return type;
                foreach (var d in derived)
                    if ((qualifier == null || d.Key.Equals(qualifier, StringComparison.OrdinalIgnoreCase)) && typing.Add(d.Key))
                    {
                        var item = Select(d.Value.Item1, d.Value.Item2).FirstOrDefault(i => i.Name == column);
                        typing.Remove(d.Key);
                        if (item.Name != null) return item.Type;
                    }
                return null;
            }

            /// <summary>Arithmetic takes the type of highest precedence among its operands.</summary>
            string Expression(int a, int b)
            {
                string type = null;
                int start = a, depth = 0;
                for (int k = a; k <= b; k++)
                {
                    if (k < b && O(k) == "(") depth++;
                    else if (k < b && O(k) == ")") depth--;
                    else if (k == b || depth == 0 && k > start && "+-*/%".Contains(O(k)) && O(k).Length == 1 && sig[k].Kind == K.Sym)
                    {
                        int first = start;
                        while (first < k && (O(first) == "-" || O(first) == "+")) first++;
                        string operand = Operand(first, k);
                        if (operand == null) return null;
                        type = type == null ? operand : Higher(type, operand);
                        start = k + 1;
                    }
                }
                return type;
            }

            string Operand(int a, int b)
            {
                if (a >= b) return null;
                if (O(a) == "(" && Match(a) == b - 1) return W(a + 1) == "select" ? Select(a + 1, b - 1).FirstOrDefault().Type : Expression(a + 1, b - 1);
                // A literal with an exponent, such as 1e5, is typed numeric here; SQL Server types
                // it float.
                if (b - a == 1 && sig[a].Kind == K.Num) return sig[a].Low.Contains(".") || sig[a].Low.Contains("e") ? "numeric" : "int";
                if (b - a == 1 && W(a) == "null") return "";
                if (b - a == 1 && Name(a) != "") return Column(null, Name(a));
                if (b - a == 3 && O(a + 1) == "." && Name(a + 2) != "") return Column(Name(a), Name(a + 2));
                if (W(a) == "" || O(a + 1) != "(" || Match(a + 1) != b - 1) return null;
                var args = Split(a + 2, b - 1);
                switch (W(a))
                {
                    case "sum":
                    case "avg":
                        string type = Expression(args[0].Item1, args[0].Item2);
                        // SUM and AVG keep the argument's type, except that smallint and tinyint
                        // become int. SQL Server widens a real argument to float and a decimal one
                        // to precision 38, so a decimal(10,2) sum is typed decimal(10,2) here
                        // instead of decimal(38,2).
                        return type == "smallint" || type == "tinyint" ? "int" : type;
                    case "min":
                    case "max":
                    case "abs":
                    case "round":
                    case "floor":
                    case "ceiling":
                    case "ifnull":
                        return Expression(args[0].Item1, args[0].Item2);
                    case "count": return "int";
                    case "iif": return args.Count == 3 ? Higher(Expression(args[1].Item1, args[1].Item2), Expression(args[2].Item1, args[2].Item2)) : null;
                    case "coalesce": return args.Select(p => Expression(p.Item1, p.Item2)).Aggregate(Higher);
                    default: return null;
                }
            }

            /// <summary>Of two numeric types the one of higher precedence ("" for NULL gives way), else null.</summary>
            static string Higher(string x, string y)
            {
                if (x == "") return y;
                if (y == "") return x;
                string bx = x?.Split('(')[0].Trim(), by = y?.Split('(')[0].Trim();
                int ix = Array.IndexOf(Precedence, bx), iy = Array.IndexOf(Precedence, by);
                if (ix < 0 || iy < 0) return null;
                return ix <= iy ? x : y;
            }

            /// <summary>Column definition from its name at a to b (exclusive): text types compare
            /// case-insensitively (COLLATE NOCASE) and IDENTITY becomes INTEGER PRIMARY KEY AUTOINCREMENT.</summary>
            bool Column(int a, int b)
            {
                int k = a + 1;
                if (k >= b || W(k) == "as") return false;
                string type = Name(k);
                if (sig[k].Kind == K.Quoted) sig[k].Text = type;
                int typeEnd = O(k + 1) == "(" ? Match(k + 1) : k;
                bool identity = false, primary = false, collate = false;
                for (int j = typeEnd + 1; j < b; j++)
                {
                    if (W(j) == "identity")
                    {
                        identity = true;
                        // The seed and increment of IDENTITY are blanked, so values come from
                        // SQLite's rowid; IDENTITY(100,10) starts at 1 here, while SQL Server
                        // starts it at 100 and steps by 10.
                        Blank(j, O(j + 1) == "(" ? Match(j + 1) : j);
                    }
                    else if (W(j) == "primary") primary = true;
                    else if (W(j) == "collate") collate = true;
                }
                if (identity)
                {
                    Blank(k, typeEnd);
                    sig[k].Text = "INTEGER" + (primary ? "" : " PRIMARY KEY AUTOINCREMENT");
                }
                else if ((type.Contains("char") || type.Contains("text")) && !collate) sig[typeEnd].Text += " COLLATE NOCASE";
                return identity;
            }

            List<(int, int)> Split(int from, int to)
            {
                var parts = new List<(int, int)>();
                int depth = 0, start = from;
                for (int k = from; k < to; k++)
                {
                    if (O(k) == "(") depth++;
                    else if (O(k) == ")") depth--;
                    else if (O(k) == "," && depth == 0) { parts.Add((start, k)); start = k + 1; }
                }
                parts.Add((start, to));
                return parts;
            }

            public void CreateTable()
            {
                int open = 2;
                while (open < n && O(open) != "(") open++;
                if (open >= n) return;
                int close = Match(open);
                bool identity = false;
                var constraints = new List<(int, int)>();
                foreach (var (a, b) in Split(open + 1, close))
                {
                    if (a >= b) continue;
                    if (sig[a].Kind == K.Word && TableConstraint.Contains(sig[a].Low))
                    {
                        constraints.Add((a, b));
                        for (int j = a; j < b; j++)
                        {
                            // In a table constraint, WITH (...) options and ON filegroup are
                            // removed, while ON DELETE and ON UPDATE stay; SQL Server uses the
                            // removed parts for index options and storage placement.
                            if (W(j) == "with" && O(j + 1) == "(") Blank(j, Match(j + 1));
                            else if (W(j) == "on" && W(j - 1) != "delete" && W(j - 1) != "update") Blank(j, j + 1);
                        }
                    }
                    else identity |= Column(a, b);
                }
                if (identity)
                    foreach (var (a, b) in constraints)
                        if (sig.Skip(a).Take(b - a).Any(t => t.Low == "primary")) Blank(a - 1, b - 1);
                // Everything after the column list, such as ON a filegroup or table options, is
                // dropped.
                Blank(close + 1, n - 1);
            }

            /// <summary>ALTER TABLE t ADD c1 type, c2 type, FOREIGN KEY … → one ALTER TABLE … ADD per column.</summary>
            public string AlterAdd(int add)
            {
                var parts = new List<string>();
                string table = string.Concat(sig.Skip(2).Take(add - 2).Select(t => t.Text));
                foreach (var (from, b) in Split(add + 1, n))
                {
                    int a = W(from) == "column" ? from + 1 : from;
                    // Table constraints in ALTER TABLE … ADD, such as FOREIGN KEY or CHECK, are
                    // skipped, so they are never added, while SQL Server creates them.
                    if (a >= b || sig[a].Kind == K.Word && TableConstraint.Contains(sig[a].Low)) continue;
                    Column(a, b);
                    parts.Add("ALTER TABLE " + table + " ADD " + string.Join(" ", sig.Skip(a).Take(b - a).Select(t => t.Text).Where(t => t.Length > 0)));
                }
                return string.Join(";\n", parts);
            }
        }

        static List<Tok> Lex(string s)
        {
            var list = new List<Tok>();
            int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i];
                int start = i;
                K kind;
                bool hex = false;
                if (char.IsWhiteSpace(c)) { while (i < n && char.IsWhiteSpace(s[i])) i++; kind = K.Space; }
                else if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; kind = K.Space; }
                else if (c == '/' && i + 1 < n && s[i + 1] == '*') { int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal); i = e < 0 ? n : e + 2; kind = K.Space; }
                else if (c == '\'' || (c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'') { i = Quote(s, c == '\'' ? i : i + 1, '\''); kind = K.Str; }
                else if (c == '[') { i = Quote(s, i, ']'); kind = K.Quoted; }
                else if (c == '"') { i = Quote(s, i, '"'); kind = K.Quoted; }
                else if (char.IsDigit(c) || c == '.' && i + 1 < n && char.IsDigit(s[i + 1]))
                {
                    kind = K.Num;
                    if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
                    {
                        hex = true;
                        i += 2;
                        while (i < n && Uri.IsHexDigit(s[i])) i++;
                    }
                    else
                    {
                        while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                        if (i + 1 < n && (s[i] == 'e' || s[i] == 'E') && (char.IsDigit(s[i + 1]) || (s[i + 1] == '+' || s[i + 1] == '-') && i + 2 < n && char.IsDigit(s[i + 2])))
                        {
                            i += 2;
                            while (i < n && char.IsDigit(s[i])) i++;
                        }
                    }
                }
                else if (c == '@') { i++; while (i < n && (char.IsLetterOrDigit(s[i]) || "_@#$".IndexOf(s[i]) >= 0)) i++; kind = K.Param; }
                else if (char.IsLetter(c) || c == '_' || c == '#') { while (i < n && (char.IsLetterOrDigit(s[i]) || "_#$".IndexOf(s[i]) >= 0)) i++; kind = K.Word; }
                else
                {
                    i++;
                    if (i < n && (c == '<' && (s[i] == '>' || s[i] == '=') || c == '>' && s[i] == '=' || c == '!' && "=<>".IndexOf(s[i]) >= 0 || c == '|' && s[i] == '|')) i++;
                    kind = K.Sym;
                }
                string text = s.Substring(start, i - start);
                var t = new Tok { Kind = kind, Orig = text, Text = text, Low = text.ToLowerInvariant() };
                if (kind == K.Str && text[0] != '\'') t.Text = text.Substring(1);
                if (hex) t.Text = "X'" + (text.Length % 2 == 1 ? "0" : "") + text.Substring(2) + "'";
                if (kind == K.Word && list.Count > 0 && list[list.Count - 1].Kind == K.Num) t.Text = " " + text;
                list.Add(t);
            }
            return list;
        }

        static int Quote(string s, int i, char close)
        {
            for (i++; i < s.Length; i++)
            {
                if (s[i] != close) continue;
                if (i + 1 < s.Length && s[i + 1] == close) { i++; continue; }
                return i + 1;
            }
            return s.Length;
        }
    }
}
