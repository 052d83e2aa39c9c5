/*
 * Tests each admin screen against the shared AdminFixture's server and agent. Show hosts a screen
 * in a form kept in _forms, and those forms are disposed after each test, with OnForm cleared.
 * Grid waits until a grid holds at least the given number of rows. The tests read private controls
 * by name through Ui and invoke handlers directly where a real click on a cell or header is hard
 * to produce. They then compare what the screens show with what the server's API returns.
 */
using System.Net.Http;
using System.Text.Json;
using GalroZo.Admin.Controls;
using GalroZo.Admin.Services;
using GalroZo.Shared.Models;
using GalroZo.Tests;

namespace GalroZo.Admin.Tests;

/// <summary>
/// One test for each screen's job, each driving the real screen against the server and the agent
/// stand-in of the fixture.
/// </summary>
public sealed class ScreenJobTests : IClassFixture<AdminFixture>, IDisposable
{
    private readonly AdminFixture _fixture;
    private readonly List<Form> _forms = new();

    public ScreenJobTests(AdminFixture fixture) => _fixture = fixture;

    public void Dispose()
    {
        Ui.OnForm = null;
        _forms.ForEach(form => form.Dispose());
    }

    /// <summary>
    /// Keeps each host form so Dispose closes it even when an assertion fails.
    /// </summary>
    private T Show<T>(T screen) where T : Control
    {
        _forms.Add(Ui.Host(screen));
        return screen;
    }

    /// <summary>
    /// Passing rows = 0 returns at once, for a grid that is meant to start empty.
    /// </summary>
    private static DataGridView Grid(object screen, string name, int rows = 1)
    {
        var grid = Ui.Field<DataGridView>(screen, name);
        Ui.PumpUntil(() => grid.Rows.Count >= rows);
        return grid;
    }

