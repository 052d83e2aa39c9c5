namespace GalroZo.Admin.Controls;

partial class FrmAgentFolderBrowser
{
    private System.ComponentModel.IContainer components = null;

    private Label lblTitle;
    private Label lblDescription;
    private Label lblCurrentPath;
    private TextBox txtCurrentPath;
    private ListBox lstFolders;
    private Button btnBack;
    private Button btnSelectFolder;
    private Button btnCancel;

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
        lblTitle = new Label();
        lblDescription = new Label();
        lblCurrentPath = new Label();
        txtCurrentPath = new TextBox();
        lstFolders = new ListBox();
        btnBack = new Button();
        btnSelectFolder = new Button();
        btnCancel = new Button();

        SuspendLayout();

        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(248, 250, 252);
        ClientSize = new Size(720, 520);
        Font = new Font("Poppins", 9F);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "FrmAgentFolderBrowser";
        StartPosition = FormStartPosition.CenterParent;
        Text = "Select Agent Folder";

        lblTitle.AutoSize = true;
        lblTitle.Font = new Font("Poppins", 16F, FontStyle.Bold);
        lblTitle.ForeColor = Color.FromArgb(17, 24, 39);
        lblTitle.Location = new Point(24, 20);
        lblTitle.Text = "Select Agent Folder";

        lblDescription.AutoSize = true;
        lblDescription.Font = new Font("Poppins", 8.5F);
        lblDescription.ForeColor = Color.FromArgb(100, 116, 139);
        lblDescription.Location = new Point(26, 58);
        lblDescription.Text = "Browse drives and folders on the selected Agent.";

        lblCurrentPath.AutoSize = true;
        lblCurrentPath.Font = new Font("Poppins", 8.5F, FontStyle.Bold);
        lblCurrentPath.ForeColor = Color.FromArgb(51, 65, 85);
        lblCurrentPath.Location = new Point(24, 100);
        lblCurrentPath.Text = "Current location";

        txtCurrentPath.BackColor = Color.White;
        txtCurrentPath.BorderStyle = BorderStyle.FixedSingle;
        txtCurrentPath.Font = new Font("Poppins", 8.5F);
        txtCurrentPath.ForeColor = Color.FromArgb(51, 65, 85);
        txtCurrentPath.Location = new Point(24, 126);
        txtCurrentPath.ReadOnly = true;
        txtCurrentPath.Size = new Size(560, 30);

        ConfigureSecondaryButton(
            btnBack,
            "Back",
            594,
            126,
            100);

        lstFolders.BackColor = Color.White;
        lstFolders.BorderStyle = BorderStyle.FixedSingle;
        lstFolders.Font = new Font("Poppins", 9F);
        lstFolders.ForeColor = Color.FromArgb(30, 41, 59);
        lstFolders.FormattingEnabled = true;
        lstFolders.IntegralHeight = false;
        lstFolders.Location = new Point(24, 172);
        lstFolders.Size = new Size(670, 270);
        lstFolders.DisplayMember = "Name";

        btnSelectFolder.BackColor = Color.FromArgb(13, 110, 253);
        btnSelectFolder.Cursor = Cursors.Hand;
        btnSelectFolder.Enabled = false;
        btnSelectFolder.FlatStyle = FlatStyle.Flat;
        btnSelectFolder.FlatAppearance.BorderColor = Color.FromArgb(13, 110, 253);
        btnSelectFolder.Font = new Font("Poppins", 8.5F);
        btnSelectFolder.ForeColor = Color.White;
        btnSelectFolder.Location = new Point(454, 462);
        btnSelectFolder.Size = new Size(120, 34);
        btnSelectFolder.Text = "Select Folder";
        btnSelectFolder.UseVisualStyleBackColor = false;

        ConfigureSecondaryButton(
            btnCancel,
            "Cancel",
            584,
            462,
            110);

        Controls.Add(lblTitle);
        Controls.Add(lblDescription);
        Controls.Add(lblCurrentPath);
        Controls.Add(txtCurrentPath);
        Controls.Add(btnBack);
        Controls.Add(lstFolders);
        Controls.Add(btnSelectFolder);
        Controls.Add(btnCancel);

        ResumeLayout(false);
        PerformLayout();
    }

    private static void ConfigureSecondaryButton(
        Button button,
        string text,
        int x,
        int y,
        int width)
    {
        button.BackColor = Color.White;
        button.Cursor = Cursors.Hand;
        button.FlatStyle = FlatStyle.Flat;
        button.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
        button.Font = new Font("Poppins", 8.5F);
        button.ForeColor = Color.FromArgb(51, 65, 85);
        button.Location = new Point(x, y);
        button.Size = new Size(width, 30);
        button.Text = text;
        button.UseVisualStyleBackColor = false;
    }
}
