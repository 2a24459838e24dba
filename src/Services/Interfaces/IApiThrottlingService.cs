/*
 * Contract for string-keyed request throttling: check, record, set a minimum interval in seconds,
 * and read the last request time.
 */
namespace FenroTo.Services.Interfaces;

public interface IApiThrottlingService
{
    Task<bool> CanRequestAsync(string endpointKey);
    void RecordRequest(string endpointKey);
    void SetMinimumInterval(string endpointKey, int seconds);
    DateTime? GetLastRequestTime(string endpointKey);
}
