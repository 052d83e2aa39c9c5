/*
 * Last page of the server setup: when the page loads it reads the setup settings file beside the
 * executable and shows the database name, the SQL Server instance and the install path. The Finish
 * button closes the host form with an OK result.
 */
using System.Drawing;
using System.Text.Json;

namespace GalroZo.Server.Setup
{
    public class UcSetupComplete : UserControl
    {
        private readonly string _settingsFile;

        public UcSetupComplete()
        {
            InitializeComponent();

            _settingsFile = Path.Combine(
                AppDomain.CurrentDomain.BaseDirectory,
                "serverinstallsettings.json");

            // The file is read on Load, when the page is first shown, not in the constructor.
            Load +=
                UcSetupComplete_Load;

            btnFinish.Click +=
                btnFinish_Click;
        }

        private void UcSetupComplete_Load(
            object? sender,
            EventArgs e)
        {
            LoadInstallationDetails();
        }

        private void LoadInstallationDetails()
        {
            try
            {
                // Only the database label changes; the other two labels keep their designer text.
                if (!File.Exists(_settingsFile))
                {
                    lblDatabaseStatus.Text =
                        "Database: Settings not found";

                    return;
                }

                string json =
                    File.ReadAllText(_settingsFile);

                using var document =
                    JsonDocument.Parse(json);

                JsonElement root =
                    document.RootElement;

                // GetProperty throws if the key is absent and GetString throws if the value is not
                // a string; the catch then shows the exception message in the server label.
                string sqlServerInstance =
                    root.GetProperty(
                        "SqlServerInstance")
                        .GetString()
                    ?? "";

                string databaseName =
                    root.GetProperty(
                        "DatabaseName")
                        .GetString()
                    ?? "";

                lblDatabaseStatus.Text =
                    "Database: " + databaseName;

                lblServerStatus.Text =
                    "SQL Server: " + sqlServerInstance;

                lblInstallPath.Text =
                    "Installation Path: " +
                    AppDomain.CurrentDomain.BaseDirectory;
            }
            catch (Exception ex)
            {
                lblDatabaseStatus.Text =
                    "Database: Unable to read settings";

                lblServerStatus.Text =
                    ex.Message;
            }
        }

        private void btnFinish_Click(
            object? sender,
            EventArgs e)
        {
            // FindForm returns null when the control is not on a form, and then the click does
            // nothing.
            Form? form = FindForm();

            if (form != null)
            {
                // Setting DialogResult before Close lets a caller that used ShowDialog see OK.
                form.DialogResult = DialogResult.OK;
                form.Close();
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

        private Panel pnlSummary = null!;

        private Label lblDatabaseStatus = null!;
        private Label lblServerStatus = null!;
        private Label lblInstallPath = null!;

        private Button btnFinish = null!;

        private void InitializeComponent()
        {
            lblTitle = new Label();
            lblDescription = new Label();
            pnlSummary = new Panel();
            lblDatabaseStatus = new Label();
            lblServerStatus = new Label();
            lblInstallPath = new Label();
            btnFinish = new Button();

            SuspendLayout();

            lblTitle.AutoSize = true;
            lblTitle.Font =
                new Font(
                    "Poppins",
                    16F,
                    FontStyle.Bold);

            lblTitle.Location =
                new Point(30, 30);

            lblTitle.Text =
                "Setup Complete";

            lblDescription.AutoSize = true;
            lblDescription.Font =
                new Font(
                    "Poppins",
                    10F);

            lblDescription.ForeColor =
                Color.FromArgb(100, 116, 139);

            lblDescription.Location =
                new Point(32, 75);

            lblDescription.Text =
                "GalroZo Server has been configured successfully.";

            pnlSummary.BackColor =
                Color.White;

            pnlSummary.BorderStyle =
                BorderStyle.FixedSingle;

            pnlSummary.Location =
                new Point(35, 140);

            pnlSummary.Size =
                new Size(600, 180);

            lblDatabaseStatus.AutoSize = true;

            lblDatabaseStatus.Location =
                new Point(25, 30);

            lblDatabaseStatus.Font =
                new Font(
                    "Poppins",
                    10F);

            lblDatabaseStatus.Text =
                "Database: Configured";

            lblServerStatus.AutoSize = true;

            lblServerStatus.Location =
                new Point(25, 75);

            lblServerStatus.Font =
                new Font(
                    "Poppins",
                    10F);

            lblServerStatus.Text =
                "Server API: Ready";

            lblInstallPath.AutoSize = true;

            lblInstallPath.Location =
                new Point(25, 120);

            lblInstallPath.Font =
                new Font(
                    "Poppins",
                    10F);

            lblInstallPath.Text =
                "Installation Path: Configured";

            pnlSummary.Controls.Add(
                lblDatabaseStatus);

            pnlSummary.Controls.Add(
                lblServerStatus);

            pnlSummary.Controls.Add(
                lblInstallPath);

            btnFinish.Text =
                "Finish";

            btnFinish.Size =
                new Size(
                    120,
                    40);

            btnFinish.Location =
                new Point(
                    35,
                    370);

            Controls.Add(lblTitle);
            Controls.Add(lblDescription);
            Controls.Add(pnlSummary);
            Controls.Add(btnFinish);

            Name =
                "UcSetupComplete";

            Size =
                new Size(
                    750,
                    500);

            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
