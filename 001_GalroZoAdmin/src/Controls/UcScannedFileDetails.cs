/*
 * Shows one scanned file in a user control. A caller passes the file through SetScannedFile or
 * SetScannedFileContext, which fill the metadata and context labels at once and then start a
 * background fetch of the file's findings that fills the grid and the count labels. The reference
 * held in _scannedFile is the shared state: each load compares it on return, so a reply for a file
 * no longer shown is dropped. The back button only raises BackRequested, leaving navigation to the
 * host.
 */
using System.Net.Http.Json;
using GalroZo.Shared.Models;

namespace GalroZo.Admin.Controls;

public partial class UcScannedFileDetails : UserControl
{
    /// <summary>
    /// One client per control with a 30-second timeout; a slower request throws and ends in the
    /// catch block of LoadAndDisplayFindingsAsync.
    /// </summary>
    private readonly HttpClient _httpClient;

    public event EventHandler? BackRequested;

    /// <summary>
    /// The reference, not its contents, is what pending loads compare against to tell whether their
    /// file is still the one shown.
    /// </summary>
    private ScannedFile? _scannedFile;
    private Guid _scanJobId;
    /// <summary>
    /// These three strings show as "-" when empty or whitespace.
    /// </summary>
    private string _agentName = string.Empty;
    private string _startedDisplay = string.Empty;
    private string _completedDisplay = string.Empty;

    public UcScannedFileDetails()
    {
        InitializeComponent();
        _httpClient = new HttpClient
        {
            Timeout = TimeSpan.FromSeconds(30)
        };

        btnBack.Click += btnBack_Click;
        // Columns must exist before any DataSource is set, because AutoGenerateColumns is turned
        // off there.
        ConfigureFindingsGrid();
    }

    /// <summary>
    /// A null argument throws before any state changes. The agent and scan-time fields keep
    /// whatever an earlier SetScannedFileContext call stored, and PopulateContextDetails shows them
    /// again.
    /// </summary>
    public void SetScannedFile(ScannedFile scannedFile)
    {
        _scannedFile = scannedFile ?? throw new ArgumentNullException(nameof(scannedFile));
        _scanJobId = scannedFile.ScanJobId;
        PopulateFileDetails();
        PopulateContextDetails();
        // The task is discarded; failures during the request are handled by the method's own catch
        // block.
        _ = LoadAndDisplayFindingsAsync();
    }

    public void SetScannedFileContext(
        ScannedFile scannedFile,
        string? agentName,
        string? startedDisplay,
        string? completedDisplay)
    {
        _scannedFile = scannedFile ?? throw new ArgumentNullException(nameof(scannedFile));
        _scanJobId = scannedFile.ScanJobId;
        _agentName = agentName ?? string.Empty;
        _startedDisplay = startedDisplay ?? string.Empty;
        _completedDisplay = completedDisplay ?? string.Empty;
        PopulateFileDetails();
        PopulateContextDetails();
        _ = LoadAndDisplayFindingsAsync();
    }

    /// <summary>
    /// Binds five columns by property name. Their fill weights, 24, 18, 22, 22 and 12, share the
    /// width in proportion, and each column keeps its minimum width.
    /// </summary>
    private void ConfigureFindingsGrid()
    {
        dgvFindings.AutoGenerateColumns = false;
        dgvFindings.Columns.Clear();

        var colDetector = new DataGridViewTextBoxColumn
        {
            Name = "colDetector",
            HeaderText = "PII / Detector",
            DataPropertyName = nameof(FindingDetailItem.DetectorName),
            AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            FillWeight = 24,
            MinimumWidth = 150,
            ReadOnly = true
        };

        var colCategory = new DataGridViewTextBoxColumn
        {
            Name = "colCategory",
            HeaderText = "Category",
            DataPropertyName = nameof(FindingDetailItem.Category),
            AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            FillWeight = 18,
            MinimumWidth = 110,
            ReadOnly = true
        };

        var colMaskedValue = new DataGridViewTextBoxColumn
        {
            Name = "colMaskedValue",
            HeaderText = "Masked Value",
            DataPropertyName = nameof(FindingDetailItem.MaskedValue),
            AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            FillWeight = 22,
            MinimumWidth = 135,
            ReadOnly = true
        };

        var colLocation = new DataGridViewTextBoxColumn
        {
            Name = "colLocation",
            HeaderText = "Location",
            DataPropertyName = nameof(FindingDetailItem.Location),
            AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            FillWeight = 22,
            MinimumWidth = 135,
            ReadOnly = true
        };

        var colRisk = new DataGridViewTextBoxColumn
        {
            Name = "colRisk",
            HeaderText = "Risk",
            DataPropertyName = nameof(FindingDetailItem.RiskLevel),
            AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            FillWeight = 12,
            MinimumWidth = 80,
            ReadOnly = true
        };
        colRisk.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        colRisk.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

        dgvFindings.Columns.Add(colDetector);
        dgvFindings.Columns.Add(colCategory);
        dgvFindings.Columns.Add(colMaskedValue);
        dgvFindings.Columns.Add(colLocation);
        dgvFindings.Columns.Add(colRisk);
    }

