using FenroTo.Constants;
using FenroTo.DataModels;
using FenroTo.Services.Interfaces;
using System.Net.Http.Json;
using System.Text.Json;

namespace FenroTo.Services;

/// <summary>
/// Service for retrieving instrument status information from the observation API
/// </summary>
public class InstrumentStatusService : IInstrumentStatusService
{
    private readonly HttpClient _httpClient;
    private readonly ILogger<InstrumentStatusService> _logger;
    private readonly IApiThrottlingService _throttlingService;
    private readonly Dictionary<string, InstrumentStatus> _statusCache = new();
    private const string StatusEndpointKey = "instrument_status";

    /// <summary>
    /// Initializes a new instance of the InstrumentStatusService
    /// </summary>
    /// <param name="httpClientFactory">Factory for creating configured HTTP clients</param>
    /// <param name="logger">Logger for diagnostic information</param>
    /// <param name="throttlingService">Service for managing API request throttling</param>
    public InstrumentStatusService(
        IHttpClientFactory httpClientFactory,
        ILogger<InstrumentStatusService> logger,
        IApiThrottlingService throttlingService)
    {
        _httpClient = httpClientFactory.CreateClient("InstrumentStatusService");
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _throttlingService = throttlingService ?? throw new ArgumentNullException(nameof(throttlingService));
    }

    /// <summary>
    /// Gets status information for a specific instrument
    /// </summary>
    public async Task<InstrumentStatus> GetInstrumentStatusAsync(string siteId, string instrument, bool forceRefresh = false)
    {
        string cacheKey = $"{siteId}_{instrument}";

        try
        {
            // Check throttling unless force refresh is requested
            if (!forceRefresh && !await _throttlingService.CanRequestAsync(StatusEndpointKey))
            {
                // If we can't make a request due to throttling, return cached data if available
                if (_statusCache.ContainsKey(cacheKey))
                {
                    _logger.LogInformation("Returning cached status for {SiteId}/{Instrument} (throttled)",
                        siteId, instrument);
                    return _statusCache[cacheKey];
                }
            }

            _logger.LogInformation("Getting status for {SiteId}/{Instrument}", siteId, instrument);

            string endpoint = $"status/{siteId}/{instrument}.json";
            HttpResponseMessage response = await _httpClient.GetAsync(endpoint);
            response.EnsureSuccessStatusCode();

            string jsonContent = await response.Content.ReadAsStringAsync();

            var jsonOptions = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };

            InstrumentStatus? status = JsonSerializer.Deserialize<InstrumentStatus>(jsonContent, jsonOptions);

            if (status == null)
            {
                throw new Exception("Failed to deserialize instrument status response");
            }

            // Cache the status
            _statusCache[cacheKey] = status;

            // Record successful API request for throttling
            _throttlingService.RecordRequest(StatusEndpointKey);

            _logger.LogDebug("Successfully retrieved status for {SiteId}/{Instrument}", siteId, instrument);
            return status;
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "HTTP request error while retrieving instrument status: {Message}", ex.Message);

            // Return cached data on error, if available
            if (_statusCache.ContainsKey(cacheKey))
            {
                _logger.LogInformation("Returning cached status after HTTP error");
                return _statusCache[cacheKey];
            }

            throw new SensorDataException("Failed to retrieve instrument status due to HTTP error", ex);
        }
        catch (JsonException ex)
        {
            _logger.LogError(ex, "JSON parsing error while retrieving instrument status: {Message}", ex.Message);
            throw new SensorDataException("Failed to parse instrument status response", ex);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Unexpected error while retrieving instrument status: {Message}", ex.Message);
            throw new SensorDataException("An unexpected error occurred while retrieving instrument status", ex);
        }
    }

    /// <summary>
    /// Gets status for Mendota buoy
    /// </summary>
    public Task<InstrumentStatus> GetMendotaBuoyStatusAsync(bool forceRefresh = false)
    {
        return GetInstrumentStatusAsync(DeviceConstants.MendotaSiteId, DeviceConstants.MendotaBuoyDeviceId, forceRefresh);
    }

    /// <summary>
    /// Gets status for GALRAZO tower
    /// </summary>
    public Task<InstrumentStatus> GetGalrazoTowerStatusAsync(bool forceRefresh = false)
    {
        return GetInstrumentStatusAsync(DeviceConstants.GalrazoTowerSiteId, DeviceConstants.GalrazoTowerDeviceId, forceRefresh);
    }

    /// <summary>
    /// Adjusts the refresh interval for status data
    /// </summary>
    public void SetStatusRefreshInterval(int seconds)
    {
        _throttlingService.SetMinimumInterval(StatusEndpointKey, seconds);
    }
}
