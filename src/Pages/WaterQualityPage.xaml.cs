/*
 * Builds the XAML page and binds it to an injected view model.
 */
namespace FenroTo.Pages;

public partial class WaterQualityPage : ContentPage
{
    public WaterQualityPage(ViewModel.WaterQualityViewModel viewModel)
    {
        InitializeComponent();
        // Set after InitializeComponent, so the XAML bindings read from this view model.
        BindingContext = viewModel;
    }
}
