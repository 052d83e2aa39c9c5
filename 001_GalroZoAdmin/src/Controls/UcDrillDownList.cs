/*
 * Derived lists call AddColumn in their constructors and then bind dgvItems.DataSource. A click on
 * a View cell of a bound row reaches the overridden ViewItem, and Back raises BackRequested so the
 * host can navigate.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GalroZo.Admin.Controls;

/// <summary>
/// The layout that the drill-down lists share: Back, a title, a description, a count and one
/// read-only grid with a View column. Each list adds its own columns, fills the grid and opens the
/// row whose View is clicked.
/// </summary>
public class UcDrillDownList : UserControl
{
    protected Button btnBack;
    protected Label lblTitle;
    protected Label lblDescription;
    protected Label lblCount;
    protected DataGridView dgvItems;
    private DataGridViewButtonColumn colView;

    public UcDrillDownList()
    {
        InitializeComponent();

        btnBack.Click += (_, _) => BackRequested?.Invoke(this, EventArgs.Empty);
        dgvItems.CellClick += dgvItems_CellClick;
    }

    public event EventHandler? BackRequested;

    protected void AddColumn(string name, string headerText, string dataPropertyName, int fillWeight)
    {
        // Inserting at the View column's current index pushes View one place right, so it stays
        // the last column however many columns are added.
        dgvItems.Columns.Insert(colView.Index, new DataGridViewTextBoxColumn { Name = name, HeaderText = headerText, DataPropertyName = dataPropertyName, FillWeight = fillWeight });
    }

    protected virtual void ViewItem(object item)
    {
    }

    private void dgvItems_CellClick(object? sender, DataGridViewCellEventArgs e)
    {
        // RowIndex is -1 on the header row, and rows with no bound item, such as before DataSource
        // is set, are ignored.
        if (e.RowIndex >= 0 && e.ColumnIndex == colView.Index && dgvItems.Rows[e.RowIndex].DataBoundItem is { } item)
        {
            ViewItem(item);
        }
    }

    private void InitializeComponent()
    {
        btnBack = new Button();
        lblTitle = new Label();
        lblDescription = new Label();
        lblCount = new Label();
        dgvItems = new DataGridView();
        colView = new DataGridViewButtonColumn();

        ((ISupportInitialize)dgvItems).BeginInit();
        SuspendLayout();

        btnBack.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        btnBack.BackColor = Color.White;
        btnBack.Cursor = Cursors.Hand;
        btnBack.FlatStyle = FlatStyle.Flat;
        btnBack.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
        btnBack.Font = new Font("Poppins", 8.5F);
        btnBack.ForeColor = Color.FromArgb(51, 65, 85);
        btnBack.Location = new Point(888, 20);
        btnBack.Name = "btnBack";
        btnBack.Size = new Size(82, 32);
        btnBack.Text = "← Back";
        btnBack.UseVisualStyleBackColor = false;

        lblTitle.AutoSize = true;
        lblTitle.Font = new Font("Poppins", 18F, FontStyle.Bold);
        lblTitle.ForeColor = Color.FromArgb(17, 24, 39);
        lblTitle.Location = new Point(28, 18);
        lblTitle.Name = "lblTitle";

        lblDescription.AutoSize = true;
        lblDescription.Font = new Font("Poppins", 9F);
        lblDescription.ForeColor = Color.FromArgb(100, 116, 139);
        lblDescription.Location = new Point(30, 58);
        lblDescription.Name = "lblDescription";

        lblCount.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        lblCount.Font = new Font("Poppins", 8.5F, FontStyle.Bold);
        lblCount.ForeColor = Color.FromArgb(71, 85, 105);
        lblCount.Location = new Point(785, 62);
        lblCount.Name = "lblCount";
        lblCount.Size = new Size(185, 25);
        lblCount.TextAlign = ContentAlignment.MiddleRight;

        dgvItems.AllowUserToAddRows = false;
        dgvItems.AllowUserToDeleteRows = false;
        dgvItems.AllowUserToResizeRows = false;
        dgvItems.AutoGenerateColumns = false;
        dgvItems.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        dgvItems.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        dgvItems.BackgroundColor = Color.White;
        dgvItems.BorderStyle = BorderStyle.FixedSingle;
        dgvItems.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
        dgvItems.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
        dgvItems.ColumnHeadersHeight = 40;
        dgvItems.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        dgvItems.ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle
        {
            BackColor = Color.FromArgb(239, 246, 255),
            ForeColor = Color.FromArgb(17, 24, 39),
            Font = new Font("Poppins", 8F, FontStyle.Bold),
            Alignment = DataGridViewContentAlignment.MiddleLeft,
            Padding = new Padding(8, 0, 5, 0),
            SelectionBackColor = Color.FromArgb(239, 246, 255),
            SelectionForeColor = Color.FromArgb(17, 24, 39)
        };
        dgvItems.DefaultCellStyle = new DataGridViewCellStyle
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
        dgvItems.EnableHeadersVisualStyles = false;
        dgvItems.GridColor = Color.FromArgb(226, 232, 240);
        dgvItems.Location = new Point(30, 95);
        dgvItems.Name = "dgvItems";
        dgvItems.ReadOnly = true;
        dgvItems.RowHeadersVisible = false;
        dgvItems.RowTemplate.Height = 36;
        dgvItems.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvItems.Size = new Size(940, 430);
        dgvItems.Columns.Add(colView);

        colView.HeaderText = "View";
        colView.Name = "colView";
        colView.FillWeight = 70F;
        colView.MinimumWidth = 68;
        colView.ReadOnly = true;
        colView.Text = "View";
        colView.UseColumnTextForButtonValue = true;
        colView.FlatStyle = FlatStyle.Flat;
        colView.DefaultCellStyle.ForeColor = Color.FromArgb(23, 112, 240);
        colView.DefaultCellStyle.BackColor = Color.White;
        colView.DefaultCellStyle.SelectionBackColor = Color.White;
        colView.DefaultCellStyle.SelectionForeColor = Color.FromArgb(23, 112, 240);

        Controls.Add(btnBack);
        Controls.Add(lblTitle);
        Controls.Add(lblDescription);
        Controls.Add(lblCount);
        Controls.Add(dgvItems);

        AutoScaleMode = AutoScaleMode.None;
        BackColor = Color.FromArgb(248, 250, 252);
        Font = new Font("Poppins", 9F);
        Name = "UcDrillDownList";
        Size = new Size(1000, 560);

        ((ISupportInitialize)dgvItems).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
}
