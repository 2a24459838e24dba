/*
 * Builds the main window around the shell and passes each return to the foreground to the
 * auto-refresh service.
 */
using FenroTo.Services.Interfaces;

namespace FenroTo;

public partial class App : Application
{
    private readonly IAutoRefreshService _autoRefreshService;

    public App(IAutoRefreshService autoRefreshService)
    {
        InitializeComponent();
        _autoRefreshService = autoRefreshService;
    }

    protected override Window CreateWindow(IActivationState? activationState)
    {
        return new Window(new AppShell());
    }

    /// <summary>
    /// HandleAppResumedAsync catches its own exceptions, which matters because nothing awaits this
    /// async void override.
    /// </summary>
    protected override async void OnResume()
    {
        base.OnResume();
        await _autoRefreshService.HandleAppResumedAsync();
    }
}
