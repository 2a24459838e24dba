/*
 * Formats the main wind speed sensor's value with one decimal. It uses the same name rule as
 * WindSpeedUnitConverter, so the value and the unit come from one sensor.
 */
using System.Collections.ObjectModel;
using FenroTo.ViewModel;

namespace FenroTo.Converters
{
    public class WindSpeedValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ObservableCollection<Sensor> sensors)
            {
                // Example: with sensors "Wind Speed Avg" at 3.0 and "Wind Speed" at 4.26, the
                // first is skipped because it contains Avg, and the result is "4.3".
                var windSpeedSensor = sensors.FirstOrDefault(s =>
                    s.Name.Contains("Wind Speed", StringComparison.OrdinalIgnoreCase) &&
                    !s.Name.Contains("Avg", StringComparison.OrdinalIgnoreCase));
                return windSpeedSensor?.Value.ToString("F1") ?? "0.0";
            }
            return "0.0";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
