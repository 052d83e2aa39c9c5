/*
 * Shows one agent's scan activity grouped by month, fetched one page at a time from the server and
 * bound to a grid. The host must call SetAgent before the control loads, because Load does nothing
 * while the agent id is empty. Load, Refresh, Previous and Next all go through LoadHistoryAsync.
 * It builds the request from UcSettings.ServerUrl, the agent id and _currentPage, binds the
 * returned items, and recomputes _totalPages. UpdatePagingControls then shows that paging state in
 * the label and buttons. The eye button in a row raises MonthHistoryRequested with that row's year
 * and month, and Back raises BackRequested, so navigation is left to the host.
 */
#nullable disable

using System;
using System.ComponentModel;
using System.Drawing;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Windows.Forms;
using GalroZo.Shared.Models;

namespace GalroZo.Admin.Controls;

public class UcAgentScanHistory : UserControl
{
    /// <summary>
    /// One client serves every request from this control, with a 30 second timeout, and is disposed
    /// in Dispose.
    /// </summary>
    private readonly HttpClient _httpClient;

    private Guid _agentId;
    private string _agentName = string.Empty;
    /// <summary>
    /// Page index starting at 1. After a successful load it lies between 1 and _totalPages.
    /// </summary>
    private int _currentPage = 1;
    /// <summary>
    /// Derived from the server's TotalRecords on each load and never below 1.
    /// </summary>
    private int _totalPages = 1;
    private const int PageSize = 25;

    public event EventHandler BackRequested;
    public event EventHandler<MonthHistoryRequestedEventArgs> MonthHistoryRequested;

    private IContainer components;

    private Label lblTitle;
    private Label lblDescription;
    private Label lblAgentCaption;
    private Label lblAgentName;
    private Panel pnlHistoryCard;
    private DataGridView dgvAgentHistory;
    private Button btnBack;
    private Button btnRefresh;
    private Button btnPrevious;
    private Button btnCurrentPage;
    private Button btnNext;
    private Label lblPageInfo;

    public UcAgentScanHistory()
    {
        // InitializeComponent must run first, because ConfigureColumns and the handler wiring
        // below use the controls it creates.
        InitializeComponent();

        _httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        ConfigureColumns();

        Load += UcAgentScanHistory_Load;
        btnBack.Click += btnBack_Click;
        btnRefresh.Click += btnRefresh_Click;
        btnPrevious.Click += btnPrevious_Click;
        btnNext.Click += btnNext_Click;

        dgvAgentHistory.CellClick += dgvAgentHistory_CellClick;
        dgvAgentHistory.CellMouseMove += dgvAgentHistory_CellMouseMove;
        dgvAgentHistory.CellMouseLeave += dgvAgentHistory_CellMouseLeave;
    }

    /// <summary>
    /// Only stores the agent and shows its name, or "-" when the name is blank. It neither fetches
    /// data nor changes the page index, so data appears on Load or the next Refresh.
    /// </summary>
    public void SetAgent(Guid agentId, string agentName)
    {
        _agentId = agentId;
        _agentName = agentName ?? string.Empty;
        lblAgentName.Text = string.IsNullOrWhiteSpace(_agentName) ? "-" : _agentName;
    }

    private async void UcAgentScanHistory_Load(object sender, EventArgs e)
    {
        // An empty id means SetAgent was never called, so nothing is requested and the grid stays
        // empty.
        if (_agentId == Guid.Empty)
        {
            return;
        }

        await LoadHistoryAsync();
    }

    private void btnBack_Click(object sender, EventArgs e)
    {
        BackRequested?.Invoke(this, EventArgs.Empty);
    }

    private async void btnRefresh_Click(object sender, EventArgs e)
    {
        if (_agentId == Guid.Empty)
        {
            return;
        }

        await LoadHistoryAsync();
    }

    private async void btnPrevious_Click(object sender, EventArgs e)
    {
        // Guards the click even though UpdatePagingControls already disables the button on page 1.
        if (_currentPage <= 1)
        {
            return;
        }

        // The index moves before the load, so the request asks for the new page.
        _currentPage--;
        await LoadHistoryAsync();
    }

    private async void btnNext_Click(object sender, EventArgs e)
    {
        if (_currentPage >= _totalPages)
        {
            return;
        }

        _currentPage++;
        await LoadHistoryAsync();
    }

