/*
 * Shows one shared folder's details and a searchable, paged grid of the users and groups that have
 * access to it, inside a WinForms user control. The constructor stores the agent name, machine
 * name and share, substitutes fallbacks for nulls, and wires the handlers. On Load the header
 * labels are filled and the permission list is sorted once into _rows. BindGrid then filters,
 * pages and binds that list, using _currentPage and _totalPages, which the page buttons also read.
 * FitLayout places controls from the card's current size, and the back button only raises
 * BackRequested for the host to act on.
 */
using GalroZo.Shared.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GalroZo.Admin.Controls;

public class UcSharedAccessDetails : UserControl
{
    private readonly string _agentName;
    private readonly string _machineName;
    private readonly SharedAccessShareResponse _share;

    /// <summary>
    /// Rows per page, used for both the page count and the Skip offset; for example, 60 matches
    /// give ceil(60/25) = 3 pages, and page 3 skips 50 rows and takes 10.
    /// </summary>
    private const int PageSize = 25;
    /// <summary>
    /// Full sorted list built once on Load; filtering makes new lists and leaves this one
    /// unchanged.
    /// </summary>
    private List<PermissionRow> _rows = new();
    /// <summary>
    /// One-based; BindGrid clamps it into 1.._totalPages before paging.
    /// </summary>
    private int _currentPage = 1;
    /// <summary>
    /// Never below 1, so an empty result still reads "Page 1 of 1".
    /// </summary>
    private int _totalPages = 1;

    private IContainer? components = null;
    private Panel pnlHeader = null!;
    private Button btnBack = null!;
    private Label lblTitle = null!;
    private Label lblSubtitle = null!;
    private Label lblContext = null!;
    private Panel pnlCard = null!;
    private Label lblCardTitle = null!;
    private Label lblShareName = null!;
    private Label lblShareNameValue = null!;
    private Label lblLocalPath = null!;
    private Label lblLocalPathValue = null!;
    private Label lblUncPath = null!;
    private Label lblUncPathValue = null!;
    private TextBox txtSearch = null!;
    private Button btnClear = null!;
    private Label lblResultCount = null!;
    private DataGridView dgvPermissions = null!;
    private DataGridViewTextBoxColumn colPrincipal = null!;
    private DataGridViewTextBoxColumn colType = null!;
    private DataGridViewTextBoxColumn colSharePermission = null!;
    private DataGridViewTextBoxColumn colNtfsPermission = null!;
    private DataGridViewTextBoxColumn colEffectiveAccess = null!;
    private Button btnPreviousPage = null!;
    private Label lblPageInfo = null!;
    private Button btnNextPage = null!;

    public event EventHandler? BackRequested;

    public UcSharedAccessDetails(
        Guid agentId,
        string agentName,
        string machineName,
        SharedAccessShareResponse share)
    {
        // Must run first: the control fields are null until it does, and the lines below use them.
        InitializeComponent();

        btnBack.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        btnBack.Location = new Point(908, 12);

        _agentName = agentName ?? "";
        _machineName = machineName ?? "";
        // A null share becomes an empty instance so Load can read its properties.
        _share = share ?? new SharedAccessShareResponse();

        Load += UcSharedAccessDetails_Load;
        btnBack.Click += btnBack_Click;
        txtSearch.TextChanged += txtSearch_TextChanged;
        btnClear.Click += btnClear_Click;
        btnPreviousPage.Click += btnPreviousPage_Click;
        btnNextPage.Click += btnNextPage_Click;

        // FitLayout is rerun on every card resize and returns early while the card has no area.
        pnlCard.Resize += (_, _) => FitLayout();
    }

