/*
 * Lifecycle states of a scan job; Pending is 0, the default.
 */
namespace GalroZo.Shared.Models;

public enum ScanJobStatus
{
    Pending = 0,
    Running = 1,
    Completed = 2,
    Failed = 3,
    Cancelled = 4
}
