/*
 * Describes the nine tower sensors to the shared mapper base: one table gives each sensor key a
 * display name, raw unit, category and three numeric settings, and another says which SensorData
 * property holds its reading. ApplyUnitConversion then rewrites the value and unit label for the
 * keys that UnitConverter can convert, following the user's preferred unit system.
 */
using FenroTo.Services.Interfaces;
using FenroTo.DataModels;
using FenroTo.ViewModel;

namespace FenroTo.Services;

/// <summary>
/// Maps tower sensor data to SensorDevice objects
/// </summary>
public class TowerSensorDataMapper : BaseSensorDataMapper
{
    public TowerSensorDataMapper(
        IUnitConverter unitConverter,
        ILogger<TowerSensorDataMapper> logger)
        : base(unitConverter, logger)
    {
    }

    /// <summary>
    /// Each key added here also appears in InitializeSensorAccessors, and the convertible ones in
    /// the ApplyUnitConversion switch; the unit given is the one the raw value arrives in, and it
    /// is kept for keys the switch does not convert.
    /// </summary>
    protected override void InitializeSensorConfigs()
    {
        // Define known sensor types and their properties
        _sensorConfigs.Add("air_temp", new SensorConfig("Air Temperature", "°C", SensorType.Weather, -40, 50, 0));
        _sensorConfigs.Add("rel_hum", new SensorConfig("Relative Humidity", "%", SensorType.Weather, 0, 100, 0));
        _sensorConfigs.Add("dewpoint", new SensorConfig("Dew Point", "°C", SensorType.Weather, -20, 40, 0));
        _sensorConfigs.Add("wind_speed", new SensorConfig("Wind Speed", "m/s", SensorType.Wind, 0, 60, 0));
        _sensorConfigs.Add("wind_direction", new SensorConfig("Wind Direction", "°", SensorType.Wind, 0, 360, 0));
        _sensorConfigs.Add("accum_precip", new SensorConfig("Precipitation", "in", SensorType.Weather, 0, 50, 0));
        _sensorConfigs.Add("pressure", new SensorConfig("Pressure", "hPa", SensorType.Weather, 900, 1100, 0));
        _sensorConfigs.Add("altimeter", new SensorConfig("Altimeter", "inHg", SensorType.Weather, 28, 32, 0));
        _sensorConfigs.Add("solar_flux", new SensorConfig("Solar Radiation", "W/m²", SensorType.Weather, 0, 1500, 0));
    }

    protected override void InitializeSensorAccessors()
    {
        // Define how to get each sensor value from SensorData
        _sensorAccessors.Add("air_temp", data => data.AirTemp);
        _sensorAccessors.Add("rel_hum", data => data.RelHum);
        _sensorAccessors.Add("dewpoint", data => data.Dewpoint);
        _sensorAccessors.Add("wind_speed", data => data.WindSpeed);
        _sensorAccessors.Add("wind_direction", data => data.WindDirection);
        _sensorAccessors.Add("accum_precip", data => data.AccumPrecip);
        _sensorAccessors.Add("pressure", data => data.Pressure);
        _sensorAccessors.Add("altimeter", data => data.Altimeter);
        _sensorAccessors.Add("solar_flux", data => data.SolarFlux);
    }

    /// <summary>
    /// Applies unit conversion for tower sensors
    /// </summary>
    protected override (double value, string unit, string name) ApplyUnitConversion(string sensorKey, double value, string unit, string name, double depth = 0)
    {
        switch (sensorKey)
        {
            case "air_temp":
            case "dewpoint":
                // Example: 20 °C stays 20 with °C in metric; in imperial it becomes 20 × 9 / 5 +
                // 32 = 68 with °F.
                return (_unitConverter.ConvertTemperature(value), _unitConverter.GetTemperatureUnit(), name);
            case "wind_speed":
                return (_unitConverter.ConvertSpeed(value), _unitConverter.GetSpeedUnit(), name);
            case "pressure":
                // 1013 hPa becomes 1013 × 0.02953 ≈ 29.91 inHg in imperial; metric returns it
                // unchanged.
                return (_unitConverter.ConvertPressure(value), _unitConverter.GetPressureUnit(), name);
            case "accum_precip":
                // Raw precipitation is in inches, so imperial leaves 2 in as is, while metric
                // gives 2 × 25.4 = 50.8 mm.
                return (_unitConverter.ConvertPrecipitation(value), _unitConverter.GetPrecipitationUnit(), name);
            // Keys with no case, such as rel_hum, wind_direction, altimeter and solar_flux, keep
            // the value and unit from their config.
            default:
                return (value, unit, name);
        }
    }
}
