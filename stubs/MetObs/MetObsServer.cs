// Stands in for the MetObs observation API: keeps in memory the observations and instrument statuses posted
// to it, and answers the app's data.json and status requests from them.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.Json;

namespace MetObs;

public static class MetObsServer
{
    private const string TimeFormat = "yyyy-MM-ddTHH:mm:ss";

    /// <summary>Builds the server; the command line's --urls says where it listens.</summary>
    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var app = builder.Build();

        var observations = new ConcurrentDictionary<string, List<Observation>>();
        var statuses = new ConcurrentDictionary<string, string>();

        app.MapPost("/api/observations/{site}/{inst}", (string site, string inst, Dictionary<string, double> values) =>
        {
            // Whole seconds, as the API's timestamps and the app's queries are written
            var now = DateTime.UtcNow;
            var time = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
            var records = observations.GetOrAdd($"{site}/{inst}", _ => new());
            lock (records)
                records.Add(new Observation(time, values));
            return Results.Ok(new { time = time.ToString(TimeFormat) + "Z" });
        });

        app.MapPut("/api/status/{site}/{inst}.json", async (string site, string inst, HttpRequest request) =>
        {
            using var document = await JsonDocument.ParseAsync(request.Body);
            statuses[$"{site}/{inst}"] = document.RootElement.GetRawText();
            return Results.NoContent();
        });

        app.MapGet("/api/status/{site}/{inst}.json", (string site, string inst) =>
            statuses.TryGetValue($"{site}/{inst}", out var status)
                ? Results.Content(status, "application/json")
                : Results.NotFound());

        app.MapGet("/api/data.json", (string? site, string? inst, string? symbols, string? begin, string? end) =>
        {
            if (string.IsNullOrEmpty(site) || string.IsNullOrEmpty(inst) || string.IsNullOrEmpty(symbols))
                return Error("The site, inst and symbols parameters are required");
            if (!TryParseTime(begin, DateTime.MinValue, out var from) || !TryParseTime(end, DateTime.MaxValue, out var to))
                return Error($"begin and end are written as {TimeFormat}");

            List<Observation> inRange;
            var records = observations.GetValueOrDefault($"{site}/{inst}") ?? new();
            lock (records)
                inRange = records.Where(r => r.Time >= from && r.Time <= to).OrderBy(r => r.Time).ToList();

            var data = symbols.Split(':').Distinct().ToDictionary(
                symbol => symbol,
                symbol => inRange.Select(r => r.Values.TryGetValue(symbol, out var value) ? value : (double?)null).ToList());
            return Results.Json(new
            {
                code = 200,
                num_results = inRange.Count,
                message = "",
                results = new { data, timestamps = inRange.Select(r => r.Time.ToString(TimeFormat) + "Z") },
                status = "success"
            });
        });

        return app;
    }

    /// <summary>Starts the server on a free loopback port; its address is in Urls.</summary>
    public static async Task<WebApplication> StartAsync()
    {
        var app = Create(["--urls", "http://127.0.0.1:0"]);
        await app.StartAsync();
        return app;
    }

    private static IResult Error(string message) =>
        Results.Json(new { code = 400, message, status = "error" }, statusCode: 400);

    private static bool TryParseTime(string? text, DateTime missing, out DateTime time)
    {
        time = missing;
        return text == null || DateTime.TryParseExact(text, TimeFormat, CultureInfo.InvariantCulture,
            DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out time);
    }

    private sealed record Observation(DateTime Time, Dictionary<string, double> Values);
}
