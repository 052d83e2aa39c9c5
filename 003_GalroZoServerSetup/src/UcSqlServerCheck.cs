/*
 * Finds locally registered SQL Server instances in the registry, tries a Windows-authenticated
 * connection to each, and reports the first one that opens through the status label and the three
 * public properties. If no instance is registered at all, it reveals a panel that downloads the
 * SQL Server Express installer into a fresh temporary folder, checks the file on disk against the
 * downloaded bytes, and starts it elevated. Detection runs when the control loads and again on
 * each Check click. The user is expected to finish the external setup and click Check again to
 * refresh the result.
 */
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;

namespace GalroZo.Server.Setup
{
    public class UcSqlServerCheck : UserControl
    {
        private System.ComponentModel.IContainer components;

        private Label lblTitle;
        private Label lblDescription;

        private Label lblInstance;
        private ComboBox cmbSqlInstances;

        private Label lblStatus;
        private Button btnCheckSqlServer;

        private Label lblExpressTitle;
        private Label lblExpressDescription;
        private Button btnInstallSqlExpress;
        private ProgressBar progressSqlExpress;
        private Label lblExpressStatus;

        /// <summary>
        /// Set to true only when a connection to some detected instance actually opened; every new
        /// check resets it to false first.
        /// </summary>
        public bool SqlServerAvailable { get; private set; } = false;
        /// <summary>
        /// Replaced wholesale by each check, so callers holding the old list do not see later
        /// results.
        /// </summary>
        public List<string> SqlInstances { get; private set; } = new List<string>();
        /// <summary>
        /// Holds the connected instance, or the first listed instance when none connected, or an
        /// empty string when nothing was found or the check failed.
        /// </summary>
        public string SelectedSqlInstance { get; private set; } = "";

        public UcSqlServerCheck()
        {
            InitializeComponent();

            // Handlers are attached here because the buttons exist only once InitializeComponent
            // has run.
            btnCheckSqlServer.Click += btnCheckSqlServer_Click;
            btnInstallSqlExpress.Click += btnInstallSqlExpress_Click;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs detection as soon as the control loads, after the base class has raised Load.
            CheckSqlServer();
        }

        private void btnCheckSqlServer_Click(object sender, EventArgs e)
        {
            CheckSqlServer();
        }

        private async void btnInstallSqlExpress_Click(object sender, EventArgs e)
        {
            // Every failure inside the awaited method is caught and shown on the Express status
            // label, so nothing escapes this async void handler.
            await DownloadAndLaunchSqlExpressAsync();
        }

