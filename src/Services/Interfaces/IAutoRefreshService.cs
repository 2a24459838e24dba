namespace FenroTo.Services.Interfaces;

/// <summary>
/// Interface for auto-refresh service that manages periodic data updates
/// </summary>
public interface IAutoRefreshService
{
    /// <summary>
    /// Handles app resume events to trigger refresh checks
    /// </summary>
    Task HandleAppResumedAsync();
}
