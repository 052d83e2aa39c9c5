/*
 * Fetches one page of scan jobs, optionally filtered by an agent search term. A JSON null body
 * becomes an empty page that repeats the requested page number and size with zero records.
 */
using GalroZo.Shared.Models;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace GalroZo.Admin.Services
{
    internal class ScanJobClient
    {
        private readonly HttpClient _httpClient;

        public ScanJobClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<PagedResult<ScanJob>> GetScanJobsAsync(
    string serverUrl,
    int pageNumber,
    int pageSize,
    string? agentSearch = null)
        {
            var endpoint =
                $"{serverUrl.TrimEnd('/')}/api/scan-jobs" +
                $"?pageNumber={pageNumber}&pageSize={pageSize}";

            // A blank search adds no filter. Otherwise the term is trimmed and escaped, so " pc 01
            // " is sent as agentSearch=pc%2001.
            if (!string.IsNullOrWhiteSpace(agentSearch))
            {
                endpoint += "&agentSearch=" + Uri.EscapeDataString(agentSearch.Trim());
            }

            var result = await _httpClient
                .GetFromJsonAsync<PagedResult<ScanJob>>(endpoint);

            return result ?? new PagedResult<ScanJob>
            {
                PageNumber = pageNumber,
                PageSize = pageSize,
                TotalRecords = 0,
                Items = new List<ScanJob>()
            };
        }
    }
}
