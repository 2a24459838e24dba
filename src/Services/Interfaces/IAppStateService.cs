using System.ComponentModel;
using FenroTo.DataModels;
using FenroTo.ViewModel;

namespace FenroTo.Services.Interfaces
{
    /// <summary>
    /// Interface defining app state tracking capabilities
    /// </summary>
    public interface IAppStateService : INotifyPropertyChanged
    {
        /// <summary>
        /// Buoy data initialization state flag
        /// </summary>
        bool IsBuoyDataInitialized { get; set; }
        
        /// <summary>
        /// Last time buoy data was successfully initialized
        /// </summary>
        DateTime? LastBuoyDataInitialized { get; set; }
        
        /// <summary>
        /// Cached buoy data from last known initialization
        /// </summary>
        SensorDevice LastBuoyData { get; set; }
        
        /// <summary>
        /// Initializes app data and starts auto-refresh service
        /// </summary>
        /// <param name="getStatusFunc">Function to get buoy service status</param>
        /// <param name="getDeviceDataFunc">Function to get buoy device data</param>
        /// <returns>Task representing the async operation</returns>
        Task InitializeAppDataAsync(Func<Task<InstrumentStatus>> getStatusFunc, Func<Task<SensorDevice>> getDeviceDataFunc);
        
        /// <summary>
        /// Ensures buoy data is initialized, initializing if necessary
        /// </summary>
        /// <param name="initializerFunc">Function to initialize buoy data if needed</param>
        /// <returns>True if data is (or was already) initialized</returns>
        Task<bool> EnsureBuoyDataInitializedAsync(Func<Task> initializerFunc);
        
        /// <summary>
        /// Current buoy instrument service status
        /// </summary>
        InstrumentStatus BuoyInstrumentStatus { get; set; }
        
        /// <summary>
        /// Last time buoy data was refreshed (status, device data, or MaiaSky)
        /// </summary>
        DateTime? LastBuoyDataRefreshed { get; set; }
        
        /// <summary>
        /// Last time tower data was refreshed (status, device data, or MaiaSky)
        /// </summary>
        DateTime? LastTowerDataRefreshed { get; set; }
        
        /// <summary>
        /// Ensures instrument status is loaded from cache or API if needed
        /// </summary>
        /// <param name="statusLoader">Function to load status from API</param>
        /// <returns>The instrument status</returns>
        Task<InstrumentStatus> EnsureInstrumentStatusLoadedAsync(Func<Task<InstrumentStatus>> statusLoader);

        /// <summary>
        /// Changes whenever a buoy or tower refresh time changes
        /// </summary>
        (DateTime?, DateTime?) RefreshNotificationTrigger { get; }
    }
}
