/*
 * Runs one scan through the fixture, then walks the admin main window down the scan history
 * screens: all jobs, one agent, one month, that month's files, and one file's findings. It then
 * climbs back with each Back button, checking the screen type at every step. At each level it
 * waits for the grid to fill and then clicks the first row.
 */
using GalroZo.Admin.Controls;
using GalroZo.Shared.Models;
using GalroZo.Tests;

namespace GalroZo.Admin.Tests;

public sealed class ScanHistoryTests : IClassFixture<AdminFixture>
{
    private readonly AdminFixture _fixture;

    public ScanHistoryTests(AdminFixture fixture) => _fixture = fixture;

    [Fact]
    public void Main_window_drills_from_scan_history_down_to_a_files_findings_and_back()
    {
        _fixture.Scan();
        using var main = new FrmAdminMain();
        main.Show();
        Assert.IsType<UcDashboard>(main.CurrentScreen);

        Ui.Click(main, "btnScanHistory");
        var history = Assert.IsType<UcScanHistory>(main.CurrentScreen);
        // Grids fill asynchronously, so each step pumps messages until a row exists before it
        // clicks.
        Ui.PumpUntil(() => Ui.Field<DataGridView>(history, "dgvScanHistory").Rows.Count > 0);
        Ui.ClickCell(history, "dgvScanHistory", "dgvScanHistory_CellContentClick", "colView");

        var agentHistory = Assert.IsType<UcAgentScanHistory>(main.CurrentScreen);
        Ui.PumpUntil(() => Ui.Field<DataGridView>(agentHistory, "dgvAgentHistory").Rows.Count > 0);
        Ui.ClickCell(agentHistory, "dgvAgentHistory", "dgvAgentHistory_CellClick", "colView");

        var monthly = Assert.IsType<UcMonthlyScanHistory>(main.CurrentScreen);
        Ui.PumpUntil(() => Ui.Field<DataGridView>(monthly, "dgvMonthlyHistory").Rows.Count > 0);
        // Clicks the month row's PII files cell. The first file then listed must be the sample
        // text file that holds the e-mail address.
        Ui.ClickCell(monthly, "dgvMonthlyHistory", "dgvMonthlyHistory_CellClick", "colPiiFiles");

        var files = Assert.IsType<UcScanFiles>(main.CurrentScreen);
        var grid = Ui.Field<DataGridView>(files, "dgvItems");
        Ui.PumpUntil(() => grid.Rows.Count > 0);
        Assert.Equal("people.txt", ((ScannedFile)grid.Rows[0].DataBoundItem).FileName);
        Ui.ClickCell(files, "dgvItems", "dgvItems_CellClick", "colView");

        var details = Assert.IsType<UcScannedFileDetails>(main.CurrentScreen);
        // Calls the loader directly and pumps messages until its task ends, so the continuations
        // that need the UI thread can run.
        var findings = details.LoadFindingDetailsAsync();
        Ui.PumpUntil(() => findings.IsCompleted);
        // The masked value must keep the domain ending but hide the local part of the sample
        // address.
        Assert.Contains(findings.Result, f => f.DetectorName == "Email Address" && f.MaskedValue.EndsWith(".com") && !f.MaskedValue.Contains("alice"));

        // Each Back must return to the screen that opened the current one, in reverse order of the
        // drill-down.
        Ui.Click(details, "btnBack");
        Assert.IsType<UcScanFiles>(main.CurrentScreen);
        Ui.Click((UcScanFiles)main.CurrentScreen, "btnBack");
        Assert.IsType<UcMonthlyScanHistory>(main.CurrentScreen);
        Ui.Click((UcMonthlyScanHistory)main.CurrentScreen, "btnBack");
        Assert.IsType<UcAgentScanHistory>(main.CurrentScreen);
        Ui.Click((UcAgentScanHistory)main.CurrentScreen, "btnBack");
        Assert.IsType<UcScanHistory>(main.CurrentScreen);
    }
}
