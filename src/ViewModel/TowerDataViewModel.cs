/*
 * Drives the tower data page. On first appearance it sets the service refresh intervals and runs
 * one refresh. The refresh asks the status service whether the tower is operational before
 * fetching sensor data, then maps the outcome onto DeviceStatus and CurrentDevice. Errors surface
 * through ErrorMessage and HasError, which a cancellable five-second timer clears on the main
 * thread. Settings and app-state events re-fetch data or re-raise computed properties until
 * Dispose unhooks them, and three commands put fixed test states in place.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using FenroTo.DataModels;
using FenroTo.Services;
using FenroTo.Services.Interfaces;

namespace FenroTo.ViewModel;

public partial class TowerDataViewModel : ObservableObject, IDisposable
{
	private readonly IDeviceDataService _deviceDataService;
	private readonly IInstrumentStatusService _instrumentStatusService;
	private readonly IAppSettings _appSettings;
	private readonly IAppStateService _appStateService;
	private readonly ILogger<TowerDataViewModel> _logger;
	private bool _disposed;
	/// <summary>
	/// Timer for the pending auto-clear of the error message, null when none is pending; SetError
	/// replaces it and CancelErrorMessageTimer disposes it.
	/// </summary>
	private CancellationTokenSource? _errorMessageCts;

	/// <summary>
	/// Gets a value indicating whether test mode is enabled.
	/// </summary>
	public bool IsTestModeEnabled => _appSettings.TestModeEnabled;

	/// <summary>
	/// Gets the URL for the currently selected weather radar site.
	/// </summary>
	public string PreferredRadarUrl => WeatherRadarService.GetRadarUrl(_appSettings.PreferredWeatherRadarSite);

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(StatusDisplayName))]
    [NotifyPropertyChangedFor(nameof(LastUpdatedTime))]
    private InstrumentStatus? _instrumentStatus;

    [ObservableProperty]
    private DeviceStatusViewModel _deviceStatus = new();

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(LastUpdatedTime))]
    private SensorDevice? _currentDevice;

	/// <summary>
	/// A null device or null Sensors makes the lifted comparison false, so this is true only for a
	/// device holding at least one sensor.
	/// </summary>
	public bool HasData => CurrentDevice?.Sensors?.Count > 0;

	public string StatusDisplayName => InstrumentStatus?.LongName ?? "Not Available";

	/// <summary>
	/// Reads the shared refresh time from app state rather than a local field. It is re-raised when
	/// CurrentDevice changes and when app state reports RefreshNotificationTrigger.
	/// </summary>
	public string LastUpdatedTime => _appStateService.LastTowerDataRefreshed?.ToLocalTime()
		.ToString(System.Globalization.CultureInfo.CurrentCulture) ?? "Not Available";

    [ObservableProperty]
    private bool _isLoading;

    [ObservableProperty]
    private string? _errorMessage;

    [ObservableProperty]
    private bool _hasError;

    [ObservableProperty]
    private bool _isInitialized;

    [ObservableProperty]
    private bool _isRefreshing;

	[ObservableProperty]
	private string _refreshRateDisplay = "N/A";

	/// <summary>
	/// HasData is computed from CurrentDevice and has no notification of its own, so it is raised
	/// here.
	/// </summary>
	partial void OnCurrentDeviceChanged(SensorDevice? value)
	{
		OnPropertyChanged(nameof(HasData));
	}

	private void OnSettingsChanged(object? sender, SettingsChangedEventArgs e)
	{
		// Only a unit-system change re-fetches tower data. Failures are caught inside the
		// main-thread lambda and routed to SetError, because nothing awaits that lambda.
		if (e.SettingName == nameof(IAppSettings.PreferredUnitSystem))
		{
			_logger.LogInformation("Unit system changed, refreshing display");
			MainThread.BeginInvokeOnMainThread(async () =>
			{
				try
				{
					CurrentDevice = await _deviceDataService.GetLatestTowerDataAsync();
					_logger.LogInformation("Successfully updated display with new unit system");
				}
				catch (Exception ex)
				{
					_logger.LogError(ex, "Error updating display with new unit system");
					SetError("Failed to update unit display. Please try refreshing.");
				}
			});
		}
		
		if (e.SettingName == nameof(IAppSettings.PreferredWeatherRadarSite))
		{
			OnPropertyChanged(nameof(PreferredRadarUrl));
		}
		
		if (e.SettingName == nameof(IAppSettings.TestModeEnabled))
		{
			OnPropertyChanged(nameof(IsTestModeEnabled));
		}
	}

	/// <summary>
	/// Handles app state property changes.
	/// </summary>
	private void OnAppStatePropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		if (e.PropertyName == nameof(IAppStateService.RefreshNotificationTrigger))
		{
			OnPropertyChanged(nameof(LastUpdatedTime));
		}
	}

	public TowerDataViewModel(
		IDeviceDataService deviceDataService,
		IInstrumentStatusService statusService,
		IAppSettings appSettings,
		IAppStateService appStateService,
		ILogger<TowerDataViewModel> logger)
	{
		_deviceDataService = deviceDataService ?? throw new ArgumentNullException(nameof(deviceDataService));
		_instrumentStatusService = statusService ?? throw new ArgumentNullException(nameof(statusService));
		_appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
		_appStateService = appStateService ?? throw new ArgumentNullException(nameof(appStateService));
		_logger = logger ?? throw new ArgumentNullException(nameof(logger));

		// Placeholder with an empty sensor collection gives bindings a non-null device and leaves
		// HasData false until the first refresh.
		CurrentDevice = new SensorDevice("empty-device", "Loading...") { Sensors = new ObservableCollection<Sensor>() };
		_appSettings.SettingsChanged += OnSettingsChanged;
		_appStateService.PropertyChanged += OnAppStatePropertyChanged;
		
		// Shows "30s" from construction, matching the interval OnAppearingAsync later passes to
		// the device data service.
		var towerRefreshInterval = 30;
		RefreshRateDisplay = FormatTimeSpan(TimeSpan.FromSeconds(towerRefreshInterval));
	}

	/// <summary>
	/// Picks the coarsest unit that applies: 30 s gives "30s", 90 s gives "1m 30s", and 3600 s
	/// gives "1h 0m".
	/// </summary>
	private string FormatTimeSpan(TimeSpan timeSpan)
	{
		if (timeSpan.TotalHours >= 1)
		{
			return $"{timeSpan.Hours}h {timeSpan.Minutes}m";
		}
		if (timeSpan.TotalMinutes >= 1)
		{
			return $"{timeSpan.Minutes}m {timeSpan.Seconds}s";
		}
		return $"{timeSpan.Seconds}s";
	}

	public async Task OnAppearingAsync()
	{
		try
		{
			// IsInitialized is set only after the first refresh returns. If setup throws before
			// that, the flag stays false and the next appearance runs setup again.
			if (!IsInitialized)
			{
				_logger.LogInformation("TowerDataPage appearing for the first time");
				DeviceStatus.SetLoadingState();

				// Set up refresh intervals using service methods
				_instrumentStatusService.SetStatusRefreshInterval(3600); // 1 hour
				_deviceDataService.SetTowerRefreshInterval(30); // 30 seconds
				RefreshRateDisplay = FormatTimeSpan(TimeSpan.FromSeconds(30));

				// Do initial data load
				await RefreshAsync();
				IsInitialized = true;
			}
		}
		catch (Exception ex)
		{
			_logger.LogError(ex, "Error during tower data page initialization");
			DeviceStatus.SetTemporaryIssueState($"Error during initialization: {ex.Message}");
		}
	}

	[RelayCommand]
	private async Task InitializeAsync()
	{
		await OnAppearingAsync();
	}

    [RelayCommand]
    private async Task RefreshAsync()
    {
        // Clears any previous error before checking the rate limit. The finally block resets
        // IsRefreshing on every exit, including the early return.
        try
        {
            IsRefreshing = true;
            HasError = false;
            ErrorMessage = string.Empty;

			// Check if refresh is allowed
			if (!await _deviceDataService.CanRefreshTowerDataAsync())
			{
				// A declined refresh quotes RefreshRateDisplay in the error and leaves status,
				// device and timestamp unchanged.
				_logger.LogInformation("Refresh requested but not allowed yet due to rate limiting");
				SetError($"Refresh not allowed yet. Please wait at least {RefreshRateDisplay} between refreshes.");
				return;
			}

            _logger.LogInformation("Checking tower instrument status");
            InstrumentStatus = await _instrumentStatusService.GetGalrazoTowerStatusAsync();
            
            // The tower counts as online only when it is operational and has a non-empty status
            // message. An operational status without a message takes the offline branch with the
            // default text.
            if (InstrumentStatus?.IsOperational == true && !string.IsNullOrEmpty(InstrumentStatus.StatusMessage))
            {
                _logger.LogInformation("Tower is online, retrieving data");
				CurrentDevice = await _deviceDataService.GetLatestTowerDataAsync();
                
                // The refresh time is recorded only when sensors came back, so LastUpdatedTime
                // keeps the previous successful time when no data arrives.
                if (CurrentDevice?.Sensors?.Count > 0)
                {
					_appStateService.LastTowerDataRefreshed = DateTime.Now;
					DeviceStatus.SetReadyState();
                }
                else
                {
					DeviceStatus.SetTemporaryIssueState("The tower is operational but data is temporarily unavailable. Please try again later.");
                }
            }
            else
            {
                _logger.LogWarning("Tower is offline, showing status message");
                // Uses the default offline text when the status is null or its message is empty.
                var statusMessage = InstrumentStatus != null && !string.IsNullOrEmpty(InstrumentStatus.StatusMessage)
                    ? InstrumentStatus.StatusMessage
                    : "The GALRAZO Tower is currently offline.";
                
                // Check for winter storage message to handle seasonal offline states
                if (IsSeasonalOfflineStatus(InstrumentStatus))
                {
				DeviceStatus.SetSeasonalOfflineState(statusMessage);
                }
                else
                {
					DeviceStatus.SetTemporaryIssueState(statusMessage);
                }
                
				// Replaces the device with an offline placeholder that carries the same message
				// the status panel shows.
				CurrentDevice = new SensorDevice("tower-offline", "GALRAZO Tower (Offline)")
				{
					StatusMessage = statusMessage,
					IsOffline = true
				};
            }
            _logger.LogInformation("Successfully refreshed tower data");
        }
        catch (SensorDataException ex)
        {
            // A SensorDataException's own message is shown to the user, while any other exception
            // gets generic text in both the error banner and the status panel.
            _logger.LogError(ex, "Error refreshing tower data");
            SetError($"Error retrieving tower data: {ex.Message}");
            DeviceStatus.SetTemporaryIssueState($"Error: {ex.Message}");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Unexpected error refreshing tower data");
            SetError("An unexpected error occurred while retrieving tower data.");
            DeviceStatus.SetTemporaryIssueState("An unexpected error occurred. Please try again later.");
        }
        finally
        {
            IsRefreshing = false;
        }
    }

    private void SetError(string message)
    {
		// Cancelling first means a new error restarts the five-second window, so an older timer
		// cannot clear the newer message early.
		CancelErrorMessageTimer();
		
        ErrorMessage = message;
        HasError = true;
        _logger.LogWarning("Error set in view model: {Message}", message);
		StartErrorMessageTimer();
    }

	private void StartErrorMessageTimer()
	{
		// Cancelling this token before five seconds pass makes the delay task cancelled, and the
		// continuation then skips the clear. The clear is posted to the main thread because it
		// changes bound properties.
		_errorMessageCts = new CancellationTokenSource();
		var token = _errorMessageCts.Token;
		
		// Use Task.Delay with TaskScheduler.Current to properly manage async continuation
		Task.Delay(TimeSpan.FromSeconds(5), token).ContinueWith(t => 
		{
			// Only proceed if the task wasn't cancelled
			if (!t.IsCanceled)
			{
				// Ensure we're on the main thread
				MainThread.BeginInvokeOnMainThread(() => 
				{
					_logger.LogInformation("Automatically clearing error message");
					HasError = false;
					ErrorMessage = string.Empty;
				});
			}
		}, TaskScheduler.Current);
	}

	private void CancelErrorMessageTimer()
	{
		// Cancel, dispose and null it, so later calls from SetError or Dispose find nothing left
		// to cancel.
		if (_errorMessageCts != null)
		{
			_logger.LogDebug("Cancelling error message timer");
			_errorMessageCts.Cancel();
			_errorMessageCts.Dispose();
			_errorMessageCts = null;
		}
	}

	/// <summary>
	/// A case-insensitive substring match selects the seasonal state over the temporary-issue
	/// state; for example, "Removed for Winter" lowercases to text containing "winter" and returns
	/// true. Status code 15 also returns true, and a null status returns false.
	/// </summary>
	private bool IsSeasonalOfflineStatus(InstrumentStatus? status)
	{
		if (status == null) return false;
		
		var message = status.StatusMessage?.ToLowerInvariant() ?? "";
		return message.Contains("winter") || 
				message.Contains("seasonal") || 
				message.Contains("maintenance") ||
				message.Contains("removal") ||
				status.StatusCode == 15;
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// _disposed makes repeated calls no-ops. Unhooking both handlers stops the settings and
	/// app-state services from calling into this view model after disposal.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (!_disposed)
		{
			if (disposing)
			{
				_appSettings.SettingsChanged -= OnSettingsChanged;
				_appStateService.PropertyChanged -= OnAppStatePropertyChanged;
				CancelErrorMessageTimer();
			}
			_disposed = true;
		}
	}

	/// <summary>
	/// Each test command installs a placeholder device with an empty sensor collection and a fixed
	/// DeviceStatus state. The explicit notifications repeat the ones the CurrentDevice setter
	/// already raises for a new instance.
	/// </summary>
	[RelayCommand]
	private void SetLoadingState()
	{
		CurrentDevice = new SensorDevice("test-device-id", "Test Device") { Sensors = new ObservableCollection<Sensor>() };
		DeviceStatus.SetLoadingState();
		OnPropertyChanged(nameof(CurrentDevice));
		OnPropertyChanged(nameof(HasData));
	}

	[RelayCommand]
	private void SetTemporaryIssueState()
	{
		CurrentDevice = new SensorDevice("test-device-id", "Test Device") { Sensors = new ObservableCollection<Sensor>() };
		DeviceStatus.SetTemporaryIssueState("This is a test temporary issue message. In a real scenario, this would indicate a brief connectivity problem.");
		OnPropertyChanged(nameof(CurrentDevice));
		OnPropertyChanged(nameof(HasData));
	}

	[RelayCommand]
	private void SetSeasonalOfflineState()
	{
		CurrentDevice = new SensorDevice("test-device-id", "Test Device") { Sensors = new ObservableCollection<Sensor>() };
		DeviceStatus.SetSeasonalOfflineState("This is a test seasonal offline message. In a real scenario, this would indicate that the device is offline for maintenance or winter storage.");
		OnPropertyChanged(nameof(CurrentDevice));
		OnPropertyChanged(nameof(HasData));
	}
}
