/*
 * Checks over HTTP what a reported scan produces: the scan job list, the agent, month and scan
 * history drill-down, the scanned files with the PII ones listed apart, and findings looked up by
 * date, agent, scan, file and page. Each test registers its own agent and reports one scan for it.
 * The assertions expect that scan to hold two files, one failed with error PDF and people.txt with
 * a single Medium email finding.
 */
using System.Net;

namespace GalroZo.Tests;

public sealed class ScanJobTests : IClassFixture<ServerProcess>
{
    private readonly HttpClient _client;

    public ScanJobTests(ServerProcess server) => _client = server.Client;

    [Fact]
    public async Task Scan_job_progresses_completes_and_shows_in_every_history()
    {
        var agentId = await _client.RegisterAgent("kappa");
        // The returned pair is the scan job id and the id of the file holding the finding.
        var (scanJobId, _) = await _client.ReportScan(agentId, "kappa");
        // Progress posted after the scan has completed must not reopen it: the job stays Completed
        // with filesProcessed still at 2, not 9.
        await _client.Post($"/api/scan-jobs/{scanJobId}/progress", new { totalFilesFound = 9, filesProcessed = 9 });

        // Searching for kap finds the agent named kappa, so the agent search matches partial
        // names.
        var job = (await _client.Get("/api/scan-jobs?pageNumber=1&pageSize=10&agentSearch=kap")).GetProperty("items").EnumerateArray().Single();
        var agents = await _client.Get("/api/scan-jobs/history/agents?pageNumber=1&pageSize=25&search=kappa");
        var started = job.GetProperty("startedOnUtc").GetDateTime();
        // A page number of 0 is answered as page 1.
        var months = await _client.Get($"/api/scan-jobs/history/agents/{agentId}/months?pageNumber=0&pageSize=500");
        // The year and month in the path come from the job's start time, which leads to this
        // single scan.
        var scans = await _client.Get($"/api/scan-jobs/history/agents/{agentId}/months/{started.Year}/{started.Month}/scans?pageNumber=1&pageSize=25");

        Assert.Equal("Completed", job.GetProperty("status").GetString());
        Assert.Equal(2, job.GetProperty("filesProcessed").GetInt64());
        Assert.Equal(1, job.GetProperty("builtInFindingsCount").GetInt64());
        Assert.Equal(1, job.GetProperty("unprocessedFilesCount").GetInt64());
        Assert.Equal(1, agents.GetProperty("items").EnumerateArray().Single().GetProperty("piiFiles").GetInt32());
        Assert.Equal(1, months.GetProperty("pageNumber").GetInt32());
        Assert.Equal(started.Month, months.GetProperty("items")[0].GetProperty("month").GetInt32());
        Assert.Equal(scanJobId, scans.GetProperty("items").EnumerateArray().Single().GetProperty("scanJobId").GetGuid());
    }

    [Fact]
    public async Task Scanned_files_are_listed_with_the_pii_ones_apart()
    {
        var agentId = await _client.RegisterAgent("lambda");
        var (scanJobId, fileId) = await _client.ReportScan(agentId, "lambda");

        // Both files are listed, including the failed one with its error; the pii endpoint lists
        // only people.txt.
        var files = (await _client.Get($"/api/scanned-files/{scanJobId}")).EnumerateArray().ToList();
        var pii = (await _client.Get($"/api/scanned-files/{scanJobId}/pii")).EnumerateArray().ToList();

        Assert.Equal(2, files.Count);
        Assert.Contains(files, f => f.GetProperty("processingStatus").GetString() == "Failed" && f.GetProperty("errorMessage").GetString() == "PDF");
        Assert.Equal(fileId, pii.Single().GetProperty("scannedFileId").GetInt64());
        Assert.Equal("people.txt", pii.Single().GetProperty("fileName").GetString());
    }

    [Fact]
    public async Task Findings_are_found_by_date_agent_scan_file_and_page()
    {
        var agentId = await _client.RegisterAgent("mu");
        var (scanJobId, fileId) = await _client.ReportScan(agentId, "mu");
        // The year and month come from the current UTC time plus 5.5 hours, so this lookup depends
        // on that shifted month matching the month the scan is filed under.
        var started = (await _client.Get($"/api/scan-jobs/history/agents/{agentId}/months/{DateTime.UtcNow.AddHours(5.5).Year}/{DateTime.UtcNow.AddHours(5.5).Month}/scans"))
            .GetProperty("items")[0].GetProperty("startedOnUtc").GetDateTime();
        // The start date is formatted as yyyy-MM-dd, and that date drives the date and agent
        // lookups below.
        var date = started.ToString("yyyy-MM-dd");

        var byDate = (await _client.Get($"/api/pii-findings/agents-by-date?date={date}")).EnumerateArray().Single(a => a.GetProperty("agentId").GetGuid() == agentId);
        var byAgent = (await _client.Get($"/api/pii-findings/scans-by-agent?agentId={agentId}&date={date}")).EnumerateArray().Single();
        var byScan = (await _client.Get($"/api/pii-findings/files-by-scan?scanJobId={scanJobId}")).EnumerateArray().Single();
        var byFile = (await _client.Get($"/api/pii-findings/details-by-file?scanJobId={scanJobId}&scannedFileId={fileId}")).EnumerateArray().Single();
        // With a page size of 1, exactly one item is returned; the total is at least 1 because
        // other tests in the class add findings too.
        var page = await _client.Get("/api/pii-findings?pageNumber=1&pageSize=1");
        // The day before the scan has no agents with findings, so the list is empty.
        var otherDay = await _client.Get($"/api/pii-findings/agents-by-date?date={started.AddDays(-1):yyyy-MM-dd}");

        Assert.Equal(1, byDate.GetProperty("findingsCount").GetInt64());
        Assert.Equal(scanJobId, byAgent.GetProperty("scanJobId").GetGuid());
        Assert.Equal("Medium", byScan.GetProperty("highestRisk").GetString());
        Assert.Equal("Email", byFile.GetProperty("category").GetString());
        Assert.True(byFile.GetProperty("isBuiltIn").GetBoolean());
        // The masked value keeps the domain but hides the local part.
        Assert.Equal("****@example.com", byFile.GetProperty("maskedValue").GetString());
        Assert.NotEqual(Guid.Empty, Assert.Single(page.GetProperty("items").EnumerateArray()).GetProperty("findingId").GetGuid());
        Assert.True(page.GetProperty("totalRecords").GetInt32() >= 1);
        Assert.Empty(otherDay.EnumerateArray());
    }
}
