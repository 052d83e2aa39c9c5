/*
 * Creates the target SQL Server database when it is missing, then runs the packaged schema and
 * seed scripts against it and reports progress in the status label. Connection details come from
 * the JSON settings file that UcDatabaseConfiguration.SaveSettings writes, and they are read once,
 * in the constructor, into private fields. The click handler checks sys.databases through a master
 * connection. It creates the database and runs the schema script only when the database is absent,
 * and runs the seed script on both paths. DatabaseReady becomes true only after every step
 * finishes without throwing.
 */
using Microsoft.Data.SqlClient;
using GalroZo.Server.Setup.Configuration;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace GalroZo.Server.Setup;

public partial class UcCreateDatabase : UserControl
{
    private bool _useSqlAuthentication;
    private readonly string _settingsFile;

    public bool DatabaseReady { get; private set; }

    private string _serverName = "";
    private string _databaseName = "";
    private string _username = "";
    private string _password = "";

    public UcCreateDatabase()
    {
        InitializeComponent();
        // This is the same file and the same keys that UcDatabaseConfiguration saves; they are
        // read only here, so later edits to the file are not seen by this instance.
        _settingsFile = Path.Combine(
            AppDomain.CurrentDomain.BaseDirectory,
            "serverinstallsettings.json");
        // Throws when the settings file or any of its five keys is missing, so this control cannot
        // be constructed until connection settings have been saved.
        LoadSettings();
        btnCreateDatabase.Click += btnCreateDatabase_Click;
    }

