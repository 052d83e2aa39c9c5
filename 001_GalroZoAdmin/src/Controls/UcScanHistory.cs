/*
 * Shows a paged, searchable grid of per-agent scan counts fetched as JSON from the server set in
 * UcSettings.ServerUrl. Every user action (load, refresh, search, clear, Enter key, previous,
 * next) first adjusts the shared _currentPage and _agentSearch fields and then calls
 * LoadAgentSummaryAsync, which builds the request from them, binds the returned items and
 * recomputes _totalPages. UpdatePagingControls and SetLoadingState keep the pager and input
 * controls in step with that state. Clicking the eye button on a row raises AgentHistoryRequested
 * with that row's agent id and name.
 */
using System.Net.Http.Json;
using GalroZo.Shared.Models;

namespace GalroZo.Admin.Controls
{
    public partial class UcScanHistory : UserControl
    {
        /// <summary>
        /// One client per control instance, reused for every page request; its 30-second timeout
        /// surfaces as the TaskCanceledException handled in LoadAgentSummaryAsync.
        /// </summary>
        private readonly HttpClient _httpClient;
        /// <summary>
        /// One-based page index sent as pageNumber; kept within 1.._totalPages by the pager
        /// handlers and by the clamp after each load.
        /// </summary>
        private int _currentPage = 1;
        private int _totalPages = 1;
        private const int PageSize = 25;
        /// <summary>
        /// Null means no search filter; otherwise the trimmed text that is URL-escaped into the
        /// search parameter.
        /// </summary>
        private string? _agentSearch;

        public event EventHandler<ScanJob>? ScanDetailsRequested;
        public event EventHandler<AgentHistoryRequestedEventArgs>? AgentHistoryRequested;

        public UcScanHistory()
        {
            InitializeComponent();

            _httpClient = new HttpClient
            {
                Timeout = TimeSpan.FromSeconds(30)
            };

            // Must run after InitializeComponent, because it clears the designer's columns and
            // replaces them with the five agent-summary columns.
            ConfigureAgentSummaryColumns();

            Load += UcScanHistory_Load;
            btnRefresh.Click += btnRefresh_Click;
            btnSearch.Click += btnSearch_Click;
            btnClearSearch.Click += btnClearSearch_Click;
            txtAgentSearch.KeyDown += txtAgentSearch_KeyDown;
            btnPrevious.Click += btnPrevious_Click;
            btnNext.Click += btnNext_Click;
            dgvScanHistory.CellContentClick += dgvScanHistory_CellContentClick;
            dgvScanHistory.CellMouseMove += dgvScanHistory_CellMouseMove;
            dgvScanHistory.CellMouseLeave += dgvScanHistory_CellMouseLeave;
        }

        private async void UcScanHistory_Load(object? sender, EventArgs e)
        {
            await LoadAgentSummaryAsync();
        }

        private async void btnRefresh_Click(object? sender, EventArgs e)
        {
            await LoadAgentSummaryAsync();
        }

        private async void btnSearch_Click(object? sender, EventArgs e)
        {
            await SearchAsync();
        }

        private async void btnClearSearch_Click(object? sender, EventArgs e)
        {
            txtAgentSearch.Clear();
            _agentSearch = null;
            _currentPage = 1;

            // Load first, then focus: LoadAgentSummaryAsync disables the text box while it runs
            // and re-enables it in its finally block, so focusing it earlier could land on a
            // disabled control.
            await LoadAgentSummaryAsync();
            txtAgentSearch.Focus();
        }

        private async void txtAgentSearch_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
                return;

            // Suppressing the key press keeps Enter from reaching the single-line text box, so it
            // neither beeps nor inserts anything.
            e.SuppressKeyPress = true;
            e.Handled = true;
            await SearchAsync();
        }

        private async Task SearchAsync()
        {
            // Blank or whitespace-only input clears the filter; for example "  acme " is sent as
            // "acme".
            _agentSearch = string.IsNullOrWhiteSpace(txtAgentSearch.Text)
                ? null
                : txtAgentSearch.Text.Trim();

            // A new filter can yield fewer pages, so the search always restarts at page 1.
            _currentPage = 1;
            await LoadAgentSummaryAsync();
        }

        private async void btnPrevious_Click(object? sender, EventArgs e)
        {
            if (_currentPage <= 1)
                return;

            _currentPage--;
            await LoadAgentSummaryAsync();
        }

