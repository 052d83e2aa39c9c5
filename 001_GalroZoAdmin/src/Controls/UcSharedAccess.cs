/*
 * Lists agent shared-access summaries from the server one page at a time, lets the admin tick a
 * single agent to switch its shared-access discovery on or off, and raises an event when a row's
 * View button is clicked. Every page change, debounced search, clear and save path resets the
 * selection and then goes through LoadAgentsAsync, which fetches a page and hands it to
 * BindAgentGrid to fill the grid, count label and paging buttons. The _isLoadingSelection flag is
 * shared state that is set while code itself rewrites checkboxes or grid selection, so the click
 * handlers ignore those changes. The ticked agent is looked up only within the current page's
 * list, so any reload drops it.
 */
using GalroZo.Admin.Services;
using GalroZo.Shared.Models;
using System.Net.Http;

namespace GalroZo.Admin.Controls
{
    public partial class UcSharedAccess : UserControl
    {
        /// <summary>
        /// Created once in the constructor and shared by both API clients; its 30-second timeout
        /// surfaces as the TaskCanceledException that the load and save handlers catch.
        /// </summary>
        private readonly HttpClient _httpClient;
        private readonly SharedAccessConfigurationClient _sharedAccessConfigurationClient;
        private readonly SharedAccessClient _sharedAccessClient;

        /// <summary>
        /// Id of the ticked agent; null means nothing is ticked, which keeps the enable checkbox
        /// and the save button disabled.
        /// </summary>
        private Guid? _selectedAgentId;
        /// <summary>
        /// While true, CellClick and CellContentClick return at once, so programmatic rebinding and
        /// check-cell rewrites are not taken as user clicks.
        /// </summary>
        private bool _isLoadingSelection;

        private const int PageSize = 25;
        /// <summary>
        /// Pages are 1-based, and _totalPages stays at least 1 even when there are no records.
        /// </summary>
        private int _currentPage = 1;
        private int _totalRecords;
        private int _totalPages = 1;

        /// <summary>
        /// Debounce for the search box: every keystroke restarts the 400 ms countdown, so only a
        /// pause in typing triggers a reload.
        /// </summary>
        private readonly System.Windows.Forms.Timer _searchTimer;

        /// <summary>
        /// Rows of the current page, bound directly as the grid's data source, so a save that edits
        /// an item changes the object behind the displayed row.
        /// </summary>
        private List<SharedAccessAgentSummary> _agents = new();

        /// <summary>
        /// Arguments are the agent id, agent name and machine name of the row whose View button was
        /// clicked.
        /// </summary>
        public event Action<Guid, string, string>? ViewFoldersRequested;

        public UcSharedAccess()
        {
            InitializeComponent();

            _httpClient = new HttpClient
            {
                Timeout = TimeSpan.FromSeconds(30)
            };

            _sharedAccessConfigurationClient = new SharedAccessConfigurationClient(_httpClient);
            _sharedAccessClient = new SharedAccessClient(_httpClient);

            _searchTimer = new System.Windows.Forms.Timer
            {
                Interval = 400
            };

            _searchTimer.Tick += SearchTimer_Tick;

            Load += UcSharedAccess_Load;

            txtAgentSearch.TextChanged += txtAgentSearch_TextChanged;
            btnClearAgentSearch.Click += btnClearAgentSearch_Click;

            btnPreviousPage.Click += btnPreviousPage_Click;
            btnNextPage.Click += btnNextPage_Click;

            btnSaveConfiguration.Click += btnSaveConfiguration_Click;

            dgvSharedAccess.CellContentClick += dgvSharedAccess_CellContentClick;
            dgvSharedAccess.CellClick += dgvSharedAccess_CellClick;

            // The configuration controls start disabled and are only enabled once an agent is
            // ticked.
            chkEnableSharedAccess.Enabled = false;
            btnSaveConfiguration.Enabled = false;
        }

        private async void UcSharedAccess_Load(object? sender, EventArgs e)
        {
            await LoadAgentsAsync();
        }

