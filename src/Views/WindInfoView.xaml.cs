/*
 * Code-behind for a XAML content view whose constructor only builds the elements declared in
 * markup.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Layouts;

namespace FenroTo.Views
{
    public partial class WindInfoView : ContentView
    {
        public WindInfoView()
        {
            // Loads the XAML so its named elements exist before anything touches them.
            InitializeComponent();
        }
    }
}
