/*
 * Declares an asynchronous contract that returns sensor data as a string for an endpoint.
 */
namespace FenroTo.Services.Interfaces
{
    public interface ISensorData
    {
        Task<string> GetSensorData(string urlEndPoint);
    }
}
