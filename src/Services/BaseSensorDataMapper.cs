using FenroTo.DataModels;
using FenroTo.Services.Interfaces;
using FenroTo.ViewModel;

namespace FenroTo.Services;

/// <summary>
/// Describes how one API field is shown as a sensor
/// </summary>
public record SensorConfig(string Name, string Unit, SensorType Type, double MinValue, double MaxValue, double Depth = 0);

/// <summary>
/// Maps an API response to a SensorDevice with one sensor per configured field that has values
/// </summary>
public abstract class BaseSensorDataMapper
{
    protected readonly Dictionary<string, SensorConfig> _sensorConfigs = new();
    protected readonly Dictionary<string, Func<SensorData, List<double>>> _sensorAccessors = new();
    protected readonly IUnitConverter _unitConverter;
    protected readonly ILogger _logger;

    protected BaseSensorDataMapper(IUnitConverter unitConverter, ILogger logger)
    {
        _unitConverter = unitConverter ?? throw new ArgumentNullException(nameof(unitConverter));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));

        InitializeSensorConfigs();
        InitializeSensorAccessors();
    }

    protected abstract void InitializeSensorConfigs();

    protected abstract void InitializeSensorAccessors();

    protected abstract (double value, string unit, string name) ApplyUnitConversion(
        string sensorKey, double value, string unit, string name, double depth = 0);

    /// <summary>
    /// Builds the device from the newest (last) value of each configured field
    /// </summary>
    public SensorDevice MapToDevice(SensorDataResponse response, string id, string name)
    {
        var device = new SensorDevice(id, name);

        foreach (var (key, config) in _sensorConfigs)
        {
            if (!_sensorAccessors.TryGetValue(key, out var accessor))
                continue;

            var values = accessor(response.Results.Data);
            if (values == null || values.Count == 0)
                continue;

            var (value, unit, sensorName) = ApplyUnitConversion(key, values[^1], config.Unit, config.Name, config.Depth);
            device.AddSensor(new Sensor(sensorName, value, unit, config.Type, config.MinValue, config.MaxValue, config.Depth));
        }

        _logger.LogDebug("Mapped {Count} sensors for {DeviceName}", device.Sensors.Count, name);
        return device;
    }
}
