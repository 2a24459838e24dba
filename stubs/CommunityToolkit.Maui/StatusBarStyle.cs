// Stands in for CommunityToolkit.Maui (not served here): the status bar's content styles.
namespace CommunityToolkit.Maui.Core;

public enum StatusBarStyle
{
    Default,
    LightContent,
    DarkContent
}
