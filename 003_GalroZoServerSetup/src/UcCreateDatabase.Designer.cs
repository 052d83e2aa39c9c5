namespace GalroZo.Server.Setup;

public partial class UcCreateDatabase
{
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.Label lblTitle;
    private System.Windows.Forms.Label lblDescription;

    private System.Windows.Forms.Button btnCreateDatabase;

    private System.Windows.Forms.Label lblStatus;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.lblTitle = new System.Windows.Forms.Label();
        this.lblDescription = new System.Windows.Forms.Label();

        this.btnCreateDatabase = new System.Windows.Forms.Button();

        this.lblStatus = new System.Windows.Forms.Label();

        this.SuspendLayout();

        this.lblTitle.AutoSize = true;

        this.lblTitle.Font = new System.Drawing.Font(
            "Poppins",
            16F,
            System.Drawing.FontStyle.Bold);

        this.lblTitle.Location =
            new System.Drawing.Point(30, 30);

        this.lblTitle.Text =
            "Create Database";


        this.lblDescription.AutoSize = true;

        this.lblDescription.Font = new System.Drawing.Font(
            "Poppins",
            10F);

        this.lblDescription.ForeColor =
            System.Drawing.Color.FromArgb(
                100,
                116,
                139);

        this.lblDescription.Location =
            new System.Drawing.Point(32, 75);

        this.lblDescription.Text =
            "Create GalroZo database and prepare the server environment.";


        this.btnCreateDatabase.Text =
            "Create Database";

        this.btnCreateDatabase.Size =
            new System.Drawing.Size(180, 40);

        this.btnCreateDatabase.Location =
            new System.Drawing.Point(35, 150);


        this.lblStatus.AutoSize = true;

        this.lblStatus.Font = new System.Drawing.Font(
            "Poppins",
            10F,
            System.Drawing.FontStyle.Bold);

        this.lblStatus.Location =
            new System.Drawing.Point(35, 220);

        this.lblStatus.Text =
            "Database creation status will appear here.";


        this.Controls.Add(this.lblTitle);
        this.Controls.Add(this.lblDescription);

        this.Controls.Add(this.btnCreateDatabase);

        this.Controls.Add(this.lblStatus);


        this.Name = "UcCreateDatabase";

        this.Size = new System.Drawing.Size(750, 500);

        this.ResumeLayout(false);

        this.PerformLayout();
    }
}
