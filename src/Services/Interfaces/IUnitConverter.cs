using FenroTo.Settings;

namespace FenroTo.Services.Interfaces
{
    /// <summary>
    /// Interface for converting units based on user preferences
    /// </summary>
    public interface IUnitConverter
    {
        /// <summary>
        /// Converts temperature from Celsius to user's preferred unit
        /// </summary>
        /// <param name="celsius">Temperature in Celsius</param>
        /// <returns>Temperature in user's preferred unit</returns>
        double ConvertTemperature(double celsius);
        
        /// <summary>
        /// Converts speed from meters per second to user's preferred unit
        /// </summary>
        /// <param name="metersPerSecond">Speed in meters per second</param>
        /// <returns>Speed in user's preferred unit</returns>
        double ConvertSpeed(double metersPerSecond);
        
        /// <summary>
        /// Converts distance/length from meters to user's preferred unit
        /// </summary>
        /// <param name="meters">Distance in meters</param>
        /// <returns>Distance in user's preferred unit</returns>
        double ConvertDistance(double meters);
        
        /// <summary>
        /// Gets the temperature unit symbol based on user settings
        /// </summary>
        /// <returns>Temperature unit symbol (°C or °F)</returns>
        string GetTemperatureUnit();
        
        /// <summary>
        /// Gets the speed unit symbol based on user settings
        /// </summary>
        /// <returns>Speed unit symbol (m/s or mph)</returns>
        string GetSpeedUnit();
        
        /// <summary>
        /// Gets the distance unit symbol based on user settings
        /// </summary>
        /// <returns>Distance unit symbol (m or ft)</returns>
        string GetDistanceUnit();
        
        /// <summary>
        /// Formats a depth label to include the appropriate unit
        /// </summary>
        /// <param name="depthLabelWithMeters">Depth label with meters (e.g., "0.10m")</param>
        /// <returns>Depth label with appropriate unit (e.g., "0.10m" or "0.33ft")</returns>
        string FormatDepthLabel(string depthLabelWithMeters);
        
        /// <summary>
        /// Converts pressure from hectopascals (mb) to user's preferred unit
        /// </summary>
        /// <param name="hectopascals">Pressure in hectopascals (same as millibars)</param>
        /// <returns>Pressure in user's preferred unit</returns>
        double ConvertPressure(double hectopascals);
        
        /// <summary>
        /// Converts precipitation from inches to user's preferred unit
        /// </summary>
        /// <param name="inches">Precipitation in inches</param>
        /// <returns>Precipitation in user's preferred unit</returns>
        double ConvertPrecipitation(double inches);
        
        /// <summary>
        /// Gets the pressure unit symbol based on user settings
        /// </summary>
        /// <returns>Pressure unit symbol (mb or in)</returns>
        string GetPressureUnit();
        
        /// <summary>
        /// Gets the precipitation unit symbol based on user settings
        /// </summary>
        /// <returns>Precipitation unit symbol (in or mm)</returns>
        string GetPrecipitationUnit();
    }
}
