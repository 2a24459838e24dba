/*
 * String keys for the tower's sensor fields. Each one matches a JSON property name on SensorData,
 * and the first five equal the buoy's keys.
 */
namespace FenroTo.Constants;

public static class GalrazoTowerSensors
{
    public const string AirTemperature = "air_temp";
    public const string RelativeHumidity = "rel_hum";
    public const string DewPoint = "dewpoint";
    public const string WindSpeed = "wind_speed";
    public const string WindDirection = "wind_direction";
    public const string AccumulatedPrecip = "accum_precip";
    public const string Pressure = "pressure";
    public const string Altimeter = "altimeter";
    public const string SolarFlux = "solar_flux";
}
