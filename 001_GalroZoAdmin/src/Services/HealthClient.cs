/*
 * Reports whether the server is up. It reads the health endpoint and requires Status to be exactly
 * "Running". Any exception, including a network error, non-success status or cancellation, yields
 * false.
 */
using System;
using System.Net.Http.Json;

namespace GalroZo.Admin.Services
{
    internal class HealthClient
    {
        private readonly HttpClient _httpClient;

        public HealthClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<bool> CheckServerAsync(
            string serverUrl,
            CancellationToken cancellationToken = default)
        {
            try
            {
                var endpoint = serverUrl.TrimEnd('/') + "/api/health";

                var response = await _httpClient
                    .GetFromJsonAsync<HealthResponse>(endpoint, cancellationToken);

                // The comparison is case-sensitive, so a status of "running" counts as not
                // running.
                return response is not null && response.Status == "Running";
            }
            catch
            {
                return false;
            }
        }
    }

    internal class HealthResponse
    {
        public DateTime ServerTimeUtc { get; set; }

        public string Status { get; set; } = string.Empty;
    }
}
