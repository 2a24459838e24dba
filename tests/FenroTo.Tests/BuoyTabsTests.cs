using FenroTo.Constants;
using FenroTo.Host;
using FenroTo.Services.Interfaces;
using FenroTo.ViewModel;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace FenroTo.Tests;

/// <summary>
/// The Weather, Water Quality and Water Column tabs, refresh, device states and resume, run as the app runs
/// them: through its own container and pages, against the MetObs stand-in.
/// </summary>
public class BuoyTabsTests
{
    /// <summary>
    /// Status code 0 with "Operating normally" is put first, then one reading that TestApi.Reading
    /// builds from the MendotaBuoySensors fields, with the named symbols set to the given values.
    /// The server is handed back so the test disposes it with await using, which stops it at the
    /// end.
    /// </summary>
    private static async Task<TestApi> BuoyOnlineAsync(params (string Symbol, double Value)[] values)
    {
        var api = await TestApi.StartAsync();
        await api.PutStatusAsync("mendota", "buoy", 0, "Operating normally", "Mendota Buoy");
        await api.PostAsync("mendota", "buoy", TestApi.Reading(typeof(MendotaBuoySensors), values));
        return api;
    }

    private static HostSession Start()
    {
        var session = HostSession.Start();
        // TextWriter.Null drops what Run and Settle print, so these tests read the screen only
        // through Screen.
        session.Output = TextWriter.Null;
        return session;
    }

    [Fact]
    public async Task Weather_tab_shows_the_header_cards_wind_and_a_radar_link_that_opens()
    {
        await using var api = await BuoyOnlineAsync((MendotaBuoySensors.AirTemperature, 16.6), (MendotaBuoySensors.WindDirection, 159));
        var session = Start();

        // HostSession.Start already waited for the first screen to settle, so the buoy data is on
        // it without any Run.
        string screen = session.Screen;
        Assert.StartsWith("== Weather ==", screen);
        // Assert.Contains on the split lines needs each text to be a whole line. List rows keep
        // the two spaces and bullet that Screen writes for each item.
        foreach (var line in new[] { "Mendota Buoy", "Status [0]: Operating normally", "Refresh interval: 30s", "SSE", "159°",
                     "Wind Speed", "4.0 m/s", "Wind Gust", "6.0 m/s", "  • Air Temperature | 16.6 °C", "  • Relative Humidity | 2.0 %",
                     "  • Dew Point | 3.0 °C", "  • Avg Wind Speed | 7.0 m/s", "  • PAR (Above Water) | 19.0 μmol/m²/s" })
            Assert.Contains(line, screen.Split('\n'));
        // The posted reading must have set the header's update time, so the "Not Available" text
        // must not appear.
        Assert.DoesNotContain("Last updated: Not Available", screen);

        // Tap matches the whole text after "tap", the ⚡ included, against a visible button or
        // tappable label. The last entry of HostPlatform.Launcher.Opened must then be the radar
        // address.
        session.Run("tap ⚡ View Weather Radar");
        Assert.Equal("https://radar.weather.gov/station/kmkx/standard", HostPlatform.Launcher.Opened[^1]);
    }

    [Fact]
    public async Task Water_quality_tab_shows_each_card_from_its_own_field()
    {
        await using var api = await BuoyOnlineAsync();
        var session = Start();
        // Run switches the section by title and then settles, so the Water Quality page is made
        // and loaded before Screen is read.
        session.Run("tab Water Quality");

        // No values are named here, so each number comes from what TestApi.Reading gives that
        // field. All the numbers differ, so a card bound to another field would show a wrong one.
        // Items has already dropped the bullets.
        Assert.Equal(
            ["pH | 15.00 pH", "Turbidity | 16.00 NTU", "Dissolved Oxygen | 9.00 %", "Chlorophyll | 10.00 μg/L", "Phycocyanin | 11.00 RFU",
             "Specific Conductivity | 14.00 μS/cm", "Dissolved CO₂ | 12.00 ppm", "PCO₂ Voltage | 13.00 mV", "FDOM | 17.00 RFU",
             "PAR (Below Water) | 20.00 μmol/m²/s", "Battery Voltage | 18.00 V"],
            Items(session.Screen));
    }

    [Fact]
    public async Task Water_column_tab_lists_23_depths_from_the_surface_down()
    {
        await using var api = await BuoyOnlineAsync();
        var session = Start();
        session.Run("tab Water Column");

        // The 22 depths from 0.5 m to 20 m follow the surface row, giving 23 rows. For example, i
        // = 0 gives "-0.5m 22.0 °C" and i = 21 gives "-20.0m 43.0 °C".
        double[] depths = [0.5, 1, 1.5, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20];
        Assert.Equal(
            depths.Select((depth, i) => $"-{depth:0.0}m {i + 22:0.0} °C").Prepend("Surface 21.0 °C"),
            Items(session.Screen));
    }

