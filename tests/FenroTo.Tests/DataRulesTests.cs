/*
 * Checks the data and status services resolved from the app's own container against a running API.
 * The device data service is shown to cache a reading, to reconvert it when the unit system
 * changes and to wrap an HTTP failure in SensorDataException. The status service falls back to its
 * cached status after an HTTP error. The buoy mapper and DeviceStatusViewModel are driven
 * directly, without the API.
 */
using FenroTo.Constants;
using FenroTo.DataModels;
using FenroTo.Services;
using FenroTo.Services.Interfaces;
using FenroTo.ViewModel;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace FenroTo.Tests;

/// <summary>
/// The rules the data tabs rest on: caching, cache invalidation, errors, the buoy mapper and the device states.
/// </summary>
public class DataRulesTests
{
    [Fact]
    public async Task Device_data_is_served_from_cache_inside_the_window_and_converted_again_after_a_unit_change()
    {
        await using var api = await TestApi.StartAsync();
        await api.PostAsync("mendota", "buoy", TestApi.Reading(typeof(MendotaBuoySensors), (MendotaBuoySensors.AirTemperature, 20)));
        var services = TestApi.AppServices();
        var deviceData = services.GetRequiredService<IDeviceDataService>();
        var first = await deviceData.GetLatestBuoyDataAsync();
        await api.PostAsync("mendota", "buoy", TestApi.Reading(typeof(MendotaBuoySensors), (MendotaBuoySensors.AirTemperature, 30)));

        // The second post of 30 is not seen, because within the cache window the very same object
        // comes back.
        Assert.Same(first, await deviceData.GetLatestBuoyDataAsync());

        services.GetRequiredService<IAppSettings>().PreferredUnitSystem = UnitSystem.Imperial;
        var converted = (await deviceData.GetLatestBuoyDataAsync()).WeatherSensors.Single(s => s.Name == "Air Temperature");
        // 68 °F is 20 °C converted, so the cached reading was reconverted. Fetching the newer 30
        // would have given 86 °F.
        Assert.Equal((68.0, "°F"), (converted.Value, converted.Unit));
    }

    [Fact]
    public async Task Device_data_raises_a_sensor_data_exception_when_the_api_fails()
    {
        var api = await TestApi.StartAsync();
        // Disposing the server leaves the configured address pointing at a closed port, so the
        // request fails.
        await api.DisposeAsync();

        await Assert.ThrowsAsync<SensorDataException>(() =>
            TestApi.AppServices().GetRequiredService<IDeviceDataService>().GetLatestTowerDataAsync());
    }

    [Fact]
    public async Task A_cached_status_is_returned_after_an_http_error()
    {
        var api = await TestApi.StartAsync();
        await api.PutStatusAsync("mendota", "buoy", 0, "Operating normally", "Mendota Buoy");
        var statusService = TestApi.AppServices().GetRequiredService<IInstrumentStatusService>();
        var status = await statusService.GetMendotaBuoyStatusAsync();
        await api.DisposeAsync();

        Assert.Same(status, await statusService.GetMendotaBuoyStatusAsync(forceRefresh: true));
        // The tower status was never cached, so there is nothing to fall back on and the error
        // surfaces.
        await Assert.ThrowsAsync<SensorDataException>(() => statusService.GetGalrazoTowerStatusAsync(forceRefresh: true));
    }

    [Fact]
    public void The_buoy_mapper_takes_the_newest_value_converts_it_and_skips_fields_without_values()
    {
        var services = TestApi.AppServices();
        services.GetRequiredService<IAppSettings>().PreferredUnitSystem = UnitSystem.Imperial;
        // Each field holds a series and the mapper uses its last value. AirTemp 20 °C gives 68 °F,
        // WaterTemp2 5 °C gives 41 °F under the -1.6ft depth label, and Gust 1 m/s gives 2.23694
        // mph. Fields left unset produce no sensor.
        var data = new SensorData { AirTemp = [10, 20], WaterTemp2 = [0, 5], Gust = [1] };

        var device = services.GetRequiredService<BuoySensorDataMapper>()
            .MapToDevice(new SensorDataResponse { Results = new SensorResults { Data = data } }, "buoy", "Mendota Buoy");

        Assert.Equal(
            [("Air Temperature", 68.0, "°F"), ("Wind Gust", 2.23694, "mph"), ("-1.6ft", 41.0, "°F")],
            device.Sensors.Select(s => (s.Name, Math.Round(s.Value, 5), s.Unit)));
    }

    [Fact]
    public void The_device_status_holds_one_state_at_a_time()
    {
        var status = new DeviceStatusViewModel();

        status.SetSeasonalOfflineState("Winter storage");
        // A null reason still leaves a non-empty message, and the temporary state clears the
        // seasonal one.
        status.SetTemporaryIssueState(null);
        Assert.Equal((false, true, false), (status.IsLoading, status.IsTemporaryIssue, status.IsOfflineSeasonal));
        Assert.NotEmpty(status.StatusMessage);

        status.SetLoadingState();
        Assert.Equal((true, false, false), (status.IsLoading, status.IsTemporaryIssue, status.IsOfflineSeasonal));

        status.SetReadyState();
        Assert.Equal((false, false, false), (status.IsLoading, status.IsTemporaryIssue, status.IsOfflineSeasonal));
    }
}
