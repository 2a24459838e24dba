/*
 * Adds nothing to MendotaBuoyViewModelBase beyond a type of its own. That type gives it a separate
 * singleton and a logger category named for this class.
 */
using FenroTo.Services.Interfaces;

namespace FenroTo.ViewModel;

public class WaterQualityViewModel : MendotaBuoyViewModelBase
{
    public WaterQualityViewModel(
        IDeviceDataService deviceDataService,
        IInstrumentStatusService statusService,
        IAppSettings appSettings,
        IAppStateService appStateService,
        ILogger<WaterQualityViewModel> logger)
        : base(deviceDataService, statusService, appSettings, appStateService, logger)
    {
    }
}