    private void UcSharedAccessDetails_Load(object? sender, EventArgs e)
    {
        lblContext.Text = $"Agent: {_agentName}   |   Machine: {_machineName}";

        // Blank or whitespace values are shown as "-".
        lblShareNameValue.Text = string.IsNullOrWhiteSpace(_share.ShareName) ? "-" : _share.ShareName;
        lblLocalPathValue.Text = string.IsNullOrWhiteSpace(_share.LocalPath) ? "-" : _share.LocalPath;
        lblUncPathValue.Text = string.IsNullOrWhiteSpace(_share.UncPath) ? "-" : _share.UncPath;

        // Sorting before paging, case-insensitive by principal name, keeps row order the same
        // under every filter; the copied property names match the columns' DataPropertyName
        // values.
        _rows = _share.EffectivePermissions
            .OrderBy(p => p.PrincipalName, StringComparer.OrdinalIgnoreCase)
            .Select(p => new PermissionRow
            {
                PrincipalName = p.PrincipalName,
                PrincipalType = p.PrincipalType,
                SharePermission = p.SharePermission,
                NtfsPermission = p.NtfsPermission,
                EffectiveAccess = p.EffectiveAccess
            })
            .ToList();

        BindGrid();
    }

    private void BindGrid()
    {
        var search = txtSearch.Text.Trim();

        IEnumerable<PermissionRow> filtered = _rows;

        // A whitespace-only search shows every row; otherwise a row matches if any of its five
        // fields contains the text, ignoring case.
        if (!string.IsNullOrWhiteSpace(search))
        {
            filtered = filtered.Where(row =>
                row.PrincipalName.Contains(search, StringComparison.OrdinalIgnoreCase) ||
                row.PrincipalType.Contains(search, StringComparison.OrdinalIgnoreCase) ||
                row.SharePermission.Contains(search, StringComparison.OrdinalIgnoreCase) ||
                row.NtfsPermission.Contains(search, StringComparison.OrdinalIgnoreCase) ||
                row.EffectiveAccess.Contains(search, StringComparison.OrdinalIgnoreCase));
        }

        var filteredList = filtered.ToList();

        // Zero matches give ceil(0) = 0, which Math.Max lifts to 1.
        _totalPages = Math.Max(
            1,
            (int)Math.Ceiling(filteredList.Count / (double)PageSize)
        );

        // If the filter shrinks the list, for example from 3 pages to 2 while on page 3, the
        // current page falls back to the last one.
        if (_currentPage > _totalPages)
            _currentPage = _totalPages;

        if (_currentPage < 1)
            _currentPage = 1;

        var pagedRows = filteredList
            .Skip((_currentPage - 1) * PageSize)
            .Take(PageSize)
            .ToList();

        // Clearing the source first makes the grid drop the old binding; with AutoGenerateColumns
        // off, only the five declared columns are shown.
        dgvPermissions.DataSource = null;

        dgvPermissions.AutoGenerateColumns = false;
        dgvPermissions.DataSource = pagedRows;

        FitLayout();

        dgvPermissions.ClearSelection();
        dgvPermissions.CurrentCell = null;

        // Counts every filtered match, not just the rows on this page.
        lblResultCount.Text = filteredList.Count == 1
            ? "1 user / group"
            : $"{filteredList.Count} users / groups";

        lblPageInfo.Text = $"Page {_currentPage} of {_totalPages}";

        // The click handlers repeat these bounds checks.
        btnPreviousPage.Enabled = _currentPage > 1;
        btnNextPage.Enabled = _currentPage < _totalPages;
    }

