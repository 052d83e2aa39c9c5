/*
 * Modal dialog that lets the user walk an Agent's drives and folders through AgentFileSystemClient
 * and hand back one chosen path in SelectedFolderPath with DialogResult.OK. Every navigation (the
 * initial load, a double-click or Back) goes through LoadFolderLevelAsync, which fetches one level
 * and refills the list. A null path asks for the top level, which is shown as "Agent Drives".
 * _currentPath holds the level last loaded and decides whether Back is enabled.
 */
using GalroZo.Admin.Services;
using GalroZo.Shared.Models;

namespace GalroZo.Admin.Controls;

public partial class FrmAgentFolderBrowser : Form
{
    private readonly AgentFileSystemClient _fileSystemClient;
    private readonly Guid _agentId;
    private readonly string _serverUrl;

    /// <summary>
    /// Null or blank means the drives level. It changes only after a successful browse, so a failed
    /// request leaves the previous level and list in place.
    /// </summary>
    private string? _currentPath;

    /// <summary>
    /// Stays empty unless Select Folder closes the dialog with OK.
    /// </summary>
    public string SelectedFolderPath { get; private set; } = string.Empty;

    public FrmAgentFolderBrowser(
        AgentFileSystemClient fileSystemClient,
        string serverUrl,
        Guid agentId)
    {
        InitializeComponent();

        _fileSystemClient = fileSystemClient;
        _serverUrl = serverUrl;
        _agentId = agentId;

        Load += FrmAgentFolderBrowser_Load;
        btnBack.Click += btnBack_Click;
        btnSelectFolder.Click += btnSelectFolder_Click;
        btnCancel.Click += btnCancel_Click;
        lstFolders.DoubleClick += lstFolders_DoubleClick;
        lstFolders.SelectedIndexChanged += lstFolders_SelectedIndexChanged;
    }

    private async void FrmAgentFolderBrowser_Load(object sender, EventArgs e)
    {
        await LoadFolderLevelAsync(null);
    }

    private async Task LoadFolderLevelAsync(string? path)
    {
        SetBusyState(true);

        try
        {
            var result = await _fileSystemClient.BrowseAsync(
                _serverUrl,
                _agentId,
                path);

            // Taken from the result rather than the requested path, so the path box and Back
            // follow what the browse returned.
            _currentPath = result.CurrentPath;

            txtCurrentPath.Text = string.IsNullOrWhiteSpace(_currentPath)
                ? "Agent Drives"
                : _currentPath;

            lstFolders.Items.Clear();

            foreach (var item in result.Items)
            {
                lstFolders.Items.Add(item);
            }

            btnBack.Enabled = !string.IsNullOrWhiteSpace(_currentPath);
            // Each new level starts with nothing selected, so the user must pick an item again
            // before selecting.
            btnSelectFolder.Enabled = false;
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                "Unable to browse folders on the selected Agent.\r\n\r\n" + ex.Message,
                "Agent Folder Browser",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
        finally
        {
            // Runs on success and on failure. It recomputes Back from _currentPath and re-enables
            // the list and Cancel.
            SetBusyState(false);
        }
    }

    private async void lstFolders_DoubleClick(object? sender, EventArgs e)
    {
        if (lstFolders.SelectedItem is not AgentFileSystemItem item)
        {
            return;
        }

        // Files and other entries are ignored, so only drives and folders open a new level.
        if (!item.IsDrive && !item.IsFolder)
        {
            return;
        }

        await LoadFolderLevelAsync(item.FullPath);
    }

    private async void btnBack_Click(object? sender, EventArgs e)
    {
        if (string.IsNullOrWhiteSpace(_currentPath))
        {
            return;
        }

        var current = _currentPath;
        var root = Path.GetPathRoot(current);

        // Parent and root use the local System.IO path rules with backslash trimming. For "C:\"
        // the trimmed path equals the trimmed root, so Back returns to the drives level instead of
        // asking for a parent.
        if (!string.IsNullOrWhiteSpace(root) &&
            string.Equals(current.TrimEnd('\\'), root.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase))
        {
            await LoadFolderLevelAsync(null);
            return;
        }

        DirectoryInfo? parent;

        try
        {
            // For "C:\Data\Logs" this gives "C:\Data". A path that throws is treated as having no
            // parent, and Back falls back to the drives level.
            parent = Directory.GetParent(current);
        }
        catch
        {
            parent = null;
        }

        if (parent == null)
        {
            await LoadFolderLevelAsync(null);
            return;
        }

        await LoadFolderLevelAsync(parent.FullName);
    }

    private void lstFolders_SelectedIndexChanged(object? sender, EventArgs e)
    {
        if (lstFolders.SelectedItem is not AgentFileSystemItem item)
        {
            btnSelectFolder.Enabled = false;
            return;
        }

        btnSelectFolder.Enabled = item.IsDrive || item.IsFolder;
    }

    private void btnSelectFolder_Click(object? sender, EventArgs e)
    {
        if (lstFolders.SelectedItem is not AgentFileSystemItem item)
        {
            MessageBox.Show(
                "Please select a folder.",
                "Agent Folder Browser",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);

            return;
        }

        // Uses the highlighted item's path, not _currentPath, so a folder is chosen by selecting
        // its entry in the list.
        SelectedFolderPath = item.FullPath;
        DialogResult = DialogResult.OK;
        Close();
    }

    private void btnCancel_Click(object? sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    private void SetBusyState(bool busy)
    {
        UseWaitCursor = busy;
        // Select is always disabled here, in both busy and idle states, and only a new list
        // selection turns it back on.
        btnBack.Enabled = !busy && !string.IsNullOrWhiteSpace(_currentPath);
        btnSelectFolder.Enabled = false;
        btnCancel.Enabled = !busy;
        lstFolders.Enabled = !busy;
    }
}
