/*
 * Drives the setup wizard form through its real pages, then checks the outcome in SQL Server, in
 * the settings files and in the page properties. Each test gets a fresh FrmSetupWizard. The
 * constructor points GALROZO_SQLSERVER_DATA at a unique temp folder, removes any leftover
 * serverinstallsettings.json and rewrites appsettings.json with an empty connection string.
 * Dispose restores the working directory and the shared serverconfig.json, then deletes the temp
 * folder. CreateDatabase and Initialize chain several pages so that later tests can start from a
 * created database.
 */
using GalroZo.Server.Setup;
using Microsoft.Data.SqlClient;

using GalroZo.Tests;

namespace GalroZo.Setup.Tests;

/// <summary>
/// Walks the real setup pages inside the wizard form, on a SQL Server stand-in folder of the
/// test's own. serverinstallsettings.json and ../Server/appsettings.json sit in the test's own
/// output folder; the shared serverconfig.json is put back after each test.
/// </summary>
public sealed class SetupWizardTests : IDisposable
{
    /// <summary>
    /// The install settings file and the Server folder are both resolved from the test output
    /// folder, not from the working directory, so changing Environment.CurrentDirectory does not
    /// move them.
    /// </summary>
    private static readonly string BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
    private static readonly string AppSettings = Path.Combine(BaseDirectory, "..", "Server", "appsettings.json");
    /// <summary>
    /// Machine-wide rather than per test, which is why its bytes are snapshotted in _sharedConfig
    /// and written back in Dispose.
    /// </summary>
    private static readonly string SharedConfig = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GalroZo", "serverconfig.json");

    /// <summary>
    /// The "N" format gives 32 hex digits with no hyphens, so each test instance gets its own
    /// folder name.
    /// </summary>
    private readonly string _data = Path.Combine(Path.GetTempPath(), "galrozo-setup-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Captured because the prerequisites test changes the process-wide current directory.
    /// </summary>
    private readonly string _currentDirectory = Environment.CurrentDirectory;
    /// <summary>
    /// Field initializers run before the constructor body, so this snapshot is taken before the
    /// wizard can write the file; null means the file did not exist, and Dispose then deletes it
    /// instead of restoring it.
    /// </summary>
    private readonly byte[]? _sharedConfig = File.Exists(SharedConfig) ? File.ReadAllBytes(SharedConfig) : null;
    private readonly FrmSetupWizard _wizard;

    public SetupWizardTests()
    {
        Ui.Touch();
        // Set before the wizard is constructed so the pages see this test's folder from the start.
        Environment.SetEnvironmentVariable("GALROZO_SQLSERVER_DATA", _data);
        Directory.CreateDirectory(Path.Combine(_data, "MSSQLSERVER"));
        // File.Delete does not throw when the file is absent; clearing it means the connection
        // test reads only what this test saved.
        File.Delete(Path.Combine(BaseDirectory, "serverinstallsettings.json"));
        Directory.CreateDirectory(Path.GetDirectoryName(AppSettings)!);
        // Keeps a Logging section beside an empty GalroZo connection string; the initialize test
        // checks that the section survives and that Initial Catalog gets filled in.
        File.WriteAllText(AppSettings, "{\"Logging\":{\"LogLevel\":{\"Default\":\"Information\"}},\"ConnectionStrings\":{\"GalroZo\":\"\"}}");
        _wizard = new FrmSetupWizard();
        _wizard.Show();
    }

    public void Dispose()
    {
        // The wizard is disposed first, before the files it may have written are restored or
        // removed.
        _wizard.Dispose();
        Environment.CurrentDirectory = _currentDirectory;
        if (_sharedConfig != null)
        {
            File.WriteAllBytes(SharedConfig, _sharedConfig);
        }
        else
        {
            File.Delete(SharedConfig);
        }

        // The folder always exists here because the constructor created its MSSQLSERVER subfolder.
        Directory.Delete(_data, recursive: true);
    }

    /// <summary>
    /// The cast throws if the wizard is on another page type, so a wrong navigation step fails at
    /// once.
    /// </summary>
    private T Page<T>() where T : UserControl => (T)_wizard.CurrentPage;

    /// <summary>
    /// Opens a Windows-authenticated connection to the local default server in the named database
    /// and returns the first column of the first row; the DROP TABLE call uses it only for its side
    /// effect.
    /// </summary>
    private static object? Scalar(string database, string sql)
    {
        using var connection = new SqlConnection($"Data Source=localhost;Initial Catalog={database};Integrated Security=True");
        connection.Open();
        return new SqlCommand(sql, connection).ExecuteScalar();
    }

    /// <summary>
    /// From the SQL Server check through a successful connection test and a created database.
    /// </summary>
    private UcCreateDatabase CreateDatabase()
    {
        // Page 2 is the SQL Server check; page 3 follows it, and Next there stays disabled until
        // the connection test passes.
        _wizard.ShowPage(2);
        Ui.Click(_wizard, "btnNext");
        Ui.Click(Page<UcDatabaseConfiguration>(), "btnTestConnection");
        Ui.Click(_wizard, "btnNext");
        var create = Page<UcCreateDatabase>();
        Ui.Click(create, "btnCreateDatabase");
        Ui.PumpUntil(() => create.DatabaseReady);
        return create;
    }

    /// <summary>
    /// Expects the wizard to already be on the initialize page; the button being enabled again is
    /// the sign that the run has ended, whether it succeeded or failed.
    /// </summary>
    private UcInitializeSystem Initialize()
    {
        var initialize = Page<UcInitializeSystem>();
        Ui.Click(initialize, "btnInitialize");
        Ui.PumpUntil(() => Ui.Field<Button>(initialize, "btnInitialize").Enabled);
        return initialize;
    }

    [Fact]
    public void Prerequisites_find_the_AspNetCore_8_runtime_or_say_it_is_missing()
    {
        // An empty working directory holds no dotnet folder, so the first check should report no
        // runtime.
        Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(_data, "empty")).FullName;
        _wizard.ShowPage(1);
        var page = Page<UcSystemPrerequisites>();
        Ui.PumpUntil(() => Ui.Field<Button>(page, "btnInstallAspNetCore").Visible);
        // True if the runtime was wrongly reported or if Next was left enabled without it; it is
        // asserted false at the end.
        var missing = page.AspNetCoreRuntimeAvailable || Ui.Field<Button>(_wizard, "btnNext").Enabled;

        Environment.CurrentDirectory = _data;
        // The expected version is the name of this folder, found under the new working directory
        // after a re-check.
        Directory.CreateDirectory(Path.Combine(_data, "dotnet", "shared", "Microsoft.AspNetCore.App", "8.0.31"));
        Ui.Click(page, "btnCheckPrerequisites");
        Ui.PumpUntil(() => page.AspNetCoreRuntimeAvailable);

        Assert.False(missing);
        Assert.Equal("8.0.31", page.InstalledAspNetCoreVersion);
        Assert.True(_wizard.IsCurrentPageDone());
    }

