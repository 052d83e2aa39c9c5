using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using GalroZo.Admin.Services;
using GalroZo.Shared.Models;

namespace GalroZo.Admin.Controls;

/// <summary>
/// Lists the files of one scan job: every file processed, or only the files with built-in PII
/// findings. Double-clicking a file asks for its details.
/// </summary>
public class UcScanFiles : UserControl
{
    private readonly HttpClient _httpClient;
    private readonly ScannedFileClient _scannedFileClient;

    private Guid _agentId;
    private string _agentName = string.Empty;
    private Guid _scanJobId;
    private string _startedDisplay = string.Empty;
    private string _completedDisplay = string.Empty;
    private bool _piiOnly;

    private IContainer? components;
    private Button btnBack;
    private Label lblTitle;
    private Label lblDescription;
    private Label lblFileCount;
    private DataGridView dgvFiles;

    public UcScanFiles()
    {
        InitializeComponent();

        _httpClient = new HttpClient();
        _scannedFileClient = new ScannedFileClient(_httpClient);

        btnBack.Click += (_, _) => BackRequested?.Invoke(this, EventArgs.Empty);
        dgvFiles.CellDoubleClick += dgvFiles_CellDoubleClick;
        Load += UcScanFiles_Load;
    }

    public event EventHandler? BackRequested;
    public event EventHandler<ScannedFileDetailsRequestedEventArgs>? ScannedFileDetailsRequested;

    /// <summary>
    /// Must be called before the control is first shown, since Load fires once.
    /// </summary>
    public void SetScan(Guid agentId, string agentName, Guid scanJobId, string startedDisplay, string completedDisplay, bool piiOnly)
    {
        _agentId = agentId;
        _agentName = agentName;
        _scanJobId = scanJobId;
        _startedDisplay = startedDisplay;
        _completedDisplay = completedDisplay;
        _piiOnly = piiOnly;
    }

    private async void UcScanFiles_Load(object? sender, EventArgs e)
    {
        lblTitle.Text = _piiOnly ? "PII Files" : "Files Processed";
        lblDescription.Text = $"Agent: {_agentName}   |   Started: {_startedDisplay}   |   Completed: {_completedDisplay}";
        await LoadFilesAsync();
    }

    private async Task LoadFilesAsync()
    {
        try
        {
            List<ScannedFile> files = _piiOnly
                ? await _scannedFileClient.GetBuiltInPiiFilesAsync(UcSettings.ServerUrl, _scanJobId)
                : await _scannedFileClient.GetScannedFilesAsync(UcSettings.ServerUrl, _scanJobId);

            dgvFiles.DataSource = files;
            lblFileCount.Text = files.Count == 1 ? "1 file" : $"{files.Count} files";
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                "Unable to load the scan's files.\r\n\r\n" + ex.Message,
                "Scan Files Error",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
    }

    private void dgvFiles_CellDoubleClick(object? sender, DataGridViewCellEventArgs e)
    {
        if (e.RowIndex < 0 || dgvFiles.Rows[e.RowIndex].DataBoundItem is not ScannedFile file)
        {
            return;
        }

        ScannedFileDetailsRequested?.Invoke(this, new ScannedFileDetailsRequestedEventArgs(
            file, _agentId, _agentName, _scanJobId, _startedDisplay, _completedDisplay));
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            components?.Dispose();
            _httpClient.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        btnBack = new Button();
        lblTitle = new Label();
        lblDescription = new Label();
        lblFileCount = new Label();
        dgvFiles = new DataGridView();

        ((ISupportInitialize)dgvFiles).BeginInit();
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
        lblTitle.Text = "Files Processed";

        lblDescription.AutoSize = true;
        lblDescription.Font = new Font("Poppins", 9F);
        lblDescription.ForeColor = Color.FromArgb(100, 116, 139);
        lblDescription.Location = new Point(132, 58);
        lblDescription.Name = "lblDescription";

        lblFileCount.Font = new Font("Poppins", 8.5F, FontStyle.Bold);
        lblFileCount.ForeColor = Color.FromArgb(71, 85, 105);
        lblFileCount.Location = new Point(785, 62);
        lblFileCount.Name = "lblFileCount";
        lblFileCount.Size = new Size(185, 25);
        lblFileCount.Text = "0 files";
        lblFileCount.TextAlign = ContentAlignment.MiddleRight;

        dgvFiles.AllowUserToAddRows = false;
        dgvFiles.AllowUserToDeleteRows = false;
        dgvFiles.AllowUserToResizeRows = false;
        dgvFiles.AutoGenerateColumns = false;
        dgvFiles.BackgroundColor = Color.White;
        dgvFiles.BorderStyle = BorderStyle.FixedSingle;
        dgvFiles.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
        dgvFiles.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
        dgvFiles.ColumnHeadersHeight = 40;
        dgvFiles.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        dgvFiles.ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle
        {
            BackColor = Color.FromArgb(239, 246, 255),
            ForeColor = Color.FromArgb(17, 24, 39),
            Font = new Font("Poppins", 8F, FontStyle.Bold),
            Alignment = DataGridViewContentAlignment.MiddleLeft,
            Padding = new Padding(8, 0, 5, 0),
            SelectionBackColor = Color.FromArgb(239, 246, 255),
            SelectionForeColor = Color.FromArgb(17, 24, 39)
        };
        dgvFiles.DefaultCellStyle = new DataGridViewCellStyle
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
        dgvFiles.EnableHeadersVisualStyles = false;
        dgvFiles.GridColor = Color.FromArgb(226, 232, 240);
        dgvFiles.Location = new Point(30, 95);
        dgvFiles.Name = "dgvFiles";
        dgvFiles.ReadOnly = true;
        dgvFiles.RowHeadersVisible = false;
        dgvFiles.RowTemplate.Height = 36;
        dgvFiles.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvFiles.Size = new Size(940, 430);
        dgvFiles.Columns.Add(new DataGridViewTextBoxColumn { Name = "colFileName", HeaderText = "File Name", DataPropertyName = "FileName", Width = 180 });
        dgvFiles.Columns.Add(new DataGridViewTextBoxColumn { Name = "colFilePath", HeaderText = "Full File Path", DataPropertyName = "FilePath", Width = 380 });
        dgvFiles.Columns.Add(new DataGridViewTextBoxColumn { Name = "colType", HeaderText = "Type", DataPropertyName = "FileExtension", Width = 70 });
        dgvFiles.Columns.Add(new DataGridViewTextBoxColumn { Name = "colStatus", HeaderText = "Status", DataPropertyName = "ProcessingStatus", Width = 110 });
        dgvFiles.Columns.Add(new DataGridViewTextBoxColumn { Name = "colFindings", HeaderText = "Findings", DataPropertyName = "FindingsCount", Width = 90 });
        dgvFiles.Columns.Add(new DataGridViewTextBoxColumn { Name = "colError", HeaderText = "Error", DataPropertyName = "ErrorMessage", Width = 200 });

        Controls.Add(btnBack);
        Controls.Add(lblTitle);
        Controls.Add(lblDescription);
        Controls.Add(lblFileCount);
        Controls.Add(dgvFiles);

        AutoScaleMode = AutoScaleMode.None;
        BackColor = Color.FromArgb(248, 250, 252);
        Font = new Font("Poppins", 9F);
        Name = "UcScanFiles";
        Size = new Size(1000, 560);

        ((ISupportInitialize)dgvFiles).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
}
