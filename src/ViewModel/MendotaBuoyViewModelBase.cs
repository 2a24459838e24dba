using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.ApplicationModel;
using FenroTo.Constants;
using FenroTo.DataModels;
using FenroTo.Services;
using FenroTo.Services.Interfaces;
using System.ComponentModel;

namespace FenroTo.ViewModel;

public partial class MendotaBuoyViewModelBase : ObservableObject, IDisposable
{
    private readonly IDeviceDataService _deviceDataService;
    private readonly IInstrumentStatusService _instrumentStatusService;
    protected readonly IAppSettings _appSettings;
    private readonly IAppStateService _appStateService;
    private readonly ILogger<MendotaBuoyViewModelBase> _logger;
    private bool _disposed = false;
    /// <summary>
    /// Token source of the pending five-second auto-clear; null when no clear is pending.
    /// </summary>
    private CancellationTokenSource? _errorMessageCts;

    /// <summary>
    /// Changing this also raises StatusDisplayName and LastUpdatedTime, because both are computed
    /// and have no change notification of their own.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(StatusDisplayName))]
    [NotifyPropertyChangedFor(nameof(LastUpdatedTime))]
    private InstrumentStatus? _instrumentStatus;

    [ObservableProperty]
    private SensorDevice? _currentDevice;
    [ObservableProperty]
    private DeviceStatusViewModel _deviceStatus = new DeviceStatusViewModel();

    [ObservableProperty]
    private string? _errorMessage;

    [ObservableProperty]
    private bool _hasError;

    [ObservableProperty]
    private bool _isRefreshing;

    [ObservableProperty]
    private string _refreshRateDisplay = "N/A";

    /// <summary>
    /// False when CurrentDevice is null, since the lifted comparison of null with 0 gives false.
    /// HasData has no backing field, so OnCurrentDeviceChanged raises it by hand.
    /// </summary>
    public bool HasData => CurrentDevice?.Sensors.Count > 0;
    public bool IsTestModeEnabled => _appSettings.TestModeEnabled;
    public string StatusDisplayName => InstrumentStatus?.LongName ?? "Not Available";
    /// <summary>
    /// Re-evaluated only when the app state raises RefreshNotificationTrigger, as handled in
    /// OnAppStatePropertyChanged.
    /// </summary>
    public string LastUpdatedTime => _appStateService.LastBuoyDataRefreshed?
        .ToLocalTime()
        .ToString(System.Globalization.CultureInfo.CurrentCulture) ?? "Not Available";

