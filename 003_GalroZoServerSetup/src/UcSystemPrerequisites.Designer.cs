namespace GalroZo.Server.Setup;

partial class UcSystemPrerequisites
{
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.Label lblTitle;
    private System.Windows.Forms.Label lblDescription;

    private System.Windows.Forms.Label lblAspNetCoreTitle;
    private System.Windows.Forms.Label lblAspNetCoreStatus;

    private System.Windows.Forms.Button btnCheckPrerequisites;
    private System.Windows.Forms.Button btnInstallAspNetCore;

    private System.Windows.Forms.ProgressBar progressAspNetCore;
    private System.Windows.Forms.Label lblInstallStatus;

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
        lblTitle = new System.Windows.Forms.Label();
        lblDescription = new System.Windows.Forms.Label();

        lblAspNetCoreTitle = new System.Windows.Forms.Label();
        lblAspNetCoreStatus = new System.Windows.Forms.Label();

        btnCheckPrerequisites = new System.Windows.Forms.Button();
        btnInstallAspNetCore = new System.Windows.Forms.Button();

        progressAspNetCore = new System.Windows.Forms.ProgressBar();
        lblInstallStatus = new System.Windows.Forms.Label();

        SuspendLayout();

        //
        // lblTitle
        //
        lblTitle.AutoSize = true;
        lblTitle.Font = new System.Drawing.Font(
            "Poppins",
            16F,
            System.Drawing.FontStyle.Bold);

        lblTitle.Location = new System.Drawing.Point(30, 30);
        lblTitle.Name = "lblTitle";
        lblTitle.Text = "System Prerequisites";

        //
        // lblDescription
        //
        lblDescription.AutoSize = true;
        lblDescription.Font = new System.Drawing.Font(
            "Poppins",
            10F);

        lblDescription.ForeColor = System.Drawing.Color.FromArgb(100, 116, 139);
        lblDescription.Location = new System.Drawing.Point(32, 75);
        lblDescription.Name = "lblDescription";
        lblDescription.Text = "Check the components required to run GalroZo Server.";

        //
        // lblAspNetCoreTitle
        //
        lblAspNetCoreTitle.AutoSize = true;
        lblAspNetCoreTitle.Font = new System.Drawing.Font(
            "Poppins",
            11F,
            System.Drawing.FontStyle.Bold);

        lblAspNetCoreTitle.Location = new System.Drawing.Point(35, 135);
        lblAspNetCoreTitle.Name = "lblAspNetCoreTitle";
        lblAspNetCoreTitle.Text = "Microsoft ASP.NET Core Runtime 8";

        //
        // lblAspNetCoreStatus
        //
        lblAspNetCoreStatus.AutoSize = true;
        lblAspNetCoreStatus.Font = new System.Drawing.Font(
            "Poppins",
            10F);

        lblAspNetCoreStatus.ForeColor = System.Drawing.Color.FromArgb(71, 85, 105);
        lblAspNetCoreStatus.Location = new System.Drawing.Point(35, 175);
        lblAspNetCoreStatus.MaximumSize = new System.Drawing.Size(650, 0);
        lblAspNetCoreStatus.Name = "lblAspNetCoreStatus";
        lblAspNetCoreStatus.Text = "ASP.NET Core Runtime status will appear here.";

        //
        // btnCheckPrerequisites
        //
        btnCheckPrerequisites.Font = new System.Drawing.Font(
            "Poppins",
            9F);

        btnCheckPrerequisites.Location = new System.Drawing.Point(35, 225);
        btnCheckPrerequisites.Name = "btnCheckPrerequisites";
        btnCheckPrerequisites.Size = new System.Drawing.Size(190, 40);
        btnCheckPrerequisites.Text = "Check Prerequisites";
        btnCheckPrerequisites.UseVisualStyleBackColor = true;

        //
        // btnInstallAspNetCore
        //
        btnInstallAspNetCore.Font = new System.Drawing.Font(
            "Poppins",
            9F);

        btnInstallAspNetCore.Location = new System.Drawing.Point(245, 225);
        btnInstallAspNetCore.Name = "btnInstallAspNetCore";
        btnInstallAspNetCore.Size = new System.Drawing.Size(230, 40);
        btnInstallAspNetCore.Text = "Install ASP.NET Core Runtime";
        btnInstallAspNetCore.UseVisualStyleBackColor = true;
        btnInstallAspNetCore.Visible = false;

        //
        // progressAspNetCore
        //
        progressAspNetCore.Location = new System.Drawing.Point(35, 290);
        progressAspNetCore.MarqueeAnimationSpeed = 30;
        progressAspNetCore.Name = "progressAspNetCore";
        progressAspNetCore.Size = new System.Drawing.Size(440, 18);
        progressAspNetCore.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
        progressAspNetCore.Visible = false;

        //
        // lblInstallStatus
        //
        lblInstallStatus.AutoSize = true;
        lblInstallStatus.Font = new System.Drawing.Font(
            "Poppins",
            9F);

        lblInstallStatus.ForeColor = System.Drawing.Color.FromArgb(71, 85, 105);
        lblInstallStatus.Location = new System.Drawing.Point(35, 325);
        lblInstallStatus.MaximumSize = new System.Drawing.Size(650, 0);
        lblInstallStatus.Name = "lblInstallStatus";
        lblInstallStatus.Text = "";
        lblInstallStatus.Visible = false;

        //
        // UcSystemPrerequisites
        //
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode =
            System.Windows.Forms.AutoScaleMode.Font;

        Controls.Add(lblTitle);
        Controls.Add(lblDescription);

        Controls.Add(lblAspNetCoreTitle);
        Controls.Add(lblAspNetCoreStatus);

        Controls.Add(btnCheckPrerequisites);
        Controls.Add(btnInstallAspNetCore);

        Controls.Add(progressAspNetCore);
        Controls.Add(lblInstallStatus);

        Name = "UcSystemPrerequisites";
        Size = new System.Drawing.Size(750, 500);

        ResumeLayout(false);
        PerformLayout();
    }
}
