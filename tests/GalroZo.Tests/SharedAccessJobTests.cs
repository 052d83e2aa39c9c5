/*
 * Integration tests for shared-folder discovery. One test goes from an agent's configuration
 * through share reports to the paged agent list and the latest stored scan. The other test checks
 * the refusals for unknown agents, out-of-range paging and missing scans. Requests go to the
 * fixture's server process, and Send exposes the status code that the refusal checks assert on.
 */
using System.Net;

namespace GalroZo.Tests;

public sealed class SharedAccessJobTests : IClassFixture<ServerProcess>
{
    private readonly HttpClient _client;

    public SharedAccessJobTests(ServerProcess server) => _client = server.Client;

    /// <summary>
    /// Builds a report for one share named after share on machine NU, with two principals. root has
    /// full control and no deny. others has read access and an NTFS deny.
    /// </summary>
    private static object Report(Guid agentId, string share) => new
    {
        agentId, machineName = "NU", shares = new[]
        {
            new
            {
                shareName = share, localPath = "/srv/" + share, uncPath = @"\\NU\" + share,
                effectivePermissions = new[]
                {
                    new { principalName = "root", principalSid = "0", principalType = "User", sharePermission = "Full", ntfsPermission = "rwx", effectiveAccess = "Full Control", hasShareDeny = false, hasNtfsDeny = false },
                    new { principalName = "others", principalSid = "", principalType = "Everyone", sharePermission = "Read", ntfsPermission = "r--", effectiveAccess = "Read", hasShareDeny = false, hasNtfsDeny = true }
                }
            }
        }
    };

    [Fact]
    public async Task Discovery_is_configured_reported_paged_and_read_back()
    {
        var agentId = await _client.RegisterAgent("nu");

        // Discovery is off by default, so the first read must report isEnabled false.
        var before = await _client.Get($"/api/shared-access-configuration/{agentId}");
        await _client.Post($"/api/shared-access-configuration/{agentId}", new { isEnabled = true });
        var enabled = await _client.Get($"/api/shared-access-configuration/{agentId}");
        // Two reports are sent, with share old first and then share docs. The count of one share
        // and the single docs share read back show that the newer report replaces the older one
        // and does not add to it.
        await _client.Post("/api/shared-access/report", Report(agentId, "old"));
        var received = await _client.Post("/api/shared-access/report", Report(agentId, "docs"));
        // search=NU matches the machine name in the report, and Single requires exactly one agent
        // on the first page of up to 25.
        var summary = (await _client.Get("/api/shared-access/agents?pageNumber=1&pageSize=25&search=NU")).GetProperty("items").EnumerateArray().Single();
        var latest = await _client.Get($"/api/shared-access/{agentId}/latest");

        Assert.False(before.GetProperty("isEnabled").GetBoolean());
        Assert.True(enabled.GetProperty("isEnabled").GetBoolean());
        Assert.Equal(1, received.GetProperty("sharesReceived").GetInt32());
        Assert.Equal("Enabled", summary.GetProperty("status").GetString());
        Assert.Equal(1, summary.GetProperty("sharedFolderCount").GetInt32());
        var share = latest.GetProperty("shares").EnumerateArray().Single();
        Assert.Equal("docs", share.GetProperty("shareName").GetString());
        Assert.Equal(2, share.GetProperty("effectivePermissions").GetArrayLength());
        Assert.True(share.GetProperty("effectivePermissions")[0].GetProperty("hasNtfsDeny").GetBoolean());
    }

    [Fact]
    public async Task Unaccepted_reports_bad_pages_and_missing_scans_are_refused()
    {
        // The agent id is random and was never registered, so the report must be refused with
        // Unauthorized.
        var report = await _client.Send(HttpMethod.Post, "/api/shared-access/report", Report(Guid.NewGuid(), "x"));
        // A page size of 101 is refused, so the accepted page size stays at or below 100.
        var bigPage = await _client.Send(HttpMethod.Get, "/api/shared-access/agents?pageNumber=1&pageSize=101");
        // Page numbers start at 1, so page 0 is refused.
        var pageZero = await _client.Send(HttpMethod.Get, "/api/shared-access/agents?pageNumber=0");
        var latest = await _client.Send(HttpMethod.Get, $"/api/shared-access/{Guid.NewGuid()}/latest");

        Assert.Equal(HttpStatusCode.Unauthorized, report.Status);
        Assert.Equal(HttpStatusCode.BadRequest, bigPage.Status);
        Assert.Equal(HttpStatusCode.BadRequest, pageZero.Status);
        Assert.Equal(HttpStatusCode.NotFound, latest.Status);
    }
}
