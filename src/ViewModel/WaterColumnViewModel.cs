/*
 * Passes its services unchanged to MendotaBuoyViewModelBase and adds no members. As a distinct
 * type, it gets its own singleton registration and its own logger category.
 */
using FenroTo.Services.Interfaces;

namespace FenroTo.ViewModel;

public class WaterColumnViewModel : MendotaBuoyViewModelBase
{
    public WaterColumnViewModel(
        IDeviceDataService deviceDataService,
        IInstrumentStatusService statusService,
        IAppSettings appSettings,
        IAppStateService appStateService,
        ILogger<WaterColumnViewModel> logger)
        : base(deviceDataService, statusService, appSettings, appStateService, logger)
    {
    }
}
