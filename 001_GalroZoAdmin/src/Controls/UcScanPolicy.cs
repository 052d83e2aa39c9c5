/*
 * Windows Forms control for picking an agent, loading that agent's scan policy from the server,
 * editing it and posting it back. At load, agents are fetched through AgentClient and bound to the
 * combo box. Choosing an agent sends a GET to /api/agent-scan-policy/{id}, deserializes the
 * PolicyJson string into the shared _policy field, and LoadPolicy copies it into the controls.
 * Saving runs the other way: UpdatePolicyFromControls writes control state into that same _policy,
 * which is serialized and posted with a fixed version string. One HttpClient serves the control's
 * own requests and both client helpers, and Dispose releases it.
 */
using GalroZo.Admin.Services;
using GalroZo.Shared.Models;
using System.Net.Http.Json;
using System.Text.Json;

namespace GalroZo.Admin.Controls;

public class UcScanPolicy : UserControl
{
    /// <summary>
    /// The policy being edited. A successful load replaces it, with a fresh default instance on 404
    /// or an empty payload. Before a save it is changed in place, so any property the form does not
    /// edit goes back to the server as it was last loaded.
    /// </summary>
    private ScanPolicySettings _policy;
    private readonly AgentClient _agentClient;
    /// <summary>
    /// Shared with _agentClient and _fileSystemClient through their constructors and disposed in
    /// Dispose, after which none of the three can send requests.
    /// </summary>
    private readonly HttpClient _httpClient;
    private readonly AgentFileSystemClient _fileSystemClient;
    /// <summary>
    /// True while the combo box is being rebound, so that the SelectedIndexChanged events raised by
    /// the rebinding do not start policy loads.
    /// </summary>
    private bool _loadingAgents;

    private System.ComponentModel.IContainer? components;
    private Label lblTitle;
    private Label lblDescription;
    private Panel pnlPolicyCard;
    private Label lblAgent;
    private ComboBox cmbAgents;
    private Label lblScanLocations;
    private CheckBox chkScanAllFixedDrives;
    private CheckBox chkIncludeRemovableDrives;
    private Label lblFileTypes;
    private CheckBox chkTextFiles;
    private CheckBox chkCsvFiles;
    private CheckBox chkWordFiles;
    private CheckBox chkExcelFiles;
    private CheckBox chkPdfFiles;
    private Label lblScanOptions;
    private CheckBox chkEnableOcr;
    private CheckBox chkScanHiddenFiles;
    private CheckBox chkScanSystemFiles;
    private CheckBox chkSkipTemporaryFiles;
    private Label lblAdditionalFolders;
    private Button btnAddAdditionalFolder;
    private ListBox lstAdditionalFolders;
    private Button btnRemoveAdditionalFolder;
    private Label lblExcludedFolders;
    private Button btnAddExcludedFolder;
    private ListBox lstExcludedFolders;
    private Button btnRemoveExcludedFolder;
    private Label lblExcludedExtensions;
    private TextBox txtExcludedExtensions;
    private Button btnSavePolicy;

    public UcScanPolicy()
    {
        // Runs first because it creates every control that the handler subscriptions below refer
        // to.
        InitializeComponent();

        _policy = new ScanPolicySettings();
        _httpClient = new HttpClient();
        _agentClient = new AgentClient(_httpClient);
        _fileSystemClient = new AgentFileSystemClient(_httpClient);

        Load += UcScanPolicy_Load;
        cmbAgents.SelectedIndexChanged += cmbAgents_SelectedIndexChanged;

        btnAddAdditionalFolder.Click += btnAddAdditionalFolder_Click;
        btnRemoveAdditionalFolder.Click += btnRemoveAdditionalFolder_Click;

        btnAddExcludedFolder.Click += btnAddExcludedFolder_Click;
        btnRemoveExcludedFolder.Click += btnRemoveExcludedFolder_Click;

        btnSavePolicy.Click += btnSavePolicy_Click;
    }

    /// <summary>
    /// Blanks and locks the editor before any agent is chosen, so nothing can be edited or saved
    /// until a policy has loaded. Errors cannot escape this async void handler because
    /// LoadAgentsAsync catches them itself.
    /// </summary>
    private async void UcScanPolicy_Load(object? sender, EventArgs e)
    {
        SetPolicyControlsEnabled(false);
        ClearPolicyControls();
        await LoadAgentsAsync();
    }

