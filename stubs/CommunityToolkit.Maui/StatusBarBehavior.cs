// Stands in for CommunityToolkit.Maui (not served here): there is no status bar on this platform, so the behavior only holds its values.
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui;

public class StatusBarBehavior : Behavior<Page>
{
    public Color? StatusBarColor { get; set; }

    public StatusBarStyle StatusBarStyle { get; set; }
}
