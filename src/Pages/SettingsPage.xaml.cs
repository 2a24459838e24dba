/*
 * Builds the settings page from its XAML and binds it to the supplied view model.
 */
using CommunityToolkit.Maui.Core;

namespace FenroTo.Pages;

public partial class SettingsPage : ContentPage
{
    public SettingsPage(ViewModel.SettingsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