        private async void btnNext_Click(object? sender, EventArgs e)
        {
            if (_currentPage >= _totalPages)
                return;

            _currentPage++;
            await LoadAgentSummaryAsync();
        }

        /// <summary>
        /// Target of the JSON deserialization; the grid columns bind to these property names
        /// through nameof, so renaming a property changes the column binding with it.
        /// </summary>
        private sealed class AgentScanHistorySummary
        {
            public Guid AgentId { get; set; }
            public string AgentName { get; set; } = string.Empty;
            public int PiiFiles { get; set; }
            public int CustomPiiFiles { get; set; }
            public int UnprocessedFiles { get; set; }
        }

        private void ConfigureAgentSummaryColumns()
        {
            dgvScanHistory.AutoGenerateColumns = false;
            dgvScanHistory.Columns.Clear();

            var colAgent = new DataGridViewTextBoxColumn
            {
                Name = "colAgent",
                HeaderText = "Agent",
                DataPropertyName = nameof(AgentScanHistorySummary.AgentName),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                FillWeight = 38,
                MinimumWidth = 220,
                ReadOnly = true
            };

            var colPii = new DataGridViewTextBoxColumn
            {
                Name = "colPii",
                HeaderText = "PII",
                DataPropertyName = nameof(AgentScanHistorySummary.PiiFiles),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                FillWeight = 18,
                MinimumWidth = 110,
                ReadOnly = true
            };

            var colCustom = new DataGridViewTextBoxColumn
            {
                Name = "colCustom",
                HeaderText = "Custom",
                DataPropertyName = nameof(AgentScanHistorySummary.CustomPiiFiles),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                FillWeight = 18,
                MinimumWidth = 110,
                ReadOnly = true
            };

            var colUnprocessed = new DataGridViewTextBoxColumn
            {
                Name = "colUnprocessed",
                HeaderText = "Unprocessed Files",
                DataPropertyName = nameof(AgentScanHistorySummary.UnprocessedFiles),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                FillWeight = 20,
                MinimumWidth = 150,
                ReadOnly = true
            };

            // Unbound button column; UseColumnTextForButtonValue shows the same eye glyph on every
            // row, and its Name "colView" is what the click and cursor handlers test for.
            var colView = new DataGridViewButtonColumn
            {
                Name = "colView",
                HeaderText = string.Empty,
                Text = "👁",
                UseColumnTextForButtonValue = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                Width = 64,
                MinimumWidth = 64,
                FlatStyle = FlatStyle.Flat
            };

            colView.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            colView.DefaultCellStyle.ForeColor = Color.FromArgb(13, 110, 253);
            colView.DefaultCellStyle.BackColor = Color.White;
            colView.DefaultCellStyle.SelectionBackColor = Color.FromArgb(239, 246, 255);
            colView.DefaultCellStyle.SelectionForeColor = Color.FromArgb(13, 110, 253);

            dgvScanHistory.Columns.Add(colAgent);
            dgvScanHistory.Columns.Add(colPii);
            dgvScanHistory.Columns.Add(colCustom);
            dgvScanHistory.Columns.Add(colUnprocessed);
            dgvScanHistory.Columns.Add(colView);

            dgvScanHistory.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;

            colPii.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            colCustom.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            colUnprocessed.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            colPii.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            colCustom.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            colUnprocessed.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

            dgvScanHistory.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvScanHistory.MultiSelect = false;
            dgvScanHistory.ReadOnly = true;
        }