    private async Task LoadAndDisplayFindingsAsync()
    {
        if (_scannedFile is null)
        {
            return;
        }

        // Snapshot taken before the await, used to detect that another file was set meanwhile.
        var scannedFile = _scannedFile;
        try
        {
            SetFindingsLoadingState();

            // The request uses the job and file ids read before it started. When SetScannedFile
            // is called again while it is in flight, its late reply, or its failure, is dropped,
            // so only the file now shown fills the grid.
            var findingDetails = await LoadFindingDetailsAsync();
            if (_scannedFile != scannedFile)
            {
                return;
            }

            // IsBuiltIn splits the results: 3 built-in and 2 custom show PII 3, Custom 2 and Total
            // 5. The total replaces the FindingsCount that PopulateFileDetails wrote.
            var piiCount = findingDetails.Count(item => item.IsBuiltIn);
            var customPiiCount = findingDetails.Count(item => !item.IsBuiltIn);

            lblPiiCountValue.Text = piiCount.ToString("N0");
            lblCustomCountValue.Text = customPiiCount.ToString("N0");
            lblFindingsValue.Text = findingDetails.Count.ToString("N0");
            lblUnprocessedValue.Text = IsUnprocessed(_scannedFile.ProcessingStatus) ? "Yes" : "No";

            // Drops the old binding before the new list is assigned.
            dgvFindings.DataSource = null;
            // Ranks High, Medium, Low, then anything else, with ties broken by detector name and
            // then location; a Low result sorts after every High one regardless of name.
            dgvFindings.DataSource = findingDetails
                .OrderBy(item => GetRiskOrder(item.RiskLevel))
                .ThenBy(item => item.DetectorName)
                .ThenBy(item => item.Location)
                .ToList();

            // Leaves no row highlighted after binding.
            if (dgvFindings.Rows.Count > 0)
            {
                dgvFindings.ClearSelection();
            }

            // A single result reads "1 detected result — PII 1, Custom 0."; the plural "s" appears
            // for any other nonzero count.
            lblFindingsDescription.Text = findingDetails.Count == 0
                ? "No PII or custom detector result was recorded for this file."
                : $"{findingDetails.Count:N0} detected result{(findingDetails.Count == 1 ? string.Empty : "s")} — PII {piiCount:N0}, Custom {customPiiCount:N0}.";
        }
        catch (Exception ex)
        {
            // A failure for a file no longer shown is dropped silently, with no message box.
            if (_scannedFile != scannedFile)
            {
                return;
            }

            lblPiiCountValue.Text = "-";
            lblCustomCountValue.Text = "-";
            // Total Findings is not reset here, so it keeps the FindingsCount set by
            // PopulateFileDetails.
            lblUnprocessedValue.Text = IsUnprocessed(scannedFile.ProcessingStatus) ? "Yes" : "No";
            dgvFindings.DataSource = null;
            lblFindingsDescription.Text = "Unable to load detected information.";
            MessageBox.Show(
                "Unable to load detected information for this file.\r\n\r\n" + ex.Message,
                "File Details",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Makes no request and returns an empty list when there is no file, the job id is Guid.Empty,
    /// or the file id is zero or less. A null JSON body also gives an empty list, while a
    /// non-success HTTP status throws. Ids are read at call time.
    /// </summary>
    public async Task<List<FindingDetailItem>> LoadFindingDetailsAsync()
    {
        if (_scannedFile is null || _scanJobId == Guid.Empty || _scannedFile.ScannedFileId <= 0)
        {
            return new List<FindingDetailItem>();
        }

        // TrimEnd('/') keeps a configured trailing slash from doubling before the path.
        var url = $"{UcSettings.ServerUrl.TrimEnd('/')}/api/pii-findings/details-by-file" +
                  $"?scanJobId={_scanJobId}" +
                  $"&scannedFileId={_scannedFile.ScannedFileId}";

        return await _httpClient.GetFromJsonAsync<List<FindingDetailItem>>(url) ?? new List<FindingDetailItem>();
    }

    /// <summary>
    /// "..." marks counts still pending; the grid is emptied so old rows never sit beside new
    /// labels.
    /// </summary>
    private void SetFindingsLoadingState()
    {
        lblPiiCountValue.Text = "...";
        lblCustomCountValue.Text = "...";
        lblUnprocessedValue.Text = IsUnprocessed(_scannedFile?.ProcessingStatus) ? "Yes" : "No";
        lblFindingsDescription.Text = "Loading detected information...";
        dgvFindings.DataSource = null;
    }

    private void PopulateContextDetails()
    {
        lblAgentNameValue.Text = string.IsNullOrWhiteSpace(_agentName) ? "-" : _agentName;
        lblScanStartedValue.Text = string.IsNullOrWhiteSpace(_startedDisplay) ? "-" : _startedDisplay;
        lblScanCompletedValue.Text = string.IsNullOrWhiteSpace(_completedDisplay) ? "-" : _completedDisplay;
    }

    private void btnBack_Click(object? sender, EventArgs e)
    {
        BackRequested?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Fills labels from the file alone, with no request; the file-name label is set even though it
    /// stays hidden.
    /// </summary>
    private void PopulateFileDetails()
    {
        if (_scannedFile is null)
        {
            return;
        }

        lblFileNameValue.Text = string.IsNullOrWhiteSpace(_scannedFile.FileName) ? "-" : _scannedFile.FileName;
        lblPathValue.Text = string.IsNullOrWhiteSpace(_scannedFile.FilePath) ? "-" : _scannedFile.FilePath;
        lblTypeValue.Text = string.IsNullOrWhiteSpace(_scannedFile.FileExtension) ? "-" : _scannedFile.FileExtension;
        lblSizeValue.Text = FormatFileSize(_scannedFile.FileSizeBytes);
        // Stored UTC times show in local time, e.g. "05 Mar 2024, 02:30 PM".
        lblLastModifiedValue.Text = _scannedFile.LastModifiedOnUtc.HasValue
            ? _scannedFile.LastModifiedOnUtc.Value.ToLocalTime().ToString("dd MMM yyyy, hh:mm tt")
            : "-";
        lblStatusValue.Text = FormatStatus(_scannedFile.ProcessingStatus);
        lblProcessedOnValue.Text = _scannedFile.ProcessedOnUtc.HasValue
            ? _scannedFile.ProcessedOnUtc.Value.ToLocalTime().ToString("dd MMM yyyy, hh:mm tt")
            : "-";
        lblExtractedTextValue.Text = _scannedFile.ExtractedTextLength.ToString("N0");
        lblFindingsValue.Text = _scannedFile.FindingsCount.ToString("N0");
        lblUnprocessedValue.Text = IsUnprocessed(_scannedFile.ProcessingStatus) ? "Yes" : "No";
        txtReason.Text = string.IsNullOrWhiteSpace(_scannedFile.ErrorMessage)
            ? "No processing error was reported."
            : _scannedFile.ErrorMessage;
    }

    /// <summary>
    /// Only Failed and TimedOut count, in any letter case; null or any other status gives false.
    /// </summary>
    private static bool IsUnprocessed(string? status)
    {
        return string.Equals(status, "Failed", StringComparison.OrdinalIgnoreCase)
            || string.Equals(status, "TimedOut", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Null or unrecognised levels get 4 and so sort after Low.
    /// </summary>
    private static int GetRiskOrder(string? riskLevel)
    {
        if (string.Equals(riskLevel, "High", StringComparison.OrdinalIgnoreCase))
        {
            return 1;
        }

        if (string.Equals(riskLevel, "Medium", StringComparison.OrdinalIgnoreCase))
        {
            return 2;
        }

        if (string.Equals(riskLevel, "Low", StringComparison.OrdinalIgnoreCase))
        {
            return 3;
        }

        return 4;
    }

    /// <summary>
    /// Only TimedOut is reworded; any other non-blank status is shown as received.
    /// </summary>
    private static string FormatStatus(string? status)
    {
        if (string.IsNullOrWhiteSpace(status))
        {
            return "-";
        }

        if (string.Equals(status, "TimedOut", StringComparison.OrdinalIgnoreCase))
        {
            return "Timed Out";
        }

        return status;
    }

    /// <summary>
    /// Picks the largest unit the size reaches and keeps up to two decimals: 1536 gives "1.5 KB",
    /// 1048576 gives "1 MB", 1023 gives "1,023 bytes" under a culture using comma separators, and a
    /// negative size gives "-".
    /// </summary>
    private static string FormatFileSize(long bytes)
    {
        if (bytes < 0)
        {
            return "-";
        }

        const double KB = 1024;
        const double MB = 1024 * 1024;
        // The product is evaluated as int; 1073741824 still fits, then it is stored as double.
        const double GB = 1024 * 1024 * 1024;

        if (bytes >= GB)
        {
            return $"{bytes / GB:0.##} GB";
        }

        if (bytes >= MB)
        {
            return $"{bytes / MB:0.##} MB";
        }

        if (bytes >= KB)
        {
            return $"{bytes / KB:0.##} KB";
        }

        return $"{bytes:N0} bytes";
    }
}
