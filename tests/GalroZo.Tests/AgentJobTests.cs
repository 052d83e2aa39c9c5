/*
 * Covers the agent lifecycle over HTTP against a shared server process: registration, heartbeat,
 * listing, fetching the detector package and retirement. It also checks how retired, unknown and
 * fingerprint-less agents are refused.
 */
using System.Net;

namespace GalroZo.Tests;

public sealed class AgentJobTests : IClassFixture<ServerProcess>
{
    private readonly HttpClient _client;

    public AgentJobTests(ServerProcess server) => _client = server.Client;

    [Fact]
    public async Task Agent_registers_beats_is_listed_gets_the_package_and_retires()
    {
        var agentId = await _client.RegisterAgent("alpha");

        var heartbeat = await _client.Post($"/api/agent/{agentId}/heartbeat");
        var listed = (await _client.Get("/api/agent")).EnumerateArray().Single(a => a.GetProperty("agentId").GetGuid() == agentId);
        var package = await _client.Get($"/api/agent/detector-package?agentId={agentId}");
        // Retiring keeps the agent in the list but marks it inactive and keeps the reason given.
        var retired = await _client.Post($"/api/agent/{agentId}/retire", new { reason = "Replaced" });
        var after = (await _client.Get("/api/agent")).EnumerateArray().Single(a => a.GetProperty("agentId").GetGuid() == agentId);

        Assert.Equal("Online", heartbeat.GetProperty("status").GetString());
        Assert.Equal("ALPHA", listed.GetProperty("machineName").GetString());
        Assert.True(listed.GetProperty("isActive").GetBoolean());
        // A fresh agent is expected to get 21 rules, with EMAIL among them.
        Assert.Equal(21, package.GetProperty("rules").GetArrayLength());
        Assert.Contains(package.GetProperty("rules").EnumerateArray(), r => r.GetProperty("ruleCode").GetString() == "EMAIL");
        Assert.Equal("Retired", retired.GetProperty("status").GetString());
        Assert.False(after.GetProperty("isActive").GetBoolean());
        Assert.Equal("Replaced", after.GetProperty("retiredReason").GetString());
    }

    [Fact]
    public async Task Retired_or_unknown_agent_is_refused()
    {
        var agentId = await _client.RegisterAgent("beta");
        await _client.Post($"/api/agent/{agentId}/retire", new { reason = "Gone" });

        // Registering again with a retired agent's id does not revive it; it gets 401 with
        // registrationStatus Retired.
        var register = await _client.Send(HttpMethod.Post, "/api/agent/register",
            new { agentId, agentName = "beta", machineName = "BETA", machineFingerprint = "fp-beta" });
        var heartbeat = await _client.Send(HttpMethod.Post, $"/api/agent/{agentId}/heartbeat");
        var package = await _client.Send(HttpMethod.Get, $"/api/agent/detector-package?agentId={agentId}");
        // A second retire answers 404 rather than 401, so retire only finds agents that are still
        // active.
        var retireAgain = await _client.Send(HttpMethod.Post, $"/api/agent/{agentId}/retire", new { reason = "Again" });
        // An id that was never registered gets 401 on heartbeat, the same answer a retired agent
        // gets.
        var unknown = await _client.Send(HttpMethod.Post, $"/api/agent/{Guid.NewGuid()}/heartbeat");

        Assert.Equal(HttpStatusCode.Unauthorized, register.Status);
        Assert.Equal("Retired", register.Body.GetProperty("registrationStatus").GetString());
        Assert.Equal(HttpStatusCode.Unauthorized, heartbeat.Status);
        Assert.Equal(HttpStatusCode.Unauthorized, package.Status);
        Assert.Equal(HttpStatusCode.NotFound, retireAgain.Status);
        Assert.Equal(HttpStatusCode.Unauthorized, unknown.Status);
    }

    [Fact]
    public async Task Registration_without_a_fingerprint_is_rejected()
    {
        // An empty machine fingerprint is refused with 400 and a fixed message.
        var (status, body) = await _client.Send(HttpMethod.Post, "/api/agent/register",
            new { agentId = Guid.NewGuid(), agentName = "gamma", machineName = "GAMMA", machineFingerprint = "" });

        Assert.Equal(HttpStatusCode.BadRequest, status);
        Assert.Equal("Machine fingerprint is required.", body.GetProperty("message").GetString());
    }
}
