/*
 * Checks the tower tab and its TowerDataViewModel against a live API prepared by TowerAsync.
 * TowerAsync stores a tower status with the given code and, unless told otherwise, posts one
 * reading. Tests read the rendered screen of a HostSession, run the view model's Initialize and
 * Refresh commands from the app container, or call TowerSensorDataMapper directly. Each test
 * starts its own API, so no status or reading carries over between tests.
 */
using FenroTo.Constants;
using FenroTo.Host;
using FenroTo.Services;
using FenroTo.Services.Interfaces;
using FenroTo.ViewModel;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace FenroTo.Tests;

public class TowerTests
{
    /// <summary>
    /// Besides the three overrides, Reading gives every other tower symbol its position in
    /// GalrazoTowerSensors as its value.
    /// </summary>
    private static async Task<TestApi> TowerAsync(int code, string message, bool reading = true)
    {
        var api = await TestApi.StartAsync();
        await api.PutStatusAsync("galrazo", "tower", code, message, "GALRAZO Tower");
        if (reading)
            await api.PostAsync("galrazo", "tower", TestApi.Reading(typeof(GalrazoTowerSensors),
                (GalrazoTowerSensors.AccumulatedPrecip, 0.5), (GalrazoTowerSensors.Pressure, 1013.2), (GalrazoTowerSensors.WindDirection, 270)));
        return api;
    }

    [Fact]
    public async Task Tower_tab_shows_its_own_header_cards_and_wind()
    {
        await using var api = await TowerAsync(0, "Operating normally");
        var session = HostSession.Start();
        session.Output = TextWriter.Null;
        session.Run("tab GALRAZO Tower");

        var lines = session.Screen.Split('\n');
        // A wind direction of 270° appears as W, and wind speed keeps its metric m/s.
        foreach (var line in new[] { "GALRAZO Tower", "Status [0]: Operating normally", "Refresh interval: 30s", "W", "270°", "Wind Speed", "4.0 m/s",
                     "⚡ View Weather Radar <https://radar.weather.gov/station/kmkx/standard>" })
            Assert.Contains(line, lines);
        Assert.DoesNotContain("Wind Gust", lines);
        Assert.DoesNotContain("Last updated: Not Available", lines);
        // Precipitation posted as 0.5 in shows as 12.7 mm in metric, while pressure 1013.2 hPa is
        // unchanged. Wind readings are not among these items.
        Assert.Equal(
            ["Air Temperature | 1.0 °C", "Relative Humidity | 2.0 %", "Dew Point | 3.0 °C", "Precipitation | 12.7 mm", "Pressure | 1013.2 hPa",
             "Altimeter | 8.0 inHg", "Solar Radiation | 9.0 W/m²"],
            BuoyTabsTests.Items(session.Screen));
    }

    [Fact]
    public async Task Tower_refresh_is_throttled_then_fetches_a_new_reading()
    {
        await using var api = await TowerAsync(0, "Operating normally");
        var services = TestApi.AppServices();
        var viewModel = services.GetRequiredService<TowerDataViewModel>();
        await viewModel.InitializeCommand.ExecuteAsync(null);

        await viewModel.RefreshCommand.ExecuteAsync(null);
        // A refresh straight after initialisation is refused because the default interval is 30
        // seconds.
        Assert.Equal("Refresh not allowed yet. Please wait at least 30s between refreshes.", viewModel.ErrorMessage);

        // An interval of zero lifts the throttle, so the next refresh fetches the newly posted
        // -3.5.
        services.GetRequiredService<IDeviceDataService>().SetTowerRefreshInterval(0);
        await api.PostAsync("galrazo", "tower", TestApi.Reading(typeof(GalrazoTowerSensors), (GalrazoTowerSensors.AirTemperature, -3.5)));
        await viewModel.RefreshCommand.ExecuteAsync(null);
        // WeatherSensors[0] is air temperature, the symbol that was overridden.
        Assert.Equal(-3.5, viewModel.CurrentDevice!.WeatherSensors[0].Value);
    }

