/*
 * Lets an admin pick an agent and send it a scan command over HTTP. On load the control fetches
 * agents from UcSettings.ServerUrl and binds them to the combo box. Start Scan passes the selected
 * agent's id to AgentCommandClient and reports the result in the status label and a message box.
 * Both API clients share one HttpClient that the control owns and disposes. The layout is built in
 * code from table layouts, and field hosts cap the width of their single child.
 */
using GalroZo.Admin.Services;
using GalroZo.Shared.Models;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GalroZo.Admin.Controls;

public sealed class AgentHistoryRequestedEventArgs : EventArgs
{
    public Guid AgentId { get; set; }

    public string AgentName { get; set; } = string.Empty;
}

/// <summary>
/// Minimal Scan Management surface.
/// - Scan Management is command-driven instead of direct scanner execution.
/// - Admin sends SCAN commands to the Agent HTTP API.
/// </summary>
public class UcScanManagement : UserControl
{
    /// <summary>
    /// Shared by both clients below and disposed in Dispose, so the clients must not outlive this
    /// control.
    /// </summary>
    private readonly HttpClient _httpClient;
    private readonly AgentClient _agentClient;
    private readonly AgentCommandClient _agentCommandClient;

    private IContainer components;
    private Label lblTitle;
    private Label lblDescription;
    private Panel pnlScanCard;
    private Label lblAgent;
    private ComboBox cmbAgents;
    private Label lblPolicy;
    private TextBox txtPolicy;
    private Button btnStartScan;
    private Label lblStatus;
    private Label lblStatusValue;

    public UcScanManagement()
    {
        InitializeComponent();

        _httpClient = new HttpClient();
        _agentClient = new AgentClient(_httpClient);
        _agentCommandClient = new AgentCommandClient(_httpClient);

        // Handlers are attached only after InitializeComponent, because the controls are null
        // until it runs.
        btnStartScan.Click += btnStartScan_Click;
        Load += UcScanManagement_Load;
        cmbAgents.SelectedIndexChanged += CmbAgents_SelectedIndexChanged;
    }

    /// <summary>
    /// Creates SCAN command for selected Agent instead of running local Admin scanner.
    /// </summary>
    private async void btnStartScan_Click(object sender, EventArgs e)
    {
        // SelectedItem is null when the agent list is empty or failed to load.
        if (cmbAgents.SelectedItem == null)
        {
            MessageBox.Show(
                "Please select an agent.",
                 "Scan",
                 MessageBoxButtons.OK,
                 MessageBoxIcon.Warning);

            return;
        }

        // The cast assumes the bound list holds AgentResponse items.
        var selectedAgent = (AgentResponse)cmbAgents.SelectedItem;

        try
        {
            // Disabling the button during the await prevents repeated clicks from sending
            // duplicate commands. The finally block re-enables it on success, failure or
            // exception.
            btnStartScan.Enabled = false;

            lblStatusValue.Text = "Sending command...";

            // Create SCAN command for the selected agent.
            var success = await _agentCommandClient.RunScanAsync(
                UcSettings.ServerUrl,
                selectedAgent.AgentId);

            // A false result is a failure the client reported without throwing. Thrown errors go
            // to the catch block instead.
            if (success)
            {
                lblStatusValue.Text = "Scan command sent";

                MessageBox.Show(
                    "Scan command created successfully.",
                    "Scan",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            else
            {
                lblStatusValue.Text = "Failed";

                MessageBox.Show(
                    "Unable to create scan command.",
                    "Scan",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }
        catch (Exception ex)
        {
            lblStatusValue.Text = "Error";

            MessageBox.Show(
                "Unable to start scan.\r\n\r\n" + ex.Message,
                "Scan Error",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
        finally
        {
            btnStartScan.Enabled = true;
        }
    }

    private async void UcScanManagement_Load(object sender, EventArgs e)
    {
        // LoadAgentsAsync catches its own exceptions, so nothing escapes this async void handler
        // into the message loop.
        await LoadAgentsAsync();
    }

    private async Task LoadAgentsAsync()
    {
        try
        {
            var agents = await _agentClient.GetAgentsAsync(UcSettings.ServerUrl);

            cmbAgents.DataSource = agents;
            // These names are resolved by reflection at runtime, so they must match AgentResponse
            // property names exactly.
            cmbAgents.DisplayMember = "AgentName";
            cmbAgents.ValueMember = "AgentId";
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                "Unable to load agents.\r\n\r\n" + ex.Message,
                 "Agent Load Error",
                 MessageBoxButtons.OK,
                 MessageBoxIcon.Error);
        }
    }

    private void CmbAgents_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (cmbAgents.SelectedItem == null)
        {
            return;
        }

        var selectedAgent = (AgentResponse)cmbAgents.SelectedItem;
        // Every selected agent gets the same fixed text.
        txtPolicy.Text = "Assigned Scan Policy";
    }

    protected override void Dispose(bool disposing)
    {
        // components is never assigned in InitializeComponent, so the null check is required.
        if (disposing && components != null)
        {
            components.Dispose();
        }

        if (disposing)
        {
            _httpClient.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// The root table has a 96px header row, a 290px card row and a filling row. The card stacks
    /// agent, policy and action rows above a status panel. SuspendLayout and ResumeLayout batch the
    /// layout work.
    /// </summary>
    private void InitializeComponent()
    {
        lblTitle = new Label();
        lblDescription = new Label();
        pnlScanCard = new Panel();
        lblAgent = new Label();
        cmbAgents = new ComboBox();
        lblPolicy = new Label();
        txtPolicy = new TextBox();
        btnStartScan = new Button();
        lblStatus = new Label();
        lblStatusValue = new Label();

        SuspendLayout();

        AutoScaleDimensions = new SizeF(7f, 22f);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(246, 248, 251);
        Font = new Font("Poppins", 9f);
        Name = "UcScanManagement";
        Size = new Size(1200, 760);

        var rootLayout = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.Transparent,
            Margin = new Padding(0),
            Padding = new Padding(28, 22, 28, 24),
            ColumnCount = 1,
            RowCount = 3
        };
        rootLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        rootLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 96f));
        rootLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 290f));
        rootLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));

