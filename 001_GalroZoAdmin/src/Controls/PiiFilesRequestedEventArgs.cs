/*
 * Event data with the same fields as the files-processed event args: agent, year and month, scan
 * job id and preformatted display text.
 */
using System;

namespace GalroZo.Admin.Controls;

public sealed class PiiFilesRequestedEventArgs : EventArgs
{
    public Guid AgentId { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
    public Guid ScanJobId { get; set; }
    /// <summary>
    /// Each text field defaults to an empty string.
    /// </summary>
    public string AgentName { get; set; } = string.Empty;
    public string MonthDisplay { get; set; } = string.Empty;
    public string StartedDisplay { get; set; } = string.Empty;
    public string CompletedDisplay { get; set; } = string.Empty;

    public PiiFilesRequestedEventArgs()
    {
    }
}
