using System.Windows.Forms;

namespace GalroZo.Admin.Controls
{
    public partial class UcMonthlyScanHistory
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblTitle;
        private Label lblDescription;
        private Label lblAgentCaption;
        private Label lblAgentName;
        private Label lblMonthCaption;
        private Label lblMonthName;
        private Button btnBack;
        private Panel pnlHistoryCard;
        private DataGridView dgvMonthlyHistory;
        private Button btnRefresh;
        private Button btnPrevious;
        private Button btnCurrentPage;
        private Button btnNext;
        private Label lblPageInfo;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            lblTitle = new Label();
            lblDescription = new Label();
            lblAgentCaption = new Label();
            lblAgentName = new Label();
            lblMonthCaption = new Label();
            lblMonthName = new Label();
            btnBack = new Button();
            pnlHistoryCard = new Panel();
            dgvMonthlyHistory = new DataGridView();
            btnRefresh = new Button();
            btnPrevious = new Button();
            btnCurrentPage = new Button();
            btnNext = new Button();
            lblPageInfo = new Label();

            ((System.ComponentModel.ISupportInitialize)dgvMonthlyHistory).BeginInit();
            pnlHistoryCard.SuspendLayout();
            SuspendLayout();

            // Header
            lblTitle.AutoSize = true;
            lblTitle.Font = new System.Drawing.Font("Poppins", 15F, System.Drawing.FontStyle.Bold);
            lblTitle.ForeColor = System.Drawing.Color.FromArgb(15, 23, 42);
            lblTitle.Location = new System.Drawing.Point(20, 32);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new System.Drawing.Size(224, 36);
            lblTitle.TabIndex = 0;
            lblTitle.Text = "Monthly Scan History";

            lblDescription.AutoSize = true;
            lblDescription.Font = new System.Drawing.Font("Poppins", 8.5F, System.Drawing.FontStyle.Regular);
            lblDescription.ForeColor = System.Drawing.Color.FromArgb(100, 116, 139);
            lblDescription.Location = new System.Drawing.Point(20, 74);
            lblDescription.Name = "lblDescription";
            lblDescription.Size = new System.Drawing.Size(395, 21);
            lblDescription.TabIndex = 1;
            lblDescription.Text = "Review individual scans performed during the selected month.";

            lblAgentCaption.AutoSize = true;
            lblAgentCaption.Font = new System.Drawing.Font("Poppins", 8.5F, System.Drawing.FontStyle.Regular);
            lblAgentCaption.ForeColor = System.Drawing.Color.FromArgb(100, 116, 139);
            lblAgentCaption.Location = new System.Drawing.Point(20, 111);
            lblAgentCaption.Name = "lblAgentCaption";
            lblAgentCaption.Size = new System.Drawing.Size(48, 21);
            lblAgentCaption.TabIndex = 2;
            lblAgentCaption.Text = "Agent:";

            lblAgentName.AutoSize = true;
            lblAgentName.Font = new System.Drawing.Font("Poppins", 8.5F, System.Drawing.FontStyle.Bold);
            lblAgentName.ForeColor = System.Drawing.Color.FromArgb(15, 23, 42);
            lblAgentName.Location = new System.Drawing.Point(80, 111);
            lblAgentName.Name = "lblAgentName";
            lblAgentName.Size = new System.Drawing.Size(15, 21);
            lblAgentName.TabIndex = 3;
            lblAgentName.Text = "-";

            lblMonthCaption.AutoSize = true;
            lblMonthCaption.Font = new System.Drawing.Font("Poppins", 8.5F, System.Drawing.FontStyle.Regular);
            lblMonthCaption.ForeColor = System.Drawing.Color.FromArgb(100, 116, 139);
            lblMonthCaption.Location = new System.Drawing.Point(295, 111);
            lblMonthCaption.Name = "lblMonthCaption";
            lblMonthCaption.Size = new System.Drawing.Size(55, 21);
            lblMonthCaption.TabIndex = 4;
            lblMonthCaption.Text = "Month:";

            lblMonthName.AutoSize = true;
            lblMonthName.Font = new System.Drawing.Font("Poppins", 8.5F, System.Drawing.FontStyle.Bold);
            lblMonthName.ForeColor = System.Drawing.Color.FromArgb(15, 23, 42);
            lblMonthName.Location = new System.Drawing.Point(360, 111);
            lblMonthName.Name = "lblMonthName";
            lblMonthName.Size = new System.Drawing.Size(15, 21);
            lblMonthName.TabIndex = 5;
            lblMonthName.Text = "-";