        /// <summary>
        /// Runs synchronously on the caller's thread, and each registered instance that does not
        /// answer can hold it for up to the 5-second connect timeout in TestConnection.
        /// </summary>
        private void CheckSqlServer()
        {
            try
            {
                // State is cleared before any work so that a failed or partial check never leaves
                // a stale positive result.
                SqlServerAvailable = false;
                SelectedSqlInstance = "";

                // Hidden up front; only the zero-instance branch shows it again, so the Express
                // offer appears only when nothing is registered.
                HideSqlExpressOption();

                lblStatus.Text = "Checking for SQL Server...";
                lblStatus.ForeColor = Color.Black;

                SqlInstances = GetSqlInstances();

                // Cleared and refilled on every check, so reruns never duplicate entries.
                cmbSqlInstances.Items.Clear();

                foreach (string instance in SqlInstances)
                {
                    cmbSqlInstances.Items.Add(instance);
                }

                if (SqlInstances.Count == 0)
                {
                    lblStatus.Text = "SQL Server is not installed on this computer.";
                    lblStatus.ForeColor = Color.Red;

                    ShowSqlExpressOption();
                    return;
                }

                // Instances are tried in sorted order and the first success wins; for example,
                // with "PC1" and "PC1\SQLEXPRESS" both reachable, "PC1" is picked.
                foreach (string instance in SqlInstances)
                {
                    if (TestConnection(instance))
                    {
                        SelectedSqlInstance = instance;
                        SqlServerAvailable = true;

                        cmbSqlInstances.SelectedItem = instance;

                        lblStatus.Text =
                            "SQL Server is available.\r\n\r\n" +
                            "Instance: " + SelectedSqlInstance;

                        lblStatus.ForeColor = Color.Green;

                        HideSqlExpressOption();
                        return;
                    }
                }

                // Safe to index 0 because the empty list returned earlier; the first sorted
                // instance is selected so the user still sees a name even though no connection
                // worked.
                cmbSqlInstances.SelectedIndex = 0;
                SelectedSqlInstance = cmbSqlInstances.SelectedItem?.ToString() ?? "";

                lblStatus.Text =
                    "SQL Server instance found, but GalroZo could not connect to it.\r\n\r\n" +
                    "Instance: " + SelectedSqlInstance;

                lblStatus.ForeColor = Color.Red;

                // Express stays hidden here because an instance exists; the problem is connecting
                // to it, not installing one.
                HideSqlExpressOption();
            }
            catch (Exception ex)
            {
                SqlServerAvailable = false;
                SelectedSqlInstance = "";

                // The exception message is appended so the cause reaches the user without a
                // separate dialog.
                lblStatus.Text = "Unable to check SQL Server.\r\n\r\n" + ex.Message;
                lblStatus.ForeColor = Color.Red;

                HideSqlExpressOption();
            }
        }

