/*
 * Holds a titled group of labelled measurements in an observable collection, so bound views see
 * items being added or removed.
 */
using System.Collections.ObjectModel;

namespace FenroTo.Views.DataGroup.DataModel;

public class DataGroup
{
    public string Title { get; set; } = "<No Title>";
    public ObservableCollection<MeasurementItem> Items { get; set; } = new();
}

public class MeasurementItem
{
    public string? Label { get; set; }
    public double Value { get; set; }
    public string? Units { get; set; }

    /// <summary>
    /// Formats with one decimal and no units, so 3.14159 shows as "3.1".
    /// </summary>
    public string TextFormattedValue => $"{Value:F1}";
}
