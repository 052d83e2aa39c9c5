/*
 * Smoke test showing that the fixture's server process has started and serves JSON on two plain
 * GET routes.
 */
using System.Net.Http.Json;
using System.Text.Json;

namespace GalroZo.Tests;

public sealed class ServerStartTests : IClassFixture<ServerProcess>
{
    private readonly HttpClient _client;

    public ServerStartTests(ServerProcess server) => _client = server.Client;

    [Fact]
    public async Task Started_server_answers_health_and_weather_forecast()
    {
        var health = await _client.GetFromJsonAsync<JsonElement>("/api/health");
        var forecast = await _client.GetFromJsonAsync<JsonElement>("/WeatherForecast");

        Assert.Equal("Running", health.GetProperty("status").GetString());
        // The forecast route must return an array of exactly five entries.
        Assert.Equal(5, forecast.GetArrayLength());
    }
}
