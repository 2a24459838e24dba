using FenroTo.Constants;

namespace FenroTo.Services;

/// <summary>
/// Service for managing weather radar WebView calls
/// </summary>
public static class WeatherRadarService
{
    /// <summary>
    /// Gets the radar page URL for the selected radar site
    /// </summary>
    /// <param name="site">The radar site to show</param>
    public static string GetRadarUrl(WeatherRadarSite site)
    {
        return site switch
        {
            WeatherRadarSite.NationalWeatherService => "https://radar.weather.gov/station/kmkx/standard",
            WeatherRadarSite.WindyCom => "https://www.windy.com/43.074/-89.384",
            WeatherRadarSite.WeatherChannel => "https://weather.com/weather/radar/interactive/l/Madison+WI",
            WeatherRadarSite.Channel3000 => "https://www.channel3000.com/weather/radar/",
            WeatherRadarSite.WmtvTv => "https://www.wmtv15news.com/weather/radar/",
            _ => "https://www.windy.com/43.074/-89.384"
        };
    }
}
