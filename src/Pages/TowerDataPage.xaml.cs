/*
 * A page that binds to the injected view model, runs the view model's async load the first time
 * the page appears, and only logs on later appearances.
 */
using Microsoft.Extensions.Logging;
using FenroTo.ViewModel;

namespace FenroTo.Pages;

public partial class TowerDataPage : ContentPage
{
    private readonly TowerDataViewModel _viewModel;
    private readonly ILogger<TowerDataPage> _logger;
    /// <summary>
    /// Set only after OnAppearingAsync finishes without throwing, so a failed load is tried again
    /// the next time the page appears.
    /// </summary>
    private bool _isInitialized;

    public TowerDataPage(TowerDataViewModel viewModel, ILogger<TowerDataPage> logger)
    {
        InitializeComponent();

        _viewModel = viewModel;
        _logger = logger;
        BindingContext = _viewModel;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        
        // OnAppearing is async void and nothing awaits it, so errors are caught and logged here.
        try
        {
            if (!_isInitialized)
            {
                _logger.LogInformation("TowerDataPage appearing for the first time");
                await _viewModel.OnAppearingAsync();
                _isInitialized = true;
            }
            else
            {
                _logger.LogInformation("TowerDataPage reappearing");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error during TowerDataPage OnAppearing");
        }
    }
}
