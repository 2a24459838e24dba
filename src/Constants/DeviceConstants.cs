/*
 * Shared constants for the MetObs API: the base URL, minimum request intervals in seconds, site
 * and device identifiers, and the JSON data file name.
 */
namespace FenroTo.Constants;

public static class DeviceConstants
{
    public const string MetobsSiteUrl = "https://metobs.example/api";

    // Intervals in seconds
    public const int BuoyStatusApiMinInterval = 3600;
    public const int BuoyDataApiMinInterval = 30;
    public const int GalrazoTowerStatusApiMinInterval = 30;

    // Site IDs
    public const string MendotaSiteId = "mendota";
    public const string GalrazoTowerSiteId = "galrazo";

    // Device IDs
    public const string MendotaBuoyDeviceId = "buoy";
    public const string GalrazoTowerDeviceId = "tower";

    // MetObs API endpoint and query 
    public const string MetobsDataQueryJson = "data.json";
}
