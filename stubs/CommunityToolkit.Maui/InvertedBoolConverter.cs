// Stands in for CommunityToolkit.Maui (not served here): turns true into false and back, both ways.
using System.Globalization;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui;

public class InvertedBoolConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is bool flag ? !flag : value;

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        Convert(value, targetType, parameter, culture);
}