            // btnBack
            btnBack.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnBack.BackColor = System.Drawing.Color.White;
            btnBack.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(203, 213, 225);
            btnBack.FlatStyle = FlatStyle.Flat;
            btnBack.Font = new System.Drawing.Font("Poppins", 8.5F, System.Drawing.FontStyle.Regular);
            btnBack.ForeColor = System.Drawing.Color.FromArgb(30, 41, 59);
            btnBack.Location = new System.Drawing.Point(784, 38);
            btnBack.Name = "btnBack";
            btnBack.Size = new System.Drawing.Size(70, 34);
            btnBack.TabIndex = 6;
            btnBack.Text = "Back";
            btnBack.UseVisualStyleBackColor = false;

            // History card
            pnlHistoryCard.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlHistoryCard.BackColor = System.Drawing.Color.White;
            pnlHistoryCard.BorderStyle = BorderStyle.FixedSingle;
            pnlHistoryCard.Controls.Add(dgvMonthlyHistory);
            pnlHistoryCard.Controls.Add(btnRefresh);
            pnlHistoryCard.Controls.Add(btnPrevious);
            pnlHistoryCard.Controls.Add(btnCurrentPage);
            pnlHistoryCard.Controls.Add(btnNext);
            pnlHistoryCard.Controls.Add(lblPageInfo);
            pnlHistoryCard.Location = new System.Drawing.Point(20, 148);
            pnlHistoryCard.Name = "pnlHistoryCard";
            pnlHistoryCard.Size = new System.Drawing.Size(858, 396);
            pnlHistoryCard.TabIndex = 7;

            // DataGridView
            dgvMonthlyHistory.AllowUserToAddRows = false;
            dgvMonthlyHistory.AllowUserToDeleteRows = false;
            dgvMonthlyHistory.AllowUserToResizeRows = false;
            dgvMonthlyHistory.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvMonthlyHistory.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvMonthlyHistory.BackgroundColor = System.Drawing.Color.White;
            dgvMonthlyHistory.BorderStyle = BorderStyle.None;
            dgvMonthlyHistory.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dgvMonthlyHistory.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dgvMonthlyHistory.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dgvMonthlyHistory.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(239, 246, 255);
            dgvMonthlyHistory.ColumnHeadersDefaultCellStyle.Font = new System.Drawing.Font("Poppins", 8.5F, System.Drawing.FontStyle.Bold);
            dgvMonthlyHistory.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(15, 23, 42);
            dgvMonthlyHistory.ColumnHeadersDefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(239, 246, 255);
            dgvMonthlyHistory.ColumnHeadersDefaultCellStyle.SelectionForeColor = System.Drawing.Color.FromArgb(15, 23, 42);
            dgvMonthlyHistory.ColumnHeadersHeight = 44;
            dgvMonthlyHistory.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvMonthlyHistory.DefaultCellStyle.BackColor = System.Drawing.Color.White;
            dgvMonthlyHistory.DefaultCellStyle.Font = new System.Drawing.Font("Poppins", 8.5F, System.Drawing.FontStyle.Regular);
            dgvMonthlyHistory.DefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(51, 65, 85);
            dgvMonthlyHistory.DefaultCellStyle.Padding = new Padding(4, 0, 4, 0);
            dgvMonthlyHistory.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(248, 250, 252);
            dgvMonthlyHistory.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.FromArgb(15, 23, 42);
            dgvMonthlyHistory.EnableHeadersVisualStyles = false;
            dgvMonthlyHistory.GridColor = System.Drawing.Color.FromArgb(226, 232, 240);
            dgvMonthlyHistory.Location = new System.Drawing.Point(14, 14);
            dgvMonthlyHistory.MultiSelect = false;
            dgvMonthlyHistory.Name = "dgvMonthlyHistory";
            dgvMonthlyHistory.ReadOnly = true;
            dgvMonthlyHistory.RowHeadersVisible = false;
            dgvMonthlyHistory.RowTemplate.Height = 38;
            dgvMonthlyHistory.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvMonthlyHistory.Size = new System.Drawing.Size(828, 322);
            dgvMonthlyHistory.TabIndex = 0;