    [Theory]
    [InlineData(8, "Down for maintenance", true)]
    [InlineData(15, "Winter storage", true)]
    [InlineData(20, "Logger fault", false)]
    public async Task A_tower_that_is_not_operational_is_offline_for_the_season_or_temporarily(int code, string message, bool seasonal)
    {
        await using var api = await TowerAsync(code, message);
        var viewModel = TestApi.AppServices().GetRequiredService<TowerDataViewModel>();

        await viewModel.InitializeCommand.ExecuteAsync(null);

        // Codes 8 and 15 count as seasonal and 20 as temporary. In every case the API's own
        // message is shown and no data is loaded.
        Assert.Equal((seasonal, !seasonal, message), (viewModel.DeviceStatus.IsOfflineSeasonal, viewModel.DeviceStatus.IsTemporaryIssue, viewModel.DeviceStatus.StatusMessage));
        Assert.False(viewModel.HasData);
    }

    [Fact]
    public async Task An_operational_tower_without_data_is_a_temporary_issue_until_a_refresh_brings_data()
    {
        await using var api = await TowerAsync(0, "Operating normally", reading: false);
        var services = TestApi.AppServices();
        var viewModel = services.GetRequiredService<TowerDataViewModel>();

        await viewModel.InitializeCommand.ExecuteAsync(null);

        // With an operational status but no reading, the view model reports a temporary issue
        // rather than an offline device.
        Assert.True(viewModel.DeviceStatus.IsTemporaryIssue);
        Assert.StartsWith("The tower is operational but data is temporarily unavailable", viewModel.DeviceStatus.StatusMessage);

        services.GetRequiredService<IDeviceDataService>().SetTowerRefreshInterval(0);
        // A reading with no overrides is enough, since any data clears the temporary state.
        await api.PostAsync("galrazo", "tower", TestApi.Reading(typeof(GalrazoTowerSensors)));
        await viewModel.RefreshCommand.ExecuteAsync(null);
        Assert.True(viewModel.HasData);
        Assert.False(viewModel.DeviceStatus.IsTemporaryIssue);
    }

    [Fact]
    public async Task An_unreachable_api_shows_the_error()
    {
        var api = await TestApi.StartAsync();
        await api.DisposeAsync();
        var viewModel = TestApi.AppServices().GetRequiredService<TowerDataViewModel>();

        await viewModel.InitializeCommand.ExecuteAsync(null);

        Assert.True(viewModel.DeviceStatus.IsTemporaryIssue);
        // The status call is the one that fails, so its HTTP error message is what the device
        // status shows.
        Assert.Equal("Error: Failed to retrieve instrument status due to HTTP error", viewModel.DeviceStatus.StatusMessage);
    }

    [Theory]
    [InlineData(UnitSystem.Metric, "Precipitation 25.4 mm", "Pressure 1000 hPa")]
    [InlineData(UnitSystem.Imperial, "Precipitation 1 in", "Pressure 29.53 inHg")]
    public void The_tower_mapper_converts_precipitation_and_pressure(UnitSystem system, string precipitation, string pressure)
    {
        var services = TestApi.AppServices();
        services.GetRequiredService<IAppSettings>().PreferredUnitSystem = system;

        // The target-typed new() builds the SensorDataResponse, its results and its data, with one
        // value per field.
        var device = services.GetRequiredService<TowerSensorDataMapper>().MapToDevice(
            new() { Results = new() { Data = new() { AccumPrecip = [1], Pressure = [1000] } } }, "tower", "GALRAZO Tower");

        // Metric turns 1 in into 25.4 mm and keeps 1000 hPa. Imperial keeps 1 in and turns 1000
        // hPa into 29.53 inHg. Rounding to four places removes floating point tails.
        Assert.Equal([precipitation, pressure], device.Sensors.Select(s => $"{s.Name} {Math.Round(s.Value, 4)} {s.Unit}"));
    }
}
