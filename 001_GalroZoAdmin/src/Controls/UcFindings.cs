/*
 * Browses PII findings from the server's pii-findings API in one grid, one level at a time: agents
 * with findings on the picked date, that agent's scans on that date, the files of one scan, and
 * the findings in one file. Each Load*Async sets the level and selection fields, rebuilds the grid
 * columns through a Configure*Columns method, fetches a JSON list and binds it. Clicks on the eye
 * column call the next level's loader with ids from the clicked row, while Back and Refresh replay
 * a loader from the stored selection. SetBusyState locks the inputs for the length of each
 * request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Windows.Forms;
using GalroZo.Shared.Models;

namespace GalroZo.Admin.Controls
{
    /// <summary>
    /// Drill-down browser over one reused grid (dgvResults). It walks four levels (Agents, Scans,
    /// Files, Details) and swaps the columns and the data source at each step. The _selected*
    /// fields remember the path taken, so Back and Refresh can rebuild a level.
    /// </summary>
    public class UcFindings : UserControl
    {
        /// <summary>
        /// One client serves every request. A request that runs past 30 seconds is cancelled and
        /// surfaces as TaskCanceledException, which each loader catches on its own. The client is
        /// released in Dispose.
        /// </summary>
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Each loader sets this before it sends its request. After a failed fetch it therefore
        /// names the level that was attempted, and Refresh retries that level.
        /// </summary>
        private FindingViewLevel _currentView = FindingViewLevel.Agents;

        /// <summary>
        /// These ids record the path taken. Each loader sets its own id, clears the ids of deeper
        /// levels and keeps the shallower ones. That is why Back from Files still has the agent and
        /// Back from Details still has the scan. Guid.Empty and 0 mean nothing is selected.
        /// </summary>
        private Guid _selectedAgentId = Guid.Empty;
        private Guid _selectedScanJobId = Guid.Empty;
        private long _selectedScannedFileId = 0;

        private IContainer components;
        private Label lblTitle;
        private Label lblDescription;
        private Panel pnlFilterCard;
        private Label lblDate;
        private DateTimePicker dtpFindingDate;
        private Button btnLoad;
        private Button btnRefresh;
        private Panel pnlResultsCard;
        private Label lblResultsTitle;
        private Label lblResultsDescription;
        private Label lblResultsPath;
        private Button btnBack;
        private DataGridView dgvResults;
        /// <summary>
        /// InitializeComponent builds these columns for the agent view. ConfigureAgentColumns
        /// clears the grid and adds its own columns, so these show only until the first load
        /// replaces them.
        /// </summary>
        private DataGridViewTextBoxColumn colAgentName;
        private DataGridViewTextBoxColumn colMachineName;
        private DataGridViewTextBoxColumn colScanCount;
        private DataGridViewTextBoxColumn colFilesProcessed;
        private DataGridViewTextBoxColumn colFilesWithPii;
        private DataGridViewTextBoxColumn colFindingsCount;
        private DataGridViewTextBoxColumn colLastScanOn;

        /// <summary>
        /// Display text is kept next to the ids so Back and Refresh can rewrite the description
        /// labels without the row that first supplied them.
        /// </summary>
        private string _selectedAgentName = string.Empty;
        private string _selectedScanPath = string.Empty;
        private string _selectedFileName = string.Empty;
        private string _selectedFilePath = string.Empty;

        public UcFindings()
        {
            // The controls must exist before the handlers below can be attached to them.
            InitializeComponent();

            _httpClient = new HttpClient
            {
                Timeout = TimeSpan.FromSeconds(30)
            };

            // The first agent query runs from Load, when the control is about to be shown, not
            // here in the constructor.
            Load += UcFindings_Load;

            btnLoad.Click += btnLoad_Click;
            btnRefresh.Click += btnRefresh_Click;
            btnBack.Click += btnBack_Click;

            // A single click on the eye icon drills down at every level that has one. A
            // double-click drills down only from the agent list.
            dgvResults.CellContentClick += dgvResults_CellContentClick;
            dgvResults.CellDoubleClick += dgvResults_CellDoubleClick;
            dgvResults.CellMouseEnter += dgvResults_CellMouseEnter;
            dgvResults.CellMouseLeave += dgvResults_CellMouseLeave;
        }

        /// <summary>
        /// The picker is set to today first, so the opening query asks for today's agents.
        /// </summary>
        private async void UcFindings_Load(object sender, EventArgs e)
        {
            dtpFindingDate.Value = DateTime.Today;
            await LoadAgentsAsync();
        }

        /// <summary>
        /// Always returns to the top level for the picked date and drops any drill-down path.
        /// </summary>
        private async void btnLoad_Click(object sender, EventArgs e)
        {
            await LoadAgentsAsync();
        }

        /// <summary>
        /// Reloads the level on screen from the stored selection. A level whose required id is
        /// empty falls back to the agent list, so Refresh never sends a request with an empty id.
        /// The Scans level reads the picker again, so a changed date takes effect there; Files and
        /// Details ignore the date.
        /// </summary>
        private async void btnRefresh_Click(object sender, EventArgs e)
        {
            switch (_currentView)
            {
                case FindingViewLevel.Agents:
                    await LoadAgentsAsync();
                    break;

                case FindingViewLevel.Scans:
                    if (_selectedAgentId != Guid.Empty)
                    {
                        await LoadScansAsync(_selectedAgentId, _selectedAgentName);
                    }
                    else
                    {
                        await LoadAgentsAsync();
                    }
                    break;

                case FindingViewLevel.Files:
                    if (_selectedScanJobId != Guid.Empty)
                    {
                        await LoadFilesAsync(_selectedScanJobId, _selectedScanPath);
                    }
                    else
                    {
                        await LoadAgentsAsync();
                    }
                    break;

                case FindingViewLevel.Details:
                    // Details needs both keys because its request takes a scan id and a positive
                    // file id.
                    if (_selectedScanJobId != Guid.Empty && _selectedScannedFileId > 0)
                    {
                        await LoadFindingDetailsAsync(
                            _selectedScanJobId,
                            _selectedScannedFileId,
                            _selectedFileName,
                            _selectedFilePath);
                    }
                    else
                    {
                        await LoadAgentsAsync();
                    }
                    break;

                default:
                    await LoadAgentsAsync();
                    break;
            }
        }

        /// <summary>
        /// Steps one level up using the ids that the deeper loaders left in place. Agents has no
        /// case of its own because the button is hidden there, and the default also lands on
        /// agents.
        /// </summary>
        private async void btnBack_Click(object sender, EventArgs e)
        {
            switch (_currentView)
            {
                case FindingViewLevel.Details:
                    await LoadFilesAsync(_selectedScanJobId, _selectedScanPath);
                    break;

                case FindingViewLevel.Files:
                    await LoadScansAsync(_selectedAgentId, _selectedAgentName);
                    break;

                case FindingViewLevel.Scans:
                    await LoadAgentsAsync();
                    break;

                default:
                    await LoadAgentsAsync();
                    break;
            }
        }

        /// <summary>
        /// Handles drill-down from the eye column. Header clicks arrive with a row index of -1 and
        /// are ignored. Only the column added by AddViewColumn carries the name colView, because
        /// the text columns are created without a name.
        /// </summary>
        private async void dgvResults_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            if (dgvResults.Columns[e.ColumnIndex].Name != "colView")
                return;

            var row = dgvResults.Rows[e.RowIndex];

            // The bound item's type is checked against the current level, so a row of some other
            // type does nothing. Details has no case because its grid has no eye column.
            switch (_currentView)
            {
                case FindingViewLevel.Agents:
                    if (row.DataBoundItem is not FindingAgentSummary agent)
                        return;

                    await LoadScansAsync(agent.AgentId, agent.AgentName);
                    break;

                case FindingViewLevel.Scans:
                    if (row.DataBoundItem is not FindingScanSummary scan)
                        return;

                    await LoadFilesAsync(scan.ScanJobId, scan.ScanPath);
                    break;

                case FindingViewLevel.Files:
                    if (row.DataBoundItem is not FindingFileSummary file)
                        return;

                    await LoadFindingDetailsAsync(
                        file.ScanJobId,
                        file.ScannedFileId,
                        file.FileName,
                        file.FilePath);
                    break;
            }
        }

        /// <summary>
        /// At the agent level only, a double-click anywhere on a row, not just on the icon, opens
        /// that agent's scans.
        /// </summary>
        private async void dgvResults_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;

            if (_currentView != FindingViewLevel.Agents)
                return;

            var row = dgvResults.Rows[e.RowIndex];

            if (row.DataBoundItem is not FindingAgentSummary agent)
                return;

            await LoadScansAsync(agent.AgentId, agent.AgentName);
        }

        /// <summary>
        /// Shows a hand cursor over the eye column so it reads as clickable. A negative column
        /// index means the row header area.
        /// </summary>
        private void dgvResults_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 0)
                return;

            if (dgvResults.Columns[e.ColumnIndex].Name == "colView")
            {
                dgvResults.Cursor = Cursors.Hand;
            }
        }

        /// <summary>
        /// Leaving any cell restores the arrow. The next cell entered sets the hand again if it is
        /// in the eye column.
        /// </summary>
        private void dgvResults_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            dgvResults.Cursor = Cursors.Default;
        }
        /// <summary>
        /// Loads the top level. It clears every selection field, so Back and Refresh have nothing
        /// deeper to return to, then fetches the agents with findings on the picked date.
        /// </summary>
        private async Task LoadAgentsAsync()
        {
            try
            {
                // Inputs are locked first. The finally block unlocks them whether the fetch
                // succeeds, fails or times out.
                SetBusyState(true);

                _currentView = FindingViewLevel.Agents;
                _selectedAgentId = Guid.Empty;
                _selectedAgentName = string.Empty;
                _selectedScanJobId = Guid.Empty;
                _selectedScanPath = string.Empty;
                _selectedScannedFileId = 0;
                _selectedFileName = string.Empty;
                _selectedFilePath = string.Empty;

                ConfigureAgentColumns();

                lblResultsTitle.Text = "Agents with Findings";
                lblResultsDescription.Text = "Select the View icon to investigate the scans that produced findings on the selected date.";
                btnBack.Visible = false;

                // .Date drops the time of day so only the calendar day is sent. It is formatted
                // below as a four-digit year, two-digit month and two-digit day joined by hyphens.
                var selectedDate = dtpFindingDate.Value.Date;

                // TrimEnd prevents a double slash when the stored server address ends with a
                // slash.
                var url =
                    $"{UcSettings.ServerUrl.TrimEnd('/')}/api/pii-findings/agents-by-date" +
                    $"?date={selectedDate:yyyy-MM-dd}";

                // GetFromJsonAsync throws HttpRequestException for a failed connection or a
                // non-success status. A body that does not fit the list type throws a JSON error
                // instead, which the general catch handles.
                var agents = await _httpClient.GetFromJsonAsync<List<FindingAgentSummary>>(url);

                // Without this the grid would add a column for every public property of the bound
                // type, on top of the configured ones.
                dgvResults.AutoGenerateColumns = false;
                // The old binding is dropped first so the new list binds fresh against the columns
                // just rebuilt.
                dgvResults.DataSource = null;
                // A JSON null body yields null. It is bound as an empty list, so the grid shows no
                // rows rather than stale ones.
                dgvResults.DataSource = agents ?? new List<FindingAgentSummary>();

                // Binding selects the first row, and clearing the selection leaves no row
                // highlighted. The guard skips this on an empty result.
                if (dgvResults.Rows.Count > 0)
                {
                    dgvResults.ClearSelection();
                }
            }
            catch (HttpRequestException exception)
            {
                // On any failure the grid is emptied while the level fields keep the target level.
                // The user then sees that view's headers and Back button with no rows.
                dgvResults.DataSource = null;

                MessageBox.Show(
                    "Unable to load Agents with findings from GalroZo Server.\r\n\r\n" +
                    "Check that the Server service is running.\r\n\r\n" +
                    exception.Message,
                    "Findings",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (TaskCanceledException)
            {
                // Reached when the 30-second client timeout expires, and shows a plain timeout
                // message instead of the exception text. This catch sits before the general one,
                // which would otherwise take it.
                dgvResults.DataSource = null;

                MessageBox.Show(
                    "The request timed out.",
                    "Findings",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (Exception exception)
            {
                // Catches everything else, such as a JSON body that does not fit the expected
                // list.
                dgvResults.DataSource = null;

                MessageBox.Show(
                    "Unable to load Agents with findings.\r\n\r\n" +
                    exception.Message,
                    "Findings",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                SetBusyState(false);
            }
        }

        /// <summary>
        /// Loads the second level: one agent's scans on the picked date. It keeps the agent, clears
        /// the scan and file selection, and shows Back labelled for agents.
        /// </summary>
        private async Task LoadScansAsync(Guid agentId, string agentName)
        {
            try
            {
                SetBusyState(true);

                _currentView = FindingViewLevel.Scans;
                _selectedAgentId = agentId;
                _selectedAgentName = agentName;
                _selectedScanJobId = Guid.Empty;
                _selectedScanPath = string.Empty;
                _selectedScannedFileId = 0;
                _selectedFileName = string.Empty;
                _selectedFilePath = string.Empty;

                ConfigureScanColumns();

                lblResultsTitle.Text = "Scans with Findings";
                // Falls back to a generic line when the agent name is blank.
                lblResultsDescription.Text = string.IsNullOrWhiteSpace(agentName)
                    ? "Select the View icon to see files containing PII."
                    : $"Agent: {agentName} — select the View icon to see files containing PII.";

                btnBack.Text = "← Back to Agents";
                btnBack.Visible = true;

                var selectedDate = dtpFindingDate.Value.Date;

                // The agent id uses the default Guid format, 32 hex digits in hyphenated groups.
                // The date filter is the same one the agent list uses.
                var url =
                    $"{UcSettings.ServerUrl.TrimEnd('/')}/api/pii-findings/scans-by-agent" +
                    $"?agentId={agentId}" +
                    $"&date={selectedDate:yyyy-MM-dd}";

                var scans = await _httpClient.GetFromJsonAsync<List<FindingScanSummary>>(url);

                dgvResults.AutoGenerateColumns = false;
                dgvResults.DataSource = null;
                dgvResults.DataSource = scans ?? new List<FindingScanSummary>();

                if (dgvResults.Rows.Count > 0)
                    dgvResults.ClearSelection();
            }
            catch (HttpRequestException exception)
            {
                dgvResults.DataSource = null;

                MessageBox.Show(
                    "Unable to load scans with findings from GalroZo Server.\r\n\r\n" +
                    exception.Message,
                    "Findings",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (TaskCanceledException)
            {
                dgvResults.DataSource = null;

                MessageBox.Show(
                    "The request timed out.",
                    "Findings",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (Exception exception)
            {
                dgvResults.DataSource = null;

                MessageBox.Show(
                    "Unable to load scans with findings.\r\n\r\n" +
                    exception.Message,
                    "Findings",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                SetBusyState(false);
            }
        }

        /// <summary>
        /// Loads the third level: the files with PII in one scan. It keeps the agent fields set by
        /// LoadScansAsync, which Back to Scans relies on, and clears only the file selection. The
        /// request is keyed by scan id alone, so the picked date plays no part.
        /// </summary>
        private async Task LoadFilesAsync(Guid scanJobId, string scanPath)
        {
            try
            {
                SetBusyState(true);

                _currentView = FindingViewLevel.Files;
                _selectedScanJobId = scanJobId;
                _selectedScanPath = scanPath;
                _selectedScannedFileId = 0;
                _selectedFileName = string.Empty;
                _selectedFilePath = string.Empty;

                ConfigureFileColumns();

                lblResultsTitle.Text = "Files with PII";
                lblResultsDescription.Text = string.IsNullOrWhiteSpace(scanPath)
                    ? "Files containing sensitive information discovered during the selected scan."
                    : $"Scan: {scanPath} — files containing sensitive information.";

                btnBack.Text = "← Back to Scans";
                btnBack.Visible = true;

                var url =
                    $"{UcSettings.ServerUrl.TrimEnd('/')}/api/pii-findings/files-by-scan" +
                    $"?scanJobId={scanJobId}";

                var files = await _httpClient.GetFromJsonAsync<List<FindingFileSummary>>(url);

                dgvResults.AutoGenerateColumns = false;
                dgvResults.DataSource = null;
                dgvResults.DataSource = files ?? new List<FindingFileSummary>();

                if (dgvResults.Rows.Count > 0)
                    dgvResults.ClearSelection();
            }
            catch (HttpRequestException exception)
            {
                dgvResults.DataSource = null;

                MessageBox.Show(
                    "Unable to load files with PII from GalroZo Server.\r\n\r\n" +
                    exception.Message,
                    "Findings",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (TaskCanceledException)
            {
                dgvResults.DataSource = null;

                MessageBox.Show(
                    "The request timed out.",
                    "Findings",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (Exception exception)
            {
                dgvResults.DataSource = null;

                MessageBox.Show(
                    "Unable to load files with PII.\r\n\r\n" +
                    exception.Message,
                    "Findings",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                SetBusyState(false);
            }
        }

        /// <summary>
        /// Loads the last level: the findings in one file. It stores all four arguments so Refresh
        /// can repeat the request and Back can reload the scan's files. The scan path and agent
        /// fields are left as they were.
        /// </summary>
        private async Task LoadFindingDetailsAsync(
            Guid scanJobId,
            long scannedFileId,
            string fileName,
            string filePath)
        {
            try
            {
                SetBusyState(true);

                _currentView = FindingViewLevel.Details;
                _selectedScanJobId = scanJobId;
                _selectedScannedFileId = scannedFileId;
                _selectedFileName = fileName;
                _selectedFilePath = filePath;

                ConfigureFindingDetailColumns();

                lblResultsTitle.Text = "PII Findings";
                // With a file name, the description shows the name and the full path side by side.
                // A blank name gets a generic line.
                lblResultsDescription.Text = string.IsNullOrWhiteSpace(fileName)
                    ? "Sensitive information discovered in the selected file."
                    : $"File: {fileName} — {filePath}";

                btnBack.Text = "← Back to Files";
                btnBack.Visible = true;

                var url =
                    $"{UcSettings.ServerUrl.TrimEnd('/')}/api/pii-findings/details-by-file" +
                    $"?scanJobId={scanJobId}" +
                    $"&scannedFileId={scannedFileId}";

                var details = await _httpClient.GetFromJsonAsync<List<FindingDetailItem>>(url);

                dgvResults.AutoGenerateColumns = false;
                dgvResults.DataSource = null;
                dgvResults.DataSource = details ?? new List<FindingDetailItem>();

                if (dgvResults.Rows.Count > 0)
                    dgvResults.ClearSelection();
            }
            catch (HttpRequestException exception)
            {
                dgvResults.DataSource = null;

                MessageBox.Show(
                    "Unable to load PII details from GalroZo Server.\r\n\r\n" +
                    exception.Message,
                    "Findings",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (TaskCanceledException)
            {
                dgvResults.DataSource = null;

                MessageBox.Show(
                    "The request timed out.",
                    "Findings",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (Exception exception)
            {
                dgvResults.DataSource = null;

                MessageBox.Show(
                    "Unable to load PII details.\r\n\r\n" +
                    exception.Message,
                    "Findings",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                SetBusyState(false);
            }
        }

        /// <summary>
        /// Agent view columns. In Fill mode, FillWeight is a share of the width: these weights plus
        /// the eye column's 38 total 638, so Agent takes 115/638, about 18% of the grid. Cells fill
        /// only where DataPropertyName matches a property of the bound item.
        /// </summary>
        private void ConfigureAgentColumns()
        {
            // Clearing first is what lets one grid serve every level. It also removes the columns
            // from InitializeComponent and any earlier eye column.
            dgvResults.Columns.Clear();

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "AgentName",
                HeaderText = "Agent",
                FillWeight = 115,
                ReadOnly = true
            });

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "MachineName",
                HeaderText = "Machine",
                FillWeight = 105,
                ReadOnly = true
            });

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "ScanCount",
                HeaderText = "Scans",
                FillWeight = 55,
                ReadOnly = true
            });

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "FilesProcessed",
                HeaderText = "Files Processed",
                FillWeight = 85,
                ReadOnly = true
            });

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "FilesWithPii",
                HeaderText = "Files with PII",
                FillWeight = 80,
                ReadOnly = true
            });

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "FindingsCount",
                HeaderText = "Findings",
                FillWeight = 60,
                ReadOnly = true
            });

            // The format applies when the bound value is a date/time: day, short month name, year,
            // then 24-hour hours and minutes.
            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "LastScanOn",
                HeaderText = "Last Scan",
                FillWeight = 100,
                ReadOnly = true,
                DefaultCellStyle =
                {
                    Format = "dd-MMM-yyyy HH:mm"
                }
            });

            // Added last so the eye sits in the rightmost column.
            AddViewColumn();
        }

        /// <summary>
        /// Scan view columns. Unlike the other levels, each one sets MinimumWidth equal to its
        /// FillWeight. Together with the eye column's 52, that gives 707 pixels. Below that width
        /// the columns stop shrinking and the grid scrolls horizontally.
        /// </summary>
        private void ConfigureScanColumns()
        {
            dgvResults.Columns.Clear();

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "StartedOn",
                HeaderText = "Started",
                FillWeight = 125,
                MinimumWidth = 125,
                ReadOnly = true,
                DefaultCellStyle =
                {
                    Format = "dd-MMM-yyyy HH:mm"
                }
            });

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "ScanPath",
                HeaderText = "Scan Path",
                FillWeight = 120,
                MinimumWidth = 120,
                ReadOnly = true
            });

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "Status",
                HeaderText = "Status",
                FillWeight = 70,
                MinimumWidth = 70,
                ReadOnly = true
            });

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "FilesProcessed",
                HeaderText = "Files Processed",
                FillWeight = 80,
                MinimumWidth = 80,
                ReadOnly = true
            });

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "FilesWithPii",
                HeaderText = "Files with PII",
                FillWeight = 75,
                MinimumWidth = 75,
                ReadOnly = true
            });

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "FindingsCount",
                HeaderText = "Findings",
                FillWeight = 60,
                MinimumWidth = 60,
                ReadOnly = true
            });

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "CompletedOn",
                HeaderText = "Completed",
                FillWeight = 125,
                MinimumWidth = 125,
                ReadOnly = true,
                DefaultCellStyle =
                {
                    Format = "dd-MMM-yyyy HH:mm"
                }
            });

            AddViewColumn();
        }

        /// <summary>
        /// File view columns. The full path gets the largest weight, 260 of 618 counting the eye
        /// column, which is about 42% of the width.
        /// </summary>
        private void ConfigureFileColumns()
        {
            dgvResults.Columns.Clear();

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "FileName",
                HeaderText = "File Name",
                FillWeight = 125,
                ReadOnly = true
            });

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "FilePath",
                HeaderText = "Full Path",
                FillWeight = 260,
                ReadOnly = true
            });

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "FileType",
                HeaderText = "Type",
                FillWeight = 55,
                ReadOnly = true
            });

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "FindingsCount",
                HeaderText = "Findings",
                FillWeight = 65,
                ReadOnly = true
            });

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "HighestRisk",
                HeaderText = "Highest Risk",
                FillWeight = 75,
                ReadOnly = true
            });

            AddViewColumn();
        }

        /// <summary>
        /// Detail view columns. No eye column is added, so this level has no drill-down and
        /// CellContentClick ignores it.
        /// </summary>
        private void ConfigureFindingDetailColumns()
        {
            dgvResults.Columns.Clear();

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "DetectorName",
                HeaderText = "PII / Detector",
                FillWeight = 120,
                ReadOnly = true
            });

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "Category",
                HeaderText = "Category",
                FillWeight = 90,
                ReadOnly = true
            });

            // Shows MaskedValue exactly as the server sends it; this control applies no masking of
            // its own.
            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "MaskedValue",
                HeaderText = "Masked Value",
                FillWeight = 150,
                ReadOnly = true
            });

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "Location",
                HeaderText = "Location",
                FillWeight = 190,
                ReadOnly = true
            });

            dgvResults.Columns.Add(new DataGridViewTextBoxColumn
            {
                DataPropertyName = "RiskLevel",
                HeaderText = "Risk",
                FillWeight = 70,
                ReadOnly = true
            });
        }

        /// <summary>
        /// The eye is drawn once and shared by every view column, which are cleared and made again
        /// on each drill-down.
        /// </summary>
        private static readonly Bitmap EyeIcon = CreateEyeIcon();

        /// <summary>
        /// The image column shows the eye icon in every row, regardless of the bound data.
        /// </summary>
        private void AddViewColumn()
        {
            // CellContentClick and CellMouseEnter compare against this Name to find the eye
            // column. ImageLayout Normal draws the 24-pixel icon at its own size, centred by the
            // cell alignment. MinimumWidth 52 keeps room for it.
            dgvResults.Columns.Add(new DataGridViewImageColumn
            {
                Name = "colView",
                HeaderText = "View",
                Image = EyeIcon,
                ImageLayout = DataGridViewImageCellLayout.Normal,
                FillWeight = 38,
                MinimumWidth = 52,
                ReadOnly = true,
                DefaultCellStyle =
                {
                    Alignment = DataGridViewContentAlignment.MiddleCenter,
                    NullValue = null
                }
            });
        }

        /// <summary>
        /// Draws the eye on a 24 by 24 transparent bitmap in the same blue as the primary button.
        /// </summary>
        private static Bitmap CreateEyeIcon()
        {
            var bitmap = new Bitmap(24, 24);

            using var graphics = Graphics.FromImage(bitmap);

            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.Clear(Color.Transparent);

            var color = Color.FromArgb(13, 110, 253);

            using var pen = new Pen(color, 1.8f);
            using var fillBrush = new SolidBrush(color);

            // Two curves run from (3,12) to (21,12), one rising to y 6 and one dropping to y 18,
            // to form the almond outline. Tension 0.5 rounds each path through its five points.
            var topCurve = new[]
            {
                new PointF(3, 12),
                new PointF(7, 7),
                new PointF(12, 6),
                new PointF(17, 7),
                new PointF(21, 12)
            };

            var bottomCurve = new[]
            {
                new PointF(3, 12),
                new PointF(7, 17),
                new PointF(12, 18),
                new PointF(17, 17),
                new PointF(21, 12)
            };

            graphics.DrawCurve(pen, topCurve, 0.5f);
            graphics.DrawCurve(pen, bottomCurve, 0.5f);
            // The ring spans 9 to 15 on both axes and the pupil 11 to 13. Both are centred on
            // (12,12), the middle of the outline.
            graphics.DrawEllipse(pen, 9, 9, 6, 6);
            graphics.FillEllipse(fillBrush, 11, 11, 2, 2);

            // The graphics, pen and brush are disposed when the method returns. The bitmap itself
            // outlives the call as the shared icon.
            return bitmap;
        }

        /// <summary>
        /// Locks every input while a request runs, so no second load can start and change the level
        /// fields under the first. Disabling the grid means eye clicks are ignored until the
        /// request finishes. The wait cursor is set on the whole control.
        /// </summary>
        private void SetBusyState(bool busy)
        {
            Cursor = busy ? Cursors.WaitCursor : Cursors.Default;
            dtpFindingDate.Enabled = !busy;
            btnLoad.Enabled = !busy;
            btnRefresh.Enabled = !busy;
            btnBack.Enabled = !busy;
            dgvResults.Enabled = !busy;
        }

        /// <summary>
        /// Disposes the components container when it exists, and the HTTP client, but only when
        /// called through Dispose() and not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            if (disposing)
            {
                _httpClient.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the static layout: a title, a filter card with the date picker and the Load and
        /// Refresh buttons, and a results card with labels, the Back button and the grid in Fill
        /// column mode. Anchors let the cards and the grid stretch with the control.
        /// </summary>
        private void InitializeComponent()
        {
            lblTitle = new Label();
            lblDescription = new Label();
            pnlFilterCard = new Panel();
            lblDate = new Label();
            dtpFindingDate = new DateTimePicker();
            btnLoad = new Button();
            btnRefresh = new Button();
            pnlResultsCard = new Panel();
            lblResultsTitle = new Label();
            lblResultsDescription = new Label();
            lblResultsPath = new Label();
            btnBack = new Button();
            dgvResults = new DataGridView();
            colAgentName = new DataGridViewTextBoxColumn();
            colMachineName = new DataGridViewTextBoxColumn();
            colScanCount = new DataGridViewTextBoxColumn();
            colFilesProcessed = new DataGridViewTextBoxColumn();
            colFilesWithPii = new DataGridViewTextBoxColumn();
            colFindingsCount = new DataGridViewTextBoxColumn();
            colLastScanOn = new DataGridViewTextBoxColumn();

            ((ISupportInitialize)dgvResults).BeginInit();
            pnlFilterCard.SuspendLayout();
            pnlResultsCard.SuspendLayout();
            SuspendLayout();

            lblTitle.AutoSize = true;
            lblTitle.Font = new Font("Poppins", 18F, FontStyle.Bold);
            lblTitle.ForeColor = Color.FromArgb(15, 23, 42);
            lblTitle.Location = new Point(38, 18);
            lblTitle.Name = "lblTitle";
            lblTitle.Text = "Findings";

            lblDescription.AutoEllipsis = true;
            lblDescription.AutoSize = false;
            lblDescription.Font = new Font("Poppins", 9F);
            lblDescription.ForeColor = Color.FromArgb(100, 116, 139);
            lblDescription.Location = new Point(40, 58);
            lblDescription.Name = "lblDescription";
            lblDescription.Size = new Size(920, 22);
            lblDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblDescription.Text = "Investigate sensitive information discovered during Agent scans.";

            pnlFilterCard.BackColor = Color.White;
            pnlFilterCard.BorderStyle = BorderStyle.FixedSingle;
            pnlFilterCard.Location = new Point(32, 87);
            pnlFilterCard.Name = "pnlFilterCard";
            pnlFilterCard.Size = new Size(936, 66);
            pnlFilterCard.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            lblDate.AutoSize = true;
            lblDate.Font = new Font("Poppins", 8F, FontStyle.Bold);
            lblDate.ForeColor = Color.FromArgb(71, 85, 105);
            lblDate.Location = new Point(20, 7);
            lblDate.Name = "lblDate";
            lblDate.Text = "Scan Date";

            dtpFindingDate.CalendarFont = new Font("Poppins", 9F);
            dtpFindingDate.Font = new Font("Poppins", 9F);
            dtpFindingDate.Format = DateTimePickerFormat.Custom;
            dtpFindingDate.CustomFormat = "dd-MMM-yyyy";
            dtpFindingDate.Location = new Point(20, 28);
            dtpFindingDate.Name = "dtpFindingDate";
            dtpFindingDate.Size = new Size(180, 30);

            ConfigurePrimaryButton(btnLoad, "Load Agents", 215, 26, 125);
            ConfigureSecondaryButton(btnRefresh, "Refresh", 350, 26, 95);

            pnlFilterCard.Controls.Add(lblDate);
            pnlFilterCard.Controls.Add(dtpFindingDate);
            pnlFilterCard.Controls.Add(btnLoad);
            pnlFilterCard.Controls.Add(btnRefresh);

            pnlResultsCard.BackColor = Color.White;
            pnlResultsCard.BorderStyle = BorderStyle.FixedSingle;
            pnlResultsCard.Location = new Point(32, 164);
            pnlResultsCard.Name = "pnlResultsCard";
            pnlResultsCard.Size = new Size(936, 387);
            pnlResultsCard.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            lblResultsTitle.AutoSize = true;
            lblResultsTitle.Font = new Font("Poppins", 11F, FontStyle.Bold);
            lblResultsTitle.ForeColor = Color.FromArgb(15, 23, 42);
            lblResultsTitle.Location = new Point(20, 11);
            lblResultsTitle.Name = "lblResultsTitle";
            lblResultsTitle.Text = "Agents with Findings";

            lblResultsDescription.AutoEllipsis = true;
            lblResultsDescription.AutoSize = false;
            lblResultsDescription.Font = new Font("Poppins", 8F);
            lblResultsDescription.ForeColor = Color.FromArgb(71, 85, 105);
            lblResultsDescription.Location = new Point(20, 36);
            lblResultsDescription.Name = "lblResultsDescription";
            lblResultsDescription.Size = new Size(690, 19);
            lblResultsDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblResultsDescription.Text = "Select a date to view Agents that reported findings during scans on that date.";
            lblResultsDescription.TextAlign = ContentAlignment.MiddleLeft;

            lblResultsPath.AutoEllipsis = true;
            lblResultsPath.AutoSize = false;
            lblResultsPath.Font = new Font("Poppins", 7.5F);
            lblResultsPath.ForeColor = Color.FromArgb(100, 116, 139);
            lblResultsPath.Location = new Point(20, 54);
            lblResultsPath.Name = "lblResultsPath";
            lblResultsPath.Size = new Size(690, 18);
            lblResultsPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblResultsPath.Text = "";
            lblResultsPath.TextAlign = ContentAlignment.MiddleLeft;
            lblResultsPath.Visible = false;

            ConfigureSecondaryButton(btnBack, "← Back", 755, 10, 155);
            btnBack.Name = "btnBack";
            btnBack.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnBack.Visible = false;

            dgvResults.AllowUserToAddRows = false;
            dgvResults.AllowUserToDeleteRows = false;
            dgvResults.AllowUserToResizeRows = false;
            dgvResults.AutoGenerateColumns = false;
            dgvResults.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvResults.BackgroundColor = Color.White;
            dgvResults.BorderStyle = BorderStyle.None;
            dgvResults.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dgvResults.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dgvResults.ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle
            {
                BackColor = Color.FromArgb(219, 234, 254),
                ForeColor = Color.FromArgb(15, 23, 42),
                Font = new Font("Poppins", 8F, FontStyle.Bold),
                Alignment = DataGridViewContentAlignment.MiddleLeft,
                SelectionBackColor = Color.FromArgb(219, 234, 254),
                SelectionForeColor = Color.FromArgb(15, 23, 42),
                Padding = new Padding(5, 0, 5, 0)
            };
            dgvResults.ColumnHeadersHeight = 38;
            dgvResults.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvResults.DefaultCellStyle = new DataGridViewCellStyle
            {
                BackColor = Color.White,
                ForeColor = Color.FromArgb(30, 41, 59),
                Font = new Font("Poppins", 8F),
                Alignment = DataGridViewContentAlignment.MiddleLeft,
                SelectionBackColor = Color.FromArgb(219, 234, 254),
                SelectionForeColor = Color.FromArgb(15, 23, 42),
                Padding = new Padding(5, 0, 5, 0)
            };
            dgvResults.AlternatingRowsDefaultCellStyle = new DataGridViewCellStyle
            {
                BackColor = Color.FromArgb(248, 250, 252),
                ForeColor = Color.FromArgb(30, 41, 59),
                SelectionBackColor = Color.FromArgb(219, 234, 254),
                SelectionForeColor = Color.FromArgb(15, 23, 42)
            };
            dgvResults.EnableHeadersVisualStyles = false;
            dgvResults.GridColor = Color.FromArgb(226, 232, 240);
            dgvResults.Location = new Point(20, 76);
            dgvResults.MultiSelect = false;
            dgvResults.Name = "dgvResults";
            dgvResults.ReadOnly = true;
            dgvResults.RowHeadersVisible = false;
            dgvResults.RowTemplate.Height = 32;
            dgvResults.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvResults.Size = new Size(894, 294);
            dgvResults.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvResults.ScrollBars = ScrollBars.Both;
            dgvResults.Columns.AddRange(new DataGridViewColumn[]
            {
                colAgentName,
                colMachineName,
                colScanCount,
                colFilesProcessed,
                colFilesWithPii,
                colFindingsCount,
                colLastScanOn
            });

            colAgentName.DataPropertyName = "AgentName";
            colAgentName.HeaderText = "Agent";
            colAgentName.FillWeight = 115F;
            colAgentName.MinimumWidth = 120;
            colAgentName.ReadOnly = true;

            colMachineName.DataPropertyName = "MachineName";
            colMachineName.HeaderText = "Machine";
            colMachineName.FillWeight = 105F;
            colMachineName.MinimumWidth = 120;
            colMachineName.ReadOnly = true;

            colScanCount.DataPropertyName = "ScanCount";
            colScanCount.HeaderText = "Scans";
            colScanCount.FillWeight = 60F;
            colScanCount.MinimumWidth = 65;
            colScanCount.ReadOnly = true;

            colFilesProcessed.DataPropertyName = "FilesProcessed";
            colFilesProcessed.HeaderText = "Files Processed";
            colFilesProcessed.FillWeight = 90F;
            colFilesProcessed.MinimumWidth = 105;
            colFilesProcessed.ReadOnly = true;

            colFilesWithPii.DataPropertyName = "FilesWithPii";
            colFilesWithPii.HeaderText = "Files with PII";
            colFilesWithPii.FillWeight = 85F;
            colFilesWithPii.MinimumWidth = 95;
            colFilesWithPii.ReadOnly = true;

            colFindingsCount.DataPropertyName = "FindingsCount";
            colFindingsCount.HeaderText = "Findings";
            colFindingsCount.FillWeight = 65F;
            colFindingsCount.MinimumWidth = 75;
            colFindingsCount.ReadOnly = true;

            colLastScanOn.DataPropertyName = "LastScanOn";
            colLastScanOn.HeaderText = "Last Scan";
            colLastScanOn.FillWeight = 100F;
            colLastScanOn.MinimumWidth = 135;
            colLastScanOn.ReadOnly = true;
            colLastScanOn.DefaultCellStyle.Format = "dd-MMM-yyyy HH:mm";

            pnlResultsCard.Controls.Add(lblResultsTitle);
            pnlResultsCard.Controls.Add(lblResultsDescription);
            pnlResultsCard.Controls.Add(lblResultsPath);
            pnlResultsCard.Controls.Add(btnBack);
            pnlResultsCard.Controls.Add(dgvResults);

            AutoScaleDimensions = new SizeF(7F, 22F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(248, 250, 252);
            Controls.Add(lblTitle);
            Controls.Add(lblDescription);
            Controls.Add(pnlFilterCard);
            Controls.Add(pnlResultsCard);
            Font = new Font("Poppins", 9F);
            MinimumSize = new Size(620, 450);
            Name = "UcFindings";
            Size = new Size(1000, 571);

            pnlFilterCard.ResumeLayout(false);
            pnlFilterCard.PerformLayout();
            pnlResultsCard.ResumeLayout(false);
            pnlResultsCard.PerformLayout();
            ((ISupportInitialize)dgvResults).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Makes a filled blue button with white text. UseVisualStyleBackColor set to false,
        /// together with FlatStyle.Flat, lets the chosen colours show. Height is fixed at 30; the
        /// caller supplies position and width.
        /// </summary>
        private static void ConfigurePrimaryButton(Button button, string text, int x, int y, int width)
        {
            button.BackColor = Color.FromArgb(13, 110, 253);
            button.Cursor = Cursors.Hand;
            button.FlatAppearance.BorderColor = Color.FromArgb(13, 110, 253);
            button.FlatAppearance.BorderSize = 1;
            button.FlatStyle = FlatStyle.Flat;
            button.Font = new Font("Poppins", 8.5F);
            button.ForeColor = Color.White;
            button.Location = new Point(x, y);
            button.Size = new Size(width, 30);
            button.Text = text;
            button.UseVisualStyleBackColor = false;
        }

        /// <summary>
        /// The outlined counterpart: white fill, light grey border, slate text and a slightly
        /// smaller font, with the same fixed height of 30.
        /// </summary>
        private static void ConfigureSecondaryButton(Button button, string text, int x, int y, int width)
        {
            button.BackColor = Color.White;
            button.Cursor = Cursors.Hand;
            button.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
            button.FlatAppearance.BorderSize = 1;
            button.FlatStyle = FlatStyle.Flat;
            button.Font = new Font("Poppins", 8F);
            button.ForeColor = Color.FromArgb(51, 65, 85);
            button.Location = new Point(x, y);
            button.Size = new Size(width, 30);
            button.Text = text;
            button.UseVisualStyleBackColor = false;
        }

        /// <summary>
        /// The levels are numbered in drill-down order, from 0 for the agent list to 3 for one
        /// file's findings.
        /// </summary>
        private enum FindingViewLevel
        {
            Agents = 0,
            Scans = 1,
            Files = 2,
            Details = 3
        }
    }
}
