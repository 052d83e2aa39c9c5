namespace GalroZo.Server.Setup;

public partial class UcDatabaseConfiguration
{
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.Label lblTitle;
    private System.Windows.Forms.Label lblDescription;

    private System.Windows.Forms.Label lblServer;
    private System.Windows.Forms.ComboBox cmbServer;

    private System.Windows.Forms.Label lblAuthentication;
    private System.Windows.Forms.ComboBox cmbAuthentication;

    private System.Windows.Forms.Label lblUsername;
    private System.Windows.Forms.TextBox txtUsername;

    private System.Windows.Forms.Label lblPassword;
    private System.Windows.Forms.TextBox txtPassword;

    private System.Windows.Forms.Label lblDatabase;
    private System.Windows.Forms.TextBox txtDatabase;

    private System.Windows.Forms.Button btnTestConnection;
    private System.Windows.Forms.Label lblConnectionStatus;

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
        this.lblTitle = new System.Windows.Forms.Label();
        this.lblDescription = new System.Windows.Forms.Label();

        this.lblServer = new System.Windows.Forms.Label();
        this.cmbServer =
            new System.Windows.Forms.ComboBox();

        this.lblAuthentication = new System.Windows.Forms.Label();
        this.cmbAuthentication = new System.Windows.Forms.ComboBox();

        this.lblUsername = new System.Windows.Forms.Label();
        this.txtUsername =new System.Windows.Forms.TextBox();

        this.lblPassword = new System.Windows.Forms.Label();
        this.txtPassword = new System.Windows.Forms.TextBox();

        this.lblDatabase = new System.Windows.Forms.Label();
        this.txtDatabase = new System.Windows.Forms.TextBox();

        this.btnTestConnection = new System.Windows.Forms.Button();

        this.lblConnectionStatus = new System.Windows.Forms.Label();

        this.SuspendLayout();

        this.lblTitle.AutoSize = true;
        this.lblTitle.Font = new System.Drawing.Font(
            "Poppins",
            16F,
            System.Drawing.FontStyle.Bold);
        this.lblTitle.Location =
            new System.Drawing.Point(30, 25);
        this.lblTitle.Text =
            "Database Configuration";

        this.lblDescription.AutoSize = true;
        this.lblDescription.Font = new System.Drawing.Font(
            "Poppins",
            10F);
        this.lblDescription.ForeColor =
            System.Drawing.Color.FromArgb(100, 116, 139);
        this.lblDescription.Location =
            new System.Drawing.Point(32, 65);
        this.lblDescription.Text =
            "Configure SQL Server connection details for GalroZo.";

        this.lblServer.AutoSize = true;
        this.lblServer.Location =
            new System.Drawing.Point(35, 130);
        this.lblServer.Text =
            "SQL Server Instance";

        this.cmbServer.Location =
            new System.Drawing.Point(220, 125);
        this.cmbServer.Size =
            new System.Drawing.Size(350, 30);
        this.cmbServer.DropDownStyle =
            System.Windows.Forms.ComboBoxStyle.DropDown;

        this.lblAuthentication.AutoSize = true;
        this.lblAuthentication.Location =
            new System.Drawing.Point(35, 180);
        this.lblAuthentication.Text =
            "Authentication";

        this.cmbAuthentication.Location =
            new System.Drawing.Point(220, 175);
        this.cmbAuthentication.Size =
            new System.Drawing.Size(350, 30);
        this.cmbAuthentication.Items.AddRange(
            new object[]
            {
                "Windows Authentication",
                "SQL Server Authentication"
            });
        this.cmbAuthentication.SelectedIndex = 0;

        this.lblUsername.AutoSize = true;
        this.lblUsername.Location =
            new System.Drawing.Point(35, 230);
        this.lblUsername.Text =
            "Username";

        this.txtUsername.Location =
            new System.Drawing.Point(220, 225);
        this.txtUsername.Size =
            new System.Drawing.Size(350, 30);

        this.lblPassword.AutoSize = true;
        this.lblPassword.Location =
            new System.Drawing.Point(35, 280);
        this.lblPassword.Text =
            "Password";

        this.txtPassword.Location =
            new System.Drawing.Point(220, 275);
        this.txtPassword.Size =
            new System.Drawing.Size(350, 30);
        this.txtPassword.PasswordChar = '*';

        this.lblDatabase.AutoSize = true;
        this.lblDatabase.Location =
            new System.Drawing.Point(35, 330);
        this.lblDatabase.Text =
            "Database Name";

        this.txtDatabase.Location =
            new System.Drawing.Point(220, 325);
        this.txtDatabase.Size =
            new System.Drawing.Size(350, 30);

        this.txtDatabase.Text = "GalroZo";
        this.txtDatabase.ReadOnly = true;
        this.txtDatabase.BackColor = System.Drawing.Color.FromArgb(245, 247, 250);

        this.btnTestConnection.Text =
            "Test Connection";
        this.btnTestConnection.Size =
            new System.Drawing.Size(150, 35);
        this.btnTestConnection.Location =
            new System.Drawing.Point(220, 390);

        this.lblConnectionStatus.AutoSize = true;
        this.lblConnectionStatus.Font =new System.Drawing.Font(
            "Poppins",
            10F,
            System.Drawing.FontStyle.Bold);
        this.lblConnectionStatus.Location =
            new System.Drawing.Point(220, 440);
        this.lblConnectionStatus.Text =
            string.Empty;

        this.Controls.Add(this.lblTitle);
        this.Controls.Add(this.lblDescription);

        this.Controls.Add(this.lblServer);
        this.Controls.Add(this.cmbServer);

        this.Controls.Add(this.lblAuthentication);
        this.Controls.Add(this.cmbAuthentication);

        this.Controls.Add(this.lblUsername);
        this.Controls.Add(this.txtUsername);

        this.Controls.Add(this.lblPassword);
        this.Controls.Add(this.txtPassword);

        this.Controls.Add(this.lblDatabase);
        this.Controls.Add(this.txtDatabase);

        this.Controls.Add(this.btnTestConnection);
        this.Controls.Add(this.lblConnectionStatus);

        this.Name = "UcDatabaseConfiguration";
        this.Size = new System.Drawing.Size(750, 500);

        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
