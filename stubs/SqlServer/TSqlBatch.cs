// Part of the SQL Server stand-in: runs a T-SQL batch on SQLite. The batch is split into
// statements, IF/ELSE and BEGIN/END are carried out here, and each statement is translated into
// SQLite's dialect. The catalog (sys.databases, sys.tables, logins, users and role members) is
// kept as ordinary rows, in master for the instance and in each database for its own.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Data.Sqlite;

namespace Microsoft.Data.SqlClient
{
    internal enum TokenKind
    {
        Word,
        Quoted,
        Text,
        Number,
        Symbol
    }

    internal sealed class Token
    {
        public Token(TokenKind kind, string value)
        {
            Kind = kind;
            Value = value;
        }

        public TokenKind Kind { get; }
        public string Value { get; }

        public bool Is(string word) =>
            (Kind == TokenKind.Word || Kind == TokenKind.Symbol) && Value.Equals(word, StringComparison.OrdinalIgnoreCase);

        public override string ToString() => Kind switch
        {
            TokenKind.Quoted => "\"" + Value.Replace("\"", "\"\"") + "\"",
            TokenKind.Text => "'" + Value.Replace("'", "''") + "'",
            TokenKind.Word when Value.StartsWith("@") => Value.ToLowerInvariant(),
            _ => Value
        };
    }

    internal sealed class TSqlBatch
    {
        private const string DateFormat = "yyyy-MM-dd HH:mm:ss.fffffff";

        private static readonly string[] StatementWords =
        {
            "SELECT", "INSERT", "UPDATE", "DELETE", "CREATE", "ALTER", "WITH", "BEGIN"
        };

        private static readonly string[] TextTypes = { "NVARCHAR", "VARCHAR", "NCHAR", "CHAR", "UNIQUEIDENTIFIER" };

        private readonly SqlConnection _connection;
        private readonly SqlParameterCollection _parameters;
        private readonly List<ResultSet> _results = new List<ResultSet>();
        private int _recordsAffected;

        public TSqlBatch(SqlConnection connection, SqlParameterCollection parameters)
        {
            _connection = connection;
            _parameters = parameters;
        }