    [Fact]
    public void Sql_server_check_finds_and_connects_the_registered_instance()
    {
        _wizard.ShowPage(2);
        var check = Page<UcSqlServerCheck>();
        Ui.PumpUntil(() => check.SqlServerAvailable);

        // With only an MSSQLSERVER folder under the data folder, the expected selection is the
        // bare machine name.
        Assert.Equal(Environment.MachineName, check.SelectedSqlInstance);
    }

    [Fact]
    public void Wizard_gates_next_and_hands_the_instance_to_database_configuration()
    {
        // The first page counts as done from the start.
        Assert.True(_wizard.IsCurrentPageDone());
        _wizard.ShowPage(2);
        Ui.Click(_wizard, "btnNext");
        var configuration = Page<UcDatabaseConfiguration>();

        Assert.Equal(Environment.MachineName, configuration.SqlServerInstance);
        Assert.False(Ui.Field<Button>(_wizard, "btnNext").Enabled);
        Ui.Click(configuration, "btnTestConnection");
        Ui.Click(_wizard, "btnNext");
        Assert.IsType<UcCreateDatabase>(_wizard.CurrentPage);
        // Going back keeps the successful connection, and going forward again shows a create page
        // that has not yet created anything.
        Ui.Click(_wizard, "btnBack");
        Assert.True(configuration.ConnectionSuccessful);
        Ui.Click(_wizard, "btnNext");
        Assert.False(Page<UcCreateDatabase>().DatabaseReady);
    }

    [Fact]
    public void Connection_test_saves_the_settings_and_failing_ones_are_refused()
    {
        _wizard.ShowPage(3);
        var configuration = Page<UcDatabaseConfiguration>();
        configuration.SetSqlServerInstance("localhost");
        Ui.Field<ComboBox>(configuration, "cmbAuthentication").SelectedItem = "SQL Server Authentication";
        Ui.Field<TextBox>(configuration, "txtUsername").Text = "sa";
        Ui.Field<TextBox>(configuration, "txtPassword").Text = "Setup Secret 1";
        Ui.Click(configuration, "btnTestConnection");
        var saved = File.ReadAllText(Path.Combine(BaseDirectory, "serverinstallsettings.json"));
        // A fresh control loads the saved settings, so the password survives the round trip even
        // though the file does not hold it as plain text.
        var reloaded = new UcDatabaseConfiguration().Password;

        // A named instance that does not exist on this machine must fail the connection test.
        configuration.SetSqlServerInstance(Environment.MachineName + @"\MISSING");
        Ui.Click(configuration, "btnTestConnection");
        var missingInstance = configuration.ConnectionSuccessful;
        configuration.SetSqlServerInstance("localhost");
        // An empty database name is refused with a message rather than tried.
        Ui.Field<TextBox>(configuration, "txtDatabase").Text = "";
        Ui.Click(configuration, "btnTestConnection");

        Assert.Contains("\"SqlServerInstance\": \"localhost\"", saved);
        Assert.Contains("\"DatabaseName\": \"GalroZo\"", saved);
        Assert.DoesNotContain("Setup Secret 1", saved);
        Assert.Equal("Setup Secret 1", reloaded);
        Assert.False(missingInstance);
        Assert.False(configuration.ConnectionSuccessful);
        Assert.Contains(Ui.Messages, m => m.Contains("The server was not found or was not accessible"));
        Assert.Contains(Ui.Messages, m => m.Contains("Please enter a database name."));
    }

