/*
 * Manages the server's detector catalog: listing all detectors, loading one custom detector for
 * editing, creating and updating custom detectors, and turning a detector on or off. When a call
 * fails, the status code decides the exception type. 400 becomes ArgumentException. 409 or 404
 * becomes InvalidOperationException, depending on the method. Any other status becomes
 * HttpRequestException. The message comes from the response body through GetErrorMessageAsync. The
 * edit load returns a CreateCustomDetectorRequest, which is the same type that create and update
 * send.
 */
using GalroZo.Shared.Models;
using System.Net.Http.Json;
using System.Text.Json;

namespace GalroZo.Admin.Services
{
    public class DetectorCatalogClient
    {
        private readonly HttpClient _httpClient;

        public DetectorCatalogClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<List<DetectorCatalogItem>> GetAllAsync(
            string serverBaseUrl,
            CancellationToken cancellationToken = default)
        {
            var endpoint = serverBaseUrl.TrimEnd('/') + "/api/detectors";

            // A JSON null body becomes an empty list. A non-success status still throws from
            // GetFromJsonAsync.
            return await _httpClient
                .GetFromJsonAsync<List<DetectorCatalogItem>>(endpoint, cancellationToken)
                ?? new List<DetectorCatalogItem>();
        }


        public async Task<CreateCustomDetectorRequest> GetCustomForEditAsync(
    string serverBaseUrl,
    Guid detectorCatalogId,
    CancellationToken cancellationToken = default)
        {
            // Rejected here so that an empty GUID never becomes part of the request URL.
            if (detectorCatalogId == Guid.Empty)
            {
                throw new ArgumentException("Detector ID is required.", nameof(detectorCatalogId));
            }

            var endpoint =
                serverBaseUrl.TrimEnd('/') +
                $"/api/detectors/custom/{detectorCatalogId}";

            using var response = await _httpClient.GetAsync(endpoint, cancellationToken);

            if (response.IsSuccessStatusCode)
            {
                var detector = await response.Content.ReadFromJsonAsync<CreateCustomDetectorRequest>(cancellationToken);

                // A success response with a null body is raised as an error rather than returned.
                if (detector is null)
                {
                    throw new InvalidOperationException("The Server returned an empty custom detector response.");
                }

                return detector;
            }

            var message = await GetErrorMessageAsync(response, cancellationToken);

            // This method maps 400, 409 and 404. Create and update leave 404 to the
            // HttpRequestException fallback.
            if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                throw new ArgumentException(message);
            }

            if (response.StatusCode == System.Net.HttpStatusCode.Conflict)
            {
                throw new InvalidOperationException(message);
            }

            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                throw new InvalidOperationException(message);
            }

