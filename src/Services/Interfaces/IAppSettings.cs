/*
 * Contract for app settings with a change event and an explicit save. ApiSiteUrl is read-only;
 * timeout, units, radar site and test mode are settable.
 */
using FenroTo.Constants;

namespace FenroTo.Services.Interfaces;

public interface IAppSettings
{
    event EventHandler<SettingsChangedEventArgs> SettingsChanged;

    string ApiSiteUrl { get; }
    int RequestTimeoutSeconds { get; set; }
    UnitSystem PreferredUnitSystem { get; set; }
    WeatherRadarSite PreferredWeatherRadarSite { get; set; }
    bool TestModeEnabled { get; set; }

    void SaveSettings();
}
