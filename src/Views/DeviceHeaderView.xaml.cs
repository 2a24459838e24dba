/*
 * Code-behind for a MAUI content view whose layout is declared in XAML.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace FenroTo.Views;

public partial class DeviceHeaderView : ContentView
{
	public DeviceHeaderView()
	{
		// Builds the controls declared in the view's XAML markup.
		InitializeComponent();
	}
}
