/*
 * Event data that names an agent, a year and month and a scan job by id, plus text already
 * formatted for display.
 */
using System;

namespace GalroZo.Admin.Controls;

public sealed class FilesProcessedRequestedEventArgs : EventArgs
{
    public Guid AgentId { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
    public Guid ScanJobId { get; set; }
    /// <summary>
    /// The display strings start out empty rather than null.
    /// </summary>
    public string AgentName { get; set; } = string.Empty;
    public string MonthDisplay { get; set; } = string.Empty;
    public string StartedDisplay { get; set; } = string.Empty;
    public string CompletedDisplay { get; set; } = string.Empty;

    public FilesProcessedRequestedEventArgs()
    {
    }
}