    private async Task LoadAgentsAsync()
    {
        _loadingAgents = true;

        try
        {
            var agents = await _agentClient.GetAgentsAsync(UcSettings.ServerUrl);

            // The old source is cleared and the display and value members are set before the new
            // list is bound, so items show agent names and SelectedValue returns AgentId.
            cmbAgents.DataSource = null;
            cmbAgents.DisplayMember = nameof(AgentResponse.AgentName);
            cmbAgents.ValueMember = nameof(AgentResponse.AgentId);
            cmbAgents.DataSource = agents;
            // Binding a list selects its first item by default. Resetting to -1 means no agent is
            // chosen until the user picks one, and the _loadingAgents guard keeps these changes
            // from loading a policy.
            cmbAgents.SelectedIndex = -1;
            cmbAgents.Text = "Select an agent...";
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                "Unable to load agents.\r\n\r\n" + ex.Message,
                "Agent Load Error",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
        finally
        {
            // Cleared in finally so that a failed load does not leave every later selection
            // ignored.
            _loadingAgents = false;
        }
    }

    private async void cmbAgents_SelectedIndexChanged(object? sender, EventArgs e)
    {
        if (_loadingAgents)
        {
            return;
        }

        // SelectedValue is an object and is null when nothing is selected. The pattern accepts
        // only a non-empty Guid; anything else blanks and locks the editor.
        if (cmbAgents.SelectedValue is not Guid agentId || agentId == Guid.Empty)
        {
            SetPolicyControlsEnabled(false);
            ClearPolicyControls();
            return;
        }

        // The controls stay disabled while the request runs, so edits cannot be made to values
        // that the loaded policy is about to overwrite. They are enabled again only once this
        // agent's policy has loaded; a failed load leaves the editor disabled and blank, so no
        // other agent's policy can be saved to this one.
        SetPolicyControlsEnabled(false);
        if (await LoadAgentPolicyAsync(agentId))
        {
            SetPolicyControlsEnabled(true);
        }
        else if (Equals(cmbAgents.SelectedValue, agentId))
        {
            // Cleared only if this agent is still selected. If the user has moved on, the newer
            // selection owns the form, and clearing here would wipe its values.
            ClearPolicyControls();
        }
    }

    /// <summary>
    /// Returns false when the policy was not loaded, or when another agent was selected while the
    /// request ran; that late reply is dropped, and the newer selection's own load fills the form.
    /// </summary>
    private async Task<bool> LoadAgentPolicyAsync(Guid agentId)
    {
        try
        {
            // TrimEnd keeps a base address that ends in '/' from producing a double slash before
            // "api".
            var url =
                UcSettings.ServerUrl.TrimEnd('/') +
                $"/api/agent-scan-policy/{agentId}";

            var response = await _httpClient.GetAsync(url);

            // The selection may have changed while GetAsync was awaited, so a reply for an agent
            // that is no longer selected is dropped.
            if (!Equals(cmbAgents.SelectedValue, agentId))
            {
                return false;
            }

            // 404 is treated as "no stored policy": the form shows ScanPolicySettings defaults and
            // counts as loaded, so the editor unlocks and a save will create the agent's first
            // policy.
            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                _policy = new ScanPolicySettings();
                LoadPolicy();
                return true;
            }

            // On any other failure the method returns before LoadPolicy.
            if (!response.IsSuccessStatusCode)
            {
                // The response body is read only to add the server's explanation to the error
                // dialog.
                var error = await response.Content.ReadAsStringAsync();

                MessageBox.Show(
                    "Unable to load the scan policy.\r\n\r\n" +
                    $"Server returned {(int)response.StatusCode} " +
                    $"{response.StatusCode}.\r\n\r\n" +
                    error,
                    "Scan Policy",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                return false;
            }

            // The reply wraps the policy as a JSON string inside a JSON object, so it is decoded
            // in two steps: first this wrapper, then PolicyJson below.
            var payload =
                await response.Content.ReadFromJsonAsync<AgentScanPolicyResponse>();

            // Reading the body is a second await, so the selection is checked again before the
            // form is touched.
            if (!Equals(cmbAgents.SelectedValue, agentId))
            {
                return false;
            }

            if (payload == null ||
                string.IsNullOrWhiteSpace(payload.PolicyJson))
            {
                _policy = new ScanPolicySettings();
            }
            else
            {
                // Case-insensitive matching lets camelCase or PascalCase property names fill the
                // same properties. A "null" document yields null, which falls back to defaults
                // below. Malformed JSON throws and is reported by the catch, which returns false.
                var loadedPolicy =
                    JsonSerializer.Deserialize<ScanPolicySettings>(
                        payload.PolicyJson,
                        new JsonSerializerOptions
                        {
                            PropertyNameCaseInsensitive = true
                        });

                _policy = loadedPolicy ?? new ScanPolicySettings();
            }

            LoadPolicy();
            return true;
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                "Unable to load the scan policy.\r\n\r\n" + ex.Message,
                "Scan Policy",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
            return false;
        }
    }

    /// <summary>
    /// Copies _policy into the controls without changing their enabled state; the caller enables
    /// them. Extensions are joined with ", ", which GetExtensions splits again on commas, so
    /// ["tmp", "log"] shows as "tmp, log" and saves back as the same two entries.
    /// </summary>
    private void LoadPolicy()
    {
        chkScanAllFixedDrives.Checked = _policy.ScanAllFixedDrives;
        chkIncludeRemovableDrives.Checked = _policy.IncludeRemovableDrives;

        chkTextFiles.Checked = _policy.ScanTextFiles;
        chkCsvFiles.Checked = _policy.ScanCsvFiles;
        chkWordFiles.Checked = _policy.ScanWordFiles;
        chkExcelFiles.Checked = _policy.ScanExcelFiles;
        chkPdfFiles.Checked = _policy.ScanPdfFiles;

        chkEnableOcr.Checked = _policy.EnableOcr;
        chkScanHiddenFiles.Checked = _policy.ScanHiddenFiles;
        chkScanSystemFiles.Checked = _policy.ScanSystemFiles;
        chkSkipTemporaryFiles.Checked = _policy.SkipTemporaryFiles;

        LoadFolderList(
            lstAdditionalFolders,
            _policy.AdditionalFolders);

        LoadFolderList(
            lstExcludedFolders,
            _policy.ExcludedFolders);

        txtExcludedExtensions.Text =
            string.Join(", ", _policy.ExcludedExtensions);
    }

    /// <summary>
    /// Blanks the controls only; _policy keeps whatever was last loaded.
    /// </summary>
    private void ClearPolicyControls()
    {
        chkScanAllFixedDrives.Checked = false;
        chkIncludeRemovableDrives.Checked = false;

        chkTextFiles.Checked = false;
        chkCsvFiles.Checked = false;
        chkWordFiles.Checked = false;
        chkExcelFiles.Checked = false;
        chkPdfFiles.Checked = false;

        chkEnableOcr.Checked = false;
        chkScanHiddenFiles.Checked = false;
        chkScanSystemFiles.Checked = false;
        chkSkipTemporaryFiles.Checked = false;

        lstAdditionalFolders.Items.Clear();
        lstExcludedFolders.Items.Clear();

        txtExcludedExtensions.Clear();
    }

    /// <summary>
    /// The save button is included, so a save is impossible while the editor is locked. cmbAgents
    /// is left out so the user can always switch agents.
    /// </summary>
    private void SetPolicyControlsEnabled(bool enabled)
    {
        chkScanAllFixedDrives.Enabled = enabled;
        chkIncludeRemovableDrives.Enabled = enabled;

        chkTextFiles.Enabled = enabled;
        chkCsvFiles.Enabled = enabled;
        chkWordFiles.Enabled = enabled;
        chkExcelFiles.Enabled = enabled;
        chkPdfFiles.Enabled = enabled;

        chkEnableOcr.Enabled = enabled;
        chkScanHiddenFiles.Enabled = enabled;
        chkScanSystemFiles.Enabled = enabled;
        chkSkipTemporaryFiles.Enabled = enabled;

        lstAdditionalFolders.Enabled = enabled;
        btnAddAdditionalFolder.Enabled = enabled;
        btnRemoveAdditionalFolder.Enabled = enabled;

        lstExcludedFolders.Enabled = enabled;
        btnAddExcludedFolder.Enabled = enabled;
        btnRemoveExcludedFolder.Enabled = enabled;

        txtExcludedExtensions.Enabled = enabled;

        btnSavePolicy.Enabled = enabled;
    }

    private void btnAddAdditionalFolder_Click(object? sender, EventArgs e)
    {
        SelectAgentFolder(lstAdditionalFolders);
    }

    private void btnRemoveAdditionalFolder_Click(object? sender, EventArgs e)
    {
        RemoveSelectedFolder(lstAdditionalFolders);
    }

    private void btnAddExcludedFolder_Click(object? sender, EventArgs e)
    {
        SelectAgentFolder(lstExcludedFolders);
    }

    private void btnRemoveExcludedFolder_Click(object? sender, EventArgs e)
    {
        RemoveSelectedFolder(lstExcludedFolders);
    }

    /// <summary>
    /// Opens a dialog that browses the selected agent's own file system and adds the chosen path to
    /// targetList. Paths are trimmed, and a path already in the list is rejected without regard to
    /// case, so "C:\Data" blocks "c:\data".
    /// </summary>
    private void SelectAgentFolder(ListBox targetList)
    {
        if (cmbAgents.SelectedValue == null)
        {
            MessageBox.Show(
                "Please select an agent first.",
                "Scan Policy",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            return;
        }

        if (cmbAgents.SelectedValue is not Guid agentId || agentId == Guid.Empty)
        {
            MessageBox.Show(
                "The selected agent is not valid.",
                "Scan Policy",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            return;
        }

        // The using statement disposes the dialog after ShowDialog returns, because a modal form
        // is not disposed when it closes.
        using var folderBrowser = new FrmAgentFolderBrowser(
            _fileSystemClient,
            UcSettings.ServerUrl,
            agentId);

        if (folderBrowser.ShowDialog(this) != DialogResult.OK)
        {
            return;
        }

        // Trimmed before both the blank check and the duplicate check, so padded copies of a
        // listed path are still caught.
        var selectedFolder = folderBrowser.SelectedFolderPath.Trim();

        if (string.IsNullOrWhiteSpace(selectedFolder))
        {
            return;
        }

        foreach (var item in targetList.Items)
        {
            if (string.Equals(
                item?.ToString() ?? string.Empty,
                selectedFolder,
                StringComparison.OrdinalIgnoreCase))
            {
                MessageBox.Show(
                    "This folder is already in the list.",
                    "Scan Policy",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);

                return;
            }
        }

        targetList.Items.Add(selectedFolder);
    }

    /// <summary>
    /// After removing an item, selection moves to the neighbouring item so that repeated clicks
    /// keep removing. With three items, removing index 2 leaves two items, and the index is clamped
    /// to 1. Removing index 0 keeps index 0, which now selects what was the second item.
    /// </summary>
    private void RemoveSelectedFolder(ListBox listBox)
    {
        if (listBox.SelectedIndex < 0)
        {
            MessageBox.Show(
                "Please select a folder to remove.",
                "Scan Policy",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);

            return;
        }

        var selectedIndex = listBox.SelectedIndex;

        listBox.Items.RemoveAt(selectedIndex);

        if (listBox.Items.Count == 0)
        {
            return;
        }

        if (selectedIndex >= listBox.Items.Count)
        {
            selectedIndex = listBox.Items.Count - 1;
        }

        listBox.SelectedIndex = selectedIndex;
    }

    /// <summary>
    /// Clears first so that folders from the previously shown agent never linger. A null list
    /// leaves the box empty, and blank entries are skipped while the others are trimmed.
    /// </summary>
    private void LoadFolderList(
        ListBox listBox,
        IEnumerable<string>? folders)
    {
        listBox.Items.Clear();

        if (folders == null)
        {
            return;
        }

        foreach (var folder in folders)
        {
            if (string.IsNullOrWhiteSpace(folder))
            {
                continue;
            }

            listBox.Items.Add(folder.Trim());
        }
    }

    /// <summary>
    /// Validates the selection the same way SelectAgentFolder does, copies the controls into
    /// _policy, and posts it. Serialize uses default options and keeps PascalCase names, which the
    /// case-insensitive load accepts on the next read.
    /// </summary>
    private async void btnSavePolicy_Click(object? sender, EventArgs e)
    {
        if (cmbAgents.SelectedValue == null)
        {
            MessageBox.Show(
                "Please select an agent.",
                "Scan Policy",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            return;
        }

        if (cmbAgents.SelectedValue is not Guid agentId || agentId == Guid.Empty)
        {
            MessageBox.Show(
                "The selected agent is not valid.",
                "Scan Policy",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            return;
        }

        UpdatePolicyFromControls();

        var policyJson = JsonSerializer.Serialize(_policy);

        try
        {
            // PostAsJsonAsync uses the web serializer defaults, so this wrapper is sent with
            // camelCase names. PolicyJson travels as an escaped string nested inside the outer
            // JSON.
            var saveRequest = new
            {
                PolicyVersion = "1.0",
                PolicyJson = policyJson
            };

            var response = await _httpClient.PostAsJsonAsync(
                $"{UcSettings.ServerUrl.TrimEnd('/')}/api/agent-scan-policy/{agentId}",
                saveRequest);

            // Only the status code is shown here; the response body is not read.
            if (!response.IsSuccessStatusCode)
            {
                MessageBox.Show(
                    "Unable to save scan policy.\r\n\r\n" +
                    response.StatusCode,
                    "Scan Policy",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                return;
            }

            MessageBox.Show(
                "Scan policy saved successfully.",
                "Scan Policy",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                "Unable to save scan policy.\r\n\r\n" +
                ex.Message,
                "Scan Policy",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Writes every edited field back into the existing _policy object. IncludeNetworkDrives has no
    /// control and is always set to false, whatever value was loaded.
    /// </summary>
    private void UpdatePolicyFromControls()
    {
        _policy.ScanAllFixedDrives =
            chkScanAllFixedDrives.Checked;

        _policy.IncludeRemovableDrives =
            chkIncludeRemovableDrives.Checked;

        _policy.IncludeNetworkDrives = false;

        _policy.ScanTextFiles =
            chkTextFiles.Checked;

        _policy.ScanCsvFiles =
            chkCsvFiles.Checked;

        _policy.ScanWordFiles =
            chkWordFiles.Checked;

        _policy.ScanExcelFiles =
            chkExcelFiles.Checked;

        _policy.ScanPdfFiles =
            chkPdfFiles.Checked;

        _policy.EnableOcr =
            chkEnableOcr.Checked;

        _policy.ScanHiddenFiles =
            chkScanHiddenFiles.Checked;

        _policy.ScanSystemFiles =
            chkScanSystemFiles.Checked;

        _policy.SkipTemporaryFiles =
            chkSkipTemporaryFiles.Checked;

        _policy.AdditionalFolders =
            GetListBoxValues(lstAdditionalFolders);

        _policy.ExcludedFolders =
            GetListBoxValues(lstExcludedFolders);

        _policy.ExcludedExtensions =
            GetExtensions(txtExcludedExtensions.Text);
    }

    /// <summary>
    /// Keeps list order, trims each entry and drops blanks. It does not remove duplicates;
    /// SelectAgentFolder blocks them only when a folder is added.
    /// </summary>
    private List<string> GetListBoxValues(ListBox listBox)
    {
        var values = new List<string>();

        foreach (var item in listBox.Items)
        {
            var value = item?.ToString()?.Trim() ?? string.Empty;

            if (string.IsNullOrWhiteSpace(value))
            {
                continue;
            }

            values.Add(value);
        }

        return values;
    }

    /// <summary>
    /// Splits on commas, semicolons and line breaks, trims, drops blanks, and removes
    /// case-insensitive duplicates while keeping the first spelling. For ".tmp; .LOG,\r\n.log , "
    /// the pieces are ".tmp", ".LOG", ".log" and a blank; the blank is dropped and ".log" matches
    /// ".LOG", giving [".tmp", ".LOG"]. Leading dots are neither added nor removed.
    /// </summary>
    private List<string> GetExtensions(string value)
    {
        return value
            .Split(
                new[] { ',', ';', '\r', '\n' },
                StringSplitOptions.RemoveEmptyEntries)
            .Select(extension => extension.Trim())
            .Where(extension => !string.IsNullOrWhiteSpace(extension))
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToList();
    }

    /// <summary>
    /// Only PolicyJson is bound from the GET reply; any other fields in it are ignored.
    /// </summary>
    private class AgentScanPolicyResponse
    {
        public string PolicyJson { get; set; } = string.Empty;
    }

    /// <summary>
    /// Also disposes the HttpClient that this control created and shares with both client helpers.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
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
    /// Builds the whole layout in code. A root table holds a 96-pixel header row, a 465-pixel card
    /// row and a filler row. The card's seven-row table holds the agent picker, locations and file
    /// types, scan options, the two folder rows, the extensions row and the save panel. Two Resize
    /// handlers place controls by hand: the agent combo box is kept at most 430 pixels wide, and
    /// the save button is pinned to the right edge of its panel.
    /// </summary>
    private void InitializeComponent()
    {
        lblTitle = new Label();
        lblDescription = new Label();
        pnlPolicyCard = new Panel();

        lblAgent = new Label();
        cmbAgents = new ComboBox();

        lblScanLocations = new Label();
        chkScanAllFixedDrives = new CheckBox();
        chkIncludeRemovableDrives = new CheckBox();

        lblFileTypes = new Label();
        chkTextFiles = new CheckBox();
        chkCsvFiles = new CheckBox();
        chkWordFiles = new CheckBox();
        chkExcelFiles = new CheckBox();
        chkPdfFiles = new CheckBox();

        lblScanOptions = new Label();
        chkEnableOcr = new CheckBox();
        chkScanHiddenFiles = new CheckBox();
        chkScanSystemFiles = new CheckBox();
        chkSkipTemporaryFiles = new CheckBox();

        lblAdditionalFolders = new Label();
        btnAddAdditionalFolder = new Button();
        lstAdditionalFolders = new ListBox();
        btnRemoveAdditionalFolder = new Button();

        lblExcludedFolders = new Label();
        btnAddExcludedFolder = new Button();
        lstExcludedFolders = new ListBox();
        btnRemoveExcludedFolder = new Button();

        lblExcludedExtensions = new Label();
        txtExcludedExtensions = new TextBox();

        btnSavePolicy = new Button();

        SuspendLayout();

        AutoScaleDimensions = new SizeF(7F, 22F);
        AutoScaleMode = AutoScaleMode.Font;
        AutoScroll = true;
        BackColor = Color.FromArgb(246, 248, 251);
        Font = new Font("Poppins", 9F);
        Name = "UcScanPolicy";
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

        rootLayout.ColumnStyles.Add(
            new ColumnStyle(SizeType.Percent, 100F));

        rootLayout.RowStyles.Add(
            new RowStyle(SizeType.Absolute, 96F));

        rootLayout.RowStyles.Add(
            new RowStyle(SizeType.Absolute, 465F));

        rootLayout.RowStyles.Add(
            new RowStyle(SizeType.Percent, 100F));

        var pnlHeader = new Panel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.Transparent,
            Margin = new Padding(0, 0, 0, 10)
        };

        lblTitle.AutoSize = true;
        lblTitle.Font = new Font("Poppins", 18F, FontStyle.Bold);
        lblTitle.ForeColor = Color.FromArgb(17, 24, 39);
        lblTitle.Location = new Point(0, 0);
        lblTitle.Name = "lblTitle";
        lblTitle.Text = "Scan Policy";

        lblDescription.AutoSize = true;
        lblDescription.Font = new Font("Poppins", 9F);
        lblDescription.ForeColor = Color.FromArgb(100, 116, 139);
        lblDescription.Location = new Point(2, 38);
        lblDescription.Name = "lblDescription";
        lblDescription.Text =
            "Configure the discovery scan policy assigned to each agent.";

        pnlHeader.Controls.Add(lblTitle);
        pnlHeader.Controls.Add(lblDescription);

        pnlPolicyCard.Dock = DockStyle.Fill;
        pnlPolicyCard.BackColor = Color.White;
        pnlPolicyCard.BorderStyle = BorderStyle.FixedSingle;
        pnlPolicyCard.Margin = new Padding(0);
        pnlPolicyCard.Padding = new Padding(20, 14, 20, 14);
        pnlPolicyCard.Name = "pnlPolicyCard";

        var cardLayout = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.White,
            Margin = new Padding(0),
            Padding = new Padding(0),
            ColumnCount = 1,
            RowCount = 7
        };

        cardLayout.ColumnStyles.Add(
            new ColumnStyle(SizeType.Percent, 100F));

        cardLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 45F));
        cardLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 72F));
        cardLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 58F));
        cardLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 78F));
        cardLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 78F));
        cardLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 48F));
        cardLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));

        // Agent row

        var agentRow = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.Transparent,
            Margin = new Padding(0),
            Padding = new Padding(0),
            ColumnCount = 2,
            RowCount = 1
        };

        agentRow.ColumnStyles.Add(
            new ColumnStyle(SizeType.Absolute, 135F));

        agentRow.ColumnStyles.Add(
            new ColumnStyle(SizeType.Percent, 100F));

        ConfigureFieldLabel(lblAgent, "Select Agent");
        lblAgent.Dock = DockStyle.Fill;
        lblAgent.TextAlign = ContentAlignment.MiddleLeft;

        cmbAgents.DropDownStyle = ComboBoxStyle.DropDownList;
        cmbAgents.Font = new Font("Poppins", 8.5F);
        cmbAgents.Margin = new Padding(0, 5, 0, 7);
        cmbAgents.Name = "cmbAgents";

        var pnlAgentHost = new Panel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.Transparent,
            Margin = new Padding(0)
        };

        pnlAgentHost.Controls.Add(cmbAgents);

        pnlAgentHost.Resize += (_, _) =>
        {
            cmbAgents.Left = 0;
            cmbAgents.Top = 5;
            cmbAgents.Width = Math.Min(430, pnlAgentHost.ClientSize.Width);
        };

        agentRow.Controls.Add(lblAgent, 0, 0);
        agentRow.Controls.Add(pnlAgentHost, 1, 0);

        // Locations / File Types row

        var topPolicyRow = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.Transparent,
            Margin = new Padding(0),
            Padding = new Padding(0),
            ColumnCount = 2,
            RowCount = 1
        };

        topPolicyRow.ColumnStyles.Add(
            new ColumnStyle(SizeType.Percent, 45F));

        topPolicyRow.ColumnStyles.Add(
            new ColumnStyle(SizeType.Percent, 55F));

        var locationsPanel = CreateSectionPanel();
        var fileTypesPanel = CreateSectionPanel();

        ConfigureSectionLabel(
            lblScanLocations,
            "Scan Locations");

        lblScanLocations.Location = new Point(0, 2);

        ConfigureCheckBox(
            chkScanAllFixedDrives,
            "Scan all fixed drives",
            0,
            29,
            205);

        ConfigureCheckBox(
            chkIncludeRemovableDrives,
            "Include removable drives",
            220,
            29,
            220);

        locationsPanel.Controls.Add(lblScanLocations);
        locationsPanel.Controls.Add(chkScanAllFixedDrives);
        locationsPanel.Controls.Add(chkIncludeRemovableDrives);

        ConfigureSectionLabel(
            lblFileTypes,
            "File Types");

        lblFileTypes.Location = new Point(14, 2);

        ConfigureCheckBox(
            chkTextFiles,
            "Text",
            14,
            29,
            72);

        ConfigureCheckBox(
            chkCsvFiles,
            "CSV",
            90,
            29,
            72);

        ConfigureCheckBox(
            chkWordFiles,
            "Word",
            166,
            29,
            82);

        ConfigureCheckBox(
            chkExcelFiles,
            "Excel",
            252,
            29,
            82);

        ConfigureCheckBox(
            chkPdfFiles,
            "PDF",
            338,
            29,
            72);

        fileTypesPanel.Controls.Add(lblFileTypes);
        fileTypesPanel.Controls.Add(chkTextFiles);
        fileTypesPanel.Controls.Add(chkCsvFiles);
        fileTypesPanel.Controls.Add(chkWordFiles);
        fileTypesPanel.Controls.Add(chkExcelFiles);
        fileTypesPanel.Controls.Add(chkPdfFiles);

        topPolicyRow.Controls.Add(locationsPanel, 0, 0);
        topPolicyRow.Controls.Add(fileTypesPanel, 1, 0);

        // Scan options row

        var scanOptionsRow = CreateSectionPanel();

        ConfigureSectionLabel(
            lblScanOptions,
            "Scan Options");

        lblScanOptions.Location = new Point(0, 1);

        ConfigureCheckBox(
            chkEnableOcr,
            "Enable OCR",
            0,
            28,
            140);

        ConfigureCheckBox(
            chkScanHiddenFiles,
            "Scan hidden files",
            150,
            28,
            165);

        ConfigureCheckBox(
            chkScanSystemFiles,
            "Scan system files",
            325,
            28,
            170);

        ConfigureCheckBox(
            chkSkipTemporaryFiles,
            "Skip temporary files",
            505,
            28,
            190);

        scanOptionsRow.Controls.Add(lblScanOptions);
        scanOptionsRow.Controls.Add(chkEnableOcr);
        scanOptionsRow.Controls.Add(chkScanHiddenFiles);
        scanOptionsRow.Controls.Add(chkScanSystemFiles);
        scanOptionsRow.Controls.Add(chkSkipTemporaryFiles);

        // Additional folders row

        var additionalFoldersRow =
            CreateFolderRow();

        ConfigureFieldLabel(
            lblAdditionalFolders,
            "Additional folders");

        lblAdditionalFolders.Dock = DockStyle.Fill;
        lblAdditionalFolders.TextAlign = ContentAlignment.MiddleLeft;

        ConfigureListBox(lstAdditionalFolders);

        ConfigureSmallButton(
            btnAddAdditionalFolder,
            "Select Folder",
            100);

        ConfigureSmallButton(
            btnRemoveAdditionalFolder,
            "Remove",
            72);

        var additionalButtons =
            CreateFolderButtons();

        additionalButtons.Controls.Add(
            btnAddAdditionalFolder);

        additionalButtons.Controls.Add(
            btnRemoveAdditionalFolder);

        additionalFoldersRow.Controls.Add(
            lblAdditionalFolders,
            0,
            0);

        additionalFoldersRow.Controls.Add(
            lstAdditionalFolders,
            1,
            0);

        additionalFoldersRow.Controls.Add(
            additionalButtons,
            2,
            0);

        // Excluded folders row

        var excludedFoldersRow =
            CreateFolderRow();

        ConfigureFieldLabel(
            lblExcludedFolders,
            "Excluded folders");

        lblExcludedFolders.Dock = DockStyle.Fill;
        lblExcludedFolders.TextAlign = ContentAlignment.MiddleLeft;

        ConfigureListBox(lstExcludedFolders);

        ConfigureSmallButton(
            btnAddExcludedFolder,
            "Select Folder",
            100);

        ConfigureSmallButton(
            btnRemoveExcludedFolder,
            "Remove",
            72);

        var excludedButtons =
            CreateFolderButtons();

        excludedButtons.Controls.Add(
            btnAddExcludedFolder);

        excludedButtons.Controls.Add(
            btnRemoveExcludedFolder);

        excludedFoldersRow.Controls.Add(
            lblExcludedFolders,
            0,
            0);

        excludedFoldersRow.Controls.Add(
            lstExcludedFolders,
            1,
            0);

        excludedFoldersRow.Controls.Add(
            excludedButtons,
            2,
            0);

        // Excluded extensions row

        var extensionsRow = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.Transparent,
            Margin = new Padding(0),
            Padding = new Padding(0),
            ColumnCount = 3,
            RowCount = 1
        };

        extensionsRow.ColumnStyles.Add(
            new ColumnStyle(SizeType.Absolute, 135F));

        extensionsRow.ColumnStyles.Add(
            new ColumnStyle(SizeType.Percent, 100F));

        extensionsRow.ColumnStyles.Add(
            new ColumnStyle(SizeType.Absolute, 190F));

        ConfigureFieldLabel(
            lblExcludedExtensions,
            "Excluded extensions");

        lblExcludedExtensions.Dock = DockStyle.Fill;
        lblExcludedExtensions.TextAlign = ContentAlignment.MiddleLeft;

        txtExcludedExtensions.BorderStyle = BorderStyle.FixedSingle;
        txtExcludedExtensions.Font = new Font("Poppins", 8.5F);
        txtExcludedExtensions.Margin = new Padding(0, 8, 10, 8);
        txtExcludedExtensions.Name = "txtExcludedExtensions";
        txtExcludedExtensions.Dock = DockStyle.Fill;

        var savePanel = new Panel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.Transparent,
            Margin = new Padding(0)
        };

        btnSavePolicy.Anchor =
            AnchorStyles.Top |
            AnchorStyles.Right;

        btnSavePolicy.BackColor =
            Color.FromArgb(13, 110, 253);

        btnSavePolicy.Cursor =
            Cursors.Hand;

        btnSavePolicy.FlatStyle =
            FlatStyle.Flat;

        btnSavePolicy.FlatAppearance.BorderColor =
            Color.FromArgb(13, 110, 253);

        btnSavePolicy.FlatAppearance.BorderSize =
            1;

        btnSavePolicy.Font =
            new Font("Poppins", 8.5F);

        btnSavePolicy.ForeColor =
            Color.White;

        btnSavePolicy.Name =
            "btnSavePolicy";

        btnSavePolicy.Size =
            new Size(130, 36);

        btnSavePolicy.Text =
            "Save Policy";

        btnSavePolicy.UseVisualStyleBackColor =
            false;

        savePanel.Controls.Add(btnSavePolicy);

        savePanel.Resize += (_, _) =>
        {
            btnSavePolicy.Left =
                savePanel.ClientSize.Width -
                btnSavePolicy.Width;

            btnSavePolicy.Top = 8;
        };

        extensionsRow.Controls.Add(
            lblExcludedExtensions,
            0,
            0);

        extensionsRow.Controls.Add(
            txtExcludedExtensions,
            1,
            0);

        cardLayout.Controls.Add(agentRow, 0, 0);
        cardLayout.Controls.Add(topPolicyRow, 0, 1);
        cardLayout.Controls.Add(scanOptionsRow, 0, 2);
        cardLayout.Controls.Add(additionalFoldersRow, 0, 3);
        cardLayout.Controls.Add(excludedFoldersRow, 0, 4);
        cardLayout.Controls.Add(extensionsRow, 0, 5);
        cardLayout.Controls.Add(savePanel, 0, 6);

        pnlPolicyCard.Controls.Add(cardLayout);

        rootLayout.Controls.Add(pnlHeader, 0, 0);
        rootLayout.Controls.Add(pnlPolicyCard, 0, 1);

        Controls.Add(rootLayout);

        ResumeLayout(false);
    }

    private static Panel CreateSectionPanel()
    {
        return new Panel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.Transparent,
            Margin = new Padding(0)
        };
    }

    /// <summary>
    /// Three columns: a 135-pixel label column, a list that takes the remaining width, and a
    /// 190-pixel button column. The extensions row uses the same widths, so labels and inputs line
    /// up down the card.
    /// </summary>
    private static TableLayoutPanel CreateFolderRow()
    {
        var row = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.Transparent,
            Margin = new Padding(0),
            Padding = new Padding(0),
            ColumnCount = 3,
            RowCount = 1
        };

        row.ColumnStyles.Add(
            new ColumnStyle(SizeType.Absolute, 135F));

        row.ColumnStyles.Add(
            new ColumnStyle(SizeType.Percent, 100F));

        row.ColumnStyles.Add(
            new ColumnStyle(SizeType.Absolute, 190F));

        row.RowStyles.Add(
            new RowStyle(SizeType.Percent, 100F));

        return row;
    }

    /// <summary>
    /// A 17-pixel top padding lowers the buttons within the folder row, and turning off wrapping
    /// keeps Select Folder and Remove on one line.
    /// </summary>
    private static FlowLayoutPanel CreateFolderButtons()
    {
        return new FlowLayoutPanel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.Transparent,
            FlowDirection = FlowDirection.LeftToRight,
            WrapContents = false,
            Margin = new Padding(10, 0, 0, 0),
            Padding = new Padding(0, 17, 0, 0)
        };
    }

    private static void ConfigureSectionLabel(
        Label label,
        string text)
    {
        label.AutoSize = true;
        label.Font = new Font("Poppins", 9F, FontStyle.Bold);
        label.ForeColor = Color.FromArgb(17, 24, 39);
        label.Text = text;
    }

    private static void ConfigureFieldLabel(
        Label label,
        string text)
    {
        // AutoSize is off so that the Dock and TextAlign set by callers can centre the label
        // vertically within its cell.
        label.AutoSize = false;
        label.Font = new Font("Poppins", 8.5F);
        label.ForeColor = Color.FromArgb(51, 65, 85);
        label.Text = text;
    }

    private static void ConfigureCheckBox(
        CheckBox checkBox,
        string text,
        int x,
        int y,
        int width)
    {
        // AutoSize is off so that the caller's x, y and width set an exact 25-pixel-high box
        // inside the absolutely positioned section panels.
        checkBox.AutoSize = false;
        checkBox.Font = new Font("Poppins", 8.5F);
        checkBox.ForeColor = Color.FromArgb(51, 65, 85);
        checkBox.Location = new Point(x, y);
        checkBox.Size = new Size(width, 25);
        checkBox.Text = text;
        checkBox.UseVisualStyleBackColor = true;
    }

    private static void ConfigureListBox(
        ListBox listBox)
    {
        listBox.Dock = DockStyle.Fill;
        listBox.BorderStyle = BorderStyle.FixedSingle;
        listBox.Font = new Font("Poppins", 8F);
        listBox.ForeColor = Color.FromArgb(51, 65, 85);
        // Turning IntegralHeight off lets the docked list fill its row exactly instead of
        // shrinking to a whole number of item heights.
        listBox.IntegralHeight = false;
        listBox.Margin = new Padding(0, 7, 0, 7);
    }

    private static void ConfigureSmallButton(
        Button button,
        string text,
        int width)
    {
        button.BackColor = Color.White;
        button.Cursor = Cursors.Hand;
        button.FlatStyle = FlatStyle.Flat;
        button.FlatAppearance.BorderColor =
            Color.FromArgb(203, 213, 225);
        button.Font = new Font("Poppins", 8F);
        button.ForeColor = Color.FromArgb(51, 65, 85);
        button.Margin = new Padding(0, 0, 8, 0);
        button.Size = new Size(width, 30);
        button.Text = text;
        button.UseVisualStyleBackColor = false;
    }
}
