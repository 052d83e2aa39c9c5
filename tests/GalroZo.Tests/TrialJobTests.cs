/*
 * Integration test for the trial job cap. It reads the trial status, creates 200 scan jobs for one
 * agent, then checks that the status reports the cap as reached. It also checks that the run-scan,
 * browse and command-poll routes for that agent all answer Forbidden.
 */
using System.Net;

namespace GalroZo.Tests;

public sealed class TrialJobTests : IClassFixture<ServerProcess>
{
    private readonly HttpClient _client;

    public TrialJobTests(ServerProcess server) => _client = server.Client;

    [Fact]
    public async Task Trial_status_counts_jobs_and_the_job_cap_blocks_scanning()
    {
        var agentId = await _client.RegisterAgent("xi");
        // This read happens before any job exists, so scanJobsCreated must be 0.
        var status = await _client.Get("/api/license/trial-status");
        // The test creates 200 jobs and expects the cap to be reached by then.
        for (var i = 0; i < 200; i++)
        {
            await _client.Post("/api/scan-jobs", new { agentId, agentName = "xi", machineName = "XI", scanPath = "/data" });
        }

        var capped = await _client.Get("/api/license/trial-status");
        var runScan = await _client.Send(HttpMethod.Post, $"/api/agent-command/run-scan/{agentId}");
        var browse = await _client.Send(HttpMethod.Post, $"/api/agent-command/browse/{agentId}", new { path = (string?)null });
        var poll = await _client.Send(HttpMethod.Get, $"/api/agent-command/{agentId}");

        Assert.Equal(0, status.GetProperty("scanJobsCreated").GetInt32());
        Assert.Equal(15, status.GetProperty("trialDays").GetInt32());
        Assert.True(capped.GetProperty("isScanJobLimitReached").GetBoolean());
        Assert.True(capped.GetProperty("blocksScanning").GetBoolean());
        Assert.Equal(HttpStatusCode.Forbidden, runScan.Status);
        // The cap blocks these routes with the same expired-trial message.
        Assert.Equal("The GalroZo trial has expired.", runScan.Body.GetProperty("message").GetString());
        Assert.Equal(HttpStatusCode.Forbidden, browse.Status);
        Assert.Equal(HttpStatusCode.Forbidden, poll.Status);
    }
}
