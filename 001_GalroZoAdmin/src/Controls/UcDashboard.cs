/*
 * Hosts an admin dashboard that polls a server for scan totals, risk counts, agent status and one
 * page of per-machine scan activity, then paints the results into cards, a health strip and a
 * grid. LoadDashboardAsync is the single path to the server: the Load event, a five-second timer,
 * the Refresh link, paging buttons and header clicks all funnel into it. Page number, sort key and
 * direction live in fields that user actions change before calling it, and which
 * UpdateMachineActivity then overwrites with the values the server echoes back. A loading flag
 * keeps only one request in flight, and replies that no longer match the current page or sort are
 * dropped. Any failure or empty reply falls back to ShowUnavailable, which blanks every value.
 */
using System.Text.Json;
using GalroZo.Admin.Services;
using GalroZo.Shared.Models;

namespace GalroZo.Admin.Controls;

public class UcDashboard : UserControl
{
    /// <summary>
    /// Page size sent with each request; the "Showing x-y" text uses the page size the server
    /// returns instead, so the two can differ if the server caps it.
    /// </summary>
    private const int MachinePageSize = 10;

    /// <summary>
    /// Owned by this control and shared with the dashboard client; it is disposed when the window
    /// handle is destroyed.
    /// </summary>
    private readonly HttpClient _httpClient;
    private readonly DashboardClient _dashboardClient;
    /// <summary>
    /// A Windows Forms timer raises Tick on the UI thread, so the load it starts touches controls
    /// without marshalling.
    /// </summary>
    private readonly System.Windows.Forms.Timer _refreshTimer;
    /// <summary>
    /// Set while a load is running so overlapping timer ticks, clicks and refreshes return at once
    /// instead of issuing parallel requests; all callers run on the UI thread, so a plain bool is
    /// enough.
    /// </summary>
    private bool _isDashboardLoading;
    /// <summary>
    /// One-based page number of the machine grid; user actions change it first, then the server's
    /// reply may correct it.
    /// </summary>
    private int _machinePage = 1;
    /// <summary>
    /// Zero until a reply arrives; paging code treats zero as "page count unknown" and disables
    /// Next.
    /// </summary>
    private int _machineTotalPages;
    /// <summary>
    /// Sort key and direction sent to the server as lower-case strings; the defaults put machines
    /// with the most findings first.
    /// </summary>
    private string _machineSort = "pii";
    private string _machineSortDirection = "desc";

        /// <summary>
        /// Raised when the matching link is clicked so the hosting form can switch views; this
        /// control does no navigation itself.
        /// </summary>
        public event EventHandler? AgentsRequested;
        public event EventHandler? ScanHistoryRequested;

        /// <summary>
        /// InitializeComponent has to run first, because every control field is null until it
        /// creates them and the handlers below subscribe to their events.
        /// </summary>
        public UcDashboard()
        {
            InitializeComponent();

            _httpClient = new HttpClient();
            _dashboardClient = new DashboardClient(_httpClient);
            _refreshTimer = new System.Windows.Forms.Timer
            {
                Interval = 5000
            };

            _refreshTimer.Tick += RefreshTimer_Tick;
            // The first load waits for Load rather than running here, so requests start only once
            // the control is being shown.
            Load += UcDashboard_Load;
            lnkViewAgents.LinkClicked += LnkViewAgents_LinkClicked;
            lnkViewScanHistory.LinkClicked += LnkViewScanHistory_LinkClicked;
            lnkRefreshDashboard.LinkClicked += LnkRefreshDashboard_LinkClicked;
            btnMachinePrevious.Click += BtnMachinePrevious_Click;
            btnMachineNext.Click += BtnMachineNext_Click;
            dgvMachineActivity.ColumnHeaderMouseClick += DgvMachineActivity_ColumnHeaderMouseClick;
            dgvMachineActivity.CellFormatting += DgvMachineActivity_CellFormatting;
        }

        /// <summary>
        /// The first load is awaited before the timer starts, so the first tick fires five seconds
        /// after that load completes rather than racing it.
        /// </summary>
        private async void UcDashboard_Load(object? sender, EventArgs e)
        {
            await LoadDashboardAsync();
            _refreshTimer.Start();
        }

        private async void RefreshTimer_Tick(object? sender, EventArgs e)
        {
            await LoadDashboardAsync();
        }

    /// <summary>
    /// Fetches one dashboard snapshot and applies it to every panel; returns quietly if a load is
    /// already running, and any exception or null reply shows the unavailable state instead of
    /// propagating.
    /// </summary>
    private async Task LoadDashboardAsync()
    {
        if (_isDashboardLoading)
        {
            return;
        }

        _isDashboardLoading = true;

        try
        {
            // Snapshot of what this request asks for; it is compared again after the await because
            // clicks can change the fields while the request is pending.
            var requested = (_machinePage, _machineSort, _machineSortDirection);
            var response = await _dashboardClient.GetDashboardAsync(
                UcSettings.ServerUrl,
                _machinePage,
                MachinePageSize,
                _machineSort,
                _machineSortDirection);
            if (response is null)
            {
                ShowUnavailable();
                return;
            }

            // When the requested page is past the last page, for example page 4 after machines
            // were removed and only 2 pages remain, the page is clamped to 2 and the data is
            // fetched again; a total of zero pages skips this.
            if (response.MachineTotalPages > 0 && _machinePage > response.MachineTotalPages)
            {
                // The local snapshot is updated along with the field, so the staleness check below
                // does not mistake this clamp for a user change.
                _machinePage = requested._machinePage = response.MachineTotalPages;
                response = await _dashboardClient.GetDashboardAsync(
                    UcSettings.ServerUrl,
                    _machinePage,
                    MachinePageSize,
                    _machineSort,
                    _machineSortDirection);
                if (response is null)
                {
                    ShowUnavailable();
                    return;
                }
            }

            // A page or sort change made while this load ran would be overwritten by this reply,
            // so the reply is dropped and the next tick loads the change.
            if (requested != (_machinePage, _machineSort, _machineSortDirection))
            {
                return;
            }

            // Counter values are written as plain integers; lblProcessedFilesValue and
            // lblUnprocessedFilesValue are written again by UpdateProcessingStatus, which also
            // colours them.
            lblFilesScannedValue.Text = response.FilesScanned.ToString();
            lblSensitiveFilesValue.Text = response.SensitiveFiles.ToString();
            lblFindingsValue.Text = response.TotalFindings.ToString();
            lblNeedsAttentionValue.Text = response.UnprocessedFiles.ToString();
            lblAgentStatusValue.Text = $"{response.ActiveAgents} of {response.TotalAgents}";
            lblRunningScansValue.Text = response.RunningScans.ToString();
            lblHighRiskValue.Text = response.HighRiskFindings.ToString();
            lblMediumRiskValue.Text = response.MediumRiskFindings.ToString();
            lblLowRiskValue.Text = response.LowRiskFindings.ToString();
            lblProcessedFilesValue.Text = response.CompletedFiles.ToString();
            lblUnprocessedFilesValue.Text = response.UnprocessedFiles.ToString();

            // Panel updates run only after the staleness check, so a discarded reply leaves the
            // whole previous display unchanged.
            UpdateStatusStrip(response);
            UpdateAttentionCard(response.UnprocessedFiles);
            UpdateProcessingStatus(response);
            UpdateAgentsGlance(response);
            UpdateMachineActivity(response);

            // Local time in 12-hour form; ShowUnavailable leaves this label alone, so after a
            // failure it still shows the last successful update.
            lblLastUpdated.Text = $"Last updated {DateTime.Now:hh:mm:ss tt}";
        }
        catch
        {
            // Every exception, network, parsing or UI, ends up in the unavailable state rather
            // than reaching the async void caller.
            ShowUnavailable();
        }
        finally
        {
            // Cleared in finally so a failed or discarded load still lets the next tick, click or
            // refresh run.
            _isDashboardLoading = false;
        }
    }

    /// <summary>
    /// Chooses between two of the strip's three looks using only the unprocessed-file count: amber
    /// with the count when any file failed, green otherwise; the red look belongs to
    /// ShowUnavailable.
    /// </summary>
    private void UpdateStatusStrip(DashboardResponse response)
    {
        if (response.UnprocessedFiles > 0)
        {
            pnlHealthStrip.BackColor = Color.FromArgb(255, 251, 235);
            pnlHealthIndicator.BackColor = Color.FromArgb(245, 158, 11);
            lblHealthTitle.ForeColor = Color.FromArgb(146, 64, 14);
            lblHealthDescription.ForeColor = Color.FromArgb(161, 98, 7);
            lblHealthTitle.Text = "Discovery needs attention";
            lblHealthDescription.Text = $"{response.UnprocessedFiles} file(s) could not be processed.";
            return;
        }

        pnlHealthStrip.BackColor = Color.FromArgb(240, 253, 244);
        pnlHealthIndicator.BackColor = Color.FromArgb(22, 163, 74);
        lblHealthTitle.ForeColor = Color.FromArgb(22, 101, 52);
        lblHealthDescription.ForeColor = Color.FromArgb(21, 128, 61);
        lblHealthTitle.Text = "All systems healthy";
        lblHealthDescription.Text = "GalroZo is running as expected.";
    }

    /// <summary>
    /// Re-colours the Needs Attention value red when any file is unprocessed and green when none
    /// is, and swaps the caption under it to match.
    /// </summary>
    private void UpdateAttentionCard(int unprocessedFiles)
    {
        if (unprocessedFiles > 0)
        {
            lblNeedsAttentionDescription.Text = "Files could not be processed";
            lblNeedsAttentionValue.ForeColor = Color.FromArgb(220, 38, 38);
            return;
        }

        lblNeedsAttentionDescription.Text = "Nothing currently requires review";
        lblNeedsAttentionValue.ForeColor = Color.FromArgb(22, 163, 74);
    }

