using FenroTo.Constants;
using FenroTo.Services.Interfaces;

namespace FenroTo.Services;

/// <summary>
/// Builds API request URLs for ZALBEFEN observation data.
/// </summary>
public class ApiRequestBuilder : IApiRequestBuilder
{
    // Sensor symbols for different instrument types
    private const string BuoySensorSymbols = "symbols=air_temp:rel_hum:wind_speed:wind_direction:dewpoint:do_raw2:do_sat2:chlorophyll_ysi:phycocyanin_ysi:gust:run_wind_speed:par_above_avg:par_below_avg:pco2volt_avg:pco2ppm_avg:spcond:ph:turbidity:fdom:limno_battery:water_temp_1:water_temp_2:water_temp_3:water_temp_4:water_temp_5:water_temp_6:water_temp_7:water_temp_8:water_temp_9:water_temp_10:water_temp_11:water_temp_12:water_temp_13:water_temp_14:water_temp_15:water_temp_16:water_temp_17:water_temp_18:water_temp_19:water_temp_20:water_temp_21:water_temp_22:water_temp_23";
    /// <summary>
    /// Tower requests ask only for meteorological fields. The buoy list above also carries
    /// water-quality values and 23 water temperature channels, so the two lists are kept
    /// separately.
    /// </summary>
    private const string TowerSensorSymbols = "symbols=air_temp:rel_hum:wind_speed:wind_direction:dewpoint:accum_precip:pressure:altimeter:solar_flux";
    /// <summary>
    /// Appended to both buoy and tower URLs, so changing it affects both requests.
    /// </summary>
    private const string OrderParam = "order=column";

    /// <summary>
    /// Builds the URL for Buoy data endpoint.
    /// </summary>
    /// <param name="startTime">Start time for data retrieval.</param>
    /// <param name="endTime">End time for data retrieval.</param>
    /// <returns>The constructed API URL.</returns>
    public string BuildBuoyDataUrl(DateTime startTime, DateTime endTime)
    {
        // The DateTime is written as given, with no zone suffix and no fractional seconds, so its
        // Kind is ignored. For example, 14:05:30.750 is sent as "14:05:30".
        string timeRange = $"begin={startTime:yyyy-MM-ddTHH:mm:ss}&end={endTime:yyyy-MM-ddTHH:mm:ss}";
        return $"{DeviceConstants.MetobsDataQueryJson}?site={DeviceConstants.MendotaSiteId}&inst={DeviceConstants.MendotaBuoyDeviceId}&{BuoySensorSymbols}&{timeRange}&{OrderParam}";
    }

    /// <summary>
    /// Builds the URL for Tower data endpoint.
    /// </summary>
    /// <param name="startTime">Start time for data retrieval.</param>
    /// <param name="endTime">End time for data retrieval.</param>
    /// <returns>The constructed API URL.</returns>
    public string BuildTowerDataUrl(DateTime startTime, DateTime endTime)
    {
        // Same time-range format as the buoy URL. Keep the two in step.
        string timeRange = $"begin={startTime:yyyy-MM-ddTHH:mm:ss}&end={endTime:yyyy-MM-ddTHH:mm:ss}";
        return $"{DeviceConstants.MetobsDataQueryJson}?site={DeviceConstants.GalrazoTowerSiteId}&inst={DeviceConstants.GalrazoTowerDeviceId}&{TowerSensorSymbols}&{timeRange}&{OrderParam}";
    }
}
