/*
 * Carries, as event data, the agent and the year and month whose history was requested, plus text
 * for showing them.
 */
using System;
using System.Windows.Forms;

namespace GalroZo.Admin.Controls
{
    /// <summary>
    /// Event args for month history requested
    /// </summary>
    public sealed class MonthHistoryRequestedEventArgs : EventArgs
    {
        public Guid AgentId { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }
        /// <summary>
        /// Name and display text start empty rather than null, and no property checks its value.
        /// </summary>
        public string AgentName { get; set; } = string.Empty;
        public string MonthDisplay { get; set; } = string.Empty;
    }
}