    /// <summary>
    /// Completed files always use the dark text colour; the unprocessed value is red when above
    /// zero and green at zero, replacing the red set at design time.
    /// </summary>
    private void UpdateProcessingStatus(DashboardResponse response)
    {
        lblProcessedFilesValue.Text = response.CompletedFiles.ToString();
        lblUnprocessedFilesValue.Text = response.UnprocessedFiles.ToString();
        lblProcessedFilesValue.ForeColor = Color.FromArgb(15, 23, 42);
        lblUnprocessedFilesValue.ForeColor = response.UnprocessedFiles > 0
            ? Color.FromArgb(220, 38, 38)
            : Color.FromArgb(22, 163, 74);
    }

    /// <summary>
    /// Inactive agents are derived as total minus active and floored at zero, so a reply claiming 7
    /// active of 5 registered shows 0 rather than -2.
    /// </summary>
    private void UpdateAgentsGlance(DashboardResponse response)
    {
        var inactive = Math.Max(0, response.TotalAgents - response.ActiveAgents);
        SetAgentGlanceRow(lblRegisteredAgents, "Registered", response.TotalAgents);
        SetAgentGlanceRow(lblActiveAgents, "Active", response.ActiveAgents);
        SetAgentGlanceRow(lblInactiveAgents, "Inactive", inactive);
        SetAgentGlanceRow(lblScansRunning, "Scans Running", response.RunningScans);
    }

    /// <summary>
    /// The caption is left-aligned in a 24-character field and the number right-aligned in 6
    /// characters, for example "Active" plus 18 spaces then "     3".
    /// </summary>
    private static void SetAgentGlanceRow(Label label, string caption, int value)
    {
        label.Text = $"{caption,-24}{value,6}";
    }

    /// <summary>
    /// Rebuilds the grid from the reply and adopts the server's page, page count, sort key and
    /// direction as the current state, so later clicks build on what was actually returned.
    /// </summary>
    private void UpdateMachineActivity(DashboardResponse response)
    {
        dgvMachineActivity.Rows.Clear();
        // A missing or zero page from the server is read as page 1.
        _machinePage = response.MachinePage > 0 ? response.MachinePage : 1;
        _machineTotalPages = response.MachineTotalPages;
        // A blank sort key falls back to the default key, and any direction other than "asc", in
        // any letter case, becomes "desc", so the fields only ever hold the two known directions.
        _machineSort = string.IsNullOrWhiteSpace(response.MachineSort) ? "pii" : response.MachineSort;
        _machineSortDirection = string.Equals(response.MachineSortDirection, "asc", StringComparison.OrdinalIgnoreCase)
            ? "asc"
            : "desc";

        // An empty page has two messages: none at all when the server reports zero machines, and a
        // general one when machines exist but this page returned no rows.
        if (response.MachineScanActivity is null || response.MachineScanActivity.Count == 0)
        {
            dgvMachineActivity.Visible = false;
            lblNoMachineActivity.Text = response.MachineTotalCount == 0
                ? "No registered machines are available."
                : "No machine scan information is available.";
            lblNoMachineActivity.Visible = true;
        }
        else
        {
            lblNoMachineActivity.Visible = false;
            dgvMachineActivity.Visible = true;

            foreach (var machine in response.MachineScanActivity)
            {
                // A null last-scan time shows "Never"; otherwise the UTC value is converted to
                // local time, such as "05 Mar, 02:30 PM".
                var display = machine.LastScanOnUtc?.ToLocalTime().ToString("dd MMM, hh:mm tt") ?? "Never";
                // Values are added in the same order as the columns made by AddMachineColumn, and
                // all are strings, which is why CellFormatting parses numbers back out of them.
                dgvMachineActivity.Rows.Add(
                    machine.MachineName,
                    GetDisplayStatus(machine.Status),
                    machine.Scanned.ToString(),
                    machine.PiiFindings.ToString(),
                    machine.Unprocessed.ToString(),
                    machine.NotScanned.ToString(),
                    display);
            }

            // Without this the grid would show its first row selected after each refresh.
            dgvMachineActivity.ClearSelection();
        }

        // With page 3, a page size of 10 and 23 machines, the start is 21 and the end is min(23,
        // 30) = 23, giving "Showing 21-23 of 23 machines".
        var displayStart = response.MachineTotalCount == 0 ? 0 : (_machinePage - 1) * response.MachinePageSize + 1;
        var displayEnd = Math.Min(response.MachineTotalCount, _machinePage * response.MachinePageSize);
        lblMachinePagingInfo.Text = response.MachineTotalCount == 0
            ? "No machines"
            : $"Showing {displayStart}-{displayEnd} of {response.MachineTotalCount} machines";

        btnMachinePrevious.Enabled = _machinePage > 1;
        // Next needs a known page count and a current page below it; Previous only needs the page
        // to be past 1.
        btnMachineNext.Enabled = _machineTotalPages > 0 && _machinePage < _machineTotalPages;
        UpdatePagingButtonAppearance(btnMachinePrevious);
        UpdatePagingButtonAppearance(btnMachineNext);
        // Runs after the page fields above are assigned, since the numbered buttons are built from
        // them.
        UpdatePaginationButtons();
        UpdateSortGlyph();
    }

    /// <summary>
    /// Turns the server's status into grid text: blank becomes "Not Scanned", "Running" becomes
    /// "Scanning", and other values pass through trimmed; CellFormatting colours by these display
    /// strings, so both must change together.
    /// </summary>
    private static string GetDisplayStatus(string? status)
    {
        if (string.IsNullOrWhiteSpace(status))
        {
            return "Not Scanned";
        }

        return status.Trim() switch
        {
            "Running" => "Scanning",
            "Completed" => "Completed",
            "Failed" => "Failed",
            "Cancelled" => "Cancelled",
            "Not Scanned" => "Not Scanned",
            _ => status.Trim()
        };
    }

