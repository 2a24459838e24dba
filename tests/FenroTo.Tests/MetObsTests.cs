/*
 * Runs the app's status and device data services against a live API. The API's address reaches the
 * app through the FENROTO_API_BASE_URL variable that TestApi.StartAsync sets, and one status and
 * one reading are checked end to end.
 */
using FenroTo.Constants;
using FenroTo.Services.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace FenroTo.Tests;

public class MetObsTests
{
    [Fact]
    public async Task The_app_reads_a_status_and_a_reading_from_the_api_address_setting()
    {
        await using var api = await TestApi.StartAsync();
        await api.PutStatusAsync("mendota", "buoy", 0, "Operating normally", "Mendota Buoy");
        await api.PostAsync("mendota", "buoy", TestApi.Reading(typeof(MendotaBuoySensors), (MendotaBuoySensors.AirTemperature, 16.6)));
        var services = TestApi.AppServices();

        var status = await services.GetRequiredService<IInstrumentStatusService>().GetMendotaBuoyStatusAsync();
        var device = await services.GetRequiredService<IDeviceDataService>().GetLatestBuoyDataAsync();

        Assert.Equal(("Mendota Buoy", 0), (status.LongName, status.StatusCode));
        // Assert.Single with a predicate also fails if the air temperature sensor appears more
        // than once.
        Assert.Equal(16.6, Assert.Single(device.WeatherSensors, s => s.Name == "Air Temperature").Value);
    }
}
