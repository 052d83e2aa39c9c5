/*
 * Lists the files recorded for one scan job. One call returns them all. The other calls the /pii
 * sub-route and returns whatever list the server gives there. Both turn a JSON null body into an
 * empty list.
 */
using GalroZo.Shared.Models;
using System.Net.Http.Json;

namespace GalroZo.Admin.Services
{
    internal class ScannedFileClient
    {
        private readonly HttpClient _httpClient;

        public ScannedFileClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<List<ScannedFile>> GetScannedFilesAsync(
            string serverUrl,
            Guid scanJobId,
            CancellationToken cancellationToken = default)
        {
            // Any scan job ID, including Guid.Empty, is put into the route without checking.
            var endpoint = $"{serverUrl.TrimEnd('/')}/api/scanned-files/{scanJobId}";

            return await _httpClient
                .GetFromJsonAsync<List<ScannedFile>>(endpoint, cancellationToken)
                ?? new List<ScannedFile>();
        }

       

        public async Task<List<ScannedFile>> GetBuiltInPiiFilesAsync(
            string serverUrl,
            Guid scanJobId,
            CancellationToken cancellationToken = default)
        {
            // Uses the same route as GetScannedFilesAsync with "/pii" appended. A non-success
            // status throws from GetFromJsonAsync.
            var endpoint = $"{serverUrl.TrimEnd('/')}/api/scanned-files/{scanJobId}/pii";

            return await _httpClient
                .GetFromJsonAsync<List<ScannedFile>>(endpoint, cancellationToken)
                ?? new List<ScannedFile>();
        }
    }
}
