using Microsoft.Extensions.Logging;
using FenroTo.Services.Interfaces;

namespace FenroTo.Services;

/// <summary>
/// Provides API request throttling to prevent overloading ZALBEFEN servers.
/// </summary>
public class ApiThrottlingService : IApiThrottlingService
{
    private readonly ILogger<ApiThrottlingService> _logger;
    /// <summary>
    /// Keys are caller-chosen strings. An entry exists only after RecordRequest, so a key that was
    /// never recorded always passes.
    /// </summary>
    private readonly Dictionary<string, DateTime> _lastRequestTimes = new();
    private readonly Dictionary<string, TimeSpan> _minimumIntervals = new();
    /// <summary>
    /// Applies to any key without its own SetMinimumInterval entry.
    /// </summary>
    private readonly TimeSpan _defaultMinimumInterval = TimeSpan.FromSeconds(30);

    /// <summary>
    /// Initializes a new instance of the <see cref="ApiThrottlingService"/> class.
    /// </summary>
    /// <param name="logger">The logger instance.</param>
    public ApiThrottlingService(ILogger<ApiThrottlingService> logger)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    /// <summary>
    /// Checks if a request to the specified endpoint can be made without throttling.
    /// </summary>
    /// <param name="endpointKey">The unique key for the endpoint/service.</param>
    /// <returns>True if the request can proceed; false if it should be throttled.</returns>
    public Task<bool> CanRequestAsync(string endpointKey)
    {
        if (string.IsNullOrEmpty(endpointKey))
        {
            throw new ArgumentException("Endpoint key cannot be null or empty", nameof(endpointKey));
        }

        if (!_lastRequestTimes.TryGetValue(endpointKey, out DateTime lastRequest))
        {
            return Task.FromResult(true); // First request
        }

        TimeSpan minimumInterval = _minimumIntervals.GetValueOrDefault(endpointKey, _defaultMinimumInterval);
        // The comparison is inclusive. With the 30 s default, a request exactly 30 s after the
        // last one passes, and one at 29 s is refused.
        bool canRequest = DateTime.Now - lastRequest >= minimumInterval;

        if (!canRequest)
        {
            _logger.LogInformation("Request to {EndpointKey} throttled. Last request: {LastRequestTime}, Minimum interval: {MinimumInterval}", 
                endpointKey, lastRequest, minimumInterval);
        }

        return Task.FromResult(canRequest);
    }

    /// <summary>
    /// Records that a request has been made to the specified endpoint.
    /// </summary>
    /// <param name="endpointKey">The unique key for the endpoint/service.</param>
    public void RecordRequest(string endpointKey)
    {
        if (string.IsNullOrEmpty(endpointKey))
        {
            throw new ArgumentException("Endpoint key cannot be null or empty", nameof(endpointKey));
        }

        // This overwrites the previous time unconditionally, so the interval is measured from the
        // latest recorded request, whatever CanRequestAsync returned.
        _lastRequestTimes[endpointKey] = DateTime.Now;
        _logger.LogDebug("Recorded request to {EndpointKey} at {Time}", endpointKey, DateTime.Now);
    }

    /// <summary>
    /// Sets a custom minimum interval for a specific endpoint.
    /// </summary>
    /// <param name="endpointKey">The unique key for the endpoint/service.</param>
    /// <param name="seconds">The minimum interval in seconds.</param>
    public void SetMinimumInterval(string endpointKey, int seconds)
    {
        if (string.IsNullOrEmpty(endpointKey))
        {
            throw new ArgumentException("Endpoint key cannot be null or empty", nameof(endpointKey));
        }

        // Zero is accepted and removes the wait for that key.
        if (seconds < 0)
        {
            throw new ArgumentException("Minimum interval cannot be negative", nameof(seconds));
        }

        // Takes effect at the next CanRequestAsync, whether it is set before or after the first
        // recorded request.
        _minimumIntervals[endpointKey] = TimeSpan.FromSeconds(seconds);
        _logger.LogInformation("Set minimum interval for {EndpointKey} to {Seconds} seconds", endpointKey, seconds);
    }

    /// <summary>
    /// Gets the last request time for a specific endpoint.
    /// </summary>
    /// <param name="endpointKey">The unique key for the endpoint/service.</param>
    /// <returns>The last request time, or null if no request has been made.</returns>
    public DateTime? GetLastRequestTime(string endpointKey)
    {
        // Unlike the other methods, a null or empty key returns null here instead of throwing.
        if (string.IsNullOrEmpty(endpointKey))
        {
            return null;
        }

        return _lastRequestTimes.TryGetValue(endpointKey, out DateTime lastRequest) ? lastRequest : null;
    }
}