    [Fact]
    public void Create_database_runs_the_schema_and_seed_and_a_second_click_keeps_it()
    {
        var create = CreateDatabase();
        // A second create on an existing database must not duplicate anything: the counts below
        // stay at 21 built-in detectors, 1 package and 1 database.
        Ui.Click(create, "btnCreateDatabase");
        Ui.PumpUntil(() => create.DatabaseReady && Ui.Field<Button>(create, "btnCreateDatabase").Enabled);

        Assert.Equal(21L, Scalar("GalroZo", "SELECT COUNT(*) FROM dbo.DetectorCatalog WHERE IsBuiltIn = 1"));
        Assert.Equal(1L, Scalar("GalroZo", "SELECT COUNT(*) FROM dbo.DetectorPackages"));
        Assert.Equal(1L, Scalar("master", "SELECT COUNT(*) FROM sys.databases WHERE name = 'GalroZo'"));
    }

    [Fact]
    public void Initialize_verifies_the_tables_grants_the_service_login_and_writes_the_connection_string()
    {
        CreateDatabase();
        Ui.Click(_wizard, "btnNext");
        var initialize = Initialize();

        Assert.True(initialize.InitializationCompleted);
        // Initialization is expected to create a server login for NT AUTHORITY\SYSTEM and add it
        // to db_datawriter in the GalroZo database.
        Assert.Equal(1L, Scalar("master", @"SELECT COUNT(*) FROM sys.server_principals WHERE name = N'NT AUTHORITY\SYSTEM'"));
        Assert.Equal(1L, Scalar("GalroZo", @"SELECT IS_ROLEMEMBER(N'db_datawriter', N'NT AUTHORITY\SYSTEM')"));
        var settings = File.ReadAllText(AppSettings);
        Assert.Contains("Initial Catalog=GalroZo", settings);
        Assert.Contains("\"Logging\"", settings);
    }

    [Fact]
    public void Initialize_stops_at_a_missing_table_and_names_it()
    {
        CreateDatabase();
        // Dropping one required table after creation makes initialization stop and name that
        // table.
        Scalar("GalroZo", "DROP TABLE dbo.ScanSummary");
        Ui.Click(_wizard, "btnNext");
        var initialize = Initialize();

        Assert.False(initialize.InitializationCompleted);
        Assert.Contains("Required database table is missing: dbo.ScanSummary", Ui.Field<Label>(initialize, "lblStatus").Text);
    }

    [Fact]
    public void Server_configuration_is_saved_to_both_files_and_setup_complete_shows_the_settings()
    {
        _wizard.ShowPage(3);
        // The connection test runs first so that the saved settings hold the instance and database
        // that the final page shows.
        Ui.Click(Page<UcDatabaseConfiguration>(), "btnTestConnection");
        _wizard.ShowPage(6);
        var server = Page<UcServerConfiguration>();
        Ui.Field<TextBox>(server, "txtServerPort").Text = "7002";
        Ui.Click(server, "btnSaveConfiguration");
        Ui.Click(_wizard, "btnNext");
        var complete = Page<UcSetupComplete>();

        Assert.True(server.ConfigurationSaved);
        // The port goes to both the machine-wide config and the install settings file.
        Assert.Contains("\"ServerPort\": 7002", File.ReadAllText(SharedConfig));
        Assert.Contains("\"ServerPort\": 7002", File.ReadAllText(Path.Combine(BaseDirectory, "serverinstallsettings.json")));
        Assert.Equal("Database: GalroZo", Ui.Field<Label>(complete, "lblDatabaseStatus").Text);
        Assert.Equal("SQL Server: " + Environment.MachineName, Ui.Field<Label>(complete, "lblServerStatus").Text);
        // Next is disabled on the final page.
        Assert.False(Ui.Field<Button>(_wizard, "btnNext").Enabled);
    }
}
