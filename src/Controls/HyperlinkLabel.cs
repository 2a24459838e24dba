/*
 * A Label styled as a blue underlined link that opens its NavigateUri through the MAUI launcher
 * when tapped. The URI is a bindable string property, so it can be set from XAML or a binding. The
 * tap command reads the property when it runs, so a later change takes effect on the next tap.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;

namespace FenroTo.Controls
{
    public class HyperlinkLabel : Label
    {
        public static readonly BindableProperty NavigateUriProperty =
            BindableProperty.Create(nameof(NavigateUri), typeof(string), typeof(HyperlinkLabel), default(string),
                BindingMode.OneWay, propertyChanged: OnNavigateUriChanged);

        public string NavigateUri
        {
            get => (string)GetValue(NavigateUriProperty);
            set => SetValue(NavigateUriProperty, value);
        }

        public HyperlinkLabel()
        {
            TextColor = Colors.Blue;
            TextDecorations = TextDecorations.Underline;
            var tapGestureRecognizer = new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    // A null or empty URI makes the tap do nothing.
                    if (!string.IsNullOrEmpty(NavigateUri))
                    {
                        await Launcher.Default.OpenAsync(NavigateUri);
                    }
                })
            };
            GestureRecognizers.Add(tapGestureRecognizer);
        }

        private static void OnNavigateUriChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }
    }
}
