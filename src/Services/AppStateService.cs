/*
 * Holds one shared copy of the buoy instrument status and device data, along with the first-load
 * and refresh times, as observable properties so that bound views update. Callers pass loaders in
 * as delegates, so this class fetches nothing itself. InitializeAppDataAsync loads the status and
 * then the data, and it returns at once once IsBuoyDataInitialized is true.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using FenroTo.DataModels;
using FenroTo.Services.Interfaces;
using FenroTo.ViewModel;

namespace FenroTo.Services;

/// <summary>
/// Shared app state: the buoy data loaded once for the three buoy tabs, and the refresh times
/// </summary>
public partial class AppStateService : ObservableObject, IAppStateService
{
    [ObservableProperty]
    private bool _isBuoyDataInitialized;

    [ObservableProperty]
    private DateTime? _lastBuoyDataInitialized;

    [ObservableProperty]
    private SensorDevice _lastBuoyData = null!;

    [ObservableProperty]
    private InstrumentStatus _buoyInstrumentStatus = null!;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(RefreshNotificationTrigger))]
    private DateTime? _lastBuoyDataRefreshed;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(RefreshNotificationTrigger))]
    private DateTime? _lastTowerDataRefreshed;

    /// <summary>
    /// Changes with either refresh time, so bound "Last updated" times re-read
    /// </summary>
    public (DateTime?, DateTime?) RefreshNotificationTrigger => (LastBuoyDataRefreshed, LastTowerDataRefreshed);

    public async Task InitializeAppDataAsync(Func<Task<InstrumentStatus>> getStatusFunc, Func<Task<SensorDevice>> getDeviceDataFunc)
    {
        if (IsBuoyDataInitialized)
            return;

        // If either loader throws, the flag stays false and the next call starts over. A status
        // that loaded before a failing data load is kept.
        BuoyInstrumentStatus = await getStatusFunc();
        LastBuoyData = await getDeviceDataFunc();
        // Both times get the same instant. Setting the refresh time also raises
        // RefreshNotificationTrigger.
        LastBuoyDataInitialized = LastBuoyDataRefreshed = DateTime.Now;
        IsBuoyDataInitialized = true;
    }

    /// <summary>
    /// Gives false when initializerFunc ran but left IsBuoyDataInitialized unset.
    /// </summary>
    public async Task<bool> EnsureBuoyDataInitializedAsync(Func<Task> initializerFunc)
    {
        if (!IsBuoyDataInitialized)
            await initializerFunc();

        return IsBuoyDataInitialized;
    }

    public async Task<InstrumentStatus> EnsureInstrumentStatusLoadedAsync(Func<Task<InstrumentStatus>> statusLoader)
    {
        // Calls the loader only while BuoyInstrumentStatus is still null. Once a status is loaded,
        // it is returned without a call.
        return BuoyInstrumentStatus ??= await statusLoader();
    }
}
