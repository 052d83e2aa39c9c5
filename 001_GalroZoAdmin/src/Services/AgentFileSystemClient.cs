/*
 * Browses a folder on a remote agent through the server in two steps. A POST creates a browse
 * command and returns its ID. The method then polls the result endpoint every 500 ms until the
 * command is Completed or Failed, or until 20 seconds pass. A completed command carries the folder
 * listing as a JSON string, which is deserialized into AgentBrowseResult. The three classes below
 * match the create, result and listing payloads.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using GalroZo.Shared.Models;

namespace GalroZo.Admin.Services
{
    public class AgentFileSystemClient
    {
        private readonly HttpClient _httpClient;

        public AgentFileSystemClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<AgentBrowseResult> BrowseAsync(
            string serverUrl,
            Guid agentId,
            string? path,
            CancellationToken cancellationToken = default)
        {
            var baseUrl = serverUrl.TrimEnd('/');

            var request = new
            {
                Path = path
            };

            var createResponse = await _httpClient.PostAsJsonAsync(
                $"{baseUrl}/api/agent-command/browse/{agentId}",
                request,
                cancellationToken);

            createResponse.EnsureSuccessStatusCode();

            var created = await createResponse.Content.ReadFromJsonAsync<BrowseCommandCreatedResponse>(cancellationToken);

            // Without a command ID there is nothing to poll, so this fails immediately.
            if (created == null || created.CommandId == Guid.Empty)
            {
                throw new InvalidOperationException("The Server did not return a browse command ID.");
            }

            // At 500 ms per poll plus request time, at most about 40 polls fit in the window.
            var timeoutAt = DateTime.Now.AddSeconds(20);

            while (DateTime.Now < timeoutAt)
            {
                cancellationToken.ThrowIfCancellationRequested();

                // The delay comes before each request, so the first poll happens 500 ms after the
                // command is created. Cancellation during the delay throws
                // OperationCanceledException.
                await Task.Delay(500, cancellationToken);

                var resultResponse = await _httpClient.GetAsync(
                    $"{baseUrl}/api/agent-command/result/{created.CommandId}",
                    cancellationToken);

                resultResponse.EnsureSuccessStatusCode();

                var result = await resultResponse.Content.ReadFromJsonAsync<BrowseCommandResultResponse>(cancellationToken);

                // A null result body counts as not ready yet, and polling continues.
                if (result == null)
                {
                    continue;
                }

                // Status strings are compared case-insensitively. Any status other than Failed or
                // Completed keeps the loop polling.
                if (string.Equals(result.Status, "Failed", StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidOperationException("The Agent could not browse the requested folder.");
                }

                if (string.Equals(result.Status, "Completed", StringComparison.OrdinalIgnoreCase))
                {
                    // A completed command with no result JSON is treated as an empty listing, not
                    // an error.
                    if (string.IsNullOrWhiteSpace(result.ResultJson))
                    {
                        return new AgentBrowseResult();
                    }

                    // Case-insensitive names let camelCase JSON such as "currentPath" bind to
                    // CurrentPath.
                    return JsonSerializer.Deserialize<AgentBrowseResult>(
                        result.ResultJson,
                        new JsonSerializerOptions
                        {
                            PropertyNameCaseInsensitive = true
                        }) ?? new AgentBrowseResult();
                }
            }

            throw new TimeoutException("The Agent did not respond to the folder browse request within 20 seconds.");
        }
    }

    public class BrowseCommandCreatedResponse
    {
        public Guid CommandId { get; set; }

        public string Status { get; set; } = string.Empty;

        public string Message { get; set; } = string.Empty;
    }

    public class BrowseCommandResultResponse
    {
        public Guid CommandId { get; set; }

        public Guid AgentId { get; set; }

        public string CommandType { get; set; } = string.Empty;

        public string Status { get; set; } = string.Empty;

        public string? ResultJson { get; set; }
    }

    public class AgentBrowseResult
    {
        public string? CurrentPath { get; set; }

        public List<AgentFileSystemItem> Items { get; set; } = new();
    }
}
