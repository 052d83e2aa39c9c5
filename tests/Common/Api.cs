/*
 * Gives tests short calls on an HttpClient that behave like the server's clients. Send sends an
 * optional body as JSON and parses the reply only when its content type names JSON. Get and Post
 * are built on Send and fail the test unless the status is OK. The two seeding helpers use Post to
 * put an agent and a finished scan on the server. ReportScan's calls must run in their order,
 * since each later request carries an id that an earlier reply gave.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;

namespace GalroZo.Tests;

/// <summary>
/// Calls the server as its clients do, with JSON bodies, and reads the answers as JSON.
/// </summary>
public static class Api
{
    public static async Task<(HttpStatusCode Status, JsonElement Body)> Send(
        this HttpClient client, HttpMethod method, string url, object? body = null)
    {
        // A null body sends no content at all, not a JSON null.
        using var request = new HttpRequestMessage(method, url) { Content = body == null ? null : JsonContent.Create(body) };
        using var response = await client.SendAsync(request).ConfigureAwait(false);
        var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        var isJson = response.Content.Headers.ContentType?.MediaType?.Contains("json") == true;
        // A reply without a JSON media type, such as an empty or plain-text one, yields the
        // default JsonElement, whose ValueKind is Undefined. Clone copies the root so it stays
        // usable apart from the parsed document.
        return (response.StatusCode, isJson ? JsonDocument.Parse(text).RootElement.Clone() : default);
    }

    public static async Task<JsonElement> Get(this HttpClient client, string url)
    {
        var (status, body) = await client.Send(HttpMethod.Get, url).ConfigureAwait(false);
        Assert.Equal(HttpStatusCode.OK, status);
        return body;
    }

    public static async Task<JsonElement> Post(this HttpClient client, string url, object? body = null)
    {
        var (status, answer) = await client.Send(HttpMethod.Post, url, body).ConfigureAwait(false);
        Assert.Equal(HttpStatusCode.OK, status);
        return answer;
    }

    public static async Task<Guid> RegisterAgent(this HttpClient client, string name)
    {
        // The test picks the id, not the server, and returns it so callers can address this agent
        // later. The machine name is the agent name upper-cased, so "machine0" registers as
        // machine "MACHINE0", which is what the dashboard test waits to see first after sorting.
        var agentId = Guid.NewGuid();
        await client.Post("/api/agent/register", new
        {
            agentId,
            agentName = name,
            machineName = name.ToUpperInvariant(),
            machineFingerprint = "fp-" + name,
            operatingSystem = "Linux"
        }).ConfigureAwait(false);
        return agentId;
    }

    /// <summary>
    /// Runs one scan as an agent reports it: a job, one file with an e-mail finding from the
    /// built-in detector, one file that failed, and the completed counts.
    /// </summary>
    public static async Task<(Guid ScanJobId, long ScannedFileId)> ReportScan(this HttpClient client, Guid agentId, string name)
    {
        // The job id comes from the reply and ties every later report to this job.
        var scanJobId = (await client.Post("/api/scan-jobs", new { agentId, agentName = name, machineName = name.ToUpperInvariant(), scanPath = "/data" }).ConfigureAwait(false))
            .GetProperty("scanJobId").GetGuid();
        var fileId = (await client.Post("/api/scanned-files", new
        {
            scanJobId, filePath = "/data/people.txt", processingStatus = "Completed", extractedTextLength = 40, findingsCount = 1
        }).ConfigureAwait(false)).GetProperty("scannedFileId").GetInt64();
        await client.Post("/api/scanned-files", new
        {
            scanJobId, filePath = "/data/scan.pdf", processingStatus = "Failed", extractedTextLength = 0, findingsCount = 0, errorMessage = "PDF"
        }).ConfigureAwait(false);
        // Reads the catalog id of the detector coded EMAIL from the live catalog. First throws if
        // the catalog has no such detector.
        var email = (await client.Get("/api/detectors").ConfigureAwait(false)).EnumerateArray().First(d => d.GetProperty("detectorCode").GetString() == "EMAIL");
        await client.Post("/api/pii-findings", new
        {
            scanJobId, scannedFileId = fileId, detectorCatalogId = email.GetProperty("detectorCatalogId").GetGuid(), piiCategory = 1,
            displayName = "Email Address", maskedValue = "****@example.com", location = "Line 1", riskLevel = "Medium", startIndex = 5, matchLength = 16
        }).ConfigureAwait(false);
        // The counts agree with what was reported above: 2 files found and processed, 1 with PII
        // holding 1 finding, and 1 error for the failed PDF.
        await client.Post($"/api/scan-jobs/{scanJobId}/complete", new
        {
            totalFilesFound = 2, filesProcessed = 2, filesWithPii = 1, findingsCount = 1, errorCount = 1, status = "Completed"
        }).ConfigureAwait(false);
        return (scanJobId, fileId);
    }
}
