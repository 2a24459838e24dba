// Stands in for CommunityToolkit.Maui (not served here): a header whose tap shows or hides the content below it.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui;

/// <summary>
/// In this stub the header always sits above the content. The toolkit's Expander also has a
/// Direction, a Command and an ExpandedChanged event, none of which exist here.
/// </summary>
public class Expander : VerticalStackLayout
{
    public static readonly BindableProperty HeaderProperty =
        BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander), propertyChanged: OnPartChanged);

    public static readonly BindableProperty ContentProperty =
        BindableProperty.Create(nameof(Content), typeof(View), typeof(Expander), propertyChanged: OnPartChanged);

    public static readonly BindableProperty IsExpandedProperty =
        BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, propertyChanged: OnPartChanged);

    private readonly TapGestureRecognizer _headerTap = new();

    public Expander()
    {
        _headerTap.Tapped += (_, _) => IsExpanded = !IsExpanded;
    }

    public View? Header
    {
        get => (View?)GetValue(HeaderProperty);
        set => SetValue(HeaderProperty, value);
    }

    public View? Content
    {
        get => (View?)GetValue(ContentProperty);
        set => SetValue(ContentProperty, value);
    }

    public bool IsExpanded
    {
        get => (bool)GetValue(IsExpandedProperty);
        set => SetValue(IsExpandedProperty, value);
    }

    private static void OnPartChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var expander = (Expander)bindable;
        (oldValue as View)?.GestureRecognizers.Remove(expander._headerTap);
        expander.Children.Clear();
        if (expander.Header is { } header)
        {
            if (!header.GestureRecognizers.Contains(expander._headerTap))
                header.GestureRecognizers.Add(expander._headerTap);
            expander.Children.Add(header);
        }
        if (expander.Content is { } content)
        {
            content.IsVisible = expander.IsExpanded;
            expander.Children.Add(content);
        }
    }
}
