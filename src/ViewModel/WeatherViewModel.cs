/*
 * Exposes a radar URL for binding, derived from the preferred radar site in app settings, and
 * raises a change notification for it whenever that setting changes; the settings subscription
 * made in the constructor is removed on dispose.
 */
namespace FenroTo.ViewModel
{
    public class WeatherViewModel : MendotaBuoyViewModelBase
    {
        public string PreferredRadarUrl
        {
            get
            {
                // Recomputed on every read with no cached value, so raising the change
                // notification is enough for bindings to pick up a new site.
                return Services.WeatherRadarService.GetRadarUrl(_appSettings.PreferredWeatherRadarSite);
            }
        }

        public WeatherViewModel(
            Services.Interfaces.IDeviceDataService deviceDataService,
            Services.Interfaces.IInstrumentStatusService statusService,
            Services.Interfaces.IAppSettings appSettings,
            Services.Interfaces.IAppStateService appStateService,
            Microsoft.Extensions.Logging.ILogger<WeatherViewModel> logger)
            : base(deviceDataService, statusService, appSettings, appStateService, logger)
        {
            // Listen for setting changes to notify the binding that the URL has changed
            _appSettings.SettingsChanged += OnWeatherSettingsChanged;
        }

        private void OnWeatherSettingsChanged(object? sender, Services.Interfaces.SettingsChangedEventArgs e)
        {
            // Changes to any other setting are ignored.
            if (e.SettingName == nameof(Services.Interfaces.IAppSettings.PreferredWeatherRadarSite))
            {
                OnPropertyChanged(nameof(PreferredRadarUrl));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaching here stops the settings object from keeping this view model reachable
                // through its event after disposal.
                _appSettings.SettingsChanged -= OnWeatherSettingsChanged;
            }

            base.Dispose(disposing);
        }
    }
}
