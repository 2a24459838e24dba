/*
 * Reads four settings from Preferences when constructed and then serves them from fields. Each
 * real change raises SettingsChanged, but nothing is written back until SaveSettings runs, so
 * unsaved changes are lost on restart. Enums are stored as their int values. ApiSiteUrl comes from
 * AppConfig and is not a stored preference.
 */
using FenroTo.Config;
using FenroTo.Constants;
using FenroTo.Services.Interfaces;
using Microsoft.Maui.Storage;

namespace FenroTo.Settings;

/// <summary>
/// User settings kept in the platform's preferences; each change raises SettingsChanged with the property's name
/// </summary>
public class AppSettings : IAppSettings
{
    private readonly AppConfig _config;
    private int _requestTimeoutSeconds;
    private UnitSystem _preferredUnitSystem;
    private WeatherRadarSite _preferredWeatherRadarSite;
    private bool _testModeEnabled;

    public event EventHandler<SettingsChangedEventArgs>? SettingsChanged;

    public AppSettings(AppConfig config)
    {
        _config = config ?? throw new ArgumentNullException(nameof(config));

        // The preference keys are the property names, so renaming a property leaves its stored
        // value unread and the default applies. The defaults are 30 seconds, metric units, the
        // NationalWeatherService radar site and test mode off.
        _requestTimeoutSeconds = Preferences.Default.Get(nameof(RequestTimeoutSeconds), 30);
        _preferredUnitSystem = (UnitSystem)Preferences.Default.Get(nameof(PreferredUnitSystem), (int)UnitSystem.Metric);
        _preferredWeatherRadarSite = (WeatherRadarSite)Preferences.Default.Get(nameof(PreferredWeatherRadarSite), (int)WeatherRadarSite.NationalWeatherService);
        _testModeEnabled = Preferences.Default.Get(nameof(TestModeEnabled), false);
    }

    public string ApiSiteUrl => _config.ApiBaseUrl;

    public int RequestTimeoutSeconds
    {
        get => _requestTimeoutSeconds;
        set => SetValue(ref _requestTimeoutSeconds, value, nameof(RequestTimeoutSeconds));
    }

    public UnitSystem PreferredUnitSystem
    {
        get => _preferredUnitSystem;
        set => SetValue(ref _preferredUnitSystem, value, nameof(PreferredUnitSystem));
    }

    public WeatherRadarSite PreferredWeatherRadarSite
    {
        get => _preferredWeatherRadarSite;
        set => SetValue(ref _preferredWeatherRadarSite, value, nameof(PreferredWeatherRadarSite));
    }

    public bool TestModeEnabled
    {
        get => _testModeEnabled;
        set => SetValue(ref _testModeEnabled, value, nameof(TestModeEnabled));
    }

    /// <summary>
    /// Writes all four values every time, changed or not. Listeners were already told by the
    /// setters.
    /// </summary>
    public void SaveSettings()
    {
        Preferences.Default.Set(nameof(RequestTimeoutSeconds), RequestTimeoutSeconds);
        Preferences.Default.Set(nameof(PreferredUnitSystem), (int)PreferredUnitSystem);
        Preferences.Default.Set(nameof(PreferredWeatherRadarSite), (int)PreferredWeatherRadarSite);
        Preferences.Default.Set(nameof(TestModeEnabled), TestModeEnabled);
    }

    /// <summary>
    /// A value equal to the current one changes nothing and raises no event. Otherwise the field is
    /// updated before the event fires, so handlers read the new value. For example, setting
    /// RequestTimeoutSeconds from 30 to 60 raises SettingsChanged with "RequestTimeoutSeconds".
    /// </summary>
    private void SetValue<T>(ref T field, T value, string settingName)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
            return;

        field = value;
        SettingsChanged?.Invoke(this, new SettingsChangedEventArgs(settingName));
    }
}
