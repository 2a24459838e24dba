using FenroTo.Services.Interfaces;

namespace FenroTo.Services;

/// <summary>
/// Implementation of ISensorData service for retrieving sensor data from the observation endpoints
/// </summary>
public class SensorDataService : ISensorData
{
    private readonly ILogger<SensorDataService> _logger;
    private readonly HttpClient _httpClient;

    /// <summary>
    /// Initializes a new instance of the SensorDataService
    /// </summary>
    /// <param name="httpClientFactory">Factory for creating configured HTTP clients</param>
    /// <param name="logger">Logger for diagnostic information</param>
    public SensorDataService(
        IHttpClientFactory httpClientFactory,
        ILogger<SensorDataService> logger)
    {
        _ = httpClientFactory ?? throw new ArgumentNullException(nameof(httpClientFactory));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _httpClient = httpClientFactory.CreateClient("SensorDataService");
    }

    /// <summary>
    /// Gets sensor data from the specified API endpoint
    /// </summary>
    /// <param name="urlEndPoint">The URL to retrieve data from</param>
    /// <returns>String containing the JSON response</returns>
    public async Task<string> GetSensorData(string urlEndPoint)
    {
        try
        {
            _logger.LogInformation("Retrieving sensor data from: {UrlEndPoint}", urlEndPoint);

            var response = await _httpClient.GetAsync(urlEndPoint);
            response.EnsureSuccessStatusCode();

            string result = await response.Content.ReadAsStringAsync();

            _logger.LogDebug("Successfully retrieved sensor data");
            return result;
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "HTTP request error while retrieving sensor data: {Message}", ex.Message);
            throw new SensorDataException("Failed to retrieve sensor data due to HTTP error", ex);
        }
        catch (TaskCanceledException ex)
        {
            _logger.LogError(ex, "Request timed out while retrieving sensor data");
            throw new SensorDataException("Request timed out while retrieving sensor data", ex);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Unexpected error while retrieving sensor data: {Message}", ex.Message);
            throw new SensorDataException("An unexpected error occurred while retrieving sensor data", ex);
        }
    }
}
