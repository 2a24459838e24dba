using FenroTo.DataModels;

namespace FenroTo.Services.Interfaces
{
    /// <summary>
    /// Interface for Instrument Status Service that handles refreshing and caching status data
    /// </summary>
    public interface IInstrumentStatusService
    {
        /// <summary>
        /// Gets the instrument status from the API or cache if available and not expired
        /// </summary>
        /// <param name="siteId">Site ID (see Station constants)</param>
        /// <param name="instrument">Instrument (e.g., buoy, surface_buoy, galrazo_tower)</param>
        /// <param name="forceRefresh">Whether to bypass the cache and force a refresh from API</param>
        /// <returns>The latest instrument status</returns>
        Task<InstrumentStatus> GetInstrumentStatusAsync(string siteId, string instrument, bool forceRefresh = false);
        
        /// <summary>
        /// Gets the Mendota buoy status for the specified site
        /// </summary>
        /// <param name="forceRefresh">Whether to bypass the cache and force a refresh from API</param>
        /// <returns>The latest Mendota buoy status</returns>
        Task<InstrumentStatus> GetMendotaBuoyStatusAsync(bool forceRefresh = false);
        
        /// <summary>
        /// Gets the GALRAZO tower status
        /// </summary>
        /// <param name="forceRefresh">Whether to bypass the cache and force a refresh from API</param>
        /// <returns>The latest GALRAZO tower status</returns>
        Task<InstrumentStatus> GetGalrazoTowerStatusAsync(bool forceRefresh = false);
        
        /// <summary>
        /// Sets a new refresh interval for status data
        /// </summary>
        /// <param name="seconds">Refresh interval in seconds</param>
        void SetStatusRefreshInterval(int seconds);
    }
}
