/*
 * Fetches the dashboard summary from the server. The machine table's page, page size, sort field
 * and sort direction are sent as query parameters.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using GalroZo.Shared.Models;

namespace GalroZo.Admin.Services
{
    internal class DashboardClient
    {
        private readonly HttpClient _httpClient;

        public DashboardClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<DashboardResponse?> GetDashboardAsync(
            string serverUrl,
            int machinePage = 1,
            int machinePageSize = 10,
            string machineSort = "pii",
            string machineSortDirection = "desc",
            CancellationToken cancellationToken = default)
        {
            var baseUrl = serverUrl.TrimEnd('/');

            // Sort values are URL-escaped. With the defaults, the query string is
            // ?machinePage=1&machinePageSize=10&machineSort=pii&machineSortDirection=desc.
            var url = $"{baseUrl}/api/dashboard" +
                      $"?machinePage={machinePage}" +
                      $"&machinePageSize={machinePageSize}" +
                      $"&machineSort={Uri.EscapeDataString(machineSort)}" +
                      $"&machineSortDirection={Uri.EscapeDataString(machineSortDirection)}";

            // A JSON null body is passed back as null. A non-success status throws.
            return await _httpClient.GetFromJsonAsync<DashboardResponse>(url, cancellationToken);
        }

    }
}