    /// <summary>
    /// Protected constructor for derived classes to use.
    /// </summary>
    protected MendotaBuoyViewModelBase(
        IDeviceDataService deviceDataService,
        IInstrumentStatusService statusService,
        IAppSettings appSettings,
        IAppStateService appStateService,
        ILogger<MendotaBuoyViewModelBase> logger)
    {
        _instrumentStatusService = statusService ?? throw new ArgumentNullException(nameof(statusService));
        _deviceDataService = deviceDataService ?? throw new ArgumentNullException(nameof(deviceDataService));
        _appSettings = appSettings;
        _appStateService = appStateService ?? throw new ArgumentNullException(nameof(appStateService));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));


        // Start with a placeholder device with no sensors, so bindings see a non-null device and
        // HasData stays false until data arrives.
        CurrentDevice = new SensorDevice("empty-device", "Loading...1")
        {
            Sensors = [],
        };

        // Subscribe to settings changes
        _appSettings.SettingsChanged += OnSettingsChanged;
        _appStateService.PropertyChanged += OnAppStatePropertyChanged;

        // Set refresh rate display
        // With 30 seconds, FormatTimeSpan takes the seconds branch and gives "30s". RefreshAsync
        // puts this text into its rate-limit message.
        RefreshRateDisplay = FormatTimeSpan(TimeSpan.FromSeconds(DeviceConstants.BuoyDataApiMinInterval));
    }

    /// <summary>
    /// Initializes the view model with cached data if available,
    /// otherwise attempts to retrieve the latest data from services.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    [RelayCommand]
    private async Task InitializeAsync()
    {
        try
        {
            // Set initial loading state
            DeviceStatus.SetLoadingState();

            // Both factories are handed to the app state service, which decides whether to call
            // them. The status factory does not force a refresh.
            await _appStateService.InitializeAppDataAsync(
                // Create status retrieval task
                async Task<InstrumentStatus?> () => 
                {
                    return await _instrumentStatusService.GetMendotaBuoyStatusAsync(forceRefresh: false);
                },
                // Create data retrieval task
                async Task<SensorDevice?> () =>
                {
                    return await _deviceDataService.GetLatestBuoyDataAsync(SensorDataType.All);
                });

            // Update UI from app state
            CurrentDevice = _appStateService.LastBuoyData;
            // The app state may hold no device, so fall back to a placeholder to keep
            // CurrentDevice non-null.
            CurrentDevice ??= new SensorDevice("empty-device", "Loading...2")
            {
                Sensors = [],
            };

            InstrumentStatus = _appStateService.BuoyInstrumentStatus;

            // Set the appropriate device status based on conditions
            
            // If we have sensor data, we're good to go
            if (CurrentDevice?.Sensors.Count > 0)
            {
                // Sensor data takes precedence: the instrument status is only consulted when there
                // are no sensors.
                DeviceStatus.SetReadyState();
            }
            // If status is available and device is offline or winter/removed, set appropriate state
            else if (InstrumentStatus != null)
            {
                // A seasonal state is set only when the status carries a message. Otherwise the
                // loading state set at the start remains.
                if (IsWinterOfflineStatus(InstrumentStatus))
                {
                    // Use the status message from the service directly for better accuracy
                    if (InstrumentStatus.StatusMessage != null)
                        DeviceStatus.SetSeasonalOfflineState(InstrumentStatus.StatusMessage);
                }
                else
                {
                    // For other statuses, use temporary issue state
                    DeviceStatus.SetTemporaryIssueState(null);
                }
            }

            // Set refresh rate display
            RefreshRateDisplay = FormatTimeSpan(TimeSpan.FromSeconds(DeviceConstants.BuoyDataApiMinInterval));

            _logger.LogInformation("View model initialized with cached data");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error during initialization");
            // All failures end here, so the command task does not fault. The user sees the
            // temporary-issue state instead.
            DeviceStatus.SetTemporaryIssueState($"Error during initialization: {ex.Message}");
        }
    }

    /// <summary>
    /// Refreshes the buoy data from the server if allowed.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    [RelayCommand]
    private async Task RefreshAsync()
    {
        try
        {
            // Any earlier error is cleared before the rate-limit check, so only this attempt's
            // outcome is shown.
            IsRefreshing = true;
            HasError = false;
            ErrorMessage = string.Empty;
            
            // Check if refresh is allowed
            bool canRefresh = await _deviceDataService.CanRefreshDataAsync();
            // When rate limited, the method returns before contacting the status or data services.
            // The finally block still resets IsRefreshing.
            if (!canRefresh)
            {
                _logger.LogInformation("Refresh requested but not allowed yet due to rate limiting");
                SetError("Refresh not allowed yet. Please wait at least " + RefreshRateDisplay + " between refreshes.");
                return;
            }
            
            // First refresh status
            InstrumentStatus = await _appStateService.EnsureInstrumentStatusLoadedAsync(async () => 
            {
                // The app state service decides whether this factory runs or an already loaded
                // status is returned.
                return await _instrumentStatusService.GetMendotaBuoyStatusAsync(forceRefresh: false);
            });
            
            // Update application state
            _appStateService.BuoyInstrumentStatus = InstrumentStatus;
            
            // Then refresh data if status indicates operational
            if (InstrumentStatus.IsOperational && !string.IsNullOrEmpty(InstrumentStatus.StatusMessage))
            {
                // Data is fetched only when the status is operational and has a non-empty message.
                // Every other status leads to the offline placeholder below.
                CurrentDevice = await _deviceDataService.GetLatestBuoyDataAsync(SensorDataType.All);
                
                // Update device status based on whether we got data
                if (!(CurrentDevice?.Sensors.Count > 0))
                {
                    // Operational but no data
                    DeviceStatus.SetTemporaryIssueState("The buoy is operational but data is temporarily unavailable. Please try again later.");
                }
                else
                {
                    DeviceStatus.SetReadyState();
                }
                
                // Update device in shared state
                _appStateService.LastBuoyData = CurrentDevice;
                _appStateService.LastBuoyDataRefreshed = DateTime.Now;
            }
            else
            {
                // Show offline state
                var statusMessage = !string.IsNullOrEmpty(InstrumentStatus.StatusMessage) 
                    ? InstrumentStatus.StatusMessage 
                    : "The Mendota Buoy is currently offline.";
                
                // This placeholder marks the device offline and carries the status message, or the
                // default text when the status has none.
                CurrentDevice = new SensorDevice("buoy-offline", "Mendota Buoy (Offline)") 
                { 
                    StatusMessage = statusMessage,
                    IsOffline = true
                };
            }
            
            _logger.LogInformation("Successfully refreshed buoy data");
        }
        catch (SensorDataException ex)
        {
            // Sensor data errors also switch the device status to temporary issue. Other
            // exceptions below only show the auto-clearing error.
            _logger.LogError(ex, "Error refreshing buoy data");
            SetError($"Error retrieving buoy data: {ex.Message}");
            
            // Set the device state to temporary issue
            DeviceStatus.SetTemporaryIssueState($"Error: {ex.Message}");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error refreshing buoy data");
            SetError($"Error retrieving buoy data: {ex.Message}");
        }
        finally
        {
            // Runs on every exit path, including the rate-limited early return.
            IsRefreshing = false;
        }
    }

    /// <summary>
    /// Sets the application state to loading for testing purposes.
    /// </summary>
    [RelayCommand]
    private void SetLoadingState()
    {
        // The test commands replace the device with one that has no sensors, so HasData is false.
        CurrentDevice = new SensorDevice("test-device-id", "Test Device") { Sensors = [] };

        DeviceStatus.SetLoadingState();
        // Force update to ensure the UI refreshes with the new state
        OnPropertyChanged(nameof(CurrentDevice));
        // These raises are explicit so bindings re-read even if the generated setter treated the
        // new device as equal to the old one and stayed silent.
        OnPropertyChanged(nameof(HasData));
    }

    /// <summary>
    /// Sets the application state to temporary issue for testing purposes.
    /// </summary>
    [RelayCommand]
    private void SetTemporaryIssueState()
    {
        CurrentDevice = new SensorDevice("test-device-id", "Test Device") { Sensors = [] };

        DeviceStatus.SetTemporaryIssueState("This is a test temporary issue message. In a real scenario, this would indicate a brief connectivity problem.");
        // Force update to ensure the UI refreshes with the new state
        OnPropertyChanged(nameof(CurrentDevice));
        OnPropertyChanged(nameof(HasData));
    }

    /// <summary>
    /// Sets the application state to seasonal offline for testing purposes.
    /// </summary>
    [RelayCommand]
    private void SetSeasonalOfflineState()
    {
        CurrentDevice = new SensorDevice("test-device-id", "Test Device") { Sensors = [] };

        DeviceStatus.SetSeasonalOfflineState("This is a test seasonal offline message. In a real scenario, this would indicate that the device is offline for maintenance or winter storage.");
        // Force update to ensure the UI refreshes with the new state
        OnPropertyChanged(nameof(CurrentDevice));
        OnPropertyChanged(nameof(HasData));
    }

    /// <summary>
    /// Notifies that HasData may have changed when the current device changes.
    /// </summary>
    /// <param name="value">The new current device.</param>
    partial void OnCurrentDeviceChanged(SensorDevice? value)
    {
        // HasData is derived from CurrentDevice, so every assignment to CurrentDevice must
        // re-raise it.
        OnPropertyChanged(nameof(HasData));
    }

    /// <summary>
    /// Handles settings changed events to update the display when settings are modified.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The event arguments containing information about which setting changed.</param>
    private void OnSettingsChanged(object? sender, SettingsChangedEventArgs e)
    {
        // Setting names are matched as plain strings, so they must equal the names the settings
        // service raises.
        if (e.SettingName == "PreferredUnitSystem")
        {
            _logger.LogInformation("Unit system changed, refreshing display");
            // The async lambda is not awaited by anyone, so its exceptions must be caught inside
            // it rather than by the caller.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    CurrentDevice = await _deviceDataService.GetLatestBuoyDataAsync(SensorDataType.All);
                    _appStateService.LastBuoyData = CurrentDevice;
                    _appStateService.LastBuoyDataRefreshed = DateTime.Now;
                    _logger.LogInformation("Successfully updated display with new unit system");
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Error updating display with new unit system");
                    SetError("Failed to update unit display. Please try refreshing.");
                }
            });
        }
        
        if (e.SettingName == "TestModeEnabled") 
        {
            OnPropertyChanged(nameof(IsTestModeEnabled));
        }
    }

    /// <summary>
    /// Handles app state property changed events to update derived properties.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The event arguments containing information about which property changed.</param>
    private void OnAppStatePropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only this trigger refreshes the displayed time. Other app state properties are ignored
        // here.
        if (e.PropertyName == nameof(IAppStateService.RefreshNotificationTrigger))
        {
            // Notify that derived properties have changed
            OnPropertyChanged(nameof(LastUpdatedTime));
        }
    }

    /// <summary>
    /// Formats a TimeSpan for display in the UI.
    /// </summary>
    /// <param name="timeSpan">The time span to format.</param>
    /// <returns>A formatted string representation of the time span.</returns>
    private string FormatTimeSpan(TimeSpan timeSpan)
    {
        // Uses the Hours, Minutes and Seconds components. For example, 90 s gives "1m 30s" and
        // 3700 s gives "1h 1m".
        if (timeSpan.TotalHours >= 1)
        {
            return $"{timeSpan.Hours}h {timeSpan.Minutes}m";
        }
        else if (timeSpan.TotalMinutes >= 1)
        {
            return $"{timeSpan.Minutes}m {timeSpan.Seconds}s";
        }
        else
        {
            return $"{timeSpan.Seconds}s";
        }
    }

    /// <summary>
    /// Sets the error message and indicates an error has occurred.
    /// Automatically clears after a few seconds.
    /// </summary>
    /// <param name="message">The error message to display.</param>
    private void SetError(string message)
    {
        // Cancel any existing timer
        CancelErrorMessageTimer();

        // The previous timer is cancelled first, so an older timer cannot clear this new message
        // early.
        ErrorMessage = message;
        HasError = true;
        _logger.LogWarning("Error set in view model: {Message}", message);

        // Automatically clear the error message after 5 seconds
        StartErrorMessageTimer();
    }

    /// <summary>
    /// Starts a timer to automatically clear the error message after a delay.
    /// </summary>
    private void StartErrorMessageTimer()
    {
        // A fresh source per error. CancelErrorMessageTimer must run before this, or the old
        // source would be overwritten without being cancelled.
        _errorMessageCts = new CancellationTokenSource();
        var token = _errorMessageCts.Token;

        // Create a fire-and-forget task but ensure exceptions are caught
        Task.Delay(TimeSpan.FromSeconds(5), token)
            .ContinueWith(t =>
            {
                // The continuation runs whether the delay finishes or is cancelled. A cancelled
                // delay skips the clear.
                if (!t.IsCanceled)
                {
                    // Ensure we update UI on the main thread
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        _logger.LogInformation("Automatically clearing error message");
                        HasError = false;
                        ErrorMessage = string.Empty;
                    });
                }
            }, TaskScheduler.Current);
    }

    /// <summary>
    /// Determines if the instrument status represents a winter offline condition.
    /// </summary>
    /// <param name="status">The instrument status to evaluate.</param>
    /// <returns>True if the status indicates a winter offline condition.</returns>
    private bool IsWinterOfflineStatus(InstrumentStatus? status)
    {
        // Null counts as not seasonal, so InitializeAsync falls through to the temporary-issue
        // state.
        if (status == null)
            return false;
                
        // Check message content for winter/seasonal keywords
        var message = status.StatusMessage?.ToLowerInvariant() ?? "";
        // Matching is case-insensitive substring search, so "Winter" or "SEASONAL" anywhere in the
        // message counts. Status code 15 counts regardless of the message.
        bool isWinterMessage = message.Contains("winter") || 
                            message.Contains("seasonal") || 
                            message.Contains("removal") ||
                            status.StatusCode == 15;
                
        return isWinterMessage;
    }

    /// <summary>
    /// Cancels the error message timer if it is running.
    /// </summary>
    private void CancelErrorMessageTimer()
    {
        if (_errorMessageCts != null)
        {
            _logger.LogDebug("Cancelling error message timer");
            // Cancel before dispose so a pending delay completes as cancelled. Nulling the field
            // makes later calls no-ops.
            _errorMessageCts.Cancel();
            _errorMessageCts.Dispose();
            _errorMessageCts = null;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Repeated Dispose calls do nothing after the first.
        if (!_disposed)
        {
            // Unsubscribing stops the settings and app state services from keeping this view model
            // alive and calling into it.
            if (disposing)
            {
                // Unsubscribe from events
                _appSettings.SettingsChanged -= OnSettingsChanged;
                _appStateService.PropertyChanged -= OnAppStatePropertyChanged;
                
                // Cancel any running timers
                CancelErrorMessageTimer();
            }

            _disposed = true;
        }
    }
}
