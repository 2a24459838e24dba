/*
 * Walks the app's navigation from launch through a HostSession. The app opens on the Weather tab
 * with its tab bar and menu, Settings and About are pushed as pages over the current tab, and back
 * or Close returns to whichever tab was showing.
 */
using FenroTo.Host;
using Xunit;

namespace FenroTo.Tests;

public class StartTests
{
    [Fact]
    public async Task The_app_opens_on_the_weather_tab_and_pushes_settings_and_about_over_it_from_the_menu()
    {
        await using var api = await TestApi.StartAsync();
        var session = HostSession.Start();
        session.Output = TextWriter.Null;

        Assert.StartsWith("== Weather ==\nTabs: [Weather] | Water Quality | Water Column | GALRAZO Tower\nMenu: Settings | About\n", session.Screen);

        session.Run("tap Settings");
        Assert.StartsWith("== Settings ==\nMenu: Settings | About\n", session.Screen);
        session.Run("back");
        Assert.StartsWith("== Weather ==\nTabs:", session.Screen);

        session.Run("tab GALRAZO Tower");
        session.Run("tap About");
        Assert.StartsWith("== About Lake Mendota Buoy ==\nMenu:", session.Screen);
        session.Run("tap Close");
        Assert.StartsWith("== GALRAZO Tower ==\nTabs: Weather | Water Quality | Water Column | [GALRAZO Tower]\n", session.Screen);
    }
}
