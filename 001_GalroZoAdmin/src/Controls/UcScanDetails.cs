/*
 * A Windows Forms control that shows one scan job's summary and lists that job's files that failed
 * or timed out. The host calls SetScanJob, and the job is read when the control's Load event
 * fires. At that point the summary labels are filled from the job. The job's scanned files are
 * then fetched over HTTP, filtered to the two failure statuses, sorted newest first and bound to
 * the grid. While the fetch runs, the Back button and the grid are disabled and a loading label
 * shows. Pressing Back raises BackRequested so the host can navigate away. The control creates its
 * own HttpClient and disposes it with itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using GalroZo.Admin.Services;
using GalroZo.Shared.Models;

namespace GalroZo.Admin.Controls;

public class UcScanDetails : UserControl
{
    /// <summary>
    /// Created by this control and disposed with it.
    /// </summary>
    private readonly HttpClient _httpClient;
    /// <summary>
    /// Wraps _httpClient; both are created once in the constructor and reused for every fetch.
    /// </summary>
    private readonly ScannedFileClient _scannedFileClient;

    /// <summary>
    /// Stays null until SetScanJob is called; if still null at Load, nothing is filled and no
    /// request is sent.
    /// </summary>
    private ScanJob? _scanJob;

    private IContainer? components;
    private Label lblTitle;
    private Label lblDescription;
    private Button btnBack;
    private Panel pnlSummaryCard;
    private Label lblAgent;
    private Label lblAgentValue;
    private Label lblMachine;
    private Label lblMachineValue;
    private Label lblStatus;
    private Label lblStatusValue;
    private Label lblStarted;
    private Label lblStartedValue;
    private Label lblCompleted;
    private Label lblCompletedValue;
    private Label lblFilesFound;
    private Label lblFilesFoundValue;
    private Label lblFilesProcessed;
    private Label lblFilesProcessedValue;
    private Label lblFilesWithPii;
    private Label lblFilesWithPiiValue;
    private Label lblFindings;
    private Label lblFindingsValue;
    private Label lblErrors;
    private Label lblErrorsValue;
    private Panel pnlUnprocessedCard;
    private Label lblUnprocessedTitle;
    private Label lblUnprocessedDescription;
    private Label lblUnprocessedCount;
    private Label lblLoading;
    private DataGridView dgvUnprocessedFiles;

    public UcScanDetails()
    {
        InitializeComponent();

        _httpClient = new HttpClient();
        _scannedFileClient = new ScannedFileClient(_httpClient);

        // Handlers are attached after InitializeComponent because the controls they hang on do not
        // exist before it.
        btnBack.Click += btnBack_Click;
        Load += UcScanDetails_Load;
        dgvUnprocessedFiles.CellFormatting += dgvUnprocessedFiles_CellFormatting;
    }

    public event EventHandler? BackRequested;

    /// <summary>
    /// Only stores the job. The labels and grid are filled from it when Load fires, so a call after
    /// Load changes nothing on screen.
    /// </summary>
    public void SetScanJob(ScanJob scanJob)
    {
        _scanJob = scanJob;
    }

    /// <summary>
    /// The summary is filled from memory before the awaited fetch, so it is visible while the file
    /// list is still loading.
    /// </summary>
    private async void UcScanDetails_Load(object? sender, EventArgs e)
    {
        if (_scanJob == null)
        {
            return;
        }

        PopulateScanSummary();
        await LoadUnprocessedFilesAsync();
    }

    private void btnBack_Click(object? sender, EventArgs e)
    {
        BackRequested?.Invoke(this, EventArgs.Empty);
    }

    private void PopulateScanSummary()
    {
        if (_scanJob == null)
        {
            return;
        }

        // Empty or whitespace-only text shows "-" rather than a blank field.
        lblAgentValue.Text = string.IsNullOrWhiteSpace(_scanJob.AgentName)
            ? "-"
            : _scanJob.AgentName;

        lblMachineValue.Text = string.IsNullOrWhiteSpace(_scanJob.MachineName)
            ? "-"
            : _scanJob.MachineName;

        lblStatusValue.Text = string.IsNullOrWhiteSpace(_scanJob.Status)
            ? "-"
            : _scanJob.Status;

        // A missing time shows "-"; otherwise it is converted to local time. For example, 14:05
        // UTC shows as 16:05 on a machine two hours ahead of UTC.
        lblStartedValue.Text = _scanJob.StartedOnUtc?.ToLocalTime().ToString("dd MMM yyyy HH:mm") ?? "-";
        lblCompletedValue.Text = _scanJob.CompletedOnUtc?.ToLocalTime().ToString("dd MMM yyyy HH:mm") ?? "-";

        lblFilesFoundValue.Text = _scanJob.TotalFilesFound.ToString();
        lblFilesProcessedValue.Text = _scanJob.FilesProcessed.ToString();
        lblFilesWithPiiValue.Text = _scanJob.FilesWithPii.ToString();
        lblFindingsValue.Text = _scanJob.FindingsCount.ToString();
        lblErrorsValue.Text = _scanJob.ErrorCount.ToString();
    }

    private async Task LoadUnprocessedFilesAsync()
    {
        if (_scanJob == null)
        {
            return;
        }

        try
        {
            // The finally block re-enables the controls whether the fetch succeeds or throws.
            SetLoadingState(true);

            var allFiles = await _scannedFileClient.GetScannedFilesAsync(
                UcSettings.ServerUrl,
                _scanJob.ScanJobId);

            // Status matching ignores case, so "failed" and "TIMEDOUT" also qualify; every other
            // status is dropped before sorting.
            var unprocessedFiles = allFiles
                .Where(file =>
                    string.Equals(file.ProcessingStatus, "Failed", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(file.ProcessingStatus, "TimedOut", StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(file => file.ProcessedOnUtc)
                .ToList();

            dgvUnprocessedFiles.DataSource = unprocessedFiles;
            // Only a count of exactly one gets the singular wording; zero gives "0 unprocessed
            // files".
            lblUnprocessedCount.Text = unprocessedFiles.Count == 1
                ? "1 unprocessed file"
                : $"{unprocessedFiles.Count} unprocessed files";

            // Runs after binding, because grid rows exist only once DataSource is set; only
            // timed-out rows get the spaced label, and failed rows keep the status text as
            // received.
            foreach (DataGridViewRow row in dgvUnprocessedFiles.Rows)
            {
                if (row.DataBoundItem is not ScannedFile scannedFile)
                {
                    continue;
                }

                if (string.Equals(
                    scannedFile.ProcessingStatus,
                    "TimedOut",
                    StringComparison.OrdinalIgnoreCase))
                {
                    row.Cells["colStatus"].Value = "Timed Out";
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception from the fetch or binding ends here. The grid and count keep whatever
            // they showed before.
            MessageBox.Show(
                "Unable to load unprocessed files.\r\n\r\n" + ex.Message,
                "Scan Details Error",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
        finally
        {
            SetLoadingState(false);
        }
    }

    /// <summary>
    /// Processed times are stored in UTC and shown in the machine's local zone, as the summary's
    /// times are.
    /// </summary>
    private void dgvUnprocessedFiles_CellFormatting(object? sender, DataGridViewCellFormattingEventArgs e)
    {
        // Only cells in the Processed column that hold a DateTime are rewritten, using that
        // column's "dd MMM yyyy HH:mm" format. Setting FormattingApplied stops the grid from
        // formatting the value again.
        if (e.ColumnIndex == dgvUnprocessedFiles.Columns["colProcessed"].Index && e.Value is DateTime processedOnUtc)
        {
            e.Value = processedOnUtc.ToLocalTime().ToString(e.CellStyle.Format);
            e.FormattingApplied = true;
        }
    }

    private void SetLoadingState(bool isLoading)
    {
        // Back is disabled so the user cannot leave while a fetch is in progress.
        btnBack.Enabled = !isLoading;
        dgvUnprocessedFiles.Enabled = !isLoading;
        lblLoading.Visible = isLoading;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        // The HttpClient is disposed only on an explicit Dispose, not on the finalizer path.
        if (disposing)
        {
            _httpClient.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Every control is built in code with fixed pixel positions. AutoGenerateColumns is off, so
    /// the grid shows only the seven hand-declared columns.
    /// </summary>
    private void InitializeComponent()
    {
        lblTitle = new Label();
        lblDescription = new Label();
        btnBack = new Button();
        pnlSummaryCard = new Panel();
        lblAgent = new Label();
        lblAgentValue = new Label();
        lblMachine = new Label();
        lblMachineValue = new Label();
        lblStatus = new Label();
        lblStatusValue = new Label();
        lblStarted = new Label();
        lblStartedValue = new Label();
        lblCompleted = new Label();
        lblCompletedValue = new Label();
        lblFilesFound = new Label();
        lblFilesFoundValue = new Label();
        lblFilesProcessed = new Label();
        lblFilesProcessedValue = new Label();
        lblFilesWithPii = new Label();
        lblFilesWithPiiValue = new Label();
        lblFindings = new Label();
        lblFindingsValue = new Label();
        lblErrors = new Label();
        lblErrorsValue = new Label();
        pnlUnprocessedCard = new Panel();
        lblUnprocessedTitle = new Label();
        lblUnprocessedDescription = new Label();
        lblUnprocessedCount = new Label();
        lblLoading = new Label();
        dgvUnprocessedFiles = new DataGridView();

        ((ISupportInitialize)dgvUnprocessedFiles).BeginInit();
        pnlSummaryCard.SuspendLayout();
        pnlUnprocessedCard.SuspendLayout();
        SuspendLayout();

        btnBack.BackColor = Color.White;
        btnBack.Cursor = Cursors.Hand;
        btnBack.FlatStyle = FlatStyle.Flat;
        btnBack.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
        btnBack.Font = new Font("Poppins", 8.5F);
        btnBack.ForeColor = Color.FromArgb(51, 65, 85);
        btnBack.Location = new Point(30, 20);
        btnBack.Size = new Size(82, 32);
        btnBack.Text = "← Back";
        btnBack.UseVisualStyleBackColor = false;

        lblTitle.AutoSize = true;
        lblTitle.Font = new Font("Poppins", 18F, FontStyle.Bold);
        lblTitle.ForeColor = Color.FromArgb(17, 24, 39);
        lblTitle.Location = new Point(130, 18);
        lblTitle.Text = "Scan Details";

        lblDescription.AutoSize = true;
        lblDescription.Font = new Font("Poppins", 9F);
        lblDescription.ForeColor = Color.FromArgb(100, 116, 139);
        lblDescription.Location = new Point(132, 58);
        lblDescription.Text = "Review scan information and files that could not be processed.";

        pnlSummaryCard.BackColor = Color.White;
        pnlSummaryCard.BorderStyle = BorderStyle.FixedSingle;
        pnlSummaryCard.Location = new Point(30, 95);
        pnlSummaryCard.Size = new Size(940, 150);

        ConfigureSummaryCaption(lblAgent, "Agent", 20, 15);
        ConfigureSummaryValue(lblAgentValue, "-", 20, 37, 175);
        ConfigureSummaryCaption(lblMachine, "Machine", 215, 15);
        ConfigureSummaryValue(lblMachineValue, "-", 215, 37, 175);
        ConfigureSummaryCaption(lblStatus, "Status", 410, 15);
        ConfigureSummaryValue(lblStatusValue, "-", 410, 37, 120);
        ConfigureSummaryCaption(lblStarted, "Started", 550, 15);
        ConfigureSummaryValue(lblStartedValue, "-", 550, 37, 170);
        ConfigureSummaryCaption(lblCompleted, "Completed", 740, 15);
        ConfigureSummaryValue(lblCompletedValue, "-", 740, 37, 170);
        ConfigureSummaryCaption(lblFilesFound, "Files Found", 20, 82);
        ConfigureSummaryValue(lblFilesFoundValue, "0", 20, 104, 120);
        ConfigureSummaryCaption(lblFilesProcessed, "Files Processed", 170, 82);
        ConfigureSummaryValue(lblFilesProcessedValue, "0", 170, 104, 130);
        ConfigureSummaryCaption(lblFilesWithPii, "Files with PII", 330, 82);
        ConfigureSummaryValue(lblFilesWithPiiValue, "0", 330, 104, 120);
        ConfigureSummaryCaption(lblFindings, "Findings", 480, 82);
        ConfigureSummaryValue(lblFindingsValue, "0", 480, 104, 120);
        ConfigureSummaryCaption(lblErrors, "Errors", 630, 82);
        ConfigureSummaryValue(lblErrorsValue, "0", 630, 104, 120);

        pnlSummaryCard.Controls.Add(lblAgent);
        pnlSummaryCard.Controls.Add(lblAgentValue);
        pnlSummaryCard.Controls.Add(lblMachine);
        pnlSummaryCard.Controls.Add(lblMachineValue);
        pnlSummaryCard.Controls.Add(lblStatus);
        pnlSummaryCard.Controls.Add(lblStatusValue);
        pnlSummaryCard.Controls.Add(lblStarted);
        pnlSummaryCard.Controls.Add(lblStartedValue);
        pnlSummaryCard.Controls.Add(lblCompleted);
        pnlSummaryCard.Controls.Add(lblCompletedValue);
        pnlSummaryCard.Controls.Add(lblFilesFound);
        pnlSummaryCard.Controls.Add(lblFilesFoundValue);
        pnlSummaryCard.Controls.Add(lblFilesProcessed);
        pnlSummaryCard.Controls.Add(lblFilesProcessedValue);
        pnlSummaryCard.Controls.Add(lblFilesWithPii);
        pnlSummaryCard.Controls.Add(lblFilesWithPiiValue);
        pnlSummaryCard.Controls.Add(lblFindings);
        pnlSummaryCard.Controls.Add(lblFindingsValue);
        pnlSummaryCard.Controls.Add(lblErrors);
        pnlSummaryCard.Controls.Add(lblErrorsValue);

        pnlUnprocessedCard.BackColor = Color.White;
        pnlUnprocessedCard.BorderStyle = BorderStyle.FixedSingle;
        pnlUnprocessedCard.Location = new Point(30, 260);
        pnlUnprocessedCard.Size = new Size(940, 265);

        lblUnprocessedTitle.AutoSize = true;
        lblUnprocessedTitle.Font = new Font("Poppins", 11F, FontStyle.Bold);
        lblUnprocessedTitle.ForeColor = Color.FromArgb(17, 24, 39);
        lblUnprocessedTitle.Location = new Point(18, 14);
        lblUnprocessedTitle.Text = "Unprocessed Files";

        lblUnprocessedDescription.AutoSize = true;
        lblUnprocessedDescription.Font = new Font("Poppins", 8F);
        lblUnprocessedDescription.ForeColor = Color.FromArgb(100, 116, 139);
        lblUnprocessedDescription.Location = new Point(20, 42);
        lblUnprocessedDescription.Text = "Files that failed processing or exceeded the permitted processing time.";

        lblUnprocessedCount.AutoSize = false;
        lblUnprocessedCount.Font = new Font("Poppins", 8.5F, FontStyle.Bold);
        lblUnprocessedCount.ForeColor = Color.FromArgb(71, 85, 105);
        lblUnprocessedCount.Location = new Point(730, 18);
        lblUnprocessedCount.Size = new Size(185, 25);
        lblUnprocessedCount.Text = "0 unprocessed files";
        lblUnprocessedCount.TextAlign = ContentAlignment.MiddleRight;

        lblLoading.AutoSize = false;
        lblLoading.BackColor = Color.White;
        lblLoading.Font = new Font("Poppins", 9F);
        lblLoading.ForeColor = Color.FromArgb(100, 116, 139);
        lblLoading.Location = new Point(20, 105);
        lblLoading.Size = new Size(895, 40);
        lblLoading.Text = "Loading unprocessed files...";
        lblLoading.TextAlign = ContentAlignment.MiddleCenter;
        lblLoading.Visible = false;

        dgvUnprocessedFiles.AllowUserToAddRows = false;
        dgvUnprocessedFiles.AllowUserToDeleteRows = false;
        dgvUnprocessedFiles.AllowUserToResizeRows = false;
        dgvUnprocessedFiles.AutoGenerateColumns = false;
        dgvUnprocessedFiles.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        dgvUnprocessedFiles.BackgroundColor = Color.White;
        dgvUnprocessedFiles.BorderStyle = BorderStyle.None;
        dgvUnprocessedFiles.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
        dgvUnprocessedFiles.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
        dgvUnprocessedFiles.ColumnHeadersHeight = 40;
        dgvUnprocessedFiles.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        dgvUnprocessedFiles.ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle
        {
            BackColor = Color.FromArgb(239, 246, 255),
            ForeColor = Color.FromArgb(17, 24, 39),
            Font = new Font("Poppins", 8F, FontStyle.Bold),
            Alignment = DataGridViewContentAlignment.MiddleLeft,
            Padding = new Padding(8, 0, 5, 0),
            SelectionBackColor = Color.FromArgb(239, 246, 255),
            SelectionForeColor = Color.FromArgb(17, 24, 39)
        };
        dgvUnprocessedFiles.DefaultCellStyle = new DataGridViewCellStyle
        {
            BackColor = Color.White,
            ForeColor = Color.FromArgb(30, 41, 59),
            Font = new Font("Poppins", 8F),
            Alignment = DataGridViewContentAlignment.MiddleLeft,
            Padding = new Padding(8, 0, 5, 0),
            SelectionBackColor = Color.FromArgb(219, 234, 254),
            SelectionForeColor = Color.FromArgb(17, 24, 39),
            WrapMode = DataGridViewTriState.False
        };
        dgvUnprocessedFiles.EnableHeadersVisualStyles = false;
        dgvUnprocessedFiles.GridColor = Color.FromArgb(226, 232, 240);
        dgvUnprocessedFiles.Location = new Point(20, 72);
        dgvUnprocessedFiles.ReadOnly = true;
        dgvUnprocessedFiles.RowHeadersVisible = false;
        dgvUnprocessedFiles.RowTemplate.Height = 36;
        dgvUnprocessedFiles.ScrollBars = ScrollBars.Both;
        dgvUnprocessedFiles.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvUnprocessedFiles.Size = new Size(895, 170);

        dgvUnprocessedFiles.Columns.Add(new DataGridViewTextBoxColumn
        {
            Name = "colFileName",
            HeaderText = "File Name",
            DataPropertyName = "FileName",
            Width = 150
        });
        dgvUnprocessedFiles.Columns.Add(new DataGridViewTextBoxColumn
        {
            Name = "colFilePath",
            HeaderText = "Full File Path",
            DataPropertyName = "FilePath",
            Width = 285
        });
        dgvUnprocessedFiles.Columns.Add(new DataGridViewTextBoxColumn
        {
            Name = "colType",
            HeaderText = "Type",
            DataPropertyName = "FileExtension",
            Width = 70
        });
        dgvUnprocessedFiles.Columns.Add(new DataGridViewTextBoxColumn
        {
            Name = "colSize",
            HeaderText = "Size",
            DataPropertyName = "FileSizeBytes",
            Width = 85
        });
        dgvUnprocessedFiles.Columns.Add(new DataGridViewTextBoxColumn
        {
            Name = "colStatus",
            HeaderText = "Status",
            DataPropertyName = "ProcessingStatus",
            Width = 90
        });
        dgvUnprocessedFiles.Columns.Add(new DataGridViewTextBoxColumn
        {
            Name = "colReason",
            HeaderText = "Reason",
            DataPropertyName = "ErrorMessage",
            Width = 245
        });
        dgvUnprocessedFiles.Columns.Add(new DataGridViewTextBoxColumn
        {
            Name = "colProcessed",
            HeaderText = "Processed",
            DataPropertyName = "ProcessedOnUtc",
            Width = 155,
            DefaultCellStyle = new DataGridViewCellStyle { Format = "dd MMM yyyy HH:mm" }
        });

        pnlUnprocessedCard.Controls.Add(lblUnprocessedTitle);
        pnlUnprocessedCard.Controls.Add(lblUnprocessedDescription);
        pnlUnprocessedCard.Controls.Add(lblUnprocessedCount);
        pnlUnprocessedCard.Controls.Add(lblLoading);
        pnlUnprocessedCard.Controls.Add(dgvUnprocessedFiles);

        BackColor = Color.FromArgb(248, 250, 252);
        Controls.Add(btnBack);
        Controls.Add(lblTitle);
        Controls.Add(lblDescription);
        Controls.Add(pnlSummaryCard);
        Controls.Add(pnlUnprocessedCard);
        Font = new Font("Poppins", 9F);
        Name = "UcScanDetails";
        Size = new Size(1000, 550);

        pnlSummaryCard.ResumeLayout(false);
        pnlSummaryCard.PerformLayout();
        pnlUnprocessedCard.ResumeLayout(false);
        pnlUnprocessedCard.PerformLayout();
        ((ISupportInitialize)dgvUnprocessedFiles).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Small grey caption placed above its matching value label.
    /// </summary>
    private static void ConfigureSummaryCaption(
        Label label,
        string text,
        int x,
        int y)
    {
        label.AutoSize = true;
        label.Font = new Font("Poppins", 7.5F);
        label.ForeColor = Color.FromArgb(100, 116, 139);
        label.Location = new Point(x, y);
        label.Text = text;
    }

    /// <summary>
    /// AutoSize is off, so each value has the fixed width the caller passes. AutoEllipsis cuts long
    /// text with "..." instead of letting it run into the next field.
    /// </summary>
    private static void ConfigureSummaryValue(
        Label label,
        string text,
        int x,
        int y,
        int width)
    {
        label.AutoSize = false;
        label.Font = new Font("Poppins", 9F, FontStyle.Bold);
        label.ForeColor = Color.FromArgb(30, 41, 59);
        label.Location = new Point(x, y);
        label.Size = new Size(width, 25);
        label.Text = text;
        label.AutoEllipsis = true;
    }
}
