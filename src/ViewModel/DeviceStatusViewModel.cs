/*
 * Keeps the three flags and the message changing together through SetState, so at most one flag is
 * true and the message fits the state. The loading and ready states clear the message. A temporary
 * issue given a null message falls back to a default text.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace FenroTo.ViewModel;

/// <summary>
/// The device's display state: loading, temporary issue or seasonal offline, one at a time.
/// The ready state shows none of them.
/// </summary>
public partial class DeviceStatusViewModel : ObservableObject
{
    [ObservableProperty]
    private bool _isLoading;

    [ObservableProperty]
    private bool _isTemporaryIssue;

    [ObservableProperty]
    private bool _isOfflineSeasonal;

    [ObservableProperty]
    private string _statusMessage = string.Empty;

    public void SetLoadingState() => SetState(loading: true, temporaryIssue: false, offlineSeasonal: false, string.Empty);

    public void SetReadyState() => SetState(loading: false, temporaryIssue: false, offlineSeasonal: false, string.Empty);

    public void SetTemporaryIssueState(string? message) =>
        SetState(loading: false, temporaryIssue: true, offlineSeasonal: false,
            message ?? "The device is temporarily unavailable. Please try again later.");

    public void SetSeasonalOfflineState(string message) =>
        SetState(loading: false, temporaryIssue: false, offlineSeasonal: true, message);

    /// <summary>
    /// Each assignment raises its own notification, and an unchanged value raises none. Bindings
    /// can therefore briefly see a mix, such as IsLoading already false before IsTemporaryIssue
    /// turns true.
    /// </summary>
    private void SetState(bool loading, bool temporaryIssue, bool offlineSeasonal, string message)
    {
        IsLoading = loading;
        IsTemporaryIssue = temporaryIssue;
        IsOfflineSeasonal = offlineSeasonal;
        StatusMessage = message;
    }
}
