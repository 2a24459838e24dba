using FenroTo.Constants;
using FenroTo.Services.Interfaces;
using System.Text.RegularExpressions;

namespace FenroTo.Services;

/// <summary>
/// Implementation of IUnitConverter for converting between metric and imperial units
/// </summary>
public class UnitConverter : IUnitConverter
{
    private readonly IAppSettings _appSettings;

    /// <summary>
    /// Initializes a new instance of the UnitConverter class
    /// </summary>
    /// <param name="appSettings">The application settings</param>
    public UnitConverter(IAppSettings appSettings)
    {
        _appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
    }

    /// <summary>
    /// Converts temperature from Celsius to the current unit system
    /// </summary>
    /// <param name="celsius">Temperature in Celsius</param>
    /// <returns>Temperature in the current unit system</returns>
    public double ConvertTemperature(double celsius)
    {
        if (_appSettings.PreferredUnitSystem == UnitSystem.Metric)
            return celsius;

        // Convert to Fahrenheit
        return (celsius * 9 / 5) + 32;
    }

    /// <summary>
    /// Converts speed from meters per second to the current unit system
    /// </summary>
    /// <param name="metersPerSecond">Speed in meters per second</param>
    /// <returns>Speed in the current unit system</returns>
    public double ConvertSpeed(double metersPerSecond)
    {
        if (_appSettings.PreferredUnitSystem == UnitSystem.Metric)
            return metersPerSecond;

        // Convert to miles per hour
        return metersPerSecond * 2.23694;
    }

    /// <summary>
    /// Converts distance from meters to the current unit system
    /// </summary>
    /// <param name="meters">Distance in meters</param>
    /// <returns>Distance in the current unit system</returns>
    public double ConvertDistance(double meters)
    {
        if (_appSettings.PreferredUnitSystem == UnitSystem.Metric)
            return meters;

        // Convert to feet
        return meters * 3.28084;
    }

    /// <summary>
    /// Gets the temperature unit symbol for the current unit system
    /// </summary>
    /// <returns>Temperature unit symbol</returns>
    public string GetTemperatureUnit()
    {
        return _appSettings.PreferredUnitSystem == UnitSystem.Metric ? "°C" : "°F";
    }

    /// <summary>
    /// Gets the speed unit symbol for the current unit system
    /// </summary>
    /// <returns>Speed unit symbol</returns>
    public string GetSpeedUnit()
    {
        return _appSettings.PreferredUnitSystem == UnitSystem.Metric ? "m/s" : "mph";
    }

    /// <summary>
    /// Gets the distance unit symbol for the current unit system
    /// </summary>
    /// <returns>Distance unit symbol</returns>
    public string GetDistanceUnit()
    {
        return _appSettings.PreferredUnitSystem == UnitSystem.Metric ? "m" : "ft";
    }

    /// <summary>
    /// Formats a depth label with the appropriate unit for the current unit system
    /// </summary>
    /// <param name="depthLabelWithMeters">Depth label that includes "m" (e.g., "0m", "2m")</param>
    /// <returns>The depth label with the appropriate unit for the current system</returns>
    public string FormatDepthLabel(string depthLabelWithMeters)
    {
        if (_appSettings.PreferredUnitSystem == UnitSystem.Metric)
        {
            // Surface labels are returned unchanged
            if (depthLabelWithMeters.Contains("Surface"))
            {
                return depthLabelWithMeters;
            }

            // For "2m" and "12m - Bottom" style labels, add a "-" prefix
            return Regex.Replace(depthLabelWithMeters, @"(\d+\.?\d*)m", m => $"-{m.Groups[1].Value}m");
        }
        else // Imperial
        {
            if (depthLabelWithMeters.Contains("0m - Surface"))
            {
                return depthLabelWithMeters.Replace("0m - Surface", "0ft - Surface");
            }

            if (depthLabelWithMeters.Contains("m - Bottom"))
            {
                return Regex.Replace(depthLabelWithMeters, @"(\d+\.?\d*)m - Bottom", m =>
                {
                    double meters = double.Parse(m.Groups[1].Value);
                    double feet = ConvertDistance(meters);
                    return $"-{feet:F1}ft - Bottom";
                });
            }

            return Regex.Replace(depthLabelWithMeters, @"(\d+\.?\d*)m", m =>
            {
                double meters = double.Parse(m.Groups[1].Value);
                double feet = ConvertDistance(meters);
                return $"-{feet:F1}ft";
            });
        }
    }

    /// <summary>
    /// Converts pressure from hectopascals to the current unit system
    /// </summary>
    /// <param name="hectopascals">Pressure in hectopascals</param>
    /// <returns>Pressure in the current unit system</returns>
    public double ConvertPressure(double hectopascals)
    {
        if (_appSettings.PreferredUnitSystem == UnitSystem.Metric)
            return hectopascals;

        // Convert to inches of mercury
        return hectopascals * 0.02953;
    }

    /// <summary>
    /// Converts precipitation from inches to the current unit system
    /// </summary>
    /// <param name="inches">Precipitation in inches</param>
    /// <returns>Precipitation in the current unit system</returns>
    public double ConvertPrecipitation(double inches)
    {
        if (_appSettings.PreferredUnitSystem == UnitSystem.Imperial)
            return inches;

        // Convert to millimeters
        return inches * 25.4;
    }

    /// <summary>
    /// Gets the pressure unit symbol for the current unit system
    /// </summary>
    /// <returns>Pressure unit symbol</returns>
    public string GetPressureUnit()
    {
        return _appSettings.PreferredUnitSystem == UnitSystem.Metric ? "hPa" : "inHg";
    }

    /// <summary>
    /// Gets the precipitation unit symbol for the current unit system
    /// </summary>
    /// <returns>Precipitation unit symbol</returns>
    public string GetPrecipitationUnit()
    {
        return _appSettings.PreferredUnitSystem == UnitSystem.Metric ? "mm" : "in";
    }
}