    private void FitLayout()
    {
        if (pnlCard.ClientSize.Width <= 0 || pnlCard.ClientSize.Height <= 0)
            return;

        const int left = 18;
        const int right = 18;

        // Grid width is the card width less 18 on each side and 2 more, never under 700; a
        // 1050-wide card gives 1012.
        var contentWidth = Math.Max(700, pnlCard.ClientSize.Width - left - right - 2);

        lblCardTitle.Location = new Point(left, 10);

        lblShareName.Location = new Point(left, 38);
        lblShareNameValue.Location = new Point(105, 38);

        lblLocalPath.Location = new Point(300, 38);
        lblLocalPathValue.Location = new Point(375, 38);

        lblUncPath.Location = new Point(left, 62);
        lblUncPathValue.Location = new Point(105, 62);

        txtSearch.Location = new Point(left, 90);
        btnClear.Location = new Point(338, 88);

        // Sits 230 from the right edge but never left of 430, which keeps it clear of the Clear
        // button ending at 413.
        lblResultCount.Location = new Point(
            Math.Max(430, pnlCard.ClientSize.Width - 230),
            92
        );

        // The pager row sits 46 above the bottom but no higher than 230; the grid fills from 128
        // to 12 above it, so a 534-high card gives buttonTop 488 and grid height 348.
        var buttonTop = Math.Max(230, pnlCard.ClientSize.Height - 46);

        dgvPermissions.Location = new Point(left, 128);
        dgvPermissions.Width = contentWidth;
        dgvPermissions.Height = Math.Max(70, buttonTop - dgvPermissions.Top - 12);

        var btnNextW = 72;
        var lblPageInfoW = 88;
        var btnPrevW = 82;
        var gap = 8;

        // The pager is laid out right to left with 8-pixel gaps; at width 1050, Next starts at
        // 960, the page label at 864 and Previous at 774.
        btnNextPage.Size = new Size(btnNextW, 29);
        btnNextPage.Location = new Point(
            pnlCard.ClientSize.Width - right - btnNextW,
            buttonTop
        );

        lblPageInfo.Size = new Size(lblPageInfoW, 29);
        lblPageInfo.Location = new Point(
            btnNextPage.Left - gap - lblPageInfoW,
            buttonTop
        );
        lblPageInfo.TextAlign = ContentAlignment.MiddleCenter;

        btnPreviousPage.Size = new Size(btnPrevW, 29);
        btnPreviousPage.Location = new Point(
            lblPageInfo.Left - gap - btnPrevW,
            buttonTop
        );

        // Columns take 25, 13, 19 and 21 percent, and the last column gets the remainder less 4,
        // at least 120; with gridW 1000 that is 250, 130, 190, 210 and 216.
        var gridW = Math.Max(650, dgvPermissions.ClientSize.Width - 4);

        // Without this, auto-sizing would override the widths set below.
        dgvPermissions.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

        colPrincipal.Width = (int)(gridW * 0.25);
        colType.Width = (int)(gridW * 0.13);
        colSharePermission.Width = (int)(gridW * 0.19);
        colNtfsPermission.Width = (int)(gridW * 0.21);
        colEffectiveAccess.Width = Math.Max(
            120,
            gridW -
            colPrincipal.Width -
            colType.Width -
            colSharePermission.Width -
            colNtfsPermission.Width - 4);

        btnPreviousPage.BringToFront();
        lblPageInfo.BringToFront();
        btnNextPage.BringToFront();
    }

    private void txtSearch_TextChanged(object? sender, EventArgs e)
    {
        // Any change to the search text returns to the first page.
        _currentPage = 1;
        BindGrid();
    }

    private void btnClear_Click(object? sender, EventArgs e)
    {
        // Clearing non-empty text raises TextChanged, which rebinds from page 1. Empty text raises
        // nothing, so the grid is rebound here.
        _currentPage = 1;
        if (txtSearch.TextLength == 0)
            BindGrid();

        txtSearch.Clear();
        txtSearch.Focus();
    }

    private void btnPreviousPage_Click(object? sender, EventArgs e)
    {
        // Stops at the first page even if the button is still enabled.
        if (_currentPage <= 1)
            return;

        _currentPage--;
        BindGrid();
    }

    private void btnNextPage_Click(object? sender, EventArgs e)
    {
        if (_currentPage >= _totalPages)
            return;

        _currentPage++;
        BindGrid();
    }

