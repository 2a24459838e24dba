/*
 * Groups a device's sensors and exposes filtered views of them by sensor type. Each view is a new
 * collection built from Sensors on every read, so changes to it do not reach Sensors. AddSensor
 * appends to Sensors and then raises change notifications for the four views so bound UI reads
 * them again.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;

namespace FenroTo.ViewModel
{
    public partial class SensorDevice : ObservableObject
    {
        // Sensor types
        public ObservableCollection<Sensor> WeatherSensors => new ObservableCollection<Sensor>(
            Sensors.Where(s => s.Type == SensorType.Weather));
            
        public ObservableCollection<Sensor> WaterQualitySensors => new ObservableCollection<Sensor>(
            Sensors.Where(s => s.Type == SensorType.WaterQuality));
            
        /// <summary>
        /// Sorted by ascending depth, so sensors at depths 5, 0 and 2 come out as 0, 2, 5.
        /// </summary>
        public ObservableCollection<Sensor> WaterColumnTemperatureSensors => new ObservableCollection<Sensor>(
            Sensors.Where(s => s.Type == SensorType.WaterColumnTemperature)
                  .OrderBy(s => s.Depth));
                  
        public ObservableCollection<Sensor> WindSensors => new ObservableCollection<Sensor>(
            Sensors.Where(s => s.Type == SensorType.Wind));

        public SensorDevice(string id, string name)
        {
            Id = id;
            Name = name;
            // Starts empty, so every view returns an empty collection until a sensor is added.
            Sensors = new ObservableCollection<Sensor>();
        }

        [ObservableProperty] string _id;
        [ObservableProperty] string _name;
        [ObservableProperty] ObservableCollection<Sensor> _sensors;
        [ObservableProperty] string _statusMessage = string.Empty;
        [ObservableProperty] bool _isOffline = false;

        public void AddSensor(Sensor sensor)
        {
            Sensors.Add(sensor);
            // Update all sensor type collections
            OnPropertyChanged(nameof(WeatherSensors));
            OnPropertyChanged(nameof(WaterQualitySensors));
            OnPropertyChanged(nameof(WaterColumnTemperatureSensors));
            OnPropertyChanged(nameof(WindSensors));
        }
    }
}
