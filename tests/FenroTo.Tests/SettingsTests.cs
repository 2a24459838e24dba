/*
 * Drives the settings and About flows through a HostSession by issuing text commands such as tap,
 * enter, pick, toggle, back and tab and reading the rendered Screen. It also exercises AppSettings
 * and SettingsViewModel directly. xUnit calls InitializeAsync before each test to start a fresh
 * API with statuses and readings for both instruments. It calls DisposeAsync afterwards, which
 * clears Preferences so that saved values such as a 45 second timeout or imperial units do not
 * carry into the next test. A restart is simulated by constructing a new AppSettings, which reads
 * back whatever was saved.
 */
using FenroTo.Config;
using FenroTo.Constants;
using FenroTo.Host;
using FenroTo.Services.Interfaces;
using FenroTo.Settings;
using FenroTo.ViewModel;
using Microsoft.Maui.Storage;
using Xunit;

namespace FenroTo.Tests;

/// <summary>
/// Settings, developer test mode and About, run through the app's pages; each test leaves the saved settings as it found them.
/// </summary>
public class SettingsTests : IAsyncLifetime
{
    /// <summary>
    /// Assigned in InitializeAsync, which runs before every test, so it is never null inside a
    /// test.
    /// </summary>
    private TestApi _api = null!;

    public async Task InitializeAsync()
    {
        _api = await TestApi.StartAsync();
        await _api.PutStatusAsync("mendota", "buoy", 0, "Operating normally", "Mendota Buoy");
        await _api.PutStatusAsync("galrazo", "tower", 0, "Operating normally", "GALRAZO Tower");
        // Air temperature 20 and pressure 1000 are fixed so that the imperial screens can show
        // 68.0 °F and 29.5 inHg.
        await _api.PostAsync("mendota", "buoy", TestApi.Reading(typeof(MendotaBuoySensors), (MendotaBuoySensors.AirTemperature, 20)));
        await _api.PostAsync("galrazo", "tower", TestApi.Reading(typeof(GalrazoTowerSensors), (GalrazoTowerSensors.Pressure, 1000)));
    }

    public async Task DisposeAsync()
    {
        Preferences.Default.Clear();
        await _api.DisposeAsync();
    }

    /// <summary>
    /// Capturing Output in a StringWriter keeps everything the session writes, so the save messages
    /// can be checked in order after later commands.
    /// </summary>
    private static (HostSession Session, StringWriter Output) Start()
    {
        var session = HostSession.Start();
        var output = new StringWriter();
        session.Output = output;
        return (session, output);
    }

    [Fact]
    public void Saved_settings_survive_a_restart_and_switch_the_data_tabs_to_imperial_and_back()
    {
        var (session, output) = Start();
        session.Run("tap Settings");
        // "pick 1" selects radar site index 1, which the restart check below reads back as
        // WindyCom.
        session.Run("enter 45");
        session.Run("tap Imperial (°F, ft, mph)");
        session.Run("pick 1");
        session.Run("tap Save");
        // (?s) lets the dot cross newlines, so the pattern only requires the saving message to
        // come before the success message.
        Assert.Matches("(?s)Saving settings\\.\\.\\..*Settings saved successfully!", output.ToString());

        var restarted = new AppSettings(new AppConfig());
        Assert.Equal((45, UnitSystem.Imperial, WeatherRadarSite.WindyCom),
            (restarted.RequestTimeoutSeconds, restarted.PreferredUnitSystem, restarted.PreferredWeatherRadarSite));

        session.Run("back");
        var weather = session.Screen.Split('\n');
        Assert.Contains("  • Air Temperature | 68.0 °F", weather);
        Assert.Contains("⚡ View Weather Radar <https://www.windy.com/43.074/-89.384>", weather);
        session.Run("tab Water Column");
        // Once imperial is on, the second listed item carries its depth label in feet.
        Assert.StartsWith("-1.6ft ", BuoyTabsTests.Items(session.Screen).ElementAt(1));
        session.Run("tab GALRAZO Tower");
        Assert.Contains("Pressure | 29.5 inHg", BuoyTabsTests.Items(session.Screen));
        // Precipitation arrives in inches, so imperial shows the posted value unchanged, while
        // pressure 1000 hPa becomes 29.5 inHg.
        Assert.Contains("Precipitation | 6.0 in", BuoyTabsTests.Items(session.Screen));

        session.Run("tap Settings");
        // Reopening settings shows the saved timeout of 45 in the entry.
        Assert.Contains("Entry: 45", session.Screen.Split('\n'));
        session.Run("tap Metric (°C, m, km/h)");
        session.Run("tap Save");
        session.Run("back");
        Assert.Contains("Pressure | 1000.0 hPa", BuoyTabsTests.Items(session.Screen));
    }

