/*
 * Navigation is a chain of screens built on demand. Each Show… method creates a new screen, gives
 * it its context, wires its events to further Show… calls and hands it to ShowScreen, which
 * disposes whatever pnlContent held. Back is not a stack: each screen's BackRequested rebuilds its
 * parent from values captured in closures, so the parent reloads its data. The shares screen is
 * the one screen whose data is fetched here before it is shown.
 */
using GalroZo.Admin.Controls;
using GalroZo.Admin.Services;
using GalroZo.Shared.Models;

namespace GalroZo.Admin;

/// <summary>
/// The main window: a menu of screens and a content panel that shows one screen at a time. Every
/// navigation creates a new screen and calls its Set… method before showing it, since the screens
/// load once; the screen that is left is disposed.
/// </summary>
public partial class FrmAdminMain : Form
{
    public FrmAdminMain()
    {
        InitializeComponent();

        btnDashboard.Click += (_, _) => ShowDashboard();
        btnScanManagement.Click += (_, _) => ShowScreen(new UcScanManagement());
        btnScanPolicy.Click += (_, _) => ShowScreen(new UcScanPolicy());
        btnScanHistory.Click += (_, _) => ShowScanHistory();
        btnFindings.Click += (_, _) => ShowScreen(new UcFindings());
        btnDetectors.Click += (_, _) => ShowScreen(new UcDetectors());
        btnSharedAccess.Click += (_, _) => ShowSharedAccess();
        btnSettings.Click += (_, _) => ShowScreen(new UcSettings());
        btnLicense.Click += (_, _) => ShowScreen(new UcLicenseManagement());

        // Runs in the constructor so pnlContent holds a screen from the start; CurrentScreen reads
        // Controls[0], which would throw if the panel were empty.
        ShowDashboard();
    }

    public UserControl CurrentScreen => (UserControl)pnlContent.Controls[0];

    public void ShowScreen(UserControl screen)
    {
        // ToList copies the collection first, because disposing a child control removes it from
        // pnlContent.Controls and would change the collection during the loop.
        foreach (var previous in pnlContent.Controls.Cast<Control>().ToList())
        {
            previous.Dispose();
        }

        screen.Dock = DockStyle.Fill;
        pnlContent.Controls.Add(screen);
    }

    private void ShowDashboard()
    {
        var dashboard = new UcDashboard();
        dashboard.ScanHistoryRequested += (_, _) => ShowScanHistory();
        dashboard.AgentsRequested += (_, _) => ShowScreen(new UcScanManagement());
        ShowScreen(dashboard);
    }

    private void ShowScanHistory()
    {
        var history = new UcScanHistory();
        history.AgentHistoryRequested += (_, e) => ShowAgentHistory(e.AgentId, e.AgentName);
        history.ScanDetailsRequested += (_, scanJob) =>
        {
            var details = new UcScanDetails();
            details.SetScanJob(scanJob);
            // Back from details builds a fresh Scan History, because the one that was left has
            // already been disposed.
            details.BackRequested += (_, _) => ShowScanHistory();
            ShowScreen(details);
        };
        ShowScreen(history);
    }

    private void ShowAgentHistory(Guid agentId, string agentName)
    {
        var agentHistory = new UcAgentScanHistory();
        agentHistory.SetAgent(agentId, agentName);
        agentHistory.BackRequested += (_, _) => ShowScanHistory();
        agentHistory.MonthHistoryRequested += (_, e) => ShowMonth(e.AgentId, e.AgentName, e.Year, e.Month, e.MonthDisplay);
        ShowScreen(agentHistory);
    }

    private void ShowMonth(Guid agentId, string agentName, int year, int month, string monthDisplay)
    {
        var monthly = new UcMonthlyScanHistory();
        monthly.SetMonth(agentId, agentName, year, month, monthDisplay);
        monthly.BackRequested += (_, _) => ShowAgentHistory(agentId, agentName);
        monthly.FilesProcessedRequested += (_, e) => ShowScanFiles(e.ScanJobId, e.StartedDisplay, e.CompletedDisplay, false);
        monthly.PiiFilesRequested += (_, e) => ShowScanFiles(e.ScanJobId, e.StartedDisplay, e.CompletedDisplay, true);
        ShowScreen(monthly);

        // A local function keeps agentId, agentName, year, month and monthDisplay captured, so
        // every files or details screen built here can return to the same month.
        void ShowScanFiles(Guid scanJobId, string startedDisplay, string completedDisplay, bool piiOnly)
        {
            var files = new UcScanFiles();
            files.SetScan(agentId, agentName, scanJobId, startedDisplay, completedDisplay, piiOnly);
            files.BackRequested += (_, _) => ShowMonth(agentId, agentName, year, month, monthDisplay);
            files.ScannedFileDetailsRequested += (_, e) =>
            {
                var details = new UcScannedFileDetails();
                details.SetScannedFileContext(e.ScannedFile, e.AgentName, e.StartedDisplay, e.CompletedDisplay);
                // Details return to the same files list with the same PII filter, rebuilt and
                // reloaded.
                details.BackRequested += (_, _) => ShowScanFiles(scanJobId, startedDisplay, completedDisplay, piiOnly);
                ShowScreen(details);
            };
            ShowScreen(files);
        }
    }

    private void ShowSharedAccess()
    {
        var sharedAccess = new UcSharedAccess();
        sharedAccess.ViewFoldersRequested += ShowShares;
        ShowScreen(sharedAccess);
    }

    /// <summary>
    /// This is async void as an event target; the catch stops a failed fetch from escaping, and the
    /// current screen stays as it was.
    /// </summary>
    private async void ShowShares(Guid agentId, string agentName, string machineName)
    {
        try
        {
            // The client lives only for this fetch and is disposed when the method ends; the
            // shares screen receives the scan object, not a client.
            using var httpClient = new HttpClient();
            var scan = await new SharedAccessClient(httpClient).GetLatestScanAsync(UcSettings.ServerUrl, agentId);
            var shares = new UcSharedAccessShares();
            shares.SetScan(agentName, machineName, scan);
            shares.BackRequested += (_, _) => ShowSharedAccess();
            shares.ShareRequested += (_, share) =>
            {
                var details = new UcSharedAccessDetails(agentId, agentName, machineName, share);
                // Back fetches the latest scan again, so the list may differ from the one the
                // share was picked from.
                details.BackRequested += (_, _) => ShowShares(agentId, agentName, machineName);
                ShowScreen(details);
            };
            ShowScreen(shares);
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                "Unable to load the shared folders.\r\n\r\n" + ex.Message,
                "Shared Access Error",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
    }
}
