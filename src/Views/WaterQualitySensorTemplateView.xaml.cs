/*
 * Code-behind for a XAML content view whose constructor loads the view's markup.
 */
using FenroTo.ViewModel;

namespace FenroTo.Views;

public partial class WaterQualitySensorTemplateView : ContentView
{
	public WaterQualitySensorTemplateView()
	{
		InitializeComponent();
	}
}
