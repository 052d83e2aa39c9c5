/*
 * Covers the detector catalog over HTTP: listing built-in detectors, switching one off, and
 * creating, reading and updating custom detectors. It confirms the agent's detector package
 * reflects those changes and that duplicate names and edits to built-in detectors are refused.
 */
using System.Net;

namespace GalroZo.Tests;

public sealed class DetectorJobTests : IClassFixture<ServerProcess>
{
    private readonly HttpClient _client;

    public DetectorJobTests(ServerProcess server) => _client = server.Client;

    /// <summary>
    /// Builds a custom-detector request in Advanced mode from a raw regex; the identifier-builder
    /// fields are left empty and the length is left at zero.
    /// </summary>
    private static object Custom(string name, string pattern, string risk) => new
    {
        detectorName = name, category = "Organization Specific", regexPattern = pattern, riskLevel = risk, isEnabled = true,
        definitionMode = "Advanced", sampleIdentifier = "", fixedPrefix = "", characterType = "", identifierLength = 0
    };

    [Fact]
    public async Task Detectors_are_listed_enabled_and_custom_ones_created_read_and_updated()
    {
        var builtIn = (await _client.Get("/api/detectors")).EnumerateArray().Where(d => d.GetProperty("isBuiltIn").GetBoolean()).ToList();
        var email = builtIn.First(d => d.GetProperty("detectorCode").GetString() == "EMAIL").GetProperty("detectorCatalogId").GetGuid();
        // Disabling EMAIL is expected to drop it from the package that a newly registered agent
        // receives.
        await _client.Send(HttpMethod.Put, $"/api/detectors/{email}/enabled", new { isEnabled = false });

        var created = await _client.Post("/api/detectors/custom", Custom("Ticket Number", "TCK-[0-9]{6}", "High"));
        var id = created.GetProperty("detectorCatalogId").GetGuid();
        var read = await _client.Get($"/api/detectors/custom/{id}");
        // The update changes the pattern from 6 to 7 digits and the risk from High to Low; the
        // package must then carry the 7-digit pattern.
        var (updateStatus, updated) = await _client.Send(HttpMethod.Put, $"/api/detectors/custom/{id}", Custom("Ticket Number", "TCK-[0-9]{7}", "Low"));
        var agentId = await _client.RegisterAgent("iota");
        var rules = (await _client.Get($"/api/agent/detector-package?agentId={agentId}")).GetProperty("rules").EnumerateArray().ToList();

        Assert.Equal(21, builtIn.Count);
        Assert.False(created.GetProperty("isBuiltIn").GetBoolean());
        Assert.Equal("TCK-[0-9]{6}", read.GetProperty("regexPattern").GetString());
        Assert.Equal(HttpStatusCode.OK, updateStatus);
        Assert.Equal("Low", updated.GetProperty("defaultRiskLevel").GetString());
        Assert.DoesNotContain(rules, r => r.GetProperty("ruleCode").GetString() == "EMAIL");
        Assert.Contains(rules, r => r.GetProperty("regexPattern").GetString() == "TCK-[0-9]{7}");
    }

    [Fact]
    public async Task Duplicate_names_and_built_in_edits_are_refused()
    {
        await _client.Post("/api/detectors/custom", Custom("Badge Code", "BDG[0-9]{4}", "Medium"));
        var pan = (await _client.Get("/api/detectors")).EnumerateArray()
            .First(d => d.GetProperty("detectorCode").GetString() == "PAN").GetProperty("detectorCatalogId").GetGuid();

        // Names are compared regardless of case, so badge code conflicts with Badge Code.
        var duplicate = await _client.Send(HttpMethod.Post, "/api/detectors/custom", Custom("badge code", "B[0-9]{4}", "Low"));
        // Built-in detectors cannot be read or edited through the custom endpoints; both answer
        // 409 Conflict rather than 404.
        var readBuiltIn = await _client.Send(HttpMethod.Get, $"/api/detectors/custom/{pan}");
        var editBuiltIn = await _client.Send(HttpMethod.Put, $"/api/detectors/custom/{pan}", Custom("PAN 2", "[A-Z]{5}", "Low"));
        // Toggling an id that does not exist answers 404.
        var unknown = await _client.Send(HttpMethod.Put, $"/api/detectors/{Guid.NewGuid()}/enabled", new { isEnabled = true });

        Assert.Equal(HttpStatusCode.Conflict, duplicate.Status);
        Assert.Equal(HttpStatusCode.Conflict, readBuiltIn.Status);
        Assert.Equal(HttpStatusCode.Conflict, editBuiltIn.Status);
        Assert.Equal(HttpStatusCode.NotFound, unknown.Status);
    }
}