        private async Task DownloadAndLaunchSqlExpressAsync()
        {
            // A random folder name under the temp path gives each attempt its own directory, which
            // lets CreateNew below succeed without colliding with an earlier download.
            string installerDirectory = Path.Combine(
                Path.GetTempPath(),
                Path.GetRandomFileName()
            );

            string installerPath = Path.Combine(
                installerDirectory,
                "SQL2022-SSEI-Expr.exe"
            );

            try
            {
                // Both buttons are disabled so a check or a second download cannot start while
                // this one is running; finally re-enables them.
                btnInstallSqlExpress.Enabled = false;
                btnCheckSqlServer.Enabled = false;

                progressSqlExpress.Visible = true;
                lblExpressStatus.Visible = true;
                // Resets the colour to the neutral grey, because an earlier failed attempt may
                // have left the label red.
                lblExpressStatus.ForeColor = Color.FromArgb(71, 85, 105);
                lblExpressStatus.Text = "Downloading Microsoft SQL Server Express...";

                using (HttpClient client = new HttpClient())
                {
                    // Applies to the whole request, body included, because GetByteArrayAsync reads
                    // the complete response into memory.
                    client.Timeout = TimeSpan.FromMinutes(10);

                    byte[] fileBytes = await client.GetByteArrayAsync(
                        "https://go.microsoft.com/fwlink/?linkid=2216019"
                    );

                    // The directory is created only after the download succeeds, so a failed
                    // download leaves nothing on disk.
                    Directory.CreateDirectory(installerDirectory);

                    // CreateNew throws if the file already exists instead of overwriting it.
                    using (FileStream output = new FileStream(
                        installerPath,
                        FileMode.CreateNew,
                        FileAccess.Write,
                        FileShare.None))
                    {
                        await output.WriteAsync(fileBytes, 0, fileBytes.Length);
                    }

                    if (!File.Exists(installerPath))
                    {
                        throw new FileNotFoundException(
                            "SQL Server Express installer was not downloaded.",
                            installerPath
                        );
                    }

                    FileInfo installerFile = new FileInfo(installerPath);

                    // A zero-length file is rejected before any launch is attempted.
                    if (installerFile.Length == 0)
                    {
                        throw new InvalidOperationException(
                            "The downloaded SQL Server Express installer is empty."
                        );
                    }

                    lblExpressStatus.Text =
                        "Download complete. Starting SQL Server Express setup...";

                    // UseShellExecute with the runas verb asks the shell to start the installer
                    // elevated.
                    ProcessStartInfo startInfo = new ProcessStartInfo
                    {
                        FileName = installerPath,
                        UseShellExecute = true,
                        Verb = "runas"
                    };

                    // The installer is reopened with FileShare.Read and kept open through
                    // Process.Start, so no other handle can open it for writing between the check
                    // and the launch.
                    using (FileStream installerLock = new FileStream(
                        installerPath,
                        FileMode.Open,
                        FileAccess.Read,
                        FileShare.Read))
                    {
                        // A cheap length comparison runs first, so a size mismatch fails before
                        // the full byte-by-byte comparison.
                        if (installerLock.Length != fileBytes.Length)
                        {
                            throw new InvalidOperationException(
                                "The SQL Server Express installer on disk does not match the downloaded file."
                            );
                        }

                        // Reads the file back into a buffer the size of the download so it can be
                        // compared with the bytes received.
                        byte[] writtenBytes = new byte[fileBytes.Length];
                        await installerLock.ReadAsync(writtenBytes, 0, writtenBytes.Length);

                        if (!writtenBytes.AsSpan().SequenceEqual(fileBytes))
                        {
                            throw new InvalidOperationException(
                                "The SQL Server Express installer on disk does not match the downloaded file."
                            );
                        }

                        Process.Start(startInfo);
                    }

                    // Success here means only that the installer process was started; installation
                    // progress is not tracked, which is why the user is told to click Check again.
                    lblExpressStatus.Text =
                        "Microsoft SQL Server Express setup has started.\r\n\r\n" +
                        "Complete the SQL Server setup, then return here and click Check SQL Server.";
                }
            }
            catch (Win32Exception ex) when (ex.NativeErrorCode == 1223)
            {
                // Reached when starting the installer fails with the native error code the filter
                // matches, which this branch reports as the user cancelling.
                lblExpressStatus.Visible = true;
                lblExpressStatus.Text =
                    "SQL Server Express installation was cancelled.";
                lblExpressStatus.ForeColor = Color.Red;
            }
            catch (HttpRequestException ex)
            {
                // Network and HTTP status failures from the download land here with a connectivity
                // hint; all other failures fall through to the general branch below.
                lblExpressStatus.Visible = true;
                lblExpressStatus.Text =
                    "Unable to download SQL Server Express.\r\n\r\n" +
                    "Check the internet connection and try again.\r\n\r\n" +
                    ex.Message;

                lblExpressStatus.ForeColor = Color.Red;
            }
            catch (Exception ex)
            {
                lblExpressStatus.Visible = true;
                lblExpressStatus.Text =
                    "Unable to download or start SQL Server Express.\r\n\r\n" +
                    ex.Message;

                lblExpressStatus.ForeColor = Color.Red;
            }
            finally
            {
                // Runs on every outcome; the status label is left visible so the last message
                // stays on screen.
                progressSqlExpress.Visible = false;
                btnInstallSqlExpress.Enabled = true;
                btnCheckSqlServer.Enabled = true;
            }
        }

        /// <summary>
        /// Re-enabling the button covers the case where it was left disabled; old Express status
        /// text is cleared so a previous attempt's message does not reappear.
        /// </summary>
        private void ShowSqlExpressOption()
        {
            lblExpressTitle.Visible = true;
            lblExpressDescription.Visible = true;

            btnInstallSqlExpress.Visible = true;
            btnInstallSqlExpress.Enabled = true;

            progressSqlExpress.Visible = false;
            lblExpressStatus.Visible = false;
            lblExpressStatus.Text = "";
        }

        /// <summary>
        /// Also clears the Express status text, so when the panel is shown again it starts empty.
        /// </summary>
        private void HideSqlExpressOption()
        {
            lblExpressTitle.Visible = false;
            lblExpressDescription.Visible = false;

            btnInstallSqlExpress.Visible = false;

            progressSqlExpress.Visible = false;
            lblExpressStatus.Visible = false;
            lblExpressStatus.Text = "";
        }

