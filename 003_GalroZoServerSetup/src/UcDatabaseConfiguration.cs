/*
 * Collects SQL Server connection details and tests them with a login against master. On success it
 * saves them to the JSON settings file that UcCreateDatabase reads. The public properties read the
 * controls live, so they reflect the current text rather than a saved copy. The constructor fills
 * default server choices, overlays any previously saved values, then enables or clears the
 * credential boxes for the chosen authentication mode. ConnectionSuccessful is set only by a
 * successful test, and it is reset by SetSqlServerInstance and by a change of authentication mode.
 */
using Microsoft.Data.SqlClient;
using GalroZo.Server.Setup.Configuration;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GalroZo.Server.Setup;

public partial class UcDatabaseConfiguration : UserControl
{
    private readonly string _settingsFile;

    public string SqlServerInstance =>
        cmbServer.Text.Trim();

    public string DatabaseName =>
        txtDatabase.Text.Trim();

    /// <summary>
    /// Decided by the combo box text, compared without regard to case, so any text other than the
    /// SQL Server option counts as Windows authentication.
    /// </summary>
    public bool UseSqlAuthentication =>
        string.Equals(
            cmbAuthentication.Text,
            "SQL Server Authentication",
            StringComparison.OrdinalIgnoreCase);

    public string Username =>
        txtUsername.Text.Trim();

    public string Password =>
        txtPassword.Text;

    public bool ConnectionSuccessful { get; private set; }

    public UcDatabaseConfiguration()
    {
        InitializeComponent();

        _settingsFile = Path.Combine(
            AppDomain.CurrentDomain.BaseDirectory,
            "serverinstallsettings.json");

        // Both handlers are attached before LoadSavedSettings, so a saved authentication mode that
        // changes the selection there fires cmbAuthentication_SelectedIndexChanged.
        btnTestConnection.Click += btnTestConnection_Click;

        cmbAuthentication.SelectedIndexChanged += cmbAuthentication_SelectedIndexChanged;

        // Defaults are added first so saved values can replace the selection; the final call
        // covers the case where no settings file exists and LoadSavedSettings returns early.
        LoadSqlInstances();
        LoadSavedSettings();
        UpdateAuthenticationControls();
    }

    /// <summary>
    /// Matches the given name against existing items without regard to case, adds it only when
    /// absent, and selects the match; for example, a saved myhost\sqlexpress selects an existing
    /// MYHOST\SQLEXPRESS item instead of adding a duplicate.
    /// </summary>
    public void SetSqlServerInstance(string sqlServerInstance)
    {
        if (string.IsNullOrWhiteSpace(sqlServerInstance))
            return;


        string instance = sqlServerInstance.Trim();

        bool exists = cmbServer.Items.Cast<object>().Any( item => string.Equals(item?.ToString(),instance,StringComparison.OrdinalIgnoreCase));

        if (!exists)
            cmbServer.Items.Add(instance);
         
        cmbServer.SelectedItem = cmbServer.Items.Cast<object>().FirstOrDefault(item =>string.Equals(item?.ToString(),instance,StringComparison.OrdinalIgnoreCase));
        // Falls back to setting the editable text when no item could be selected.
        if (cmbServer.SelectedIndex < 0)
            cmbServer.Text = instance;

        // A different server invalidates any earlier successful test.
        ConnectionSuccessful = false;
        lblConnectionStatus.Text = "";
    }

    private void cmbAuthentication_SelectedIndexChanged(object sender, EventArgs e)
    {
        ConnectionSuccessful = false;
        lblConnectionStatus.Text = "";
        UpdateAuthenticationControls();
    }

    /// <summary>
    /// Under Windows authentication the username and password boxes are disabled and emptied, so
    /// SaveSettings writes empty credentials in that mode.
    /// </summary>
    private void UpdateAuthenticationControls()
    {
        bool sqlAuthentication = UseSqlAuthentication;
        txtUsername.Enabled = sqlAuthentication;
        txtPassword.Enabled = sqlAuthentication;
        if (!sqlAuthentication)
        {
            txtUsername.Text = string.Empty;
            txtPassword.Text = string.Empty;
        }
    }
    private void LoadSqlInstances()
    {
        cmbServer.Items.Clear();

        // Offers the default instance and a SQLEXPRESS named instance on this machine; the
        // editable combo box still accepts any other server name.
        string computer =Environment.MachineName;

        cmbServer.Items.Add(computer);
        cmbServer.Items.Add($@"{computer}\SQLEXPRESS");

        if (cmbServer.Items.Count > 0)
            cmbServer.SelectedIndex = 0;
    }