    [Fact]
    public async Task Refresh_is_refused_within_the_window_and_fetches_new_data_after_it()
    {
        await using var api = await BuoyOnlineAsync((MendotaBuoySensors.AirTemperature, 16.6));
        // No screen is used here: the view model comes from TestApi.AppServices and its commands
        // are awaited, so each step has finished before the next assert.
        var services = TestApi.AppServices();
        var viewModel = services.GetRequiredService<WeatherViewModel>();
        var appState = services.GetRequiredService<IAppStateService>();
        await viewModel.InitializeCommand.ExecuteAsync(null);
        var loaded = appState.LastBuoyDataRefreshed;

        // This refresh follows the data that InitializeCommand loaded, inside the 30 s window, so
        // it must be refused with that message.
        await viewModel.RefreshCommand.ExecuteAsync(null);
        Assert.Equal("Refresh not allowed yet. Please wait at least 30s between refreshes.", viewModel.ErrorMessage);
        // The error is expected to clear by itself within 5.5 s, which makes this test take at
        // least that long. ErrorMessage must end up empty, not null.
        await Task.Delay(TimeSpan.FromSeconds(5.5));
        Assert.False(viewModel.HasError);
        Assert.Empty(viewModel.ErrorMessage!);

        // The window ends
        services.GetRequiredService<IDeviceDataService>().SetRefreshInterval(0);
        // The new air temperature, 18.2 against the first 16.6, proves that the value shown came
        // from this refresh's fetch.
        await api.PostAsync("mendota", "buoy", TestApi.Reading(typeof(MendotaBuoySensors), (MendotaBuoySensors.AirTemperature, 18.2)));
        await viewModel.RefreshCommand.ExecuteAsync(null);

        Assert.Equal(18.2, viewModel.CurrentDevice!.WeatherSensors.Single(s => s.Name == "Air Temperature").Value);
        // The stored refresh time must move past the one captured after InitializeCommand.
        Assert.True(appState.LastBuoyDataRefreshed > loaded);
        Assert.NotEqual("Not Available", viewModel.LastUpdatedTime);
    }

    /// <summary>
    /// Both seasonal codes, with no reading posted, must mark the device offline for the season and
    /// pass the status message through unchanged.
    /// </summary>
    [Theory]
    [InlineData(15, "Winter storage")]
    [InlineData(8, "Seasonal removal")]
    public async Task A_seasonal_status_without_data_shows_the_device_offline(int code, string message)
    {
        await using var api = await TestApi.StartAsync();
        await api.PutStatusAsync("mendota", "buoy", code, message, "Mendota Buoy");
        var viewModel = TestApi.AppServices().GetRequiredService<WaterQualityViewModel>();

        await viewModel.InitializeCommand.ExecuteAsync(null);

        Assert.True(viewModel.DeviceStatus.IsOfflineSeasonal);
        Assert.Equal(message, viewModel.DeviceStatus.StatusMessage);
    }

    [Fact]
    public async Task Any_other_status_without_data_is_a_temporary_issue()
    {
        await using var api = await TestApi.StartAsync();
        // Code 20 is neither of the seasonal codes above, and with no reading the page must report
        // a temporary issue and have no data.
        await api.PutStatusAsync("mendota", "buoy", 20, "Logger fault", "Mendota Buoy");
        var viewModel = TestApi.AppServices().GetRequiredService<WeatherViewModel>();

        await viewModel.InitializeCommand.ExecuteAsync(null);

        Assert.True(viewModel.DeviceStatus.IsTemporaryIssue);
        Assert.False(viewModel.HasData);
    }

    [Fact]
    public async Task An_operational_buoy_without_data_is_a_temporary_issue_until_a_refresh_brings_data()
    {
        await using var api = await TestApi.StartAsync();
        // The buoy reports normal operation but no reading is posted, so the first load finds no
        // data.
        await api.PutStatusAsync("mendota", "buoy", 0, "Operating normally", "Mendota Buoy");
        var services = TestApi.AppServices();
        var viewModel = services.GetRequiredService<WaterColumnViewModel>();
        await viewModel.InitializeCommand.ExecuteAsync(null);
        Assert.True(viewModel.DeviceStatus.IsTemporaryIssue);

        services.GetRequiredService<IDeviceDataService>().SetRefreshInterval(0);
        // A reading with no values named is enough for the refresh to bring data and clear the
        // temporary issue.
        await api.PostAsync("mendota", "buoy", TestApi.Reading(typeof(MendotaBuoySensors)));
        await viewModel.RefreshCommand.ExecuteAsync(null);

        Assert.True(viewModel.HasData);
        Assert.False(viewModel.DeviceStatus.IsTemporaryIssue);
    }

    [Fact]
    public async Task An_unreachable_api_shows_a_temporary_connection_issue_with_the_error()
    {
        var api = await TestApi.StartAsync();
        await api.DisposeAsync();
        var session = Start();

        var lines = session.Screen.Split('\n');
        Assert.Contains("Temporary Connection Issue", lines);
        Assert.Contains("Error during initialization: Failed to retrieve instrument status due to HTTP error", lines);
    }

    [Fact]
    public async Task Resume_refreshes_the_buoy_data_that_the_tabs_show()
    {
        await using var api = await BuoyOnlineAsync((MendotaBuoySensors.AirTemperature, 16.6));
        var session = Start();
        // An interval of 0 lets the refresh that resume starts fetch at once. The new reading is
        // posted after the first screen has settled, so only that refresh can bring 18.2.
        session.Services.GetRequiredService<IDeviceDataService>().SetRefreshInterval(0);
        await api.PostAsync("mendota", "buoy", TestApi.Reading(typeof(MendotaBuoySensors), (MendotaBuoySensors.AirTemperature, 18.2)));

        // Resume sends deactivated, stopped, resumed and activated to the window. Switching to
        // Water Column and back brings the Weather page into view again before the screen is read.
        session.Run("resume");
        session.Run("tab Water Column");
        session.Run("tab Weather");

        Assert.Contains("  • Air Temperature | 18.2 °C", session.Screen.Split('\n'));
    }

    /// <summary>The rows of the screen's list, without their bullets.</summary>
    internal static IEnumerable<string> Items(string screen) =>
        screen.Split('\n').Where(line => line.StartsWith("  • ")).Select(line => line[4..]);
}
