namespace FenroTo.Services;

/// <summary>
/// Raised when sensor or status data cannot be retrieved or transformed
/// </summary>
public class SensorDataException : Exception
{
    public SensorDataException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