    private async void btnCreateDatabase_Click(
    object sender,
    EventArgs e)
    {
        try
        {
            // Disabled for the whole run so a second click cannot start an overlapping setup; the
            // finally block re-enables it.
            btnCreateDatabase.Enabled = false;
            DatabaseReady = false;

            lblStatus.Text =
                "Checking database...";

            lblStatus.ForeColor = Color.Black;

            bool exists =
                await DatabaseExistsAsync();

            // The schema script runs only right after creation, so an existing database keeps its
            // tables as they are.
            if (!exists)
            {
                lblStatus.Text =
                    "Creating GalroZo database...";

                await CreateDatabaseAsync();

                lblStatus.Text =
                    "Creating database tables and configuration...";

                await ExecuteSqlScriptAsync(
                    "GalroZo_script.sql",
                    "GalroZo database schema script");
            }
            else
            {
                lblStatus.Text =
                    "Existing GalroZo database found.";
            }

            // Runs on both paths, so the seed script is executed on every successful click,
            // including reruns against an existing database.
            lblStatus.Text =
                "Installing GalroZo baseline data...";

            await ExecuteSqlScriptAsync(
                "GalroZo_seed.sql",
                "GalroZo database seed script");
            
            DatabaseReady = true;

            lblStatus.Text = exists
                ? "Existing database verified and baseline data configured successfully."
                : "Database created and configured successfully.";

            lblStatus.ForeColor = Color.Green;
        }
        catch (Exception ex)
        {
            // Every step's exception lands here, including a missing or empty script file, and its
            // message is shown below the failure text.
            DatabaseReady = false;

            lblStatus.Text =
                "Database setup failed.\r\n\r\n" +
                ex.Message;

            lblStatus.ForeColor = Color.Red;
        }
        finally
        {
            btnCreateDatabase.Enabled = true;
        }
    }
    /// <summary>
    /// Queries master rather than the target database, because a connection whose initial catalog
    /// does not exist would fail to open; the name is passed as a parameter and compared against
    /// sys.databases.
    /// </summary>
    private async Task<bool> DatabaseExistsAsync()
    {
        await using SqlConnection connection =
            new(GetMasterConnectionString());

        await connection.OpenAsync();

        await using SqlCommand command = new(@"
SELECT COUNT(*)
FROM sys.databases
WHERE name = @DatabaseName", connection);

        command.Parameters.AddWithValue(
            "@DatabaseName",
            _databaseName);

        int result = Convert.ToInt32(
            await command.ExecuteScalarAsync());

        return result > 0;
    }

    private async Task CreateDatabaseAsync()
    {
        await using SqlConnection connection =
            new(GetMasterConnectionString());

        await connection.OpenAsync();

        // CREATE DATABASE cannot take its name as a parameter, so the name is bracket-quoted with
        // each closing bracket doubled; for example a]b becomes [a]]b].
        string sanitizedDatabaseName =
            _databaseName.Replace("]", "]]");

        string sql =
            "CREATE DATABASE [" +
            sanitizedDatabaseName +
            "]";

        await using SqlCommand command =
            new(sql, connection);

        command.CommandTimeout = 120;

        await command.ExecuteNonQueryAsync();
    }

    /// <summary>
    /// Reads a script from the Database folder beside the executable, splits it on GO separator
    /// lines and runs each non-empty batch in file order on one connection.
    /// </summary>
    private async Task ExecuteSqlScriptAsync(
        string scriptFileName,
        string scriptDescription)
    {
        string scriptFile = Path.Combine(
            AppDomain.CurrentDomain.BaseDirectory,
            "Database",
            scriptFileName);

        if (!File.Exists(scriptFile))
        {
            throw new FileNotFoundException(
                scriptDescription + " was not found.",
                scriptFile);
        }

        string sqlScript =
            File.ReadAllText(scriptFile);

        if (string.IsNullOrWhiteSpace(sqlScript))
        {
            throw new InvalidOperationException(
                scriptDescription + " is empty.");
        }

        // GO is a client-side separator, not T-SQL, so it is removed here. Multiline makes ^ and $
        // match per line, so only lines holding just GO (any case, optionally followed by a --
        // comment) split the script. For example, "CREATE TABLE A(x int)\nGO\nINSERT A VALUES(1)"
        // yields two batches.
        string[] batches = Regex.Split(
            sqlScript,
            @"^\s*GO\s*(?:--.*)?$",
            RegexOptions.Multiline |
            RegexOptions.IgnoreCase);

        // Opens on the target database, so it must already exist; all batches share this session,
        // and a failing batch stops the loop while earlier batches stay applied.
        await using SqlConnection connection =
            new(GetDatabaseConnectionString());

        await connection.OpenAsync();

        foreach (string rawBatch in batches)
        {
            string batch = rawBatch.Trim();

            // Skips the empty pieces left by a leading or trailing GO or by consecutive
            // separators.
            if (string.IsNullOrWhiteSpace(batch))
                continue;

            await using SqlCommand command =
                new(batch, connection);

            command.CommandTimeout = 120;

            await command.ExecuteNonQueryAsync();
        }
    }
    private string GetMasterConnectionString()
    {
        return GetConnectionString("master");
    }

    private string GetDatabaseConnectionString()
    {
        return GetConnectionString(_databaseName);
    }
    /// <summary>
    /// Builds a connection string for the given catalog from the loaded fields. It uses the stored
    /// SQL login when SQL authentication was chosen and Windows integrated security otherwise.
    /// </summary>
    private string GetConnectionString(
        string databaseName)
    {
        SqlConnectionStringBuilder builder = new()
        {
            DataSource = _serverName,
            InitialCatalog = databaseName,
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

        return builder.ConnectionString;
    }
    private void LoadSettings()
    {
        if (!File.Exists(_settingsFile))
        {
            throw new FileNotFoundException(
                "Server installation settings not found.");
        }

        using var document = JsonDocument.Parse(
            File.ReadAllText(_settingsFile));

        var root = document.RootElement;

        // Unlike UcDatabaseConfiguration.LoadSavedSettings, each GetProperty here throws when its
        // key is absent, and GetBoolean throws when the value is not a JSON boolean.
        _serverName =
            root.GetProperty("SqlServerInstance").GetString() ?? "";

        // Falls back to GalroZo when the stored name is JSON null.
        _databaseName =
            root.GetProperty("DatabaseName").GetString() ?? "GalroZo";

        _useSqlAuthentication =
            root.GetProperty("UseSqlAuthentication").GetBoolean();

        _username =
            root.GetProperty("Username").GetString() ?? "";

        // SaveSettings stores the password via ServerInstallationSettings.ProtectPassword, and it
        // is reversed here before use.
        _password =
            ServerInstallationSettings.UnprotectPassword(root.GetProperty("Password").GetString() ?? "");
    }
}
