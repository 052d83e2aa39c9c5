namespace GalroZo.Admin.Controls;

partial class UcScannedFileDetails
{
    private System.ComponentModel.IContainer? components = null;

    private TableLayoutPanel tlpMain = null!;
    private Panel pnlHeader = null!;
    private Label lblTitle = null!;
    private Label lblDescription = null!;
    private FlowLayoutPanel pnlBackHost = null!;
    private Button btnBack = null!;
    private Panel pnlInfoCard = null!;
    private Label lblAgentCaption = null!;
    private Label lblAgentNameValue = null!;
    private Label lblScanStartedCaption = null!;
    private Label lblScanStartedValue = null!;
    private Label lblScanCompletedCaption = null!;
    private Label lblScanCompletedValue = null!;
    private Label lblPathCaption = null!;
    private Label lblPathValue = null!;
    private Label lblTypeCaption = null!;
    private Label lblTypeValue = null!;
    private Label lblSizeCaption = null!;
    private Label lblSizeValue = null!;
    private Label lblLastModifiedCaption = null!;
    private Label lblLastModifiedValue = null!;
    private Label lblStatusCaption = null!;
    private Label lblStatusValue = null!;
    private Label lblProcessedOnCaption = null!;
    private Label lblProcessedOnValue = null!;
    private Label lblExtractedTextCaption = null!;
    private Label lblExtractedTextValue = null!;
    private Label lblPiiCaption = null!;
    private Label lblPiiCountValue = null!;
    private Label lblCustomCaption = null!;
    private Label lblCustomCountValue = null!;
    private Label lblFindingsCaption = null!;
    private Label lblFindingsValue = null!;
    private Label lblUnprocessedCaption = null!;
    private Label lblUnprocessedValue = null!;
    private Panel pnlFindingsCard = null!;
    private Label lblFindingsTitle = null!;
    private Label lblFindingsDescription = null!;
    private DataGridView dgvFindings = null!;
    private Panel pnlReasonCard = null!;
    private Label lblReasonTitle = null!;
    private Label lblReasonDescription = null!;
    private TextBox txtReason = null!;
    private Panel pnlContextCard = null!;
    private Panel pnlFileCard = null!;
    private Panel pnlSummaryCard = null!;
    private Label lblFileNameCaption = null!;
    private Label lblFileNameValue = null!;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        tlpMain = new TableLayoutPanel();
        pnlHeader = new Panel();
        lblTitle = new Label();
        lblDescription = new Label();
        pnlBackHost = new FlowLayoutPanel();
        btnBack = new Button();
        pnlInfoCard = new Panel();
        lblAgentCaption = new Label();
        lblAgentNameValue = new Label();
        lblScanStartedCaption = new Label();
        lblScanStartedValue = new Label();
        lblScanCompletedCaption = new Label();
        lblScanCompletedValue = new Label();
        lblPathCaption = new Label();
        lblPathValue = new Label();
        lblTypeCaption = new Label();
        lblTypeValue = new Label();
        lblSizeCaption = new Label();
        lblSizeValue = new Label();
        lblLastModifiedCaption = new Label();
        lblLastModifiedValue = new Label();
        lblStatusCaption = new Label();
        lblStatusValue = new Label();
        lblProcessedOnCaption = new Label();
        lblProcessedOnValue = new Label();
        lblExtractedTextCaption = new Label();
        lblExtractedTextValue = new Label();
        lblPiiCaption = new Label();
        lblPiiCountValue = new Label();
        lblCustomCaption = new Label();
        lblCustomCountValue = new Label();
        lblFindingsCaption = new Label();
        lblFindingsValue = new Label();
        lblUnprocessedCaption = new Label();
        lblUnprocessedValue = new Label();
        pnlFindingsCard = new Panel();
        lblFindingsTitle = new Label();
        lblFindingsDescription = new Label();
        dgvFindings = new DataGridView();
        pnlReasonCard = new Panel();
        lblReasonTitle = new Label();
        lblReasonDescription = new Label();
        txtReason = new TextBox();
        pnlContextCard = new Panel();
        pnlFileCard = new Panel();
        pnlSummaryCard = new Panel();
        lblFileNameCaption = new Label();
        lblFileNameValue = new Label();
        tlpMain.SuspendLayout();
        pnlHeader.SuspendLayout();
        pnlBackHost.SuspendLayout();
        pnlInfoCard.SuspendLayout();
        pnlFindingsCard.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)dgvFindings).BeginInit();
        pnlReasonCard.SuspendLayout();
        SuspendLayout();
        // 
        // tlpMain
        // 
        tlpMain.ColumnCount = 1;
        tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tlpMain.Dock = DockStyle.Fill;
        tlpMain.Padding = new Padding(22, 8, 22, 10);
        tlpMain.RowCount = 4;
        tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 54F));
        tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 126F));
        tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 108F));
        tlpMain.Controls.Add(pnlHeader, 0, 0);
        tlpMain.Controls.Add(pnlInfoCard, 0, 1);
        tlpMain.Controls.Add(pnlFindingsCard, 0, 2);
        tlpMain.Controls.Add(pnlReasonCard, 0, 3);
        // 
        // pnlHeader
        // 
        pnlHeader.Dock = DockStyle.Fill;
        pnlHeader.Margin = new Padding(0, 0, 0, 5);
        pnlHeader.Controls.Add(lblTitle);
        pnlHeader.Controls.Add(lblDescription);
        pnlHeader.Controls.Add(pnlBackHost);
        // 
        // lblTitle
        // 
        lblTitle.AutoSize = true;
        lblTitle.Font = new Font("Poppins", 15F, FontStyle.Bold);
        lblTitle.ForeColor = Color.FromArgb(15, 23, 42);
        lblTitle.Location = new Point(5, 0);
        lblTitle.Name = "lblTitle";
        lblTitle.Text = "File Details";
        // 
        // lblDescription
        // 
        lblDescription.AutoSize = true;
        lblDescription.Font = new Font("Poppins", 7.8F, FontStyle.Regular);
        lblDescription.ForeColor = Color.FromArgb(100, 116, 139);
        lblDescription.Location = new Point(7, 31);
        lblDescription.Name = "lblDescription";
        lblDescription.Text = "Review the file, scan context and sensitive information detected.";
        // 
        // pnlBackHost
        // 
        pnlBackHost.Dock = DockStyle.Right;
        pnlBackHost.FlowDirection = FlowDirection.LeftToRight;
        pnlBackHost.Name = "pnlBackHost";
        pnlBackHost.Padding = new Padding(8, 2, 0, 0);
        pnlBackHost.Size = new Size(112, 48);
        pnlBackHost.WrapContents = false;
        pnlBackHost.Controls.Add(btnBack);
        // 
        // btnBack
        // 
        btnBack.BackColor = Color.White;
        btnBack.Cursor = Cursors.Hand;
        btnBack.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
        btnBack.FlatAppearance.MouseDownBackColor = Color.FromArgb(241, 245, 249);
        btnBack.FlatAppearance.MouseOverBackColor = Color.FromArgb(248, 250, 252);
        btnBack.FlatStyle = FlatStyle.Flat;
        btnBack.Font = new Font("Poppins", 8.2F, FontStyle.Regular);
        btnBack.ForeColor = Color.FromArgb(51, 65, 85);
        btnBack.Margin = new Padding(0);
        btnBack.Name = "btnBack";
        btnBack.Size = new Size(96, 32);
        btnBack.TabIndex = 0;
        btnBack.Text = "← Back";
        btnBack.UseVisualStyleBackColor = false;
        // 
        // pnlInfoCard
        // 
        pnlInfoCard.BackColor = Color.White;
        pnlInfoCard.BorderStyle = BorderStyle.FixedSingle;
        pnlInfoCard.Dock = DockStyle.Fill;
        pnlInfoCard.Margin = new Padding(0, 0, 0, 8);
        AddPair(pnlInfoCard, lblAgentCaption, lblAgentNameValue, "Agent:", 18, 5, 60, 205, true);
        AddPair(pnlInfoCard, lblScanStartedCaption, lblScanStartedValue, "Scan Started:", 310, 5, 92, 185, false);
        AddPair(pnlInfoCard, lblScanCompletedCaption, lblScanCompletedValue, "Scan Completed:", 600, 5, 106, 160, false);
        AddPair(pnlInfoCard, lblPathCaption, lblPathValue, "Path:", 18, 34, 42, 775, false);
        AddPair(pnlInfoCard, lblTypeCaption, lblTypeValue, "Type:", 18, 63, 42, 58, false);
        AddPair(pnlInfoCard, lblSizeCaption, lblSizeValue, "Size:", 130, 63, 38, 74, false);
        AddPair(pnlInfoCard, lblLastModifiedCaption, lblLastModifiedValue, "Modified:", 260, 63, 66, 142, false);
        AddPair(pnlInfoCard, lblStatusCaption, lblStatusValue, "Status:", 488, 63, 52, 90, true);
        AddPair(pnlInfoCard, lblProcessedOnCaption, lblProcessedOnValue, "Processed:", 648, 63, 74, 138, false);
        AddPair(pnlInfoCard, lblExtractedTextCaption, lblExtractedTextValue, "Text Length:", 18, 92, 78, 72, false);
        AddPair(pnlInfoCard, lblPiiCaption, lblPiiCountValue, "PII:", 200, 92, 30, 42, true);
        AddPair(pnlInfoCard, lblCustomCaption, lblCustomCountValue, "Custom:", 305, 92, 58, 42, true);
        AddPair(pnlInfoCard, lblFindingsCaption, lblFindingsValue, "Total Findings:", 445, 92, 94, 42, true);
        AddPair(pnlInfoCard, lblUnprocessedCaption, lblUnprocessedValue, "Unprocessed:", 635, 92, 90, 90, true);
        // 
        // pnlFindingsCard
        // 
        pnlFindingsCard.BackColor = Color.White;
        pnlFindingsCard.BorderStyle = BorderStyle.FixedSingle;
        pnlFindingsCard.Dock = DockStyle.Fill;
        pnlFindingsCard.Margin = new Padding(0, 0, 0, 8);
        pnlFindingsCard.Controls.Add(lblFindingsTitle);
        pnlFindingsCard.Controls.Add(lblFindingsDescription);
        pnlFindingsCard.Controls.Add(dgvFindings);
        // 
        // lblFindingsTitle
        // 
        lblFindingsTitle.AutoSize = true;
        lblFindingsTitle.Font = new Font("Poppins", 9.4F, FontStyle.Bold);
        lblFindingsTitle.ForeColor = Color.FromArgb(15, 23, 42);
        lblFindingsTitle.Location = new Point(16, 8);
        lblFindingsTitle.Name = "lblFindingsTitle";
        lblFindingsTitle.Text = "Detected PII / Custom PII";
        // 
        // lblFindingsDescription
        // 
        lblFindingsDescription.AutoSize = true;
        lblFindingsDescription.Font = new Font("Poppins", 7.6F, FontStyle.Regular);
        lblFindingsDescription.ForeColor = Color.FromArgb(100, 116, 139);
        lblFindingsDescription.Location = new Point(18, 29);
        lblFindingsDescription.Name = "lblFindingsDescription";
        lblFindingsDescription.Text = "Sensitive information identified in this file.";
        // 
        // dgvFindings
        // 
        dgvFindings.AllowUserToAddRows = false;
        dgvFindings.AllowUserToDeleteRows = false;
        dgvFindings.AllowUserToResizeRows = false;
        dgvFindings.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        dgvFindings.BackgroundColor = Color.White;
        dgvFindings.BorderStyle = BorderStyle.None;
        dgvFindings.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
        dgvFindings.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
        dgvFindings.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(219, 234, 254);
        dgvFindings.ColumnHeadersDefaultCellStyle.Font = new Font("Poppins", 8F, FontStyle.Bold);
        dgvFindings.ColumnHeadersDefaultCellStyle.ForeColor = Color.FromArgb(15, 23, 42);
        dgvFindings.ColumnHeadersDefaultCellStyle.SelectionBackColor = Color.FromArgb(219, 234, 254);
        dgvFindings.ColumnHeadersDefaultCellStyle.SelectionForeColor = Color.FromArgb(15, 23, 42);
        dgvFindings.ColumnHeadersHeight = 34;
        dgvFindings.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        dgvFindings.DefaultCellStyle.BackColor = Color.White;
        dgvFindings.DefaultCellStyle.Font = new Font("Poppins", 8F, FontStyle.Regular);
        dgvFindings.DefaultCellStyle.ForeColor = Color.FromArgb(51, 65, 85);
        dgvFindings.DefaultCellStyle.SelectionBackColor = Color.FromArgb(239, 246, 255);
        dgvFindings.DefaultCellStyle.SelectionForeColor = Color.FromArgb(30, 41, 59);
        dgvFindings.EnableHeadersVisualStyles = false;
        dgvFindings.GridColor = Color.FromArgb(226, 232, 240);
        dgvFindings.Location = new Point(16, 48);
        dgvFindings.MultiSelect = false;
        dgvFindings.Name = "dgvFindings";
        dgvFindings.ReadOnly = true;
        dgvFindings.RowHeadersVisible = false;
        dgvFindings.RowTemplate.Height = 34;
        dgvFindings.ScrollBars = ScrollBars.Vertical;
        dgvFindings.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvFindings.Size = new Size(826, 160);
        dgvFindings.TabIndex = 0;
        // 
        // pnlReasonCard
        // 
        pnlReasonCard.BackColor = Color.White;
        pnlReasonCard.BorderStyle = BorderStyle.FixedSingle;
        pnlReasonCard.Dock = DockStyle.Fill;
        pnlReasonCard.Margin = new Padding(0);
        pnlReasonCard.Controls.Add(lblReasonTitle);
        pnlReasonCard.Controls.Add(lblReasonDescription);
        pnlReasonCard.Controls.Add(txtReason);
        // 
        // lblReasonTitle
        // 
        lblReasonTitle.AutoSize = true;
        lblReasonTitle.Font = new Font("Poppins", 8.8F, FontStyle.Bold);
        lblReasonTitle.ForeColor = Color.FromArgb(15, 23, 42);
        lblReasonTitle.Location = new Point(16, 7);
        lblReasonTitle.Name = "lblReasonTitle";
        lblReasonTitle.Text = "Processing Error / Reason";
        // 
        // lblReasonDescription
        // 
        lblReasonDescription.AutoSize = true;
        lblReasonDescription.Font = new Font("Poppins", 7.4F, FontStyle.Regular);
        lblReasonDescription.ForeColor = Color.FromArgb(100, 116, 139);
        lblReasonDescription.Location = new Point(18, 28);
        lblReasonDescription.Name = "lblReasonDescription";
        lblReasonDescription.Text = "If this file could not be fully processed, the reason or diagnostic message appears below.";
        // 
        // txtReason
        // 
        txtReason.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        txtReason.BackColor = Color.FromArgb(248, 250, 252);
        txtReason.BorderStyle = BorderStyle.FixedSingle;
        txtReason.Font = new Font("Poppins", 7.8F, FontStyle.Regular);
        txtReason.ForeColor = Color.FromArgb(51, 65, 85);
        txtReason.Location = new Point(18, 49);
        txtReason.Multiline = true;
        txtReason.Name = "txtReason";
        txtReason.ReadOnly = true;
        txtReason.ScrollBars = ScrollBars.Vertical;
        txtReason.Size = new Size(824, 42);
        txtReason.TabIndex = 1;
        txtReason.Text = "-";
        txtReason.WordWrap = true;
        // 
        // hidden legacy controls
        // 
        pnlContextCard.Visible = false;
        pnlFileCard.Visible = false;
        pnlSummaryCard.Visible = false;
        lblFileNameCaption.Visible = false;
        lblFileNameValue.Visible = false;
        // 
        // UcScannedFileDetails
        // 
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(248, 250, 252);
        Controls.Add(tlpMain);
        Font = new Font("Poppins", 9F, FontStyle.Regular);
        MinimumSize = new Size(760, 500);
        Name = "UcScannedFileDetails";
        Size = new Size(910, 560);
        tlpMain.ResumeLayout(false);
        pnlHeader.ResumeLayout(false);
        pnlHeader.PerformLayout();
        pnlBackHost.ResumeLayout(false);
        pnlInfoCard.ResumeLayout(false);
        pnlInfoCard.PerformLayout();
        pnlFindingsCard.ResumeLayout(false);
        pnlFindingsCard.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)dgvFindings).EndInit();
        pnlReasonCard.ResumeLayout(false);
        pnlReasonCard.PerformLayout();
        ResumeLayout(false);
    }

    private static void AddPair(
        Control parent,
        Label caption,
        Label value,
        string captionText,
        int x,
        int y,
        int captionWidth,
        int valueWidth,
        bool emphasizeValue)
    {
        caption.AutoSize = false;
        caption.Font = new Font("Poppins", 7.5F, FontStyle.Bold);
        caption.ForeColor = Color.FromArgb(71, 85, 105);
        caption.Location = new Point(x, y);
        caption.Size = new Size(captionWidth, 23);
        caption.Text = captionText;
        caption.TextAlign = ContentAlignment.MiddleLeft;

        value.AutoEllipsis = true;
        value.AutoSize = false;
        value.Font = new Font("Poppins", emphasizeValue ? 8.5F : 8.1F, emphasizeValue ? FontStyle.Bold : FontStyle.Regular);
        value.ForeColor = Color.FromArgb(30, 41, 59);
        value.Location = new Point(x + captionWidth, y);
        value.Size = new Size(valueWidth, 23);
        value.Text = "-";
        value.TextAlign = ContentAlignment.MiddleLeft;

        parent.Controls.Add(caption);
        parent.Controls.Add(value);
    }
}
