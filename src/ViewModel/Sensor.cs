/*
 * Holds one sensor's name, reading, unit, category, depth and range as change-notifying properties
 * set from the constructor arguments; the range defaults to 0–100 and depth to 0.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace FenroTo.ViewModel
{
    public partial class Sensor(string name, double value, string unit, SensorType type,
        double minValue = 0, double maxValue = 100, double depth = 0) : ObservableObject
    {
        [ObservableProperty] string _name = name;
        [ObservableProperty] double _value = value;
        [ObservableProperty] string _unit = unit;
        [ObservableProperty] SensorType _type = type;
        [ObservableProperty] double _depth = depth;
        [ObservableProperty] double _minValue = minValue;
        [ObservableProperty] double _maxValue = maxValue;
    }
}
