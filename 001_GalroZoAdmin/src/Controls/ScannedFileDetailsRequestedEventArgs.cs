using System;
using GalroZo.Shared.Models;
using EFScannedFile = GalroZo.Shared.Models.ScannedFile;

namespace GalroZo.Admin.Controls
{
    /// <summary>
    /// Raised when the user requests to view details of a selected scanned file.
    /// Contains the clicked discovery record and parent evidence labels.
    /// </summary>
    public sealed class ScannedFileDetailsRequestedEventArgs : EventArgs
    {
        public EFScannedFile ScannedFile { get; }
        public Guid AgentId { get; }
        public string AgentName { get; }
        public Guid ScanJobId { get; }
        /// <summary>
        /// Times arrive already formatted for display; handlers get text, not timestamps.
        /// </summary>
        public string StartedDisplay { get; }
        public string CompletedDisplay { get; }

        public ScannedFileDetailsRequestedEventArgs(
            EFScannedFile scannedFile,
            Guid agentId,
            string agentName,
            Guid scanJobId,
            string startedDisplay,
            string completedDisplay)
        {
            // A missing file record is rejected at construction, so handlers can read ScannedFile
            // without a null check.
            ScannedFile      = scannedFile ?? throw new ArgumentNullException(nameof(scannedFile));
            AgentId          = agentId;
            // Null text labels become empty strings, so handlers can display AgentName,
            // StartedDisplay and CompletedDisplay directly.
            AgentName        = agentName ?? string.Empty;
            ScanJobId        = scanJobId;
            StartedDisplay   = startedDisplay ?? string.Empty;
            CompletedDisplay = completedDisplay ?? string.Empty;
        }
    }
}
