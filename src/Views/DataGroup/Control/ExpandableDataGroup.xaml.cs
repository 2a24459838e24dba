/*
 * A MAUI content view with a bindable Title string and a bindable Items collection of measurement
 * items, stored through bindable properties so XAML bindings can set them.
 */
using Microsoft.Maui.Controls;
using FenroTo.Views.DataGroup.DataModel;
using System.Collections.ObjectModel;

namespace FenroTo.Views.DataGroup.Control;

public partial class ExpandableDataGroup : ContentView
{
    /// <summary>
    /// Defaults to an empty string rather than null.
    /// </summary>
    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(
            nameof(Title),
            typeof(string),
            typeof(ExpandableDataGroup),
            string.Empty);

    /// <summary>
    /// The default comes from defaultValueCreator, which runs per instance, so each view gets its
    /// own empty collection instead of sharing one object.
    /// </summary>
    public static readonly BindableProperty ItemsProperty =
        BindableProperty.Create(
             nameof(Items),
             typeof(ObservableCollection<MeasurementItem>),
             typeof(ExpandableDataGroup),
             defaultValueCreator: _ => new ObservableCollection<MeasurementItem>());

    public ExpandableDataGroup()
    {
        InitializeComponent();
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public ObservableCollection<MeasurementItem> Items
    {
        get => (ObservableCollection<MeasurementItem>)GetValue(ItemsProperty);
        set => SetValue(ItemsProperty, value);
    }
}
