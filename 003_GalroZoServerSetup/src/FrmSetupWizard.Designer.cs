namespace GalroZo.Server.Setup;

public partial class FrmSetupWizard
{
    private System.ComponentModel.IContainer components = null!;

    private System.Windows.Forms.Panel pnlContent;
    private System.Windows.Forms.Panel pnlButtons;
    private System.Windows.Forms.Button btnBack;
    private System.Windows.Forms.Button btnNext;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Timer tmrPageState;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.pnlContent = new System.Windows.Forms.Panel();
        this.pnlButtons = new System.Windows.Forms.Panel();
        this.btnBack = new System.Windows.Forms.Button();
        this.btnNext = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        this.tmrPageState = new System.Windows.Forms.Timer(this.components);

        this.pnlButtons.SuspendLayout();
        this.SuspendLayout();

        // pnlContent
        this.pnlContent.BackColor = System.Drawing.Color.White;
        this.pnlContent.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnlContent.Name = "pnlContent";

        // pnlButtons
        this.pnlButtons.BackColor = System.Drawing.Color.FromArgb(248, 250, 252);
        this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.pnlButtons.Height = 60;
        this.pnlButtons.Name = "pnlButtons";
        this.pnlButtons.Controls.Add(this.btnBack);
        this.pnlButtons.Controls.Add(this.btnNext);
        this.pnlButtons.Controls.Add(this.btnCancel);

        // btnBack
        this.btnBack.Font = new System.Drawing.Font("Poppins", 9F);
        this.btnBack.Location = new System.Drawing.Point(440, 12);
        this.btnBack.Name = "btnBack";
        this.btnBack.Size = new System.Drawing.Size(110, 36);
        this.btnBack.Text = "< Back";
        this.btnBack.UseVisualStyleBackColor = true;

        // btnNext
        this.btnNext.Font = new System.Drawing.Font("Poppins", 9F, System.Drawing.FontStyle.Bold);
        this.btnNext.Location = new System.Drawing.Point(556, 12);
        this.btnNext.Name = "btnNext";
        this.btnNext.Size = new System.Drawing.Size(110, 36);
        this.btnNext.Text = "Next >";
        this.btnNext.UseVisualStyleBackColor = true;

        // btnCancel
        this.btnCancel.Font = new System.Drawing.Font("Poppins", 9F);
        this.btnCancel.Location = new System.Drawing.Point(682, 12);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(110, 36);
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;

        // tmrPageState
        this.tmrPageState.Enabled = true;
        this.tmrPageState.Interval = 500;

        // FrmSetupWizard
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.BackColor = System.Drawing.Color.White;
        this.ClientSize = new System.Drawing.Size(810, 600);
        this.Controls.Add(this.pnlContent);
        this.Controls.Add(this.pnlButtons);
        this.Font = new System.Drawing.Font("Poppins", 9F);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.Name = "FrmSetupWizard";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "GalroZo Server Setup";

        this.pnlButtons.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}
