/*
 * Shows a page whose XAML bindings resolve against the view model passed into its constructor.
 */
using FenroTo.ViewModel;

namespace FenroTo.Pages;

public partial class WaterColumnPage : ContentPage
{
    public WaterColumnPage(WaterColumnViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
	}
}