    private void btnBack_Click(object? sender, EventArgs e)
    {
        // The control does not navigate itself; whatever handles this event decides what happens
        // next.
        BackRequested?.Invoke(this, EventArgs.Empty);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            components?.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Positions set here are replaced by FitLayout once the card has a size.
    /// </summary>
    private void InitializeComponent()
    {
        var headerCellStyle = new DataGridViewCellStyle();
        pnlHeader = new Panel();
        btnBack = new Button();
        lblTitle = new Label();
        lblSubtitle = new Label();
        lblContext = new Label();
        pnlCard = new Panel();
        lblCardTitle = new Label();
        lblShareName = new Label();
        lblShareNameValue = new Label();
        lblLocalPath = new Label();
        lblLocalPathValue = new Label();
        lblUncPath = new Label();
        lblUncPathValue = new Label();
        txtSearch = new TextBox();
        btnClear = new Button();
        lblResultCount = new Label();
        dgvPermissions = new DataGridView();
        colPrincipal = new DataGridViewTextBoxColumn();
        colType = new DataGridViewTextBoxColumn();
        colSharePermission = new DataGridViewTextBoxColumn();
        colNtfsPermission = new DataGridViewTextBoxColumn();
        colEffectiveAccess = new DataGridViewTextBoxColumn();
        btnPreviousPage = new Button();
        lblPageInfo = new Label();
        btnNextPage = new Button();
        pnlHeader.SuspendLayout();
        pnlCard.SuspendLayout();
        ((ISupportInitialize)dgvPermissions).BeginInit();
        SuspendLayout();
        // 
        // pnlHeader
        // 
        pnlHeader.BackColor = Color.FromArgb(248, 250, 253);
        pnlHeader.Controls.Add(btnBack);
        pnlHeader.Controls.Add(lblTitle);
        pnlHeader.Controls.Add(lblSubtitle);
        pnlHeader.Controls.Add(lblContext);
        pnlHeader.Dock = DockStyle.Top;
        pnlHeader.Location = new Point(0, 0);
        pnlHeader.Name = "pnlHeader";
        pnlHeader.Size = new Size(1050, 76);
        pnlHeader.TabIndex = 1;
        // 
        // btnBack
        // 
        btnBack.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        btnBack.BackColor = Color.White;
        btnBack.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
        btnBack.FlatStyle = FlatStyle.Flat;
        btnBack.Font = new Font("Poppins", 8.5f);
        btnBack.Location = new Point(908, 12);
        btnBack.Name = "btnBack";
        btnBack.Size = new Size(72, 30);
        btnBack.TabIndex = 0;
        btnBack.Text = "← Back";
        btnBack.UseVisualStyleBackColor = false;
        // 
        // lblTitle
        // 
        lblTitle.AutoSize = true;
        lblTitle.Font = new Font("Poppins", 16f, FontStyle.Bold);
        lblTitle.ForeColor = Color.FromArgb(15, 23, 42);
        lblTitle.Location = new Point(18, 12);
        lblTitle.Name = "lblTitle";
        lblTitle.Size = new Size(252, 39);
        lblTitle.TabIndex = 1;
        lblTitle.Text = "Share Access Details";
        // 
        // lblSubtitle
        // 
        lblSubtitle.AutoSize = true;
        lblSubtitle.Font = new Font("Poppins", 8.5f);
        lblSubtitle.ForeColor = Color.FromArgb(100, 116, 139);
        lblSubtitle.Location = new Point(18, 48);
        lblSubtitle.Name = "lblSubtitle";
        lblSubtitle.Size = new Size(413, 22);
        lblSubtitle.TabIndex = 2;
        lblSubtitle.Text = "Review users, groups and effective permissions for this shared folder.";
        // 
        // lblContext
        // 
        lblContext.AutoSize = true;
        lblContext.Font = new Font("Poppins", 8.5f);
        lblContext.ForeColor = Color.FromArgb(71, 85, 105);
        lblContext.Location = new Point(520, 48);
        lblContext.Name = "lblContext";
        lblContext.Size = new Size(143, 22);
        lblContext.TabIndex = 3;
        lblContext.Text = "Agent: -   |   Machine: -";
        // 
        // pnlCard
        // 
        pnlCard.BackColor = Color.White;
        pnlCard.Controls.Add(lblCardTitle);
        pnlCard.Controls.Add(lblShareName);
        pnlCard.Controls.Add(lblShareNameValue);
        pnlCard.Controls.Add(lblLocalPath);
        pnlCard.Controls.Add(lblLocalPathValue);
        pnlCard.Controls.Add(lblUncPath);
        pnlCard.Controls.Add(lblUncPathValue);
        pnlCard.Controls.Add(txtSearch);
        pnlCard.Controls.Add(btnClear);
        pnlCard.Controls.Add(lblResultCount);
        pnlCard.Controls.Add(dgvPermissions);
        pnlCard.Controls.Add(btnPreviousPage);
        pnlCard.Controls.Add(lblPageInfo);
        pnlCard.Controls.Add(btnNextPage);
        pnlCard.Dock = DockStyle.Fill;
        pnlCard.Location = new Point(0, 76);
        pnlCard.Name = "pnlCard";
        pnlCard.Padding = new Padding(18);
        pnlCard.Size = new Size(1050, 534);
        pnlCard.TabIndex = 0;
        pnlCard.Paint += PanelBorder_Paint;
        // 
        // lblCardTitle
        // 
        lblCardTitle.AutoSize = true;
        lblCardTitle.Font = new Font("Poppins", 10f, FontStyle.Bold);
        lblCardTitle.ForeColor = Color.FromArgb(15, 23, 42);
        lblCardTitle.Location = new Point(18, 10);
        lblCardTitle.Name = "lblCardTitle";
        lblCardTitle.Size = new Size(114, 25);
        lblCardTitle.TabIndex = 0;
        lblCardTitle.Text = "Shared Folder";
        // 
        // lblShareName
        // 
        lblShareName.AutoSize = true;
        lblShareName.Font = new Font("Poppins", 8.5f, FontStyle.Bold);
        lblShareName.Location = new Point(18, 38);
        lblShareName.Name = "lblShareName";
        lblShareName.Size = new Size(88, 22);
        lblShareName.TabIndex = 1;
        lblShareName.Text = "Share Name:";
        // 
        // lblShareNameValue
        // 
        lblShareNameValue.AutoSize = true;
        lblShareNameValue.Font = new Font("Poppins", 8.5f);
        lblShareNameValue.Location = new Point(105, 38);
        lblShareNameValue.Name = "lblShareNameValue";
        lblShareNameValue.Size = new Size(17, 22);
        lblShareNameValue.TabIndex = 2;
        lblShareNameValue.Text = "-";
        // 
        // lblLocalPath
        // 
        lblLocalPath.AutoSize = true;
        lblLocalPath.Font = new Font("Poppins", 8.5f, FontStyle.Bold);
        lblLocalPath.Location = new Point(300, 38);
        lblLocalPath.Name = "lblLocalPath";
        lblLocalPath.Size = new Size(77, 22);
        lblLocalPath.TabIndex = 3;
        lblLocalPath.Text = "Local Path:";
        // 
        // lblLocalPathValue
        // 
        lblLocalPathValue.AutoSize = true;
        lblLocalPathValue.Font = new Font("Poppins", 8.5f);
        lblLocalPathValue.Location = new Point(375, 38);
        lblLocalPathValue.Name = "lblLocalPathValue";
        lblLocalPathValue.Size = new Size(17, 22);
        lblLocalPathValue.TabIndex = 4;
        lblLocalPathValue.Text = "-";
        // 
        // lblUncPath
        // 
        lblUncPath.AutoSize = true;
        lblUncPath.Font = new Font("Poppins", 8.5f, FontStyle.Bold);
        lblUncPath.Location = new Point(18, 62);
        lblUncPath.Name = "lblUncPath";
        lblUncPath.Size = new Size(70, 22);
        lblUncPath.TabIndex = 5;
        lblUncPath.Text = "UNC Path:";
        // 
        // lblUncPathValue
        // 
        lblUncPathValue.AutoSize = true;
        lblUncPathValue.Font = new Font("Poppins", 8.5f);
        lblUncPathValue.Location = new Point(105, 62);
        lblUncPathValue.Name = "lblUncPathValue";
        lblUncPathValue.Size = new Size(17, 22);
        lblUncPathValue.TabIndex = 6;
        lblUncPathValue.Text = "-";
        // 
        // txtSearch
        // 
        txtSearch.Font = new Font("Poppins", 8.5f);
        txtSearch.Location = new Point(18, 90);
        txtSearch.Name = "txtSearch";
        txtSearch.Size = new Size(310, 24);
        txtSearch.TabIndex = 7;
        // 
        // btnClear
        // 
        btnClear.BackColor = Color.White;
        btnClear.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
        btnClear.FlatStyle = FlatStyle.Flat;
        btnClear.Font = new Font("Poppins", 8.5f);
        btnClear.Location = new Point(338, 88);
        btnClear.Name = "btnClear";
        btnClear.Size = new Size(75, 29);
        btnClear.TabIndex = 8;
        btnClear.Text = "Clear";
        btnClear.UseVisualStyleBackColor = false;
        // 
        // lblResultCount
        // 
        lblResultCount.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        lblResultCount.AutoSize = true;
        lblResultCount.Font = new Font("Poppins", 8f);
        lblResultCount.ForeColor = Color.FromArgb(100, 116, 139);
        lblResultCount.Location = new Point(1740, 92);
        lblResultCount.Name = "lblResultCount";
        lblResultCount.Size = new Size(98, 19);
        lblResultCount.TabIndex = 9;
        lblResultCount.Text = "0 users / groups";
        // 
        // dgvPermissions
        // 
        dgvPermissions.AllowUserToAddRows = false;
        dgvPermissions.AllowUserToDeleteRows = false;
        dgvPermissions.AllowUserToResizeRows = false;
        dgvPermissions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        dgvPermissions.BackgroundColor = Color.White;
        dgvPermissions.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
        dgvPermissions.ColumnHeadersDefaultCellStyle = headerCellStyle;
        dgvPermissions.ColumnHeadersHeight = 36;
        dgvPermissions.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        dgvPermissions.EnableHeadersVisualStyles = false;
        dgvPermissions.GridColor = Color.FromArgb(203, 213, 225);
        dgvPermissions.DefaultCellStyle = new DataGridViewCellStyle
        {
            BackColor = Color.White,
            ForeColor = Color.FromArgb(51, 65, 85),
            Font = new Font("Poppins", 8.5f),
            SelectionBackColor = Color.White,
            SelectionForeColor = Color.FromArgb(51, 65, 85),
            Padding = new Padding(4, 0, 4, 0)
        };
        dgvPermissions.ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle
        {
            BackColor = Color.FromArgb(219, 234, 254),
            ForeColor = Color.FromArgb(15, 23, 42),
            Font = new Font("Poppins", 8.5f, FontStyle.Bold),
            SelectionBackColor = Color.FromArgb(219, 234, 254),
            SelectionForeColor = Color.FromArgb(15, 23, 42),
            Alignment = DataGridViewContentAlignment.MiddleLeft
        };
        dgvPermissions.Location = new Point(18, 128);
        dgvPermissions.MultiSelect = false;
        dgvPermissions.Name = "dgvPermissions";
        dgvPermissions.ReadOnly = true;
        dgvPermissions.RowHeadersVisible = false;
        dgvPermissions.RowTemplate.Height = 34;
        dgvPermissions.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvPermissions.Size = new Size(1864, 794);
        dgvPermissions.TabIndex = 10;
        // 
        // colPrincipal
        // 
        colPrincipal.DataPropertyName = "PrincipalName";
        colPrincipal.HeaderText = "User / Group";
        colPrincipal.Name = "colPrincipal";
        colPrincipal.ReadOnly = true;
        // 
        // colType
        // 
        colType.DataPropertyName = "PrincipalType";
        colType.HeaderText = "Type";
        colType.Name = "colType";
        colType.ReadOnly = true;
        // 
        // colSharePermission
        // 
        colSharePermission.DataPropertyName = "SharePermission";
        colSharePermission.HeaderText = "Share Permission";
        colSharePermission.Name = "colSharePermission";
        colSharePermission.ReadOnly = true;
        // 
        // colNtfsPermission
        // 
        colNtfsPermission.DataPropertyName = "NtfsPermission";
        colNtfsPermission.HeaderText = "NTFS Permission";
        colNtfsPermission.Name = "colNtfsPermission";
        colNtfsPermission.ReadOnly = true;
        // 
        // colEffectiveAccess
        // 
        colEffectiveAccess.DataPropertyName = "EffectiveAccess";
        colEffectiveAccess.HeaderText = "Effective Access";
        colEffectiveAccess.Name = "colEffectiveAccess";
        colEffectiveAccess.ReadOnly = true;
        dgvPermissions.Columns.AddRange(new DataGridViewColumn[]
        {
            colPrincipal,
            colType,
            colSharePermission,
            colNtfsPermission,
            colEffectiveAccess
        });
        // 
        // btnPreviousPage
        // 
        btnPreviousPage.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        btnPreviousPage.BackColor = Color.White;
        btnPreviousPage.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
        btnPreviousPage.FlatStyle = FlatStyle.Flat;
        btnPreviousPage.Font = new Font("Poppins", 8f);
        btnPreviousPage.ForeColor = Color.FromArgb(51, 65, 85);
        btnPreviousPage.Location = new Point(1670, 954);
        btnPreviousPage.Name = "btnPreviousPage";
        btnPreviousPage.Size = new Size(82, 29);
        btnPreviousPage.TabIndex = 11;
        btnPreviousPage.Text = "Previous";
        btnPreviousPage.UseVisualStyleBackColor = false;
        // 
        // lblPageInfo
        // 
        lblPageInfo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        lblPageInfo.Font = new Font("Poppins", 7.5f);
        lblPageInfo.ForeColor = Color.FromArgb(71, 85, 105);
        lblPageInfo.Location = new Point(1758, 954);
        lblPageInfo.Name = "lblPageInfo";
        lblPageInfo.Size = new Size(88, 29);
        lblPageInfo.TabIndex = 12;
        lblPageInfo.Text = "Page 1 of 1";
        lblPageInfo.TextAlign = ContentAlignment.MiddleCenter;
        // 
        // btnNextPage
        // 
        btnNextPage.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        btnNextPage.BackColor = Color.White;
        btnNextPage.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
        btnNextPage.FlatStyle = FlatStyle.Flat;
        btnNextPage.Font = new Font("Poppins", 8f);
        btnNextPage.ForeColor = Color.FromArgb(51, 65, 85);
        btnNextPage.Location = new Point(1854, 954);
        btnNextPage.Name = "btnNextPage";
        btnNextPage.Size = new Size(72, 29);
        btnNextPage.TabIndex = 13;
        btnNextPage.Text = "Next";
        btnNextPage.UseVisualStyleBackColor = false;
        // 
        // UcSharedAccessDetails
        // 
        AutoScaleDimensions = new SizeF(7f, 19f);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(248, 250, 253);
        Controls.Add(pnlCard);
        Controls.Add(pnlHeader);
        Font = new Font("Poppins", 8.5f);
        Name = "UcSharedAccessDetails";
        Size = new Size(1050, 610);
        pnlHeader.ResumeLayout(false);
        pnlHeader.PerformLayout();
        pnlCard.ResumeLayout(false);
        pnlCard.PerformLayout();
        ((ISupportInitialize)dgvPermissions).EndInit();
        ResumeLayout(false);
    }

    /// <summary>
    /// Draws the card's one-pixel outline; width and height shrink by 1 so the right and bottom
    /// lines fall inside the client area.
    /// </summary>
    private void PanelBorder_Paint(object? sender, PaintEventArgs e)
    {
        if (sender is not Panel panel) return;
        using var pen = new Pen(Color.FromArgb(148, 163, 184));
        var r = panel.ClientRectangle;
        r.Width -= 1;
        r.Height -= 1;
        e.Graphics.DrawRectangle(pen, r);
    }

    /// <summary>
    /// Row shape bound to the grid; a renamed property must be renamed in its column's
    /// DataPropertyName too, and each value starts as an empty string.
    /// </summary>
    private sealed class PermissionRow
    {
        public string PrincipalName { get; set; } = "";
        public string PrincipalType { get; set; } = "";
        public string SharePermission { get; set; } = "";
        public string NtfsPermission { get; set; } = "";
        public string EffectiveAccess { get; set; } = "";
    }
}
