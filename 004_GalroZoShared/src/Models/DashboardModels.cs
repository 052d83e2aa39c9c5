/*
 * Shapes the dashboard's data as plain settable properties. DashboardResponse carries the summary
 * counts, the paging and sort of the machine activity table, and three lists whose row types
 * follow. Every string and list starts non-null, so a reader meets null there only if a caller
 * sets it.
 */
using System.Collections.Generic;

namespace GalroZo.Shared.Models;

/// <summary>
/// The dashboard's figures, with one page of the machine activity table; MachineSort and
/// MachineSortDirection are the sort that was applied.
/// </summary>
public class DashboardResponse
{
    public int TotalAgents { get; set; }
    public int ActiveAgents { get; set; }
    public int TotalScans { get; set; }
    public int RunningScans { get; set; }
    public int TotalFindings { get; set; }
    public int HighRiskFindings { get; set; }
    public int MediumRiskFindings { get; set; }
    public int LowRiskFindings { get; set; }
    public int FilesScanned { get; set; }
    public int SensitiveFiles { get; set; }
    public int CompletedFiles { get; set; }
    public int UnprocessedFiles { get; set; }
    /// <summary>
    /// The paging fields all start at zero. Nothing in these classes ties MachineTotalPages to
    /// MachineTotalCount and MachinePageSize, so whatever fills the response has to keep them
    /// consistent.
    /// </summary>
    public int MachinePage { get; set; }
    public int MachinePageSize { get; set; }
    public int MachineTotalCount { get; set; }
    public int MachineTotalPages { get; set; }
    /// <summary>
    /// Until set, the response reports a descending sort on "pii".
    /// </summary>
    public string MachineSort { get; set; } = "pii";
    public string MachineSortDirection { get; set; } = "desc";
    public List<ActiveScanDashboardItem> ActiveScans { get; set; } = new();
    public List<SensitiveInformationDashboardItem> SensitiveInformation { get; set; } = new();
    public List<MachineScanActivityDashboardItem> MachineScanActivity { get; set; } = new();
}

public class ActiveScanDashboardItem
{
    public Guid ScanJobId { get; set; }
    public Guid AgentId { get; set; }
    public string AgentName { get; set; } = string.Empty;
    public string MachineName { get; set; } = string.Empty;
    public string ScanPath { get; set; } = string.Empty;
    /// <summary>
    /// StartedOnUtc may be null, while LastUpdatedOnUtc is a plain DateTime that reads
    /// DateTime.MinValue when never set.
    /// </summary>
    public DateTime? StartedOnUtc { get; set; }
    /// <summary>
    /// These per-scan counters are long, wider than the int totals on DashboardResponse.
    /// </summary>
    public long TotalFilesFound { get; set; }
    public long FilesProcessed { get; set; }
    public long FilesWithPii { get; set; }
    public long FindingsCount { get; set; }
    public long ErrorCount { get; set; }
    public DateTime LastUpdatedOnUtc { get; set; }
}

public class SensitiveInformationDashboardItem
{
    public string DisplayName { get; set; } = string.Empty;
    public int FindingCount { get; set; }
}

public class MachineScanActivityDashboardItem
{
    public Guid AgentId { get; set; }
    public string MachineName { get; set; } = string.Empty;
    public long Scanned { get; set; }
    public long PiiFindings { get; set; }
    public long Unprocessed { get; set; }
    public long NotScanned { get; set; }
    public string Status { get; set; } = string.Empty;
    public DateTime? LastScanOnUtc { get; set; }
}