        private async Task LoadAgentSummaryAsync()
        {
            try
            {
                SetLoadingState(true);

                // For example, with the defaults page 2 and filter "a b", the query ends
                // "?pageNumber=2&pageSize=25&search=a%20b"; TrimEnd avoids a double slash when the
                // server URL ends in "/".
                var requestUrl = $"{UcSettings.ServerUrl.TrimEnd('/')}/api/scan-jobs/history/agents" +
                                 $"?pageNumber={_currentPage}" +
                                 $"&pageSize={PageSize}";

                if (!string.IsNullOrWhiteSpace(_agentSearch))
                    requestUrl += $"&search={Uri.EscapeDataString(_agentSearch)}";

                var pagedResult = await _httpClient.GetFromJsonAsync<PagedResult<AgentScanHistorySummary>>(requestUrl);

                // An empty or null body empties the grid and resets the pager to a single page,
                // leaving _currentPage as it was.
                if (pagedResult == null)
                {
                    dgvScanHistory.DataSource = null;
                    _totalPages = 1;
                    UpdatePagingControls();
                    return;
                }

                // Clearing the old binding first detaches the previous list before the new page's
                // items are attached.
                dgvScanHistory.DataSource = null;
                dgvScanHistory.DataSource = pagedResult.Items;

                // Rounds up, so 51 records give 51 / 25 = 2.04, hence 3 pages; zero records give
                // 0, which the next check raises to 1.
                _totalPages = (int)Math.Ceiling(pagedResult.TotalRecords / (double)PageSize);
                if (_totalPages < 1)
                    _totalPages = 1;

                // Pulls the page number back when the total has shrunk since the last load, so the
                // pager never reads past the last page, and loads that page.
                if (_currentPage > _totalPages)
                {
                    _currentPage = _totalPages;
                    // The nested call runs its own SetLoadingState pair, so controls are disabled
                    // again during the reload and re-enabled by both finally blocks.
                    await LoadAgentSummaryAsync();
                    return;
                }

                UpdatePagingControls();

                // Removes the row selection the grid may apply on binding, so no agent appears
                // selected after a load.
                if (dgvScanHistory.Rows.Count > 0)
                    dgvScanHistory.ClearSelection();
            }
            catch (HttpRequestException ex)
            {
                // On any failure the pager is not updated, so Previous and Next stay disabled from
                // SetLoadingState(true) until a later load succeeds.
                dgvScanHistory.DataSource = null;
                MessageBox.Show(
                    "Unable to load scan history from GalroZo Server.\r\n\r\n" + ex.Message,
                    "Scan History",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (TaskCanceledException)
            {
                // Catches the HttpClient timeout; it must stay ahead of the general Exception
                // handler to show this message.
                dgvScanHistory.DataSource = null;
                MessageBox.Show(
                    "The request to load scan history timed out.",
                    "Scan History",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                dgvScanHistory.DataSource = null;
                MessageBox.Show(
                    "Unable to load scan history.\r\n\r\n" + ex.Message,
                    "Scan History",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                SetLoadingState(false);
            }
        }

        private void UpdatePagingControls()
        {
            lblPageInfo.Text = $"Page {_currentPage} of {_totalPages}";
            btnCurrentPage.Text = _currentPage.ToString();

            // For example, page 1 of 3 disables Previous and enables Next, and page 3 of 3 does
            // the reverse.
            btnPrevious.Enabled = _currentPage > 1;
            btnNext.Enabled = _currentPage < _totalPages;
        }

        private void dgvScanHistory_CellContentClick(object? sender, DataGridViewCellEventArgs e)
        {
            // A negative index means the header row or row-header area was clicked.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            if (dgvScanHistory.Columns[e.ColumnIndex].Name != "colView")
                return;

            // The cast also skips rows without a bound summary, so the event is raised only for
            // real data rows.
            if (dgvScanHistory.Rows[e.RowIndex].DataBoundItem is not AgentScanHistorySummary agentSummary)
                return;

            AgentHistoryRequested?.Invoke(this, new AgentHistoryRequestedEventArgs
            {
                AgentId = agentSummary.AgentId,
                AgentName = agentSummary.AgentName
            });
        }

        private void dgvScanHistory_CellMouseMove(object? sender, DataGridViewCellMouseEventArgs e)
        {
            // Shows the hand cursor only over data cells of the view column, not over its header.
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 &&
                dgvScanHistory.Columns[e.ColumnIndex].Name == "colView")
            {
                dgvScanHistory.Cursor = Cursors.Hand;
            }
            else
            {
                dgvScanHistory.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Leaving any cell resets the cursor, so the hand cannot persist once the pointer leaves
        /// the view column.
        /// </summary>
        private void dgvScanHistory_CellMouseLeave(object? sender, DataGridViewCellEventArgs e)
        {
            dgvScanHistory.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Guards against overlapping requests by disabling inputs while a load is running.
        /// </summary>
        private void SetLoadingState(bool isLoading)
        {
            btnRefresh.Enabled = !isLoading;
            btnSearch.Enabled = !isLoading;
            btnClearSearch.Enabled = !isLoading;
            txtAgentSearch.Enabled = !isLoading;

            // Paging buttons are only disabled here; re-enabling them is left to
            // UpdatePagingControls, which knows the current and total pages.
            if (isLoading)
            {
                btnPrevious.Enabled = false;
                btnNext.Enabled = false;
            }
        }
    }
}
