/*
 * Builds buoy and tower data request URLs for a time range.
 */
namespace FenroTo.Services.Interfaces;

public interface IApiRequestBuilder
{
    string BuildBuoyDataUrl(DateTime startTime, DateTime endTime);
    string BuildTowerDataUrl(DateTime startTime, DateTime endTime);
}
