/*
 * Five selectable weather radar sources, one per enum member.
 */
namespace FenroTo.Constants;

public enum WeatherRadarSite
{
    NationalWeatherService,
    WindyCom,
    WeatherChannel,
    Channel3000,
    WmtvTv
}
