using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using FenroTo.Constants;
using FenroTo.Services.Interfaces;
using FenroTo.ViewModel;

namespace FenroTo.Services
{
    /// <summary>
    /// Service for retrieving and caching sensor device data from the ZALBEFEN data API
    /// </summary>
    public class DeviceDataService : IDeviceDataService, IDisposable
    {
        private readonly ISensorData _sensorDataService;
        private readonly IApiRequestBuilder _apiRequestBuilder;
        private readonly ISensorDataTransformationService _transformationService;
        private readonly IApiThrottlingService _throttlingService;
        private readonly IAppSettings _appSettings;
        private readonly ILogger<DeviceDataService> _logger;

        // Cached versions of the data (processed/transformed)
        private SensorDevice _cachedBuoyData;
        
        // Caches the raw API JSON separately so unit conversions can be applied without
        // re-fetching within the throttle window. Raw cache is separate from the processed
        // cache so the throttle logic that checks _cachedBuoyData stays unchanged.
        private string _cachedRawBuoyData;
        private SensorDevice _cachedTowerData;
        private string _cachedRawTowerData;

        // Endpoint keys for API throttling
        private const string BuoyDataEndpointKey = "buoy_data";
        private const string TowerDataEndpointKey = "tower_data";

        /// <summary>
        /// Initializes a new instance of the DeviceDataService class
        /// </summary>
        public DeviceDataService(
            ISensorData sensorDataService,
            IApiRequestBuilder apiRequestBuilder,
            ISensorDataTransformationService transformationService,
            IApiThrottlingService throttlingService,
            IAppSettings appSettings,
            ILogger<DeviceDataService> logger)
        {
            _sensorDataService = sensorDataService ?? throw new ArgumentNullException(nameof(sensorDataService));
            _apiRequestBuilder = apiRequestBuilder ?? throw new ArgumentNullException(nameof(apiRequestBuilder));
            _transformationService = transformationService ?? throw new ArgumentNullException(nameof(transformationService));
            _throttlingService = throttlingService ?? throw new ArgumentNullException(nameof(throttlingService));
            _appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));

            // Subscribe to settings changes to invalidate caches when unit preference changes
            _appSettings.SettingsChanged += OnSettingsChanged;
        }

        /// <summary>
        /// Drops the converted buoy and tower data when the preferred unit system changes; the raw
        /// JSON stays, so it is converted again within the throttle window
        /// </summary>
        private void OnSettingsChanged(object sender, SettingsChangedEventArgs e)
        {
            if (e.SettingName == "PreferredUnitSystem")
            {
                _logger.LogInformation("Unit system changed, invalidating cached buoy data");
                _cachedBuoyData = null;
                _cachedTowerData = null;
            }
        }

        /// <summary>
        /// Checks if enough time has passed since the last API request to allow a new request
        /// </summary>
        public async Task<bool> CanRefreshDataAsync()
        {
            return await _throttlingService.CanRequestAsync(BuoyDataEndpointKey);
        }

        /// <summary>
        /// Sets the minimum refresh interval for API requests
        /// </summary>
        public void SetRefreshInterval(int seconds)
        {
            if (seconds < 0)
                throw new ArgumentException("Refresh interval cannot be negative", nameof(seconds));
                
            _throttlingService.SetMinimumInterval(BuoyDataEndpointKey, seconds);
            _logger.LogInformation("Refresh interval set to {Seconds} seconds", seconds);
        }

        /// <summary>
        /// Gets the latest buoy sensor data from the API
        /// </summary>
        public async Task<SensorDevice> GetLatestBuoyDataAsync(SensorDataType dataType = SensorDataType.All)
        {
            try
            {
                // Check if we need to fetch new data or can use cache
                bool canRequest = await CanRefreshDataAsync();
                if (!canRequest && _cachedBuoyData != null)
                {
                    _logger.LogInformation("Returning cached buoy data (rate limit applied)");
                    return _cachedBuoyData;
                }
                
                _logger.LogInformation("Getting latest buoy data");

                bool didFetchFromApi = false;

                string jsonResponse;
                if (_cachedRawBuoyData != null && !canRequest)
                {
                    _logger.LogInformation("Using cached raw buoy data for unit conversion");
                    jsonResponse = _cachedRawBuoyData;
                }
                else
                {
                    var endDate = DateTime.UtcNow;
                    var startDate = endDate.AddMinutes(-3); // Last 3 minutes
                    string url = _apiRequestBuilder.BuildBuoyDataUrl(startDate, endDate);

                    // Get data from remote service
                    jsonResponse = await _sensorDataService.GetSensorData(url);
                    _cachedRawBuoyData = jsonResponse;
                    didFetchFromApi = true;
                }

                _cachedBuoyData = await _transformationService.TransformBuoyDataAsync(jsonResponse);
                    
                // Record this request to throttle future requests
                if (didFetchFromApi)
                {
                    _throttlingService.RecordRequest(BuoyDataEndpointKey);
                }
                
                return _cachedBuoyData;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error getting latest buoy data");
                throw new SensorDataException("Failed to retrieve latest buoy data", ex);
            }
        }

        /// <summary>
        /// Gets the latest tower data from the API
        /// </summary>
        public async Task<SensorDevice> GetLatestTowerDataAsync()
        {
            try
            {
                // Check if we need to fetch new data or can use cache
                bool canRequest = await CanRefreshTowerDataAsync();
                if (!canRequest && _cachedTowerData != null)
                {
                    _logger.LogInformation("Returning cached tower data (rate limit applied)");
                    return _cachedTowerData;
                }
                
                _logger.LogInformation("Getting latest tower data");

                bool didFetchFromApi = false;

                string jsonResponse;
                if (_cachedRawTowerData != null && !canRequest)
                {
                    _logger.LogInformation("Using cached raw tower data for unit conversion");
                    jsonResponse = _cachedRawTowerData;
                }
                else
                {
                    var endDate = DateTime.UtcNow;
                    var startDate = endDate.AddMinutes(-3); // Last 3 minutes
                    string url = _apiRequestBuilder.BuildTowerDataUrl(startDate, endDate);

                    // Get data from remote service
                    jsonResponse = await _sensorDataService.GetSensorData(url);
                    _cachedRawTowerData = jsonResponse;
                    didFetchFromApi = true;
                }

                _cachedTowerData = await _transformationService.TransformTowerDataAsync(jsonResponse);
                    
                // Record this request to throttle future requests
                if (didFetchFromApi)
                {
                    _throttlingService.RecordRequest(TowerDataEndpointKey);
                }
                
                return _cachedTowerData;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error getting latest tower data");
                throw new SensorDataException("Failed to retrieve latest tower data", ex);
            }
        }

        /// <summary>
        /// Checks if enough time has passed since the last tower API request
        /// </summary>
        public async Task<bool> CanRefreshTowerDataAsync()
        {
            return await _throttlingService.CanRequestAsync(TowerDataEndpointKey);
        }

        /// <summary>
        /// Sets the minimum refresh interval for tower API requests
        /// </summary>
        public void SetTowerRefreshInterval(int seconds)
        {
            if (seconds < 0)
                throw new ArgumentException("Refresh interval cannot be negative", nameof(seconds));
                
            _throttlingService.SetMinimumInterval(TowerDataEndpointKey, seconds);
            _logger.LogInformation("Tower refresh interval set to {Seconds} seconds", seconds);
        }

        /// <summary>
        /// Detaches from the settings change event when disposed
        /// </summary>
        public void Dispose()
        {
            _appSettings.SettingsChanged -= OnSettingsChanged;
            GC.SuppressFinalize(this);
        }
    }
}