        private async Task LoadAgentsAsync()
        {
            try
            {
                // Disabling the inputs first keeps page, search and clear clicks from starting a
                // second load while this one is awaited.
                SetBusyState(true);
                // The load reads the search box itself, so a search still waiting on the debounce
                // timer would only start a second, overlapping load.
                _searchTimer.Stop();

                var search = txtAgentSearch.Text.Trim();

                var pagedResult = await _sharedAccessClient.GetAgentSummaryPageAsync(
                    UcSettings.ServerUrl!,
                    _currentPage,
                    PageSize,
                    search);

                // A null result is shown as one empty page: page 1 of 1 with zero agents.
                if (pagedResult is null)
                {
                    _agents = new List<SharedAccessAgentSummary>();
                    _totalRecords = 0;
                    _totalPages = 1;
                    _currentPage = 1;
                    ResetAgentConfigurationSelection();
                    BindAgentGrid(_agents);
                    return;
                }

                _agents = pagedResult.Items ?? new List<SharedAccessAgentSummary>();
                _totalRecords = pagedResult.TotalRecords;
                // Example: 60 records give Ceiling(2.4) = 3 pages; 0 records give 0, which Max
                // lifts to 1.
                _totalPages = Math.Max(1, (int)Math.Ceiling(_totalRecords / (double)PageSize));

                // The total can shrink under the current page, for example page 3 while a narrower
                // search now returns 40 records (2 pages); the page is clamped and fetched again,
                // and this call returns before binding the out-of-range result.
                if (_currentPage > _totalPages)
                {
                    _currentPage = _totalPages;
                    await LoadAgentsAsync();
                    return;
                }

                // A ticked agent from the previous page may not be in the new list, so the
                // selection is cleared before binding.
                ResetAgentConfigurationSelection();
                BindAgentGrid(_agents);

            }
            catch (HttpRequestException ex)
            {
                // On failure only the grid is emptied; the paging fields and the count and page
                // labels keep their previous values.
                dgvSharedAccess.DataSource = null;

                MessageBox.Show(
                    "Unable to load Shared Access configuration from GalroZo Server.\r\n\r\n" +
                    "Check that the Server service is running.\r\n\r\n" +
                    ex.Message,
                    "Shared Access",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (TaskCanceledException)
            {
                dgvSharedAccess.DataSource = null;

                MessageBox.Show(
                    "The request timed out.",
                    "Shared Access",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                dgvSharedAccess.DataSource = null;

                MessageBox.Show(
                    "Unable to load Shared Access configuration.\r\n\r\n" +
                    ex.Message,
                    "Shared Access",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                // Clearing the guard here covers a bind that threw partway; SetBusyState(false)
                // then re-derives the button states from the page and selection.
                _isLoadingSelection = false;
                SetBusyState(false);
            }
        }

        private void txtAgentSearch_TextChanged(object? sender, EventArgs e)
        {
            _searchTimer.Stop();
            _searchTimer.Start();
        }

        private async void SearchTimer_Tick(object? sender, EventArgs e)
        {
            // Stopping the timer makes each pause in typing trigger exactly one load, and a new
            // search always starts at page 1.
            _searchTimer.Stop();
            _currentPage = 1;
            ResetAgentConfigurationSelection();
            await LoadAgentsAsync();
        }

        private async void btnClearAgentSearch_Click(object? sender, EventArgs e)
        {
            _searchTimer.Stop();

            // An already empty box needs no reload, so only focus is restored.
            if (txtAgentSearch.TextLength == 0)
            {
                txtAgentSearch.Focus();
                return;
            }

            // The handler is detached while clearing so the text change does not queue a debounced
            // second load on top of the immediate one below.
            txtAgentSearch.TextChanged -= txtAgentSearch_TextChanged;
            txtAgentSearch.Clear();
            txtAgentSearch.TextChanged += txtAgentSearch_TextChanged;

            _currentPage = 1;
            ResetAgentConfigurationSelection();
            await LoadAgentsAsync();
            txtAgentSearch.Focus();
        }

        private void BindAgentGrid(List<SharedAccessAgentSummary> rows)
        {
            _isLoadingSelection = true;

            // Setting DataSource to null before assigning the list forces the grid to rebind even
            // when it already holds that list object.
            dgvSharedAccess.DataSource = null;
            // Columns come only from the designer and map by DataPropertyName, so other properties
            // of the summary type get no column.
            dgvSharedAccess.AutoGenerateColumns = false;
            dgvSharedAccess.DataSource = rows;

            // colSelect has no DataPropertyName, so its cells are not bound and must be reset to
            // false explicitly after each bind.
            ClearAgentSelectionChecks();
            dgvSharedAccess.ClearSelection();
            dgvSharedAccess.CurrentCell = null;

            if (_totalRecords == 0)
            {
                lblAgentResultCount.Text = "0 agents";
            }
            else
            {
                // Example: page 2 of 60 records shows 26 to Min(50, 60) = 50; page 3 shows 51 to
                // 60.
                int from = ((_currentPage - 1) * PageSize) + 1;
                int to = Math.Min(_currentPage * PageSize, _totalRecords);
                lblAgentResultCount.Text = $"Showing {from}-{to} of {_totalRecords} agents";
            }

            UpdatePagingControls();

            _isLoadingSelection = false;
        }

        private void UpdatePagingControls()
        {
            lblPageInfo.Text = $"Page {_currentPage} of {_totalPages}";

            // SetBusyState applies the same page-bound rules when it re-enables these buttons.
            btnPreviousPage.Enabled = _currentPage > 1;
            btnNextPage.Enabled = _currentPage < _totalPages;
        }

        private async void btnPreviousPage_Click(object? sender, EventArgs e)
        {
            // Keeps _currentPage at 1 or above even if the button is clicked while its state is
            // stale.
            if (_currentPage <= 1)
                return;

            _currentPage--;
            ResetAgentConfigurationSelection();
            await LoadAgentsAsync();
        }

        private async void btnNextPage_Click(object? sender, EventArgs e)
        {
            // Keeps _currentPage within _totalPages.
            if (_currentPage >= _totalPages)
                return;

            _currentPage++;
            ResetAgentConfigurationSelection();
            await LoadAgentsAsync();
        }

        private void dgvSharedAccess_CellClick(object? sender, DataGridViewCellEventArgs e)
        {
            if (_isLoadingSelection)
                return;

            // Row index -1 is the column header row.
            if (e.RowIndex < 0)
                return;

            if (e.ColumnIndex == colView.Index)
            {
                if (dgvSharedAccess.Rows[e.RowIndex].DataBoundItem is SharedAccessAgentSummary selectedAgent)
                {
                    ViewFoldersRequested?.Invoke(
                        selectedAgent.AgentId,
                        selectedAgent.AgentName,
                        selectedAgent.MachineName);
                }

                return;
            }

            // Clicks on data cells other than the checkbox drop the grid selection, so no row
            // stays highlighted.
            if (e.ColumnIndex != colSelect.Index)
            {
                dgvSharedAccess.ClearSelection();
                dgvSharedAccess.CurrentCell = null;
            }
        }

        private void dgvSharedAccess_CellContentClick(object? sender, DataGridViewCellEventArgs e)
        {
            if (_isLoadingSelection)
                return;

            if (e.RowIndex < 0)
                return;

            // Only the checkbox column drives agent selection; View clicks are handled in
            // CellClick.
            if (e.ColumnIndex != colSelect.Index)
                return;

            var row = dgvSharedAccess.Rows[e.RowIndex];

            if (row.DataBoundItem is not SharedAccessAgentSummary agent)
                return;

            // The cell's Value is read as the state before this click; a null or non-bool value
            // counts as unchecked.
            var selectCell = (DataGridViewCheckBoxCell)row.Cells[colSelect.Index];

            bool currentValue = selectCell.Value is bool value && value;

            // Set while every check cell is rewritten below so those writes are not treated as
            // clicks.
            _isLoadingSelection = true;

            ClearAgentSelectionChecks();

            // Ticking acts as single-select: every row is cleared first, then a ticked row is
            // unticked and the selection dropped, or an unticked row becomes the only ticked one
            // and fills the panel from its IsEnabled value.
            if (currentValue)
            {
                _selectedAgentId = null;
                chkEnableSharedAccess.Checked = false;
                chkEnableSharedAccess.Enabled = false;
                btnSaveConfiguration.Enabled = false;
                lblConfigurationDescription.Text =
                    "Select an Agent below to configure Shared Access Discovery.";
            }
            else
            {
                selectCell.Value = true;
                _selectedAgentId = agent.AgentId;
                chkEnableSharedAccess.Checked = agent.IsEnabled;
                chkEnableSharedAccess.Enabled = true;
                btnSaveConfiguration.Enabled = true;
                lblConfigurationDescription.Text = $"Agent: {agent.AgentName} | Machine: {agent.MachineName}";
            }

            dgvSharedAccess.ClearSelection();
            dgvSharedAccess.CurrentCell = null;

            _isLoadingSelection = false;
        }

        private async void btnSaveConfiguration_Click(object? sender, EventArgs e)
        {
            // Resolved against the current page's list, so the result is null if the selected id
            // is not on it.
            var selectedAgent = GetSelectedAgent();

            if (selectedAgent is null)
            {
                MessageBox.Show(
                    "Select an Agent first.",
                    "Shared Access",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);

                return;
            }

            try
            {
                SetBusyState(true);

                var isEnabled = chkEnableSharedAccess.Checked;

                await _sharedAccessConfigurationClient.SaveAsync(
                    UcSettings.ServerUrl!,
                    selectedAgent.AgentId,
                    isEnabled);

                // The grid's bound item is updated in place and the grid is repainted instead of
                // fetching the page again.
                selectedAgent.IsEnabled = isEnabled;
                dgvSharedAccess.Refresh();

                MessageBox.Show(
                    "Shared Access configuration saved successfully.\r\n\r\n" +
                    $"Agent: {selectedAgent.AgentName}\r\n" +
                    $"Machine: {selectedAgent.MachineName}\r\n" +
                    $"Discovery: {(isEnabled ? "Enabled" : "Disabled")}",
                    "Shared Access",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);

                // The selection is reset only after a successful save; on failure it is kept so
                // the save can be retried.
                ResetAgentConfigurationSelection();
            }
            catch (HttpRequestException ex)
            {
                MessageBox.Show(
                    "Unable to save Shared Access configuration.\r\n\r\n" +
                    "Check that the GalroZo Server is running.\r\n\r\n" +
                    ex.Message,
                    "Shared Access",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (TaskCanceledException)
            {
                MessageBox.Show(
                    "The request timed out.",
                    "Shared Access",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    "Unable to save Shared Access configuration.\r\n\r\n" +
                    ex.Message,
                    "Shared Access",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                SetBusyState(false);
            }
        }

        private SharedAccessAgentSummary? GetSelectedAgent()
        {
            if (!_selectedAgentId.HasValue)
                return null;

            // Returns null when the id is not on the current page.
            return _agents.FirstOrDefault(x => x.AgentId == _selectedAgentId.Value);
        }

        private void ClearAgentSelectionChecks()
        {
            foreach (DataGridViewRow row in dgvSharedAccess.Rows)
            {
                // New rows and an out-of-range column index are skipped, so this is safe to call
                // before columns or rows exist.
                if (row.IsNewRow)
                    continue;

                if (colSelect.Index < 0 || colSelect.Index >= row.Cells.Count)
                    continue;

                row.Cells[colSelect.Index].Value = false;
            }
        }

        private void ResetAgentConfigurationSelection()
        {
            // Runs before every reload and after a save so that the configuration panel never
            // points at an agent from a stale page.
            _isLoadingSelection = true;

            _selectedAgentId = null;

            ClearAgentSelectionChecks();

            dgvSharedAccess.ClearSelection();
            dgvSharedAccess.CurrentCell = null;

            chkEnableSharedAccess.Checked = false;
            chkEnableSharedAccess.Enabled = false;
            btnSaveConfiguration.Enabled = false;

            lblConfigurationDescription.Text =
                "Select an Agent below to configure Shared Access Discovery.";

            _isLoadingSelection = false;
        }

        private void SetBusyState(bool busy)
        {
            Cursor = busy ? Cursors.WaitCursor : Cursors.Default;

            dgvSharedAccess.Enabled = !busy;
            txtAgentSearch.Enabled = !busy;
            btnClearAgentSearch.Enabled = !busy;
            btnPreviousPage.Enabled = !busy && _currentPage > 1;
            // Paging buttons follow the same page-bound rules as UpdatePagingControls once the
            // control is no longer busy.
            btnNextPage.Enabled = !busy && _currentPage < _totalPages;

            // The configuration controls come back only while a ticked agent is on the current
            // page.
            chkEnableSharedAccess.Enabled = !busy && GetSelectedAgent() is not null;
            btnSaveConfiguration.Enabled = !busy && GetSelectedAgent() is not null;
        }
    }
}
