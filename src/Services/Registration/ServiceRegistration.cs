using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using FenroTo.Services.Interfaces;
using FenroTo.Settings;

namespace FenroTo.Services.Registration;

/// <summary>
/// Provides service registration extensions for the application
/// </summary>
public static class ServiceRegistration
{
    /// <summary>
    /// Adds the instrument status services to the service collection
    /// </summary>
    /// <param name="services">The service collection to add services to</param>
    /// <returns>The modified service collection</returns>
    public static IServiceCollection AddInstrumentStatusServices(this IServiceCollection services)
    {
        // Register HTTP client with appropriate configuration for instrument status
        services.AddHttpClient("InstrumentStatusService", (serviceProvider, client) =>
        {
            var appSettings = serviceProvider.GetRequiredService<IAppSettings>();
            client.Timeout = TimeSpan.FromSeconds(appSettings.RequestTimeoutSeconds);
            client.BaseAddress = new Uri(appSettings.ApiSiteUrl);
            client.DefaultRequestHeaders.Add("Accept", "application/json");
            client.DefaultRequestHeaders.Add("User-Agent", "FenroTo/1.0");
        });

        // Register instrument status service
        services.AddSingleton<IInstrumentStatusService, InstrumentStatusService>();

        return services;
    }

    /// <summary>
    /// Adds the sensor data mapping services to the service collection
    /// </summary>
    /// <param name="services">The service collection to add services to</param>
    /// <returns>The modified service collection</returns>
    public static IServiceCollection AddSensorMappingServices(this IServiceCollection services)
    {
        // Register UnitConverter
        services.AddSingleton<IUnitConverter, UnitConverter>();

        // Register mappers
        services.AddSingleton<BuoySensorDataMapper>();
        services.AddSingleton<TowerSensorDataMapper>();

        // Register the transformation service
        services.AddSingleton<ISensorDataTransformationService, SensorDataTransformationService>();

        return services;
    }

    /// <summary>
    /// Adds the sensor-related services to the service collection
    /// </summary>
    /// <param name="services">The service collection to add services to</param>
    /// <returns>The modified service collection</returns>
    public static IServiceCollection AddSensorServices(this IServiceCollection services)
    {
        // Register HTTP client with appropriate configuration for sensor data
        services.AddHttpClient("SensorDataService", (serviceProvider, client) =>
        {
            var appSettings = serviceProvider.GetRequiredService<IAppSettings>();
            client.Timeout = TimeSpan.FromSeconds(appSettings.RequestTimeoutSeconds);

            if (!string.IsNullOrEmpty(appSettings.ApiSiteUrl))
            {
                client.BaseAddress = new Uri(appSettings.ApiSiteUrl);
            }

            client.DefaultRequestHeaders.Add("Accept", "application/json");
            client.DefaultRequestHeaders.Add("User-Agent", "FenroTo/1.0");
        });

        // Register core services
        services.AddSingleton<IAppSettings, AppSettings>();
        services.AddSingleton<IApiRequestBuilder, ApiRequestBuilder>();

        // Register sensor services
        services.AddSingleton<ISensorData, SensorDataService>();

        // Register device-specific services
        services.AddSingleton<IDeviceDataService, DeviceDataService>();

        // Register throttling service
        services.AddSingleton<IApiThrottlingService, ApiThrottlingService>();

        return services;
    }
}
