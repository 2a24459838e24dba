/*
 * Page code-behind that loads its XAML layout, then binds it to the supplied weather view model.
 */
namespace FenroTo.Pages;

public partial class WeatherPage : ContentPage
{
    public WeatherPage(ViewModel.WeatherViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
