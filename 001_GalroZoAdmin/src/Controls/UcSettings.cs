/*
 * Loads, edits, tests and saves the admin's server, database and storage settings. On Load,
 * handlers fill the form from built-in defaults, then from adminsettings.txt beside the
 * executable, then from the shared serverconfig.json, then from the server's appsettings.json
 * connection string; each later source overwrites the fields it supplies. Saving validates the
 * server fields and writes both serverconfig.json and adminsettings.txt. The static ServerUrl
 * reads serverconfig.json on its own, so other code can get the URL without creating this control.
 */
using Microsoft.Data.SqlClient;
using System.Text.Json;

namespace GalroZo.Admin.Controls
{
    public partial class UcSettings : UserControl
    {
        /// <summary>
        /// Full path of serverconfig.json under the machine-wide CommonApplicationData folder; this
        /// control reads and writes it, and GetConfiguredServerUrl builds the same path separately.
        /// </summary>
        private readonly string _sharedConfigFile;
        /// <summary>
        /// Path to the server's appsettings.json, found from the parent of this program's base
        /// folder; it is only read, to fill the database fields.
        /// </summary>
        private readonly string _serverAppSettingsFile;

        /// <summary>
        /// Reads the config file again on every access, so a value saved by
        /// SaveSharedServerConfiguration shows up on the next read without a restart.
        /// </summary>
        public static string ServerUrl
        {
            get
            {
                return GetConfiguredServerUrl();
            }
        }

        /// <summary>
        /// The designer controls must exist before the handlers are wired to them, so
        /// InitializeComponent runs first.
        /// </summary>
        public UcSettings()
        {
            InitializeComponent();

            var sharedFolder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "GalroZo");

            // Runs on every construction and does nothing if the folder is already there, so the
            // later save and read of the shared file have a folder to use.
            Directory.CreateDirectory(sharedFolder);

            _sharedConfigFile = Path.Combine(sharedFolder, "serverconfig.json");

            // The trailing separator is trimmed first because the base directory ends with one,
            // and GetParent of "X\Admin\" would return "X\Admin" rather than "X". Example: base
            // "X\Admin\" gives "X", and the settings path becomes "X\Server\appsettings.json".
            var solutionFolder =
                Directory.GetParent(
                    AppDomain.CurrentDomain.BaseDirectory
                        .TrimEnd(
                            Path.DirectorySeparatorChar,
                            Path.AltDirectorySeparatorChar))
                    ?.FullName ?? "";

            _serverAppSettingsFile = Path.Combine(
                solutionFolder,
                "Server",
                "appsettings.json");

            // Loading is deferred to the Load event, so the fields are filled when the control is
            // first shown rather than when it is constructed.
            Load += UcSettings_Load;

            btnTestConnection.Click += btnTestConnection_Click;
            btnSaveSettings.Click += btnSaveSettings_Click;
        }

