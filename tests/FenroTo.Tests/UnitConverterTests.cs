/*
 * Checks UnitConverter in both unit systems. Metric passes API values through except
 * precipitation, imperial converts temperature, speed, distance and pressure, and both supply unit
 * labels and depth labels.
 */
using FenroTo.Config;
using FenroTo.Constants;
using FenroTo.Services;
using FenroTo.Settings;
using Xunit;

namespace FenroTo.Tests;

public class UnitConverterTests
{
    /// <summary>
    /// Each converter gets its own AppSettings, with the unit system set in the object initializer.
    /// </summary>
    private static UnitConverter Converter(UnitSystem system) =>
        new(new AppSettings(new AppConfig()) { PreferredUnitSystem = system });

    [Fact]
    public void Metric_keeps_api_units_but_turns_precipitation_inches_into_millimetres()
    {
        var converter = Converter(UnitSystem.Metric);

        Assert.Equal(20, converter.ConvertTemperature(20));
        Assert.Equal(10, converter.ConvertSpeed(10));
        Assert.Equal(5, converter.ConvertDistance(5));
        Assert.Equal(1013, converter.ConvertPressure(1013));
        // The trailing 6 compares to six decimal places, absorbing floating point error in 1 ×
        // 25.4.
        Assert.Equal(25.4, converter.ConvertPrecipitation(1), 6);
        Assert.Equal(("°C", "m/s", "m", "hPa", "mm"),
            (converter.GetTemperatureUnit(), converter.GetSpeedUnit(), converter.GetDistanceUnit(), converter.GetPressureUnit(), converter.GetPrecipitationUnit()));
    }

    [Fact]
    public void Imperial_converts_to_fahrenheit_mph_feet_and_inches_of_mercury()
    {
        var converter = Converter(UnitSystem.Imperial);

        Assert.Equal(68, converter.ConvertTemperature(20), 6);
        Assert.Equal(22.3694, converter.ConvertSpeed(10), 6);
        Assert.Equal(3.28084, converter.ConvertDistance(1), 6);
        Assert.Equal(29.53, converter.ConvertPressure(1000), 6);
        Assert.Equal(1, converter.ConvertPrecipitation(1));
        Assert.Equal(("°F", "mph", "ft", "inHg", "in"),
            (converter.GetTemperatureUnit(), converter.GetSpeedUnit(), converter.GetDistanceUnit(), converter.GetPressureUnit(), converter.GetPrecipitationUnit()));
    }

    /// <summary>
    /// Depth labels keep Surface as it is and put a minus sign before a leading metre value.
    /// Imperial also converts that value: 0.5 m × 3.28084 = 1.64 is shown as -1.6ft, and 12 m gives
    /// 39.37, shown as -39.4ft. A depth of 0 gets no sign, and any text after the number is kept.
    /// </summary>
    [Theory]
    [InlineData(UnitSystem.Metric, "Surface", "Surface")]
    [InlineData(UnitSystem.Metric, "0.5m", "-0.5m")]
    [InlineData(UnitSystem.Metric, "12m - Bottom", "-12m - Bottom")]
    [InlineData(UnitSystem.Imperial, "Surface", "Surface")]
    [InlineData(UnitSystem.Imperial, "0.5m", "-1.6ft")]
    [InlineData(UnitSystem.Imperial, "0m - Surface", "0ft - Surface")]
    [InlineData(UnitSystem.Imperial, "12m - Bottom", "-39.4ft - Bottom")]
    public void FormatDepthLabel_marks_depths_below_the_surface_in_the_chosen_unit(UnitSystem system, string label, string expected)
    {
        Assert.Equal(expected, Converter(system).FormatDepthLabel(label));
    }
}
