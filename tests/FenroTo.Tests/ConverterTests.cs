/*
 * Checks the two converters used by the settings page: the status colour follows the message text,
 * and a string maps to true only when it is non-empty.
 */
using System.Globalization;
using FenroTo.Converters;
using Xunit;

namespace FenroTo.Tests;

public class ConverterTests
{
    [Theory]
    [InlineData("", "Gray")]
    [InlineData("Invalid timeout value. Please enter a positive number.", "Red")]
    [InlineData("Settings saved successfully!", "Green")]
    [InlineData("Changes canceled", "Blue")]
    public void Status_messages_are_coloured_by_what_they_say(string message, string colour)
    {
        // The colour is looked up by name on Colors through reflection, so the inline data can
        // carry it as a string.
        var expected = typeof(Colors).GetField(colour)!.GetValue(null);

        Assert.Equal(expected, new StatusColorConverter().Convert(message, typeof(Color), null!, CultureInfo.InvariantCulture));
    }

    [Theory]
    [InlineData("", false)]
    [InlineData("Saving settings...", true)]
    public void Only_a_non_empty_string_is_shown(string text, bool shown)
    {
        Assert.Equal(shown, new StringToBoolConverter().Convert(text, typeof(bool), null!, CultureInfo.InvariantCulture));
    }
}
