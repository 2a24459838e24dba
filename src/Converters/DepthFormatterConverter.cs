/*
 * Formats a depth in metres with one decimal, labelling zero as surface and 20 or more as bottom.
 */
using System.Globalization;

namespace FenroTo.Converters
{
    public class DepthFormatterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values that are not doubles pass through unchanged.
            if (value is not double depth) return value;

            // Example: 0 gives "Surface (0m)", 7.46 gives "7.5m", and 22 gives "Bottom (22.0m)".
            string formattedDepth = depth switch
            {
                0 => "Surface (0m)",
                >= 20 => $"Bottom ({depth:F1}m)",
                _ => $"{depth:F1}m"
            };

            return formattedDepth;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
