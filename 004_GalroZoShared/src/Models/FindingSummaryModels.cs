namespace GalroZo.Shared.Models;

/// <summary>
/// This is an aggregate over an agent's scans. Counts are long, but ScanCount is an int.
/// </summary>
public class FindingAgentSummary
{
    public Guid AgentId { get; set; }
    public int ScanCount { get; set; }
    public long FilesProcessed { get; set; }
    public long FilesWithPii { get; set; }
    public long FindingsCount { get; set; }
    /// <summary>
    /// LastScanOn is null when the agent has no scans; unlike other timestamps, the name has no Utc
    /// suffix.
    /// </summary>
    public DateTime? LastScanOn { get; set; }
    public string AgentName { get; set; } = string.Empty;
    public string MachineName { get; set; } = string.Empty;
}

public class FindingScanSummary
{
    public Guid ScanJobId { get; set; }
    public Guid AgentId { get; set; }
    /// <summary>
    /// StartedOn and CompletedOn stay null until the job reaches those stages.
    /// </summary>
    public DateTime? StartedOn { get; set; }
    public DateTime? CompletedOn { get; set; }
    public long FilesProcessed { get; set; }
    public long FilesWithPii { get; set; }
    public long FindingsCount { get; set; }
    public long ErrorCount { get; set; }
    public string AgentName { get; set; } = string.Empty;
    public string MachineName { get; set; } = string.Empty;
    public string ScanPath { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
}

/// <summary>
/// A file of one scan with its findings; FileType is the file's extension and HighestRisk the
/// most severe risk level among them.
/// </summary>
public class FindingFileSummary
{
    public long ScannedFileId { get; set; }
    public Guid ScanJobId { get; set; }
    public long FindingsCount { get; set; }
    public string FileName { get; set; } = string.Empty;
    public string FilePath { get; set; } = string.Empty;
    public string FileType { get; set; } = string.Empty;
    public string HighestRisk { get; set; } = string.Empty;
}

/// <summary>
/// One finding in a file. DetectorName is the finding's display name and Category its
/// PiiCategory name.
/// </summary>
public class FindingDetailItem
{
    public long ScannedFileId { get; set; }
    public Guid ScanJobId { get; set; }
    public bool IsBuiltIn { get; set; }
    public string DetectorName { get; set; } = string.Empty;
    public string Category { get; set; } = string.Empty;
    public string MaskedValue { get; set; } = string.Empty;
    public string Location { get; set; } = string.Empty;
    public string RiskLevel { get; set; } = string.Empty;
}
