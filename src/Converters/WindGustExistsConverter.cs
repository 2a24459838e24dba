/*
 * Reports whether a sensor collection holds any sensor whose name contains "Wind Gust", ignoring
 * case.
 */
using System.Collections.ObjectModel;
using FenroTo.ViewModel;

namespace FenroTo.Converters
{
    public class WindGustExistsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ObservableCollection<Sensor> sensors)
            {
                return sensors.Any(s => s.Name.Contains("Wind Gust", StringComparison.OrdinalIgnoreCase));
            }
            // Any other input, including null, gives false.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