    [Fact]
    public void Five_quick_taps_reveal_test_mode_whose_buttons_set_each_state()
    {
        var (session, _) = Start();
        session.Run("tap Settings");
        // Five quick taps on the section header reveal the developer settings, and toggle then
        // switches test mode on.
        for (int i = 0; i < 5; i++)
            session.Run("tap Application Settings");
        session.Run("toggle");
        session.Run("tap Save");
        session.Run("back");

        Assert.Contains("🛠️ TEST MODE 🛠️", session.Screen);
        session.Run("tap Loading");
        Assert.Contains("Loading data...", session.Screen.Split('\n'));
        session.Run("tap Temporary Issue");
        Assert.Contains("Temporary Connection Issue", session.Screen.Split('\n'));
        session.Run("tab GALRAZO Tower");
        session.Run("tap Seasonal Offline");
        Assert.Contains("Device Offline", session.Screen.Split('\n'));
    }

    [Fact]
    public void About_shows_the_app_info_opens_its_links_and_closes()
    {
        var (session, _) = Start();
        session.Run("tap About");

        var lines = session.Screen.Split('\n');
        Assert.Contains("FenroTo", lines);
        Assert.Contains("Version 1.0 (Build 1)", lines);
        Assert.Contains("Lake Mendota Facts <https://apps.dnr.wi.gov/lakes/lakepages/LakeDetail.aspx?wbic=805400>", lines);

        session.Run("tap Lake Mendota Facts");
        // Opened records every launched address, and [^1] takes the most recent one.
        Assert.Equal("https://apps.dnr.wi.gov/lakes/lakepages/LakeDetail.aspx?wbic=805400", HostPlatform.Launcher.Opened[^1]);
        session.Run("tap Close");
        // Close pops About and returns to the weather tab underneath.
        Assert.StartsWith("== Weather ==", session.Screen);
    }

    [Theory]
    [InlineData("abc")]
    [InlineData("0")]
    public async Task A_timeout_that_is_not_a_positive_number_saves_nothing(string timeout)
    {
        var settings = new AppSettings(new AppConfig());
        // UseMetricUnits set to false asks for imperial. The unchanged Metric checked below
        // therefore shows the whole save was refused, not just the timeout.
        var viewModel = new SettingsViewModel(settings) { RequestTimeout = timeout, UseMetricUnits = false };

        await viewModel.SaveSettingsCommand.ExecuteAsync(null);

        Assert.Equal("Invalid timeout value. Please enter a positive number.", viewModel.StatusMessage);
        Assert.Equal((30, UnitSystem.Metric), (settings.RequestTimeoutSeconds, settings.PreferredUnitSystem));
    }

    [Fact]
    public void Cancel_reloads_the_saved_values()
    {
        var viewModel = new SettingsViewModel(new AppSettings(new AppConfig())) { RequestTimeout = "99", SelectedRadarSiteIndex = 3 };

        viewModel.CancelChangesCommand.Execute(null);

        // Cancel discards the edits and reloads the stored values, which here are the defaults.
        Assert.Equal(("30", 0, "Changes canceled"), (viewModel.RequestTimeout, viewModel.SelectedRadarSiteIndex, viewModel.StatusMessage));
    }

    [Fact]
    public void Settings_raise_a_change_only_for_a_new_value_and_keep_what_was_saved()
    {
        var settings = new AppSettings(new AppConfig());
        var changed = new List<string>();
        settings.SettingsChanged += (_, e) => changed.Add(e.SettingName);

        // Assigning a value the setting already holds, Metric here and 30 below, raises no change
        // event.
        settings.PreferredUnitSystem = UnitSystem.Metric;
        settings.PreferredUnitSystem = UnitSystem.Imperial;
        settings.TestModeEnabled = true;
        settings.RequestTimeoutSeconds = 30;
        Assert.Equal([nameof(IAppSettings.PreferredUnitSystem), nameof(IAppSettings.TestModeEnabled)], changed);

        // A setter alone does not persist the value: a new instance still sees Metric until
        // SaveSettings runs.
        Assert.Equal(UnitSystem.Metric, new AppSettings(new AppConfig()).PreferredUnitSystem);
        settings.SaveSettings();
        var restarted = new AppSettings(new AppConfig());
        Assert.Equal((UnitSystem.Imperial, true), (restarted.PreferredUnitSystem, restarted.TestModeEnabled));
    }

    [Fact]
    public void Secret_taps_count_only_while_each_comes_within_two_seconds_of_the_last()
    {
        var viewModel = new SettingsViewModel(new AppSettings(new AppConfig()));
        for (int i = 0; i < 4; i++)
            viewModel.HandleSecretTapCommand.Execute(null);
        // Sleeping 2.1 seconds exceeds the two-second window, so the fifth tap starts a new count
        // instead of completing five.
        Thread.Sleep(2100);
        viewModel.HandleSecretTapCommand.Execute(null);
        Assert.False(viewModel.IsDeveloperSettingsVisible);

        for (int i = 0; i < 4; i++)
            viewModel.HandleSecretTapCommand.Execute(null);
        // The tap after the pause counted as the first, so four more make five and reveal the
        // section.
        Assert.True(viewModel.IsDeveloperSettingsVisible);
    }
}
