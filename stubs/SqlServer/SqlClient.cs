// A stand-in for SQL Server and its Microsoft.Data.SqlClient provider, for machines where no SQL
// Server can run. It keeps the provider's type names and the members that GalroZo calls, and does
// the work on SQLite: an instance is a folder, a database is one SQLite file in it, and the T-SQL
// that GalroZo sends is translated statement by statement (see TSqlBatch.cs).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;

namespace Microsoft.Data.SqlClient
{
    /// <summary>
    /// SqlClient's SqlException has no public constructor and carries an error number and an error
    /// collection; this one is made from a message alone, so callers cannot branch on error
    /// numbers.
    /// </summary>
    public sealed class SqlException : DbException
    {
        public SqlException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Unlike SqlClient's builder, which rejects unknown keywords with ArgumentException, this one
    /// accepts any key, as its base DbConnectionStringBuilder does.
    /// </summary>
    public sealed class SqlConnectionStringBuilder : DbConnectionStringBuilder
    {
        public SqlConnectionStringBuilder()
        {
        }

        public SqlConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string DataSource { get => Read("Data Source", "Server", "Address"); set => this["Data Source"] = value; }
        public string InitialCatalog { get => Read("Initial Catalog", "Database"); set => this["Initial Catalog"] = value; }
        public string UserID { get => Read("User ID", "UID"); set => this["User ID"] = value; }
        public string Password { get => Read("Password", "PWD"); set => this["Password"] = value; }
        public bool IntegratedSecurity { get => IsTrue(Read("Integrated Security", "Trusted_Connection")); set => this["Integrated Security"] = value; }
        public bool TrustServerCertificate { get => IsTrue(Read("TrustServerCertificate")); set => this["TrustServerCertificate"] = value; }
        public int ConnectTimeout { get => int.TryParse(Read("Connect Timeout"), out var seconds) ? seconds : 15; set => this["Connect Timeout"] = value; }

        private string Read(params string[] keys)
        {
            foreach (var key in keys)
            {
                if (TryGetValue(key, out var value))
                {
                    return Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
                }
            }

            return "";
        }

        private static bool IsTrue(string value) =>
            value.Equals("true", StringComparison.OrdinalIgnoreCase)
            || value.Equals("yes", StringComparison.OrdinalIgnoreCase)
            || value.Equals("sspi", StringComparison.OrdinalIgnoreCase);
    }

    public sealed class SqlConnection : IDisposable, IAsyncDisposable
    {
        private const string NotFound =
            "A network-related or instance-specific error occurred while establishing a connection to SQL Server. "
            + "The server was not found or was not accessible. Verify that the instance name is correct and that "
            + "SQL Server is configured to allow remote connections. (provider: SQL Network Interfaces, error: 26 - "
            + "Error Locating Server/Instance Specified)";

        public SqlConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; }

        internal SqliteConnection? Sqlite { get; private set; }

        internal SqliteTransaction? Transaction { get; set; }

        internal string InstanceFolder { get; private set; } = "";

        internal bool IsMaster { get; private set; }

        /// <summary>
        /// The folder that holds the instances: GALROZO_SQLSERVER_DATA when set, else a folder under
        /// the user's local application data.
        /// </summary>
        public static string DataRoot =>
            Environment.GetEnvironmentVariable("GALROZO_SQLSERVER_DATA") is { Length: > 0 } root
                ? root
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GalroZo.SqlServer");

        /// <summary>
        /// localhost, ".", "(local)" and this machine's name are the default instance;
        /// HOST\NAME is the named instance NAME. Any other host is not reachable.
        /// </summary>
        internal static string? FindInstanceFolder(string dataSource)
        {
            var parts = dataSource.Trim().Split('\\');
            var host = parts[0].Trim();
            var isLocal = host == "." || host.Equals("localhost", StringComparison.OrdinalIgnoreCase)
                || host.Equals("(local)", StringComparison.OrdinalIgnoreCase)
                || host == "127.0.0.1"
                || host.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase);
            if (!isLocal || parts.Length > 2)
            {
                return null;
            }

            var folder = Path.Combine(DataRoot, parts.Length == 2 ? parts[1].Trim().ToUpperInvariant() : "MSSQLSERVER");
            return Directory.Exists(folder) ? folder : null;
        }

