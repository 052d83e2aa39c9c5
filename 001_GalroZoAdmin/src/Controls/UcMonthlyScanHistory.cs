/*
 * Shows one agent's scans for a single month as a paged, read-only grid fetched from the server,
 * and turns clicks on count cells into events for the host. The host first calls SetMonth to store
 * the agent and month. The Load event, Refresh and the paging buttons then all go through
 * LoadHistoryAsync, which builds the request from those fields plus the current page. The fields
 * _currentPage and _totalPages are shared by the paging handlers, UpdatePagingControls and the
 * loader, and SetLoadingState disables the buttons while a request is running.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using GalroZo.Shared.Models;

namespace GalroZo.Admin.Controls
{
    public partial class UcMonthlyScanHistory : UserControl
    {
        private readonly HttpClient _httpClient;
        private Guid _agentId;
        private string _agentName = string.Empty;
        private int _year;
        private int _month;
        private string _monthDisplay = string.Empty;
        /// <summary>
        /// One-based page number sent as pageNumber. Only the paging buttons and the clamp in
        /// LoadHistoryAsync change it.
        /// </summary>
        private int _currentPage = 1;
        private const int PageSize = 25;
        /// <summary>
        /// Recomputed from the server's TotalRecords after each successful load and never below 1,
        /// so the Next check has a valid bound even before any load.
        /// </summary>
        private int _totalPages = 1;

        public event EventHandler? BackRequested;
        /// <summary>
        /// Both detail events carry the stored month context plus the clicked row's scan job, so a
        /// handler needs nothing from the grid itself.
        /// </summary>
        public event EventHandler<FilesProcessedRequestedEventArgs>? FilesProcessedRequested;
        public event EventHandler<PiiFilesRequestedEventArgs>? PiiFilesRequested;

        public UcMonthlyScanHistory()
        {
            InitializeComponent();

            // One client per control, reused for every page request. When the timeout is hit, it
            // surfaces as a TaskCanceledException in LoadHistoryAsync.
            _httpClient = new HttpClient
            {
                Timeout = TimeSpan.FromSeconds(30)
            };

            // Columns are built before any data is bound, so the grid keeps these columns and does
            // not generate its own from the item type.
            ConfigureColumns();

            Load += UcMonthlyScanHistory_Load;
            btnBack.Click += btnBack_Click;
            btnRefresh.Click += btnRefresh_Click;
            btnPrevious.Click += btnPrevious_Click;
            btnNext.Click += btnNext_Click;
            dgvMonthlyHistory.CellMouseMove += dgvMonthlyHistory_CellMouseMove;
            dgvMonthlyHistory.CellMouseLeave += dgvMonthlyHistory_CellMouseLeave;
            dgvMonthlyHistory.CellClick += dgvMonthlyHistory_CellClick;
        }

        /// <summary>
        /// Stores the agent and month and fills the header labels, showing "-" for blank values. It
        /// neither resets the page number nor starts a load, so it must run before the control
        /// first loads, or be followed by Refresh.
        /// </summary>
        public void SetMonth(Guid agentId, string agentName, int year, int month, string monthDisplay)
        {
            _agentId = agentId;
            _agentName = agentName ?? string.Empty;
            _year = year;
            _month = month;
            _monthDisplay = monthDisplay ?? string.Empty;

            lblAgentName.Text = string.IsNullOrWhiteSpace(_agentName) ? "-" : _agentName;
            lblMonthName.Text = string.IsNullOrWhiteSpace(_monthDisplay) ? "-" : _monthDisplay;
        }

        private async void UcMonthlyScanHistory_Load(object? sender, EventArgs e)
        {
            // Load fires once. If SetMonth has not supplied an agent, a positive year and a month
            // from 1 to 12 by then, nothing is fetched until Refresh is clicked.
            if (_agentId == Guid.Empty || _year <= 0 || _month < 1 || _month > 12)
            {
                return;
            }

            await LoadHistoryAsync();
        }

        private void btnBack_Click(object? sender, EventArgs e)
        {
            BackRequested?.Invoke(this, EventArgs.Empty);
        }

        private async void btnRefresh_Click(object? sender, EventArgs e)
        {
            // Refresh reloads the current page, not page 1.
            if (_agentId == Guid.Empty)
            {
                return;
            }

            await LoadHistoryAsync();
        }

        private async void btnPrevious_Click(object? sender, EventArgs e)
        {
            if (_currentPage <= 1)
            {
                return;
            }

            _currentPage--;
            await LoadHistoryAsync();
        }

        private async void btnNext_Click(object? sender, EventArgs e)
        {
            // Guards the upper bound. For example, with a single page _totalPages is 1, so the
            // click does nothing.
            if (_currentPage >= _totalPages)
            {
                return;
            }

            _currentPage++;
            await LoadHistoryAsync();
        }

        private void ConfigureColumns()
        {
            dgvMonthlyHistory.AutoGenerateColumns = false;
            dgvMonthlyHistory.Columns.Clear();

            // Binding uses nameof, so renaming an item property keeps its column bound. Fill
            // weights are relative: the six columns total 107, so Started gets about 22/107 of the
            // width, but never less than 145 pixels.
            var colStarted = new DataGridViewTextBoxColumn
            {
                Name = "colStarted",
                HeaderText = "Started",
                DataPropertyName = nameof(MonthlyScanHistoryItem.StartedDisplay),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                FillWeight = 22,
                MinimumWidth = 145,
                ReadOnly = true
            };

            var colCompleted = new DataGridViewTextBoxColumn
            {
                Name = "colCompleted",
                HeaderText = "Completed",
                DataPropertyName = nameof(MonthlyScanHistoryItem.CompletedDisplay),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                FillWeight = 22,
                MinimumWidth = 145,
                ReadOnly = true
            };

            var colFilesProcessed = CreateMetricColumn("colFilesProcessed", "Files Processed", nameof(MonthlyScanHistoryItem.FilesProcessed), 18, 110);
            var colPiiFiles = CreateMetricColumn("colPiiFiles", "PII Files", nameof(MonthlyScanHistoryItem.PiiFiles), 14, 85);
            var colFindings = CreateMetricColumn("colFindings", "Findings", nameof(MonthlyScanHistoryItem.Findings), 13, 80);
            var colUnprocessed = CreateMetricColumn("colUnprocessed", "Unprocessed Files", nameof(MonthlyScanHistoryItem.UnprocessedFiles), 18, 115);

            dgvMonthlyHistory.Columns.Add(colStarted);
            dgvMonthlyHistory.Columns.Add(colCompleted);
            dgvMonthlyHistory.Columns.Add(colFilesProcessed);
            dgvMonthlyHistory.Columns.Add(colPiiFiles);
            dgvMonthlyHistory.Columns.Add(colFindings);
            dgvMonthlyHistory.Columns.Add(colUnprocessed);

            // These repeat the designer settings, so the grid stays read-only with single full-row
            // selection whatever the designer file sets.
            dgvMonthlyHistory.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvMonthlyHistory.MultiSelect = false;
            dgvMonthlyHistory.ReadOnly = true;
        }

        /// <summary>
        /// Builds a centered count column in the same blue as the current-page button. The name
        /// passed here is what IsMetricColumn and the click handler match on, so the two must stay
        /// in step.
        /// </summary>
        private static DataGridViewTextBoxColumn CreateMetricColumn(
            string name,
            string headerText,
            string dataPropertyName,
            float fillWeight,
            int minimumWidth)
        {
            var column = new DataGridViewTextBoxColumn
            {
                Name = name,
                HeaderText = headerText,
                DataPropertyName = dataPropertyName,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                FillWeight = fillWeight,
                MinimumWidth = minimumWidth,
                ReadOnly = true
            };

            column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            column.DefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(13, 110, 253);
            return column;
        }

        private async Task LoadHistoryAsync()
        {
            try
            {
                SetLoadingState(true);

                // The trailing slash is trimmed from the server address so the path joins with a
                // single slash. Year and month go in as plain integers, so month 3 is sent as 3,
                // not 03.
                var url = $"{UcSettings.ServerUrl.TrimEnd('/')}/api/scan-jobs/history/agents/{_agentId}" +
                          $"/months/{_year}/{_month}/scans" +
                          $"?pageNumber={_currentPage}&pageSize={PageSize}";

                var result = await _httpClient.GetFromJsonAsync<PagedResult<MonthlyScanHistoryItem>>(url);

                // A JSON null body empties the grid and resets paging to a single page.
                if (result == null)
                {
                    dgvMonthlyHistory.DataSource = null;
                    _totalPages = 1;
                    UpdatePagingControls();
                    return;
                }

                // Clearing first makes the grid drop its old rows before the new list is attached.
                // The manual columns survive because AutoGenerateColumns is off.
                dgvMonthlyHistory.DataSource = null;
                dgvMonthlyHistory.DataSource = result.Items;

                // Example: 51 records give 51/25 = 2.04, rounded up to 3 pages. 0 records give 0,
                // which is raised to 1 below.
                _totalPages = (int)Math.Ceiling(result.TotalRecords / (double)PageSize);
                if (_totalPages < 1)
                {
                    _totalPages = 1;
                }

                // If the total shrank since the last load, the page is clamped to the last page,
                // and that page is loaded.
                if (_currentPage > _totalPages)
                {
                    _currentPage = _totalPages;
                    // The nested call runs its own loading state and finally block. The recursion
                    // stops because _currentPage now equals _totalPages, unless the total drops
                    // again.
                    await LoadHistoryAsync();
                    return;
                }

                UpdatePagingControls();

                // Removes the highlight the grid puts on a row after binding, so no scan appears
                // selected.
                if (dgvMonthlyHistory.Rows.Count > 0)
                {
                    dgvMonthlyHistory.ClearSelection();
                }
            }
            catch (HttpRequestException ex)
            {
                // Network failures and non-success status codes land here. The grid is emptied so
                // a stale page is not left on screen.
                dgvMonthlyHistory.DataSource = null;
                MessageBox.Show("Unable to load monthly scan history.\r\n\r\n" + ex.Message,
                    "Monthly Scan History",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (TaskCanceledException)
            {
                // This handler must stay between the HttpRequestException handler and the general
                // one, so that time-outs get their own message.
                dgvMonthlyHistory.DataSource = null;
                MessageBox.Show("The request to load monthly scan history timed out.",
                    "Monthly Scan History",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                // Anything else, such as a body that does not deserialize into PagedResult, is
                // shown with its message.
                dgvMonthlyHistory.DataSource = null;
                MessageBox.Show("Unable to load monthly scan history.\r\n\r\n" + ex.Message,
                    "Monthly Scan History",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                // Only Back and Refresh come back here. Previous and Next are re-enabled only by
                // UpdatePagingControls, so after a failed load they stay disabled until a later
                // load succeeds.
                SetLoadingState(false);
            }
        }

        /// <summary>
        /// Enables each arrow only when a page exists in that direction. For example, page 1 of 3
        /// disables Previous and enables Next.
        /// </summary>
        private void UpdatePagingControls()
        {
            lblPageInfo.Text = $"Page {_currentPage} of {_totalPages}";
            btnCurrentPage.Text = _currentPage.ToString();
            btnPrevious.Enabled = _currentPage > 1;
            btnNext.Enabled = _currentPage < _totalPages;
        }

        /// <summary>
        /// Uses the same column and positive-count tests as the click handler. Header cells report
        /// index -1 and reset the cursor.
        /// </summary>
        private void dgvMonthlyHistory_CellMouseMove(object? sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                dgvMonthlyHistory.Cursor = Cursors.Default;
                return;
            }

            var columnName = dgvMonthlyHistory.Columns[e.ColumnIndex].Name;
            if (!IsMetricColumn(columnName))
            {
                dgvMonthlyHistory.Cursor = Cursors.Default;
                return;
            }

            var value = dgvMonthlyHistory.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            var numericValue = GetNumericValue(value);

            dgvMonthlyHistory.Cursor = numericValue > 0 ? Cursors.Hand : Cursors.Default;
        }

        private void dgvMonthlyHistory_CellMouseLeave(object? sender, DataGridViewCellEventArgs e)
        {
            dgvMonthlyHistory.Cursor = Cursors.Default;
        }

        private void dgvMonthlyHistory_CellClick(object? sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }

            var columnName = dgvMonthlyHistory.Columns[e.ColumnIndex].Name;
            if (!IsMetricColumn(columnName))
            {
                return;
            }

            // The item comes from the binding, so the handler continues only while the grid is
            // bound to MonthlyScanHistoryItem objects.
            var row = dgvMonthlyHistory.Rows[e.RowIndex].DataBoundItem as MonthlyScanHistoryItem;
            if (row == null)
            {
                return;
            }

            // A zero or unparsable count returns here without raising any event.
            var numericValue = GetNumericValue(dgvMonthlyHistory.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
            if (numericValue <= 0)
            {
                return;
            }

            // Only these two metric columns raise events. Clicks on Findings or Unprocessed Files
            // cells end with no effect.
            if (columnName == "colFilesProcessed")
            {
                FilesProcessedRequested?.Invoke(this, new FilesProcessedRequestedEventArgs
                {
                    AgentId = _agentId,
                    AgentName = _agentName,
                    Year = _year,
                    Month = _month,
                    MonthDisplay = _monthDisplay,
                    ScanJobId = row.ScanJobId,
                    StartedDisplay = row.StartedDisplay,
                    CompletedDisplay = row.CompletedDisplay
                });
            }
            else if (columnName == "colPiiFiles")
            {
                PiiFilesRequested?.Invoke(this, new PiiFilesRequestedEventArgs
                {
                    AgentId = _agentId,
                    AgentName = _agentName,
                    Year = _year,
                    Month = _month,
                    MonthDisplay = _monthDisplay,
                    ScanJobId = row.ScanJobId,
                    StartedDisplay = row.StartedDisplay,
                    CompletedDisplay = row.CompletedDisplay
                });
            }
        }

        private static bool IsMetricColumn(string columnName)
        {
            return columnName == "colFilesProcessed"
                   || columnName == "colPiiFiles"
                   || columnName == "colFindings"
                   || columnName == "colUnprocessed";
        }

        /// <summary>
        /// Converts a cell value to a count through its text. A long 12 gives 12, while null,
        /// DBNull and any text that is not a whole number give 0.
        /// </summary>
        private static long GetNumericValue(object? value)
        {
            if (value == null || value == DBNull.Value)
            {
                return 0;
            }

            return long.TryParse(value.ToString(), out var result) ? result : 0;
        }

        /// <summary>
        /// Disables Back and Refresh while loading, so neither can start a second request. Previous
        /// and Next are only ever disabled here.
        /// </summary>
        private void SetLoadingState(bool isLoading)
        {
            btnBack.Enabled = !isLoading;
            btnRefresh.Enabled = !isLoading;

            if (isLoading)
            {
                btnPrevious.Enabled = false;
                btnNext.Enabled = false;
            }
        }

        /// <summary>
        /// Shape of each item in the server's paged JSON. Property names must match the
        /// DataPropertyName values in ConfigureColumns. The UTC timestamps are deserialized but not
        /// shown in any column.
        /// </summary>
        private sealed class MonthlyScanHistoryItem
        {
            public Guid ScanJobId { get; set; }
            public string StartedDisplay { get; set; } = string.Empty;
            public DateTime? StartedOnUtc { get; set; }
            public string CompletedDisplay { get; set; } = string.Empty;
            public DateTime? CompletedOnUtc { get; set; }
            public long FilesProcessed { get; set; }
            public long PiiFiles { get; set; }
            public long Findings { get; set; }
            public long UnprocessedFiles { get; set; }
        }
    }
}
