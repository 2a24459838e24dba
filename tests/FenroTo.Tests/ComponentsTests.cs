/*
 * Exercises three app components in isolation. MockSensorDataService is given a file path. It
 * creates a default sample there when none exists and otherwise reads whatever file is present.
 * Its default sample is checked by passing it through the app's own transformation service.
 * ExpandableDataGroup is built inside HostPlatform.Ui.Invoke and inspected through Screen
 * snapshots taken before and after taps on its title. SensorTemplateSelector is given two distinct
 * templates and checked by reference for which one each sensor type gets.
 */
using FenroTo.Host;
using FenroTo.Services;
using FenroTo.Services.Interfaces;
using FenroTo.TemplateSelectors;
using FenroTo.ViewModel;
using FenroTo.Views.DataGroup.Control;
using FenroTo.Views.DataGroup.DataModel;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace FenroTo.Tests;

/// <summary>
/// The sample data service, the expandable data group and the sensor template selector.
/// </summary>
public class ComponentsTests
{
    [Fact]
    public async Task Sample_data_writes_the_default_sample_when_missing_and_reads_an_existing_file()
    {
        // The fresh temporary folder guarantees the file is missing, and its SampleData subfolder
        // does not exist yet. The later read of the file therefore shows the service also created
        // the folder.
        string path = Path.Combine(Directory.CreateTempSubdirectory("fenroto-sample").FullName, "SampleData", "sample.json");
        var sample = new MockSensorDataService(NullLogger<MockSensorDataService>.Instance, path);

        string json = await sample.GetSensorData("ignored");
        Assert.Equal(json, await File.ReadAllTextAsync(path));
        var device = await TestApi.AppServices().GetRequiredService<ISensorDataTransformationService>().TransformBuoyDataAsync(json);
        Assert.Equal((16.6, 780.0), (device.WeatherSensors[0].Value, device.WaterQualitySensors.Single(s => s.Name == "Dissolved CO₂").Value));

        // Replacing the content with "{}" proves that later calls read the existing file instead
        // of writing the default again.
        await File.WriteAllTextAsync(path, "{}");
        Assert.Equal("{}", await sample.GetSensorData("ignored"));
    }

    [Fact]
    public async Task The_expandable_group_shows_its_title_and_its_header_tap_expands_and_collapses_the_rows()
    {
        await using var api = await TestApi.StartAsync();
        HostSession.Start();

        var screens = HostPlatform.Ui.Invoke(() =>
        {
            var group = new ExpandableDataGroup
            {
                Title = "Water Temperature",
                Items = [new MeasurementItem { Label = "Surface", Value = 13.9, Units = "°C" }, new MeasurementItem { Label = "Bottom", Value = 12.2, Units = "°C" }]
            };
            // While collapsed, the title is the only visible Label, which makes it the tap target.
            var title = Screen.Visible(group).OfType<Label>().Single();
            var collapsed = Screen.Lines(group);
            Screen.Tap(title);
            var expanded = Screen.Lines(group);
            Screen.Tap(title);
            return (collapsed, expanded, again: Screen.Lines(group));
        });

        Assert.Equal(["Water Temperature"], screens.collapsed);
        // Each row renders as an indented bullet with label, value and units separated by spaces.
        Assert.Equal(["Water Temperature", "  • Surface 13.9 °C", "  • Bottom 12.2 °C"], screens.expanded);
        Assert.Equal(["Water Temperature"], screens.again);
    }

    [Fact]
    public void Weather_sensors_get_the_weather_template_and_all_others_the_water_quality_template()
    {
        var weather = new DataTemplate();
        var waterQuality = new DataTemplate();
        var selector = new SensorTemplateSelector { WeatherTemplate = weather, WaterQualityTemplate = waterQuality };

        Assert.Same(weather, selector.SelectTemplate(new Sensor("Air Temperature", 1, "°C", SensorType.Weather), null));
        Assert.Same(waterQuality, selector.SelectTemplate(new Sensor("Surface", 1, "°C", SensorType.WaterColumnTemperature), null));
    }
}
