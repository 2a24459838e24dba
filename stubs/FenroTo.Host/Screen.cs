// Stands in for the phone's platform: draws the current screen as text, and finds what a tap or a keyboard reaches.
using System.Reflection;
using System.Text;
using FenroTo.Controls;

namespace FenroTo.Host;

public static class Screen
{
    /// <summary>The page title, the tabs (current one in brackets), the menu, then each visible element in order.</summary>
    public static string Render(Shell shell)
    {
        var page = shell.CurrentPage;
        var text = new StringBuilder();
        var section = shell.CurrentItem?.CurrentItem;
        text.AppendLine($"== {(string.IsNullOrEmpty(page?.Title) ? section?.Title : page.Title)} ==");
        if (page != null && Shell.GetTabBarIsVisible(page) && shell.CurrentItem != null)
            text.AppendLine("Tabs: " + string.Join(" | ", shell.CurrentItem.Items.Select(s => s == section ? $"[{s.Title}]" : s.Title)));
        text.AppendLine("Menu: " + string.Join(" | ", shell.Items.Where(i => i is IMenuItemController).Select(m => m.Title)));
        text.AppendLine(new string('-', 40));
        if (page != null)
            foreach (var line in Lines(page))
                text.AppendLine(line);
        return text.ToString();
    }

    /// <summary>Every visible element below the root, in screen order (items of a list are not reached).</summary>
    public static IEnumerable<Element> Visible(Element root)
    {
        if (root is VisualElement { IsVisible: false })
            yield break;
        yield return root;
        foreach (var child in Children(root))
            foreach (var element in Visible(child))
                yield return element;
    }

    private static IEnumerable<Element> Children(Element element)
    {
        if (element is StructuredItemsView list)
        {
            AttachParts(list);
            if (list.Header is Element header)
                yield return header;
            if (!HasItems(list) && list.EmptyView is Element empty)
                yield return empty;
            yield break;
        }
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
            yield return child;
    }

    /// <summary>A phone's list view takes its header and empty view in as children when it shows them.</summary>
    private static void AttachParts(StructuredItemsView list)
    {
        foreach (var part in new[] { list.Header, list.EmptyView }.OfType<Element>().Where(part => part.Parent == null))
            list.AddLogicalChild(part);
    }

    private static bool HasItems(ItemsView list) => list.ItemsSource?.Cast<object>().Any() == true;

    /// <summary>The element's visible text, a line each.</summary>
    public static List<string> Lines(Element element)
    {
        if (element is VisualElement { IsVisible: false })
            return [];

        switch (element)
        {
            case HyperlinkLabel link:
                return [$"{link.Text} <{link.NavigateUri}>"];
            case Label label:
                var labelText = label.FormattedText?.ToString() ?? label.Text;
                return string.IsNullOrEmpty(labelText) ? [] : [labelText];
            case Button button:
                return [button.IsEnabled ? $"[{button.Text}]" : $"[{button.Text}] (disabled)"];
            case ImageButton imageButton:
                return [$"[{ImageName(imageButton.Source)}]"];
            case Image image:
                return [$"[{ImageName(image.Source)}]"];
            case Entry entry:
                return [$"Entry: {entry.Text}"];
            case Picker picker:
                return [$"Picker: {picker.SelectedItem}"];
            case RadioButton radio:
                return [$"({(radio.IsChecked ? "•" : " ")}) {radio.Content}"];
            case Switch toggle:
                return [$"Switch: {(toggle.IsToggled ? "on" : "off")}"];
            case ActivityIndicator indicator:
                return indicator.IsRunning ? ["(working...)"] : [];
            case StructuredItemsView list:
                return ListLines(list);
        }

        var children = Children(element).Select(Lines).Where(lines => lines.Count > 0).ToList();
        bool oneLine = element is HorizontalStackLayout or StackLayout { Orientation: StackOrientation.Horizontal }
            || (element is Grid && Children(element).All(c => Grid.GetRow(c) == 0));
        return oneLine && children.All(lines => lines.Count == 1)
            ? children.Count > 0 ? [string.Join(" ", children.Select(lines => lines[0]))] : []
            : children.SelectMany(lines => lines).ToList();
    }

    private static List<string> ListLines(StructuredItemsView list)
    {
        AttachParts(list);
        var lines = list.Header is Element header ? Lines(header) : [];
        if (!HasItems(list))
        {
            lines.AddRange(list.EmptyView switch
            {
                Element empty => Lines(empty),
                null => [],
                var other => [other.ToString()!]
            });
            return lines;
        }

        foreach (var item in list.ItemsSource.Cast<object>())
        {
            var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
            if (template?.CreateContent() is not View view)
            {
                lines.Add($"  • {item}");
                continue;
            }
            view.BindingContext = item;
            lines.Add("  • " + string.Join(" | ", Lines(view)));
        }
        return lines;
    }

    /// <summary>A tap on the element: it reaches the element, or the nearest parent that recognises taps.</summary>
    public static bool Tap(Element element)
    {
        for (Element? target = element; target != null; target = target.Parent)
        {
            // Only the first TapGestureRecognizer of the view fires, after a single tap, whatever
            // its NumberOfTapsRequired. On a device, a recognizer that asks for two taps waits for
            // two.
            if (target is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap)
            {
                typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!
                    .Invoke(tap, [view, null]);
                return true;
            }
        }
        return false;
    }

    private static string? ImageName(ImageSource? source) => source is FileImageSource file ? file.File : source?.ToString();
}
