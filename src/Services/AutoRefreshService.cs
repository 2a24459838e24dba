/*
 * On resume, reloads the instrument status and then the latest buoy data into the shared app state
 * and stamps the refresh time. This happens only after the first load and when the device data
 * service allows a refresh. Any exception is logged and swallowed, so a failed refresh leaves
 * whatever was already stored.
 */
using FenroTo.Services.Interfaces;

namespace FenroTo.Services;

/// <summary>
/// Refreshes the shared buoy data when the app comes back to the foreground
/// </summary>
public class AutoRefreshService : IAutoRefreshService
{
    private readonly IAppStateService _appStateService;
    private readonly IDeviceDataService _deviceDataService;
    private readonly IInstrumentStatusService _instrumentStatusService;
    private readonly ILogger<AutoRefreshService> _logger;

    public AutoRefreshService(
        IAppStateService appStateService,
        IDeviceDataService deviceDataService,
        IInstrumentStatusService instrumentStatusService,
        ILogger<AutoRefreshService> logger)
    {
        _appStateService = appStateService ?? throw new ArgumentNullException(nameof(appStateService));
        _deviceDataService = deviceDataService ?? throw new ArgumentNullException(nameof(deviceDataService));
        _instrumentStatusService = instrumentStatusService ?? throw new ArgumentNullException(nameof(instrumentStatusService));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public async Task HandleAppResumedAsync()
    {
        try
        {
            // Nothing to refresh before the first load, and nothing within the throttle window
            if (!_appStateService.IsBuoyDataInitialized || !await _deviceDataService.CanRefreshDataAsync())
                return;

            // Each value is stored as soon as it arrives. If the data call fails, the new status
            // stays with the old data and LastBuoyDataRefreshed does not move.
            _appStateService.BuoyInstrumentStatus = await _instrumentStatusService.GetMendotaBuoyStatusAsync();
            _appStateService.LastBuoyData = await _deviceDataService.GetLatestBuoyDataAsync();
            // LastBuoyDataInitialized is left as it was. Only the refresh time changes, and that
            // also notifies RefreshNotificationTrigger.
            _appStateService.LastBuoyDataRefreshed = DateTime.Now;
            _logger.LogInformation("Buoy data refreshed on resume");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error refreshing buoy data on resume");
        }
    }
}
