namespace GalroZo.Server.Setup;

partial class UcInitializeSystem
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer? components = null;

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
        btnInitialize = new Button();
        lblStatus = new Label();

        SuspendLayout();

        lblTitle.AutoSize = true;
        lblTitle.Font = new Font("Poppins", 16F, FontStyle.Bold);
        lblTitle.Location = new Point(30, 30);
        lblTitle.Text = "Initialize System";
        
        lblDescription.AutoSize = true;
        lblDescription.Font = new Font("Poppins", 10F);
        lblDescription.ForeColor = Color.FromArgb(100,116,139);
        lblDescription.Location = new Point(32,75);
        lblDescription.Text = "Create required tables and initialize GalroZo system data.";

        btnInitialize.Text="Initialize System";
        btnInitialize.Size=new Size(180,40);
        btnInitialize.Location=new Point(35,150);

        lblStatus.AutoSize=true;
        lblStatus.Font=new Font("Poppins",10F,FontStyle.Bold);
        lblStatus.Location=new Point(35,220);
        lblStatus.Text="System initialization status will appear here.";

        Controls.Add(lblTitle);
        Controls.Add(lblDescription);
        Controls.Add(btnInitialize);
        Controls.Add(lblStatus);

        Name="UcInitializeSystem";
        Size=new Size(750,500);
        ResumeLayout(false);
        PerformLayout();
    }

    private Label lblTitle = null!;
    private Label lblDescription = null!;
    private Button btnInitialize = null!;
    private Label lblStatus = null!;
}
