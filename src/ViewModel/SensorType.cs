using CommunityToolkit.Mvvm.ComponentModel;

namespace FenroTo.ViewModel;

public enum SensorType
{
    Weather, // Weather Station
    WaterQuality, // EXO 3 Sonde
    WaterColumnTemperature, // Buoy 30-sensor Temperature Chain
    Wind // Wind speed/direction
}
