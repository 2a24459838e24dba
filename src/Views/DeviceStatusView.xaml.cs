/*
 * Code-behind for a MAUI content view whose controls are built from its XAML markup.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using FenroTo.ViewModel;

namespace FenroTo.Views;

public partial class DeviceStatusView : ContentView
{
    public DeviceStatusView()
    {
        InitializeComponent();
    }
}