        public static SqliteConnection OpenDatabase(string file)
        {
            var sqlite = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, DefaultTimeout = 30 }.ToString());
            sqlite.Open();
            sqlite.CreateFunction("SYSUTCDATETIME", () => DateTime.UtcNow.ToString(DateFormat, CultureInfo.InvariantCulture));
            sqlite.CreateFunction("NEWID", () => Guid.NewGuid().ToString());
            // SCHEMA_ID here gives 1 for dbo and null for any other name, unlike SQL Server, which
            // returns the id of every existing schema, such as sys or a schema made with CREATE
            // SCHEMA.
            sqlite.CreateFunction("SCHEMA_ID", (string name) => name.Equals("dbo", StringComparison.OrdinalIgnoreCase) ? 1 : (int?)null);
            sqlite.CreateFunction("YEAR", (string? value) => value == null ? (int?)null : ParseDate(value).Year);
            sqlite.CreateFunction("MONTH", (string? value) => value == null ? (int?)null : ParseDate(value).Month);
            sqlite.CreateFunction("TO_ZONE", (string? value, string zone) => value == null
                ? null
                : TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(ParseDate(value), DateTimeKind.Utc), TimeZoneInfo.FindSystemTimeZoneById(zone))
                    .ToString(DateFormat, CultureInfo.InvariantCulture));
            return sqlite;
        }

        /// <summary>
        /// Makes the catalog tables that the statements below read. Master lists the instance's
        /// databases, which are the SQLite files in its folder.
        /// </summary>
        public static void PrepareCatalog(SqlConnection connection)
        {
            var sql = new StringBuilder(
                "PRAGMA journal_mode=WAL;"
                + "CREATE TABLE IF NOT EXISTS sys_database_principals (name TEXT COLLATE NOCASE PRIMARY KEY);"
                + "CREATE TABLE IF NOT EXISTS sys_role_members (role_name TEXT COLLATE NOCASE, member_name TEXT COLLATE NOCASE);"
                + "CREATE TEMP VIEW IF NOT EXISTS sys_tables AS SELECT name, 1 AS schema_id FROM sqlite_master "
                + "WHERE type = 'table' AND name NOT LIKE 'sys!_%' ESCAPE '!' AND name NOT LIKE 'sqlite!_%' ESCAPE '!';");
            if (connection.IsMaster)
            {
                sql.Append("CREATE TABLE IF NOT EXISTS sys_server_principals (name TEXT COLLATE NOCASE PRIMARY KEY);"
                    + "CREATE TEMP TABLE IF NOT EXISTS sys_databases (name TEXT COLLATE NOCASE);"
                    + "DELETE FROM sys_databases;");
                foreach (var file in Directory.GetFiles(connection.InstanceFolder, "*.db"))
                {
                    sql.Append("INSERT INTO sys_databases VALUES ('")
                        .Append(Path.GetFileNameWithoutExtension(file).Replace("'", "''"))
                        .Append("');");
                }
            }

            using var command = connection.Sqlite!.CreateCommand();
            command.CommandText = sql.ToString();
            command.ExecuteNonQuery();
        }

        public SqlDataReader Execute(string commandText)
        {
            var tokens = Tokenize(commandText);
            var position = 0;
            while (position < tokens.Count)
            {
                RunStatement(tokens, ref position, run: true);
            }

            return new SqlDataReader(_results, _recordsAffected);
        }

        /// <summary>
        /// Runs, or when run is false only steps over, the statement at position: an IF with its
        /// ELSE, a BEGIN … END block, or one plain statement up to its semicolon.
        /// </summary>
        private void RunStatement(List<Token> tokens, ref int position, bool run)
        {
            var first = tokens[position];
            if (first.Is(";"))
            {
                position++;
            }
            else if (first.Is("IF"))
            {
                var start = ++position;
                var depth = 0;
                while (position < tokens.Count
                    && !(depth == 0 && position > start && StatementWords.Any(tokens[position].Is)))
                {
                    depth += tokens[position].Is("(") ? 1 : tokens[position].Is(")") ? -1 : 0;
                    position++;
                }

                var condition = run && Query("SELECT CASE WHEN " + Translate(tokens.GetRange(start, position - start)) + " THEN 1 ELSE 0 END")
                    .Rows[0][0] is long value && value == 1;
                RunStatement(tokens, ref position, run && condition);
                while (position < tokens.Count && tokens[position].Is(";"))
                {
                    position++;
                }

                if (position < tokens.Count && tokens[position].Is("ELSE"))
                {
                    position++;
                    RunStatement(tokens, ref position, run && !condition);
                }
            }
            else if (first.Is("BEGIN") && !(position + 1 < tokens.Count && tokens[position + 1].Is("TRANSACTION")))
            {
                position++;
                while (!tokens[position].Is("END"))
                {
                    RunStatement(tokens, ref position, run);
                }

                position++;
            }
            else
            {
                var start = position;
                var caseDepth = 0;
                while (position < tokens.Count && !tokens[position].Is(";")
                    && !(caseDepth == 0 && (tokens[position].Is("END") || tokens[position].Is("ELSE"))))
                {
                    caseDepth += tokens[position].Is("CASE") ? 1 : tokens[position].Is("END") ? -1 : 0;
                    position++;
                }

                if (run)
                {
                    RunPlain(tokens.GetRange(start, position - start));
                }
            }
        }

        private void RunPlain(List<Token> statement)
        {
            string Name(int index) => statement[index].Value;

            if (statement[0].Is("CREATE") && statement[1].Is("DATABASE"))
            {
                // Only the database name is read. The rest of the statement is ignored, and an
                // empty SQLite file is made in the instance folder. SQL Server applies file, size
                // and collation options given after the name.
                var file = Path.Combine(_connection.InstanceFolder, Name(2) + ".db");
                if (File.Exists(file))
                {
                    throw new SqlException($"Database '{Name(2)}' already exists. Choose a different database name.");
                }

                OpenDatabase(file).Dispose();
            }
            else if (statement[0].Is("CREATE") && statement[1].Is("LOGIN"))
            {
                // Only the login name is stored. WITH PASSWORD and any other options are ignored,
                // whereas SQL Server stores the password and checks it against its policy. A
                // duplicate name fails on the primary key with a SQLite error, not SQL Server's
                // message.
                Insert("sys_server_principals (name)", Name(2));
            }
            else if (statement[0].Is("CREATE") && statement[1].Is("USER"))
            {
                // Only the user name is stored. A FOR LOGIN or WITHOUT LOGIN clause is ignored,
                // and no login is looked up, as SQL Server would do.
                Insert("sys_database_principals (name)", Name(2));
            }
            else if (statement[0].Is("ALTER") && statement[1].Is("ROLE"))
            {
                // The role and member are read from fixed positions, as in ALTER ROLE r ADD MEMBER
                // m. The word after the role name is not read, so DROP MEMBER adds a row too,
                // where SQL Server removes the member. Neither name is checked against the
                // principals, unlike SQL Server, which raises an error for unknown ones.
                Insert("sys_role_members (role_name, member_name)", Name(2), Name(5));
            }
            else
            {
                var sql = statement[0].Is("CREATE") && statement[1].Is("TABLE") ? TranslateTable(statement) : Translate(statement);
                var result = Query(sql);
                if (result.Names.Count > 0)
                {
                    _results.Add(result);
                }
            }
        }

        private void Insert(string table, params string[] values)
        {
            Query("INSERT INTO " + table + " VALUES (" + string.Join(", ", values.Select(value => "'" + value.Replace("'", "''") + "'")) + ")");
        }

        /// <summary>
        /// Runs one SQLite statement with the parameters it names, and reads all its rows.
        /// </summary>
        private ResultSet Query(string sql)
        {
            using var command = _connection.Sqlite!.CreateCommand();
            command.CommandText = sql;
            command.Transaction = _connection.Transaction;
            foreach (var parameter in _parameters)
            {
                var name = parameter.ParameterName.ToLowerInvariant();
                if (sql.IndexOf(name, StringComparison.Ordinal) >= 0)
                {
                    command.Parameters.AddWithValue(name, ToSqlite(parameter.Value));
                }
            }

            var result = new ResultSet();
            using var reader = command.ExecuteReader();
            for (var i = 0; i < reader.FieldCount; i++)
            {
                result.Names.Add(reader.GetName(i));
            }

            while (reader.Read())
            {
                var row = new object?[reader.FieldCount];
                for (var i = 0; i < row.Length; i++)
                {
                    row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    if (result.Rows.Count == 0)
                    {
                        result.Types.Add(reader.GetDataTypeName(i));
                    }
                }

                result.Rows.Add(row);
            }

            while (result.Types.Count < result.Names.Count)
            {
                result.Types.Add("");
            }

            reader.Close();
            _recordsAffected += Math.Max(0, reader.RecordsAffected);
            return result;
        }

        private static object ToSqlite(object? value) => value switch
        {
            null => DBNull.Value,
            Guid guid => guid.ToString(),
            bool flag => flag ? 1 : 0,
            DateTime dateTime => dateTime.ToString(DateFormat, CultureInfo.InvariantCulture),
            _ => value
        };

        private static DateTime ParseDate(string value) =>
            DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.None);

        /// <summary>
        /// Translates one statement's tokens. dbo. names lose their schema, sys. views become the
        /// catalog tables, TOP and OFFSET … FETCH become LIMIT, OUTPUT INSERTED becomes RETURNING,
        /// and the T-SQL functions become SQLite's or the ones registered in OpenDatabase.
        /// </summary>
        private static string Translate(List<Token> tokens)
        {
            var output = new List<string>();
            var limits = new Stack<string?>();
            limits.Push(null);
            string? returning = null;
            for (var i = 0; i < tokens.Count; i++)
            {
                var token = tokens[i];
                var next = i + 1 < tokens.Count ? tokens[i + 1] : null;
                if ((token.Is("dbo") || token.Is("sys")) && next != null && next.Is("."))
                {
                    if (token.Is("sys"))
                    {
                        output.Add("sys_" + tokens[i + 2].Value.ToLowerInvariant());
                        i++;
                    }

                    i++;
                }
                else if (token.Is("("))
                {
                    limits.Push(null);
                    output.Add("(");
                }
                else if (token.Is(")"))
                {
                    AddLimit(output, limits.Pop());
                    output.Add(")");
                }
                else if (token.Is("TOP"))
                {
                    var end = next!.Is("(") ? i + 3 : i + 1;
                    limits.Pop();
                    limits.Push(tokens[end - (next.Is("(") ? 1 : 0)].ToString());
                    i = end;
                }
                else if (token.Is("OFFSET"))
                {
                    var fetch = tokens.FindIndex(i, t => t.Is("FETCH"));
                    output.Add("LIMIT " + tokens[fetch + 2] + " OFFSET " + Translate(tokens.GetRange(i + 1, fetch - i - 2)));
                    i = fetch + 4;
                }
                else if (token.Is("OUTPUT") && next != null && next.Is("INSERTED"))
                {
                    returning = tokens[i + 3].ToString();
                    i += 3;
                }
                else if (token.Is("ISNULL"))
                {
                    output.Add("IFNULL");
                }
                else if (token.Is("COUNT_BIG"))
                {
                    output.Add("COUNT");
                }
                else if (token.Is("+") && (tokens[i - 1].Kind == TokenKind.Text || next?.Kind == TokenKind.Text))
                {
                    output.Add("||");
                }
                else if ((token.Is("CAST") || token.Is("CONVERT")) && next != null && next.Is("("))
                {
                    var close = Closing(tokens, i + 1);
                    var inner = tokens.GetRange(i + 2, close - i - 2);
                    var split = token.Is("CAST") ? TopLevel(inner, "AS").Last() : TopLevel(inner, ",").First();
                    var type = token.Is("CAST") ? inner[split + 1].Value : inner[0].Value;
                    var operand = token.Is("CAST") ? inner.GetRange(0, split) : inner.GetRange(split + 1, inner.Count - split - 1);
                    output.Add(Cast(operand, type.ToUpperInvariant()));
                    i = close;
                }
                else if (token.Is("IS_ROLEMEMBER"))
                {
                    var close = Closing(tokens, i + 1);
                    var comma = TopLevel(tokens.GetRange(i + 2, close - i - 2), ",").First() + i + 2;
                    output.Add("(SELECT COUNT(1) FROM sys_role_members WHERE role_name = "
                        + Translate(tokens.GetRange(i + 2, comma - i - 2)) + " AND member_name = "
                        + Translate(tokens.GetRange(comma + 1, close - comma - 1)) + ")");
                    i = close;
                }
                else
                {
                    output.Add(token.ToString());
                }
            }

            AddLimit(output, limits.Pop());
            if (returning != null)
            {
                output.Add("RETURNING " + returning);
            }

            return string.Join(" ", output);
        }

        private static void AddLimit(List<string> output, string? limit)
        {
            if (limit != null)
            {
                output.Add("LIMIT " + limit);
            }
        }

        /// <summary>
        /// CAST and CONVERT keep SQL Server's result types: DATE drops the time, DATETIME2 keeps
        /// the text form, and an operand AT TIME ZONE 'UTC' AT TIME ZONE 'zone' is converted to
        /// that zone's wall-clock time.
        /// </summary>
        private static string Cast(List<Token> operand, string type)
        {
            var at = operand.FindIndex(t => t.Is("AT"));
            var value = Translate(at < 0 ? operand : operand.GetRange(0, at));
            if (at >= 0)
            {
                value = "TO_ZONE(" + value + ", " + operand.Last() + ")";
            }

            return type switch
            {
                "DATE" => "date(" + value + ")",
                "DATETIME2" or "DATETIME" => "(" + value + ")",
                "BIGINT" or "INT" or "BIT" or "SMALLINT" or "TINYINT" => "CAST(" + value + " AS INTEGER)",
                _ => "CAST(" + value + " AS TEXT)"
            };
        }

        /// <summary>
        /// CREATE TABLE keeps SQL Server's type names, so that reads know each column's type. Text
        /// columns compare without regard to case, as SQL Server's default collation does, and an
        /// IDENTITY column becomes SQLite's row id.
        /// </summary>
        private static string TranslateTable(List<Token> tokens)
        {
            var output = new List<string>();
            var identity = false;
            for (var i = 0; i < tokens.Count; i++)
            {
                var token = tokens[i];
                if (token.Is("IDENTITY"))
                {
                    // The IDENTITY seed and increment are skipped, so the row id starts at 1 and
                    // steps by 1. SQL Server honours IDENTITY(seed, increment).
                    output[output.Count - 1] = "INTEGER PRIMARY KEY AUTOINCREMENT";
                    identity = true;
                    i = Closing(tokens, i + 1);
                }
                else if (identity && token.Is("PRIMARY"))
                {
                    i++;
                }
                else if (token.Is("CLUSTERED") || token.Is("NONCLUSTERED"))
                {
                }
                else if (token.Is("(") && i + 2 < tokens.Count && tokens[i + 1].Is("MAX"))
                {
                    i += 2;
                }
                else if (token.Is("dbo") && tokens[i + 1].Is("."))
                {
                    i++;
                }
                else
                {
                    identity &= !token.Is(",");
                    output.Add(token.ToString());
                    if (TextTypes.Any(token.Is))
                    {
                        var end = tokens[i + 1].Is("(") ? Closing(tokens, i + 1) : i;
                        if (tokens[i + 1].Is("(") && !tokens[i + 2].Is("MAX"))
                        {
                            output.AddRange(tokens.GetRange(i + 1, end - i).Select(t => t.ToString()));
                        }

                        // SQLite's NOCASE folds only ASCII letters, so non-ASCII letters differing
                        // in case compare unequal here. SQL Server's default case-insensitive
                        // collation treats them as equal.
                        output.Add("COLLATE NOCASE");
                        i = end;
                    }
                }
            }

            return string.Join(" ", output);
        }

        private static int Closing(List<Token> tokens, int open)
        {
            var depth = 0;
            for (var i = open; ; i++)
            {
                depth += tokens[i].Is("(") ? 1 : tokens[i].Is(")") ? -1 : 0;
                if (depth == 0)
                {
                    return i;
                }
            }
        }

        private static List<int> TopLevel(List<Token> tokens, string word)
        {
            var found = new List<int>();
            var depth = 0;
            for (var i = 0; i < tokens.Count; i++)
            {
                depth += tokens[i].Is("(") ? 1 : tokens[i].Is(")") ? -1 : 0;
                if (depth == 0 && tokens[i].Is(word))
                {
                    found.Add(i);
                }
            }

            return found;
        }

        private static List<Token> Tokenize(string sql)
        {
            var tokens = new List<Token>();
            var i = 0;
            while (i < sql.Length)
            {
                var c = sql[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    while (i < sql.Length && sql[i] != '\n')
                    {
                        i++;
                    }
                }
                else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
                {
                    // The first closing marker ends the comment. T-SQL lets block comments nest,
                    // so text after an inner closing marker is tokenized here as code.
                    i = sql.IndexOf("*/", i + 2, StringComparison.Ordinal) + 2;
                }
                else if (c == '\'' || (c == 'N' || c == 'n') && i + 1 < sql.Length && sql[i + 1] == '\'')
                {
                    i += c == '\'' ? 1 : 2;
                    tokens.Add(new Token(TokenKind.Text, ReadQuoted(sql, ref i, '\'')));
                }
                else if (c == '[' || c == '"')
                {
                    i++;
                    tokens.Add(new Token(TokenKind.Quoted, ReadQuoted(sql, ref i, c == '[' ? ']' : '"')));
                }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
                {
                    var start = i;
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#' || sql[i] == '$'))
                    {
                        i++;
                    }

                    tokens.Add(new Token(TokenKind.Word, sql.Substring(start, i - start)));
                }
                else if (char.IsDigit(c))
                {
                    var start = i;
                    while (i < sql.Length && (char.IsDigit(sql[i]) || sql[i] == '.'))
                    {
                        i++;
                    }

                    tokens.Add(new Token(TokenKind.Number, sql.Substring(start, i - start)));
                }
                else
                {
                    var pair = i + 1 < sql.Length ? sql.Substring(i, 2) : "";
                    var symbol = pair == "<>" || pair == "<=" || pair == ">=" || pair == "!=" ? pair : c.ToString();
                    tokens.Add(new Token(TokenKind.Symbol, symbol));
                    i += symbol.Length;
                }
            }

            return tokens;
        }

        private static string ReadQuoted(string sql, ref int i, char close)
        {
            var text = new StringBuilder();
            while (true)
            {
                if (sql[i] == close)
                {
                    if (i + 1 < sql.Length && sql[i + 1] == close)
                    {
                        text.Append(close);
                        i += 2;
                        continue;
                    }

                    i++;
                    return text.ToString();
                }

                text.Append(sql[i++]);
            }
        }
    }
}
