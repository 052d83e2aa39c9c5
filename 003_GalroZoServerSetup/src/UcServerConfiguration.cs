/*
 * Presents the server name, one of this machine's IPv4 addresses and a port, checks the choice
 * against the addresses that are live on the machine, and saves it to two JSON files. The
 * constructor sets the two file paths, fills defaults from the machine, and then applies any saved
 * values, reading the shared file first. Saving validates, then merges the values into the setup
 * settings file, then overwrites the shared file. ConfigurationSaved becomes true only after all
 * three steps finish without throwing. Loading, validation and the address check each enumerate
 * the network interfaces again, so they see the machine as it is at that moment.
 */
using System.Drawing;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.Json;

namespace GalroZo.Server.Setup
{
    public class UcServerConfiguration : UserControl
    {
        /// <summary>
        /// Sits beside the executable and holds keys from other setup steps too; UcSetupComplete
        /// reads the same file name to build its summary.
        /// </summary>
        private readonly string _settingsFile;
        /// <summary>
        /// Lives under the common application data folder in a GalroZo subfolder and is fully
        /// rewritten on every save.
        /// </summary>
        private readonly string _sharedConfigFile;

        /// <summary>
        /// Reset to false at the start of each save attempt, so a failed retry after an earlier
        /// success leaves it false.
        /// </summary>
        public bool ConfigurationSaved { get; private set; }

        public string ServerName
        {
            get
            {
                // Starts as the machine name, and the designer makes the box read-only, so only a
                // saved value can replace it.
                return txtServerName.Text.Trim();
            }
        }

        public string ServerAddress
        {
            get
            {
                // Reads SelectedItem, not Text, so it is empty whenever nothing is selected, for
                // example when no usable address was found; ValidateConfiguration rejects that.
                return cmbServerAddress.SelectedItem?.ToString()?.Trim() ?? string.Empty;
            }
        }

        public int ServerPort
        {
            get
            {
                // Unparsable text yields 7001 and no range is checked here; ValidateConfiguration
                // checks the raw text itself, so a save never depends on this fallback.
                return int.TryParse(txtServerPort.Text.Trim(), out int port) ? port : 7001;
            }
        }

        public UcServerConfiguration()
        {
            InitializeComponent();

            _settingsFile = Path.Combine(
                AppDomain.CurrentDomain.BaseDirectory,
                "serverinstallsettings.json");

            string commonFolder = Path.Combine(
                Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonApplicationData),
                "GalroZo");

            // Does nothing if the folder already exists; without it, writing the shared file would
            // fail on a machine where the folder was never made.
            Directory.CreateDirectory(commonFolder);

            _sharedConfigFile = Path.Combine(
                commonFolder,
                "serverconfig.json");

            btnSaveConfiguration.Click += btnSaveConfiguration_Click;

            // Order matters: the combo box must hold the detected addresses before
            // LoadSavedSettings runs, because a saved address is chosen only by matching an
            // existing item.
            ConfigureControls();
            LoadServerInformation();
            LoadSavedSettings();
        }

