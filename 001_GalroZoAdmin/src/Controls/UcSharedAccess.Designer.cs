namespace GalroZo.Admin.Controls
{
    partial class UcSharedAccess
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Panel pnlContent;

        private Label lblTitle;
        private Label lblSubtitle;

        // Configuration Card
        private Panel pnlConfigurationCard;

        private Label lblConfigurationTitle;
        private Label lblConfigurationDescription;

        private CheckBox chkEnableSharedAccess;
        private Button btnSaveConfiguration;

        // Agent Discovery Card
        private Panel pnlAgentCard;

        private Label lblAgentTitle;
        private Label lblAgentDescription;

        private TextBox txtAgentSearch;
        private Button btnClearAgentSearch;
        private Label lblAgentResultCount;

        private DataGridView dgvSharedAccess;

        private DataGridViewCheckBoxColumn colSelect;
        private DataGridViewTextBoxColumn colAgent;
        private DataGridViewTextBoxColumn colMachine;
        private DataGridViewTextBoxColumn colSharedFolders;
        private DataGridViewTextBoxColumn colLastDiscovery;
        private DataGridViewTextBoxColumn colStatus;
        private DataGridViewButtonColumn colView;

        private Button btnPreviousPage;
        private Label lblPageInfo;
        private Button btnNextPage;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            pnlContent = new Panel();

            lblTitle = new Label();
            lblSubtitle = new Label();

            pnlConfigurationCard = new Panel();

            lblConfigurationTitle = new Label();
            lblConfigurationDescription = new Label();

            chkEnableSharedAccess = new CheckBox();
            btnSaveConfiguration = new Button();

            pnlAgentCard = new Panel();

            lblAgentTitle = new Label();
            lblAgentDescription = new Label();

            txtAgentSearch = new TextBox();
            btnClearAgentSearch = new Button();
            lblAgentResultCount = new Label();

            dgvSharedAccess = new DataGridView();

            colSelect = new DataGridViewCheckBoxColumn();
            colAgent = new DataGridViewTextBoxColumn();
            colMachine = new DataGridViewTextBoxColumn();
            colSharedFolders = new DataGridViewTextBoxColumn();
            colLastDiscovery = new DataGridViewTextBoxColumn();
            colStatus = new DataGridViewTextBoxColumn();
            colView = new DataGridViewButtonColumn();

            btnPreviousPage = new Button();
            lblPageInfo = new Label();
            btnNextPage = new Button();

            pnlContent.SuspendLayout();
            pnlConfigurationCard.SuspendLayout();
            pnlAgentCard.SuspendLayout();

            ((System.ComponentModel.ISupportInitialize)dgvSharedAccess).BeginInit();
            SuspendLayout();

            //
            // UcSharedAccess
            //
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(248, 250, 252);
            Controls.Add(pnlContent);
            MinimumSize = new Size(620, 500);
            Name = "UcSharedAccess";
            Size = new Size(1000, 620);

            //
            // pnlContent
            //
            pnlContent.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlContent.BackColor = Color.FromArgb(248, 250, 252);
            pnlContent.Location = new Point(0, 0);
            pnlContent.Name = "pnlContent";
            pnlContent.Size = new Size(1000, 620);

            //
            // lblTitle
            //
            lblTitle.AutoSize = true;
            lblTitle.Font = new Font("Poppins", 16F, FontStyle.Bold);
            lblTitle.ForeColor = Color.FromArgb(15, 23, 42);
            lblTitle.Location = new Point(32, 24);
            lblTitle.Name = "lblTitle";
            lblTitle.Text = "Shared Access";

            //
            // lblSubtitle
            //
            lblSubtitle.AutoSize = true;
            lblSubtitle.Font = new Font("Poppins", 8F);
            lblSubtitle.ForeColor = Color.FromArgb(100, 116, 139);
            lblSubtitle.Location = new Point(32, 60);
            lblSubtitle.Name = "lblSubtitle";
            lblSubtitle.Text = "Configure and review shared folder access discovered by GalroZo Agents.";

            //
            // pnlConfigurationCard
            //
            pnlConfigurationCard.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            pnlConfigurationCard.BackColor = Color.White;
            pnlConfigurationCard.BorderStyle = BorderStyle.FixedSingle;
            pnlConfigurationCard.Location = new Point(32, 88);
            pnlConfigurationCard.Name = "pnlConfigurationCard";
            pnlConfigurationCard.Size = new Size(936, 94);

            //
            // lblConfigurationTitle
            //
            lblConfigurationTitle.AutoSize = true;
            lblConfigurationTitle.Font = new Font("Poppins", 9F, FontStyle.Bold);
            lblConfigurationTitle.ForeColor = Color.FromArgb(15, 23, 42);
            lblConfigurationTitle.Location = new Point(18, 12);
            lblConfigurationTitle.Name = "lblConfigurationTitle";
            lblConfigurationTitle.Text = "Shared Access Discovery Configuration";

            //
            // lblConfigurationDescription
            //
            lblConfigurationDescription.AutoSize = true;
            lblConfigurationDescription.Font = new Font("Poppins", 7.5F);
            lblConfigurationDescription.ForeColor = Color.FromArgb(100, 116, 139);
            lblConfigurationDescription.Location = new Point(18, 37);
            lblConfigurationDescription.Name = "lblConfigurationDescription";
            lblConfigurationDescription.Text = "Select an Agent below to configure Shared Access Discovery.";

            //
            // chkEnableSharedAccess
            //
            chkEnableSharedAccess.AutoSize = true;
            chkEnableSharedAccess.Font = new Font("Poppins", 8F);
            chkEnableSharedAccess.ForeColor = Color.FromArgb(30, 41, 59);
            chkEnableSharedAccess.Location = new Point(18, 65);
            chkEnableSharedAccess.Name = "chkEnableSharedAccess";
            chkEnableSharedAccess.Text = "Enable Shared Access Discovery";
            chkEnableSharedAccess.UseVisualStyleBackColor = true;

            //
            // btnSaveConfiguration
            //
            btnSaveConfiguration.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSaveConfiguration.BackColor = Color.FromArgb(23, 112, 240);
            btnSaveConfiguration.FlatStyle = FlatStyle.Flat;
            btnSaveConfiguration.FlatAppearance.BorderSize = 0;
            btnSaveConfiguration.Font = new Font("Poppins", 8F);
            btnSaveConfiguration.ForeColor = Color.White;
            btnSaveConfiguration.Location = new Point(764, 57);
            btnSaveConfiguration.Name = "btnSaveConfiguration";
            btnSaveConfiguration.Size = new Size(150, 29);
            btnSaveConfiguration.Text = "Save Configuration";
            btnSaveConfiguration.UseVisualStyleBackColor = false;

            pnlConfigurationCard.Controls.Add(lblConfigurationTitle);
            pnlConfigurationCard.Controls.Add(lblConfigurationDescription);
            pnlConfigurationCard.Controls.Add(chkEnableSharedAccess);
            pnlConfigurationCard.Controls.Add(btnSaveConfiguration);

            //
            // pnlAgentCard
            //
            pnlAgentCard.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlAgentCard.BackColor = Color.White;
            pnlAgentCard.BorderStyle = BorderStyle.FixedSingle;
            pnlAgentCard.Location = new Point(32, 192);
            pnlAgentCard.Name = "pnlAgentCard";
            pnlAgentCard.Size = new Size(936, 396);

            //
            // lblAgentTitle
            //
            lblAgentTitle.AutoSize = true;
            lblAgentTitle.Font = new Font("Poppins", 9F, FontStyle.Bold);
            lblAgentTitle.ForeColor = Color.FromArgb(15, 23, 42);
            lblAgentTitle.Location = new Point(18, 12);
            lblAgentTitle.Name = "lblAgentTitle";
            lblAgentTitle.Text = "Agent Discovery Summary";

            //
            // lblAgentDescription
            //
            lblAgentDescription.AutoSize = true;
            lblAgentDescription.Font = new Font("Poppins", 7.5F);
            lblAgentDescription.ForeColor = Color.FromArgb(100, 116, 139);
            lblAgentDescription.Location = new Point(18, 36);
            lblAgentDescription.Name = "lblAgentDescription";
            lblAgentDescription.Text = "Search agents, configure discovery, or open an agent to review its discovered shared folders.";

            //
            // txtAgentSearch
            //
            txtAgentSearch.Font = new Font("Poppins", 8F);
            txtAgentSearch.Location = new Point(18, 62);
            txtAgentSearch.Name = "txtAgentSearch";
            txtAgentSearch.Size = new Size(300, 27);
            txtAgentSearch.BorderStyle = BorderStyle.FixedSingle;

            //
            // btnClearAgentSearch
            //
            btnClearAgentSearch.BackColor = Color.White;
            btnClearAgentSearch.FlatStyle = FlatStyle.Flat;
            btnClearAgentSearch.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
            btnClearAgentSearch.Font = new Font("Poppins", 8F);
            btnClearAgentSearch.ForeColor = Color.FromArgb(51, 65, 85);
            btnClearAgentSearch.Location = new Point(328, 61);
            btnClearAgentSearch.Name = "btnClearAgentSearch";
            btnClearAgentSearch.Size = new Size(72, 29);
            btnClearAgentSearch.Text = "Clear";
            btnClearAgentSearch.UseVisualStyleBackColor = false;

            //
            // lblAgentResultCount
            //
            lblAgentResultCount.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblAgentResultCount.Font = new Font("Poppins", 7.5F);
            lblAgentResultCount.ForeColor = Color.FromArgb(100, 116, 139);
            lblAgentResultCount.Location = new Point(700, 64);
            lblAgentResultCount.Name = "lblAgentResultCount";
            lblAgentResultCount.Size = new Size(214, 22);
            lblAgentResultCount.Text = "0 agents";
            lblAgentResultCount.TextAlign = ContentAlignment.MiddleRight;

            //
            // dgvSharedAccess
            //
            dgvSharedAccess.AllowUserToAddRows = false;
            dgvSharedAccess.AllowUserToDeleteRows = false;
            dgvSharedAccess.AllowUserToResizeRows = false;
            dgvSharedAccess.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvSharedAccess.AutoGenerateColumns = false;
            dgvSharedAccess.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvSharedAccess.BackgroundColor = Color.White;
            dgvSharedAccess.BorderStyle = BorderStyle.FixedSingle;
            dgvSharedAccess.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dgvSharedAccess.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dgvSharedAccess.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(219, 234, 254);
            dgvSharedAccess.ColumnHeadersDefaultCellStyle.ForeColor = Color.FromArgb(15, 23, 42);
            dgvSharedAccess.ColumnHeadersDefaultCellStyle.Font = new Font("Poppins", 8F, FontStyle.Bold);
            dgvSharedAccess.ColumnHeadersDefaultCellStyle.SelectionBackColor = Color.FromArgb(219, 234, 254);
            dgvSharedAccess.ColumnHeadersDefaultCellStyle.SelectionForeColor = Color.FromArgb(15, 23, 42);
            dgvSharedAccess.ColumnHeadersHeight = 36;
            dgvSharedAccess.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvSharedAccess.DefaultCellStyle.BackColor = Color.White;
            dgvSharedAccess.DefaultCellStyle.ForeColor = Color.FromArgb(30, 41, 59);
            dgvSharedAccess.DefaultCellStyle.Font = new Font("Poppins", 8F);
            dgvSharedAccess.DefaultCellStyle.SelectionBackColor = Color.White;
            dgvSharedAccess.DefaultCellStyle.SelectionForeColor = Color.FromArgb(30, 41, 59);
            dgvSharedAccess.EnableHeadersVisualStyles = false;
            dgvSharedAccess.GridColor = Color.FromArgb(226, 232, 240);
            dgvSharedAccess.Location = new Point(18, 101);
            dgvSharedAccess.MultiSelect = false;
            dgvSharedAccess.Name = "dgvSharedAccess";
            dgvSharedAccess.ReadOnly = false;
            dgvSharedAccess.RowHeadersVisible = false;
            dgvSharedAccess.RowTemplate.Height = 34;
            dgvSharedAccess.ScrollBars = ScrollBars.Vertical;
            dgvSharedAccess.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dgvSharedAccess.Size = new Size(896, 228);

            //
            // colSelect
            //
            colSelect.HeaderText = "";
            colSelect.Name = "colSelect";
            colSelect.FillWeight = 5F;
            colSelect.MinimumWidth = 34;
            colSelect.ReadOnly = false;
            colSelect.Resizable = DataGridViewTriState.False;

            //
            // colAgent
            //
            colAgent.DataPropertyName = "AgentName";
            colAgent.HeaderText = "Agent";
            colAgent.Name = "colAgent";
            colAgent.FillWeight = 20F;
            colAgent.ReadOnly = true;

            //
            // colMachine
            //
            colMachine.DataPropertyName = "MachineName";
            colMachine.HeaderText = "Machine";
            colMachine.Name = "colMachine";
            colMachine.FillWeight = 20F;
            colMachine.ReadOnly = true;

            //
            // colSharedFolders
            //
            colSharedFolders.DataPropertyName = "SharedFolderCount";
            colSharedFolders.HeaderText = "Shared Folders";
            colSharedFolders.Name = "colSharedFolders";
            colSharedFolders.FillWeight = 14F;
            colSharedFolders.ReadOnly = true;
            colSharedFolders.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            //
            // colLastDiscovery
            //
            colLastDiscovery.DataPropertyName = "LastDiscoveryOn";
            colLastDiscovery.HeaderText = "Last Discovery";
            colLastDiscovery.Name = "colLastDiscovery";
            colLastDiscovery.FillWeight = 18F;
            colLastDiscovery.ReadOnly = true;
            colLastDiscovery.DefaultCellStyle.Format = "dd-MMM-yyyy HH:mm";

            //
            // colStatus
            //
            colStatus.DataPropertyName = "Status";
            colStatus.HeaderText = "Status";
            colStatus.Name = "colStatus";
            colStatus.FillWeight = 12F;
            colStatus.ReadOnly = true;

            //
            // colView
            //
            colView.HeaderText = "View";
            colView.Name = "colView";
            colView.FillWeight = 9F;
            colView.MinimumWidth = 68;
            colView.ReadOnly = true;
            colView.Text = "View";
            colView.UseColumnTextForButtonValue = true;
            colView.FlatStyle = FlatStyle.Flat;
            colView.DefaultCellStyle.ForeColor = Color.FromArgb(23, 112, 240);
            colView.DefaultCellStyle.BackColor = Color.White;
            colView.DefaultCellStyle.SelectionBackColor = Color.White;
            colView.DefaultCellStyle.SelectionForeColor = Color.FromArgb(23, 112, 240);

            dgvSharedAccess.Columns.AddRange(new DataGridViewColumn[]
            {
                colSelect,
                colAgent,
                colMachine,
                colSharedFolders,
                colLastDiscovery,
                colStatus,
                colView
            });

            //
            // btnPreviousPage
            //
            btnPreviousPage.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnPreviousPage.BackColor = Color.White;
            btnPreviousPage.FlatStyle = FlatStyle.Flat;
            btnPreviousPage.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
            btnPreviousPage.Font = new Font("Poppins", 8F);
            btnPreviousPage.ForeColor = Color.FromArgb(51, 65, 85);
            btnPreviousPage.Location = new Point(670, 341);
            btnPreviousPage.Name = "btnPreviousPage";
            btnPreviousPage.Size = new Size(82, 29);
            btnPreviousPage.Text = "Previous";
            btnPreviousPage.UseVisualStyleBackColor = false;

            //
            // lblPageInfo
            //
            lblPageInfo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            lblPageInfo.Font = new Font("Poppins", 7.5F);
            lblPageInfo.ForeColor = Color.FromArgb(71, 85, 105);
            lblPageInfo.Location = new Point(758, 344);
            lblPageInfo.Name = "lblPageInfo";
            lblPageInfo.Size = new Size(76, 22);
            lblPageInfo.Text = "Page 1 of 1";
            lblPageInfo.TextAlign = ContentAlignment.MiddleCenter;

            //
            // btnNextPage
            //
            btnNextPage.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnNextPage.BackColor = Color.White;
            btnNextPage.FlatStyle = FlatStyle.Flat;
            btnNextPage.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
            btnNextPage.Font = new Font("Poppins", 8F);
            btnNextPage.ForeColor = Color.FromArgb(51, 65, 85);
            btnNextPage.Location = new Point(840, 341);
            btnNextPage.Name = "btnNextPage";
            btnNextPage.Size = new Size(72, 29);
            btnNextPage.Text = "Next";
            btnNextPage.UseVisualStyleBackColor = false;

            pnlAgentCard.Controls.Add(lblAgentTitle);
            pnlAgentCard.Controls.Add(lblAgentDescription);
            pnlAgentCard.Controls.Add(txtAgentSearch);
            pnlAgentCard.Controls.Add(btnClearAgentSearch);
            pnlAgentCard.Controls.Add(lblAgentResultCount);
            pnlAgentCard.Controls.Add(dgvSharedAccess);
            pnlAgentCard.Controls.Add(btnPreviousPage);
            pnlAgentCard.Controls.Add(lblPageInfo);
            pnlAgentCard.Controls.Add(btnNextPage);

            pnlContent.Controls.Add(lblTitle);
            pnlContent.Controls.Add(lblSubtitle);
            pnlContent.Controls.Add(pnlConfigurationCard);
            pnlContent.Controls.Add(pnlAgentCard);

            pnlContent.ResumeLayout(false);
            pnlContent.PerformLayout();

            pnlConfigurationCard.ResumeLayout(false);
            pnlConfigurationCard.PerformLayout();

            pnlAgentCard.ResumeLayout(false);
            pnlAgentCard.PerformLayout();

            ((System.ComponentModel.ISupportInitialize)dgvSharedAccess).EndInit();

            ResumeLayout(false);
        }
    }
}
