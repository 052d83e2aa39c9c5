/*
 * Asks the server to start a scan on one agent. It reports whether the server accepted the request
 * as a bool rather than throwing on a failure status.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json;

namespace GalroZo.Admin.Services
{
    internal class AgentCommandClient
    {
        private readonly HttpClient _httpClient;

        public AgentCommandClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<bool> RunScanAsync(
            string serverUrl,
            Guid agentId,
            CancellationToken cancellationToken = default)
        {
            // An empty agent ID returns false without making any network call.
            if (agentId == Guid.Empty)
            {
                return false;
            }

            var url = $"{serverUrl.TrimEnd('/')}/api/agent-command/run-scan/{agentId}";

            using var response = await _httpClient.PostAsync(url, null, cancellationToken);

            return response.IsSuccessStatusCode;
        }
    }
}
