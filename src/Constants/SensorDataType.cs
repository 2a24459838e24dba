/*
 * Categories of sensor data: all, weather, water quality, water column.
 */
namespace FenroTo.Constants;

public enum SensorDataType
{
    All,
    Weather,
    WaterQuality,
    WaterColumn
}
