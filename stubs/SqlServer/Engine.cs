// Stand-in for SQL Server, which is not served here (LocalDB can't run on this machine): the database
// side. Each attached database file is one SQLite file (Microsoft.Data.Sqlite); the rewritten
// statements run on it and their results go back as SQL Server typed columns over TDS 7.4.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    sealed class Engine : IDisposable
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        /// <summary>
        /// FORMAT without a culture uses en-IN here, while SQL Server uses the session's language,
        /// so digit grouping differs: 1234567 with "N2" gives 12,34,567.00 here.
        /// </summary>
        static readonly CultureInfo India = new CultureInfo("en-IN");
        readonly SqliteConnection connection;
        readonly string path;
        public readonly string Name;

        Engine(string path, string name)
        {
            this.path = path;
            Name = name;
            connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false, DefaultTimeout = 30 }.ToString());
            connection.Open();
            // SQL Server reads "x" as a name (QUOTED_IDENTIFIER ON), never as a string.
            SQLitePCL.raw.sqlite3_db_config(connection.Handle, SQLitePCL.raw.SQLITE_DBCONFIG_DQS_DML, 0, out int _);
            SQLitePCL.raw.sqlite3_db_config(connection.Handle, SQLitePCL.raw.SQLITE_DBCONFIG_DQS_DDL, 0, out int _);
            // Lock waits end after 30 seconds with "database is locked", which is reported as
            // error 1222. SQL Server's default LOCK_TIMEOUT of -1 waits without limit.
            Execute("PRAGMA busy_timeout = 30000");
            Execute("PRAGMA journal_mode = WAL");
            connection.CreateFunction("tsql_convert", (object[] a) => Convert(a), true);
            connection.CreateFunction("tsql_format", (object[] a) => Format(a), true);
            // GETDATE gives text to the millisecond rather than a datetime value. SQL Server's
            // datetime rounds to steps of .000, .003 or .007 seconds.
            connection.CreateFunction("getdate", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv));
            connection.CreateFunction("db_name", () => Name);
            connection.CreateFunction("newid", () => Guid.NewGuid().ToString().ToUpperInvariant());
            connection.CreateFunction("len", (object v) => v == null || v is DBNull ? null : (object)(long)Text(v).TrimEnd(' ').Length, true);
            connection.CreateFunction("serverproperty", (string p) => ServerProperty(p), true);
        }

        /// <summary>The SQLite file of an AttachDbFilename (backslashes read as '/'), else of the database name.</summary>
        public static Engine Open(string attach, string database)
        {
            string file = attach.Replace('\\', '/');
            if (file.Length == 0) file = (database.Length > 0 ? database : "master") + ".mdf";
            file = Path.GetFullPath(file);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            return new Engine(file, database.Length > 0 ? database : Path.GetFileNameWithoutExtension(file));
        }

        public void Dispose() => connection.Dispose();

        void Execute(string sql)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        public void BeginTransaction() => Execute("BEGIN");

        public void EndTransaction(bool commit)
        {
            // A ROLLBACK with no open transaction is silently ignored here, whereas SQL Server
            // raises error 3903.
            try
            {
                Execute(commit ? "COMMIT" : "ROLLBACK");
            }
            catch (SqliteException) when (!commit)
            {
            }
        }

        Dictionary<string, string> columnTypes;
        HashSet<string> bits;

        /// <summary>The declared type of each table's columns, under "table.column".</summary>
        Dictionary<string, string> ColumnTypes()
        {
            if (columnTypes != null) return columnTypes;
            columnTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT m.name || '.' || p.name, lower(p.type) FROM sqlite_master m, pragma_table_info(m.name) p WHERE m.type = 'table'";
                using (var reader = command.ExecuteReader())
                    while (reader.Read()) columnTypes[reader.GetString(0)] = reader.GetString(1);
            }
            return columnTypes;
        }

        /// <summary>The names of the columns declared bit, which SQL Server compares with 'True' and 'False' as 1 and 0.</summary>
        HashSet<string> BitColumns()
        {
            return bits ?? (bits = new HashSet<string>(ColumnTypes().Where(c => c.Value == "bit").Select(c => c.Key.Substring(c.Key.IndexOf('.') + 1)), StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>Runs a batch: each statement gives its result set or count, an error ends the batch.</summary>
        public void Run(string batch, Dictionary<string, object> parameters, TdsWriter w)
        {
            List<Statement> statements;
            try
            {
                statements = Rewriter.Translate(batch, parameters.Keys, BitColumns());
            }
            catch (Exception e)
            {
                Fail(batch, batch, e, w);
                return;
            }
            if (statements.Count == 0) w.Done(0, 0, 0);
            for (int i = 0; i < statements.Count; i++)
            {
                var s = statements[i];
                int more = i < statements.Count - 1 ? 1 : 0;
                try
                {
                    switch (s.Kind)
                    {
                        case "sql":
                            Query(s.Sql, parameters, w, more);
                            if (Rewriter.FirstWord(s.Sql) == "create" || Rewriter.FirstWord(s.Sql) == "alter") { bits = null; columnTypes = null; }
                            break;
                        case "backup": Backup(Argument(s.Args[0], parameters)); w.Done(more, 0, 0); break;
                        case "filelist": FileList(Argument(s.Args[0], parameters), w); w.Done(more | 0x10, 0xC1, 2); break;
                        case "restore": Restore(s.Args, parameters); w.Done(more, 0, 0); break;
                        case "begin": BeginTransaction(); w.Done(more, 0, 0); break;
                        case "commit": EndTransaction(true); w.Done(more, 0, 0); break;
                        case "rollback": EndTransaction(false); w.Done(more, 0, 0); break;
                        default: w.Done(more, 0, 0); break;
                    }
                }
                catch (Exception e)
                {
                    // The first failing statement ends the whole batch. SQL Server goes on after
                    // statement-level errors such as a duplicate key (2627).
                    Fail(s.Original, s.Sql, e, w);
                    return;
                }
            }
        }

        void Fail(string original, string rewritten, Exception e, TdsWriter w)
        {
            string message = e.Message;
            if (e is SqliteException && message.StartsWith("SQLite Error ") && message.EndsWith("'."))
                message = message.Substring(message.IndexOf('\'') + 1, message.Length - message.IndexOf('\'') - 3);
            string detail = message;
            // Only the SQLite messages matched below get SQL Server numbers and wording. All
            // others keep SQLite's text under 50000, and every error goes out with severity 16.
            int number = 50000;
            if (message.StartsWith("no such table: ")) { number = 208; message = "Invalid object name '" + message.Substring(15) + "'."; }
            else if (message.StartsWith("no such column: ")) { number = 207; message = "Invalid column name '" + message.Substring(16) + "'."; }
            else if (message.Contains("syntax error") || message.Contains("unrecognized token") || message.Contains("incomplete input")) number = 102;
            else if (message.Contains("UNIQUE constraint") || message.Contains("PRIMARY KEY")) number = 2627;
            else if (message.Contains("NOT NULL constraint")) number = 515;
            else if (message.Contains("FOREIGN KEY")) number = 547;
            else if (message.Contains("Must add values")) number = 137;
            else if (message.Contains("no such function")) number = 195;
            else if (message.Contains("database is locked")) number = 1222;
            else if (e is BackupException be) number = be.Number;
            Log.Write("statement failed (" + Name + ", " + path + ")\n  sql: " + original + "\n  ran: " + rewritten + "\n  error " + number + ": " + detail);
            w.Error(number, 16, message);
            w.Done(0x02, 0, 0);
        }

        void Query(string sql, Dictionary<string, object> parameters, TdsWriter w, int more)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.CommandTimeout = 30;
                foreach (var p in parameters) command.Parameters.AddWithValue(p.Key, ToSqlite(p.Value));
                using (var reader = command.ExecuteReader())
                {
                    if (reader.FieldCount == 0)
                    {
                        while (reader.NextResult()) { }
                        string verb = Rewriter.FirstWord(sql);
                        if (verb == "insert" || verb == "update" || verb == "delete" || verb == "replace")
                            w.Done(more | 0x10, verb == "insert" ? 0xC3 : verb == "update" ? 0xC5 : 0xC4, Math.Max(0, reader.RecordsAffected));
                        else
                            w.Done(more, 0, 0);
                        return;
                    }
                    int n = reader.FieldCount;
                    var declared = new string[n];
                    for (int i = 0; i < n; i++) declared[i] = DeclaredType(reader, i);
                    var rows = new List<object[]>();
                    while (reader.Read())
                    {
                        var row = new object[n];
                        for (int i = 0; i < n; i++)
                        {
                            row[i] = reader.IsDBNull(i) ? DBNull.Value : reader.GetValue(i);
                            if (rows.Count == 0 && declared[i] == null) declared[i] = DeclaredType(reader, i);
                        }
                        rows.Add(row);
                    }
                    if (Array.IndexOf(declared, null) >= 0)
                    {
                        string[] computed = Rewriter.ResultTypes(sql, n, (table, column) => ColumnTypes().TryGetValue(table + "." + column, out string type) ? type : null);
                        for (int i = 0; i < n; i++) declared[i] = declared[i] ?? computed[i];
                    }
                    var columns = new List<Column>();
                    for (int i = 0; i < n; i++) columns.Add(Type(reader.GetName(i), declared[i], rows, i));
                    var result = new TdsBuffer();
                    result.ResultSet(columns, rows);
                    w.Bytes(result.ToArray());
                    w.Done(more | 0x10, 0xC1, rows.Count);
                }
            }
        }

        static string DeclaredType(SqliteDataReader reader, int i)
        {
            try
            {
                string t = reader.GetDataTypeName(i);
                return t == "INTEGER" || t == "REAL" || t == "TEXT" || t == "BLOB" ? null : t.ToLowerInvariant();
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        static object ToSqlite(object v)
        {
            switch (v)
            {
                case null: return DBNull.Value;
                // Decimal parameters become double, so values beyond about 15 significant digits
                // lose exactness, unlike SQL Server's exact decimal and money.
                case decimal d: return (double)d;
                case bool b: return b ? 1L : 0L;
                case byte b: return (long)b;
                case short s: return (long)s;
                case int i: return (long)i;
                case float f: return (double)f;
                case DateTime t: return t.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv);
                case Guid g: return g.ToString().ToUpperInvariant();
                default: return v;
            }
        }

        /// <summary>Chooses the SQL Server type of a result column from its declared type (a computed column's from
        /// its expression, as SQL Server types it), else from its values, and turns the values into that type (text in numeric columns, as SQL Server converts on write).</summary>
        static Column Type(string name, string declared, List<object[]> rows, int i)
        {
            var c = new Column { Name = name, Type = Column.NVarChar };
            string d = declared ?? "";
            if (d.Contains("money")) c.Type = Column.Money;
            else if (d.Contains("dec") || d.Contains("numeric")) c.Type = Column.Decimal;
            else if (d.Contains("int")) { c.Type = Column.Int; c.Size = d.Contains("big") ? 8 : d.Contains("small") ? 2 : d.Contains("tiny") ? 1 : 4; }
            else if (d.Contains("bit") || d.Contains("bool")) c.Type = Column.Bit;
            else if (d.Contains("date") || d.Contains("time")) c.Type = Column.DateTime;
            else if (d.Contains("float") || d.Contains("real") || d.Contains("doub")) c.Type = Column.Float;
            else if (d.Contains("char") || d.Contains("text") || d.Contains("clob") || d.Contains("unique") || d.Contains("xml")) c.Type = Column.NVarChar;
            else if (d.Contains("bin") || d.Contains("blob") || d.Contains("image")) c.Type = Column.VarBinary;
            else
            {
                // A column with neither a declared nor a computed type is typed from its values,
                // so an empty result of such a column goes out as nvarchar. SQL Server takes
                // column types from the schema alone.
                bool whole = false, real = false, text = false, blob = false, numericText = true;
                foreach (var row in rows)
                {
                    switch (row[i])
                    {
                        case long _: whole = true; break;
                        case double _: real = true; break;
                        case byte[] _: blob = true; break;
                        case string s:
                            text = true;
                            object number = Number(s);
                            if (number == null) numericText = false;
                            else if (number is double) real = true;
                            break;
                    }
                }
                if (blob && !whole && !real && !text) c.Type = Column.VarBinary;
                else if ((whole || real) && !blob && (!text || numericText)) { c.Type = real ? Column.Float : Column.Int; c.Size = 4; }
            }
            foreach (var row in rows)
            {
                object v = row[i];
                if (v is DBNull) continue;
                switch (c.Type)
                {
                    case Column.Int:
                        long l = ToLong(v);
                        row[i] = l;
                        if ((c.Size == 1 && (l < 0 || l > 255)) || (c.Size == 2 && (l < short.MinValue || l > short.MaxValue)) || (c.Size == 4 && (l < int.MinValue || l > int.MaxValue))) c.Size = 8;
                        break;
                    case Column.Float: row[i] = ToDouble(v); break;
                    case Column.Money:
                    case Column.Decimal:
                        decimal m = ToDecimal(v);
                        if (c.Type == Column.Money) m = Math.Max(-922337203685477.5808m, Math.Min(922337203685477.5807m, m));
                        row[i] = m;
                        // Scale follows the values seen, capped at 10, rather than the declared
                        // precision and scale that SQL Server reports.
                        c.Scale = (byte)Math.Min(10, Math.Max((int)c.Scale, m.Scale));
                        break;
                    case Column.Bit: row[i] = ToDouble(v is string s && bool.TryParse(s.Trim(), out bool b) ? (b ? 1L : 0L) : v) != 0; break;
                    case Column.DateTime: row[i] = (object)ToDate(v) ?? DBNull.Value; break;
                    case Column.VarBinary:
                        byte[] bytes = v as byte[] ?? Encoding.Unicode.GetBytes(Text(v));
                        row[i] = bytes;
                        if (bytes.Length > 8000) c.Plp = true;
                        break;
                    default:
                        string t = Text(v);
                        row[i] = t;
                        if (t.Length > 4000) c.Plp = true;
                        break;
                }
            }
            if (c.Type == Column.Money) c.Size = 8;
            if (c.Type == Column.Bit) c.Size = 1;
            if (c.Type == Column.Float || c.Type == Column.DateTime) c.Size = 8;
            return c;
        }

        /// <summary>A long or double for numeric text ('' reads as 0, as SQL Server converts it), else null.</summary>
        static object Number(string s)
        {
            s = s.Trim();
            if (s.Length == 0) return 0L;
            if (long.TryParse(s, NumberStyles.Integer, Inv, out long l)) return l;
            if (double.TryParse(s, NumberStyles.Float, Inv, out double d)) return d;
            return null;
        }

        static long ToLong(object v)
        {
            switch (v)
            {
                case long l: return l;
                case double d: return (long)Math.Truncate(d);
                case string s: return Number(s) is object n ? ToLong(n) : bool.TryParse(s.Trim(), out bool b) && b ? 1 : 0;
                default: return 0;
            }
        }

        static double ToDouble(object v)
        {
            switch (v)
            {
                case long l: return l;
                case double d: return d;
                case string s: return Number(s) is object n ? ToDouble(n) : 0;
                default: return 0;
            }
        }

        static decimal ToDecimal(object v)
        {
            try
            {
                if (v is string s) return decimal.TryParse(s.Trim(), NumberStyles.Float, Inv, out decimal m) ? m : 0;
                return v is long l ? l : (decimal)ToDouble(v);
            }
            catch (OverflowException)
            {
                return 0;
            }
        }

        static DateTime? ToDate(object v)
        {
            string s = v is long l ? l.ToString(Inv) : v as string;
            if (s == null) return null;
            if (DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces, out DateTime t)) return t;
            if (DateTime.TryParseExact(s.Trim(), "yyyyMMdd", Inv, DateTimeStyles.None, out t)) return t;
            return null;
        }

        static string Text(object v)
        {
            switch (v)
            {
                case string s: return s;
                case double d: return d.ToString("R", Inv);
                case byte[] b: return "0x" + System.Convert.ToHexString(b);
                default: return System.Convert.ToString(v, Inv);
            }
        }

        /// <summary>CONVERT(type, value[, style]): the value as the named type (char types are cut to their length).</summary>
        static object Convert(object[] a)
        {
            if (a.Length < 2 || a[1] == null || a[1] is DBNull) return null;
            // The style argument is ignored, unlike SQL Server, which uses it to choose date and
            // number formats.
            string type = Text(a[0]).ToLowerInvariant().Replace(" ", "");
            object v = a[1];
            if (type.Contains("char") || type.Contains("text"))
            {
                string s = Text(v);
                int open = type.IndexOf('(');
                int length = type.Contains("max") ? int.MaxValue : 30;
                if (open >= 0 && int.TryParse(type.Substring(open + 1).TrimEnd(')'), out int n)) length = n < 0 ? int.MaxValue : n;
                return s.Length > length ? s.Substring(0, length) : s;
            }
            if (type.Contains("int") || type.Contains("bit"))
            {
                if (v is string s && Number(s) == null) throw new FormatException("Conversion failed when converting the value '" + s + "' to data type " + type + ".");
                return ToLong(v);
            }
            // Decimal, numeric and money conversions give a double, not SQL Server's exact
            // decimal.
            if (type.Contains("dec") || type.Contains("num") || type.Contains("money") || type.Contains("float") || type.Contains("real")) return ToDouble(v);
            if (type.Contains("date") || type.Contains("time"))
            {
                DateTime? t = ToDate(v);
                // Text that is not a date gives null here, where SQL Server raises conversion
                // error 241.
                return t?.ToString(type == "date" ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss.fff", Inv);
            }
            return v;
        }

        /// <summary>FORMAT(value, format[, culture]) with .NET formatting; the culture defaults to en-IN.</summary>
        static object Format(object[] a)
        {
            if (a.Length < 2 || a[0] == null || a[0] is DBNull || a[1] == null || a[1] is DBNull) return null;
            string format = Text(a[1]);
            CultureInfo culture = India;
            if (a.Length > 2 && a[2] is string name)
            {
                try { culture = new CultureInfo(name); }
                catch (CultureNotFoundException) { return null; }
            }
            try
            {
                switch (a[0])
                {
                    case long l: return ((decimal)l).ToString(format, culture);
                    case double d: return ((decimal)d).ToString(format, culture);
                    case string s:
                        DateTime? t = ToDate(s);
                        if (t != null) return t.Value.ToString(format, culture);
                        return Number(s) is object n ? System.Convert.ToDecimal(n, Inv).ToString(format, culture) : null;
                    default: return null;
                }
            }
            catch (FormatException)
            {
                return null;
            }
            catch (OverflowException)
            {
                return ((double)a[0]).ToString(format, culture);
            }
        }

        static object ServerProperty(string name)
        {
            switch ((name ?? "").ToLowerInvariant())
            {
                // These values are fixed, while SQL Server reports those of its own instance.
                case "productversion": return "15.0.2000.5";
                case "productlevel": return "RTM";
                case "edition": return "Express Edition (64-bit)";
                case "engineedition": return 4L;
                case "machinename":
                case "servername": return Environment.MachineName;
                case "collation": return "SQL_Latin1_General_CP1_CI_AS";
                default: return null;
            }
        }

        sealed class BackupException : Exception
        {
            public readonly int Number;
            public BackupException(int number, string message) : base(message) { Number = number; }
        }

        static string Argument(string token, Dictionary<string, object> parameters)
        {
            if (token.StartsWith("@"))
                return parameters.TryGetValue(token, out object v) && !(v is DBNull) ? Text(v) : throw new BackupException(137, "Must declare the scalar variable \"" + token + "\".");
            if (token.StartsWith("N'") || token.StartsWith("n'")) token = token.Substring(1);
            return token.StartsWith("'") ? token.Substring(1, token.Length - 2).Replace("''", "'") : token.Trim('[', ']');
        }

        static string LocalPath(string file) => Path.GetFullPath(file.Replace('\\', '/'));

        /// <summary>BACKUP DATABASE … TO DISK: a consistent copy of this database's SQLite file.</summary>
        void Backup(string disk)
        {
            // The backup is a SQLite copy of the database, not SQL Server backup media. Only
            // backups made this way pass the header check on restore.
            string target = LocalPath(disk);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            if (File.Exists(target)) File.Delete(target);
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "VACUUM INTO @target";
                command.Parameters.AddWithValue("@target", target);
                command.ExecuteNonQuery();
            }
        }

        static string CheckBackup(string disk)
        {
            string file = LocalPath(disk);
            if (!File.Exists(file))
                throw new BackupException(3201, "Cannot open backup device '" + disk + "'. Operating system error 2(The system cannot find the file specified.).");
            var header = new byte[16];
            using (var stream = File.OpenRead(file)) stream.ReadAtLeast(header, 16, false);
            if (Encoding.ASCII.GetString(header) != "SQLite format 3\0")
                throw new BackupException(3241, "The media family on device '" + disk + "' is incorrectly formed. SQL Server cannot process this media family.");
            return file;
        }

        /// <summary>RESTORE FILELISTONLY: the data and log file of the backup.</summary>
        static void FileList(string disk, TdsWriter w)
        {
            string file = CheckBackup(disk);
            string name = Path.GetFileNameWithoutExtension(file), folder = Path.GetDirectoryName(file);
            var columns = new List<Column>();
            foreach (var n in new[] { "LogicalName", "PhysicalName", "Type", "FileGroupName" }) columns.Add(new Column { Name = n, Type = Column.NVarChar });
            columns.Add(new Column { Name = "Size", Type = Column.Int, Size = 8 });
            columns.Add(new Column { Name = "FileId", Type = Column.Int, Size = 8 });
            // Only six columns are returned, far fewer than SQL Server's FILELISTONLY gives, and
            // the log row always shows size 0.
            var rows = new List<object[]>
            {
                new object[] { name, Path.Combine(folder, name + ".mdf"), "D", "PRIMARY", new FileInfo(file).Length, 1L },
                new object[] { name + "_log", Path.Combine(folder, name + "_log.ldf"), "L", DBNull.Value, 0L, 2L },
            };
            w.ResultSet(columns, rows);
        }

        /// <summary>RESTORE DATABASE … FROM DISK … WITH MOVE: the backup becomes the SQLite file of the data file.</summary>
        void Restore(List<string> args, Dictionary<string, object> parameters)
        {
            string source = CheckBackup(Argument(args[1], parameters));
            string target = null;
            for (int i = 3; i + 1 < args.Count; i += 2)
            {
                string logical = Argument(args[i], parameters), physical = Argument(args[i + 1], parameters);
                // Only the first MOVE target that is not a log file is used. The log file's target
                // is ignored, and no log file is made.
                if (target == null && !logical.EndsWith("_log", StringComparison.OrdinalIgnoreCase) && !physical.EndsWith(".ldf", StringComparison.OrdinalIgnoreCase))
                    target = LocalPath(physical);
            }
            if (target == null) target = Path.Combine(Path.GetDirectoryName(path), Argument(args[0], parameters) + ".mdf");
            if (File.Exists(target) && args[2] != "replace")
                throw new BackupException(1834, "The file '" + target + "' cannot be overwritten. It is being used by database '" + Path.GetFileNameWithoutExtension(target) + "'.");
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Delete(target + "-wal");
            File.Delete(target + "-shm");
            File.Copy(source, target, true);
        }
    }
}