    private void ConfigureColumns()
    {
        // With auto generation off, only the columns below appear. Each binds by DataPropertyName
        // to an AgentMonthlyScanHistory property. Year and Month are not shown but are read from
        // the bound item in dgvAgentHistory_CellClick.
        dgvAgentHistory.AutoGenerateColumns = false;
        dgvAgentHistory.Columns.Clear();

        var colMonth = new DataGridViewTextBoxColumn
        {
            Name = "colMonth",
            HeaderText = "Month",
            DataPropertyName = "MonthDisplay",
            AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            FillWeight = 24,
            MinimumWidth = 125,
            ReadOnly = true
        };

        var colScans = new DataGridViewTextBoxColumn
        {
            Name = "colScans",
            HeaderText = "Scans",
            DataPropertyName = "Scans",
            AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            FillWeight = 13,
            MinimumWidth = 75,
            ReadOnly = true
        };

        var colFilesProcessed = new DataGridViewTextBoxColumn
        {
            Name = "colFilesProcessed",
            HeaderText = "Files Processed",
            DataPropertyName = "FilesProcessed",
            AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            FillWeight = 18,
            MinimumWidth = 115,
            ReadOnly = true
        };

        var colPiiFiles = new DataGridViewTextBoxColumn
        {
            Name = "colPiiFiles",
            HeaderText = "PII Files",
            DataPropertyName = "PiiFiles",
            AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            FillWeight = 15,
            MinimumWidth = 90,
            ReadOnly = true
        };

        var colCustomPiiFiles = new DataGridViewTextBoxColumn
        {
            Name = "colCustomPiiFiles",
            HeaderText = "Custom PII",
            DataPropertyName = "CustomPiiFiles",
            AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            FillWeight = 16,
            MinimumWidth = 100,
            ReadOnly = true
        };

        var colFindings = new DataGridViewTextBoxColumn
        {
            Name = "colFindings",
            HeaderText = "Findings",
            DataPropertyName = "Findings",
            AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            FillWeight = 14,
            MinimumWidth = 85,
            ReadOnly = true
        };

        var colUnprocessed = new DataGridViewTextBoxColumn
        {
            Name = "colUnprocessed",
            HeaderText = "Unprocessed",
            DataPropertyName = "UnprocessedFiles",
            AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            FillWeight = 16,
            MinimumWidth = 100,
            ReadOnly = true
        };

        // UseColumnTextForButtonValue puts the same glyph in every row. The column keeps a fixed
        // 58 pixel width while the others share the remaining width by FillWeight.
        var colView = new DataGridViewButtonColumn
        {
            Name = "colView",
            HeaderText = string.Empty,
            Text = "👁",
            UseColumnTextForButtonValue = true,
            AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
            Width = 58,
            MinimumWidth = 58,
            FlatStyle = FlatStyle.Flat
        };

        colView.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        colView.DefaultCellStyle.ForeColor = Color.FromArgb(13, 110, 253);
        colView.DefaultCellStyle.BackColor = Color.White;
        colView.DefaultCellStyle.SelectionBackColor = Color.FromArgb(239, 246, 255);
        colView.DefaultCellStyle.SelectionForeColor = Color.FromArgb(13, 110, 253);

        dgvAgentHistory.Columns.Add(colMonth);
        dgvAgentHistory.Columns.Add(colScans);
        dgvAgentHistory.Columns.Add(colFilesProcessed);
        dgvAgentHistory.Columns.Add(colPiiFiles);
        dgvAgentHistory.Columns.Add(colCustomPiiFiles);
        dgvAgentHistory.Columns.Add(colFindings);
        dgvAgentHistory.Columns.Add(colUnprocessed);
        dgvAgentHistory.Columns.Add(colView);

        // Centers the six numeric columns, both cells and headers. Month stays left aligned by the
        // grid default.
        foreach (DataGridViewColumn column in new[] { colScans, colFilesProcessed, colPiiFiles, colCustomPiiFiles, colFindings, colUnprocessed })
        {
            column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
        }

        dgvAgentHistory.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvAgentHistory.MultiSelect = false;
        dgvAgentHistory.ReadOnly = true;
    }