            // btnRefresh
            btnRefresh.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnRefresh.BackColor = System.Drawing.Color.White;
            btnRefresh.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(203, 213, 225);
            btnRefresh.FlatStyle = FlatStyle.Flat;
            btnRefresh.Font = new System.Drawing.Font("Poppins", 8F, System.Drawing.FontStyle.Regular);
            btnRefresh.ForeColor = System.Drawing.Color.FromArgb(51, 65, 85);
            btnRefresh.Location = new System.Drawing.Point(14, 348);
            btnRefresh.Name = "btnRefresh";
            btnRefresh.Size = new System.Drawing.Size(82, 32);
            btnRefresh.TabIndex = 1;
            btnRefresh.Text = "Refresh";
            btnRefresh.UseVisualStyleBackColor = false;

            // lblPageInfo
            lblPageInfo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            lblPageInfo.AutoSize = true;
            lblPageInfo.Font = new System.Drawing.Font("Poppins", 7.5F, System.Drawing.FontStyle.Regular);
            lblPageInfo.ForeColor = System.Drawing.Color.FromArgb(100, 116, 139);
            lblPageInfo.Location = new System.Drawing.Point(630, 355);
            lblPageInfo.Name = "lblPageInfo";
            lblPageInfo.Size = new System.Drawing.Size(65, 18);
            lblPageInfo.TabIndex = 2;
            lblPageInfo.Text = "Page 1 of 1";

            // btnPrevious
            btnPrevious.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnPrevious.BackColor = System.Drawing.Color.White;
            btnPrevious.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(203, 213, 225);
            btnPrevious.FlatStyle = FlatStyle.Flat;
            btnPrevious.Font = new System.Drawing.Font("Poppins", 7.5F, System.Drawing.FontStyle.Regular);
            btnPrevious.ForeColor = System.Drawing.Color.FromArgb(51, 65, 85);
            btnPrevious.Location = new System.Drawing.Point(700, 348);
            btnPrevious.Name = "btnPrevious";
            btnPrevious.Size = new System.Drawing.Size(74, 32);
            btnPrevious.TabIndex = 3;
            btnPrevious.Text = "Previous";
            btnPrevious.UseVisualStyleBackColor = false;

            // btnCurrentPage
            btnCurrentPage.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCurrentPage.BackColor = System.Drawing.Color.FromArgb(13, 110, 253);
            btnCurrentPage.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(13, 110, 253);
            btnCurrentPage.FlatStyle = FlatStyle.Flat;
            btnCurrentPage.Font = new System.Drawing.Font("Poppins", 8F, System.Drawing.FontStyle.Bold);
            btnCurrentPage.ForeColor = System.Drawing.Color.White;
            btnCurrentPage.Location = new System.Drawing.Point(780, 348);
            btnCurrentPage.Name = "btnCurrentPage";
            btnCurrentPage.Size = new System.Drawing.Size(40, 32);
            btnCurrentPage.TabIndex = 4;
            btnCurrentPage.Text = "1";
            btnCurrentPage.UseVisualStyleBackColor = false;

            // btnNext
            btnNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnNext.BackColor = System.Drawing.Color.White;
            btnNext.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(203, 213, 225);
            btnNext.FlatStyle = FlatStyle.Flat;
            btnNext.Font = new System.Drawing.Font("Poppins", 8F, System.Drawing.FontStyle.Regular);
            btnNext.ForeColor = System.Drawing.Color.FromArgb(51, 65, 85);
            btnNext.Location = new System.Drawing.Point(826, 348);
            btnNext.Name = "btnNext";
            btnNext.Size = new System.Drawing.Size(30, 32);
            btnNext.TabIndex = 5;
            btnNext.Text = ">";
            btnNext.UseVisualStyleBackColor = false;

            // UcMonthlyScanHistory
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(248, 250, 252);
            Controls.Add(pnlHistoryCard);
            Controls.Add(btnBack);
            Controls.Add(lblMonthName);
            Controls.Add(lblMonthCaption);
            Controls.Add(lblAgentName);
            Controls.Add(lblAgentCaption);
            Controls.Add(lblDescription);
            Controls.Add(lblTitle);
            Name = "UcMonthlyScanHistory";
            Size = new System.Drawing.Size(900, 570);

            ((System.ComponentModel.ISupportInitialize)dgvMonthlyHistory).EndInit();
            pnlHistoryCard.ResumeLayout(false);
            pnlHistoryCard.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
