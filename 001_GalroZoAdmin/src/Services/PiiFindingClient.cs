/*
 * Fetches one page of PII findings from the server. A JSON null body is replaced by an empty page
 * that repeats the requested page number and size with zero records, so callers can page without
 * null checks. A non-success status still throws.
 */
using GalroZo.Shared.Models;
using System.Net.Http.Json;

namespace GalroZo.Admin.Services
{
    internal class PiiFindingClient
    {
        private readonly HttpClient _httpClient;

        public PiiFindingClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<PagedResult<PiiFinding>> GetFindingsAsync(
            string serverUrl,
            int pageNumber,
            int pageSize)
        {
            var endpoint =
                $"{serverUrl.TrimEnd('/')}/api/pii-findings?pageNumber={pageNumber}&pageSize={pageSize}";

            var result = await _httpClient
                .GetFromJsonAsync<PagedResult<PiiFinding>>(endpoint);

            return result ?? new PagedResult<PiiFinding>
            {
                PageNumber = pageNumber,
                PageSize = pageSize,
                TotalRecords = 0,
                Items = new List<PiiFinding>()
            };
        }
    }
}
