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

/// <summary>
/// One entry of a browse result: a drive, a folder or a file on the agent's machine.
/// </summary>
public class AgentFileSystemItem
{
    public string Name { get; set; } = string.Empty;
    public string FullPath { get; set; } = string.Empty;
    public bool IsDrive { get; set; }
    public bool IsFolder { get; set; }
}

/// <summary>
/// The oldest Pending command that an agent receives when it polls; RequestJson is null for
/// commands that carry no arguments.
/// </summary>
public class AgentCommandResponse
{
    public Guid CommandId { get; set; }
    public string CommandType { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public string? RequestJson { get; set; }
}