        public void Open()
        {
            var builder = new SqlConnectionStringBuilder(ConnectionString);
            InstanceFolder = FindInstanceFolder(builder.DataSource) ?? throw new SqlException(NotFound);
            var database = builder.InitialCatalog.Length == 0 ? "master" : builder.InitialCatalog;
            IsMaster = database.Equals("master", StringComparison.OrdinalIgnoreCase);
            var file = Path.Combine(InstanceFolder, (IsMaster ? "master" : database) + ".db");
            // The user name only goes into the message: User ID and Password are never checked
            // here, whereas SQL Server refuses a wrong login.
            if (!IsMaster && !File.Exists(file))
            {
                var user = builder.IntegratedSecurity ? Environment.UserDomainName + "\\" + Environment.UserName : builder.UserID;
                throw new SqlException(
                    $"Cannot open database \"{database}\" requested by the login. The login failed.\r\nLogin failed for user '{user}'.");
            }

            Sqlite = TSqlBatch.OpenDatabase(file);
            TSqlBatch.PrepareCatalog(this);
        }

        /// <summary>
        /// OpenAsync, like the other async members here, runs synchronously and ignores the
        /// cancellation token, unlike SqlClient.
        /// </summary>
        public Task OpenAsync(CancellationToken cancellationToken = default)
        {
            Open();
            return Task.CompletedTask;
        }

        public ValueTask<SqlTransaction> BeginTransactionAsync(CancellationToken cancellationToken = default)
        {
            // A second call replaces the pending transaction, whereas SqlClient throws because it
            // does not support parallel transactions.
            Transaction = Sqlite!.BeginTransaction();
            return new ValueTask<SqlTransaction>(new SqlTransaction(this));
        }

        public void Dispose()
        {
            Transaction?.Dispose();
            Transaction = null;
            Sqlite?.Dispose();
            Sqlite = null;
        }

