/*
 * Reads and writes an Agent's shared-access on/off flag on the server. Both calls use the same
 * per-Agent endpoint: GET reads the flag, and POST with a SaveSharedAccessConfigurationRequest
 * body saves it.
 */
using System.Net.Http.Json;

namespace GalroZo.Admin.Services;

public class SharedAccessConfigurationClient
{
    private readonly HttpClient _httpClient;

    public SharedAccessConfigurationClient(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public async Task<bool> GetEnabledAsync(
        string serverUrl,
        Guid agentId,
        CancellationToken cancellationToken = default)
    {
        var endpoint =
            serverUrl.TrimEnd('/') +
            "/api/shared-access-configuration/" +
            agentId;

        // GetFromJsonAsync throws on a non-success status. A JSON null body makes the method
        // return false.
        var result =
            await _httpClient.GetFromJsonAsync<SharedAccessConfigurationResponse>(
                endpoint,
                cancellationToken);

        return result?.IsEnabled ?? false;
    }

    public async Task SaveAsync(
        string serverUrl,
        Guid agentId,
        bool isEnabled,
        CancellationToken cancellationToken = default)
    {
        var endpoint =
            serverUrl.TrimEnd('/') +
            "/api/shared-access-configuration/" +
            agentId;

        var request = new SaveSharedAccessConfigurationRequest
        {
            IsEnabled = isEnabled
        };

        using var response =
            await _httpClient.PostAsJsonAsync(
                endpoint,
                request,
                cancellationToken);

        // A non-success status throws HttpRequestException, so callers never mistake a failed save
        // for success.
        response.EnsureSuccessStatusCode();
    }
}

/// <summary>
/// Shape of the GET response, of which only IsEnabled is read.
/// </summary>
public class SharedAccessConfigurationResponse
{
    public Guid AgentId { get; set; }
    public bool IsEnabled { get; set; }
}

public class SaveSharedAccessConfigurationRequest
{
    public bool IsEnabled { get; set; }
}
