/*
 * Registers the settings and about pages as shell routes under their class names, and the flyout
 * click handlers navigate by those same names, so renaming a page class keeps both sides matched.
 */
using FenroTo.Pages;

namespace FenroTo;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();

        // Pushed over the current tab from the flyout menu
        Routing.RegisterRoute(nameof(SettingsPage), typeof(SettingsPage));
        Routing.RegisterRoute(nameof(About), typeof(About));
    }

    private async void OnSettingsClicked(object? sender, EventArgs e)
    {
        await GoToAsync(nameof(SettingsPage));
    }

    private async void OnAboutClicked(object? sender, EventArgs e)
    {
        await GoToAsync(nameof(About));
    }
}
