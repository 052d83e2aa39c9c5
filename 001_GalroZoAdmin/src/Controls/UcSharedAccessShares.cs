using System;
using System.Collections.Generic;
using GalroZo.Shared.Models;

namespace GalroZo.Admin.Controls;

/// <summary>
/// Lists the shared folders of one agent's latest shared-access scan. A share's View asks for its
/// permissions.
/// </summary>
public class UcSharedAccessShares : UcDrillDownList
{
    private string _agentName = string.Empty;
    private string _machineName = string.Empty;
    private SharedAccessScanResponse? _scan;

    public UcSharedAccessShares()
    {
        Name = "UcSharedAccessShares";
        lblTitle.Text = "Shared Folders";
        AddColumn("colShareName", "Share Name", "ShareName", 220);
        AddColumn("colLocalPath", "Local Path", "LocalPath", 380);
        AddColumn("colUncPath", "UNC Path", "UncPath", 330);

        Load += UcSharedAccessShares_Load;
    }

    public event EventHandler<SharedAccessShareResponse>? ShareRequested;

    /// <summary>
    /// Must be called before the control is first shown, since Load fires once. A null scan means
    /// the agent has reported none yet.
    /// </summary>
    public void SetScan(string agentName, string machineName, SharedAccessScanResponse? scan)
    {
        _agentName = agentName;
        _machineName = machineName;
        _scan = scan;
    }

    private void UcSharedAccessShares_Load(object? sender, EventArgs e)
    {
        lblDescription.Text = _scan == null
            ? $"Agent: {_agentName}   |   Machine: {_machineName}   |   No shared-access scan has been received yet."
            : $"Agent: {_agentName}   |   Machine: {_machineName}   |   Scanned: {_scan.ScannedAtUtc.ToLocalTime():dd MMM yyyy HH:mm}";
        var shares = _scan?.Shares ?? new List<SharedAccessShareResponse>();
        dgvItems.DataSource = shares;
        lblCount.Text = shares.Count == 1 ? "1 shared folder" : $"{shares.Count} shared folders";
    }

    protected override void ViewItem(object item)
    {
        if (item is SharedAccessShareResponse share)
        {
            ShareRequested?.Invoke(this, share);
        }
    }
}
