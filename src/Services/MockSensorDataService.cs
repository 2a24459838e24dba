/*
 * Serves sensor JSON from a file on disk in place of an HTTP call, so code that depends on
 * ISensorData can run without a network. The constructor fixes the file path once; each
 * GetSensorData call ignores its endpoint, creates the folder and a built-in sample response if
 * they are missing, then reads and returns the file text. Because the file is written only when
 * absent, edits made to it are kept and served on later calls. Failures are logged and rethrown as
 * SensorDataException, as SensorDataService does.
 */
using FenroTo.Services.Interfaces;

namespace FenroTo.Services;

/// <summary>
/// Mock implementation of ISensorData for testing and development without network access
/// </summary>
public class MockSensorDataService : ISensorData
{
    private readonly ILogger<MockSensorDataService> _logger;
    /// <summary>
    /// Full path of the JSON file read on every call; set once in the constructor and never
    /// changed.
    /// </summary>
    private readonly string _sampleDataPath;

    /// <summary>
    /// Initializes a new instance of the MockSensorDataService
    /// </summary>
    /// <param name="logger">Logger for diagnostic information</param>
    /// <param name="sampleDataPath">Optional path to sample data file</param>
    public MockSensorDataService(
        ILogger<MockSensorDataService> logger,
        string? sampleDataPath = null)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        // Only a null argument selects the default under the user's local application data folder;
        // an empty or relative string is kept as given.
        _sampleDataPath = sampleDataPath ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "SampleData", "MendotaBuoyResponse_All_Values.json");

        _logger.LogInformation("MockSensorDataService initialized with sample data path: {Path}", _sampleDataPath);
    }

    /// <summary>
    /// Gets sensor data from a local JSON file instead of making a network request
    /// </summary>
    /// <param name="urlEndPoint">Endpoint URL - ignored in mock implementation</param>
    /// <returns>JSON string from the file</returns>
    public async Task<string> GetSensorData(string urlEndPoint)
    {
        try
        {
            _logger.LogInformation("Retrieving mock sensor data from file");

            // Ensure directory exists
            string? directory = Path.GetDirectoryName(_sampleDataPath);
            // GetDirectoryName yields null for a root path, hence the null check; creating the
            // folder first keeps the later write from failing on a missing directory.
            if (directory != null && !Directory.Exists(directory))
            {
                _logger.LogWarning("Sample data directory does not exist, creating: {Directory}", directory);
                Directory.CreateDirectory(directory);
            }

            // Ensure file exists
            if (!File.Exists(_sampleDataPath))
            {
                _logger.LogWarning("Sample data file does not exist, creating with default sample data: {Path}", _sampleDataPath);

                // Create default sample data file
                string defaultSampleData = @"{
  ""code"": 200,
  ""message"": """",
  ""num_results"": 1,
  ""results"": {
    ""data"": {
      ""air_temp"": [
        16.6
      ],
      ""chlorophyll_ysi"": [
        0.75
      ],
      ""dewpoint"": [
        9.6
      ],
      ""do_raw2"": [
        7.4
      ],
      ""do_sat2"": [
        71.9
      ],
      ""fdom"": [
        8.6
      ],
      ""gust"": [
        7.5
      ],
      ""limno_battery"": [
        5.7
      ],
      ""par_above_avg"": [
        0.0
      ],
      ""par_below_avg"": [
        0.0
      ],
      ""pco2ppm_avg"": [
        780.0
      ],
      ""pco2volt_avg"": [
        961.0
      ],
      ""ph"": [
        8.0
      ],
      ""phycocyanin_ysi"": [
        1.35
      ],
      ""rel_hum"": [
        63.0
      ],
      ""run_wind_speed"": [
        6.3
      ],
      ""spcond"": [
        563.5
      ],
      ""turbidity"": [
        1.9
      ],
      ""water_temp_1"": [
        13.9
      ],
      ""water_temp_10"": [
        13.9
      ],
      ""water_temp_11"": [
        13.9
      ],
      ""water_temp_12"": [
        14.0
      ],
      ""water_temp_13"": [
        13.8
      ],
      ""water_temp_14"": [
        13.9
      ],
      ""water_temp_15"": [
        13.9
      ],
      ""water_temp_16"": [
        13.8
      ],
      ""water_temp_17"": [
        14.0
      ],
      ""water_temp_18"": [
        13.9
      ],
      ""water_temp_19"": [
        13.9
      ],
      ""water_temp_2"": [
        13.9
      ],
      ""water_temp_20"": [
        13.7
      ],
      ""water_temp_21"": [
        13.8
      ],
      ""water_temp_22"": [
        12.4
      ],
      ""water_temp_23"": [
        12.2
      ],
      ""water_temp_3"": [
        13.9
      ],
      ""water_temp_4"": [
        13.9
      ],
      ""water_temp_5"": [
        13.8
      ],
      ""water_temp_6"": [
        14.0
      ],
      ""water_temp_7"": [
        13.9
      ],
      ""water_temp_8"": [
        13.9
      ],
      ""water_temp_9"": [
        14.0
      ],
      ""wind_direction"": [
        159.0
      ],
      ""wind_speed"": [
        6.6
      ]
    },
    ""timestamps"": [
      ""2024-10-29T03:16:00Z""
    ]
  },
  ""status"": ""success""
}";
                // The file is written here and then read back below, so the first call and every
                // later call return their text through the same read.
                await File.WriteAllTextAsync(_sampleDataPath, defaultSampleData);
            }

            // Read the file content
            string jsonData = await File.ReadAllTextAsync(_sampleDataPath);

            _logger.LogDebug("Successfully retrieved mock sensor data");
            return jsonData;
        }
        catch (IOException ex)
        {
            // DirectoryNotFoundException and FileNotFoundException derive from IOException, so
            // missing-path errors land here; access-denied errors fall through to the general
            // handler.
            _logger.LogError(ex, "File I/O error while retrieving mock sensor data: {Message}", ex.Message);
            throw new SensorDataException("Failed to read mock sensor data from file", ex);
        }
        catch (Exception ex)
        {
            // Wrapping gives callers one exception type to catch, with the original kept as the
            // inner exception.
            _logger.LogError(ex, "Unexpected error while retrieving mock sensor data: {Message}", ex.Message);
            throw new SensorDataException("An unexpected error occurred while retrieving mock sensor data", ex);
        }
    }
}
