using GalroZo.Shared.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;

namespace GalroZo.Admin.Services
{
    public class AgentClient
    {
        private readonly HttpClient _httpClient;

        public AgentClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<List<AgentResponse>> GetAgentsAsync(
            string serverUrl,
            CancellationToken cancellationToken = default)
        {
            var endpoint = serverUrl.TrimEnd('/') + "/api/agent";

            // A JSON null body becomes an empty list, so callers never get null. A non-success
            // status still throws from GetFromJsonAsync.
            return await _httpClient
                .GetFromJsonAsync<List<AgentResponse>>(endpoint, cancellationToken)
                ?? new List<AgentResponse>();
        }

        public async Task RetireAgentAsync(
            string serverUrl,
            Guid agentId,
            string reason,
            CancellationToken cancellationToken = default)
        {
            var endpoint = serverUrl.TrimEnd('/') + $"/api/agent/{agentId}/retire";

            var request = new RetireAgentRequest
            {
                Reason = reason
            };

            using var response = await _httpClient.PostAsJsonAsync(
                endpoint,
                request,
                cancellationToken);

            // Any non-blank response body becomes the exception message as it stands. Otherwise
            // the numeric status is reported, so a 404 reads "Server returned HTTP 404."
            if (!response.IsSuccessStatusCode)
            {
                var message = await response.Content.ReadAsStringAsync();

                throw new InvalidOperationException(
                    string.IsNullOrWhiteSpace(message)
                        ? $"The Agent could not be retired. Server returned HTTP {(int)response.StatusCode}."
                        : message);
            }
        }

        /// <summary>
        /// This is the POST body, and it carries only the reason text.
        /// </summary>
        private class RetireAgentRequest
        {
            public string Reason { get; set; }
        }
    }
}
