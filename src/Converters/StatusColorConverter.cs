/*
 * Colours a status message by keyword: red for error or invalid, green for success or saved, blue
 * otherwise, and gray when empty or not a string.
 */
using System;
using System.Globalization;

namespace FenroTo.Converters
{
    public class StatusColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not string status || string.IsNullOrEmpty(status))
                return Colors.Gray;

            // This check runs first, so a message holding both kinds of word, such as "Invalid
            // value, not saved", is red.
            if (status.Contains("Error", StringComparison.OrdinalIgnoreCase) ||
                status.Contains("Invalid", StringComparison.OrdinalIgnoreCase))
                return Colors.Red;

            if (status.Contains("success", StringComparison.OrdinalIgnoreCase) ||
                status.Contains("saved", StringComparison.OrdinalIgnoreCase))
                return Colors.Green;

            // Example: "Loading..." holds no keyword and is blue.
            return Colors.Blue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotImplementedException();
    }
}