    [Fact]
    public void Dashboard_shows_the_figures_and_pages_and_sorts_the_machines()
    {
        _fixture.Scan();
        // Ten more agents join the fixture's agent, eleven in all. The test expects ten rows on
        // the first page and one on the next.
        for (var i = 0; i < 10; i++)
        {
            _fixture.Client.RegisterAgent("machine" + i).Wait();
        }

        var dashboard = Show(new UcDashboard());
        var files = Ui.Field<Label>(dashboard, "lblFilesScannedValue");
        // The label shows "--" until the figures have loaded.
        Ui.PumpUntil(() => files.Text != "--");
        var grid = Grid(dashboard, "dgvMachineActivity", 10);
        var firstPage = grid.Rows[0].Cells["colMachine"].Value;
        var pages = Ui.Field<FlowLayoutPanel>(dashboard, "flpMachinePages");
        // The page button is kept to check below that paging rebuilt the buttons and disposed the
        // old ones.
        var pageButton = pages.Controls[0];

        Ui.Click(dashboard, "btnMachineNext");
        Ui.PumpUntil(() => grid.Rows.Count == 1);
        ((Button)pages.Controls[0]).PerformClick();
        // The new first button leads back to the first page of ten rows.
        Ui.PumpUntil(() => grid.Rows.Count == 10);
        // Row index -1 marks the column header. The test then expects an ascending sort on the
        // machine column, with "MACHINE0" first.
        Ui.Call(dashboard, "DgvMachineActivity_ColumnHeaderMouseClick", grid,
            new DataGridViewCellMouseEventArgs(grid.Columns["colMachine"].Index, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
        Ui.PumpUntil(() => Equals(grid.Rows[0].Cells["colMachine"].Value, "MACHINE0"));

        // The labels must match the server's figures fetched after the screen loaded, with nothing
        // scanned in between.
        var figures = _fixture.Client.Get("/api/dashboard").Result;
        Assert.Equal(figures.GetProperty("filesScanned").GetInt32().ToString(), files.Text);
        Assert.Equal(figures.GetProperty("totalFindings").GetInt32().ToString(), Ui.Field<Label>(dashboard, "lblFindingsValue").Text);
        Assert.Equal(figures.GetProperty("unprocessedFiles").GetInt32().ToString(), Ui.Field<Label>(dashboard, "lblNeedsAttentionValue").Text);
        Assert.Equal(Environment.MachineName, firstPage);
        Assert.True(pageButton.IsDisposed);
        Assert.Equal("asc", Ui.Field<string>(dashboard, "_machineSortDirection"));
    }

    [Fact]
    public void Scan_management_starts_a_scan_that_the_agent_runs()
    {
        var screen = Show(new UcScanManagement());
        var agents = Ui.Field<ComboBox>(screen, "cmbAgents");
        Ui.PumpUntil(() => agents.Items.Count > 0);

        // Starts a scan for the agent that the combo box selected first, which is the fixture's
        // only agent when this test runs first.
        Ui.Click(screen, "btnStartScan");
        Ui.PumpUntil(() => Ui.Messages.Contains("Scan command created successfully."));
        JsonElement jobs = default;
        // Assigning inside the lambda keeps the last response for the assertion after the wait
        // ends.
        Ui.PumpUntil(() => (jobs = _fixture.Client.Get("/api/scan-jobs?pageNumber=1&pageSize=50").Result.GetProperty("items")).GetArrayLength() > 0);

        Assert.Equal(_fixture.AgentId, jobs[0].GetProperty("agentId").GetGuid());
    }

    [Fact]
    public void Scan_policy_loads_saves_and_adds_a_folder_browsed_on_the_agent()
    {
        var policy = Show(new UcScanPolicy());
        var agents = Ui.Field<ComboBox>(policy, "cmbAgents");
        Ui.PumpUntil(() => agents.Items.Count > 0);
        // The policy is stored with CSV scanning off before the agent is chosen, so the loaded
        // checkbox must show false.
        _fixture.Client.Post($"/api/agent-scan-policy/{_fixture.AgentId}", new { policyVersion = "1.0", policyJson = "{\"ScanCsvFiles\":false}" }).Wait();
        agents.SelectedValue = _fixture.AgentId;
        // The editor's controls stay disabled until the selected agent's policy has loaded.
        Ui.PumpUntil(() => Ui.Field<CheckBox>(policy, "chkTextFiles").Enabled);
        var loaded = Ui.Field<CheckBox>(policy, "chkCsvFiles").Checked;

        // The folder browser opens on the agent's drives; it walks down to the sample folder and
        // selects it.
        Ui.OnForm = form =>
        {
            // OnForm runs on every timer tick, so it acts only on the folder browser once its list
            // is enabled and filled. Each tick moves one level down.
            var list = form is FrmAgentFolderBrowser ? Ui.Field<ListBox>(form, "lstFolders") : null;
            if (list == null || !list.Enabled || list.Items.Count == 0)
            {
                return;
            }

            // Picks the entry that is the samples folder or one of its ancestors. With Samples at
            // /tmp/x/samples, "/" trims to "" and becomes "/", which matches, then /tmp, then
            // /tmp/x. The trailing "/" stops /tmp/ab from matching /tmp/a.
            var item = list.Items.Cast<AgentFileSystemItem>().First(i =>
                _fixture.Samples == i.FullPath || _fixture.Samples.StartsWith(i.FullPath.TrimEnd('/') + "/"));
            list.SelectedItem = item;
            if (item.FullPath == _fixture.Samples)
            {
                Ui.Click(form, "btnSelectFolder");
            }
            else
            {
                Ui.Call(form, "lstFolders_DoubleClick", list, EventArgs.Empty);
            }
        };
        Ui.Click(policy, "btnAddAdditionalFolder");
        Ui.Field<CheckBox>(policy, "chkScanAllFixedDrives").Checked = false;
        Ui.Field<CheckBox>(policy, "chkPdfFiles").Checked = false;
        Ui.Click(policy, "btnSavePolicy");
        Ui.PumpUntil(() => Ui.Messages.Contains("Scan policy saved successfully."));
        var saved = JsonSerializer.Deserialize<ScanPolicySettings>(
            _fixture.Client.Get($"/api/agent-scan-policy/{_fixture.AgentId}").Result.GetProperty("policyJson").GetString()!)!;

        // With the server out of reach, choosing the agent again leaves the editor disabled and
        // blank instead of holding the policy shown before.
        var folders = Ui.Field<ListBox>(policy, "lstAdditionalFolders");
        var shown = folders.Items.Cast<string>().ToList();
        var config = File.ReadAllText(AdminFixture.ServerConfig);
        // Port 7009 is expected to be unused, so the reload fails. The finally block restores port
        // 7001 for the tests that follow.
        File.WriteAllText(AdminFixture.ServerConfig, "{\"ServerAddress\":\"127.0.0.1\",\"ServerPort\":7009}");
        try
        {
            // Called directly because reselecting the same agent would raise no change event.
            Ui.Call(policy, "cmbAgents_SelectedIndexChanged", agents, EventArgs.Empty);
            Ui.PumpUntil(() => folders.Items.Count == 0);
        }
        finally
        {
            File.WriteAllText(AdminFixture.ServerConfig, config);
        }

        Assert.False(loaded);
        Assert.Equal(new[] { _fixture.Samples }, shown);
        Assert.Equal(new[] { _fixture.Samples }, saved.AdditionalFolders);
        Assert.False(saved.ScanAllFixedDrives);
        Assert.False(saved.ScanPdfFiles);
        Assert.False(Ui.Field<Button>(policy, "btnSavePolicy").Enabled);
    }

    [Fact]
    public void Scan_details_show_the_jobs_counts_and_its_unprocessed_files()
    {
        // Web defaults map the API's camelCase names onto the model's properties.
        var job = JsonSerializer.Deserialize<ScanJob>(_fixture.Scan().GetRawText(), new JsonSerializerOptions(JsonSerializerDefaults.Web))!;
        var details = new UcScanDetails();
        details.SetScanJob(job);
        Show(details);

        var grid = Grid(details, "dgvUnprocessedFiles");
        var file = (ScannedFile)grid.Rows[0].DataBoundItem;
        // Asia/Kolkata is five and a half hours ahead of UTC, so a file processed at 10:00 UTC
        // must show 15:30. The column must therefore use local time even on a machine set to UTC.
        var zone = Environment.GetEnvironmentVariable("TZ");
        Environment.SetEnvironmentVariable("TZ", "Asia/Kolkata");
        // Clears the cache so TimeZoneInfo.Local picks up the new TZ. The old value is put back
        // and cleared again after.
        TimeZoneInfo.ClearCachedData();
        var processed = grid.Rows[0].Cells["colProcessed"].FormattedValue;
        var expected = file.ProcessedOnUtc!.Value.ToLocalTime().ToString("dd MMM yyyy HH:mm");
        Environment.SetEnvironmentVariable("TZ", zone);
        TimeZoneInfo.ClearCachedData();

        // The agent processed both sample files, and only the PDF failed.
        Assert.Equal("2", Ui.Field<Label>(details, "lblFilesProcessedValue").Text);
        Assert.Equal("scan.pdf", file.FileName);
        Assert.Equal("1 unprocessed file", Ui.Field<Label>(details, "lblUnprocessedCount").Text);
        Assert.Equal(expected, processed);
    }

    [Fact]
    public void Findings_drill_from_a_date_to_one_files_findings()
    {
        var job = _fixture.Scan();
        var findings = Show(new UcFindings());
        // Zero rows, because the grid is empty until Load is clicked.
        var grid = Grid(findings, "dgvResults", 0);
        // The picker gets the job's start date so that the day's findings include this scan.
        Ui.Field<DateTimePicker>(findings, "dtpFindingDate").Value = job.GetProperty("startedOnUtc").GetDateTime().Date;
        Ui.Click(findings, "btnLoad");

        // At each level the test waits until the grid shows that level's row type, then clicks
        // View to go one level deeper: agent, scan, file, then finding details.
        foreach (var level in new[] { typeof(FindingAgentSummary), typeof(FindingScanSummary), typeof(FindingFileSummary) })
        {
            Ui.PumpUntil(() => grid.Rows.Count > 0 && grid.Rows[0].DataBoundItem?.GetType() == level);
            Ui.ClickCell(findings, "dgvResults", "dgvResults_CellContentClick", "colView");
        }

        Ui.PumpUntil(() => grid.Rows.Count > 0 && grid.Rows[0].DataBoundItem is FindingDetailItem);
        var details = grid.Rows.Cast<DataGridViewRow>().Select(r => (FindingDetailItem)r.DataBoundItem).ToList();

        Assert.Contains(details, d => d.Category == "Email" && d.RiskLevel == "Medium" && d.MaskedValue == "*************.com");
    }

    [Fact]
    public void Detectors_are_listed_enabled_created_edited_and_tested()
    {
        var detectors = Show(new UcDetectors());
        // The grid must reach at least 21 rows, the catalog size the test expects to be shown.
        var grid = Grid(detectors, "dgvDetectors", 21);
        var pan = grid.Rows.Cast<DataGridViewRow>().First(r => ((DetectorCatalogItem)r.DataBoundItem).DetectorCode == "PAN");
        var enabled = Ui.Field<DataGridViewColumn>(detectors, "colEnabled").Index;
        // Sets the cell and then calls the handler, as ticking the checkbox would. The grid is
        // disabled while the change is saved, so the wait ends when the save is done.
        pan.Cells[enabled].Value = false;
        Ui.Call(detectors, "dgvDetectors_CellValueChanged", grid, new DataGridViewCellEventArgs(enabled, pan.Index));
        Ui.PumpUntil(() => grid.Enabled);

        // The detector form is shown without a modal loop, so the test can fill it and click its
        // buttons.
        var create = new FrmCustomDetector();
        _forms.Add(create);
        create.Show();
        Ui.Field<TextBox>(create, "txtDetectorName").Text = "Ticket Number";
        Ui.Field<RadioButton>(create, "rbAdvancedRegex").Checked = true;
        Ui.Field<TextBox>(create, "txtRegexPattern").Text = "TCK-[0-9]{6}";
        Ui.Field<TextBox>(create, "txtTestValue").Text = "TCK-123456";
        Ui.Click(create, "btnTestPattern");
        // The result is read before saving, after the test value has been checked against the
        // pattern.
        var tested = Ui.Field<Label>(create, "lblTestResult").Text;
        Ui.Click(create, "btnSave");
        Ui.PumpUntil(() => create.DialogResult == DialogResult.OK);
        var catalog = _fixture.Client.Get("/api/detectors").Result.EnumerateArray().ToList();
        var custom = catalog.Single(d => d.GetProperty("detectorName").GetString() == "Ticket Number").GetProperty("detectorCatalogId").GetGuid();

        // Passing the new detector's id opens the form to edit it. The name appears once the
        // detector has loaded.
        var edit = new FrmCustomDetector(custom);
        _forms.Add(edit);
        edit.Show();
        var name = Ui.Field<TextBox>(edit, "txtDetectorName");
        Ui.PumpUntil(() => name.Text == "Ticket Number");
        name.Text = "Ticket Reference";
        Ui.Click(edit, "btnSave");
        Ui.PumpUntil(() => edit.DialogResult == DialogResult.OK);
        catalog = _fixture.Client.Get("/api/detectors").Result.EnumerateArray().ToList();

        Assert.Contains("match", tested, StringComparison.OrdinalIgnoreCase);
        Assert.False(catalog.Single(d => d.GetProperty("detectorCode").GetString() == "PAN").GetProperty("isEnabled").GetBoolean());
        Assert.Equal("Ticket Reference", catalog.Single(d => d.GetProperty("detectorCatalogId").GetGuid() == custom).GetProperty("detectorName").GetString());
    }

    [Fact]
    public void Shared_access_enables_discovery_and_shows_a_shares_permissions()
    {
        using var main = new FrmAdminMain();
        main.Show();
        Ui.Click(main, "btnSharedAccess");
        var sharedAccess = (UcSharedAccess)main.CurrentScreen;
        var grid = Grid(sharedAccess, "dgvSharedAccess");
        // Ticks the select cell of the first agent row, then enables discovery and saves.
        Ui.ClickCell(sharedAccess, "dgvSharedAccess", "dgvSharedAccess_CellContentClick", "colSelect");
        Ui.Field<CheckBox>(sharedAccess, "chkEnableSharedAccess").Checked = true;
        Ui.Click(sharedAccess, "btnSaveConfiguration");
        // The server returns OK for the latest shared-access result only once the agent has
        // reported one.
        Ui.PumpUntil(() => _fixture.Client.Send(HttpMethod.Get, $"/api/shared-access/{_fixture.AgentId}/latest").Result.Status == System.Net.HttpStatusCode.OK);

        Ui.ClickCell(sharedAccess, "dgvSharedAccess", "dgvSharedAccess_CellClick", "colView");
        Ui.PumpUntil(() => main.CurrentScreen is UcSharedAccessShares);
        var shares = (UcSharedAccessShares)main.CurrentScreen;
        Grid(shares, "dgvItems");
        Ui.ClickCell(shares, "dgvItems", "dgvItems_CellClick", "colView");
        var details = Assert.IsType<UcSharedAccessDetails>(main.CurrentScreen);
        // The permissions grid must reach at least three rows, one of them for Everyone.
        var permissions = Grid(details, "dgvPermissions", 3);

        Assert.Equal("samples", Ui.Field<Label>(details, "lblShareNameValue").Text);
        Assert.Equal(_fixture.Samples, Ui.Field<Label>(details, "lblLocalPathValue").Text);
        Assert.Contains(permissions.Rows.Cast<DataGridViewRow>(), r => Equals(r.Cells[0].Value, "Everyone"));
    }

    [Fact]
    public void Settings_are_saved_and_the_connection_test_fails_for_a_wrong_database()
    {
        var settings = Show(new UcSettings());
        Ui.Field<TextBox>(settings, "txtServerName").Text = "Test Server";
        Ui.Field<TextBox>(settings, "txtSqlInstance").Text = "localhost";
        var database = Ui.Field<TextBox>(settings, "txtDatabaseName");
        var status = Ui.Field<Label>(settings, "lblDatabaseStatus");

        // Saves first, so the file checked at the end carries the new server name while the
        // address stays the fixture's.
        Ui.Click(settings, "btnSaveSettings");
        database.Text = "GalroZo";
        Ui.Click(settings, "btnTestConnection");
        Ui.PumpUntil(() => status.Text == "Connected");
        database.Text = "Missing";
        Ui.Click(settings, "btnTestConnection");
        // The status changes from "Testing..." once the test ends. The SQL error text arrives as a
        // message box that the Ui timer captures.
        Ui.PumpUntil(() => status.Text != "Connected" && status.Text != "Testing...");

        var saved = File.ReadAllText(AdminFixture.ServerConfig);
        // The match includes the space after the colon, so the saved JSON must be indented.
        Assert.Contains("\"ServerName\": \"Test Server\"", saved);
        Assert.Contains("127.0.0.1", saved);
        // The address and port in the saved file still give the fixture's server URL.
        Assert.Equal("http://127.0.0.1:7001", UcSettings.ServerUrl);
        Assert.Contains(Ui.Messages, m => m.Contains("Cannot open database \"Missing\""));
    }
}
