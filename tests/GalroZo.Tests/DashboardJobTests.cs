/*
 * Checks the dashboard totals and the paged, sortable machine list over HTTP after three agents
 * register and only one of them reports a scan.
 */
namespace GalroZo.Tests;

public sealed class DashboardJobTests : IClassFixture<ServerProcess>
{
    private readonly HttpClient _client;

    public DashboardJobTests(ServerProcess server) => _client = server.Client;

    [Fact]
    public async Task Dashboard_counts_and_pages_and_sorts_machines()
    {
        var scanned = await _client.RegisterAgent("zeta");
        await _client.RegisterAgent("eta");
        await _client.RegisterAgent("theta");
        await _client.ReportScan(scanned, "zeta");

        // With 3 agents and a page size of 2 there are 2 pages; sorting by findings in descending
        // order puts ZETA, the only agent with a finding, first.
        var byPii = await _client.Get("/api/dashboard?machinePage=1&machinePageSize=2&machineSort=pii&machineSortDirection=desc");
        // The sort key is matched regardless of case and echoed back as machine; sorting ETA,
        // THETA and ZETA ascending leaves ZETA alone on page 2.
        var byName = await _client.Get("/api/dashboard?machinePage=2&machinePageSize=2&machineSort=MACHINE&machineSortDirection=asc");
        // An unknown sort key and an unknown direction fall back to pii and desc.
        var unknownSort = await _client.Get("/api/dashboard?machineSort=size&machineSortDirection=sideways");

        Assert.Equal(3, byPii.GetProperty("totalAgents").GetInt32());
        Assert.Equal(1, byPii.GetProperty("totalScans").GetInt32());
        Assert.Equal(1, byPii.GetProperty("mediumRiskFindings").GetInt32());
        Assert.Equal(2, byPii.GetProperty("filesScanned").GetInt32());
        Assert.Equal(1, byPii.GetProperty("sensitiveFiles").GetInt32());
        Assert.Equal(1, byPii.GetProperty("unprocessedFiles").GetInt32());
        Assert.Equal(2, byPii.GetProperty("machineTotalPages").GetInt32());
        var top = byPii.GetProperty("machineScanActivity")[0];
        Assert.Equal("ZETA", top.GetProperty("machineName").GetString());
        Assert.Equal("Completed", top.GetProperty("status").GetString());
        Assert.Equal(1, top.GetProperty("piiFindings").GetInt64());
        Assert.Equal("machine", byName.GetProperty("machineSort").GetString());
        Assert.Equal("ZETA", byName.GetProperty("machineScanActivity").EnumerateArray().Single().GetProperty("machineName").GetString());
        Assert.Equal("pii", unknownSort.GetProperty("machineSort").GetString());
        Assert.Equal("desc", unknownSort.GetProperty("machineSortDirection").GetString());
    }
}
