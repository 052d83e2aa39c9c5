/*
 * Data shapes for reporting which principals can reach each shared folder on a machine.
 * SharedAccessReportRequest carries shares, each with a list of EffectivePermissionResult entries.
 * The Response types mirror these with added Guid ids and a ReceivedAtUtc time. The agent summary
 * derives its Status text from IsEnabled.
 */
using System.Collections.Generic;

namespace GalroZo.Shared.Models;

public class SharedAccessAgentSummary
{
    public Guid AgentId { get; set; }
    public int SharedFolderCount { get; set; }
    public DateTime? LastDiscoveryOn { get; set; }
    public bool IsEnabled { get; set; }
    /// <summary>
    /// Computed on each read and has no setter: true gives "Enabled", false gives "Disabled".
    /// </summary>
    public string Status => IsEnabled ? "Enabled" : "Disabled";
    public string AgentName { get; set; } = string.Empty;
    public string MachineName { get; set; } = string.Empty;
}

public class SharedAccessReportRequest
{
    public Guid AgentId { get; set; }
    /// <summary>
    /// Comes in with the request; the response keeps it next to its own ReceivedAtUtc, so both
    /// times stay available.
    /// </summary>
    public DateTime ScannedAtUtc { get; set; }
    public string MachineName { get; set; } = string.Empty;
    public List<SharedAccessShareResult> Shares { get; set; } = new List<SharedAccessShareResult>();
}

public class EffectivePermissionResult
{
    /// <summary>
    /// The deny flags for the share and NTFS layers sit beside both permission strings and the
    /// combined EffectiveAccess. This type does not compute EffectiveAccess from them.
    /// </summary>
    public bool HasShareDeny { get; set; }
    public bool HasNtfsDeny { get; set; }
    public string PrincipalName { get; set; } = string.Empty;
    /// <summary>
    /// The Windows security identifier, kept alongside PrincipalName and PrincipalType.
    /// </summary>
    public string PrincipalSid { get; set; } = string.Empty;
    public string PrincipalType { get; set; } = string.Empty;
    public string SharePermission { get; set; } = string.Empty;
    public string NtfsPermission { get; set; } = string.Empty;
    public string EffectiveAccess { get; set; } = string.Empty;
}

public class SharedAccessScanResponse
{
    public Guid SharedAccessScanId { get; set; }
    public Guid AgentId { get; set; }
    public DateTime ScannedAtUtc { get; set; }
    public DateTime ReceivedAtUtc { get; set; }
    public string MachineName { get; set; } = string.Empty;
    public List<SharedAccessShareResponse> Shares { get; set; } = new List<SharedAccessShareResponse>();
}

public class SharedAccessEffectivePermissionResponse
{
    /// <summary>
    /// The same fields as EffectivePermissionResult plus this id for the stored row.
    /// </summary>
    public Guid SharedAccessEffectivePermissionId { get; set; }
    public bool HasShareDeny { get; set; }
    public bool HasNtfsDeny { get; set; }
    public string PrincipalName { get; set; } = string.Empty;
    public string PrincipalSid { get; set; } = string.Empty;
    public string PrincipalType { get; set; } = string.Empty;
    public string SharePermission { get; set; } = string.Empty;
    public string NtfsPermission { get; set; } = string.Empty;
    public string EffectiveAccess { get; set; } = string.Empty;
}

/// <summary>
/// One shared folder as an agent reports it, with the effective access of each principal.
/// </summary>
public class SharedAccessShareResult
{
    public string ShareName { get; set; } = string.Empty;
    public string LocalPath { get; set; } = string.Empty;
    /// <summary>
    /// The network form of the share, for example \\HOST\Share, alongside the folder path on disk
    /// in LocalPath.
    /// </summary>
    public string UncPath { get; set; } = string.Empty;
    public List<EffectivePermissionResult> EffectivePermissions { get; set; } = new List<EffectivePermissionResult>();
}

public class SharedAccessShareResponse
{
    /// <summary>
    /// Adds an id to the shape of SharedAccessShareResult, and its permission list uses the
    /// response type.
    /// </summary>
    public Guid SharedAccessShareId { get; set; }
    public string ShareName { get; set; } = string.Empty;
    public string LocalPath { get; set; } = string.Empty;
    public string UncPath { get; set; } = string.Empty;
    public List<SharedAccessEffectivePermissionResponse> EffectivePermissions { get; set; } = new List<SharedAccessEffectivePermissionResponse>();
}
