/*
 * Code-behind for a reusable view whose content comes from its paired XAML markup.
 */
namespace FenroTo.Views;

public partial class WeatherSensorTemplateView : ContentView
{
	public WeatherSensorTemplateView()
	{
		// Builds the elements declared in the XAML.
		InitializeComponent();
	}
}