    private void btnTestConnection_Click(
        object sender,
        EventArgs e)
    {
        try
        {
            ConnectionSuccessful = false;

            lblConnectionStatus.Text =
                "Testing connection...";

            lblConnectionStatus.ForeColor =
                Color.Black;

            if (string.IsNullOrWhiteSpace(
                    SqlServerInstance))
            {
                throw new InvalidOperationException(
                    "Please select a SQL Server instance.");
            }

            if (string.IsNullOrWhiteSpace(
                    DatabaseName))
            {
                throw new InvalidOperationException(
                    "Please enter a database name.");
            }

            // Connects to master rather than the entered database, because that database may not
            // exist until UcCreateDatabase creates it; this method only checks that the database
            // name is not blank.
            SqlConnectionStringBuilder builder =
                new()
                {
                    DataSource =
                        SqlServerInstance,

                    InitialCatalog =
                        "master",

                    TrustServerCertificate =
                        true,

                    ConnectTimeout = 5
                };

            if (UseSqlAuthentication)
            {
                if (string.IsNullOrWhiteSpace(
                        Username))
                {
                    throw new InvalidOperationException(
                        "Please enter the SQL Server username.");
                }

                builder.IntegratedSecurity = false;

                builder.UserID =
                    Username;

                builder.Password =
                    Password;
            }
            else
            {
                builder.IntegratedSecurity = true;
            }

            using SqlConnection connection =
                new(builder.ConnectionString);

            // Opened synchronously on the UI thread, so the form blocks while the login is
            // attempted under the 5 second connect timeout.
            connection.Open();

            ConnectionSuccessful = true;

            // Settings are written only after the login succeeds; if writing throws, the catch
            // below clears ConnectionSuccessful again, so the flag stays false when the save
            // fails.
            SaveSettings();

            lblConnectionStatus.Text =
                "Connection successful. Settings saved.";

            lblConnectionStatus.ForeColor =
                Color.Green;

            MessageBox.Show(
                "SQL Server connection successful.",
                "Database Connection",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ConnectionSuccessful = false;

            lblConnectionStatus.Text =
                "Connection failed.";

            lblConnectionStatus.ForeColor =
                Color.Red;

            MessageBox.Show(
                "Unable to connect to SQL Server.\r\n\r\n" +
                ex.Message,
                "Database Connection Error",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Merges the five connection keys into the existing JSON object, so other keys in the file are
    /// kept; unreadable JSON, or a root that is not an object, is replaced by a fresh object.
    /// </summary>
    private void SaveSettings()
    {
        JsonObject root = new();

        if (File.Exists(_settingsFile))
        {
            try
            {
                var existing =
                    JsonNode.Parse(
                        File.ReadAllText(_settingsFile))
                    as JsonObject;

                if (existing != null)
                    root = existing;
            }
            catch
            {
                root = new JsonObject();
            }
        }

        root["SqlServerInstance"] =
            SqlServerInstance;

        root["DatabaseName"] =
            DatabaseName;

        root["UseSqlAuthentication"] =
            UseSqlAuthentication;

        root["Username"] =
            Username;

        // Stored in protected form; UcCreateDatabase and LoadSavedSettings reverse it with
        // UnprotectPassword.
        root["Password"] =
            ServerInstallationSettings.ProtectPassword(Password);

        string json =
            root.ToJsonString(
                new JsonSerializerOptions
                {
                    WriteIndented = true
                });

        File.WriteAllText(
            _settingsFile,
            json);
    }
    /// <summary>
    /// Reads leniently: absent keys, blank strings and non-boolean values are skipped, and any read
    /// or parse error is swallowed, keeping whatever was applied before the error.
    /// </summary>
    private void LoadSavedSettings()
    {
        if (!File.Exists(_settingsFile))
            return;

        try
        {
            string json =
                File.ReadAllText(_settingsFile);

            using JsonDocument document =
                JsonDocument.Parse(json);

            JsonElement root = document.RootElement;

            if (root.TryGetProperty(
                    "SqlServerInstance",
                    out var server))
            {
                string value = server.GetString() ?? "";

                if (!string.IsNullOrWhiteSpace(value))
                    SetSqlServerInstance(value);
            }

            if (root.TryGetProperty(
                    "DatabaseName",
                    out var database))
            {
                string value =
                    database.GetString() ?? "";

                if (!string.IsNullOrWhiteSpace(value))
                    txtDatabase.Text = value;
            }

            if (root.TryGetProperty(
                    "UseSqlAuthentication",
                    out var authentication))
            {
                if (authentication.ValueKind == JsonValueKind.True ||
                    authentication.ValueKind == JsonValueKind.False)
                {
                    // When this changes the selection, it fires
                    // cmbAuthentication_SelectedIndexChanged, which resets ConnectionSuccessful
                    // and updates the credential boxes.
                    cmbAuthentication.SelectedItem =authentication.GetBoolean()
                            ? "SQL Server Authentication"
                            : "Windows Authentication";
                }
            }

            if (root.TryGetProperty(
                    "Username",
                    out var username))
            {
                txtUsername.Text =
                    username.GetString() ?? "";
            }

            if (root.TryGetProperty(
                    "Password",
                    out var password))
            {
                txtPassword.Text =
                    ServerInstallationSettings.UnprotectPassword(password.GetString() ?? "");
            }
        }
        catch
        {
        }

        // Runs after every value is loaded so that, under Windows authentication, any username or
        // password read from the file is cleared and the boxes are disabled.
        UpdateAuthenticationControls();
    }
}
