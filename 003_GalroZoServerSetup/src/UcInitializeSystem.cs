/*
 * Reads saved installation settings when the control is built, then on each button click checks
 * that the target database has a fixed set of dbo tables, grants the local SYSTEM account database
 * access when Windows authentication is used, and writes a "GalroZo" connection string into the
 * Server's appsettings.json. LoadConnectionSettings fills the private fields that every later step
 * reads, so it has to run in the constructor before any click can happen. Progress and the outcome
 * are shown in lblStatus, and InitializationCompleted is true only after every step has succeeded.
 */
using Microsoft.Data.SqlClient;
using GalroZo.Server.Setup.Configuration;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GalroZo.Server.Setup;

public partial class UcInitializeSystem : UserControl
{
    /// <summary>
    /// Reset to false at the start of each click and set to true only after the last step succeeds,
    /// so a failed retry clears an earlier success.
    /// </summary>
    public bool InitializationCompleted { get; private set; }
    /// <summary>
    /// These fields are filled once by LoadConnectionSettings and are only read afterwards by the
    /// click steps.
    /// </summary>
    string _connectionString = "";
    string _masterConnectionString = "";
    string _serverName = "";
    string _databaseName = "";
    string _username = "";
    string _password = "";
    bool _useSqlAuthentication;

    readonly string _settingsFile;

    public UcInitializeSystem()
    {
        InitializeComponent();

        // The settings file is looked up next to the running executable, not in the current
        // working directory.
        _settingsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "serverinstallsettings.json");

        // A missing settings file or a missing JSON key throws out of the constructor, so the
        // control cannot be created without valid settings.
        LoadConnectionSettings();

