/*
 * Pulls the wind direction Sensor out of a sensor collection for a binding, matching on name.
 */
using System.Collections.ObjectModel;
using FenroTo.ViewModel;

namespace FenroTo.Converters
{
    public class WindDirectionSensorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ObservableCollection<Sensor> sensors)
            {
                // Takes the first sensor whose name contains "Wind Direction", ignoring case. If
                // none matches, or the value is not an ObservableCollection<Sensor>, it builds a
                // new Sensor from "Wind Direction", 0, the degree sign and SensorType.Wind, so the
                // binding never gets null.
                return sensors.FirstOrDefault(s =>
                    s.Name.Contains("Wind Direction", StringComparison.OrdinalIgnoreCase)) ??
                    new Sensor("Wind Direction", 0, "°", SensorType.Wind);
            }
            return new Sensor("Wind Direction", 0, "°", SensorType.Wind);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
