/*
 * Turns raw JSON text into a SensorDevice for one of two fixed devices. Each method parses the
 * text case-insensitively into SensorDataResponse and hands the result to that device's mapper,
 * together with a fixed device id and display name. Both mappers and this service are registered
 * as singletons by AddSensorMappingServices, so one instance of each is shared by all callers.
 */
using FenroTo.Constants;
using FenroTo.DataModels;
using FenroTo.Services.Interfaces;
using FenroTo.ViewModel;
using System.Text.Json;

namespace FenroTo.Services;

/// <summary>
/// Service that transforms raw sensor data into SensorDevice objects using appropriate mappers
/// </summary>
public class SensorDataTransformationService : ISensorDataTransformationService
{
    private readonly BuoySensorDataMapper _buoyMapper;
    private readonly TowerSensorDataMapper _towerMapper;
    private readonly ILogger<SensorDataTransformationService> _logger;

    public SensorDataTransformationService(
        BuoySensorDataMapper buoyMapper,
        TowerSensorDataMapper towerMapper,
        ILogger<SensorDataTransformationService> logger)
    {
        _buoyMapper = buoyMapper ?? throw new ArgumentNullException(nameof(buoyMapper));
        _towerMapper = towerMapper ?? throw new ArgumentNullException(nameof(towerMapper));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    /// <summary>
    /// Transforms raw buoy sensor data into a SensorDevice
    /// </summary>
    public async Task<SensorDevice> TransformBuoyDataAsync(string jsonData)
    {
        try
        {
            // Property names match regardless of case; a new options object is built on each call.
            var response = JsonSerializer.Deserialize<SensorDataResponse>(jsonData, new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            });

            // Deserialize returns null when the text is the JSON literal null; throwing here sends
            // that case through the same catch as parse errors.
            if (response == null) throw new Exception("Failed to deserialize sensor data response");

            // This await completes at once, so parsing and mapping run synchronously on the
            // caller's thread before the returned task finishes.
            await Task.CompletedTask;

            return _buoyMapper.MapToDevice(response, DeviceConstants.MendotaBuoyDeviceId, "Mendota Buoy");
        }
        catch (Exception ex)
        {
            // Failures from parsing and from the mapper alike are logged and rethrown as
            // SensorDataException with the original as the inner exception.
            _logger.LogError(ex, "Failed to transform buoy data");
            throw new SensorDataException("Error transforming buoy data", ex);
        }
    }

    /// <summary>
    /// Transforms raw tower sensor data into a SensorDevice
    /// </summary>
    public async Task<SensorDevice> TransformTowerDataAsync(string jsonData)
    {
        try
        {
            var response = JsonSerializer.Deserialize<SensorDataResponse>(jsonData, new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            });

            if (response == null) throw new Exception("Failed to deserialize sensor data response");

            await Task.CompletedTask;

            return _towerMapper.MapToDevice(response, DeviceConstants.GalrazoTowerDeviceId, "GALRAZO Tower");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to transform tower data");
            throw new SensorDataException("Error transforming tower data", ex);
        }
    }
}
