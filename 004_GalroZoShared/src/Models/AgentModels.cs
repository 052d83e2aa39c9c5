using System.Collections.Generic;

namespace GalroZo.Shared.Models;

/// <summary>
/// A null Path carries no folder to browse.
/// </summary>
public class AgentFileSystemBrowseRequest
{
    public string? Path { get; set; }
}

public class AgentFileSystemBrowseResponse
{
    public string? CurrentPath { get; set; }
    public List<AgentFileSystemItem> Items { get; set; } = new List<AgentFileSystemItem>();
}

/// <summary>
/// IsActive and RetiredAtUtc/RetiredReason are separate fields; nothing here keeps them consistent.
/// </summary>
public class AgentResponse
{
    public Guid AgentId { get; set; }
    public string? IpAddress { get; set; }
    public string? WindowsUser { get; set; }
    public string? OperatingSystem { get; set; }
    public string? AgentVersion { get; set; }
    public bool IsActive { get; set; }
    public DateTime? RetiredAtUtc { get; set; }
    public string? RetiredReason { get; set; }
    public DateTime? LastSeenAtUtc { get; set; }
    public DateTime? RegisteredAtUtc { get; set; }
    /// <summary>
    /// Name and status strings default to empty rather than null, so serialized responses always
    /// carry them.
    /// </summary>
    public string AgentName { get; set; } = string.Empty;
    public string MachineName { get; set; } = string.Empty;
    public string AgentType { get; set; } = string.Empty;
    public string RegistrationStatus { get; set; } = string.Empty;
}
