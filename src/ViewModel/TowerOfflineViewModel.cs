/*
 * Holds a bindable device name, message and error code for an offline tower view, with default
 * text until set.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace FenroTo.ViewModel;

public partial class TowerOfflineViewModel : ObservableObject
{
    [ObservableProperty]
    private string _deviceName = "GALRAZO Tower";

    [ObservableProperty]
    private string _message = "The tower is currently offline or unavailable. Please try again later.";

    [ObservableProperty]
    private int _errorCode;
}