    /// <summary>
    /// Disables the buttons, requests one page, binds it, then recomputes the page count. Every
    /// failure clears the grid and shows a message box, and finally always re-enables Back and
    /// Refresh.
    /// </summary>
    private async Task LoadHistoryAsync()
    {
        try
        {
            SetLoadingState(true);

            // Trimming the trailing slash keeps the path from getting a double slash. On page 2
            // the query is ?pageNumber=2&pageSize=25.
            var requestUri =
                $"{UcSettings.ServerUrl.TrimEnd('/')}/api/scan-jobs/history/agents/{_agentId}/months" +
                $"?pageNumber={_currentPage}" +
                $"&pageSize={PageSize}";

            // Null comes back only when the response body is the JSON literal null. A non-success
            // status throws instead and lands in a catch below.
            var result = await _httpClient.GetFromJsonAsync<PagedResult<AgentMonthlyScanHistory>>(requestUri);

            if (result is null)
            {
                dgvAgentHistory.DataSource = null;
                _totalPages = 1;
                UpdatePagingControls();
                return;
            }

            // Clearing first makes the grid drop the old rows before binding the new list.
            dgvAgentHistory.DataSource = null;
            dgvAgentHistory.DataSource = result.Items;

            // For example, 51 records give 51 / 25 = 2.04, rounded up to 3 pages. Zero records
            // give 0, which the next check raises to 1.
            _totalPages = (int)Math.Ceiling(result.TotalRecords / (double)PageSize);

            if (_totalPages < 1)
            {
                _totalPages = 1;
            }

            // If the total shrank since the last load (records removed on the server), the page
            // index is pulled back to the last page and that page is loaded.
            if (_currentPage > _totalPages)
            {
                _currentPage = _totalPages;
                // The nested call runs its own finally before this one. On that pass the guard is
                // false unless the total shrank again.
                await LoadHistoryAsync();
                return;
            }

            UpdatePagingControls();

            if (dgvAgentHistory.Rows.Count > 0)
            {
                // Binding selects the first row by default; this leaves the grid with no row
                // highlighted.
                dgvAgentHistory.ClearSelection();
            }
        }
        catch (HttpRequestException ex)
        {
            dgvAgentHistory.DataSource = null;

            MessageBox.Show(
                "Unable to load the agent scan history.\r\n\r\n" + ex.Message,
                "Agent Scan History",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
        catch (TaskCanceledException)
        {
            // HttpClient reports its 30 second timeout as TaskCanceledException. This catch must
            // stay after the HttpRequestException one and before the general Exception catch.
            dgvAgentHistory.DataSource = null;

            MessageBox.Show(
                "The request to load agent scan history timed out.",
                "Agent Scan History",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
        catch (Exception ex)
        {
            // Catches whatever the first two miss, such as a body that can't be read as a paged
            // result.
            dgvAgentHistory.DataSource = null;

            MessageBox.Show(
                "Unable to load the agent scan history.\r\n\r\n" + ex.Message,
                "Agent Scan History",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
        finally
        {
            // Restores only Back and Refresh. Previous and Next are enabled only by
            // UpdatePagingControls.
            SetLoadingState(false);
        }
    }

    private void UpdatePagingControls()
    {
        // For page 1 of 3 this shows "Page 1 of 3", disables Previous and enables Next.
        lblPageInfo.Text = $"Page {_currentPage} of {_totalPages}";
        btnCurrentPage.Text = _currentPage.ToString();

        btnPrevious.Enabled = _currentPage > 1;
        btnNext.Enabled = _currentPage < _totalPages;
    }

    private void dgvAgentHistory_CellClick(object sender, DataGridViewCellEventArgs e)
    {
        // Clicks on a column header give RowIndex -1, and clicks on a row header give ColumnIndex
        // -1.
        if (e.RowIndex < 0 || e.ColumnIndex < 0)
        {
            return;
        }

        if (dgvAgentHistory.Columns[e.ColumnIndex].Name != "colView")
        {
            return;
        }

        // Rows that aren't bound to a history item raise nothing.
        if (dgvAgentHistory.Rows[e.RowIndex].DataBoundItem is not AgentMonthlyScanHistory item)
        {
            return;
        }

        MonthHistoryRequested?.Invoke(this, new MonthHistoryRequestedEventArgs
        {
            AgentId = _agentId,
            AgentName = _agentName,
            Year = item.Year,
            Month = item.Month,
            MonthDisplay = item.MonthDisplay
        });
    }

    private void dgvAgentHistory_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
    {
        // Shows the hand cursor only over data cells of the view column, so the button reads as
        // clickable.
        if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && dgvAgentHistory.Columns[e.ColumnIndex].Name == "colView")
        {
            dgvAgentHistory.Cursor = Cursors.Hand;
        }
        else
        {
            dgvAgentHistory.Cursor = Cursors.Default;
        }
    }

    private void dgvAgentHistory_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
    {
        dgvAgentHistory.Cursor = Cursors.Default;
    }

    private void SetLoadingState(bool isLoading)
    {
        // Disabling these while a request runs stops clicks from starting overlapping loads.
        btnBack.Enabled = !isLoading;
        btnRefresh.Enabled = !isLoading;

        if (isLoading)
        {
            btnPrevious.Enabled = false;
            btnNext.Enabled = false;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        // The HttpClient is owned here and released only on explicit disposal, not from the
        // finalizer path.
        if (disposing)
        {
            _httpClient.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Shape each paged item is read into from JSON. The property names must match the columns'
    /// DataPropertyName values for the grid to show them. Counts other than Scans are long.
    /// </summary>
    private sealed class AgentMonthlyScanHistory
    {
        public int Year { get; set; }
        public int Month { get; set; }
        public string MonthDisplay { get; set; } = string.Empty;
        public int Scans { get; set; }
        public long FilesProcessed { get; set; }
        public long PiiFiles { get; set; }
        public long CustomPiiFiles { get; set; }
        public long Findings { get; set; }
        public long UnprocessedFiles { get; set; }
    }

    /// <summary>
    /// Designer layout: the card and grid stretch with the control, Back stays top right, Refresh
    /// stays bottom left, and the paging controls stay bottom right.
    /// </summary>
    private void InitializeComponent()
    {
        DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle8 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle9 = new DataGridViewCellStyle();
        lblTitle = new Label();
        lblDescription = new Label();
        lblAgentCaption = new Label();
        lblAgentName = new Label();
        pnlHistoryCard = new Panel();
        dgvAgentHistory = new DataGridView();
        btnBack = new Button();
        btnRefresh = new Button();
        btnPrevious = new Button();
        btnCurrentPage = new Button();
        btnNext = new Button();
        lblPageInfo = new Label();
        pnlHistoryCard.SuspendLayout();
        ((ISupportInitialize)dgvAgentHistory).BeginInit();
        SuspendLayout();
        // 
        // lblTitle
        // 
        lblTitle.AutoSize = true;
        lblTitle.Font = new Font("Poppins", 16F, FontStyle.Bold);
        lblTitle.ForeColor = Color.FromArgb(15, 23, 42);
        lblTitle.Location = new Point(22, 22);
        lblTitle.Name = "lblTitle";
        lblTitle.Size = new Size(230, 39);
        lblTitle.TabIndex = 0;
        lblTitle.Text = "Agent Scan History";
        // 
        // lblDescription
        // 
        lblDescription.AutoSize = true;
        lblDescription.Font = new Font("Poppins", 9F, FontStyle.Regular);
        lblDescription.ForeColor = Color.FromArgb(100, 116, 139);
        lblDescription.Location = new Point(24, 62);
        lblDescription.Name = "lblDescription";
        lblDescription.Size = new Size(425, 26);
        lblDescription.TabIndex = 1;
        lblDescription.Text = "Review discovery activity grouped by month for the selected agent.";
        // 
        // lblAgentCaption
        // 
        lblAgentCaption.AutoSize = true;
        lblAgentCaption.Font = new Font("Poppins", 9F, FontStyle.Regular);
        lblAgentCaption.ForeColor = Color.FromArgb(100, 116, 139);
        lblAgentCaption.Location = new Point(24, 100);
        lblAgentCaption.Name = "lblAgentCaption";
        lblAgentCaption.Size = new Size(54, 26);
        lblAgentCaption.TabIndex = 2;
        lblAgentCaption.Text = "Agent:";
        // 
        // lblAgentName
        // 
        lblAgentName.AutoSize = true;
        lblAgentName.Font = new Font("Poppins", 9F, FontStyle.Bold);
        lblAgentName.ForeColor = Color.FromArgb(15, 23, 42);
        lblAgentName.Location = new Point(84, 100);
        lblAgentName.Name = "lblAgentName";
        lblAgentName.Size = new Size(18, 26);
        lblAgentName.TabIndex = 3;
        lblAgentName.Text = "-";
        // 
        // btnBack
        // 
        btnBack.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        btnBack.BackColor = Color.White;
        btnBack.Cursor = Cursors.Hand;
        btnBack.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
        btnBack.FlatStyle = FlatStyle.Flat;
        btnBack.Font = new Font("Poppins", 9F, FontStyle.Regular);
        btnBack.ForeColor = Color.FromArgb(51, 65, 85);
        btnBack.Location = new Point(776, 28);
        btnBack.Name = "btnBack";
        btnBack.Size = new Size(70, 34);
        btnBack.TabIndex = 4;
        btnBack.Text = "Back";
        btnBack.UseVisualStyleBackColor = false;
        // 
        // pnlHistoryCard
        // 
        pnlHistoryCard.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
        pnlHistoryCard.BackColor = Color.White;
        pnlHistoryCard.BorderStyle = BorderStyle.FixedSingle;
        pnlHistoryCard.Controls.Add(dgvAgentHistory);
        pnlHistoryCard.Controls.Add(btnRefresh);
        pnlHistoryCard.Controls.Add(btnPrevious);
        pnlHistoryCard.Controls.Add(btnCurrentPage);
        pnlHistoryCard.Controls.Add(btnNext);
        pnlHistoryCard.Controls.Add(lblPageInfo);
        pnlHistoryCard.Location = new Point(22, 140);
        pnlHistoryCard.Name = "pnlHistoryCard";
        pnlHistoryCard.Padding = new Padding(14);
        pnlHistoryCard.Size = new Size(876, 402);
        pnlHistoryCard.TabIndex = 5;
        // 
        // dgvAgentHistory
        // 
        dgvAgentHistory.AllowUserToAddRows = false;
        dgvAgentHistory.AllowUserToDeleteRows = false;
        dgvAgentHistory.AllowUserToResizeRows = false;
        dgvAgentHistory.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
        dgvAgentHistory.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        dgvAgentHistory.BackgroundColor = Color.White;
        dgvAgentHistory.BorderStyle = BorderStyle.None;
        dgvAgentHistory.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
        dgvAgentHistory.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
        dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle7.BackColor = Color.FromArgb(239, 246, 255);
        dataGridViewCellStyle7.Font = new Font("Poppins", 8.5F, FontStyle.Bold);
        dataGridViewCellStyle7.ForeColor = Color.FromArgb(15, 23, 42);
        dataGridViewCellStyle7.SelectionBackColor = Color.FromArgb(239, 246, 255);
        dataGridViewCellStyle7.SelectionForeColor = Color.FromArgb(15, 23, 42);
        dataGridViewCellStyle7.WrapMode = DataGridViewTriState.True;
        dgvAgentHistory.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle7;
        dgvAgentHistory.ColumnHeadersHeight = 44;
        dgvAgentHistory.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        dataGridViewCellStyle8.Alignment = DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle8.BackColor = Color.White;
        dataGridViewCellStyle8.Font = new Font("Poppins", 8.5F, FontStyle.Regular);
        dataGridViewCellStyle8.ForeColor = Color.FromArgb(51, 65, 85);
        dataGridViewCellStyle8.SelectionBackColor = Color.FromArgb(239, 246, 255);
        dataGridViewCellStyle8.SelectionForeColor = Color.FromArgb(15, 23, 42);
        dataGridViewCellStyle8.WrapMode = DataGridViewTriState.False;
        dgvAgentHistory.DefaultCellStyle = dataGridViewCellStyle8;
        dgvAgentHistory.EnableHeadersVisualStyles = false;
        dgvAgentHistory.GridColor = Color.FromArgb(226, 232, 240);
        dgvAgentHistory.Location = new Point(14, 14);
        dgvAgentHistory.MultiSelect = false;
        dgvAgentHistory.Name = "dgvAgentHistory";
        dgvAgentHistory.ReadOnly = true;
        dgvAgentHistory.RowHeadersVisible = false;
        dataGridViewCellStyle9.BackColor = Color.White;
        dgvAgentHistory.RowsDefaultCellStyle = dataGridViewCellStyle9;
        dgvAgentHistory.RowTemplate.Height = 38;
        dgvAgentHistory.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvAgentHistory.Size = new Size(846, 315);
        dgvAgentHistory.TabIndex = 0;
        // 
        // btnRefresh
        // 
        btnRefresh.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        btnRefresh.BackColor = Color.White;
        btnRefresh.Cursor = Cursors.Hand;
        btnRefresh.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
        btnRefresh.FlatStyle = FlatStyle.Flat;
        btnRefresh.Font = new Font("Poppins", 8.5F, FontStyle.Regular);
        btnRefresh.ForeColor = Color.FromArgb(51, 65, 85);
        btnRefresh.Location = new Point(14, 350);
        btnRefresh.Name = "btnRefresh";
        btnRefresh.Size = new Size(82, 34);
        btnRefresh.TabIndex = 1;
        btnRefresh.Text = "Refresh";
        btnRefresh.UseVisualStyleBackColor = false;
        // 
        // btnPrevious
        // 
        btnPrevious.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        btnPrevious.BackColor = Color.White;
        btnPrevious.Cursor = Cursors.Hand;
        btnPrevious.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
        btnPrevious.FlatStyle = FlatStyle.Flat;
        btnPrevious.Font = new Font("Poppins", 8F, FontStyle.Regular);
        btnPrevious.ForeColor = Color.FromArgb(51, 65, 85);
        btnPrevious.Location = new Point(700, 350);
        btnPrevious.Name = "btnPrevious";
        btnPrevious.Size = new Size(76, 34);
        btnPrevious.TabIndex = 3;
        btnPrevious.Text = "Previous";
        btnPrevious.UseVisualStyleBackColor = false;
        // 
        // btnCurrentPage
        // 
        btnCurrentPage.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        btnCurrentPage.BackColor = Color.FromArgb(13, 110, 253);
        btnCurrentPage.FlatAppearance.BorderSize = 0;
        btnCurrentPage.FlatStyle = FlatStyle.Flat;
        btnCurrentPage.Font = new Font("Poppins", 8F, FontStyle.Bold);
        btnCurrentPage.ForeColor = Color.White;
        btnCurrentPage.Location = new Point(782, 350);
        btnCurrentPage.Name = "btnCurrentPage";
        btnCurrentPage.Size = new Size(40, 34);
        btnCurrentPage.TabIndex = 4;
        btnCurrentPage.Text = "1";
        btnCurrentPage.UseVisualStyleBackColor = false;
        // 
        // btnNext
        // 
        btnNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        btnNext.BackColor = Color.White;
        btnNext.Cursor = Cursors.Hand;
        btnNext.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
        btnNext.FlatStyle = FlatStyle.Flat;
        btnNext.Font = new Font("Poppins", 8F, FontStyle.Regular);
        btnNext.ForeColor = Color.FromArgb(51, 65, 85);
        btnNext.Location = new Point(828, 350);
        btnNext.Name = "btnNext";
        btnNext.Size = new Size(32, 34);
        btnNext.TabIndex = 5;
        btnNext.Text = ">";
        btnNext.UseVisualStyleBackColor = false;
        // 
        // lblPageInfo
        // 
        lblPageInfo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        lblPageInfo.Font = new Font("Poppins", 8F, FontStyle.Regular);
        lblPageInfo.ForeColor = Color.FromArgb(100, 116, 139);
        lblPageInfo.Location = new Point(560, 355);
        lblPageInfo.Name = "lblPageInfo";
        lblPageInfo.Size = new Size(130, 24);
        lblPageInfo.TabIndex = 2;
        lblPageInfo.Text = "Page 1 of 1";
        lblPageInfo.TextAlign = ContentAlignment.MiddleRight;
        // 
        // UcAgentScanHistory
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(248, 250, 252);
        Controls.Add(pnlHistoryCard);
        Controls.Add(btnBack);
        Controls.Add(lblAgentName);
        Controls.Add(lblAgentCaption);
        Controls.Add(lblDescription);
        Controls.Add(lblTitle);
        Name = "UcAgentScanHistory";
        Size = new Size(920, 570);
        pnlHistoryCard.ResumeLayout(false);
        ((ISupportInitialize)dgvAgentHistory).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
}
