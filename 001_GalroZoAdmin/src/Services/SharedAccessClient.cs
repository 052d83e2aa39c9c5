/*
 * Reads shared-access data from the server through the injected HttpClient. It can fetch one page
 * of Agent summaries, optionally filtered by a search term, or the latest scan for a single Agent.
 * Failed responses surface as exceptions from EnsureSuccessStatusCode, except when a scan is
 * missing.
 */
using GalroZo.Shared.Models;
using System.Net;
using System.Net.Http.Json;

namespace GalroZo.Admin.Services;

public class SharedAccessClient
{
    private readonly HttpClient _httpClient;

    public SharedAccessClient(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public async Task<PagedResult<SharedAccessAgentSummary>?> GetAgentSummaryPageAsync(
        string serverUrl,
        int pageNumber,
        int pageSize,
        string? search = null,
        CancellationToken cancellationToken = default)
    {
        // The trailing slash is dropped so the path is not doubled. For example, page 2 with size
        // 50 gives ?pageNumber=2&pageSize=50.
        var url = $"{serverUrl.TrimEnd('/')}/api/shared-access/agents" +
            $"?pageNumber={pageNumber}" +
            $"&pageSize={pageSize}";

        // A blank search is left out. Otherwise it is trimmed and escaped, so " a b " becomes
        // a%20b.
        if (!string.IsNullOrWhiteSpace(search))
        {
            url += $"&search={Uri.EscapeDataString(search.Trim())}";
        }

        using var response = await _httpClient.GetAsync(url, cancellationToken);

        response.EnsureSuccessStatusCode();

        return await response.Content.ReadFromJsonAsync<PagedResult<SharedAccessAgentSummary>>(
            cancellationToken: cancellationToken);
    }

    public async Task<SharedAccessScanResponse?> GetLatestScanAsync(
        string serverUrl,
        Guid agentId,
        CancellationToken cancellationToken = default)
    {
        var url = $"{serverUrl.TrimEnd('/')}/api/shared-access/{agentId}/latest";

        using var response = await _httpClient.GetAsync(url, cancellationToken);

        // A 404 means this Agent has no scan yet, so it is returned as null rather than thrown.
        if (response.StatusCode == HttpStatusCode.NotFound)
        {
            return null;
        }

        response.EnsureSuccessStatusCode();

        return await response.Content.ReadFromJsonAsync<SharedAccessScanResponse>(
            cancellationToken: cancellationToken);
    }
}