            throw new HttpRequestException(message);
        }

        /// <summary>
        /// Posts a new custom detector and returns the catalog entry the server sends back.
        /// </summary>
        public async Task<DetectorCatalogItem> CreateCustomAsync(
            string serverBaseUrl,
            CreateCustomDetectorRequest request,
            CancellationToken cancellationToken = default)
        {
            var endpoint = serverBaseUrl.TrimEnd('/') + "/api/detectors/custom";

            using var response = await _httpClient.PostAsJsonAsync(
                endpoint,
                request,
                cancellationToken);

            if (response.IsSuccessStatusCode)
            {
                var detector = await response.Content.ReadFromJsonAsync<DetectorCatalogItem>(cancellationToken);

                // As in the edit load, a null body on success is an error.
                if (detector is null)
                {
                    throw new InvalidOperationException("The Server returned an empty detector response.");
                }

                return detector;
            }

            var message = await GetErrorMessageAsync(response, cancellationToken);

            if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                throw new ArgumentException(message);
            }

            if (response.StatusCode == System.Net.HttpStatusCode.Conflict)
            {
                throw new InvalidOperationException(message);
            }

            throw new HttpRequestException(message);
        }

        /// <summary>
        /// Sends the edited detector with PUT to its ID and returns the updated catalog entry.
        /// Errors are mapped the same way as in CreateCustomAsync.
        /// </summary>
        public async Task<DetectorCatalogItem> UpdateCustomAsync(
            string serverBaseUrl,
            Guid detectorCatalogId,
            CreateCustomDetectorRequest request,
            CancellationToken cancellationToken = default)
        {
            if (detectorCatalogId == Guid.Empty)
            {
                throw new ArgumentException("Detector ID is required.", nameof(detectorCatalogId));
            }

            var endpoint =
                serverBaseUrl.TrimEnd('/') +
                $"/api/detectors/custom/{detectorCatalogId}";

            using var response = await _httpClient.PutAsJsonAsync(
                endpoint,
                request,
                cancellationToken);

            if (response.IsSuccessStatusCode)
            {
                var detector = await response.Content.ReadFromJsonAsync<DetectorCatalogItem>(cancellationToken);

                if (detector is null)
                {
                    throw new InvalidOperationException("The Server returned an empty detector response.");
                }

                return detector;
            }

            var message = await GetErrorMessageAsync(response, cancellationToken);

            if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                throw new ArgumentException(message);
            }

            if (response.StatusCode == System.Net.HttpStatusCode.Conflict)
            {
                throw new InvalidOperationException(message);
            }

            throw new HttpRequestException(message);
        }
        /// <summary>
        /// Turns one detector on or off. It returns nothing on success and throws on failure.
        /// </summary>
        public async Task SetEnabledAsync(
            string serverBaseUrl,
            Guid detectorCatalogId,
            bool isEnabled,
            CancellationToken cancellationToken = default)
        {
            if (detectorCatalogId == Guid.Empty)
            {
                throw new ArgumentException("Detector ID is required.", nameof(detectorCatalogId));
            }

            var endpoint =
                serverBaseUrl.TrimEnd('/') +
                $"/api/detectors/{detectorCatalogId}/enabled";

            // The anonymous object is serialized as {"isEnabled": true} or {"isEnabled": false}.
            using var response = await _httpClient.PutAsJsonAsync(
                endpoint,
                new
                {
                    isEnabled
                },
                cancellationToken);

            if (response.IsSuccessStatusCode)
            {
                return;
            }

            var message = await GetErrorMessageAsync(response, cancellationToken);

            if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                throw new ArgumentException(message);
            }

            // Here 404 maps to InvalidOperationException, while 409 falls through to
            // HttpRequestException.
            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                throw new InvalidOperationException(message);
            }

            throw new HttpRequestException(message);
        }

        /// <summary>
        /// Returns the error body's "message" property, trying the lowercase name first and then
        /// "Message". Each of these yields the fixed default text: a blank body, text that is not
        /// JSON, a root that is not an object, a missing or non-string property, or a blank value.
        /// </summary>
        private static async Task<string> GetErrorMessageAsync(
            HttpResponseMessage response,
            CancellationToken cancellationToken)
        {
            try
            {
                var rawMessage = await response.Content.ReadAsStringAsync();

                if (!string.IsNullOrWhiteSpace(rawMessage))
                {
                    // Parse throws on invalid JSON, and the catch below turns that into the
                    // default message.
                    using var document = JsonDocument.Parse(rawMessage);

                    if (document.RootElement.TryGetProperty("message", out var messageProperty))
                    {
                        var message = messageProperty.GetString();

                        if (!string.IsNullOrWhiteSpace(message))
                        {
                            return message;
                        }
                    }

                    if (document.RootElement.TryGetProperty("Message", out var messagePropertyCapital))
                    {
                        var message = messagePropertyCapital.GetString();

                        if (!string.IsNullOrWhiteSpace(message))
                        {
                            return message;
                        }
                    }
                }
            }
            catch
            {
                // Fall through to the default message below.
            }

            // The default text names the detector request because every caller in this class is a
            // detector call.
            return "The GalroZo Server could not process the detector request.";
        }
    }
}