        btnInitialize.Click += btnInitialize_Click;
    }

    /// <summary>
    /// Every exception is caught inside, so failures show up as status text and never leave this
    /// async void handler.
    /// </summary>
    async void btnInitialize_Click(object? sender, EventArgs e)
    {
        try
        {
            // Disabling the button blocks a second click while the awaits run, and the finally
            // block turns it back on, so the user can retry after a failure.
            btnInitialize.Enabled = false;
            InitializationCompleted = false;

            lblStatus.Text = "Verifying GalroZo database...";
            lblStatus.ForeColor = Color.Black;

            await VerifyDatabaseAsync();

            // The SYSTEM login and user are set up only with integrated security; with SQL
            // authentication the connection string written later carries the username and password
            // instead.
            if (!_useSqlAuthentication)
            {
                lblStatus.Text = "Configuring Server service database access...";

                await ConfigureServerServiceDatabaseAccessAsync();
            }

            lblStatus.Text = "Configuring GalroZo Server connection...";

            // This step runs last, so appsettings.json is rewritten only after the database checks
            // and grants have succeeded.
            UpdateServerAppSettings();

            InitializationCompleted = true;

            lblStatus.Text =
                "GalroZo system initialized successfully.";

            lblStatus.ForeColor = Color.Green;
        }
        catch (Exception ex)
        {
            InitializationCompleted = false;

            // Only the exception message is shown, with no stack trace.
            lblStatus.Text =
                "System initialization failed.\r\n\r\n" + ex.Message;

            lblStatus.ForeColor = Color.Red;
        }
        finally
        {
            btnInitialize.Enabled = true;
        }
    }


    async Task VerifyDatabaseAsync()
    {
        // All twenty tables must exist under the dbo schema; a table with the same name in another
        // schema does not count.
        string[] requiredTables =
        {
            "AgentCommands",
            "Agents",
            "AgentScanPolicies",
            "DetectionRules",
            "DetectorCatalog",
            "DetectorPackages",
            "DetectorVersions",
            "DiscoveryAgent",
            "DiscoveryDetectionRule",
            "DiscoveryMaskingType",
            "DiscoveryNormalizationType",
            "DiscoveryPiiFinding",
            "DiscoveryScanError",
            "DiscoveryScanJob",
            "DiscoveryScannedFile",
            "DiscoveryValidationType",
            "FilesProcessed",
            "ScanExceptions",
            "ScanSessions",
            "ScanSummary"
        };

        // One open connection is reused for every table query and closed when the method ends.
        await using SqlConnection connection =
            new(_connectionString);

        await connection.OpenAsync();

        foreach (string tableName in requiredTables)
        {
            // A new parameterized command is made for each table and disposed at the end of that
            // loop pass.
            await using SqlCommand command =
                new(
                    """

                    SELECT COUNT(*)
                    FROM sys.tables
                    WHERE name = @TableName
                    AND schema_id = SCHEMA_ID('dbo');
                    """,
                    connection);

            command.Parameters.AddWithValue(
                "@TableName",
                tableName);

            int count =
                Convert.ToInt32(
                    await command.ExecuteScalarAsync());

            // The check stops at the first missing table, so only that one is reported, for
            // example "Required database table is missing: dbo.Agents".
            if (count == 0)
            {
                throw new InvalidOperationException(
                    "Required database table is missing: dbo."
                    + tableName);
            }
        }
    }


    /// <summary>
    /// Runs in two phases: the login is server-level, so it is created through master, and the user
    /// and role memberships are database-level, so they are set on the target database. The order
    /// matters, because CREATE USER ... FOR LOGIN needs the login to exist first.
    /// </summary>
    async Task ConfigureServerServiceDatabaseAccessAsync()
    {
        await using (SqlConnection masterConnection = new(_masterConnectionString))
        {
            await masterConnection.OpenAsync();

            await using SqlCommand loginCommand =
                new(
                    """
                    IF NOT EXISTS
                    (
                        SELECT 1
                        FROM sys.server_principals
                        WHERE name = N'NT AUTHORITY\SYSTEM'
                    )
                    BEGIN
                        CREATE LOGIN [NT AUTHORITY\SYSTEM]
                        FROM WINDOWS;
                    END;
                    """,
                    masterConnection);

            // Raises the timeout from the default 30 seconds to 120 seconds.
            loginCommand.CommandTimeout = 120;

            await loginCommand.ExecuteNonQueryAsync();
        }

        await using (SqlConnection ixdenexConnection = new(_connectionString))
        {
            await ixdenexConnection.OpenAsync();

            // Each statement is guarded by an existence or membership check, so running
            // initialization again does not fail on objects that are already there.
            await using SqlCommand permissionCommand =
                new(
                    """
                    IF NOT EXISTS
                    (
                        SELECT 1
                        FROM sys.database_principals
                        WHERE name = N'NT AUTHORITY\SYSTEM'
                    )
                    BEGIN
                        CREATE USER [NT AUTHORITY\SYSTEM]
                        FOR LOGIN [NT AUTHORITY\SYSTEM];
                    END;

                    IF IS_ROLEMEMBER(
                        N'db_datareader',
                        N'NT AUTHORITY\SYSTEM') <> 1
                    BEGIN
                        ALTER ROLE [db_datareader]
                        ADD MEMBER [NT AUTHORITY\SYSTEM];
                    END;

                    IF IS_ROLEMEMBER(
                        N'db_datawriter',
                        N'NT AUTHORITY\SYSTEM') <> 1
                    BEGIN
                        ALTER ROLE [db_datawriter]
                        ADD MEMBER [NT AUTHORITY\SYSTEM];
                    END;
                    """,
                    ixdenexConnection);

            permissionCommand.CommandTimeout = 120;

            await permissionCommand.ExecuteNonQueryAsync();
        }
    }
    void UpdateServerAppSettings()
    {
        // The trailing separator is trimmed first because Directory.GetParent("C:\App\Setup\")
        // returns "C:\App\Setup"; after trimming it returns "C:\App", the instance folder.
        string? instanceFolder =
            Directory.GetParent(
                    AppDomain.CurrentDomain.BaseDirectory
                    .TrimEnd(
                        Path.DirectorySeparatorChar,
                        Path.AltDirectorySeparatorChar))
                ?.FullName;

        if (instanceFolder == null)
        {
            throw new InvalidOperationException(
                "Unable to determine GalroZo installation folder.");
        }

        // For a base directory of C:\App\Setup this gives C:\App\Server\appsettings.json.
        string appSettingsPath =
            Path.Combine(
                instanceFolder,
                "Server",
                "appsettings.json");

        if (!File.Exists(appSettingsPath))
        {
            throw new FileNotFoundException(
                "GalroZo Server appsettings.json was not found.",
                appSettingsPath);
        }

        string jsonText =
            File.ReadAllText(appSettingsPath);

        JsonNode? rootNode =
            JsonNode.Parse(jsonText);

        // Parse returns null for a document that is just the JSON literal null; AsObject below
        // throws if the root is an array or a plain value.
        if (rootNode == null)
        {
            throw new InvalidOperationException(
                "GalroZo Server appsettings.json is invalid.");
        }

        JsonObject rootObject =
            rootNode.AsObject();

        JsonObject connectionStringsObject;

        // An existing ConnectionStrings object is kept so other entries in it survive; only the
        // "GalroZo" key is replaced.
        if (rootObject["ConnectionStrings"]
                is JsonObject existingConnectionStrings)
        {
            connectionStringsObject =
                existingConnectionStrings;
        }
        else
        {
            connectionStringsObject = new JsonObject();

            rootObject["ConnectionStrings"] =
                connectionStringsObject;
        }

        // Builds the same database connection string that LoadConnectionSettings built for
        // _connectionString, from the same fields.
        SqlConnectionStringBuilder builder =
            new()
            {
                DataSource = _serverName,
                InitialCatalog = _databaseName,
                TrustServerCertificate = true,
                ConnectTimeout = 10
            };

        if (_useSqlAuthentication)
        {
            builder.IntegratedSecurity = false;
            builder.UserID = _username;
            builder.Password = _password;
        }
        else
        {
            builder.IntegratedSecurity = true;
        }

        connectionStringsObject["GalroZo"] =
            builder.ConnectionString;

        // The whole file is written back indented; keys other than ConnectionStrings:GalroZo keep
        // their values.
        string updatedJson =
            rootObject.ToJsonString(
                new System.Text.Json.JsonSerializerOptions
                {
                    WriteIndented = true
                });

        File.WriteAllText(
            appSettingsPath,
            updatedJson);
    }


    void LoadConnectionSettings()
    {
        // This message does not include the path that was checked.
        if (!File.Exists(_settingsFile))
        {
            throw new FileNotFoundException(
                "Server installation settings not found.");
        }

        string json =
            File.ReadAllText(_settingsFile);

        using JsonDocument document =
            JsonDocument.Parse(json);

        JsonElement root =
            document.RootElement;

        // GetProperty throws KeyNotFoundException for a missing key, and GetString throws if the
        // value is not a string or null.
        _serverName =
            root.GetProperty("SqlServerInstance")
            .GetString() ?? "";

        // GetProperty throws if the key is absent; the "GalroZo" fallback applies only when the
        // value is JSON null.
        _databaseName =
            root.GetProperty("DatabaseName")
            .GetString() ?? "GalroZo";

        // GetBoolean needs a JSON true or false; a quoted "true" throws.
        _useSqlAuthentication =
            root.GetProperty("UseSqlAuthentication")
            .GetBoolean();

        _username =
            root.GetProperty("Username")
            .GetString() ?? "";

        // The stored password is protected and is turned back into plain text here through
        // ServerInstallationSettings before it goes into the connection strings.
        _password =
            ServerInstallationSettings.UnprotectPassword(root.GetProperty("Password").GetString() ?? "");

        SqlConnectionStringBuilder builder =
            new()
            {
                DataSource = _serverName,
                InitialCatalog = _databaseName,
                TrustServerCertificate = true,
                ConnectTimeout = 10
            };

        // Uses the same server and credentials but targets master, where the server-level login is
        // created.
        SqlConnectionStringBuilder masterBuilder =
            new()
            {
                DataSource = _serverName,
                InitialCatalog = "master",
                TrustServerCertificate = true,
                ConnectTimeout = 10
            };

        if (_useSqlAuthentication)
        {
            builder.IntegratedSecurity = false;
            builder.UserID = _username;
            builder.Password = _password;

            masterBuilder.IntegratedSecurity = false;
            masterBuilder.UserID = _username;
            masterBuilder.Password = _password;
        }
        else
        {
            builder.IntegratedSecurity = true;
            masterBuilder.IntegratedSecurity = true;
        }

        _connectionString = builder.ConnectionString;

        _masterConnectionString =
            masterBuilder.ConnectionString;
    }
}
