namespace GalroZo.Admin;

partial class FrmAdminMain
{
    private System.ComponentModel.IContainer components = null!;

    private Panel pnlMenu;
    private Label lblProduct;
    private Button btnDashboard;
    private Button btnScanManagement;
    private Button btnScanPolicy;
    private Button btnScanHistory;
    private Button btnFindings;
    private Button btnDetectors;
    private Button btnSharedAccess;
    private Button btnSettings;
    private Button btnLicense;
    private Panel pnlContent;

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
        pnlMenu = new Panel();
        lblProduct = new Label();
        btnDashboard = new Button();
        btnScanManagement = new Button();
        btnScanPolicy = new Button();
        btnScanHistory = new Button();
        btnFindings = new Button();
        btnDetectors = new Button();
        btnSharedAccess = new Button();
        btnSettings = new Button();
        btnLicense = new Button();
        pnlContent = new Panel();

        pnlMenu.SuspendLayout();
        SuspendLayout();

        // pnlMenu
        pnlMenu.BackColor = Color.FromArgb(15, 23, 42);
        pnlMenu.Dock = DockStyle.Left;
        pnlMenu.Name = "pnlMenu";
        pnlMenu.Padding = new Padding(12, 20, 12, 12);
        pnlMenu.Width = 200;

        // lblProduct
        lblProduct.Dock = DockStyle.Top;
        lblProduct.Font = new Font("Poppins", 16F, FontStyle.Bold);
        lblProduct.ForeColor = Color.White;
        lblProduct.Height = 60;
        lblProduct.Name = "lblProduct";
        lblProduct.Text = "GalroZo";

        ConfigureMenuButton(btnDashboard, "btnDashboard", "Dashboard");
        ConfigureMenuButton(btnScanManagement, "btnScanManagement", "Scan Management");
        ConfigureMenuButton(btnScanPolicy, "btnScanPolicy", "Scan Policy");
        ConfigureMenuButton(btnScanHistory, "btnScanHistory", "Scan History");
        ConfigureMenuButton(btnFindings, "btnFindings", "Findings");
        ConfigureMenuButton(btnDetectors, "btnDetectors", "Detectors");
        ConfigureMenuButton(btnSharedAccess, "btnSharedAccess", "Shared Access");
        ConfigureMenuButton(btnSettings, "btnSettings", "Settings");
        ConfigureMenuButton(btnLicense, "btnLicense", "License");

        // Docked to the top in reverse order, so Dashboard ends up first under the product name.
        pnlMenu.Controls.Add(btnLicense);
        pnlMenu.Controls.Add(btnSettings);
        pnlMenu.Controls.Add(btnSharedAccess);
        pnlMenu.Controls.Add(btnDetectors);
        pnlMenu.Controls.Add(btnFindings);
        pnlMenu.Controls.Add(btnScanHistory);
        pnlMenu.Controls.Add(btnScanPolicy);
        pnlMenu.Controls.Add(btnScanManagement);
        pnlMenu.Controls.Add(btnDashboard);
        pnlMenu.Controls.Add(lblProduct);

        // pnlContent
        pnlContent.AutoScroll = true;
        pnlContent.BackColor = Color.FromArgb(248, 250, 252);
        pnlContent.Dock = DockStyle.Fill;
        pnlContent.Name = "pnlContent";

        // FrmAdminMain
        AutoScaleMode = AutoScaleMode.None;
        BackColor = Color.FromArgb(248, 250, 252);
        ClientSize = new Size(1400, 820);
        Controls.Add(pnlContent);
        Controls.Add(pnlMenu);
        Font = new Font("Poppins", 9F);
        Name = "FrmAdminMain";
        StartPosition = FormStartPosition.CenterScreen;
        Text = "GalroZo Admin";

        pnlMenu.ResumeLayout(false);
        ResumeLayout(false);
    }

    private static void ConfigureMenuButton(Button button, string name, string text)
    {
        button.Cursor = Cursors.Hand;
        button.Dock = DockStyle.Top;
        button.FlatStyle = FlatStyle.Flat;
        button.FlatAppearance.BorderSize = 0;
        button.FlatAppearance.MouseOverBackColor = Color.FromArgb(30, 41, 59);
        button.Font = new Font("Poppins", 9.5F);
        button.ForeColor = Color.FromArgb(226, 232, 240);
        button.Height = 44;
        button.Name = name;
        button.Text = text;
        button.TextAlign = ContentAlignment.MiddleLeft;
        button.UseVisualStyleBackColor = false;
    }
}
