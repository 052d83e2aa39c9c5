/*
 * Data shapes for running a scan and reporting its results. They cover requests that create a job,
 * record each scanned file, record each finding and complete the job. They also cover the stored
 * job, file and finding records, and a policy that picks drives, folders and file types. Records
 * link by id: a file carries ScanJobId, and a finding carries both ScanJobId and ScannedFileId.
 * Job-level counts are long, while per-file counts and extracted text length are int.
 */
using System.Collections.Generic;

namespace GalroZo.Shared.Models;

public class CompleteScanJobRequest
{
    public long TotalFilesFound { get; set; }
    public long FilesProcessed { get; set; }
    public long FilesWithPii { get; set; }
    public long FindingsCount { get; set; }
    public long ErrorCount { get; set; }
    /// <summary>
    /// A string defaulting to "Completed" rather than a ScanJobStatus value, so any text is
    /// accepted here.
    /// </summary>
    public string Status { get; set; } = "Completed";
}

public class CreatePiiFindingRequest
{
    public Guid ScanJobId { get; set; }
    public long ScannedFileId { get; set; }
    /// <summary>
    /// Nullable, so a finding can be sent without a catalogue detector id.
    /// </summary>
    public Guid? DetectorCatalogId { get; set; }
    public int PiiCategory { get; set; }
    public string? MaskedValue { get; set; }
    public string? Location { get; set; }
    /// <summary>
    /// StartIndex and MatchLength mark the matched span; for example 12 and 10 cover positions 12
    /// through 21.
    /// </summary>
    public int StartIndex { get; set; }
    public int MatchLength { get; set; }
    public string DisplayName { get; set; } = string.Empty;
    public string RiskLevel { get; set; } = string.Empty;
}

public class CreateScannedFileRequest
{
    public Guid ScanJobId { get; set; }
    public int ExtractedTextLength { get; set; }
    public int FindingsCount { get; set; }
    public string? ErrorMessage { get; set; }
    public string FilePath { get; set; } = string.Empty;
    public string ProcessingStatus { get; set; } = string.Empty;
}

public class PiiFinding
{
    public Guid FindingId { get; set; }
    public Guid ScanJobId { get; set; }
    public long ScannedFileId { get; set; }
    public Guid? DetectorCatalogId { get; set; }
    public int PiiCategory { get; set; }
    public string? MaskedValue { get; set; }
    public string? Location { get; set; }
    public int StartIndex { get; set; }
    public int MatchLength { get; set; }
    public DateTime CreatedOnUtc { get; set; }
    public string DisplayName { get; set; } = string.Empty;
    public string RiskLevel { get; set; } = string.Empty;
}

public class ScanJob
{
    public Guid ScanJobId { get; set; }
    public Guid AgentId { get; set; }
    public DateTime CreatedOnUtc { get; set; }
    public DateTime? StartedOnUtc { get; set; }
    public DateTime? CompletedOnUtc { get; set; }
    public long TotalFilesFound { get; set; }
    public long FilesProcessed { get; set; }
    public long FilesWithPii { get; set; }
    public long FindingsCount { get; set; }
    /// <summary>
    /// Kept beside FindingsCount as separate stored totals; nothing here makes them add up to it.
    /// </summary>
    public long BuiltInFindingsCount { get; set; }
    public long CustomFindingsCount { get; set; }
    public long ErrorCount { get; set; }
    public long UnprocessedFilesCount { get; set; }
    public string AgentName { get; set; } = string.Empty;
    public string MachineName { get; set; } = string.Empty;
    public string ScanPath { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
}

public class ScannedFile
{
    public long ScannedFileId { get; set; }
    public Guid ScanJobId { get; set; }
    public long FileSizeBytes { get; set; }
    public DateTime? LastModifiedOnUtc { get; set; }
    public int ExtractedTextLength { get; set; }
    public int FindingsCount { get; set; }
    public string? ErrorMessage { get; set; }
    public DateTime? ProcessedOnUtc { get; set; }
    public string FileName { get; set; } = string.Empty;
    public string FilePath { get; set; } = string.Empty;
    public string FileExtension { get; set; } = string.Empty;
    public string ProcessingStatus { get; set; } = string.Empty;
}

public class ScanPolicySettings
{
    public bool IncludeRemovableDrives { get; set; }
    public bool IncludeNetworkDrives { get; set; }
    /// <summary>
    /// By default the policy takes all fixed drives and every listed file type, with OCR, hidden
    /// and system files on, and temporary files skipped.
    /// </summary>
    public bool ScanAllFixedDrives { get; set; } = true;
    /// <summary>
    /// Starts empty, so only drives are covered until folders are added.
    /// </summary>
    public List<string> AdditionalFolders { get; set; } = new List<string>();
    public bool ScanTextFiles { get; set; } = true;
    public bool ScanCsvFiles { get; set; } = true;
    public bool ScanWordFiles { get; set; } = true;
    public bool ScanExcelFiles { get; set; } = true;
    public bool ScanPdfFiles { get; set; } = true;
    public bool EnableOcr { get; set; } = true;
    public bool ScanHiddenFiles { get; set; } = true;
    public bool ScanSystemFiles { get; set; } = true;
    public bool SkipTemporaryFiles { get; set; } = true;
    /// <summary>
    /// Limit in megabytes, 100 unless set.
    /// </summary>
    public int MaximumFileSizeMb { get; set; } = 100;
    public List<string> ExcludedFolders { get; set; } = new List<string>();
    /// <summary>
    /// Entries include the leading dot. Assigning a new list replaces the .tmp and .bak defaults
    /// rather than adding to them.
    /// </summary>
    public List<string> ExcludedExtensions { get; set; } = new List<string> { ".tmp", ".bak" };
}

/// <summary>
/// Sent by an agent when it starts a scan; the server answers with the new job's id.
/// </summary>
public class CreateScanJobRequest
{
    public Guid AgentId { get; set; }
    public string AgentName { get; set; } = string.Empty;
    public string MachineName { get; set; } = string.Empty;
    public string ScanPath { get; set; } = string.Empty;
}
