/*
 * Exercises the agent command queue over HTTP against a server process shared by both tests in the
 * class. Commands are queued for a registered agent and handed out one at a time by polling. Each
 * command then moves through its statuses, gets a result attached and is read back through the
 * result endpoint.
 */
using System.Net;

namespace GalroZo.Tests;

public sealed class AgentCommandJobTests : IClassFixture<ServerProcess>
{
    private readonly HttpClient _client;

    public AgentCommandJobTests(ServerProcess server) => _client = server.Client;

    [Fact]
    public async Task Commands_are_queued_polled_in_order_and_answered()
    {
        var agentId = await _client.RegisterAgent("delta");

        // Send is used here instead of Get so the status can be checked; an empty queue answers
        // 204 No Content.
        var empty = await _client.Send(HttpMethod.Get, $"/api/agent-command/{agentId}");
        var scan = (await _client.Post($"/api/agent-command/run-scan/{agentId}")).GetProperty("commandId").GetGuid();
        var browse = (await _client.Post($"/api/agent-command/browse/{agentId}", new { path = "/srv" })).GetProperty("commandId").GetGuid();

        var first = await _client.Get($"/api/agent-command/{agentId}");
        await _client.Send(HttpMethod.Put, $"/api/agent-command/{scan}/status", new { status = "Running" });
        // After the scan command is marked Running, the next poll returns the browse command, so a
        // running command is not handed out again.
        var second = await _client.Get($"/api/agent-command/{agentId}");
        await _client.Send(HttpMethod.Put, $"/api/agent-command/{browse}/status", new { status = "Running" });
        await _client.Send(HttpMethod.Put, $"/api/agent-command/{browse}/result", new { resultJson = "{\"CurrentPath\":\"/srv\",\"Items\":[]}" });
        await _client.Send(HttpMethod.Put, $"/api/agent-command/{browse}/status", new { status = "Completed" });
        var result = await _client.Get($"/api/agent-command/result/{browse}");

        Assert.Equal(HttpStatusCode.NoContent, empty.Status);
        Assert.Equal(scan, first.GetProperty("commandId").GetGuid());
        Assert.Equal("ScanNow", first.GetProperty("commandType").GetString());
        Assert.Equal(browse, second.GetProperty("commandId").GetGuid());
        // The posted lower-case path comes back inside requestJson under the key Path.
        Assert.Equal("{\"Path\":\"/srv\"}", second.GetProperty("requestJson").GetString());
        Assert.Equal("Completed", result.GetProperty("status").GetString());
        Assert.Equal("{\"CurrentPath\":\"/srv\",\"Items\":[]}", result.GetProperty("resultJson").GetString());
    }

    [Fact]
    public async Task Blank_status_and_unknown_command_are_refused()
    {
        // Both ids are unknown, yet the blank status gets 400 rather than 404, so the status is
        // checked before the command is looked up.
        var blank = await _client.Send(HttpMethod.Put, $"/api/agent-command/{Guid.NewGuid()}/status", new { status = " " });
        var unknown = await _client.Send(HttpMethod.Put, $"/api/agent-command/{Guid.NewGuid()}/status", new { status = "Running" });
        var noResult = await _client.Send(HttpMethod.Get, $"/api/agent-command/result/{Guid.NewGuid()}");

        Assert.Equal(HttpStatusCode.BadRequest, blank.Status);
        Assert.Equal(HttpStatusCode.NotFound, unknown.Status);
        Assert.Equal(HttpStatusCode.NotFound, noResult.Status);
    }
}
