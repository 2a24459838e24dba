using FenroTo.Config;
using FenroTo.Constants;
using FenroTo.Pages;
using FenroTo.Services;
using FenroTo.Services.Interfaces;
using FenroTo.Services.Registration;
using FenroTo.ViewModel;

namespace FenroTo;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>();

        // The MetObs API address: FENROTO_API_BASE_URL where it is set, else the public API. It ends with "/"
        // so that the requests' relative URLs keep its last path segment.
        string apiBaseUrl = Environment.GetEnvironmentVariable("FENROTO_API_BASE_URL") ?? DeviceConstants.MetobsSiteUrl;
        builder.Services.AddSingleton(new AppConfig { ApiBaseUrl = apiBaseUrl.TrimEnd('/') + "/" });

        builder.Services
            .AddSensorServices()
            .AddSensorMappingServices()
            .AddInstrumentStatusServices();
        builder.Services.AddSingleton<IAppStateService, AppStateService>();
        builder.Services.AddSingleton<IAutoRefreshService, AutoRefreshService>();

        // One instance each, so a tab keeps its state
        builder.Services.AddSingleton<WeatherViewModel>();
        builder.Services.AddSingleton<WaterQualityViewModel>();
        builder.Services.AddSingleton<WaterColumnViewModel>();
        builder.Services.AddSingleton<TowerDataViewModel>();
        builder.Services.AddSingleton<SettingsViewModel>();
        builder.Services.AddSingleton<AboutViewModel>();

        builder.Services.AddSingleton<WeatherPage>();
        builder.Services.AddSingleton<WaterQualityPage>();
        builder.Services.AddSingleton<WaterColumnPage>();
        builder.Services.AddSingleton<TowerDataPage>();
        builder.Services.AddTransient<SettingsPage>();
        builder.Services.AddTransient<About>();

#if DEBUG
        builder.Logging.AddDebug();
#endif

        return builder.Build();
    }
}
