using System.Net.Http.Json;
using MetObs;
using Microsoft.AspNetCore.Builder;

namespace FenroTo.Tests;

/// <summary>
/// The MetObs stand-in, in-process on a free loopback port, with the app pointed at it.
/// </summary>
internal sealed class TestApi : IAsyncDisposable
{
    private readonly WebApplication _server;
    private readonly HttpClient _client;

    private TestApi(WebApplication server)
    {
        _server = server;
        _client = new HttpClient { BaseAddress = new Uri(server.Urls.First() + "/api/") };
    }

    public static async Task<TestApi> StartAsync()
    {
        var api = new TestApi(await MetObsServer.StartAsync());
        Environment.SetEnvironmentVariable("FENROTO_API_BASE_URL", api._client.BaseAddress!.ToString());
        return api;
    }

    /// <summary>The app's own container, as MauiProgram builds it.</summary>
    public static IServiceProvider AppServices() => MauiProgram.CreateMauiApp().Services;

    /// <summary>
    /// A reading of every symbol that a sensors class (MendotaBuoySensors, GalrazoTowerSensors) names: each gets
    /// its own value, 1, 2, 3 and so on in the order of the class, unless given here.
    /// </summary>
    public static Dictionary<string, double> Reading(Type sensors, params (string Symbol, double Value)[] values)
    {
        var reading = sensors.GetFields().Select((field, index) => ((string)field.GetValue(null)!, index + 1.0))
            .ToDictionary(pair => pair.Item1, pair => pair.Item2);
        foreach (var (symbol, value) in values)
            reading[symbol] = value;
        return reading;
    }

    public async Task PostAsync(string site, string instrument, object readings) =>
        (await _client.PostAsJsonAsync($"observations/{site}/{instrument}", readings)).EnsureSuccessStatusCode();

    public async Task PutStatusAsync(string site, string instrument, int code, string message, string longName) =>
        (await _client.PutAsJsonAsync($"status/{site}/{instrument}.json", new
        {
            name = instrument,
            short_name = instrument,
            long_name = longName,
            status_code = code,
            status_message = message,
            last_updated = "2026-12-18T10:00:00"
        })).EnsureSuccessStatusCode();

    public async ValueTask DisposeAsync()
    {
        _client.Dispose();
        await _server.DisposeAsync();
    }
}
