using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GalroZo.Shared.Models;

namespace GalroZo.Admin.Controls;

/// <summary>
/// Lists the shared folders of one agent's latest shared-access scan. Double-clicking a share asks
/// for its permissions.
/// </summary>
public class UcSharedAccessShares : UserControl
{
    private string _agentName = string.Empty;
    private string _machineName = string.Empty;
    private SharedAccessScanResponse? _scan;

    private IContainer? components;
    private Button btnBack;
    private Label lblTitle;
    private Label lblDescription;
    private Label lblShareCount;
    private DataGridView dgvShares;

    public UcSharedAccessShares()
    {
        InitializeComponent();

        btnBack.Click += (_, _) => BackRequested?.Invoke(this, EventArgs.Empty);
        dgvShares.CellDoubleClick += dgvShares_CellDoubleClick;
        Load += UcSharedAccessShares_Load;
    }

    public event EventHandler? BackRequested;
    public event EventHandler<SharedAccessShareResponse>? ShareRequested;

    /// <summary>
    /// Must be called before the control is first shown, since Load fires once. A null scan means
    /// the agent has reported none yet.
    /// </summary>
    public void SetScan(string agentName, string machineName, SharedAccessScanResponse? scan)
    {
        _agentName = agentName;
        _machineName = machineName;
        _scan = scan;
    }

    private void UcSharedAccessShares_Load(object? sender, EventArgs e)
    {
        lblDescription.Text = _scan == null
            ? $"Agent: {_agentName}   |   Machine: {_machineName}   |   No shared-access scan has been received yet."
            : $"Agent: {_agentName}   |   Machine: {_machineName}   |   Scanned: {_scan.ScannedAtUtc.ToLocalTime():dd MMM yyyy HH:mm}";
        var shares = _scan?.Shares ?? new List<SharedAccessShareResponse>();
        dgvShares.DataSource = shares;
        lblShareCount.Text = shares.Count == 1 ? "1 shared folder" : $"{shares.Count} shared folders";
    }

    private void dgvShares_CellDoubleClick(object? sender, DataGridViewCellEventArgs e)
    {
        if (e.RowIndex >= 0 && dgvShares.Rows[e.RowIndex].DataBoundItem is SharedAccessShareResponse share)
        {
            ShareRequested?.Invoke(this, share);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            components?.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        btnBack = new Button();
        lblTitle = new Label();
        lblDescription = new Label();
        lblShareCount = new Label();
        dgvShares = new DataGridView();

        ((ISupportInitialize)dgvShares).BeginInit();
        SuspendLayout();

        btnBack.BackColor = Color.White;
        btnBack.Cursor = Cursors.Hand;
        btnBack.FlatStyle = FlatStyle.Flat;
        btnBack.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
        btnBack.Font = new Font("Poppins", 8.5F);
        btnBack.ForeColor = Color.FromArgb(51, 65, 85);
        btnBack.Location = new Point(30, 20);
        btnBack.Name = "btnBack";
        btnBack.Size = new Size(82, 32);
        btnBack.Text = "← Back";
        btnBack.UseVisualStyleBackColor = false;

        lblTitle.AutoSize = true;
        lblTitle.Font = new Font("Poppins", 18F, FontStyle.Bold);
        lblTitle.ForeColor = Color.FromArgb(17, 24, 39);
        lblTitle.Location = new Point(130, 18);
        lblTitle.Name = "lblTitle";
        lblTitle.Text = "Shared Folders";

        lblDescription.AutoSize = true;
        lblDescription.Font = new Font("Poppins", 9F);
        lblDescription.ForeColor = Color.FromArgb(100, 116, 139);
        lblDescription.Location = new Point(132, 58);
        lblDescription.Name = "lblDescription";

        lblShareCount.Font = new Font("Poppins", 8.5F, FontStyle.Bold);
        lblShareCount.ForeColor = Color.FromArgb(71, 85, 105);
        lblShareCount.Location = new Point(785, 62);
        lblShareCount.Name = "lblShareCount";
        lblShareCount.Size = new Size(185, 25);
        lblShareCount.Text = "0 shared folders";
        lblShareCount.TextAlign = ContentAlignment.MiddleRight;

        dgvShares.AllowUserToAddRows = false;
        dgvShares.AllowUserToDeleteRows = false;
        dgvShares.AllowUserToResizeRows = false;
        dgvShares.AutoGenerateColumns = false;
        dgvShares.BackgroundColor = Color.White;
        dgvShares.BorderStyle = BorderStyle.FixedSingle;
        dgvShares.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
        dgvShares.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
        dgvShares.ColumnHeadersHeight = 40;
        dgvShares.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        dgvShares.ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle
        {
            BackColor = Color.FromArgb(239, 246, 255),
            ForeColor = Color.FromArgb(17, 24, 39),
            Font = new Font("Poppins", 8F, FontStyle.Bold),
            Alignment = DataGridViewContentAlignment.MiddleLeft,
            Padding = new Padding(8, 0, 5, 0),
            SelectionBackColor = Color.FromArgb(239, 246, 255),
            SelectionForeColor = Color.FromArgb(17, 24, 39)
        };
        dgvShares.DefaultCellStyle = new DataGridViewCellStyle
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
        dgvShares.EnableHeadersVisualStyles = false;
        dgvShares.GridColor = Color.FromArgb(226, 232, 240);
        dgvShares.Location = new Point(30, 95);
        dgvShares.Name = "dgvShares";
        dgvShares.ReadOnly = true;
        dgvShares.RowHeadersVisible = false;
        dgvShares.RowTemplate.Height = 36;
        dgvShares.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvShares.Size = new Size(940, 430);
        dgvShares.Columns.Add(new DataGridViewTextBoxColumn { Name = "colShareName", HeaderText = "Share Name", DataPropertyName = "ShareName", Width = 220 });
        dgvShares.Columns.Add(new DataGridViewTextBoxColumn { Name = "colLocalPath", HeaderText = "Local Path", DataPropertyName = "LocalPath", Width = 380 });
        dgvShares.Columns.Add(new DataGridViewTextBoxColumn { Name = "colUncPath", HeaderText = "UNC Path", DataPropertyName = "UncPath", Width = 330 });

        Controls.Add(btnBack);
        Controls.Add(lblTitle);
        Controls.Add(lblDescription);
        Controls.Add(lblShareCount);
        Controls.Add(dgvShares);

        AutoScaleMode = AutoScaleMode.None;
        BackColor = Color.FromArgb(248, 250, 252);
        Font = new Font("Poppins", 9F);
        Name = "UcSharedAccessShares";
        Size = new Size(1000, 560);

        ((ISupportInitialize)dgvShares).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
}
