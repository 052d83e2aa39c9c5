/*
 * Integration tests for the per-agent scan policy endpoint, run against the server process that
 * the class fixture starts, covering the missing, replaced and empty policy cases.
 */
using System.Net;

namespace GalroZo.Tests;

public sealed class ScanPolicyJobTests : IClassFixture<ServerProcess>
{
    private readonly HttpClient _client;

    public ScanPolicyJobTests(ServerProcess server) => _client = server.Client;

    [Fact]
    public async Task Newest_saved_policy_is_the_active_one()
    {
        var agentId = await _client.RegisterAgent("epsilon");

        // Nothing has been saved for the new agent yet, so this read must answer NotFound.
        var before = await _client.Send(HttpMethod.Get, $"/api/agent-scan-policy/{agentId}");
        await _client.Post($"/api/agent-scan-policy/{agentId}", new { policyVersion = "1.0", policyJson = "{\"ScanAllFixedDrives\":true}" });
        // Both saves use version 1.0, and the later read must return this second JSON, so a
        // repeated version still replaces the active policy.
        await _client.Post($"/api/agent-scan-policy/{agentId}", new { policyVersion = "1.0", policyJson = "{\"ScanAllFixedDrives\":false}" });
        var after = await _client.Get($"/api/agent-scan-policy/{agentId}");
        // An empty policyJson must be refused with BadRequest.
        var empty = await _client.Send(HttpMethod.Post, $"/api/agent-scan-policy/{agentId}", new { policyVersion = "1.0", policyJson = "" });

        Assert.Equal(HttpStatusCode.NotFound, before.Status);
        Assert.Equal("{\"ScanAllFixedDrives\":false}", after.GetProperty("policyJson").GetString());
        Assert.Equal(HttpStatusCode.BadRequest, empty.Status);
    }
}
