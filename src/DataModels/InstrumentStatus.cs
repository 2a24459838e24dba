/*
 * An instrument status record read from JSON. Its raw timestamp is parsed on each read, and its
 * numeric status code is turned into three flags.
 */
using System.Text.Json.Serialization;

namespace FenroTo.DataModels;

public class InstrumentStatus
{
    [JsonPropertyName("name")]
    public string Name { get; set; }

    [JsonPropertyName("short_name")]
    public string ShortName { get; set; }

    [JsonPropertyName("long_name")]
    public string LongName { get; set; }

    [JsonPropertyName("status_code")]
    public int StatusCode { get; set; }

    [JsonPropertyName("status_message")]
    public string StatusMessage { get; set; }

    [JsonPropertyName("last_updated")]
    public string LastUpdatedRaw { get; set; }

    [JsonIgnore]
    public DateTime LastUpdated => DateTime.TryParse(LastUpdatedRaw, out DateTime result) ? result : default;

    /// <summary>
    /// Codes 0 and 1 are operational, 8 to 15 maintenance, and 16 to 254 error; codes such as 5 or
    /// 255 set none of the three flags.
    /// </summary>
    public bool IsError => StatusCode is >= 16 and < 255;
    public bool IsMaintenance => StatusCode is >= 8 and <= 15;
    public bool IsOperational => StatusCode is 0 or 1;
}
