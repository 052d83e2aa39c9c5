namespace GalroZo.Admin.Controls
{
    partial class UcScanHistory
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Panel pnlScanCard;
        private Label lblTitle;
        private Label lblDescription;
        private TextBox txtAgentSearch;
        private Button btnSearch;
        private Button btnClearSearch;
        private Button btnRefresh;
        private DataGridView dgvScanHistory;
        private Button btnPrevious;
        private Button btnCurrentPage;
        private Button btnNext;
        private Label lblPageInfo;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.lblTitle = new Label();
            this.lblDescription = new Label();
            this.pnlScanCard = new Panel();
            this.txtAgentSearch = new TextBox();
            this.btnSearch = new Button();
            this.btnClearSearch = new Button();
            this.btnRefresh = new Button();
            this.dgvScanHistory = new DataGridView();
            this.btnPrevious = new Button();
            this.btnCurrentPage = new Button();
            this.btnNext = new Button();
            this.lblPageInfo = new Label();

            ((System.ComponentModel.ISupportInitialize)(this.dgvScanHistory)).BeginInit();
            this.SuspendLayout();

            // UcScanHistory
            this.AutoScaleDimensions = new SizeF(7F, 22F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(246, 248, 251);
            this.Font = new Font("Poppins", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.Name = "UcScanHistory";
            this.Size = new Size(1200, 760);

            // outer layout
            var outerLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.Transparent,
                Margin = new Padding(0),
                Padding = new Padding(28, 22, 28, 24),
                ColumnCount = 1,
                RowCount = 2
            };
            outerLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            outerLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 96F));
            outerLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));

            // header
            var headerPanel = new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.Transparent,
                Margin = new Padding(0, 0, 0, 10)
            };

            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new Font("Poppins", 18F, FontStyle.Bold, GraphicsUnit.Point);
            this.lblTitle.ForeColor = Color.FromArgb(17, 24, 39);
            this.lblTitle.Location = new Point(0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Text = "Scan History";

            this.lblDescription.AutoSize = true;
            this.lblDescription.Font = new Font("Poppins", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblDescription.ForeColor = Color.FromArgb(100, 116, 139);
            this.lblDescription.Location = new Point(2, 38);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Text = "View PII, custom PII and unprocessed files discovered across each agent.";

            headerPanel.Controls.Add(this.lblTitle);
            headerPanel.Controls.Add(this.lblDescription);

            // main card
            this.pnlScanCard.Dock = DockStyle.Fill;
            this.pnlScanCard.BackColor = Color.White;
            this.pnlScanCard.BorderStyle = BorderStyle.FixedSingle;
            this.pnlScanCard.Margin = new Padding(0);
            this.pnlScanCard.Padding = new Padding(18, 16, 18, 14);
            this.pnlScanCard.Name = "pnlScanCard";

            var cardLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                Margin = new Padding(0),
                Padding = new Padding(0),
                ColumnCount = 1,
                RowCount = 3
            };
            cardLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            cardLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 48F));
            cardLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            cardLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 52F));

            // top actions
            var topActionsPanel = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false,
                Margin = new Padding(0),
                Padding = new Padding(0)
            };

            this.txtAgentSearch.BorderStyle = BorderStyle.FixedSingle;
            this.txtAgentSearch.Font = new Font("Poppins", 9F);
            this.txtAgentSearch.Margin = new Padding(0, 0, 10, 0);
            this.txtAgentSearch.Name = "txtAgentSearch";
            this.txtAgentSearch.Size = new Size(280, 30);

            ConfigureTopButton(this.btnSearch, "Search", 80);
            this.btnSearch.BackColor = Color.FromArgb(13, 110, 253);
            this.btnSearch.ForeColor = Color.White;
            this.btnSearch.FlatAppearance.BorderColor = Color.FromArgb(13, 110, 253);

            ConfigureTopButton(this.btnClearSearch, "Clear", 72);

            topActionsPanel.Controls.Add(this.txtAgentSearch);
            topActionsPanel.Controls.Add(this.btnSearch);
            topActionsPanel.Controls.Add(this.btnClearSearch);

            // grid
            this.dgvScanHistory.Dock = DockStyle.Fill;
            this.dgvScanHistory.Margin = new Padding(0, 0, 0, 10);
            this.dgvScanHistory.AllowUserToAddRows = false;
            this.dgvScanHistory.AllowUserToDeleteRows = false;
            this.dgvScanHistory.AllowUserToResizeRows = false;
            this.dgvScanHistory.AutoGenerateColumns = false;
            this.dgvScanHistory.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvScanHistory.ScrollBars = ScrollBars.Vertical;
            this.dgvScanHistory.BackgroundColor = Color.White;
            this.dgvScanHistory.BorderStyle = BorderStyle.None;
            this.dgvScanHistory.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgvScanHistory.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            this.dgvScanHistory.EnableHeadersVisualStyles = false;
            this.dgvScanHistory.GridColor = Color.FromArgb(226, 232, 240);
            this.dgvScanHistory.ColumnHeadersHeight = 44;
            this.dgvScanHistory.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvScanHistory.ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle
            {
                BackColor = Color.FromArgb(239, 246, 255),
                ForeColor = Color.FromArgb(17, 24, 39),
                Font = new Font("Poppins", 8.5F, FontStyle.Bold, GraphicsUnit.Point),
                Alignment = DataGridViewContentAlignment.MiddleLeft,
                Padding = new Padding(10, 0, 6, 0),
                SelectionBackColor = Color.FromArgb(239, 246, 255),
                SelectionForeColor = Color.FromArgb(17, 24, 39)
            };
            this.dgvScanHistory.DefaultCellStyle = new DataGridViewCellStyle
            {
                BackColor = Color.White,
                ForeColor = Color.FromArgb(30, 41, 59),
                Font = new Font("Poppins", 8.5F),
                Alignment = DataGridViewContentAlignment.MiddleLeft,
                Padding = new Padding(10, 0, 6, 0),
                SelectionBackColor = Color.FromArgb(219, 234, 254),
                SelectionForeColor = Color.FromArgb(17, 24, 39)
            };
            this.dgvScanHistory.MultiSelect = false;
            this.dgvScanHistory.Name = "dgvScanHistory";
            this.dgvScanHistory.ReadOnly = true;
            this.dgvScanHistory.RowHeadersVisible = false;
            this.dgvScanHistory.RowTemplate.Height = 38;
            this.dgvScanHistory.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            this.dgvScanHistory.Columns.Add(new DataGridViewTextBoxColumn
            {
                HeaderText = "Agent",
                DataPropertyName = "AgentName",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                FillWeight = 180,
                MinimumWidth = 170
            });

            this.dgvScanHistory.Columns.Add(new DataGridViewTextBoxColumn
            {
                HeaderText = "Status",
                DataPropertyName = "Status",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                FillWeight = 90,
                MinimumWidth = 95
            });

            this.dgvScanHistory.Columns.Add(new DataGridViewTextBoxColumn
            {
                HeaderText = "Started",
                DataPropertyName = "StartedOnUtc",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                FillWeight = 150,
                MinimumWidth = 150
            });

            this.dgvScanHistory.Columns.Add(new DataGridViewTextBoxColumn
            {
                HeaderText = "PII",
                DataPropertyName = "BuiltInFindingsCount",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                FillWeight = 65,
                MinimumWidth = 65
            });

            this.dgvScanHistory.Columns.Add(new DataGridViewTextBoxColumn
            {
                HeaderText = "Custom",
                DataPropertyName = "CustomFindingsCount",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                FillWeight = 85,
                MinimumWidth = 80
            });

            this.dgvScanHistory.Columns.Add(new DataGridViewTextBoxColumn
            {
                HeaderText = "Unprocessed Files",
                DataPropertyName = "UnprocessedFilesCount",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                FillWeight = 120,
                MinimumWidth = 130
            });

            // footer: refresh left, pager right
            var footerLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                Margin = new Padding(0),
                Padding = new Padding(0, 6, 0, 0),
                ColumnCount = 2,
                RowCount = 1
            };
            footerLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            footerLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 340F));
            footerLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));

            ConfigureFooterButton(this.btnRefresh, "Refresh", 82);
            this.btnRefresh.Margin = new Padding(0);

            var pagerPanel = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false,
                Margin = new Padding(0),
                Padding = new Padding(0, 2, 0, 0)
            };

            this.lblPageInfo.AutoSize = false;
            this.lblPageInfo.Font = new Font("Poppins", 8F);
            this.lblPageInfo.ForeColor = Color.FromArgb(100, 116, 139);
            this.lblPageInfo.Margin = new Padding(0, 0, 10, 0);
            this.lblPageInfo.Name = "lblPageInfo";
            this.lblPageInfo.Size = new Size(120, 32);
            this.lblPageInfo.Text = "Page 1 of 1";
            this.lblPageInfo.TextAlign = ContentAlignment.MiddleRight;

            ConfigureFooterButton(this.btnPrevious, "Previous", 78);
            ConfigureFooterButton(this.btnCurrentPage, "1", 42);
            this.btnCurrentPage.BackColor = Color.FromArgb(13, 110, 253);
            this.btnCurrentPage.ForeColor = Color.White;
            this.btnCurrentPage.FlatAppearance.BorderColor = Color.FromArgb(13, 110, 253);
            this.btnCurrentPage.Enabled = false;

            ConfigureFooterButton(this.btnNext, "Next", 72);
            this.btnNext.Margin = new Padding(0);

            pagerPanel.Controls.Add(this.lblPageInfo);
            pagerPanel.Controls.Add(this.btnPrevious);
            pagerPanel.Controls.Add(this.btnCurrentPage);
            pagerPanel.Controls.Add(this.btnNext);

            footerLayout.Controls.Add(this.btnRefresh, 0, 0);
            footerLayout.Controls.Add(pagerPanel, 1, 0);

            cardLayout.Controls.Add(topActionsPanel, 0, 0);
            cardLayout.Controls.Add(this.dgvScanHistory, 0, 1);
            cardLayout.Controls.Add(footerLayout, 0, 2);

            this.pnlScanCard.Controls.Add(cardLayout);

            outerLayout.Controls.Add(headerPanel, 0, 0);
            outerLayout.Controls.Add(this.pnlScanCard, 0, 1);

            this.Controls.Add(outerLayout);

            ((System.ComponentModel.ISupportInitialize)(this.dgvScanHistory)).EndInit();
            this.ResumeLayout(false);
        }

        private static void ConfigureTopButton(Button button, string text, int width)
        {
            button.BackColor = Color.White;
            button.Cursor = Cursors.Hand;
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
            button.Font = new Font("Poppins", 8.5F);
            button.ForeColor = Color.FromArgb(51, 65, 85);
            button.Margin = new Padding(0, 0, 10, 0);
            button.Size = new Size(width, 30);
            button.Text = text;
            button.UseVisualStyleBackColor = false;
        }

        private static void ConfigureFooterButton(Button button, string text, int width)
        {
            button.BackColor = Color.White;
            button.Cursor = Cursors.Hand;
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
            button.Font = new Font("Poppins", 8F);
            button.ForeColor = Color.FromArgb(51, 65, 85);
            button.Margin = new Padding(0, 0, 8, 0);
            button.Size = new Size(width, 32);
            button.Text = text;
            button.UseVisualStyleBackColor = false;
        }
    }
}