        private static string GetConfiguredServerUrl()
        {
            try
            {
                var sharedConfigFile = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "GalroZo",
                    "serverconfig.json");

                if (!File.Exists(sharedConfigFile))
                {
                    return "http://localhost:7001";
                }

                using var document = JsonDocument.Parse(File.ReadAllText(sharedConfigFile));
                var root = document.RootElement;

                var serverAddress = "localhost";
                var serverPort = 7001;

                // GetString throws if ServerAddress is not a JSON string; the catch below then
                // returns the full default URL, not just a default address.
                if (root.TryGetProperty("ServerAddress", out var addressElement))
                {
                    var configuredAddress = addressElement.GetString();

                    if (!string.IsNullOrWhiteSpace(configuredAddress))
                    {
                        serverAddress = configuredAddress.Trim();
                    }
                }

                if (root.TryGetProperty("ServerPort", out var portElement))
                {
                    if (portElement.ValueKind == JsonValueKind.Number &&
                        portElement.TryGetInt32(out var numericPort))
                    {
                        serverPort = numericPort;
                    }
                    else if (
                        portElement.ValueKind == JsonValueKind.String &&
                        int.TryParse(portElement.GetString(), out var stringPort))
                    {
                        serverPort = stringPort;
                    }
                }

                return $"http://{serverAddress}:{serverPort}";
            }
            catch
            {
                // Unreadable files, malformed JSON and wrong value kinds all end here with the
                // same default URL as a missing file.
                return "http://localhost:7001";
            }
        }

        private void UcSettings_Load(object? sender, EventArgs e)
        {
            // The address box is editable in the designer but locked here, so a saved address can
            // only come from what the load steps put into it.
            txtServerAddress.ReadOnly = true;
            txtServerAddress.TabStop = false;

            // The order matters: defaults first, then the three sources in rising precedence, and
            // folder creation last so that it uses the final storage paths.
            LoadServerInformation();
            LoadDatabaseInformation();
            LoadStorageInformation();
            LoadAdminSettings();
            LoadSharedServerConfiguration();
            LoadServerDatabaseConfiguration();
            ValidateStorageFolders();
        }

        /// <summary>
        /// These are fixed defaults. The status text is set to "Running" without checking the
        /// server.
        /// </summary>
        private void LoadServerInformation()
        {
            txtServerName.Text = Environment.MachineName;

            txtServerAddress.Text = "localhost";
            txtServerPort.Text = "7001";

            lblStatusValue.Text = "Running";
        }

        /// <summary>
        /// Assumes a local instance named after this machine and Windows authentication until a
        /// later source says otherwise.
        /// </summary>
        private void LoadDatabaseInformation()
        {
            txtSqlInstance.Text = Environment.MachineName;
            txtDatabaseName.Text = "GalroZo";

            SelectAuthentication("Windows Authentication");

            txtUsername.Text = "";
            txtPassword.Text = "";

            lblDatabaseStatus.Text = "Not Tested";
        }

        /// <summary>
        /// All three paths derive from the executable's folder unless adminsettings.txt overrides
        /// them.
        /// </summary>
        private void LoadStorageInformation()
        {
            var baseFolder = AppDomain.CurrentDomain.BaseDirectory;

            txtWorkingFolder.Text = baseFolder;
            txtReportPath.Text = Path.Combine(baseFolder, "Reports");
            txtLogPath.Text = Path.Combine(baseFolder, "Logs");
        }

        private void ValidateStorageFolders()
        {
            CreateFolderIfMissing(txtWorkingFolder.Text);
            CreateFolderIfMissing(txtReportPath.Text);
            CreateFolderIfMissing(txtLogPath.Text);
        }

        /// <summary>
        /// Blank paths are skipped; an invalid path makes CreateDirectory throw. During Load
        /// nothing catches that, while during save it reaches the save error message.
        /// </summary>
        private void CreateFolderIfMissing(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// Reads key=value lines written by SaveAdminSettings. There is no Password key, so the
        /// password box is filled only by the appsettings step.
        /// </summary>
        private void LoadAdminSettings()
        {
            var file = Path.Combine(
                AppDomain.CurrentDomain.BaseDirectory,
                "adminsettings.txt");

            if (!File.Exists(file))
            {
                return;
            }

            foreach (var line in File.ReadAllLines(file))
            {
                // A limit of 2 keeps any later '=' in the value. Example: "LogPath=D:\a=b" gives
                // key "LogPath" and value "D:\a=b". A line with no '=' yields one part and is
                // skipped.
                var values = line.Split(new[] { '=' }, 2);

                if (values.Length != 2)
                {
                    continue;
                }

                // Keys match case-sensitively and are not trimmed, so " ServerName" is ignored;
                // unknown keys are ignored, and a repeated key takes its last value.
                switch (values[0])
                {
                    case "ServerName":
                        txtServerName.Text = values[1];
                        break;

                    case "ServerAddress":
                        txtServerAddress.Text = values[1];
                        break;

                    case "ServerPort":
                        txtServerPort.Text = values[1];
                        break;

                    case "SqlInstance":
                        txtSqlInstance.Text = values[1];
                        break;

                    case "DatabaseName":
                        txtDatabaseName.Text = values[1];
                        break;

                    case "Authentication":
                        SelectAuthentication(values[1]);
                        break;

                    case "Username":
                        txtUsername.Text = values[1];
                        break;

                    case "WorkingFolder":
                        txtWorkingFolder.Text = values[1];
                        break;

                    case "ReportPath":
                        txtReportPath.Text = values[1];
                        break;

                    case "LogPath":
                        txtLogPath.Text = values[1];
                        break;
                }
            }
        }

        /// <summary>
        /// Overrides only the server fields, and only with non-blank values. The empty catch means
        /// a bad file or a non-string value stops the reading at that property, keeping anything
        /// already applied.
        /// </summary>
        private void LoadSharedServerConfiguration()
        {
            if (!File.Exists(_sharedConfigFile))
            {
                return;
            }

            try
            {
                using var document = JsonDocument.Parse(File.ReadAllText(_sharedConfigFile));
                var root = document.RootElement;

                if (root.TryGetProperty("ServerName", out var serverName))
                {
                    var value = serverName.GetString() ?? "";

                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        txtServerName.Text = value;
                    }
                }

                if (root.TryGetProperty("ServerAddress", out var serverAddress))
                {
                    var value = serverAddress.GetString() ?? "";

                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        txtServerAddress.Text = value;
                    }
                }

                // A numeric port is shown as digits. A string port is copied unchecked, so "abc"
                // can reach the box and is caught later by ValidateServerSettings. A number too
                // big for Int32 changes nothing.
                if (root.TryGetProperty("ServerPort", out var serverPort))
                {
                    if (serverPort.ValueKind == JsonValueKind.Number &&
                        serverPort.TryGetInt32(out var port))
                    {
                        txtServerPort.Text = port.ToString();
                    }
                    else if (serverPort.ValueKind == JsonValueKind.String)
                    {
                        var value = serverPort.GetString() ?? "";

                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            txtServerPort.Text = value;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Looks up ConnectionStrings:GalroZo in the server's settings; any missing level returns
        /// quietly and keeps the earlier values.
        /// </summary>
        private void LoadServerDatabaseConfiguration()
        {
            if (!File.Exists(_serverAppSettingsFile))
            {
                return;
            }

            try
            {
                using var document =
                    JsonDocument.Parse(File.ReadAllText(_serverAppSettingsFile));

                var root = document.RootElement;

                if (!root.TryGetProperty("ConnectionStrings", out var connectionStrings))
                {
                    return;
                }

                if (!connectionStrings.TryGetProperty(
                        "GalroZo",
                        out var value))
                {
                    return;
                }

                var connectionString = value.GetString() ?? "";

                if (string.IsNullOrWhiteSpace(connectionString))
                {
                    return;
                }

                // SqlConnectionStringBuilder throws on an invalid connection string, which the
                // empty catch swallows; fields set before the throw stay set.
                var builder = new SqlConnectionStringBuilder(connectionString);

                if (!string.IsNullOrWhiteSpace(builder.DataSource))
                {
                    txtSqlInstance.Text = builder.DataSource;
                }

                if (!string.IsNullOrWhiteSpace(builder.InitialCatalog))
                {
                    txtDatabaseName.Text = builder.InitialCatalog;
                }

                // Integrated security picks Windows mode and clears the credentials; otherwise the
                // user ID and password from the connection string fill the boxes.
                if (builder.IntegratedSecurity)
                {
                    SelectAuthentication("Windows Authentication");

                    txtUsername.Text = "";
                    txtPassword.Text = "";
                }
                else
                {
                    SelectAuthentication("SQL Server Authentication");

                    txtUsername.Text = builder.UserID;
                    txtPassword.Text = builder.Password;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Matching ignores case, so "windows authentication" from the text file still selects its
        /// item. An unknown value falls back to index 0, the Windows entry in the designer list.
        /// </summary>
        private void SelectAuthentication(string authentication)
        {
            for (var index = 0; index < cmbAuthentication.Items.Count; index++)
            {
                var item = cmbAuthentication.Items[index]?.ToString() ?? "";

                if (string.Equals(
                        item,
                        authentication,
                        StringComparison.OrdinalIgnoreCase))
                {
                    cmbAuthentication.SelectedIndex = index;
                    return;
                }
            }

            if (cmbAuthentication.Items.Count > 0)
            {
                cmbAuthentication.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The method is async void because it is an event handler; exceptions are caught inside,
        /// so none escape to the caller. The button stays disabled until the finally block, which
        /// blocks overlapping tests.
        /// </summary>
        private async void btnTestConnection_Click(object? sender, EventArgs e)
        {
            try
            {
                btnTestConnection.Enabled = false;
                lblDatabaseStatus.Text = "Testing...";

                // Built only from the current form values; nothing is saved, and lblDatabaseStatus
                // is the only lasting effect.
                var builder = new SqlConnectionStringBuilder
                {
                    DataSource = txtSqlInstance.Text.Trim(),
                    InitialCatalog = txtDatabaseName.Text.Trim(),
                    TrustServerCertificate = true,
                    ConnectTimeout = 10
                };

                // This comparison is exact, unlike SelectAuthentication. Any other selection,
                // including none, uses integrated security.
                if (
                    cmbAuthentication.SelectedItem?.ToString() ==
                    "SQL Server Authentication")
                {
                    builder.IntegratedSecurity = false;
                    builder.UserID = txtUsername.Text.Trim();
                    builder.Password = txtPassword.Text;
                }
                else
                {
                    builder.IntegratedSecurity = true;
                }

                // Await using disposes the connection, closing it once the test ends on either
                // path.
                await using var connection =
                    new SqlConnection(builder.ConnectionString);

                await connection.OpenAsync();

                lblDatabaseStatus.Text = "Connected";

                MessageBox.Show(
                    "Database connection successful.",
                    "Connection Test",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                lblDatabaseStatus.Text = "Failed";

                MessageBox.Show(
                    $"Unable to connect to database.\r\n\r\n{ex.Message}",
                    "Database Connection Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                btnTestConnection.Enabled = true;
            }
        }

        /// <summary>
        /// Validation runs before any file is written, so bad input saves nothing.
        /// serverconfig.json is written before adminsettings.txt; if the second write fails, the
        /// first file already holds the new values.
        /// </summary>
        private void btnSaveSettings_Click(object? sender, EventArgs e)
        {
            try
            {
                ValidateServerSettings();
                ValidateStorageFolders();

                SaveSharedServerConfiguration();
                SaveAdminSettings();

                MessageBox.Show(
                    "Settings saved successfully.",
                    "Settings",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    ex.Message,
                    "Save Settings Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void ValidateServerSettings()
        {
            if (string.IsNullOrWhiteSpace(txtServerAddress.Text))
            {
                throw new InvalidOperationException(
                    "Server Address cannot be empty.");
            }

            // The text is trimmed before parsing. Example: " 8080 " passes, while "70000" parses
            // but fails the 1–65535 check, and "" fails to parse.
            if (
                !int.TryParse(txtServerPort.Text.Trim(), out var port) ||
                port < 1 ||
                port > 65535)
            {
                throw new InvalidOperationException(
                    "Please enter a valid server port.");
            }
        }

        /// <summary>
        /// Property names are written unchanged, which matches the keys read by
        /// GetConfiguredServerUrl and LoadSharedServerConfiguration. The port is stored as a JSON
        /// number.
        /// </summary>
        private void SaveSharedServerConfiguration()
        {
            var folder =
                Path.GetDirectoryName(_sharedConfigFile) ?? "";

            if (!string.IsNullOrWhiteSpace(folder))
            {
                Directory.CreateDirectory(folder);
            }

            var payload =
                new
                {
                    ServerName = txtServerName.Text.Trim(),
                    ServerAddress = txtServerAddress.Text.Trim(),
                    ServerPort =
                        int.Parse(txtServerPort.Text.Trim())
                };

            var json =
                JsonSerializer.Serialize(
                    payload,
                    new JsonSerializerOptions
                    {
                        WriteIndented = true
                    });

            File.WriteAllText(_sharedConfigFile, json);
        }

        /// <summary>
        /// Writes the keys that LoadAdminSettings reads, one per CRLF-separated line, with values
        /// untrimmed. The password is left out, so it is not kept in this file.
        /// </summary>
        private void SaveAdminSettings()
        {
            // If nothing is selected, the Windows mode is written, which matches the fallback in
            // SelectAuthentication.
            var authentication =
                cmbAuthentication.SelectedItem?.ToString() ??
                "Windows Authentication";

            var content =
                $"ServerName={txtServerName.Text}\r\n" +
                $"ServerAddress={txtServerAddress.Text}\r\n" +
                $"ServerPort={txtServerPort.Text}\r\n" +
                $"SqlInstance={txtSqlInstance.Text}\r\n" +
                $"DatabaseName={txtDatabaseName.Text}\r\n" +
                $"Authentication={authentication}\r\n" +
                $"Username={txtUsername.Text}\r\n" +
                $"WorkingFolder={txtWorkingFolder.Text}\r\n" +
                $"ReportPath={txtReportPath.Text}\r\n" +
                $"LogPath={txtLogPath.Text}";

            File.WriteAllText(
                Path.Combine(
                    AppDomain.CurrentDomain.BaseDirectory,
                    "adminsettings.txt"),
                content);
        }
    }
}
