namespace FenroTo.Views;

/// <summary>
/// Shows a wind-direction Sensor as its compass point and degrees
/// </summary>
public partial class WindCompassView : ContentView
{
    public WindCompassView()
    {
        InitializeComponent();
    }
}