        private void ConfigureControls()
        {
            // Overrides the DropDown style set in InitializeComponent, so the user can only pick a
            // detected address and cannot type one.
            cmbServerAddress.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        private void LoadServerInformation()
        {
            // Defaults that LoadSavedSettings may later overwrite with saved values.
            txtServerName.Text = Environment.MachineName;
            txtServerPort.Text = "7001";

            cmbServerAddress.Items.Clear();

            List<string> addresses = GetUsableIPv4Addresses();

            foreach (string address in addresses)
            {
                cmbServerAddress.Items.Add(address);
            }

            // With exactly one usable address it is selected for the user.
            if (cmbServerAddress.Items.Count == 1)
            {
                cmbServerAddress.SelectedIndex = 0;

                lblStatus.Text =
                    "Server IP address detected from Windows.";

                lblStatus.ForeColor = Color.FromArgb(71, 85, 105);

                return;
            }

            // With several addresses the first is preselected, but the message asks the user to
            // confirm or change it.
            if (cmbServerAddress.Items.Count > 1)
            {
                cmbServerAddress.SelectedIndex = 0;

                lblStatus.Text =
                    "Multiple server IP addresses were detected. Please select the IP address to be " +
                    "used by GalroZo.";

                lblStatus.ForeColor = Color.FromArgb(71, 85, 105);

                return;
            }

            // No usable address: the selection is cleared, and a save then fails with the
            // no-address message from ValidateConfiguration.
            cmbServerAddress.SelectedIndex = -1;

            lblStatus.Text =
                "No suitable IPv4 address is configured on this server. Please configure the server " +
                "IP address in Windows network settings first.";

            lblStatus.ForeColor = Color.DarkOrange;
        }

        private List<string> GetUsableIPv4Addresses()
        {
            var addresses = new List<string>();

            try
            {
                var interfaces =
                    NetworkInterface.GetAllNetworkInterfaces();

                foreach (var networkInterface in interfaces)
                {
                    if (networkInterface.OperationalStatus !=
                        OperationalStatus.Up)
                    {
                        continue;
                    }

                    if (networkInterface.NetworkInterfaceType ==
                        NetworkInterfaceType.Loopback)
                    {
                        continue;
                    }

                    if (networkInterface.NetworkInterfaceType ==
                        NetworkInterfaceType.Tunnel)
                    {
                        continue;
                    }

                    var ipProperties =
                        networkInterface.GetIPProperties();

                    foreach (var unicastAddress in
                        ipProperties.UnicastAddresses)
                    {
                        IPAddress address =
                            unicastAddress.Address;

                        if (address.AddressFamily !=
                            AddressFamily.InterNetwork)
                        {
                            continue;
                        }

                        if (IPAddress.IsLoopback(address))
                        {
                            continue;
                        }

                        string value =
                            address.ToString();

                        /*
                            Exclude link-local Windows
                            automatic addresses.
                        */

                        if (value.StartsWith(
                                "169.254.",
                                StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        if (string.Equals(
                                value,
                                "0.0.0.0",
                                StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        // An address reported by two adapters is listed once.
                        if (!addresses.Contains(
                                value,
                                StringComparer.OrdinalIgnoreCase))
                        {
                            addresses.Add(value);
                        }
                    }
                }
            }
            catch
            {
                // Ignore network enumeration errors.
            }

            // If enumeration throws part way, the addresses gathered up to that point are still
            // returned.
            return addresses;
        }

        /// <summary>
        /// Blank input is false; otherwise the address must equal, as a string, an address found by
        /// a fresh enumeration, so it has to be in the dotted form that IPAddress.ToString gives,
        /// such as 192.168.1.10.
        /// </summary>
        private bool IsAddressConfiguredOnThisServer(
            string serverAddress)
        {
            if (string.IsNullOrWhiteSpace(serverAddress))
            {
                return false;
            }

            var availableAddresses =
                GetUsableIPv4Addresses();

            return availableAddresses.Any(
                address =>
                    string.Equals(
                        address,
                        serverAddress,
                        StringComparison.OrdinalIgnoreCase));
        }

        private void btnSaveConfiguration_Click(
            object? sender,
            EventArgs e)
        {
            try
            {
                ConfigurationSaved = false;

                // Validation throws before any file is touched; the settings file is written
                // before the shared file, so if the second write fails the first has already
                // changed.
                ValidateConfiguration();
                SaveSetupSettings();
                SaveSharedServerConfiguration();

                ConfigurationSaved = true;

                lblStatus.Text =
                    "Server configuration saved successfully.";

                lblStatus.ForeColor = Color.Green;
            }
            catch (Exception ex)
            {
                ConfigurationSaved = false;

                // Validation messages are written for the user; file errors show the framework's
                // own text.
                lblStatus.Text = ex.Message;

                lblStatus.ForeColor = Color.Red;
            }
        }

        /// <summary>
        /// Checks run in order and the first failure throws an InvalidOperationException, which the
        /// save handler turns into the status text.
        /// </summary>
        private void ValidateConfiguration()
        {
            if (string.IsNullOrWhiteSpace(ServerAddress))
            {
                throw new InvalidOperationException(
                    "No server IP address is selected. Please configure the server IP address " +
                    "in Windows network settings first.");
            }

            if (!IPAddress.TryParse(ServerAddress, out IPAddress? ipAddress))
            {
                throw new InvalidOperationException(
                    "The selected server IP address is not valid.");
            }

            if (ipAddress.AddressFamily != AddressFamily.InterNetwork)
            {
                throw new InvalidOperationException(
                    "The selected server address must be an IPv4 address.");
            }

            if (IPAddress.IsLoopback(ipAddress))
            {
                throw new InvalidOperationException(
                    "The loopback address cannot be used as the GalroZo server address.");
            }

            if (ServerAddress.StartsWith(
                    "169.254.",
                    StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException(
                    "The selected address is an automatic private address. Please configure the server " +
                    "IP address in Windows network settings first.");
            }

            // Catches an adapter that went down, or an address that changed, after the list was
            // filled.
            if (!IsAddressConfiguredOnThisServer(ServerAddress))
            {
                throw new InvalidOperationException(
                    $"The IP address {ServerAddress} is not currently configured on this server. " +
                    "Please configure the required IP address in Windows network settings first.");
            }

            // Parses the raw text instead of using ServerPort, which would turn bad input into
            // 7001; for example "", "0" and "70000" all throw here.
            if (!int.TryParse(txtServerPort.Text.Trim(), out int port) ||
                port < 1 ||
                port > 65535)
            {
                throw new InvalidOperationException(
                    "Please enter a valid server port.");
            }
        }

        /// <summary>
        /// Keeps every key already in the file, such as the database keys the completion page
        /// reads, then replaces only the three server keys and rewrites the whole file. Keys are
        /// matched without regard to case.
        /// </summary>
        private void SaveSetupSettings()
        {
            var settings =
                new Dictionary<string, object?>(
                    StringComparer.OrdinalIgnoreCase);

            if (File.Exists(_settingsFile))
            {
                try
                {
                    var existingJson =
                        File.ReadAllText(_settingsFile);

                    var existingSettings =
                        JsonSerializer.Deserialize<
                            Dictionary<string, JsonElement>>(
                            existingJson);

                    if (existingSettings != null)
                    {
                        foreach (var item in existingSettings)
                        {
                            // Clone copies each value out of the parsed document so it stays
                            // usable for the later Serialize call.
                            settings[item.Key] =
                                item.Value.Clone();
                        }
                    }
                }
                catch
                {
                    // Ignore unreadable existing settings.
                }
            }

            settings["ServerName"] = ServerName;
            settings["ServerAddress"] = ServerAddress;
            // Written as a JSON number, which is the only form TryLoadSettings accepts when it
            // reads the port back.
            settings["ServerPort"] = ServerPort;

            string json = JsonSerializer.Serialize(
                settings,
                new JsonSerializerOptions
                {
                    WriteIndented = true
                });

            File.WriteAllText(_settingsFile, json);
        }

        /// <summary>
        /// The anonymous type's member names become the JSON keys ServerName, ServerAddress and
        /// ServerPort, the same keys TryLoadSettings looks up.
        /// </summary>
        private void SaveSharedServerConfiguration()
        {
            string json = JsonSerializer.Serialize(
                new
                {
                    ServerName,
                    ServerAddress,
                    ServerPort
                },
                new JsonSerializerOptions
                {
                    WriteIndented = true
                });

            File.WriteAllText(
                _sharedConfigFile,
                json);
        }

        /// <summary>
        /// The settings file is read only if the shared file is missing or TryLoadSettings returns
        /// false for it.
        /// </summary>
        private void LoadSavedSettings()
        {
            if (TryLoadSettings(_sharedConfigFile))
            {
                return;
            }

            TryLoadSettings(_settingsFile);
        }

        /// <summary>
        /// Returns true whenever the file parses, even if it has none of the three keys, so a
        /// shared file holding {} stops the fallback. Each key is optional. A value of the wrong
        /// type, such as a numeric ServerName, throws and returns false, but fields applied before
        /// it stay applied.
        /// </summary>
        private bool TryLoadSettings(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return false;
            }

            try
            {
                string json = File.ReadAllText(filePath);

                using var document =
                    JsonDocument.Parse(json);

                JsonElement root =
                    document.RootElement;

                if (root.TryGetProperty(
                        "ServerName",
                        out JsonElement serverNameElement))
                {
                    string serverName =
                        serverNameElement.GetString() ?? "";

                    if (!string.IsNullOrWhiteSpace(serverName))
                    {
                        txtServerName.Text = serverName;
                    }
                }

                if (root.TryGetProperty(
                        "ServerAddress",
                        out JsonElement serverAddressElement))
                {
                    string savedServerAddress =
                        serverAddressElement.GetString() ?? "";

                    /*
                        Do not display an address that is no longer
                        configured on the current server.
                    */

                    if (!string.IsNullOrWhiteSpace(savedServerAddress) &&
                        IsAddressConfiguredOnThisServer(
                            savedServerAddress))
                    {
                        // If the saved address is not among the items, the selection chosen by
                        // LoadServerInformation is kept.
                        for (
                            int index = 0;
                            index < cmbServerAddress.Items.Count;
                            index++)
                        {
                            string item =
                                cmbServerAddress.Items[index]?.ToString()
                                    ?? string.Empty;

                            if (string.Equals(
                                    item,
                                    savedServerAddress,
                                    StringComparison.OrdinalIgnoreCase))
                            {
                                cmbServerAddress.SelectedIndex =
                                    index;

                                break;
                            }
                        }
                    }
                }

                if (root.TryGetProperty(
                        "ServerPort",
                        out JsonElement serverPortElement))
                {
                    // A port saved as a string such as "7001" is ignored; an out-of-range number
                    // such as 70000 is shown and then rejected on save.
                    if (serverPortElement.ValueKind ==
                        JsonValueKind.Number)
                    {
                        if (serverPortElement.TryGetInt32(
                                out int port))
                        {
                            txtServerPort.Text =
                                port.ToString();
                        }
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Designer

        private System.ComponentModel.IContainer? components = null;

        private Label lblTitle = null!;
        private Label lblDescription = null!;

        private Label lblServerNameTitle = null!;
        private TextBox txtServerName = null!;

        private Label lblServerAddressTitle = null!;
        private ComboBox cmbServerAddress = null!;

        private Label lblServerPortTitle = null!;
        private TextBox txtServerPort = null!;

        private Label lblRecommendation = null!;
        private Button btnSaveConfiguration = null!;
        private Label lblStatus = null!;

        /// <summary>
        /// Sets the combo box to DropDown, but ConfigureControls switches it to DropDownList right
        /// after this method returns.
        /// </summary>
        private void InitializeComponent()
        {
            lblTitle = new Label();
            lblDescription = new Label();
            lblServerNameTitle = new Label();
            txtServerName = new TextBox();
            lblServerAddressTitle = new Label();
            cmbServerAddress = new ComboBox();
            lblServerPortTitle = new Label();
            txtServerPort = new TextBox();
            lblRecommendation = new Label();
            btnSaveConfiguration = new Button();
            lblStatus = new Label();
            SuspendLayout();

            lblTitle.AutoSize = true;
            lblTitle.Font = new Font("Poppins", 16F, FontStyle.Bold);
            lblTitle.Location = new Point(30, 30);
            lblTitle.Name = "lblTitle";
            lblTitle.Text = "Server Configuration";

            lblDescription.AutoSize = true;
            lblDescription.Font = new Font("Poppins", 10F);
            lblDescription.ForeColor = Color.FromArgb(100, 116, 139);
            lblDescription.Location = new Point(32, 75);
            lblDescription.MaximumSize = new Size(650, 0);
            lblDescription.Name = "lblDescription";
            lblDescription.Text =
                "Confirm the network address that GalroZo Agents will use to connect to this Server.";

            lblServerNameTitle.AutoSize = true;
            lblServerNameTitle.Font = new Font("Poppins", 10F, FontStyle.Bold);
            lblServerNameTitle.Location = new Point(35, 130);
            lblServerNameTitle.Name = "lblServerNameTitle";
            lblServerNameTitle.Text = "Server Name";

            txtServerName.Font = new Font("Poppins", 10F);
            txtServerName.Location = new Point(35, 158);
            txtServerName.Name = "txtServerName";
            txtServerName.ReadOnly = true;
            txtServerName.Size = new Size(440, 30);

            lblServerAddressTitle.AutoSize = true;
            lblServerAddressTitle.Font = new Font("Poppins", 10F, FontStyle.Bold);
            lblServerAddressTitle.Location = new Point(35, 205);
            lblServerAddressTitle.Name = "lblServerAddressTitle";
            lblServerAddressTitle.Text = "Server IP Address";

            cmbServerAddress.Font = new Font("Poppins", 10F);
            cmbServerAddress.FormattingEnabled = true;
            cmbServerAddress.DropDownStyle = ComboBoxStyle.DropDown;
            cmbServerAddress.Location = new Point(35, 233);
            cmbServerAddress.Name = "cmbServerAddress";
            cmbServerAddress.Size = new Size(440, 31);

            lblServerPortTitle.AutoSize = true;
            lblServerPortTitle.Font = new Font("Poppins", 10F, FontStyle.Bold);
            lblServerPortTitle.Location = new Point(510, 205);
            lblServerPortTitle.Name = "lblServerPortTitle";
            lblServerPortTitle.Text = "Port";

            txtServerPort.Font = new Font("Poppins", 10F);
            txtServerPort.Location = new Point(510, 233);
            txtServerPort.Name = "txtServerPort";
            txtServerPort.Size = new Size(120, 30);
            txtServerPort.Text = "7001";

            lblRecommendation.AutoSize = true;
            lblRecommendation.Font = new Font("Poppins", 9F);
            lblRecommendation.ForeColor = Color.FromArgb(71, 85, 105);
            lblRecommendation.Location = new Point(35, 290);
            lblRecommendation.MaximumSize = new Size(650, 0);
            lblRecommendation.Name = "lblRecommendation";
            lblRecommendation.Text =
                "Recommended: Use a static IP address or DHCP reservation for the GalroZo " +
                "Server so that Agents can always reach this address.";

            btnSaveConfiguration.Font = new Font("Poppins", 9F);
            btnSaveConfiguration.Location = new Point(35, 350);
            btnSaveConfiguration.Name = "btnSaveConfiguration";
            btnSaveConfiguration.Size = new Size(200, 40);
            btnSaveConfiguration.Text = "Save Configuration";
            btnSaveConfiguration.UseVisualStyleBackColor = true;

            lblStatus.AutoSize = true;
            lblStatus.Font = new Font("Poppins", 9F);
            lblStatus.ForeColor = Color.FromArgb(71, 85, 105);
            lblStatus.Location = new Point(35, 410);
            lblStatus.MaximumSize = new Size(650, 0);
            lblStatus.Name = "lblStatus";
            lblStatus.Text = "";

            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;

            Controls.Add(lblTitle);
            Controls.Add(lblDescription);
            Controls.Add(lblServerNameTitle);
            Controls.Add(txtServerName);
            Controls.Add(lblServerAddressTitle);
            Controls.Add(cmbServerAddress);
            Controls.Add(lblServerPortTitle);
            Controls.Add(txtServerPort);
            Controls.Add(lblRecommendation);
            Controls.Add(btnSaveConfiguration);
            Controls.Add(lblStatus);

            Name = "UcServerConfiguration";
            Size = new Size(750, 500);

            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
