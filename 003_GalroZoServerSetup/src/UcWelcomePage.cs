/*
 * Static first page of the setup wizard, built entirely in code, with no events or state. WinForms
 * docks the last-added control first, so the Top-docked title, description and panels are added in
 * reverse order to stack top-down.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GalroZo.Server.Setup;

public class UcWelcomePage : UserControl
{
    private IContainer components;
    private Panel pnlMain;
    private Label lblTitle;
    private Label lblDescription;
    private Panel pnlInfo;
    private Label lblInfoTitle;
    private Label lblInfoText;
    private Panel pnlRequirements;
    private Label lblRequirementsTitle;
    private Label lblRequirementsText;

    public UcWelcomePage()
    {
        InitializeComponent();
    }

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
        pnlMain = new Panel();
        lblTitle = new Label();
        lblDescription = new Label();
        pnlInfo = new Panel();
        lblInfoTitle = new Label();
        lblInfoText = new Label();
        pnlRequirements = new Panel();
        lblRequirementsTitle = new Label();
        lblRequirementsText = new Label();

        SuspendLayout();

        // pnlMain
        pnlMain.BackColor = Color.FromArgb(248, 250, 252);
        pnlMain.Dock = DockStyle.Fill;
        pnlMain.Padding = new Padding(30);

        // lblTitle
        lblTitle.Dock = DockStyle.Top;
        lblTitle.Font = new Font("Poppins", 18F, FontStyle.Bold);
        lblTitle.ForeColor = Color.FromArgb(15, 23, 42);
        lblTitle.Height = 45;
        lblTitle.Text = "Welcome to GalroZo Server Setup";
        lblTitle.TextAlign = ContentAlignment.MiddleLeft;

        // lblDescription
        lblDescription.Dock = DockStyle.Top;
        lblDescription.Font = new Font("Poppins", 10F);
        lblDescription.ForeColor = Color.FromArgb(100, 116, 139);
        lblDescription.Height = 65;
        lblDescription.Text =
            "This wizard will configure the GalroZo Server environment and prepare it for secure agent connections.";
        lblDescription.TextAlign = ContentAlignment.MiddleLeft;

        // pnlInfo
        pnlInfo.BackColor = Color.White;
        pnlInfo.Padding = new Padding(20);
        pnlInfo.Height = 170;
        pnlInfo.Dock = DockStyle.Top;

        // lblInfoTitle
        lblInfoTitle.Dock = DockStyle.Top;
        lblInfoTitle.Font = new Font("Poppins", 11F, FontStyle.Bold);
        lblInfoTitle.ForeColor = Color.FromArgb(30, 41, 59);
        lblInfoTitle.Height = 35;
        lblInfoTitle.Text = "This setup will";

        // lblInfoText
        lblInfoText.Dock = DockStyle.Fill;
        lblInfoText.Font = new Font("Poppins", 10F);
        lblInfoText.ForeColor = Color.FromArgb(71, 85, 105);
        lblInfoText.Text =
            "✓ Configure SQL Server connection\r\n\r\n" +
            "✓ Create GalroZo database\r\n\r\n" +
            "✓ Initialize required system tables\r\n\r\n" +
            "✓ Prepare server communication";

        pnlInfo.Controls.Add(lblInfoText);
        pnlInfo.Controls.Add(lblInfoTitle);

        // pnlRequirements
        pnlRequirements.BackColor = Color.White;
        pnlRequirements.Padding = new Padding(20);
        pnlRequirements.Height = 150;
        pnlRequirements.Dock = DockStyle.Top;

        // lblRequirementsTitle
        lblRequirementsTitle.Dock = DockStyle.Top;
        lblRequirementsTitle.Font = new Font("Poppins", 11F, FontStyle.Bold);
        lblRequirementsTitle.ForeColor = Color.FromArgb(30, 41, 59);
        lblRequirementsTitle.Height = 35;
        lblRequirementsTitle.Text = "Before you continue";

        // lblRequirementsText
        lblRequirementsText.Dock = DockStyle.Fill;
        lblRequirementsText.Font = new Font("Poppins", 10F);
        lblRequirementsText.ForeColor = Color.FromArgb(71, 85, 105);
        lblRequirementsText.Text =
            "✓ SQL Server should be installed\r\n\r\n" +
            "✓ Administrator access is required";

        pnlRequirements.Controls.Add(lblRequirementsText);
        pnlRequirements.Controls.Add(lblRequirementsTitle);

        pnlMain.Controls.Add(pnlRequirements);
        pnlMain.Controls.Add(pnlInfo);
        pnlMain.Controls.Add(lblDescription);
        pnlMain.Controls.Add(lblTitle);

        Controls.Add(pnlMain);

        AutoScaleDimensions = new SizeF(7F, 22F);
        AutoScaleMode = AutoScaleMode.Font;
        Font = new Font("Poppins", 9F);
        BackColor = Color.White;
        Name = "UcWelcomePage";
        Size = new Size(800, 500);

        ResumeLayout(false);
    }
}