        /// <summary>
        /// Any exception, whether bad name, unreachable server or login failure, is reported as
        /// false. The connection is disposed as soon as it has opened, so this only probes
        /// reachability with the current Windows account against master.
        /// </summary>
        private bool TestConnection(string instance)
        {
            try
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();

                builder.DataSource = instance;
                builder.InitialCatalog = "master";
                builder.IntegratedSecurity = true;
                // Skips certificate validation so that a server using a self-signed certificate
                // does not fail the probe.
                builder.TrustServerCertificate = true;
                // Bounds each attempt to 5 seconds, which caps the delay per unreachable instance
                // during a check.
                builder.ConnectTimeout = 5;

                using (SqlConnection conn = new SqlConnection(builder.ConnectionString))
                {
                    conn.Open();
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Merges both registry views; the case-insensitive set keeps an instance only once even
        /// when both views list it.
        /// </summary>
        private List<string> GetSqlInstances()
        {
            HashSet<string> instances = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            ReadSqlInstances(RegistryView.Registry64, instances);
            ReadSqlInstances(RegistryView.Registry32, instances);

            // Sorting with the default comparer puts a bare machine name before its named
            // instances, for example "PC1" before "PC1\SQLEXPRESS".
            return instances.OrderBy(x => x).ToList();
        }

        /// <summary>
        /// Adds data-source names to the caller's set. Any exception while reading this view is
        /// swallowed, so the set keeps whatever was added before it and the other view is still
        /// read.
        /// </summary>
        private void ReadSqlInstances(
            RegistryView registryView,
            HashSet<string> instances)
        {
            try
            {
                using (RegistryKey baseKey =
                    RegistryKey.OpenBaseKey(
                        RegistryHive.LocalMachine,
                        registryView))
                {
                    using (RegistryKey instanceKey =
                        baseKey.OpenSubKey(
                            @"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL"))
                    {
                        // A machine with no SQL Server has no such key, so this view adds nothing.
                        if (instanceKey == null)
                        {
                            return;
                        }

                        // Each value name under this key is an instance name; only the names are
                        // used, not the values.
                        foreach (string name in instanceKey.GetValueNames())
                        {
                            string instance;

                            if (string.Equals(
                                    name,
                                    "MSSQLSERVER",
                                    StringComparison.OrdinalIgnoreCase))
                            {
                                // The default instance is reached through the machine name alone,
                                // so a value named MSSQLSERVER on PC1 becomes "PC1".
                                instance = Environment.MachineName;
                            }
                            else
                            {
                                // Named instances use machine\name form, so a value named
                                // SQLEXPRESS on PC1 becomes "PC1\SQLEXPRESS".
                                instance =
                                    Environment.MachineName + @"\" + name;
                            }

                            instances.Add(instance);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only during explicit disposal; the base call then
            // handles the control and its children.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control with fixed positions and sizes inside a single suspended layout
        /// pass. The whole Express group starts hidden, and only ShowSqlExpressOption reveals it.
        /// The marquee progress bar shows activity without a percentage, because the download
        /// reports no progress.
        /// </summary>
        private void InitializeComponent()
        {
            lblTitle = new Label();
            lblDescription = new Label();
            lblInstance = new Label();
            cmbSqlInstances = new ComboBox();
            lblStatus = new Label();
            btnCheckSqlServer = new Button();

            lblExpressTitle = new Label();
            lblExpressDescription = new Label();
            btnInstallSqlExpress = new Button();
            progressSqlExpress = new ProgressBar();
            lblExpressStatus = new Label();

            SuspendLayout();

            lblTitle.AutoSize = true;
            lblTitle.Font = new Font("Poppins", 16F, FontStyle.Bold);
            lblTitle.Location = new Point(30, 30);
            lblTitle.Text = "SQL Server Check";

            lblDescription.AutoSize = true;
            lblDescription.Font = new Font("Poppins", 10F);
            lblDescription.ForeColor = Color.FromArgb(100, 116, 139);
            lblDescription.Location = new Point(32, 75);
            lblDescription.Text =
                "Detect installed SQL Server instances and verify availability.";

            lblInstance.AutoSize = true;
            lblInstance.Font = new Font("Poppins", 9F);
            lblInstance.Location = new Point(35, 135);
            lblInstance.Text = "SQL Instance";

            cmbSqlInstances.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbSqlInstances.Font = new Font("Poppins", 9F);
            cmbSqlInstances.Location = new Point(180, 130);
            cmbSqlInstances.Size = new Size(350, 30);

            lblStatus.AutoSize = true;
            lblStatus.Font = new Font("Poppins", 10F, FontStyle.Bold);
            lblStatus.Location = new Point(35, 190);
            lblStatus.MaximumSize = new Size(650, 0);
            lblStatus.Text = "SQL Server status will appear here.";

            btnCheckSqlServer.Text = "Check SQL Server";
            btnCheckSqlServer.Font = new Font("Poppins", 9F);
            btnCheckSqlServer.Size = new Size(180, 38);
            btnCheckSqlServer.Location = new Point(35, 245);

            lblExpressTitle.AutoSize = true;
            lblExpressTitle.Font = new Font("Poppins", 11F, FontStyle.Bold);
            lblExpressTitle.Location = new Point(35, 320);
            lblExpressTitle.Text = "SQL Server Express";
            lblExpressTitle.Visible = false;

            lblExpressDescription.AutoSize = true;
            lblExpressDescription.Font = new Font("Poppins", 9F);
            lblExpressDescription.ForeColor = Color.FromArgb(100, 116, 139);
            lblExpressDescription.Location = new Point(35, 355);
            lblExpressDescription.MaximumSize = new Size(650, 0);
            lblExpressDescription.Text =
                "No compatible SQL Server was found. GalroZo can install Microsoft SQL Server Express automatically.";
            lblExpressDescription.Visible = false;

            btnInstallSqlExpress.Text = "Install SQL Server Express";
            btnInstallSqlExpress.Font = new Font("Poppins", 9F);
            btnInstallSqlExpress.Size = new Size(230, 40);
            btnInstallSqlExpress.Location = new Point(35, 405);
            btnInstallSqlExpress.Visible = false;

            progressSqlExpress.Location = new Point(285, 410);
            progressSqlExpress.Size = new Size(350, 24);
            progressSqlExpress.Style = ProgressBarStyle.Marquee;
            progressSqlExpress.MarqueeAnimationSpeed = 30;
            progressSqlExpress.Visible = false;

            lblExpressStatus.AutoSize = true;
            lblExpressStatus.Font = new Font("Poppins", 9F);
            lblExpressStatus.ForeColor = Color.FromArgb(71, 85, 105);
            lblExpressStatus.Location = new Point(35, 460);
            lblExpressStatus.MaximumSize = new Size(650, 0);
            lblExpressStatus.Text = "";
            lblExpressStatus.Visible = false;

            Controls.Add(lblTitle);
            Controls.Add(lblDescription);
            Controls.Add(lblInstance);
            Controls.Add(cmbSqlInstances);
            Controls.Add(lblStatus);
            Controls.Add(btnCheckSqlServer);

            Controls.Add(lblExpressTitle);
            Controls.Add(lblExpressDescription);
            Controls.Add(btnInstallSqlExpress);
            Controls.Add(progressSqlExpress);
            Controls.Add(lblExpressStatus);

            Name = "UcSqlServerCheck";
            Size = new Size(750, 540);

            ResumeLayout(false);
            PerformLayout();
        }
    }
}
