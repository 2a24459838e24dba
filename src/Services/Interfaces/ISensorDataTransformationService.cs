using FenroTo.ViewModel;

namespace FenroTo.Services.Interfaces
{
    /// <summary>
    /// Interface for Sensor Data Transformation Service that handles parsing and transforming sensor data
    /// </summary>
    public interface ISensorDataTransformationService
    {
        /// <summary>
        /// Parses and transforms buoy JSON data to a SensorDevice object
        /// </summary>
        /// <param name="jsonData">JSON data from API</param>
        /// <returns>Transformed SensorDevice object</returns>
        Task<SensorDevice> TransformBuoyDataAsync(string jsonData);
        
        /// <summary>
        /// Parses and transforms tower JSON data to a SensorDevice object (fixed platform)
        /// </summary>
        /// <param name="jsonData">JSON data from API</param>
        /// <returns>Transformed SensorDevice object</returns>
        Task<SensorDevice> TransformTowerDataAsync(string jsonData);
    }
}
