/*
 * Holds one settable API base URL, empty until assigned.
 */
namespace FenroTo.Config
{
    public class AppConfig
    {
        public string ApiBaseUrl { get; set; } = string.Empty;
    }
}
