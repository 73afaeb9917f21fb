// SQL Server stand-in: the database side. Each database is one SQLite file in the data folder;
// each T-SQL statement is translated to SQLite, only as far as the project's own statements need
// (bracketed and dbo. names, SCOPE_IDENTITY(), + on strings, the database lists, CREATE DATABASE,
// USE, bit and datetime columns given as text such as 'True' or 'MM/dd/yyyy'), and run there.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    enum SqlType { Int, BigInt, Bit, Float, DateTime, NVarChar }

    class Column { public string Name; public SqlType Type; }

    /// <summary>What one statement gave: a result set, a row count, or a change of database.</summary>
    class Result
    {
        public List<Column> Columns;
        public List<object[]> Rows = new List<object[]>();
        public long Count = -1;
        public string NewDatabase;
    }

    /// <summary>An error as SQL Server numbers it, sent to the client as an ERROR token.</summary>
    class SqlError : Exception
    {
        public int Number;
        public SqlError(int number, string message) : base(message) { Number = number; }
    }

    /// <summary>One client's current database.</summary>
    class Database : IDisposable
    {
        static readonly Regex TokenRx = new Regex(
            @"\s+|--[^\n]*|/\*[\s\S]*?\*/|(?<t>N?'(?:[^']|'')*'|\[(?:[^\]]|\]\])*\]|""(?:[^""]|"""")*""|@@?\w+|\d*\.?\d+(?:[eE][-+]?\d+)?|[\w#$]+|<=|>=|<>|!=|\|\||.)",
            RegexOptions.Compiled);
        static readonly string[] Comparisons = { "=", "<>", "!=", "<", ">", "<=", ">=" };
        static readonly string[] Storage = { "INTEGER", "REAL", "TEXT", "BLOB" };

        readonly string folder;
        SqliteConnection conn;
        Dictionary<string, string> columnTypes;
        SqlError failed;
        public string Name;

        public Database(string folder, string name)
        {
            this.folder = folder;
            Use(name);
        }

        public static string FileOf(string folder, string name)
        {
            foreach (var f in Directory.GetFiles(folder, "*.db"))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                    return f;
            return null;
        }

        public void Use(string name)
        {
            var file = FileOf(folder, name) ?? throw new SqlError(911,
                $"Database '{name}' does not exist. Make sure that the name is entered correctly.");
            conn?.Dispose();
            conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Mode = SqliteOpenMode.ReadWrite }.ToString());
            conn.Open();
            conn.CreateFunction<string, object, object>("tsql_conv", (type, value) =>
            {
                try { return Convert(Category(type), value); }
                catch (SqlError e) { failed = e; throw; }
            }, true);
            Name = Path.GetFileNameWithoutExtension(file);
            columnTypes = null;
        }

        public void Dispose() => conn?.Dispose();

        /// <summary>Splits a batch into statements at each ';' outside parentheses.</summary>
        public static List<List<string>> Split(string batch)
        {
            var all = new List<List<string>>();
            var cur = new List<string>();
            int depth = 0;
            foreach (Match m in TokenRx.Matches(batch))
            {
                var t = m.Groups["t"];
                if (!t.Success) continue;
                if (t.Value == "(") depth++;
                if (t.Value == ")") depth--;
                // Statements not ended by ';' stay one statement here, whereas SQL Server tells
                // them apart by syntax without a terminator.
                if (t.Value == ";" && depth == 0) { if (cur.Count > 0) all.Add(cur); cur = new List<string>(); continue; }
                cur.Add(t.Value);
            }
            if (cur.Count > 0) all.Add(cur);
            return all;
        }

        public Result Execute(List<string> tk, Dictionary<string, object> pars)
        {
            string first = tk[0].ToUpperInvariant(), second = tk.Count > 1 ? tk[1].ToUpperInvariant() : "";
            if (first == "USE" && tk.Count == 2)
            {
                Use(Unquote(tk[1]));
                return new Result { NewDatabase = Name };
            }
            if (first == "CREATE" && second == "DATABASE" && tk.Count == 3)
            {
                CreateDatabase(Unquote(tk[2]));
                return new Result();
            }
            var sql = Translate(tk, pars, out bool lists);
            using var cmd = conn.CreateCommand();
            failed = null;
            try
            {
                if (lists) ListDatabases(cmd);
                cmd.CommandText = sql;
                foreach (var p in pars) cmd.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
                var res = new Result();
                using (var r = cmd.ExecuteReader())
                {
                    if (r.FieldCount > 0) Read(r, res);
                    else if (first == "INSERT" || first == "UPDATE" || first == "DELETE") res.Count = r.RecordsAffected;
                }
                if (first == "CREATE" || first == "ALTER" || first == "DROP") columnTypes = null;
                return res;
            }
            catch (SqliteException e)
            {
                if (failed != null) throw failed;
                var msg = e.Message.Replace("SQLite Error " + e.SqliteErrorCode + ": ", "").Trim('\'', '.');
                var m = Regex.Match(msg, @"^(no such table|no such column|table):? (?:\w+\.)?(.+?)(?: already exists)?$");
                if (m.Success && m.Groups[1].Value == "no such table") throw new SqlError(208, $"Invalid object name '{m.Groups[2].Value}'.");
                if (m.Success && m.Groups[1].Value == "no such column") throw new SqlError(207, $"Invalid column name '{m.Groups[2].Value}'.");
                if (m.Success) throw new SqlError(2714, $"There is already an object named '{m.Groups[2].Value}' in the database.");
                throw new SqlError(50000, msg);
            }
        }

        void CreateDatabase(string name)
        {
            if (name.Length == 0 || name.IndexOfAny(new[] { '/', '\\', '\0' }) >= 0)
                throw new SqlError(102, $"Incorrect syntax near '{name}'.");
            if (FileOf(folder, name) != null)
                throw new SqlError(1801, $"Database '{name}' already exists. Choose a different database name.");
            using var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Path.Combine(folder, name + ".db") }.ToString());
            c.Open();
            using var cmd = c.CreateCommand();
            cmd.CommandText = "PRAGMA user_version = 1";
            cmd.ExecuteNonQuery();
        }

        /// <summary>Fills the temporary table that sys.databases and master..sysdatabases stand for.</summary>
        void ListDatabases(SqliteCommand cmd)
        {
            cmd.CommandText = "CREATE TEMP TABLE IF NOT EXISTS sysdatabases(name nvarchar(128) COLLATE NOCASE); DELETE FROM temp.sysdatabases";
            cmd.ExecuteNonQuery();
            cmd.CommandText = "INSERT INTO temp.sysdatabases VALUES (@name)";
            foreach (var f in Directory.GetFiles(folder, "*.db"))
            {
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@name", Path.GetFileNameWithoutExtension(f));
                cmd.ExecuteNonQuery();
            }
            cmd.Parameters.Clear();
        }

        static void Read(SqliteDataReader r, Result res)
        {
            int n = r.FieldCount;
            var names = new string[n];
            while (r.Read())
            {
                var row = new object[n];
                for (int i = 0; i < n; i++)
                {
                    row[i] = r.GetValue(i);
                    names[i] = Merge(names[i], r.GetDataTypeName(i), row[i]);
                }
                res.Rows.Add(row);
            }
            res.Columns = new List<Column>();
            for (int i = 0; i < n; i++)
            {
                if (res.Rows.Count == 0)
                    try { names[i] = r.GetDataTypeName(i); } catch (InvalidOperationException) { }
                var type = names[i] == "INTEGER" && res.Rows.Any(row => row[i] is long l && (l > int.MaxValue || l < int.MinValue))
                    ? SqlType.BigInt : Category(names[i] ?? "TEXT");
                var name = r.GetName(i);
                if ((names[i] == null || Array.IndexOf(Storage, names[i]) >= 0) && !Regex.IsMatch(name, @"^[A-Za-z_]\w*$")) name = "";
                res.Columns.Add(new Column { Name = name, Type = type });
                foreach (var row in res.Rows) row[i] = ToClr(type, row[i]);
            }
        }

        /// <summary>A declared type wins; else the widest storage class seen (no declared type: an expression).</summary>
        static string Merge(string seen, string now, object value)
        {
            if (Array.IndexOf(Storage, now) < 0) return now;
            if (value is DBNull || seen == "TEXT" || (seen != null && Array.IndexOf(Storage, seen) < 0)) return seen;
            return seen == "REAL" && now == "INTEGER" ? seen : now;
        }

        /// <summary>The column type a declared (or SQLite storage) type name stands for.</summary>
        public static SqlType Category(string decl)
        {
            var d = decl.ToLowerInvariant();
            if (d.Contains("char") || d.Contains("text")) return SqlType.NVarChar;
            if (d.StartsWith("bit")) return SqlType.Bit;
            if (d.Contains("date") || d.Contains("time")) return SqlType.DateTime;
            if (d.Contains("float") || d.Contains("real") || d.Contains("double")) return SqlType.Float;
            if (d.StartsWith("bigint")) return SqlType.BigInt;
            if (d.Contains("int")) return SqlType.Int;
            return SqlType.NVarChar;
        }

        /// <summary>SQL Server's implicit conversion of a value into a column of the given type, in the form stored.</summary>
        public static object Convert(SqlType type, object v)
        {
            if (v == null || v is DBNull || type == SqlType.NVarChar) return v;
            var s = (v as string)?.Trim();
            var inv = CultureInfo.InvariantCulture;
            switch (type)
            {
                case SqlType.Bit:
                    if (v is long l) return l != 0 ? 1L : 0L;
                    if (v is double d) return d != 0 ? 1L : 0L;
                    if (string.Equals(s, "true", StringComparison.OrdinalIgnoreCase)) return 1L;
                    if (string.Equals(s, "false", StringComparison.OrdinalIgnoreCase)) return 0L;
                    if (double.TryParse(s, NumberStyles.Float, inv, out d)) return d != 0 ? 1L : 0L;
                    break;
                case SqlType.Int:
                case SqlType.BigInt:
                    if (v is long) return v;
                    if (v is double d2) return (long)d2;
                    if (s == "") return 0L;
                    if (long.TryParse(s, NumberStyles.Integer, inv, out var n)) return n;
                    break;
                case SqlType.Float:
                    if (v is long l2) return (double)l2;
                    if (v is double) return v;
                    if (s == "") return 0.0;
                    if (double.TryParse(s, NumberStyles.Float, inv, out var f)) return f;
                    break;
                case SqlType.DateTime:
                    if (v is DateTime t) return t.ToString("yyyy-MM-dd HH:mm:ss.fff", inv);
                    if (s == "") return "1900-01-01 00:00:00.000";
                    // Only these formats convert here; SQL Server also accepts others, such as
                    // month names, and orders numeric dates by the session's DATEFORMAT.
                    if (s != null && DateTime.TryParseExact(s, new[] { "M/d/yyyy", "M-d-yyyy", "M.d.yyyy", "M/d/yyyy H:mm:ss", "yyyy-MM-dd",
                        "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.fff", "yyyyMMdd" },
                        inv, DateTimeStyles.None, out t))
                        return t.ToString("yyyy-MM-dd HH:mm:ss.fff", inv);
                    throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
            }
            throw new SqlError(245, $"Conversion failed when converting the nvarchar value '{v}' to data type {type.ToString().ToLowerInvariant()}.");
        }

        /// <summary>A stored value as the client's type: long, bool, double, DateTime or string.</summary>
        static object ToClr(SqlType type, object v)
        {
            if (v is DBNull) return v;
            if (type == SqlType.NVarChar) return v is double d ? d.ToString("R", CultureInfo.InvariantCulture) : v.ToString();
            v = Convert(type, v);
            switch (type)
            {
                case SqlType.Bit: return (long)v != 0;
                case SqlType.DateTime: return DateTime.ParseExact((string)v, "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                default: return v;
            }
        }

        static string Unquote(string t)
        {
            if (t.StartsWith("[")) return t.Substring(1, t.Length - 2).Replace("]]", "]");
            if (t.StartsWith("\"")) return t.Substring(1, t.Length - 2).Replace("\"\"", "\"");
            return t;
        }

        static bool IsString(string t) => t.StartsWith("'");
        static bool IsIdent(string t) => t.StartsWith("\"") || (t.Length > 0 && (char.IsLetter(t[0]) || t[0] == '_'));
        static bool IsValue(string t) => IsString(t) || t.StartsWith("@") || (t.Length > 0 && (char.IsDigit(t[0]) || (t[0] == '.' && t.Length > 1)));

        /// <summary>The declared type of a column name in this database, or null when it is none or text.</summary>
        string TypeOf(string ident)
        {
            if (columnTypes == null)
            {
                columnTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                using var cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT p.name, p.type FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table'";
                using var r = cmd.ExecuteReader();
                while (r.Read())
                    columnTypes.TryAdd(r.GetString(0), r.GetString(1));
            }
            return columnTypes.TryGetValue(Unquote(ident), out var type) && Category(type) != SqlType.NVarChar ? type : null;
        }

        string Translate(List<string> tk, Dictionary<string, object> pars, out bool lists)
        {
            lists = false;
            var o = new List<string>();
            string first = tk[0].ToUpperInvariant();
            bool create = first == "CREATE", inSet = false;
            string top = null;
            string Next(int i, int k = 1) => i + k < tk.Count ? tk[i + k].ToUpperInvariant() : "";
            bool StringOperand(string t) => IsString(t) || (t.StartsWith("@") && pars.TryGetValue(t.ToLowerInvariant(), out var v) && v is string);
            for (int i = 0; i < tk.Count; i++)
            {
                string t = tk[i], u = t.ToUpperInvariant();
                if (t.StartsWith("[")) t = "\"" + Unquote(t).Replace("\"", "\"\"") + "\"";
                else if (u.StartsWith("N'")) t = t.Substring(1);
                else if (t.StartsWith("@") && !pars.ContainsKey(t = t.ToLowerInvariant()))
                    throw new SqlError(137, $"Must declare the scalar variable \"{tk[i]}\".");
                if ((u == "DBO" || u == "[DBO]") && Next(i) == ".") { i++; continue; }
                if (u == "MASTER" && Next(i) == "." && Next(i, 2) == ".") { i += 2; continue; }
                if (u == "SYS" && Next(i) == "." && Next(i, 2) == "DATABASES") { i += 2; t = u = "SYSDATABASES"; }
                if (u == "SYSDATABASES") lists = true;
                if (u == "SCOPE_IDENTITY") t = "last_insert_rowid";
                if (u == "TOP" && first == "SELECT" && i == 1)
                {
                    top = tk[++i];
                    if (top == "(") { top = tk[++i].ToLowerInvariant(); i++; }
                    continue;
                }
                // A + between two text columns stays +, which SQLite evaluates as numeric
                // addition, while SQL Server concatenates them.
                if (t == "+" && o.Count > 0 && (StringOperand(o[^1]) || (i + 1 < tk.Count && StringOperand(tk[i + 1])))) t = "||";
                if (first == "UPDATE" && u == "SET") inSet = true;
                if (u == "WHERE") inSet = false;
                if (inSet && IsIdent(t) && Next(i) == ".") { i++; continue; }
                // Seed and increment are dropped, and SQLite fills the value only where the column
                // is also the INTEGER PRIMARY KEY; SQL Server's IDENTITY numbers any integer
                // column from its seed.
                if (create && u == "IDENTITY" && Next(i) == "(")
                {
                    while (tk[i] != ")") i++;
                    o[^1] = "INTEGER";
                    continue;
                }
                o.Add(t);
                // NOCASE folds only ASCII letters, while SQL Server's usual case-insensitive
                // collations fold other letters too.
                if (create && Regex.IsMatch(u, "^N?(VAR)?CHAR$|^N?TEXT$"))
                {
                    if (Next(i) == "(") while (tk[i] != ")") o.Add(tk[++i]);
                    o.Add("COLLATE NOCASE");
                }
            }
            if (first == "INSERT") ConvertInsert(o);
            if (top != null) o.Add("LIMIT " + top);
            for (int j = 1; j + 1 < o.Count; j++)
                if (Array.IndexOf(Comparisons, o[j]) >= 0 && IsIdent(o[j - 1]) && IsValue(o[j + 1]) && TypeOf(o[j - 1]) is string type)
                    o[j + 1] = $"tsql_conv('{type}', {o[j + 1]})";
            return string.Join(" ", o);
        }

        /// <summary>INSERT INTO t (columns) VALUES (values): each value takes its column's type.</summary>
        void ConvertInsert(List<string> o)
        {
            int open = o.IndexOf("("), values = o.FindIndex(t => t.ToUpperInvariant() == "VALUES");
            if (open < 0 || values < open || values + 1 >= o.Count || o[values + 1] != "(") return;
            var cols = o.GetRange(open + 1, values - open - 2).Where(t => t != ",").ToList();
            int depth = 0, col = 0, start = values + 2;
            for (int j = start; j < o.Count && depth >= 0; j++)
            {
                if (o[j] == "(") depth++;
                if (o[j] == ")") depth--;
                if ((o[j] == "," && depth == 0) || depth < 0)
                {
                    if (col < cols.Count && TypeOf(cols[col]) is string type)
                    {
                        o.Insert(j, ")");
                        o.Insert(start, $"tsql_conv('{type}',");
                        j += 2;
                    }
                    col++;
                    start = j + 1;
                }
            }
        }
    }
}
