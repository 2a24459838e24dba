using FenroTo.Constants;
using FenroTo.ViewModel;

namespace FenroTo.Services.Interfaces
{
    /// <summary>
    /// Interface for Device Data Service that handles refreshing and caching device data
    /// </summary>
    public interface IDeviceDataService : IDisposable
    {
        /// <summary>
        /// Gets the latest buoy device data from the API, or returns cached data if within refresh interval
        /// </summary>
        /// <param name="dataType">Specific data type to return, or All for complete device</param>
        /// <returns>Sensor device data object</returns>
        Task<SensorDevice> GetLatestBuoyDataAsync(SensorDataType dataType = SensorDataType.All);
        
        /// <summary>
        /// Checks if enough time has passed to refresh data based on the refresh interval
        /// </summary>
        /// <returns>True if data can be refreshed</returns>
        Task<bool> CanRefreshDataAsync();
        
        /// <summary>
        /// Sets a new refresh interval
        /// </summary>
        /// <param name="seconds">Refresh interval in seconds</param>
        void SetRefreshInterval(int seconds);
        
        /// <summary>
        /// Gets the latest tower device data from the API, or returns cached data if within refresh interval
        /// </summary>
        /// <returns>Sensor device data object for fixed platform (tower)</returns>
        Task<SensorDevice> GetLatestTowerDataAsync();
        
        /// <summary>
        /// Checks if enough time has passed to refresh tower data based on the refresh interval
        /// </summary>
        /// <returns>True if tower data can be refreshed</returns>
        Task<bool> CanRefreshTowerDataAsync();
        
        /// <summary>
        /// Sets a new refresh interval for tower data and clears cache
        /// </summary>
        /// <param name="seconds">Refresh interval in seconds</param>
        void SetTowerRefreshInterval(int seconds);
    }
}
