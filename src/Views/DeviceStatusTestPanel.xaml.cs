/*
 * MAUI content view whose controls are built from its paired XAML markup.
 */
using Microsoft.Maui.Controls;

namespace FenroTo.Views;

public partial class DeviceStatusTestPanel : ContentView
{
    public DeviceStatusTestPanel()
    {
        // Must run first so XAML-declared controls exist before any use.
        InitializeComponent();
    }
}