        var headerPanel = new Panel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.Transparent,
            Margin = new Padding(0, 0, 0, 10)
        };

        lblTitle.AutoSize = true;
        lblTitle.Font = new Font("Poppins", 18f, FontStyle.Bold);
        lblTitle.ForeColor = Color.FromArgb(17, 24, 39);
        lblTitle.Location = new Point(0, 0);
        lblTitle.Name = "lblTitle";
        lblTitle.Text = "Scan Management";

        lblDescription.AutoSize = true;
        lblDescription.Font = new Font("Poppins", 9f);
        lblDescription.ForeColor = Color.FromArgb(100, 116, 139);
        lblDescription.Location = new Point(2, 38);
        lblDescription.Name = "lblDescription";
        lblDescription.Text = "Start discovery scans using the assigned scan policy.";

        headerPanel.Controls.Add(lblTitle);
        headerPanel.Controls.Add(lblDescription);

        pnlScanCard.Dock = DockStyle.Fill;
        pnlScanCard.BackColor = Color.White;
        pnlScanCard.BorderStyle = BorderStyle.FixedSingle;
        pnlScanCard.Margin = new Padding(0);
        pnlScanCard.Padding = new Padding(22, 18, 22, 18);
        pnlScanCard.Name = "pnlScanCard";

        var cardLayout = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.White,
            Margin = new Padding(0),
            Padding = new Padding(0),
            ColumnCount = 1,
            RowCount = 4
        };
        cardLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        cardLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 54f));
        cardLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 54f));
        cardLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 58f));
        cardLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));

        var agentRow = CreateFormRow();

        lblAgent.Dock = DockStyle.Fill;
        lblAgent.AutoSize = false;
        lblAgent.Font = new Font("Poppins", 8.5f, FontStyle.Bold);
        lblAgent.ForeColor = Color.FromArgb(30, 41, 59);
        lblAgent.Name = "lblAgent";
        lblAgent.Text = "Select Agent";
        lblAgent.TextAlign = ContentAlignment.MiddleLeft;

        cmbAgents.Dock = DockStyle.None;
        cmbAgents.DropDownStyle = ComboBoxStyle.DropDownList;
        cmbAgents.FlatStyle = FlatStyle.Standard;
        cmbAgents.Font = new Font("Poppins", 8.5f);
        cmbAgents.Margin = new Padding(0, 9, 0, 9);
        cmbAgents.Name = "cmbAgents";

        var agentHost = CreateFieldHost(520);
        agentHost.Controls.Add(cmbAgents);

        agentRow.Controls.Add(lblAgent, 0, 0);
        agentRow.Controls.Add(agentHost, 1, 0);

        var policyRow = CreateFormRow();

        lblPolicy.Dock = DockStyle.Fill;
        lblPolicy.AutoSize = false;
        lblPolicy.Font = new Font("Poppins", 8.5f, FontStyle.Bold);
        lblPolicy.ForeColor = Color.FromArgb(30, 41, 59);
        lblPolicy.Name = "lblPolicy";
        lblPolicy.Text = "Assigned Policy";
        lblPolicy.TextAlign = ContentAlignment.MiddleLeft;

        txtPolicy.Dock = DockStyle.None;
        txtPolicy.BackColor = Color.FromArgb(248, 250, 252);
        txtPolicy.BorderStyle = BorderStyle.FixedSingle;
        txtPolicy.Font = new Font("Poppins", 8.5f);
        txtPolicy.ForeColor = Color.FromArgb(51, 65, 85);
        txtPolicy.Margin = new Padding(0, 10, 0, 10);
        txtPolicy.Name = "txtPolicy";
        txtPolicy.ReadOnly = true;

        var policyHost = CreateFieldHost(700);
        policyHost.Controls.Add(txtPolicy);

        policyRow.Controls.Add(lblPolicy, 0, 0);
        policyRow.Controls.Add(policyHost, 1, 0);

        var actionRow = CreateFormRow();

        var actionSpacer = new Label
        {
            Dock = DockStyle.Fill,
            AutoSize = false,
            Text = string.Empty
        };

        var buttonHost = new Panel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.Transparent,
            Margin = new Padding(0)
        };

        btnStartScan.BackColor = Color.FromArgb(13, 110, 253);
        btnStartScan.Cursor = Cursors.Hand;
        btnStartScan.FlatStyle = FlatStyle.Flat;
        btnStartScan.FlatAppearance.BorderColor = Color.FromArgb(13, 110, 253);
        btnStartScan.FlatAppearance.BorderSize = 1;
        btnStartScan.Font = new Font("Poppins", 8.5f);
        btnStartScan.ForeColor = Color.White;
        btnStartScan.Location = new Point(0, 10);
        btnStartScan.Name = "btnStartScan";
        btnStartScan.Size = new Size(120, 36);
        btnStartScan.Text = "Start Scan";
        btnStartScan.UseVisualStyleBackColor = false;

        buttonHost.Controls.Add(btnStartScan);

        actionRow.Controls.Add(actionSpacer, 0, 0);
        actionRow.Controls.Add(buttonHost, 1, 0);

        var statusPanel = new Panel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.FromArgb(248, 250, 252),
            Margin = new Padding(0, 8, 0, 0),
            Padding = new Padding(16, 0, 16, 0)
        };

        var statusLayout = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.Transparent,
            Margin = new Padding(0),
            Padding = new Padding(0),
            ColumnCount = 3,
            RowCount = 1
        };
        statusLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 135f));
        statusLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 220f));
        statusLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        statusLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));

        lblStatus.Dock = DockStyle.Fill;
        lblStatus.AutoSize = false;
        lblStatus.Font = new Font("Poppins", 8.5f, FontStyle.Bold);
        lblStatus.ForeColor = Color.FromArgb(30, 41, 59);
        lblStatus.Name = "lblStatus";
        lblStatus.Text = "Status";
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;

        lblStatusValue.Dock = DockStyle.Fill;
        lblStatusValue.AutoSize = false;
        lblStatusValue.Font = new Font("Poppins", 8.5f, FontStyle.Regular);
        lblStatusValue.ForeColor = Color.FromArgb(22, 101, 52);
        lblStatusValue.Name = "lblStatusValue";
        lblStatusValue.Text = "Ready";
        lblStatusValue.TextAlign = ContentAlignment.MiddleLeft;

        statusLayout.Controls.Add(lblStatus, 0, 0);
        statusLayout.Controls.Add(lblStatusValue, 1, 0);

        statusPanel.Controls.Add(statusLayout);

        cardLayout.Controls.Add(agentRow, 0, 0);
        cardLayout.Controls.Add(policyRow, 0, 1);
        cardLayout.Controls.Add(actionRow, 0, 2);
        cardLayout.Controls.Add(statusPanel, 0, 3);

        pnlScanCard.Controls.Add(cardLayout);

        rootLayout.Controls.Add(headerPanel, 0, 0);
        rootLayout.Controls.Add(pnlScanCard, 0, 1);

        Controls.Add(rootLayout);

        ResumeLayout(false);
    }

    /// <summary>
    /// Makes a two-column row: a fixed 155px label column and a field column that takes the
    /// remaining width.
    /// </summary>
    private static TableLayoutPanel CreateFormRow()
    {
        var row = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.Transparent,
            Margin = new Padding(0),
            Padding = new Padding(0),
            ColumnCount = 2,
            RowCount = 1
        };
        row.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 155f));
        row.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        row.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        return row;
    }

    private static Panel CreateFieldHost(int maximumWidth)
    {
        var host = new Panel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.Transparent,
            Margin = new Padding(0),
            Padding = new Padding(0)
        };

        // Resize can fire before the field is added, hence the empty check.
        host.Resize += (_, _) =>
        {
            if (host.Controls.Count == 0)
            {
                return;
            }

            var field = host.Controls[0];
            // The width is the smaller of the cap and the host width. With a 520 cap, an 800px
            // host gives 520 and a 300px host gives 300. The field stays pinned to the left edge.
            var width = Math.Min(maximumWidth, host.ClientSize.Width);
            field.Width = Math.Max(0, width);
            field.Left = 0;
        };

        return host;
    }
}
