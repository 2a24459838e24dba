/*
 * Maps a wind bearing in degrees to one of sixteen compass point labels for display; converting
 * back is not supported.
 */
using System.Globalization;

namespace FenroTo.Converters
{
    public class DegreesToCompassDirectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed double is accepted, so an int or a string, for example, yields
            // "Unknown".
            if (value is not double degrees) return "Unknown";

            // Normalize to 0-360
            degrees = ((degrees % 360) + 360) % 360;

            // Each point covers 22.5 degrees centred on its bearing, so N spans 348.75 to 11.25
            // and is returned both here and at the end. Example: -30 normalizes to 330, which is
            // below 348.75 and returns NNW.
            if (degrees < 11.25) return "N";
            if (degrees < 33.75) return "NNE";
            if (degrees < 56.25) return "NE";
            if (degrees < 78.75) return "ENE";
            if (degrees < 101.25) return "E";
            if (degrees < 123.75) return "ESE";
            if (degrees < 146.25) return "SE";
            if (degrees < 168.75) return "SSE";
            if (degrees < 191.25) return "S";
            if (degrees < 213.75) return "SSW";
            if (degrees < 236.25) return "SW";
            if (degrees < 258.75) return "WSW";
            if (degrees < 281.25) return "W";
            if (degrees < 303.75) return "WNW";
            if (degrees < 326.25) return "NW";
            if (degrees < 348.75) return "NNW";
            return "N";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