        public ValueTask DisposeAsync()
        {
            Dispose();
            return default;
        }
    }

    public sealed class SqlTransaction : IDisposable, IAsyncDisposable
    {
        private readonly SqlConnection _connection;

        internal SqlTransaction(SqlConnection connection)
        {
            _connection = connection;
        }

        public Task CommitAsync(CancellationToken cancellationToken = default)
        {
            _connection.Transaction!.Commit();
            Dispose();
            return Task.CompletedTask;
        }

        public Task RollbackAsync(CancellationToken cancellationToken = default)
        {
            _connection.Transaction?.Rollback();
            Dispose();
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            _connection.Transaction?.Dispose();
            _connection.Transaction = null;
        }

        public ValueTask DisposeAsync()
        {
            Dispose();
            return default;
        }
    }

    public sealed class SqlParameter
    {
        public SqlParameter(string parameterName, SqlDbType dbType)
        {
            ParameterName = parameterName;
            SqlDbType = dbType;
        }

        public string ParameterName { get; }
        public SqlDbType SqlDbType { get; }
        public object? Value { get; set; }
    }

    public sealed class SqlParameterCollection : List<SqlParameter>
    {
        public SqlParameter Add(string parameterName, SqlDbType dbType)
        {
            var parameter = new SqlParameter(parameterName, dbType);
            Add(parameter);
            return parameter;
        }

        /// <summary>
        /// The size is ignored here, unlike SqlClient, which sets the parameter's Size.
        /// </summary>
        public SqlParameter Add(string parameterName, SqlDbType dbType, int size) => Add(parameterName, dbType);

        public SqlParameter AddWithValue(string parameterName, object? value)
        {
            // Every value is typed Variant here, whereas SqlClient's AddWithValue infers the
            // SqlDbType from the value's type.
            var parameter = Add(parameterName, SqlDbType.Variant);
            parameter.Value = value;
            return parameter;
        }
    }

    public sealed class SqlCommand : IDisposable, IAsyncDisposable
    {
        private readonly string _commandText;
        private readonly SqlConnection _connection;

        /// <summary>
        /// A command always runs in its connection's open transaction, if any, as the given
        /// transaction is the connection's only one.
        /// </summary>
        public SqlCommand(string commandText, SqlConnection connection, SqlTransaction? transaction = null)
        {
            _commandText = commandText;
            _connection = connection;
        }

        public SqlParameterCollection Parameters { get; } = new SqlParameterCollection();

        /// <summary>
        /// This value is stored but never applied, so a batch runs to the end however long it
        /// takes, unlike SqlClient's command timeout.
        /// </summary>
        public int CommandTimeout { get; set; } = 30;

        public int ExecuteNonQuery() => Run().RecordsAffected;

        public Task<int> ExecuteNonQueryAsync(CancellationToken cancellationToken = default) =>
            Task.FromResult(ExecuteNonQuery());

        /// <summary>
        /// The first column of the first row of the first result set, or null when there is none.
        /// </summary>
        public object? ExecuteScalar()
        {
            var reader = Run();
            return reader.Read() ? reader.GetValue(0) : null;
        }

        public Task<object?> ExecuteScalarAsync(CancellationToken cancellationToken = default) =>
            Task.FromResult(ExecuteScalar());

        public SqlDataReader ExecuteReader() => Run();

        public Task<SqlDataReader> ExecuteReaderAsync(CancellationToken cancellationToken = default) =>
            Task.FromResult(ExecuteReader());

        private SqlDataReader Run()
        {
            if (_connection.Sqlite == null)
            {
                throw new InvalidOperationException("ExecuteReader requires an open and available Connection.");
            }

            return new TSqlBatch(_connection, Parameters).Execute(_commandText);
        }

        public void Dispose()
        {
        }

        public ValueTask DisposeAsync() => default;
    }

    /// <summary>
    /// One result set: its column names, the declared SQL Server types of its columns where known,
    /// and its rows.
    /// </summary>
    internal sealed class ResultSet
    {
        public List<string> Names { get; } = new List<string>();
        public List<string> Types { get; } = new List<string>();
        public List<object?[]> Rows { get; } = new List<object?[]>();
    }

    /// <summary>
    /// Reads results that the batch has already run to the end, so it holds no SQLite statement
    /// open. Values come back as the CLR types that SQL Server's column types give.
    /// </summary>
    public sealed class SqlDataReader : IDisposable, IAsyncDisposable
    {
        private readonly List<ResultSet> _results;
        private int _result;
        private int _row = -1;

        internal SqlDataReader(List<ResultSet> results, int recordsAffected)
        {
            _results = results;
            RecordsAffected = recordsAffected;
        }

        public int RecordsAffected { get; }

        private ResultSet? Current => _result < _results.Count ? _results[_result] : null;

        public bool Read()
        {
            if (Current == null || _row + 1 >= Current.Rows.Count)
            {
                _row = Current?.Rows.Count ?? 0;
                return false;
            }

            _row++;
            return true;
        }

        public Task<bool> ReadAsync(CancellationToken cancellationToken = default) => Task.FromResult(Read());

        public bool NextResult()
        {
            _result++;
            _row = -1;
            return Current != null;
        }

        public Task<bool> NextResultAsync(CancellationToken cancellationToken = default) => Task.FromResult(NextResult());

        public int GetOrdinal(string name)
        {
            var index = Current!.Names.FindIndex(column => column.Equals(name, StringComparison.OrdinalIgnoreCase));
            return index >= 0 ? index : throw new IndexOutOfRangeException(name);
        }

        public object this[int ordinal] => GetValue(ordinal);

        public object this[string name] => GetValue(GetOrdinal(name));

        /// <summary>
        /// Before the first Read, or once Read returns false, indexing the row list throws
        /// ArgumentOutOfRangeException, whereas SqlClient throws InvalidOperationException.
        /// </summary>
        public object GetValue(int ordinal)
        {
            var value = Current!.Rows[_row][ordinal];
            if (value == null)
            {
                return DBNull.Value;
            }

            var type = Current.Types[ordinal];
            if (type.StartsWith("UNIQUEIDENTIFIER", StringComparison.OrdinalIgnoreCase))
            {
                return Guid.Parse((string)value);
            }

            if (type.StartsWith("DATE", StringComparison.OrdinalIgnoreCase))
            {
                return ToDateTime(value);
            }

            if (type.StartsWith("BIT", StringComparison.OrdinalIgnoreCase))
            {
                return Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
            }

            // SMALLINT and TINYINT columns fall through and come back as SQLite's Int64, whereas
            // SqlClient gives Int16 and Byte.
            if (type.StartsWith("INT", StringComparison.OrdinalIgnoreCase) && !type.Equals("INTEGER", StringComparison.OrdinalIgnoreCase))
            {
                return Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }

            return value;
        }

        public bool IsDBNull(int ordinal) => Current!.Rows[_row][ordinal] == null;

        /// <summary>
        /// These getters convert whatever the column holds, whereas SqlClient's typed getters throw
        /// InvalidCastException when the column's type does not match.
        /// </summary>
        public string GetString(int ordinal) => Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture)!;

        public Guid GetGuid(int ordinal) => GetValue(ordinal) is Guid guid ? guid : Guid.Parse(GetString(ordinal));

        public bool GetBoolean(int ordinal) => Convert.ToBoolean(GetValue(ordinal), CultureInfo.InvariantCulture);

        public int GetInt32(int ordinal) => Convert.ToInt32(GetValue(ordinal), CultureInfo.InvariantCulture);

        public long GetInt64(int ordinal) => Convert.ToInt64(GetValue(ordinal), CultureInfo.InvariantCulture);

        public DateTime GetDateTime(int ordinal) => ToDateTime(GetValue(ordinal));

        private static DateTime ToDateTime(object value) =>
            value is DateTime dateTime
                ? dateTime
                : DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture)!, CultureInfo.InvariantCulture, DateTimeStyles.None);

        public void Dispose()
        {
        }

        public ValueTask DisposeAsync() => default;
    }
}
