/*
 * Picks a status colour from three booleans supplied in the order operational, maintenance, error,
 * the same flags InstrumentStatus exposes.
 */
using System.Globalization;

namespace FenroTo.Converters
{
    public class InstrumentStatusColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than three values, or any value that is not a bool, gives gray.
            if (values.Length < 3 ||
                values[0] is not bool isOperational ||
                values[1] is not bool isMaintenance ||
                values[2] is not bool isError)
            {
                return Colors.Gray;
            }

            // Operational wins over maintenance, and maintenance over error; all false gives gray.
            return isOperational ? Colors.LightGreen :
                   isMaintenance ? Colors.Yellow :
                   isError ? Colors.Red : Colors.Gray;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
