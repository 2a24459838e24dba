namespace FenroTo.Views;

/// <summary>
/// Template view for displaying a single sensor reading in water column lists.
/// Bind BindingContext to a Sensor object to display its data.
/// </summary>
public partial class WaterColumnTemplateView : ContentView
{
    public WaterColumnTemplateView()
    {
        InitializeComponent();
    }
}
