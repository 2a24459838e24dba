/*
 * Returns the unit string of the main wind speed sensor in a collection, falling back to "m/s".
 */
using System.Collections.ObjectModel;
using FenroTo.ViewModel;

namespace FenroTo.Converters
{
    public class WindSpeedUnitConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ObservableCollection<Sensor> sensors)
            {
                // Names containing "Avg" are skipped, so a sensor such as "Avg Wind Speed" is
                // never chosen; the first other match wins.
                return sensors.FirstOrDefault(s =>
                    s.Name.Contains("Wind Speed", StringComparison.OrdinalIgnoreCase) &&
                    !s.Name.Contains("Avg", StringComparison.OrdinalIgnoreCase))?.Unit ?? "m/s";
            }
            return "m/s";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
