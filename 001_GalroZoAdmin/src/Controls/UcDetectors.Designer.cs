using System.Drawing;
using System.Windows.Forms;

namespace GalroZo.Admin.Controls
{
    partial class UcDetectors
    {
        private System.ComponentModel.IContainer? components = null;

        private Label lblTitle;
        private Label lblDescription;

        private Button btnAddCustomDetector;
        private Button btnRefresh;

        private Panel pnlMainCard;

        private Label lblSearch;
        private TextBox txtSearch;

        private Label lblCategoryFilter;
        private ComboBox cmbCategoryFilter;

        private Label lblRiskFilter;
        private ComboBox cmbRiskFilter;

        private Label lblTypeFilter;
        private ComboBox cmbTypeFilter;

        private Button btnClearFilters;

        private Label lblResultCount;

        private DataGridView dgvDetectors;
        private DataGridViewTextBoxColumn colDetectorName;
        private DataGridViewTextBoxColumn colCategory;
        private DataGridViewTextBoxColumn colDetectionMethod;
        private DataGridViewTextBoxColumn colRiskLevel;
        private DataGridViewTextBoxColumn colType;
        private DataGridViewCheckBoxColumn colEnabled;

        private Panel pnlDetails;

        private Label lblDetailsTitle;
        private Label lblDetailsHint;

        private Label lblDetailNameCaption;
        private Label lblDetailName;

        private Label lblDetailCategoryCaption;
        private Label lblDetailCategory;

        private Label lblDetailMethodCaption;
        private Label lblDetailMethod;

        private Label lblDetailRiskCaption;
        private Label lblDetailRisk;

        private Label lblDetailTypeCaption;
        private Label lblDetailType;

        private Label lblDetailStatusCaption;
        private Label lblDetailStatus;

        private Button btnEditDetector;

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

            btnAddCustomDetector = new Button();
            btnRefresh = new Button();

            pnlMainCard = new Panel();

            lblSearch = new Label();
            txtSearch = new TextBox();

            lblCategoryFilter = new Label();
            cmbCategoryFilter = new ComboBox();

            lblRiskFilter = new Label();
            cmbRiskFilter = new ComboBox();

            lblTypeFilter = new Label();
            cmbTypeFilter = new ComboBox();

            btnClearFilters = new Button();

            lblResultCount = new Label();

            dgvDetectors = new DataGridView();
            colDetectorName = new DataGridViewTextBoxColumn();
            colCategory = new DataGridViewTextBoxColumn();
            colDetectionMethod = new DataGridViewTextBoxColumn();
            colRiskLevel = new DataGridViewTextBoxColumn();
            colType = new DataGridViewTextBoxColumn();
            colEnabled = new DataGridViewCheckBoxColumn();

            pnlDetails = new Panel();

            lblDetailsTitle = new Label();
            lblDetailsHint = new Label();

            lblDetailNameCaption = new Label();
            lblDetailName = new Label();

            lblDetailCategoryCaption = new Label();
            lblDetailCategory = new Label();

            lblDetailMethodCaption = new Label();
            lblDetailMethod = new Label();

            lblDetailRiskCaption = new Label();
            lblDetailRisk = new Label();

            lblDetailTypeCaption = new Label();
            lblDetailType = new Label();

            lblDetailStatusCaption = new Label();
            lblDetailStatus = new Label();

            btnEditDetector = new Button();

            ((System.ComponentModel.ISupportInitialize)dgvDetectors).BeginInit();
            SuspendLayout();

            // 
            // UcDetectors
            // 
            AutoScaleDimensions = new SizeF(7F, 22F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = false;
            BackColor = Color.FromArgb(246, 248, 251);
            Font = new Font("Poppins", 9F);
            MinimumSize = new Size(720, 480);
            Name = "UcDetectors";
            Size = new Size(1200, 760);

            // Root layout: header + main card.
            var rootLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.Transparent,
                Margin = new Padding(0),
                Padding = new Padding(28, 20, 28, 24),
                ColumnCount = 1,
                RowCount = 2
            };

            rootLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            rootLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 86F));
            rootLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));

            // Header.
            var headerLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.Transparent,
                Margin = new Padding(0, 0, 0, 8),
                Padding = new Padding(0),
                ColumnCount = 2,
                RowCount = 1
            };

            headerLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            headerLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 300F));
            headerLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));

            var headerTextLayout = new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.Transparent,
                Margin = new Padding(0)
            };

            lblTitle.AutoSize = true;
            lblTitle.Font = new Font("Poppins", 18F, FontStyle.Bold);
            lblTitle.ForeColor = Color.FromArgb(17, 24, 39);
            lblTitle.Location = new Point(0, 0);
            lblTitle.Text = "Detectors";

            lblDescription.AutoSize = true;
            lblDescription.Font = new Font("Poppins", 9F);
            lblDescription.ForeColor = Color.FromArgb(100, 116, 139);
            lblDescription.Location = new Point(2, 38);
            lblDescription.Text = "Manage built-in and organization-specific information detectors.";

            headerTextLayout.Controls.Add(lblTitle);
            headerTextLayout.Controls.Add(lblDescription);

            var headerActionsLayout = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.Transparent,
                FlowDirection = FlowDirection.RightToLeft,
                WrapContents = false,
                Margin = new Padding(0),
                Padding = new Padding(0, 2, 0, 0)
            };

            ConfigureSecondaryButton(btnRefresh, "Refresh", 96);
            btnRefresh.Margin = new Padding(10, 0, 0, 0);

            ConfigurePrimaryButton(btnAddCustomDetector, "Add Custom Detector", 176);
            btnAddCustomDetector.Margin = new Padding(0);

            headerActionsLayout.Controls.Add(btnRefresh);
            headerActionsLayout.Controls.Add(btnAddCustomDetector);

            headerLayout.Controls.Add(headerTextLayout, 0, 0);
            headerLayout.Controls.Add(headerActionsLayout, 1, 0);

            // Main card.
            pnlMainCard.Dock = DockStyle.Fill;
            pnlMainCard.BackColor = Color.White;
            pnlMainCard.BorderStyle = BorderStyle.FixedSingle;
            pnlMainCard.Margin = new Padding(0);
            pnlMainCard.Padding = new Padding(18, 14, 18, 14);
            pnlMainCard.AutoScroll = false;

            var mainLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                Margin = new Padding(0),
                Padding = new Padding(0),
                ColumnCount = 1,
                RowCount = 4
            };

            mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 62F));
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 136F));

            var filtersLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                Margin = new Padding(0),
                Padding = new Padding(0),
                ColumnCount = 5,
                RowCount = 1
            };

            filtersLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 32F));
            filtersLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 22F));
            filtersLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15F));
            filtersLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15F));
            filtersLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16F));

            ConfigureFilterBlock(filtersLayout, 0, lblSearch, "Search", txtSearch);

            ConfigureFilterBlock(filtersLayout, 1, lblCategoryFilter, "Category", cmbCategoryFilter);
            ConfigureFilterBlock(filtersLayout, 2, lblRiskFilter, "Risk", cmbRiskFilter);
            ConfigureFilterBlock(filtersLayout, 3, lblTypeFilter, "Type", cmbTypeFilter);

            var clearFilterHost = new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                Margin = new Padding(8, 0, 0, 0)
            };

            ConfigureSecondaryButton(btnClearFilters, "Clear", 90);
            btnClearFilters.Location = new Point(0, 24);
            clearFilterHost.Controls.Add(btnClearFilters);
            filtersLayout.Controls.Add(clearFilterHost, 4, 0);

            lblResultCount.Dock = DockStyle.Fill;
            lblResultCount.AutoSize = false;
            lblResultCount.Font = new Font("Poppins", 7.5F);
            lblResultCount.ForeColor = Color.FromArgb(100, 116, 139);
            lblResultCount.Text = "0 detectors";
            lblResultCount.TextAlign = ContentAlignment.MiddleLeft;
            lblResultCount.Padding = new Padding(2, 0, 0, 0);

            dgvDetectors.Dock = DockStyle.Fill;
            dgvDetectors.Margin = new Padding(0, 0, 0, 10);
            dgvDetectors.AllowUserToAddRows = false;
            dgvDetectors.AllowUserToDeleteRows = false;
            dgvDetectors.AllowUserToResizeRows = false;
            dgvDetectors.AutoGenerateColumns = false;
            dgvDetectors.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvDetectors.BackgroundColor = Color.White;
            dgvDetectors.BorderStyle = BorderStyle.None;
            dgvDetectors.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dgvDetectors.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dgvDetectors.EnableHeadersVisualStyles = false;

            dgvDetectors.ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle
            {
                BackColor = Color.FromArgb(241, 245, 249),
                ForeColor = Color.FromArgb(51, 65, 85),
                Font = new Font("Poppins", 8F, FontStyle.Bold),
                SelectionBackColor = Color.FromArgb(241, 245, 249),
                SelectionForeColor = Color.FromArgb(51, 65, 85),
                Alignment = DataGridViewContentAlignment.MiddleLeft,
                Padding = new Padding(6, 0, 6, 0)
            };

            dgvDetectors.ColumnHeadersHeight = 38;
            dgvDetectors.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;

            dgvDetectors.DefaultCellStyle = new DataGridViewCellStyle
            {
                BackColor = Color.White,
                ForeColor = Color.FromArgb(30, 41, 59),
                Font = new Font("Poppins", 8F),
                Padding = new Padding(6, 0, 6, 0),
                SelectionBackColor = Color.FromArgb(239, 246, 255),
                SelectionForeColor = Color.FromArgb(15, 23, 42),
                Alignment = DataGridViewContentAlignment.MiddleLeft
            };

            dgvDetectors.EditMode = DataGridViewEditMode.EditOnEnter;
            dgvDetectors.GridColor = Color.FromArgb(226, 232, 240);
            dgvDetectors.MultiSelect = false;
            dgvDetectors.ReadOnly = false;
            dgvDetectors.RowHeadersVisible = false;
            dgvDetectors.RowTemplate.Height = 32;
            dgvDetectors.ScrollBars = ScrollBars.Vertical;
            dgvDetectors.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvDetectors.MinimumSize = new Size(650, 120);

            // 
            // colDetectorName
            // 
            colDetectorName.DataPropertyName = "DetectorName";
            colDetectorName.HeaderText = "Detector";
            colDetectorName.FillWeight = 135F;
            colDetectorName.ReadOnly = true;
            colDetectorName.SortMode = DataGridViewColumnSortMode.Programmatic;

            // 
            // colCategory
            // 
            colCategory.DataPropertyName = "Category";
            colCategory.HeaderText = "Category";
            colCategory.FillWeight = 115F;
            colCategory.ReadOnly = true;
            colCategory.SortMode = DataGridViewColumnSortMode.Programmatic;

            // 
            // colDetectionMethod
            // 
            colDetectionMethod.HeaderText = "Detection";
            colDetectionMethod.FillWeight = 120F;
            colDetectionMethod.ReadOnly = true;
            colDetectionMethod.SortMode = DataGridViewColumnSortMode.Programmatic;

            // 
            // colRiskLevel
            // 
            colRiskLevel.DataPropertyName = "DefaultRiskLevel";
            colRiskLevel.HeaderText = "Risk";
            colRiskLevel.FillWeight = 70F;
            colRiskLevel.ReadOnly = true;
            colRiskLevel.SortMode = DataGridViewColumnSortMode.Programmatic;

            // 
            // colType
            // 
            colType.HeaderText = "Type";
            colType.FillWeight = 70F;
            colType.ReadOnly = true;
            colType.SortMode = DataGridViewColumnSortMode.Programmatic;

            // 
            // colEnabled
            // 
            colEnabled.DataPropertyName = "IsEnabled";
            colEnabled.HeaderText = "Enabled";
            colEnabled.FillWeight = 65F;
            colEnabled.ReadOnly = false;
            colEnabled.SortMode = DataGridViewColumnSortMode.Programmatic;

            dgvDetectors.Columns.AddRange(new DataGridViewColumn[]
            {
                colDetectorName,
                colCategory,
                colDetectionMethod,
                colRiskLevel,
                colType,
                colEnabled
            });

            pnlDetails.Dock = DockStyle.Fill;
            pnlDetails.BackColor = Color.FromArgb(248, 250, 252);
            pnlDetails.BorderStyle = BorderStyle.FixedSingle;
            pnlDetails.Margin = new Padding(0);
            pnlDetails.Padding = new Padding(16, 10, 16, 10);

            var detailsLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.Transparent,
                Margin = new Padding(0),
                Padding = new Padding(0),
                ColumnCount = 1,
                RowCount = 2
            };

            detailsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            detailsLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 48F));
            detailsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));

            var detailsHeaderLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.Transparent,
                Margin = new Padding(0),
                Padding = new Padding(0),
                ColumnCount = 2,
                RowCount = 1
            };

            detailsHeaderLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            detailsHeaderLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 124F));

            var detailsTextLayout = new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.Transparent,
                Margin = new Padding(0)
            };

            lblDetailsTitle.AutoEllipsis = true;
            lblDetailsTitle.Font = new Font("Poppins", 10F, FontStyle.Bold);
            lblDetailsTitle.ForeColor = Color.FromArgb(17, 24, 39);
            lblDetailsTitle.Location = new Point(0, 0);
            lblDetailsTitle.Size = new Size(520, 22);
            lblDetailsTitle.Text = "Detector Details";

            lblDetailsHint.AutoEllipsis = true;
            lblDetailsHint.Font = new Font("Poppins", 7.5F);
            lblDetailsHint.ForeColor = Color.FromArgb(100, 116, 139);
            lblDetailsHint.Location = new Point(1, 23);
            lblDetailsHint.Size = new Size(720, 18);
            lblDetailsHint.Text = "Select a detector to view details.";

            detailsTextLayout.Controls.Add(lblDetailsTitle);
            detailsTextLayout.Controls.Add(lblDetailsHint);

            ConfigureSecondaryButton(btnEditDetector, "Edit Detector", 112);
            btnEditDetector.Visible = false;
            btnEditDetector.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnEditDetector.Margin = new Padding(12, 2, 0, 0);

            detailsHeaderLayout.Controls.Add(detailsTextLayout, 0, 0);
            detailsHeaderLayout.Controls.Add(btnEditDetector, 1, 0);

            var detailCardsLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.Transparent,
                Margin = new Padding(0),
                Padding = new Padding(0),
                ColumnCount = 6,
                RowCount = 2
            };

            detailCardsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 22F));
            detailCardsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 18F));
            detailCardsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            detailCardsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 12F));
            detailCardsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 13F));
            detailCardsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15F));

            detailCardsLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            detailCardsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));

            AddDetailField(detailCardsLayout, 0, lblDetailNameCaption, lblDetailName, "Code");
            AddDetailField(detailCardsLayout, 1, lblDetailCategoryCaption, lblDetailCategory, "Category");
            AddDetailField(detailCardsLayout, 2, lblDetailMethodCaption, lblDetailMethod, "Detection");
            AddDetailField(detailCardsLayout, 3, lblDetailRiskCaption, lblDetailRisk, "Risk");
            AddDetailField(detailCardsLayout, 4, lblDetailTypeCaption, lblDetailType, "Type");
            AddDetailField(detailCardsLayout, 5, lblDetailStatusCaption, lblDetailStatus, "Status");

            detailsLayout.Controls.Add(detailsHeaderLayout, 0, 0);
            detailsLayout.Controls.Add(detailCardsLayout, 0, 1);

            pnlDetails.Controls.Add(detailsLayout);

            mainLayout.Controls.Add(filtersLayout, 0, 0);
            mainLayout.Controls.Add(lblResultCount, 0, 1);
            mainLayout.Controls.Add(dgvDetectors, 0, 2);
            mainLayout.Controls.Add(pnlDetails, 0, 3);

            pnlMainCard.Controls.Add(mainLayout);

            rootLayout.Controls.Add(headerLayout, 0, 0);
            rootLayout.Controls.Add(pnlMainCard, 0, 1);

            Controls.Add(rootLayout);

            ((System.ComponentModel.ISupportInitialize)dgvDetectors).EndInit();
            ResumeLayout(false);
        }

        private static void ConfigureFilterBlock(
            TableLayoutPanel parent,
            int column,
            Label label,
            string labelText,
            Control field)
        {
            var host = new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                Margin = new Padding(column == 0 ? 0 : 8, 0, 0, 0)
            };

            label.AutoSize = true;
            label.Font = new Font("Poppins", 7.5F, FontStyle.Bold);
            label.ForeColor = Color.FromArgb(71, 85, 105);
            label.Location = new Point(0, 0);
            label.Text = labelText;

            field.Font = new Font("Poppins", 8F);
            field.Location = new Point(0, 24);
            field.Height = 30;
            field.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            if (field is TextBox textBox)
            {
                textBox.BackColor = Color.White;
                textBox.BorderStyle = BorderStyle.FixedSingle;
            }

            if (field is ComboBox comboBox)
            {
                comboBox.BackColor = Color.White;
                comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                comboBox.FlatStyle = FlatStyle.Standard;
            }

            host.Controls.Add(label);
            host.Controls.Add(field);

            host.Resize += (_, _) =>
            {
                field.Left = 0;
                field.Width = host.ClientSize.Width;
            };

            parent.Controls.Add(host, column, 0);
        }

        private static void AddDetailField(
            TableLayoutPanel parent,
            int column,
            Label caption,
            Label value,
            string captionText)
        {
            caption.Dock = DockStyle.Fill;
            caption.AutoSize = false;
            caption.Font = new Font("Poppins", 6.75F, FontStyle.Bold);
            caption.ForeColor = Color.FromArgb(100, 116, 139);
            caption.Text = captionText;
            caption.TextAlign = ContentAlignment.MiddleLeft;
            caption.Padding = new Padding(0, 0, 8, 0);

            value.Dock = DockStyle.Fill;
            value.AutoSize = false;
            value.AutoEllipsis = true;
            value.Font = new Font("Poppins", 7.75F);
            value.ForeColor = Color.FromArgb(30, 41, 59);
            value.Text = "-";
            value.TextAlign = ContentAlignment.TopLeft;
            value.Padding = new Padding(0, 2, 8, 0);

            parent.Controls.Add(caption, column, 0);
            parent.Controls.Add(value, column, 1);
        }

        private static void ConfigurePrimaryButton(Button button, string text, int width)
        {
            button.BackColor = Color.FromArgb(13, 110, 253);
            button.Cursor = Cursors.Hand;
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderColor = Color.FromArgb(13, 110, 253);
            button.Font = new Font("Poppins", 8.5F, FontStyle.Bold);
            button.ForeColor = Color.White;
            button.Size = new Size(width, 34);
            button.Text = text;
            button.UseVisualStyleBackColor = false;
        }

        private static void ConfigureSecondaryButton(Button button, string text, int width)
        {
            button.BackColor = Color.White;
            button.Cursor = Cursors.Hand;
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
            button.Font = new Font("Poppins", 8F);
            button.ForeColor = Color.FromArgb(51, 65, 85);
            button.Size = new Size(width, 30);
            button.Text = text;
            button.UseVisualStyleBackColor = false;
        }
    }
}