    /// <summary>
    /// Gives disabled flat buttons a greyed look and a plain cursor, since they would otherwise
    /// keep the enabled colours; call it after every change to Enabled.
    /// </summary>
    private static void UpdatePagingButtonAppearance(Button button)
    {
        if (button.Enabled)
        {
            button.BackColor = Color.White;
            button.ForeColor = Color.FromArgb(51, 65, 85);
            button.Cursor = Cursors.Hand;
        }
        else
        {
            button.BackColor = Color.FromArgb(248, 250, 252);
            button.ForeColor = Color.FromArgb(148, 163, 184);
            button.Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Rebuilds the row of numbered page buttons, at most five, centred on the current page where
    /// possible.
    /// </summary>
    private void UpdatePaginationButtons()
    {
        // Layout is suspended while many controls are removed and added so the panel lays out
        // once, in the finally block.
        flpMachinePages.SuspendLayout();
        try
        {
            // The old buttons and the fonts made for them are released before new ones are made.
            foreach (var oldButton in flpMachinePages.Controls.Cast<Control>().ToList())
            {
                var oldFont = oldButton.Font;
                oldButton.Dispose();
                oldFont.Dispose();
            }

            flpMachinePages.Controls.Clear();

            // One page or an unknown count gets no numbered buttons, though layout still resumes
            // in finally.
            if (_machineTotalPages <= 1)
            {
                return;
            }

            // The window is two pages either side of the current one, shifted at the ends: page 7
            // of 9 gives 5..9, page 9 of 9 gives start 7 and end 9, then start pulled back to 5,
            // and page 1 of 3 gives 1..3.
            var windowStart = Math.Max(1, _machinePage - 2);
            var windowEnd = Math.Min(_machineTotalPages, windowStart + 4);
            windowStart = Math.Max(1, windowEnd - 4);

            for (var pageNumber = windowStart; pageNumber <= windowEnd; pageNumber++)
            {
                // The current page's button is bold and filled blue; each button gets a new Font,
                // which the cleanup at the top of this method disposes on the next rebuild.
                var button = new Button
                {
                    Width = 32,
                    Height = 28,
                    Margin = new Padding(2, 1, 2, 1),
                    FlatStyle = FlatStyle.Flat,
                    Font = new Font("Poppins", 7.5f, pageNumber == _machinePage ? FontStyle.Bold : FontStyle.Regular),
                    Text = pageNumber.ToString(),
                    Cursor = Cursors.Hand,
                    BackColor = pageNumber == _machinePage ? Color.FromArgb(13, 110, 253) : Color.White,
                    ForeColor = pageNumber == _machinePage ? Color.White : Color.FromArgb(51, 65, 85)
                };

                button.FlatAppearance.BorderSize = 1;
                button.FlatAppearance.BorderColor = pageNumber == _machinePage
                    ? Color.FromArgb(13, 110, 253)
                    : Color.FromArgb(203, 213, 225);

                // The for loop's pageNumber is one variable for all iterations, so each handler
                // captures its own copy rather than the final loop value.
                var targetPage = pageNumber;
                // Clicking the current page does nothing; any other page becomes current and
                // triggers a load, which replaces these buttons once it completes.
                button.Click += async (_, _) =>
                {
                    if (_machinePage == targetPage)
                    {
                        return;
                    }

                    _machinePage = targetPage;
                    await LoadDashboardAsync();
                };

                flpMachinePages.Controls.Add(button);
            }
        }
        finally
        {
            // Passing true lays out the panel immediately with the new button set.
            flpMachinePages.ResumeLayout(true);
        }
    }

    /// <summary>
    /// Columns use programmatic sort mode, so the header arrow is never drawn by the grid; this
    /// clears every arrow and draws one on the column matching the server's sort key.
    /// </summary>
    private void UpdateSortGlyph()
    {
        foreach (DataGridViewColumn column in dgvMachineActivity.Columns)
        {
            column.HeaderCell.SortGlyphDirection = SortOrder.None;
        }

        // Unknown keys fall back to the PII column, matching the default sort key.
        var columnName = _machineSort.ToLowerInvariant() switch
        {
            "machine" => "colMachine",
            "status" => "colStatus",
            "scanned" => "colScanned",
            "pii" => "colPii",
            "unprocessed" => "colUnprocessed",
            "notscanned" => "colNotScanned",
            "lastscan" => "colLastScan",
            _ => "colPii"
        };

        var targetColumn = dgvMachineActivity.Columns[columnName];
        if (targetColumn is null)
        {
            return;
        }

        targetColumn.HeaderCell.SortGlyphDirection = _machineSortDirection == "asc"
            ? SortOrder.Ascending
            : SortOrder.Descending;
    }

    /// <summary>
    /// Clicking a header asks the server for a new order instead of sorting the rows locally, since
    /// the grid holds only one page.
    /// </summary>
    private async void DgvMachineActivity_ColumnHeaderMouseClick(object? sender, DataGridViewCellMouseEventArgs e)
    {
        // A negative column index belongs to a header cell outside the data columns, such as the
        // top-left corner.
        if (e.ColumnIndex < 0)
        {
            return;
        }

        // Maps grid column names to the sort keys the server expects; the mapping must stay the
        // inverse of the one in UpdateSortGlyph.
        var sortByNewColumn = dgvMachineActivity.Columns[e.ColumnIndex].Name switch
        {
            "colMachine" => "machine",
            "colStatus" => "status",
            "colScanned" => "scanned",
            "colPii" => "pii",
            "colUnprocessed" => "unprocessed",
            "colNotScanned" => "notscanned",
            "colLastScan" => "lastscan",
            _ => null
        };

        if (sortByNewColumn is null)
        {
            return;
        }

        // Clicking the current sort column flips its direction; a new column starts ascending for
        // machine name and status and descending for the numeric and date columns.
        if (string.Equals(_machineSort, sortByNewColumn, StringComparison.OrdinalIgnoreCase))
        {
            _machineSortDirection = _machineSortDirection == "desc" ? "asc" : "desc";
        }
        else
        {
            _machineSort = sortByNewColumn;
            _machineSortDirection = sortByNewColumn == "machine" || sortByNewColumn == "status" ? "asc" : "desc";
        }

        // A new order restarts at page 1, since the old page number refers to the old ordering.
        _machinePage = 1;
        await LoadDashboardAsync();
    }

    /// <summary>
    /// Styles cells by column as they are drawn: bold coloured status text, bold purple PII counts,
    /// and highlights on unprocessed and not-scanned counts above zero.
    /// </summary>
    private void DgvMachineActivity_CellFormatting(object? sender, DataGridViewCellFormattingEventArgs e)
    {
        // Header cells arrive with a row index of -1 and are left to the header style.
        if (e.RowIndex < 0 || e.ColumnIndex < 0)
        {
            return;
        }

        var columnName = dgvMachineActivity.Columns[e.ColumnIndex].Name;
        if (columnName == "colStatus")
        {
            // Status colours key on the display strings from GetDisplayStatus; any other text uses
            // the default dark slate.
            var status = Convert.ToString(e.Value) ?? string.Empty;
            e.CellStyle!.Font = new Font("Poppins", 7.8f, FontStyle.Bold);
            e.CellStyle.ForeColor = status switch
            {
                "Completed" => Color.FromArgb(22, 163, 74),
                "Scanning" => Color.FromArgb(13, 110, 253),
                "Failed" => Color.FromArgb(220, 38, 38),
                "Cancelled" => Color.FromArgb(217, 119, 6),
                "Not Scanned" => Color.FromArgb(100, 116, 139),
                _ => Color.FromArgb(51, 65, 85)
            };
        }

        if (columnName == "colPii")
        {
            e.CellStyle!.Font = new Font("Poppins", 8f, FontStyle.Bold);
            e.CellStyle.ForeColor = Color.FromArgb(109, 40, 217);
        }

        if (columnName == "colUnprocessed")
        {
            // Cell values are strings, so the count is parsed; text that does not parse, or zero,
            // keeps the default style.
            if (long.TryParse(Convert.ToString(e.Value), out var unprocessed) && unprocessed > 0)
            {
                e.CellStyle!.Font = new Font("Poppins", 8f, FontStyle.Bold);
                e.CellStyle.ForeColor = Color.FromArgb(220, 38, 38);
            }
        }

        if (columnName == "colNotScanned")
        {
            if (long.TryParse(Convert.ToString(e.Value), out var notScanned) && notScanned > 0)
            {
                e.CellStyle!.ForeColor = Color.FromArgb(217, 119, 6);
            }
        }
    }

    /// <summary>
    /// Guards repeat the button's enabled rule because the handler can run before the next refresh
    /// updates Enabled.
    /// </summary>
    private async void BtnMachinePrevious_Click(object? sender, EventArgs e)
    {
        if (_machinePage <= 1)
        {
            return;
        }

        _machinePage--;
        await LoadDashboardAsync();
    }

    private async void BtnMachineNext_Click(object? sender, EventArgs e)
    {
        if (_machineTotalPages <= 0 || _machinePage >= _machineTotalPages)
        {
            return;
        }

        _machinePage++;
        await LoadDashboardAsync();
    }

    /// <summary>
    /// Reached on a null reply or any exception; every figure shows "--", the grid is hidden behind
    /// a message, paging is disabled and the health strip turns red.
    /// </summary>
    private void ShowUnavailable()
    {
        lblFilesScannedValue.Text = "--";
        lblSensitiveFilesValue.Text = "--";
        lblFindingsValue.Text = "--";
        lblNeedsAttentionValue.Text = "--";
        lblAgentStatusValue.Text = "--";
        lblRunningScansValue.Text = "--";
        lblHighRiskValue.Text = "--";
        lblMediumRiskValue.Text = "--";
        lblLowRiskValue.Text = "--";
        lblProcessedFilesValue.Text = "--";
        lblUnprocessedFilesValue.Text = "--";
        lblRegisteredAgents.Text = "--";
        lblActiveAgents.Text = "--";
        lblInactiveAgents.Text = "--";
        lblScansRunning.Text = "--";

        dgvMachineActivity.Rows.Clear();
        dgvMachineActivity.Visible = false;
        lblNoMachineActivity.Text = "Machine scan information is unavailable.";
        lblNoMachineActivity.Visible = true;
        lblMachinePagingInfo.Text = "Machine information unavailable";
        // The numbered page buttons are removed here without rebuilding, so none show until a
        // later load succeeds.
        flpMachinePages.Controls.Clear();
        btnMachinePrevious.Enabled = false;
        btnMachineNext.Enabled = false;

        pnlHealthStrip.BackColor = Color.FromArgb(254, 242, 242);
        pnlHealthIndicator.BackColor = Color.FromArgb(220, 38, 38);
        lblHealthTitle.ForeColor = Color.FromArgb(153, 27, 27);
        lblHealthDescription.ForeColor = Color.FromArgb(185, 28, 28);
        lblHealthTitle.Text = "Dashboard information unavailable";
        lblHealthDescription.Text = "The server did not return dashboard information.";
    }

    /// <summary>
    /// The link is disabled while the load runs and re-enabled in finally; if another load is
    /// already in progress, the call returns at once and the link comes back immediately.
    /// </summary>
    private async void LnkRefreshDashboard_LinkClicked(object? sender, LinkLabelLinkClickedEventArgs e)
    {
        lnkRefreshDashboard.Enabled = false;

        try
        {
            await LoadDashboardAsync();
        }
        finally
        {
            lnkRefreshDashboard.Enabled = true;
        }
    }

    /// <summary>
    /// Stops polling once the handle is gone so ticks no longer update destroyed controls, and
    /// releases the HTTP client the dashboard client shares.
    /// </summary>
    protected override void OnHandleDestroyed(EventArgs e)
    {
        _refreshTimer.Stop();
        _httpClient.Dispose();
        base.OnHandleDestroyed(e);
    }

    /// <summary>
    /// The null-conditional invoke makes clicking harmless when no host has subscribed.
    /// </summary>
    private void LnkViewAgents_LinkClicked(object? sender, LinkLabelLinkClickedEventArgs e)
    {
        AgentsRequested?.Invoke(this, EventArgs.Empty);
    }

    private void LnkViewScanHistory_LinkClicked(object? sender, LinkLabelLinkClickedEventArgs e)
    {
        ScanHistoryRequested?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Disposes the designer component container when there is one, then lets the base class
    /// dispose child controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the whole layout in code: a four-row main table holding a 56-pixel header, a 62-pixel
    /// health strip, an 88-pixel row of four equal cards, and a body that fills the rest, split
    /// 72/28 between the machine grid panel and a right column of risk, processing and agent
    /// panels; the helper methods below style the labels this method later fills with data.
    /// </summary>
    private void InitializeComponent()
    {
        this.pnlContent = new System.Windows.Forms.Panel();
        this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
        this.pnlHeader = new System.Windows.Forms.Panel();
        this.lblTitle = new System.Windows.Forms.Label();
        this.lblDescription = new System.Windows.Forms.Label();
        this.lblLastUpdated = new System.Windows.Forms.Label();
        this.lnkRefreshDashboard = new System.Windows.Forms.LinkLabel();
        this.pnlHealthStrip = new System.Windows.Forms.Panel();
        this.pnlHealthIndicator = new System.Windows.Forms.Panel();
        this.lblHealthTitle = new System.Windows.Forms.Label();
        this.lblHealthDescription = new System.Windows.Forms.Label();
        this.lblAgentStatusValue = new System.Windows.Forms.Label();
        this.lblAgentStatusCaption = new System.Windows.Forms.Label();
        this.lblRunningScansValue = new System.Windows.Forms.Label();
        this.lblRunningScansCaption = new System.Windows.Forms.Label();
        this.lnkViewAgents = new System.Windows.Forms.LinkLabel();
        this.tlpCards = new System.Windows.Forms.TableLayoutPanel();
        this.pnlFilesScanned = new System.Windows.Forms.Panel();
        this.pnlFilesScannedAccent = new System.Windows.Forms.Panel();
        this.lblFilesScannedTitle = new System.Windows.Forms.Label();
        this.lblFilesScannedValue = new System.Windows.Forms.Label();
        this.lblFilesScannedDescription = new System.Windows.Forms.Label();
        this.pnlSensitiveFiles = new System.Windows.Forms.Panel();
        this.pnlSensitiveFilesAccent = new System.Windows.Forms.Panel();
        this.lblSensitiveFilesTitle = new System.Windows.Forms.Label();
        this.lblSensitiveFilesValue = new System.Windows.Forms.Label();
        this.lblSensitiveFilesDescription = new System.Windows.Forms.Label();
        this.pnlFindings = new System.Windows.Forms.Panel();
        this.pnlFindingsAccent = new System.Windows.Forms.Panel();
        this.lblFindingsTitle = new System.Windows.Forms.Label();
        this.lblFindingsValue = new System.Windows.Forms.Label();
        this.lblFindingsDescription = new System.Windows.Forms.Label();
        this.pnlNeedsAttention = new System.Windows.Forms.Panel();
        this.pnlNeedsAttentionAccent = new System.Windows.Forms.Panel();
        this.lblNeedsAttentionTitle = new System.Windows.Forms.Label();
        this.lblNeedsAttentionValue = new System.Windows.Forms.Label();
        this.lblNeedsAttentionDescription = new System.Windows.Forms.Label();
        this.lnkViewScanHistory = new System.Windows.Forms.LinkLabel();
        this.tlpDashboardBody = new System.Windows.Forms.TableLayoutPanel();
        this.pnlMachineActivity = new System.Windows.Forms.Panel();
        this.lblMachineActivityTitle = new System.Windows.Forms.Label();
        this.lblMachineActivityDescription = new System.Windows.Forms.Label();
        this.dgvMachineActivity = new System.Windows.Forms.DataGridView();
        this.lblNoMachineActivity = new System.Windows.Forms.Label();
        this.lblMachinePagingInfo = new System.Windows.Forms.Label();
        this.btnMachinePrevious = new System.Windows.Forms.Button();
        this.flpMachinePages = new System.Windows.Forms.FlowLayoutPanel();
        this.btnMachineNext = new System.Windows.Forms.Button();
        this.tlpRightColumn = new System.Windows.Forms.TableLayoutPanel();
        this.pnlRiskOverview = new System.Windows.Forms.Panel();
        this.lblRiskTitle = new System.Windows.Forms.Label();
        this.lblRiskDescription = new System.Windows.Forms.Label();
        this.lblHighRiskValue = new System.Windows.Forms.Label();
        this.lblHighRiskLabel = new System.Windows.Forms.Label();
        this.lblMediumRiskValue = new System.Windows.Forms.Label();
        this.lblMediumRiskLabel = new System.Windows.Forms.Label();
        this.lblLowRiskValue = new System.Windows.Forms.Label();
        this.lblLowRiskLabel = new System.Windows.Forms.Label();
        this.pnlProcessingStatus = new System.Windows.Forms.Panel();
        this.lblProcessingTitle = new System.Windows.Forms.Label();
        this.lblProcessingDescription = new System.Windows.Forms.Label();
        this.lblProcessedFilesCaption = new System.Windows.Forms.Label();
        this.lblProcessedFilesValue = new System.Windows.Forms.Label();
        this.lblUnprocessedFilesCaption = new System.Windows.Forms.Label();
        this.lblUnprocessedFilesValue = new System.Windows.Forms.Label();
        this.lnkViewProcessingHistory = new System.Windows.Forms.LinkLabel();
        this.pnlAgentsGlance = new System.Windows.Forms.Panel();
        this.lblAgentsGlanceTitle = new System.Windows.Forms.Label();
        this.lblAgentsGlanceDescription = new System.Windows.Forms.Label();
        this.lblRegisteredAgents = new System.Windows.Forms.Label();
        this.lblActiveAgents = new System.Windows.Forms.Label();
        this.lblInactiveAgents = new System.Windows.Forms.Label();
        this.lblScansRunning = new System.Windows.Forms.Label();
        ((System.ComponentModel.ISupportInitialize)(this.dgvMachineActivity)).BeginInit();
        this.SuspendLayout();
        // 
        // UcDashboard
        // 
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.BackColor = Color.FromArgb(246, 248, 251);
        this.Font = new Font("Poppins", 9F, FontStyle.Regular);
        this.Name = "UcDashboard";
        this.Size = new Size(1200, 760);
        // 
        // pnlContent
        // 
        this.pnlContent.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnlContent.BackColor = Color.FromArgb(246, 248, 251);
        this.pnlContent.Padding = new Padding(18, 4, 18, 12);
        // 
        // tlpMain
        // 
        this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tlpMain.BackColor = System.Drawing.Color.Transparent;
        this.tlpMain.Margin = new System.Windows.Forms.Padding(0);
        this.tlpMain.Padding = new System.Windows.Forms.Padding(0);
        this.tlpMain.ColumnCount = 1;
        this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tlpMain.RowCount = 4;
        this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 56F));
        this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 62F));
        this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 88F));
        this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));

        // 
        // pnlHeader
        // 
        this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnlHeader.BackColor = System.Drawing.Color.Transparent;
        this.pnlHeader.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
        
        var tlpHeader = new System.Windows.Forms.TableLayoutPanel();
        tlpHeader.Dock = System.Windows.Forms.DockStyle.Fill;
        tlpHeader.BackColor = System.Drawing.Color.Transparent;
        tlpHeader.Margin = new System.Windows.Forms.Padding(0);
        tlpHeader.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
        tlpHeader.ColumnCount = 2;
        tlpHeader.RowCount = 1;
        tlpHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 68F));
        tlpHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 32F));

        var pnlHeaderLeft = new System.Windows.Forms.Panel();
        pnlHeaderLeft.Dock = System.Windows.Forms.DockStyle.Fill;
        pnlHeaderLeft.BackColor = System.Drawing.Color.Transparent;
        pnlHeaderLeft.Margin = new System.Windows.Forms.Padding(0);

        // lblTitle
        this.lblTitle.AutoSize = true;
        this.lblTitle.Location = new System.Drawing.Point(0, 0);
        this.lblTitle.Font = new System.Drawing.Font("Poppins", 18F, System.Drawing.FontStyle.Bold);
        this.lblTitle.ForeColor = Color.FromArgb(15, 23, 42);
        this.lblTitle.Text = "Dashboard";
        // lblDescription
        this.lblDescription.AutoSize = true;
        this.lblDescription.Location = new System.Drawing.Point(2, 36);
        this.lblDescription.Font = new System.Drawing.Font("Poppins", 9F, System.Drawing.FontStyle.Regular);
        this.lblDescription.ForeColor = Color.FromArgb(100, 116, 139);
        this.lblDescription.Text = "An overview of data discovery, machine activity and risk status.";
        pnlHeaderLeft.Controls.Add(this.lblTitle);
        pnlHeaderLeft.Controls.Add(this.lblDescription);

        var pnlHeaderRight = new System.Windows.Forms.TableLayoutPanel();
        pnlHeaderRight.Dock = System.Windows.Forms.DockStyle.Fill;
        pnlHeaderRight.BackColor = System.Drawing.Color.Transparent;
        pnlHeaderRight.Margin = new System.Windows.Forms.Padding(0);
        pnlHeaderRight.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
        pnlHeaderRight.ColumnCount = 2;
        pnlHeaderRight.RowCount = 1;
        pnlHeaderRight.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 72F));
        pnlHeaderRight.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 28F));

        // lblLastUpdated
        this.lblLastUpdated.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lblLastUpdated.AutoSize = false;
        this.lblLastUpdated.Font = new System.Drawing.Font("Poppins", 8F, System.Drawing.FontStyle.Regular);
        this.lblLastUpdated.ForeColor = Color.FromArgb(100, 116, 139);
        this.lblLastUpdated.Text = "Last updated --";
        this.lblLastUpdated.TextAlign = System.Drawing.ContentAlignment.TopRight;
        this.lblLastUpdated.Padding = new System.Windows.Forms.Padding(0, 3, 8, 0);

        // lnkRefreshDashboard
        this.lnkRefreshDashboard.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lnkRefreshDashboard.AutoSize = false;
        this.lnkRefreshDashboard.Font = new System.Drawing.Font("Poppins", 8F, System.Drawing.FontStyle.Underline);
        this.lnkRefreshDashboard.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
        this.lnkRefreshDashboard.LinkColor = Color.FromArgb(13, 110, 253);
        this.lnkRefreshDashboard.ActiveLinkColor = Color.FromArgb(10, 88, 202);
        this.lnkRefreshDashboard.Text = "Refresh";
        this.lnkRefreshDashboard.TextAlign = System.Drawing.ContentAlignment.TopLeft;
        this.lnkRefreshDashboard.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);

        pnlHeaderRight.Controls.Add(this.lblLastUpdated, 0, 0);
        pnlHeaderRight.Controls.Add(this.lnkRefreshDashboard, 1, 0);

        tlpHeader.Controls.Add(pnlHeaderLeft, 0, 0);
        tlpHeader.Controls.Add(pnlHeaderRight, 1, 0);

        this.pnlHeader.Controls.Add(tlpHeader);

        // 
        // pnlHealthStrip
        // 
        this.pnlHealthStrip.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnlHealthStrip.Margin = new System.Windows.Forms.Padding(0, 0, 0, 6);
        this.pnlHealthStrip.Padding = new System.Windows.Forms.Padding(12, 0, 10, 0);
        this.pnlHealthStrip.BackColor = Color.FromArgb(240, 253, 244);
        this.pnlHealthStrip.Paint += PanelBorder_Paint;

        var tlpHealthStrip = new System.Windows.Forms.TableLayoutPanel();
        tlpHealthStrip.Dock = System.Windows.Forms.DockStyle.Fill;
        tlpHealthStrip.BackColor = System.Drawing.Color.Transparent;
        tlpHealthStrip.Margin = new System.Windows.Forms.Padding(0);
        tlpHealthStrip.Padding = new System.Windows.Forms.Padding(0);
        tlpHealthStrip.ColumnCount = 4;
        tlpHealthStrip.RowCount = 1;
        tlpHealthStrip.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tlpHealthStrip.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
        tlpHealthStrip.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
        tlpHealthStrip.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 130F));

        var pnlStatusTitle = new System.Windows.Forms.Panel();
        pnlStatusTitle.Dock = System.Windows.Forms.DockStyle.Fill;
        pnlStatusTitle.BackColor = System.Drawing.Color.Transparent;
        pnlStatusTitle.Margin = new System.Windows.Forms.Padding(0);

        this.pnlHealthIndicator.Location = new System.Drawing.Point(0, 18);
        this.pnlHealthIndicator.Size = new System.Drawing.Size(11, 11);
        this.pnlHealthIndicator.BackColor = Color.FromArgb(22, 163, 74);

        this.lblHealthTitle.AutoSize = true;
        this.lblHealthTitle.Location = new System.Drawing.Point(25, 7);
        this.lblHealthTitle.Font = new System.Drawing.Font("Poppins", 10F, System.Drawing.FontStyle.Bold);
        this.lblHealthTitle.ForeColor = Color.FromArgb(22, 101, 52);
        this.lblHealthTitle.Text = "All systems healthy";

        this.lblHealthDescription.AutoSize = true;
        this.lblHealthDescription.Location = new System.Drawing.Point(26, 29);
        this.lblHealthDescription.Font = new System.Drawing.Font("Poppins", 8F, System.Drawing.FontStyle.Regular);
        this.lblHealthDescription.ForeColor = Color.FromArgb(21, 128, 61);
        this.lblHealthDescription.Text = "GalroZo is running as expected.";

        pnlStatusTitle.Controls.Add(this.pnlHealthIndicator);
        pnlStatusTitle.Controls.Add(this.lblHealthTitle);
        pnlStatusTitle.Controls.Add(this.lblHealthDescription);

        var pnlRegisteredAgents = CreateHealthSummaryPanel(this.lblAgentStatusValue, this.lblAgentStatusCaption, "--", "agents registered");
        var pnlRunningScans = CreateHealthSummaryPanel(this.lblRunningScansValue, this.lblRunningScansCaption, "--", "scans running");

        var pnlViewAgents = new System.Windows.Forms.Panel();
        pnlViewAgents.Dock = System.Windows.Forms.DockStyle.Fill;
        pnlViewAgents.BackColor = System.Drawing.Color.Transparent;
        pnlViewAgents.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);

        this.lnkViewAgents.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lnkViewAgents.AutoSize = false;
        this.lnkViewAgents.Font = new System.Drawing.Font("Poppins", 8.5F, System.Drawing.FontStyle.Underline);
        this.lnkViewAgents.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
        this.lnkViewAgents.LinkColor = Color.FromArgb(13, 110, 253);
        this.lnkViewAgents.ActiveLinkColor = Color.FromArgb(10, 88, 202);
        this.lnkViewAgents.Text = "View Agents";
        this.lnkViewAgents.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

        pnlViewAgents.Controls.Add(this.lnkViewAgents);

        tlpHealthStrip.Controls.Add(pnlStatusTitle, 0, 0);
        tlpHealthStrip.Controls.Add(pnlRegisteredAgents, 1, 0);
        tlpHealthStrip.Controls.Add(pnlRunningScans, 2, 0);
        tlpHealthStrip.Controls.Add(pnlViewAgents, 3, 0);

        this.pnlHealthStrip.Controls.Add(tlpHealthStrip);
        // 
        // tlpCards
        // 
        this.tlpCards.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tlpCards.BackColor = System.Drawing.Color.Transparent;
        this.tlpCards.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
        this.tlpCards.Padding = new System.Windows.Forms.Padding(0);
        this.tlpCards.ColumnCount = 4;
        this.tlpCards.RowCount = 1;
        for (var i = 0; i < 4; i++) this.tlpCards.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
        ConfigureCard(this.pnlFilesScanned, this.pnlFilesScannedAccent, this.lblFilesScannedTitle, this.lblFilesScannedValue, this.lblFilesScannedDescription, "Files Scanned", "Files checked by Discover", Color.FromArgb(13, 110, 253));
        ConfigureCard(this.pnlSensitiveFiles, this.pnlSensitiveFilesAccent, this.lblSensitiveFilesTitle, this.lblSensitiveFilesValue, this.lblSensitiveFilesDescription, "Sensitive Files", "Files containing sensitive information", Color.FromArgb(22, 163, 74));
        ConfigureCard(this.pnlFindings, this.pnlFindingsAccent, this.lblFindingsTitle, this.lblFindingsValue, this.lblFindingsDescription, "PII Findings", "Sensitive data items found", Color.FromArgb(124, 58, 237));
        ConfigureCard(this.pnlNeedsAttention, this.pnlNeedsAttentionAccent, this.lblNeedsAttentionTitle, this.lblNeedsAttentionValue, this.lblNeedsAttentionDescription, "Needs Attention", "Files could not be processed", Color.FromArgb(220, 38, 38));

        this.lnkViewScanHistory.AutoSize = true;
        this.lnkViewScanHistory.Location = new System.Drawing.Point(18, 64);
        this.lnkViewScanHistory.Font = new System.Drawing.Font("Poppins", 7.5F, System.Drawing.FontStyle.Underline);
        this.lnkViewScanHistory.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
        this.lnkViewScanHistory.LinkColor = Color.FromArgb(13, 110, 253);
        this.lnkViewScanHistory.ActiveLinkColor = Color.FromArgb(10, 88, 202);
        this.lnkViewScanHistory.Text = "View Scan History";
        this.pnlNeedsAttention.Controls.Add(this.lnkViewScanHistory);

        this.tlpCards.Controls.Add(this.pnlFilesScanned, 0, 0);
        this.tlpCards.Controls.Add(this.pnlSensitiveFiles, 1, 0);
        this.tlpCards.Controls.Add(this.pnlFindings, 2, 0);
        this.tlpCards.Controls.Add(this.pnlNeedsAttention, 3, 0);
        // 
        // tlpDashboardBody
        // 
        this.tlpDashboardBody.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tlpDashboardBody.BackColor = System.Drawing.Color.Transparent;
        this.tlpDashboardBody.Margin = new System.Windows.Forms.Padding(0);
        this.tlpDashboardBody.Padding = new System.Windows.Forms.Padding(0);
        this.tlpDashboardBody.ColumnCount = 2;
        this.tlpDashboardBody.RowCount = 1;
        this.tlpDashboardBody.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 72F));
        this.tlpDashboardBody.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 28F));
        this.tlpDashboardBody.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.pnlMachineActivity.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnlMachineActivity.BackColor = System.Drawing.Color.White;
        this.pnlMachineActivity.Margin = new System.Windows.Forms.Padding(0, 0, 8, 0);
        this.pnlMachineActivity.Padding = new System.Windows.Forms.Padding(16, 12, 16, 10);
        this.pnlMachineActivity.Paint += PanelBorder_Paint;

        var tlpMachineActivity = new System.Windows.Forms.TableLayoutPanel();
        tlpMachineActivity.Dock = System.Windows.Forms.DockStyle.Fill;
        tlpMachineActivity.BackColor = System.Drawing.Color.Transparent;
        tlpMachineActivity.Margin = new System.Windows.Forms.Padding(0);
        tlpMachineActivity.Padding = new System.Windows.Forms.Padding(0);
        tlpMachineActivity.ColumnCount = 1;
        tlpMachineActivity.RowCount = 3;
        tlpMachineActivity.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tlpMachineActivity.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 52F));
        tlpMachineActivity.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tlpMachineActivity.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 42F));

        var pnlMachineActivityHeader = new System.Windows.Forms.Panel();
        pnlMachineActivityHeader.Dock = System.Windows.Forms.DockStyle.Fill;
        pnlMachineActivityHeader.BackColor = System.Drawing.Color.Transparent;
        pnlMachineActivityHeader.Margin = new System.Windows.Forms.Padding(0);

        this.lblMachineActivityTitle.AutoSize = true;
        this.lblMachineActivityTitle.Location = new System.Drawing.Point(0, 0);
        this.lblMachineActivityTitle.Font = new System.Drawing.Font("Poppins", 10.5F, System.Drawing.FontStyle.Bold);
        this.lblMachineActivityTitle.ForeColor = Color.FromArgb(15, 23, 42);
        this.lblMachineActivityTitle.Text = "Machine Scan Activity";

        this.lblMachineActivityDescription.AutoSize = true;
        this.lblMachineActivityDescription.Location = new System.Drawing.Point(1, 25);
        this.lblMachineActivityDescription.Font = new System.Drawing.Font("Poppins", 8F, System.Drawing.FontStyle.Regular);
        this.lblMachineActivityDescription.ForeColor = Color.FromArgb(100, 116, 139);
        this.lblMachineActivityDescription.Text = "Scan status and sensitive information across all machines";

        pnlMachineActivityHeader.Controls.Add(this.lblMachineActivityTitle);
        pnlMachineActivityHeader.Controls.Add(this.lblMachineActivityDescription);

        var pnlMachineActivityGridContainer = new System.Windows.Forms.Panel();
        pnlMachineActivityGridContainer.Dock = System.Windows.Forms.DockStyle.Fill;
        pnlMachineActivityGridContainer.BackColor = System.Drawing.Color.White;
        pnlMachineActivityGridContainer.Margin = new System.Windows.Forms.Padding(0);

        this.dgvMachineActivity.Dock = System.Windows.Forms.DockStyle.Fill;
        this.dgvMachineActivity.AllowUserToAddRows = false;
        this.dgvMachineActivity.AllowUserToDeleteRows = false;
        this.dgvMachineActivity.AllowUserToResizeRows = false;
        this.dgvMachineActivity.AutoGenerateColumns = false;
        this.dgvMachineActivity.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
        this.dgvMachineActivity.BackgroundColor = System.Drawing.Color.White;
        this.dgvMachineActivity.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.dgvMachineActivity.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
        this.dgvMachineActivity.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
        this.dgvMachineActivity.ColumnHeadersHeight = 34;
        this.dgvMachineActivity.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        this.dgvMachineActivity.EnableHeadersVisualStyles = false;
        this.dgvMachineActivity.GridColor = Color.FromArgb(226, 232, 240);
        this.dgvMachineActivity.MultiSelect = false;
        this.dgvMachineActivity.ReadOnly = true;
        this.dgvMachineActivity.RowHeadersVisible = false;
        this.dgvMachineActivity.RowTemplate.Height = 31;
        this.dgvMachineActivity.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        this.dgvMachineActivity.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.dgvMachineActivity.ColumnHeadersDefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle
        {
            BackColor = Color.FromArgb(248, 250, 252),
            ForeColor = Color.FromArgb(71, 85, 105),
            Font = new Font("Poppins", 8F, FontStyle.Bold),
            SelectionBackColor = Color.FromArgb(248, 250, 252),
            SelectionForeColor = Color.FromArgb(71, 85, 105),
            Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft,
            Padding = new Padding(4, 0, 4, 0)
        };

        this.dgvMachineActivity.DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle
        {
            BackColor = Color.White,
            ForeColor = Color.FromArgb(51, 65, 85),
            Font = new Font("Poppins", 8F),
            SelectionBackColor = Color.FromArgb(239, 246, 255),
            SelectionForeColor = Color.FromArgb(30, 64, 175),
            Padding = new Padding(4, 0, 4, 0)
        };

        this.dgvMachineActivity.AlternatingRowsDefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle
        {
            BackColor = Color.FromArgb(252, 253, 255)
        };

        AddMachineColumn("colMachine", "Machine", 24F, System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft);
        AddMachineColumn("colStatus", "Status", 13F, System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft);
        AddMachineColumn("colScanned", "Scanned", 11F, System.Windows.Forms.DataGridViewContentAlignment.MiddleRight);
        AddMachineColumn("colPii", "PII", 10F, System.Windows.Forms.DataGridViewContentAlignment.MiddleRight);
        AddMachineColumn("colUnprocessed", "Unprocessed", 13F, System.Windows.Forms.DataGridViewContentAlignment.MiddleRight);
        AddMachineColumn("colNotScanned", "Not Scanned", 13F, System.Windows.Forms.DataGridViewContentAlignment.MiddleRight);
        AddMachineColumn("colLastScan", "Last Scan", 16F, System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft);

        this.lblNoMachineActivity.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lblNoMachineActivity.AutoSize = false;
        this.lblNoMachineActivity.Font = new System.Drawing.Font("Poppins", 9F, System.Drawing.FontStyle.Regular);
        this.lblNoMachineActivity.ForeColor = Color.FromArgb(100, 116, 139);
        this.lblNoMachineActivity.Text = "No machine scan information is available.";
        this.lblNoMachineActivity.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.lblNoMachineActivity.Visible = false;

        pnlMachineActivityGridContainer.Controls.Add(this.dgvMachineActivity);
        pnlMachineActivityGridContainer.Controls.Add(this.lblNoMachineActivity);

        var tlpPagination = new System.Windows.Forms.TableLayoutPanel();
        tlpPagination.Dock = System.Windows.Forms.DockStyle.Fill;
        tlpPagination.BackColor = System.Drawing.Color.Transparent;
        tlpPagination.Margin = new System.Windows.Forms.Padding(0);
        tlpPagination.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
        tlpPagination.ColumnCount = 4;
        tlpPagination.RowCount = 1;
        tlpPagination.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tlpPagination.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
        tlpPagination.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        tlpPagination.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));

        this.lblMachinePagingInfo.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lblMachinePagingInfo.AutoSize = false;
        this.lblMachinePagingInfo.Font = new System.Drawing.Font("Poppins", 7.8F, System.Drawing.FontStyle.Regular);
        this.lblMachinePagingInfo.ForeColor = Color.FromArgb(100, 116, 139);
        this.lblMachinePagingInfo.Text = "Showing 0 of 0 machines";
        this.lblMachinePagingInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

        ConfigurePagingButton(this.btnMachinePrevious, "Previous");

        this.flpMachinePages.Dock = System.Windows.Forms.DockStyle.Fill;
        this.flpMachinePages.AutoSize = true;
        this.flpMachinePages.WrapContents = false;
        this.flpMachinePages.FlowDirection = System.Windows.Forms.FlowDirection.LeftToRight;
        this.flpMachinePages.BackColor = System.Drawing.Color.Transparent;
        this.flpMachinePages.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);

        ConfigurePagingButton(this.btnMachineNext, "Next");

        tlpPagination.Controls.Add(this.lblMachinePagingInfo, 0, 0);
        tlpPagination.Controls.Add(this.btnMachinePrevious, 1, 0);
        tlpPagination.Controls.Add(this.flpMachinePages, 2, 0);
        tlpPagination.Controls.Add(this.btnMachineNext, 3, 0);

        tlpMachineActivity.Controls.Add(pnlMachineActivityHeader, 0, 0);
        tlpMachineActivity.Controls.Add(pnlMachineActivityGridContainer, 0, 1);
        tlpMachineActivity.Controls.Add(tlpPagination, 0, 2);

        this.pnlMachineActivity.Controls.Add(tlpMachineActivity);
        // 
        // tlpRightColumn
        // 
        this.tlpRightColumn.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tlpRightColumn.BackColor = System.Drawing.Color.Transparent;
        this.tlpRightColumn.Margin = new System.Windows.Forms.Padding(0);
        this.tlpRightColumn.Padding = new System.Windows.Forms.Padding(0);
        this.tlpRightColumn.ColumnCount = 1;
        this.tlpRightColumn.RowCount = 3;
        this.tlpRightColumn.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tlpRightColumn.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
        this.tlpRightColumn.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 100F));
        this.tlpRightColumn.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));

        this.pnlRiskOverview.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnlRiskOverview.BackColor = System.Drawing.Color.White;
        this.pnlRiskOverview.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
        this.pnlRiskOverview.Padding = new System.Windows.Forms.Padding(14, 6, 14, 6);
        this.pnlRiskOverview.Paint += PanelBorder_Paint;

        var tlpRiskOverview = new System.Windows.Forms.TableLayoutPanel();
        tlpRiskOverview.Dock = System.Windows.Forms.DockStyle.Fill;
        tlpRiskOverview.BackColor = System.Drawing.Color.Transparent;
        tlpRiskOverview.Margin = new System.Windows.Forms.Padding(0);
        tlpRiskOverview.Padding = new System.Windows.Forms.Padding(0);
        tlpRiskOverview.ColumnCount = 1;
        tlpRiskOverview.RowCount = 4;
        tlpRiskOverview.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tlpRiskOverview.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
        tlpRiskOverview.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.333F));
        tlpRiskOverview.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.333F));
        tlpRiskOverview.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.333F));

        var pnlRiskHeader = CreateSectionHeader(this.lblRiskTitle, this.lblRiskDescription, "Risk Overview", "Findings grouped by risk level");
        var pnlHighRisk = CreateRiskRow(this.lblHighRiskValue, this.lblHighRiskLabel, "High Risk", Color.FromArgb(220, 38, 38), Color.FromArgb(254, 242, 242));
        var pnlMediumRisk = CreateRiskRow(this.lblMediumRiskValue, this.lblMediumRiskLabel, "Medium Risk", Color.FromArgb(217, 119, 6), Color.FromArgb(255, 247, 237));
        var pnlLowRisk = CreateRiskRow(this.lblLowRiskValue, this.lblLowRiskLabel, "Low Risk", Color.FromArgb(22, 163, 74), Color.FromArgb(240, 253, 244));

        tlpRiskOverview.Controls.Add(pnlRiskHeader, 0, 0);
        tlpRiskOverview.Controls.Add(pnlHighRisk, 0, 1);
        tlpRiskOverview.Controls.Add(pnlMediumRisk, 0, 2);
        tlpRiskOverview.Controls.Add(pnlLowRisk, 0, 3);

        this.pnlRiskOverview.Controls.Add(tlpRiskOverview);

        this.pnlProcessingStatus.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnlProcessingStatus.BackColor = System.Drawing.Color.White;
        this.pnlProcessingStatus.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
        this.pnlProcessingStatus.Padding = new System.Windows.Forms.Padding(14, 6, 14, 6);
        this.pnlProcessingStatus.Paint += PanelBorder_Paint;

        var tlpProcessing = new System.Windows.Forms.TableLayoutPanel();
        tlpProcessing.Dock = System.Windows.Forms.DockStyle.Fill;
        tlpProcessing.BackColor = System.Drawing.Color.Transparent;
        tlpProcessing.Margin = new System.Windows.Forms.Padding(0);
        tlpProcessing.Padding = new System.Windows.Forms.Padding(0);
        tlpProcessing.ColumnCount = 2;
        tlpProcessing.RowCount = 3;
        tlpProcessing.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 72F));
        tlpProcessing.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 28F));
        tlpProcessing.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 42F));
        tlpProcessing.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        tlpProcessing.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));

        var pnlProcessingHeader = CreateSectionHeader(this.lblProcessingTitle, this.lblProcessingDescription, "File Processing Status", "Files processed by Discover");
        tlpProcessing.Controls.Add(pnlProcessingHeader, 0, 0);
        tlpProcessing.SetColumnSpan(pnlProcessingHeader, 2);

        ConfigureProcessingLabel(this.lblProcessedFilesCaption, "Processed", System.Drawing.ContentAlignment.MiddleLeft, false);
        ConfigureProcessingLabel(this.lblProcessedFilesValue, "--", System.Drawing.ContentAlignment.MiddleRight, true);
        ConfigureProcessingLabel(this.lblUnprocessedFilesCaption, "Could not be processed", System.Drawing.ContentAlignment.MiddleLeft, false);
        ConfigureProcessingLabel(this.lblUnprocessedFilesValue, "--", System.Drawing.ContentAlignment.MiddleRight, true);
        this.lblUnprocessedFilesValue.ForeColor = Color.FromArgb(220, 38, 38);

        tlpProcessing.Controls.Add(this.lblProcessedFilesCaption, 0, 1);
        tlpProcessing.Controls.Add(this.lblProcessedFilesValue, 1, 1);
        tlpProcessing.Controls.Add(this.lblUnprocessedFilesCaption, 0, 2);
        tlpProcessing.Controls.Add(this.lblUnprocessedFilesValue, 1, 2);

        this.lnkViewProcessingHistory.Visible = false;
        this.pnlProcessingStatus.Controls.Add(tlpProcessing);

        this.pnlAgentsGlance.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnlAgentsGlance.BackColor = System.Drawing.Color.White;
        this.pnlAgentsGlance.Margin = new System.Windows.Forms.Padding(0);
        this.pnlAgentsGlance.Padding = new System.Windows.Forms.Padding(14, 6, 14, 6);
        this.pnlAgentsGlance.Paint += PanelBorder_Paint;

        var tlpAgentsGlance = new System.Windows.Forms.TableLayoutPanel();
        tlpAgentsGlance.Dock = System.Windows.Forms.DockStyle.Fill;
        tlpAgentsGlance.BackColor = System.Drawing.Color.Transparent;
        tlpAgentsGlance.Margin = new System.Windows.Forms.Padding(0);
        tlpAgentsGlance.Padding = new System.Windows.Forms.Padding(0);
        tlpAgentsGlance.ColumnCount = 1;
        tlpAgentsGlance.RowCount = 5;
        tlpAgentsGlance.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tlpAgentsGlance.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 42F));
        for (var i = 0; i < 4; i++) tlpAgentsGlance.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));

        var pnlAgentsHeader = CreateSectionHeader(this.lblAgentsGlanceTitle, this.lblAgentsGlanceDescription, "Agents at a Glance", "Current status of registered agents");
        ConfigureStatusRow(this.lblRegisteredAgents);
        ConfigureStatusRow(this.lblActiveAgents);
        ConfigureStatusRow(this.lblInactiveAgents);
        ConfigureStatusRow(this.lblScansRunning);

        tlpAgentsGlance.Controls.Add(pnlAgentsHeader, 0, 0);
        tlpAgentsGlance.Controls.Add(this.lblRegisteredAgents, 0, 1);
        tlpAgentsGlance.Controls.Add(this.lblActiveAgents, 0, 2);
        tlpAgentsGlance.Controls.Add(this.lblInactiveAgents, 0, 3);
        tlpAgentsGlance.Controls.Add(this.lblScansRunning, 0, 4);

        this.pnlAgentsGlance.Controls.Add(tlpAgentsGlance);

        this.tlpRightColumn.Controls.Add(this.pnlRiskOverview, 0, 0);
        this.tlpRightColumn.Controls.Add(this.pnlProcessingStatus, 0, 1);
        this.tlpRightColumn.Controls.Add(this.pnlAgentsGlance, 0, 2);

        this.tlpDashboardBody.Controls.Add(this.pnlMachineActivity, 0, 0);
        this.tlpDashboardBody.Controls.Add(this.tlpRightColumn, 1, 0);

        this.tlpMain.Controls.Add(this.pnlHeader, 0, 0);
        this.tlpMain.Controls.Add(this.pnlHealthStrip, 0, 1);
        this.tlpMain.Controls.Add(this.tlpCards, 0, 2);
        this.tlpMain.Controls.Add(this.tlpDashboardBody, 0, 3);

        this.pnlContent.Controls.Add(this.tlpMain);

        this.Controls.Add(this.pnlContent);
        ((System.ComponentModel.ISupportInitialize)(this.dgvMachineActivity)).EndInit();
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Stacks the given value label above its caption label in two equal rows inside a padded
    /// panel; the labels passed in are the fields LoadDashboardAsync later writes to, so callers
    /// must pass those fields rather than new labels.
    /// </summary>
    private Panel CreateHealthSummaryPanel(Label value, Label caption, string valueText, string captionText)
    {
        var pnl = new System.Windows.Forms.Panel();
        pnl.Dock = System.Windows.Forms.DockStyle.Fill;
        pnl.BackColor = System.Drawing.Color.Transparent;
        pnl.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);

        var tlpSummaryContent = new System.Windows.Forms.TableLayoutPanel();
        tlpSummaryContent.Dock = System.Windows.Forms.DockStyle.Fill;
        tlpSummaryContent.BackColor = System.Drawing.Color.Transparent;
        tlpSummaryContent.Margin = new System.Windows.Forms.Padding(0);
        tlpSummaryContent.Padding = new System.Windows.Forms.Padding(8, 5, 0, 4);
        tlpSummaryContent.ColumnCount = 1;
        tlpSummaryContent.RowCount = 2;
        tlpSummaryContent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tlpSummaryContent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        tlpSummaryContent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));

        value.Dock = System.Windows.Forms.DockStyle.Fill;
        value.AutoSize = false;
        value.Font = new System.Drawing.Font("Poppins", 10.5F, System.Drawing.FontStyle.Bold);
        value.ForeColor = Color.FromArgb(15, 23, 42);
        value.Text = valueText;
        value.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

        caption.Dock = System.Windows.Forms.DockStyle.Fill;
        caption.AutoSize = false;
        caption.Font = new System.Drawing.Font("Poppins", 7.5F, System.Drawing.FontStyle.Regular);
        caption.ForeColor = Color.FromArgb(71, 85, 105);
        caption.Text = captionText;
        caption.TextAlign = System.Drawing.ContentAlignment.TopLeft;

        tlpSummaryContent.Controls.Add(value, 0, 0);
        tlpSummaryContent.Controls.Add(caption, 0, 1);
        pnl.Controls.Add(tlpSummaryContent);
        return pnl;
    }

    /// <summary>
    /// Styles one summary card: a 4-pixel coloured strip along the top, the value in a 48-pixel
    /// column beside the title, and the description spanning both columns beneath.
    /// </summary>
    private void ConfigureCard(Panel card, Panel accent, Label title, Label value, Label description, string titleText, string descriptionText, Color accentColor)
    {
        card.Dock = System.Windows.Forms.DockStyle.Fill;
        card.BackColor = System.Drawing.Color.White;
        card.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
        card.Padding = new System.Windows.Forms.Padding(16, 12, 16, 8);
        card.Paint += PanelBorder_Paint;

        accent.Dock = System.Windows.Forms.DockStyle.Top;
        accent.Height = 4;
        accent.BackColor = accentColor;

        var tlpCardBody = new System.Windows.Forms.TableLayoutPanel();
        tlpCardBody.Dock = System.Windows.Forms.DockStyle.Fill;
        tlpCardBody.BackColor = System.Drawing.Color.Transparent;
        tlpCardBody.Margin = new System.Windows.Forms.Padding(0);
        tlpCardBody.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
        tlpCardBody.ColumnCount = 2;
        tlpCardBody.RowCount = 2;
        tlpCardBody.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 48F));
        tlpCardBody.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tlpCardBody.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
        tlpCardBody.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));

        value.Dock = System.Windows.Forms.DockStyle.Fill;
        value.AutoSize = false;
        value.Font = new System.Drawing.Font("Poppins", 12F, System.Drawing.FontStyle.Bold);
        value.ForeColor = Color.FromArgb(15, 23, 42);
        value.Text = "--";
        value.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

        title.Dock = System.Windows.Forms.DockStyle.Fill;
        title.AutoSize = false;
        title.Font = new System.Drawing.Font("Poppins", 8.5F, System.Drawing.FontStyle.Bold);
        title.ForeColor = Color.FromArgb(51, 65, 85);
        title.Text = titleText;
        title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

        description.Dock = System.Windows.Forms.DockStyle.Fill;
        description.AutoSize = false;
        description.Font = new System.Drawing.Font("Poppins", 7.3F, System.Drawing.FontStyle.Regular);
        description.ForeColor = Color.FromArgb(100, 116, 139);
        description.Text = descriptionText;
        description.TextAlign = System.Drawing.ContentAlignment.TopLeft;

        tlpCardBody.Controls.Add(value, 0, 0);
        tlpCardBody.Controls.Add(title, 1, 0);
        tlpCardBody.Controls.Add(description, 0, 1);
        tlpCardBody.SetColumnSpan(description, 2);

        card.Controls.Add(tlpCardBody);
        // The accent is added after the body and brought to the front of the z-order so it draws
        // over the filled body.
        card.Controls.Add(accent);
        accent.BringToFront();
    }

    /// <summary>
    /// Places a bold title at the top-left and a smaller grey description 23 pixels below it, both
    /// auto-sized with absolute positions rather than table cells.
    /// </summary>
    private Panel CreateSectionHeader(Label title, Label description, string titleText, string descriptionText)
    {
        var header = new System.Windows.Forms.Panel();
        header.Dock = System.Windows.Forms.DockStyle.Fill;
        header.BackColor = System.Drawing.Color.Transparent;
        header.Margin = new System.Windows.Forms.Padding(0);

        title.AutoSize = true;
        title.Location = new System.Drawing.Point(0, 0);
        title.Font = new System.Drawing.Font("Poppins", 9.5F, System.Drawing.FontStyle.Bold);
        title.ForeColor = Color.FromArgb(15, 23, 42);
        title.Text = titleText;

        description.AutoSize = true;
        description.Location = new System.Drawing.Point(1, 23);
        description.Font = new System.Drawing.Font("Poppins", 7.7F, System.Drawing.FontStyle.Regular);
        description.ForeColor = Color.FromArgb(100, 116, 139);
        description.Text = descriptionText;

        header.Controls.Add(title);
        header.Controls.Add(description);
        return header;
    }

    /// <summary>
    /// One tinted risk row: the value in a fixed 64-pixel column coloured for the level, and the
    /// caption filling the rest.
    /// </summary>
    private Panel CreateRiskRow(Label value, Label caption, string captionText, Color valueColor, Color backgroundColor)
    {
        var pnlRiskRow = new System.Windows.Forms.Panel();
        pnlRiskRow.Dock = System.Windows.Forms.DockStyle.Fill;
        pnlRiskRow.BackColor = backgroundColor;
        pnlRiskRow.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
        pnlRiskRow.Padding = new System.Windows.Forms.Padding(10, 0, 8, 0);

        var tlpRiskRowContent = new System.Windows.Forms.TableLayoutPanel();
        tlpRiskRowContent.Dock = System.Windows.Forms.DockStyle.Fill;
        tlpRiskRowContent.BackColor = System.Drawing.Color.Transparent;
        tlpRiskRowContent.Margin = new System.Windows.Forms.Padding(0);
        tlpRiskRowContent.Padding = new System.Windows.Forms.Padding(0);
        tlpRiskRowContent.ColumnCount = 2;
        tlpRiskRowContent.RowCount = 1;
        tlpRiskRowContent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 64F));
        tlpRiskRowContent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));

        value.Dock = System.Windows.Forms.DockStyle.Fill;
        value.AutoSize = false;
        value.Font = new System.Drawing.Font("Poppins", 10F, System.Drawing.FontStyle.Bold);
        value.ForeColor = valueColor;
        value.Text = "--";
        value.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

        caption.Dock = System.Windows.Forms.DockStyle.Fill;
        caption.AutoSize = false;
        caption.Font = new System.Drawing.Font("Poppins", 7.8F, System.Drawing.FontStyle.Regular);
        caption.ForeColor = Color.FromArgb(51, 65, 85);
        caption.Text = captionText;
        caption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

        tlpRiskRowContent.Controls.Add(value, 0, 0);
        tlpRiskRowContent.Controls.Add(caption, 1, 0);
        pnlRiskRow.Controls.Add(tlpRiskRowContent);
        return pnlRiskRow;
    }

    /// <summary>
    /// Captions use 8-point regular text and values 8.5-point bold; UpdateProcessingStatus later
    /// overrides the value colours.
    /// </summary>
    private void ConfigureProcessingLabel(Label label, string text, System.Drawing.ContentAlignment alignment, bool bold)
    {
        label.Dock = System.Windows.Forms.DockStyle.Fill;
        label.AutoSize = false;
        label.Margin = new System.Windows.Forms.Padding(0);
        label.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
        label.Font = new System.Drawing.Font("Poppins", bold ? 8.5F : 8F, bold ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular);
        label.ForeColor = Color.FromArgb(51, 65, 85);
        label.Text = text;
        label.TextAlign = alignment;
    }

    /// <summary>
    /// Agent rows start as "--" until SetAgentGlanceRow writes the padded caption and count.
    /// </summary>
    private void ConfigureStatusRow(Label label)
    {
        label.Dock = System.Windows.Forms.DockStyle.Fill;
        label.AutoSize = false;
        label.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
        label.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
        label.Font = new System.Drawing.Font("Poppins", 7.8F, System.Drawing.FontStyle.Regular);
        label.ForeColor = Color.FromArgb(51, 65, 85);
        label.BackColor = Color.FromArgb(248, 250, 252);
        label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        label.Text = "--";
    }

    /// <summary>
    /// Sets the same colours as the enabled branch of UpdatePagingButtonAppearance, so the buttons
    /// look the same before and after the first refresh.
    /// </summary>
    private void ConfigurePagingButton(Button button, string text)
    {
        button.Dock = System.Windows.Forms.DockStyle.Fill;
        button.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
        button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        button.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
        button.FlatAppearance.BorderSize = 1;
        button.BackColor = Color.White;
        button.ForeColor = Color.FromArgb(51, 65, 85);
        button.Font = new System.Drawing.Font("Poppins", 7.5F, System.Drawing.FontStyle.Regular);
        button.Text = text;
        button.Cursor = Cursors.Hand;
    }

    /// <summary>
    /// Fill weights across the seven columns add up to 100, so with fill sizing each weight acts as
    /// a percentage of the grid width. The column name is the key used by the sort mapping, the
    /// sort arrow and cell formatting.
    /// </summary>
    private void AddMachineColumn(string name, string headerText, float fillWeight, System.Windows.Forms.DataGridViewContentAlignment alignment)
    {
        var column = new System.Windows.Forms.DataGridViewTextBoxColumn();
        column.Name = name;
        column.HeaderText = headerText;
        column.FillWeight = fillWeight;
        column.ReadOnly = true;
        // Programmatic mode keeps header clicks from reordering the local rows while still
        // allowing the arrow to be set in code.
        column.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
        column.DefaultCellStyle.Alignment = alignment;
        this.dgvMachineActivity.Columns.Add(column);
    }

    /// <summary>
    /// Shared paint handler that draws a one-pixel light border around several panels; senders that
    /// are not panels are ignored.
    /// </summary>
    private void PanelBorder_Paint(object? sender, System.Windows.Forms.PaintEventArgs e)
    {
        if (sender is not System.Windows.Forms.Panel panel)
        {
            return;
        }

        Rectangle borderRectangle = panel.ClientRectangle;
        // DrawRectangle covers width plus one and height plus one pixels, so shrinking by one
        // keeps the right and bottom edges inside the client area.
        borderRectangle.Width -= 1;
        borderRectangle.Height -= 1;
        using var pen = new Pen(Color.FromArgb(226, 232, 240));
        e.Graphics.DrawRectangle(pen, borderRectangle);
    }

    private System.ComponentModel.IContainer? components = null;
    /// <summary>
    /// Control fields are created in InitializeComponent, which the constructor calls first; the
    /// null-forgiving initialisers only quiet nullable warnings until then.
    /// </summary>
    private Label lblTitle = null!;
        private Label lblDescription = null!;
        private Label lblLastUpdated = null!;
        private LinkLabel lnkRefreshDashboard = null!;
        private System.Windows.Forms.Panel pnlContent = null!;
        private System.Windows.Forms.TableLayoutPanel tlpMain = null!;
        private System.Windows.Forms.Panel pnlHeader = null!;
        private System.Windows.Forms.Panel pnlHealthStrip = null!;
        private System.Windows.Forms.Panel pnlHealthIndicator = null!;
        private Label lblHealthTitle = null!;
        private Label lblHealthDescription = null!;
        private Label lblAgentStatusValue = null!;
        private Label lblAgentStatusCaption = null!;
        private Label lblRunningScansValue = null!;
        private Label lblRunningScansCaption = null!;
        private LinkLabel lnkViewAgents = null!;
        private System.Windows.Forms.TableLayoutPanel tlpCards = null!;
        private System.Windows.Forms.Panel pnlFilesScanned = null!;
        private System.Windows.Forms.Panel pnlFilesScannedAccent = null!;
        private Label lblFilesScannedTitle = null!;
        private Label lblFilesScannedValue = null!;
        private Label lblFilesScannedDescription = null!;
        private System.Windows.Forms.Panel pnlSensitiveFiles = null!;
        private System.Windows.Forms.Panel pnlSensitiveFilesAccent = null!;
        private Label lblSensitiveFilesTitle = null!;
        private Label lblSensitiveFilesValue = null!;
        private Label lblSensitiveFilesDescription = null!;
        private System.Windows.Forms.Panel pnlFindings = null!;
        private System.Windows.Forms.Panel pnlFindingsAccent = null!;
        private Label lblFindingsTitle = null!;
        private Label lblFindingsValue = null!;
        private Label lblFindingsDescription = null!;
        private System.Windows.Forms.Panel pnlNeedsAttention = null!;
        private System.Windows.Forms.Panel pnlNeedsAttentionAccent = null!;
        private Label lblNeedsAttentionTitle = null!;
        private Label lblNeedsAttentionValue = null!;
        private Label lblNeedsAttentionDescription = null!;
        private LinkLabel lnkViewScanHistory = null!;
        private System.Windows.Forms.TableLayoutPanel tlpDashboardBody = null!;
        private System.Windows.Forms.Panel pnlMachineActivity = null!;
        private Label lblMachineActivityTitle = null!;
        private Label lblMachineActivityDescription = null!;
        private DataGridView dgvMachineActivity = null!;
        private Label lblNoMachineActivity = null!;
        private Label lblMachinePagingInfo = null!;
        private Button btnMachinePrevious = null!;
        private FlowLayoutPanel flpMachinePages = null!;
        private Button btnMachineNext = null!;
        private System.Windows.Forms.TableLayoutPanel tlpRightColumn = null!;
        private System.Windows.Forms.Panel pnlRiskOverview = null!;
        private Label lblRiskTitle = null!;
        private Label lblRiskDescription = null!;
        private Label lblHighRiskValue = null!;
        private Label lblHighRiskLabel = null!;
        private Label lblMediumRiskValue = null!;
        private Label lblMediumRiskLabel = null!;
        private Label lblLowRiskValue = null!;
        private Label lblLowRiskLabel = null!;
        private System.Windows.Forms.Panel pnlProcessingStatus = null!;
        private Label lblProcessingTitle = null!;
        private Label lblProcessingDescription = null!;
        private Label lblProcessedFilesCaption = null!;
        private Label lblProcessedFilesValue = null!;
        private Label lblUnprocessedFilesCaption = null!;
        private Label lblUnprocessedFilesValue = null!;
        private LinkLabel lnkViewProcessingHistory = null!;
        private System.Windows.Forms.Panel pnlAgentsGlance = null!;
        private Label lblAgentsGlanceTitle = null!;
        private Label lblAgentsGlanceDescription = null!;
        private Label lblRegisteredAgents = null!;
        private Label lblActiveAgents = null!;
        private Label lblInactiveAgents = null!;
        private Label lblScansRunning = null!;
}
