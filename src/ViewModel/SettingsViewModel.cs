using System;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using FenroTo.Constants;
using FenroTo.Services;
using FenroTo.Services.Interfaces;
using System.Runtime.CompilerServices;

namespace FenroTo.ViewModel
{
    /// <summary>
    /// ViewModel for the Settings page
    /// </summary>
    public partial class SettingsViewModel : ObservableObject
    {
        private readonly IAppSettings _settings;

        [ObservableProperty]
        string _requestTimeout = "30";

        [ObservableProperty]
        bool _useMetricUnits;

        [ObservableProperty]
        int _selectedRadarSiteIndex;

        [ObservableProperty]
        string _statusMessage = string.Empty;
        
        /// <summary>
        /// Whether test mode is enabled to use hardcoded test data
        /// </summary>
        [ObservableProperty]
        bool _testModeEnabled;
        
        /// <summary>
        /// Whether the settings are currently being saved
        /// </summary>
        [ObservableProperty]
        bool _isSaving;
        
        /// <summary>
        /// Whether the developer settings section is visible
        /// </summary>
        [ObservableProperty]
        bool _isDeveloperSettingsVisible;
        
        /// <summary>
        /// Tap count for secret developer settings access
        /// </summary>
        private int _tapCount = 0;
        
        /// <summary>
        /// Last time the user tapped for developer settings
        /// </summary>
        private DateTime _lastTapTime = DateTime.MinValue;

        /// <summary>
        /// List of available weather radar sites
        /// </summary>
        public List<string> RadarSiteOptions { get; } = new List<string>
        {
            "National Weather Service (Official)",
            "Windy.com (Boaters)",
            "Weather Channel (Popular)",
            "Channel 3000 (Local)",
            "WMTV (Local)"
        };

        /// <summary>
        /// Initializes a new instance of the SettingsViewModel class
        /// </summary>
        /// <param name="settings">The application settings service</param>
        public SettingsViewModel(IAppSettings settings)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
            
            // Load settings from service
            LoadSettings();
        }

        /// <summary>
        /// Loads settings from the settings service
        /// </summary>
        private void LoadSettings()
        {
            // The timeout is held as text so the entry can hold any input until saving validates
            // it.
            RequestTimeout = _settings.RequestTimeoutSeconds.ToString();
            UseMetricUnits = _settings.PreferredUnitSystem == UnitSystem.Metric;
            // The picker index and the WeatherRadarSite value are cast to each other as the same
            // number, so RadarSiteOptions must stay in enum order.
            SelectedRadarSiteIndex = (int)_settings.PreferredWeatherRadarSite;
            TestModeEnabled = _settings.TestModeEnabled;
            StatusMessage = string.Empty;
        }
        
        /// <summary>
        /// Handles taps on the app version label to reveal developer settings
        /// </summary>
        [RelayCommand]
        void HandleSecretTap()
        {
            // Reset if it's been more than 2 seconds since last tap
            if ((DateTime.Now - _lastTapTime).TotalSeconds > 2)
            {
                // The 2-second limit applies to the gap between taps, not the whole sequence. Five
                // taps 1.5 seconds apart, spanning 6 seconds, still reveal the section. On the
                // first tap, MinValue makes the gap huge, so the count starts from zero.
                _tapCount = 0;
            }
            
            _lastTapTime = DateTime.Now;
            _tapCount++;
            
            // If 5 taps within 2 seconds, show developer settings
            if (_tapCount >= 5)
            {
                // Nothing in this class sets this back to false, so the section stays visible for
                // the life of this instance.
                IsDeveloperSettingsVisible = true;
                _tapCount = 0; // Reset count
            }
        }
        
        /// <summary>
        /// Opens the selected radar site for testing
        /// </summary>
        [RelayCommand]
        async Task TestRadarSite()
        {
            try
            {
                string url = WeatherRadarService.GetRadarUrl((WeatherRadarSite)SelectedRadarSiteIndex);
                await Launcher.OpenAsync(url);
            }
            catch (Exception ex)
            {
                // Launch failures are shown in the status line rather than escaping the command.
                StatusMessage = $"Error opening radar site: {ex.Message}";
            }
        }

        [RelayCommand]
        private async Task SaveSettingsAsync()
        {
            try
            {
                IsSaving = true;
                StatusMessage = "Saving settings...";
                
                // Input such as "abc", "0" or "-5" is rejected, and then none of the other
                // settings are saved either.
                if (int.TryParse(RequestTimeout, out int timeout) && timeout > 0)
                {
                    _settings.RequestTimeoutSeconds = timeout;
                    _settings.PreferredUnitSystem = UseMetricUnits ? UnitSystem.Metric : UnitSystem.Imperial;
                    _settings.PreferredWeatherRadarSite = (WeatherRadarSite)SelectedRadarSiteIndex;
                    _settings.TestModeEnabled = TestModeEnabled;
                    
                    // Save only after every property is assigned, so one call persists all of them
                    // together.
                    _settings.SaveSettings();
                    
                    // Add a small delay to show the saving message
                    await Task.Delay(350);
                    
                    StatusMessage = "Settings saved successfully!";
                    
                    // Clear status message after delay
                    await Task.Delay(2000);
                    StatusMessage = string.Empty;
                }
                else
                {
                    StatusMessage = "Invalid timeout value. Please enter a positive number.";
                }
            }
            catch (Exception ex)
            {
                StatusMessage = $"Error saving settings: {ex.Message}";
            }
            finally
            {
                // This runs even after a rejected timeout or an exception. On success IsSaving
                // stays true through both delays, about 2.35 seconds.
                IsSaving = false;
            }
        }

        [RelayCommand]
        private void CancelChanges()
        {
            // Reloading discards unsaved edits and blanks the status before the next line sets it.
            LoadSettings();
            StatusMessage = "Changes canceled";
            
            // Clear status message after delay
            Task.Delay(2000).ContinueWith(_ => MainThread.BeginInvokeOnMainThread(() => StatusMessage = string.Empty));
        }
    }
}
