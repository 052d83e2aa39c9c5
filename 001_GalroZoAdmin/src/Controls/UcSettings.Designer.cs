namespace GalroZo.Admin.Controls
{
    partial class UcSettings
    {
        private System.ComponentModel.IContainer components = null;

        private Label lblTitle;
        private Label lblDescription;

        private Button btnSaveSettings;

        private Panel pnlServerInfo;

        private Label lblServerTitle;

        private Label lblServerName;
        private Label lblServerAddress;
        private Label lblServerPort;
        private Label lblServerStatus;

        private TextBox txtServerName;
        private TextBox txtServerAddress;
        private TextBox txtServerPort;

        private Label lblStatusValue;

        private Label lblDatabaseTitle;

        private Label lblSqlInstance;
        private TextBox txtSqlInstance;

        private Label lblDatabaseName;
        private TextBox txtDatabaseName;

        private Label lblConnectionStatus;
        private Label lblDatabaseStatus;

        private Label lblAuthentication;
        private ComboBox cmbAuthentication;

        private Label lblUsername;
        private TextBox txtUsername;

        private Label lblPassword;
        private TextBox txtPassword;

        private Button btnTestConnection;

        private Label lblStorageTitle;

        private Label lblWorkingFolder;
        private TextBox txtWorkingFolder;

        private Label lblReportPath;
        private TextBox txtReportPath;

        private Label lblLogPath;
        private TextBox txtLogPath;

        private Label divider1;
        private Label divider2;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            lblTitle = new Label();
            lblDescription = new Label();

            btnSaveSettings = new Button();

            pnlServerInfo = new Panel();

            lblServerTitle = new Label();

            lblServerName = new Label();
            txtServerName = new TextBox();

            lblServerAddress = new Label();
            txtServerAddress = new TextBox();

            lblServerPort = new Label();
            txtServerPort = new TextBox();

            lblServerStatus = new Label();
            lblStatusValue = new Label();

            divider1 = new Label();

            lblDatabaseTitle = new Label();

            lblSqlInstance = new Label();
            txtSqlInstance = new TextBox();

            lblDatabaseName = new Label();
            txtDatabaseName = new TextBox();

            lblConnectionStatus = new Label();
            lblDatabaseStatus = new Label();

            lblAuthentication = new Label();
            cmbAuthentication = new ComboBox();

            lblUsername = new Label();
            txtUsername = new TextBox();

            lblPassword = new Label();
            txtPassword = new TextBox();

            btnTestConnection = new Button();

            divider2 = new Label();

            lblStorageTitle = new Label();

            lblWorkingFolder = new Label();
            txtWorkingFolder = new TextBox();

            lblReportPath = new Label();
            txtReportPath = new TextBox();

            lblLogPath = new Label();
            txtLogPath = new TextBox();

            pnlServerInfo.SuspendLayout();

            SuspendLayout();

            //
            // UcSettings
            //

            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(248, 250, 252);
            Font = new Font("Poppins", 9F);
            Name = "UcSettings";
            Size = new Size(970, 555);

            //
            // lblTitle
            //

            lblTitle.AutoSize = true;
            lblTitle.Font = new Font("Poppins", 18F, FontStyle.Bold);
            lblTitle.ForeColor = Color.FromArgb(15, 23, 42);
            lblTitle.Location = new Point(38, 18);
            lblTitle.Name = "lblTitle";
            lblTitle.Text = "Settings";

            //
            // lblDescription
            //

            lblDescription.AutoSize = true;
            lblDescription.Font = new Font("Poppins", 9.5F);
            lblDescription.ForeColor = Color.FromArgb(100, 116, 139);
            lblDescription.Location = new Point(40, 58);
            lblDescription.Name = "lblDescription";
            lblDescription.Text =
                "Configure GalroZo server settings and preferences.";

            //
            // pnlServerInfo
            //

            pnlServerInfo.Anchor =
                AnchorStyles.Top
                | AnchorStyles.Left
                | AnchorStyles.Right;

            pnlServerInfo.BackColor = Color.White;
            pnlServerInfo.BorderStyle = BorderStyle.FixedSingle;

            pnlServerInfo.Location = new Point(38, 99);
            pnlServerInfo.Name = "pnlServerInfo";
            pnlServerInfo.Size = new Size(890, 392);

            //
            // lblServerTitle
            //

            lblServerTitle.AutoSize = true;
            lblServerTitle.Font = new Font("Poppins", 10.5F, FontStyle.Bold);
            lblServerTitle.ForeColor = Color.FromArgb(15, 23, 42);
            lblServerTitle.Location = new Point(22, 12);
            lblServerTitle.Name = "lblServerTitle";
            lblServerTitle.Text = "Server Information";

            //
            // Server controls
            //

            ConfigureLabel(
                lblServerName,
                "Server Name",
                22,
                49,
                85);

            ConfigureReadOnlyTextBox(
                txtServerName,
                110,
                47,
                185);

            ConfigureLabel(
                lblServerAddress,
                "Server Address",
                315,
                49,
                100);

            ConfigureEditableTextBox(
                txtServerAddress,
                418,
                47,
                155);

            ConfigureLabel(
                lblServerPort,
                "Port",
                592,
                49,
                36);

            ConfigureEditableTextBox(
                txtServerPort,
                631,
                47,
                62);

            ConfigureLabel(
                lblServerStatus,
                "Status",
                716,
                49,
                48);

            lblStatusValue.AutoSize = true;
            lblStatusValue.Font = new Font("Poppins", 8.5F, FontStyle.Bold);
            lblStatusValue.ForeColor = Color.FromArgb(22, 163, 74);
            lblStatusValue.Location = new Point(770, 53);
            lblStatusValue.Name = "lblStatusValue";
            lblStatusValue.Text = "Running";

            //
            // divider1
            //

            divider1.Anchor =
                AnchorStyles.Top
                | AnchorStyles.Left
                | AnchorStyles.Right;

            divider1.BackColor = Color.FromArgb(226, 232, 240);
            divider1.Location = new Point(22, 88);
            divider1.Name = "divider1";
            divider1.Size = new Size(844, 1);

            //
            // lblDatabaseTitle
            //

            lblDatabaseTitle.AutoSize = true;
            lblDatabaseTitle.Font = new Font("Poppins", 10.5F, FontStyle.Bold);
            lblDatabaseTitle.ForeColor = Color.FromArgb(15, 23, 42);
            lblDatabaseTitle.Location = new Point(22, 99);
            lblDatabaseTitle.Name = "lblDatabaseTitle";
            lblDatabaseTitle.Text = "Database Configuration";

            //
            // Database controls
            //

            ConfigureLabel(
                lblSqlInstance,
                "SQL Instance",
                22,
                136,
                88);

            ConfigureEditableTextBox(
                txtSqlInstance,
                110,
                134,
                185);

            ConfigureLabel(
                lblDatabaseName,
                "Database",
                315,
                136,
                70);

            ConfigureEditableTextBox(
                txtDatabaseName,
                388,
                134,
                185);

            ConfigureLabel(
                lblConnectionStatus,
                "Status",
                592,
                136,
                48);

            lblDatabaseStatus.AutoSize = true;
            lblDatabaseStatus.Font = new Font("Poppins", 8.5F, FontStyle.Bold);
            lblDatabaseStatus.ForeColor = Color.FromArgb(180, 83, 9);
            lblDatabaseStatus.Location = new Point(647, 140);
            lblDatabaseStatus.Name = "lblDatabaseStatus";
            lblDatabaseStatus.Text = "Not Tested";

            ConfigureLabel(
                lblAuthentication,
                "Authentication",
                22,
                178,
                105);

            cmbAuthentication.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbAuthentication.Font = new Font("Poppins", 8.5F);

            cmbAuthentication.Items.AddRange(
                new object[]
                {
                    "Windows Authentication",
                    "SQL Server Authentication"
                });

            cmbAuthentication.Location = new Point(130, 175);
            cmbAuthentication.Name = "cmbAuthentication";
            cmbAuthentication.Size = new Size(200, 29);

            ConfigureLabel(
                lblUsername,
                "Username",
                350,
                178,
                74);

            ConfigureEditableTextBox(
                txtUsername,
                426,
                175,
                120);

            ConfigureLabel(
                lblPassword,
                "Password",
                565,
                178,
                70);

            ConfigureEditableTextBox(
                txtPassword,
                638,
                175,
                105);

            txtPassword.PasswordChar = '*';

            //
            // btnTestConnection
            //

            btnTestConnection.Anchor =
                AnchorStyles.Top
                | AnchorStyles.Right;

            btnTestConnection.BackColor = Color.White;

            btnTestConnection.FlatAppearance.BorderColor =
                Color.FromArgb(203, 213, 225);

            btnTestConnection.FlatAppearance.BorderSize = 1;
            btnTestConnection.FlatStyle = FlatStyle.Flat;
            btnTestConnection.Font = new Font("Poppins", 8F);
            btnTestConnection.ForeColor = Color.FromArgb(15, 23, 42);
            btnTestConnection.Location = new Point(748, 173);
            btnTestConnection.Name = "btnTestConnection";
            btnTestConnection.Size = new Size(118, 32);
            btnTestConnection.Text = "Test Connection";
            btnTestConnection.UseVisualStyleBackColor = false;

            //
            // divider2
            //

            divider2.Anchor =
                AnchorStyles.Top
                | AnchorStyles.Left
                | AnchorStyles.Right;

            divider2.BackColor = Color.FromArgb(226, 232, 240);
            divider2.Location = new Point(22, 222);
            divider2.Name = "divider2";
            divider2.Size = new Size(844, 1);

            //
            // lblStorageTitle
            //

            lblStorageTitle.AutoSize = true;
            lblStorageTitle.Font = new Font("Poppins", 10.5F, FontStyle.Bold);
            lblStorageTitle.ForeColor = Color.FromArgb(15, 23, 42);
            lblStorageTitle.Location = new Point(22, 234);
            lblStorageTitle.Name = "lblStorageTitle";
            lblStorageTitle.Text = "Storage Settings";

            //
            // Storage controls
            //

            ConfigureLabel(
                lblWorkingFolder,
                "Working Folder",
                22,
                273,
                100);

            ConfigureStorageTextBox(
                txtWorkingFolder,
                125,
                270);

            ConfigureLabel(
                lblReportPath,
                "Reports",
                22,
                306,
                100);

            ConfigureStorageTextBox(
                txtReportPath,
                125,
                303);

            ConfigureLabel(
                lblLogPath,
                "Logs",
                22,
                339,
                100);

            ConfigureStorageTextBox(
                txtLogPath,
                125,
                336);

            //
            // pnlServerInfo controls
            //

            pnlServerInfo.Controls.Add(lblServerTitle);

            pnlServerInfo.Controls.Add(lblServerName);
            pnlServerInfo.Controls.Add(txtServerName);

            pnlServerInfo.Controls.Add(lblServerAddress);
            pnlServerInfo.Controls.Add(txtServerAddress);

            pnlServerInfo.Controls.Add(lblServerPort);
            pnlServerInfo.Controls.Add(txtServerPort);

            pnlServerInfo.Controls.Add(lblServerStatus);
            pnlServerInfo.Controls.Add(lblStatusValue);

            pnlServerInfo.Controls.Add(divider1);

            pnlServerInfo.Controls.Add(lblDatabaseTitle);

            pnlServerInfo.Controls.Add(lblSqlInstance);
            pnlServerInfo.Controls.Add(txtSqlInstance);

            pnlServerInfo.Controls.Add(lblDatabaseName);
            pnlServerInfo.Controls.Add(txtDatabaseName);

            pnlServerInfo.Controls.Add(lblConnectionStatus);
            pnlServerInfo.Controls.Add(lblDatabaseStatus);

            pnlServerInfo.Controls.Add(lblAuthentication);
            pnlServerInfo.Controls.Add(cmbAuthentication);

            pnlServerInfo.Controls.Add(lblUsername);
            pnlServerInfo.Controls.Add(txtUsername);

            pnlServerInfo.Controls.Add(lblPassword);
            pnlServerInfo.Controls.Add(txtPassword);

            pnlServerInfo.Controls.Add(btnTestConnection);

            pnlServerInfo.Controls.Add(divider2);

            pnlServerInfo.Controls.Add(lblStorageTitle);

            pnlServerInfo.Controls.Add(lblWorkingFolder);
            pnlServerInfo.Controls.Add(txtWorkingFolder);

            pnlServerInfo.Controls.Add(lblReportPath);
            pnlServerInfo.Controls.Add(txtReportPath);

            pnlServerInfo.Controls.Add(lblLogPath);
            pnlServerInfo.Controls.Add(txtLogPath);

            //
            // btnSaveSettings
            //

            btnSaveSettings.Anchor =
                AnchorStyles.Top
                | AnchorStyles.Right;

            btnSaveSettings.BackColor = Color.FromArgb(15, 118, 200);
            btnSaveSettings.FlatAppearance.BorderSize = 0;
            btnSaveSettings.FlatStyle = FlatStyle.Flat;
            btnSaveSettings.Font = new Font("Poppins", 8.5F, FontStyle.Bold);
            btnSaveSettings.ForeColor = Color.White;
            btnSaveSettings.Location = new Point(778, 493);
            btnSaveSettings.Name = "btnSaveSettings";
            btnSaveSettings.Size = new Size(150, 36);
            btnSaveSettings.Text = "Save Settings";
            btnSaveSettings.UseVisualStyleBackColor = false;

            //
            // Final
            //

            Controls.Add(lblTitle);
            Controls.Add(lblDescription);
            Controls.Add(pnlServerInfo);
            Controls.Add(btnSaveSettings);

            pnlServerInfo.ResumeLayout(false);
            pnlServerInfo.PerformLayout();

            ResumeLayout(false);
            PerformLayout();
        }

        private static void ConfigureLabel(
            Label label,
            string text,
            int x,
            int y,
            int width)
        {
            label.AutoSize = false;
            label.Font = new Font("Poppins", 8.5F);
            label.ForeColor = Color.FromArgb(71, 85, 105);
            label.Location = new Point(x, y);
            label.Size = new Size(width, 26);
            label.Text = text;
            label.TextAlign = ContentAlignment.MiddleLeft;
        }

        private static void ConfigureReadOnlyTextBox(
            TextBox textBox,
            int x,
            int y,
            int width)
        {
            textBox.BackColor = Color.FromArgb(248, 250, 252);
            textBox.BorderStyle = BorderStyle.FixedSingle;
            textBox.Font = new Font("Poppins", 8.5F);
            textBox.Location = new Point(x, y);
            textBox.ReadOnly = true;
            textBox.Size = new Size(width, 29);
        }

        private static void ConfigureEditableTextBox(
            TextBox textBox,
            int x,
            int y,
            int width)
        {
            textBox.BackColor = Color.White;
            textBox.BorderStyle = BorderStyle.FixedSingle;
            textBox.Font = new Font("Poppins", 8.5F);
            textBox.Location = new Point(x, y);
            textBox.Size = new Size(width, 29);
        }

        private static void ConfigureStorageTextBox(
            TextBox textBox,
            int x,
            int y)
        {
            textBox.Anchor =
                AnchorStyles.Top
                | AnchorStyles.Left
                | AnchorStyles.Right;

            textBox.BackColor = Color.FromArgb(248, 250, 252);
            textBox.BorderStyle = BorderStyle.FixedSingle;
            textBox.Font = new Font("Poppins", 8F);
            textBox.Location = new Point(x, y);
            textBox.ReadOnly = true;
            textBox.Size = new Size(741, 27);
        }
    }
}
