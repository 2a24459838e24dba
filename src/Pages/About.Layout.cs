/*
 * Builds the About page in code. It is a scrolling seven-row grid holding the image, the name and
 * version, bordered sections for attribution, license, credits and trivia, and a close button.
 * Most texts, link addresses and the close command are bindings to AboutViewModel property names,
 * so they show values only once the BindingContext supplies those properties. Colors come from
 * application resources by key, with one value for the light theme and one for the dark theme.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using FenroTo.Controls;
using FenroTo.ViewModel;

namespace FenroTo.Pages
{
    public partial class About : ContentPage
    {
        private void InitializeComponent()
        {
            Title = "About Lake Mendota Buoy";
            Shell.SetTabBarIsVisible(this, false);

            var grid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)),
                Padding = new Thickness(20),
                RowSpacing = 15
            };

            var image = new Image
            {
                Source = ImageSource.FromFile("lake_mendota_buoy_large.png"),
                HeightRequest = 120,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 10, 0, 10)
            };
            grid.Add(image, 0, 0);

            var titleStack = new VerticalStackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 5
            };
            var appNameLabel = new Label
            {
                FontSize = 28,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center
            };
            appNameLabel.SetBinding(Label.TextProperty, nameof(AboutViewModel.AppName));
            titleStack.Add(appNameLabel);
            var versionLabel = new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Center
            };
            versionLabel.SetBinding(Label.TextProperty, nameof(AboutViewModel.Version), stringFormat: "Version {0}");
            versionLabel.SetAppThemeColor(Label.TextColorProperty, ResourceColor("Gray600"), ResourceColor("Gray400"));
            titleStack.Add(versionLabel);
            grid.Add(titleStack, 0, 1);

            var attributionStack = new VerticalStackLayout { Spacing = 10 };
            attributionStack.Add(CreateHeading("Attribution"));
            attributionStack.Add(CreateBodyLabel(nameof(AboutViewModel.Attribution), html: true));
            attributionStack.Add(CreateBoundLink(nameof(AboutViewModel.AttributionUrl), nameof(AboutViewModel.AttributionUrl), "{0}"));
            var attributionBorder = CreateSection(attributionStack);
            attributionBorder.Margin = new Thickness(0, 10, 0, 0);
            grid.Add(attributionBorder, 0, 2);

            var licenseStack = new VerticalStackLayout { Spacing = 10 };
            licenseStack.Add(CreateBodyLabel(nameof(AboutViewModel.StandardLicenseInfo)));
            licenseStack.Add(CreateBodyLabel(nameof(AboutViewModel.Disclaimer), html: true));
            grid.Add(CreateSection(licenseStack), 0, 3);

            var creditsStack = new VerticalStackLayout { Spacing = 10 };
            creditsStack.Add(CreateHeading("Credits"));
            creditsStack.Add(CreateBoundLink(nameof(AboutViewModel.CreditsAuthor), nameof(AboutViewModel.CreditsAuthorUrl), "Author: {0}"));
            creditsStack.Add(CreateBodyLabel(nameof(AboutViewModel.CreditsThanks), "Thanks to: {0}"));
            var originalAppLink = CreateLink(nameof(AboutViewModel.ElbevoAttributionUrl));
            originalAppLink.Text = "Pat Sample for the original Lake Mendota Buoy app";
            creditsStack.Add(originalAppLink);
            creditsStack.Add(CreateBoundLink(nameof(AboutViewModel.MetobsApiInfo), nameof(AboutViewModel.MetobsApiInfoUrl)));
            creditsStack.Add(CreateBoundLink(nameof(AboutViewModel.BuoyWebApp), nameof(AboutViewModel.BuoyWebAppUrl)));
            creditsStack.Add(CreateBoundLink(nameof(AboutViewModel.GalrazoTowerWebApp), nameof(AboutViewModel.GalrazoTowerWebAppUrl)));
            grid.Add(CreateSection(creditsStack), 0, 4);

            var triviaStack = new VerticalStackLayout { Spacing = 10 };
            triviaStack.Add(CreateHeading("Madison, Lakes and Trivia"));
            triviaStack.Add(CreateBoundLink(nameof(AboutViewModel.MadisonLakesInfo), nameof(AboutViewModel.MadisonLakesInfoUrl)));
            triviaStack.Add(CreateBoundLink(nameof(AboutViewModel.MadisonUniversityLimnologyInfo), nameof(AboutViewModel.MadisonUniversityLimnologyInfoUrl)));
            triviaStack.Add(CreateBoundLink(nameof(AboutViewModel.LakeMendotaInfo), nameof(AboutViewModel.LakeMendotaInfoUrl)));
            triviaStack.Add(CreateBoundLink(nameof(AboutViewModel.LakeMendotaCanoes), nameof(AboutViewModel.LakeMendotaCanoesUrl)));
            triviaStack.Add(CreateBoundLink(nameof(AboutViewModel.LakeMendotaFiveThings), nameof(AboutViewModel.LakeMendotaFiveThingsUrl)));
            grid.Add(CreateSection(triviaStack), 0, 5);

            var closeButton = new Button
            {
                Text = "Close",
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 120,
                Margin = new Thickness(0, 20, 0, 0),
                TextColor = Colors.White
            };
            closeButton.SetBinding(Button.CommandProperty, nameof(AboutViewModel.CloseCommand));
            closeButton.SetAppThemeColor(VisualElement.BackgroundColorProperty, ResourceColor("MidBlue"), ResourceColor("DarkMidBlue"));
            grid.Add(closeButton, 0, 6);

            Content = new ScrollView { Content = grid };
        }

        /// <summary>
        /// Gives null when there is no current application, when the key is missing, or when the
        /// resource is not a Color, so a missing key produces a null theme color rather than an
        /// exception.
        /// </summary>
        private static Color? ResourceColor(string key)
        {
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
                return value as Color;
            return null;
        }

        private static Border CreateSection(View content)
        {
            var border = new Border
            {
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
                StrokeThickness = 1,
                Padding = new Thickness(15),
                Content = content
            };
            border.SetAppTheme<Brush>(Border.StrokeProperty,
                new SolidColorBrush(ResourceColor("Gray300")),
                new SolidColorBrush(ResourceColor("Gray600")));
            return border;
        }

        private static Label CreateHeading(string text)
        {
            return new Label
            {
                Text = text,
                FontSize = 18,
                FontAttributes = FontAttributes.Bold
            };
        }

        /// <summary>
        /// With html set, the bound text is rendered as HTML markup. stringFormat wraps the bound
        /// value, so "Thanks to: {0}" turns a value X into "Thanks to: X".
        /// </summary>
        private static Label CreateBodyLabel(string path, string? stringFormat = null, bool html = false)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, path, stringFormat: stringFormat);
            if (html)
                label.TextType = TextType.Html;
            label.SetAppThemeColor(Label.TextColorProperty, ResourceColor("Gray900"), ResourceColor("Gray200"));
            return label;
        }

        /// <summary>
        /// Binds only the address. The caller supplies the text, either as a fixed string or
        /// through CreateBoundLink.
        /// </summary>
        private static HyperlinkLabel CreateLink(string uriPath)
        {
            var link = new HyperlinkLabel { HorizontalOptions = LayoutOptions.Fill };
            link.SetBinding(HyperlinkLabel.NavigateUriProperty, uriPath);
            link.SetAppThemeColor(Label.TextColorProperty, ResourceColor("MidBlue"), ResourceColor("MidBlue3"));
            return link;
        }

        /// <summary>
        /// Without stringFormat, the link text is the bound value unchanged.
        /// </summary>
        private static HyperlinkLabel CreateBoundLink(string textPath, string uriPath, string? stringFormat = null)
        {
            var link = CreateLink(uriPath);
            link.SetBinding(Label.TextProperty, textPath, stringFormat: stringFormat);
            return link;
        }
    }
}
