// Stands in for CommunityToolkit.Maui (not served here): runs Command whenever the attached element raises EventName.
using System.Reflection;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui;

public class EventToCommandBehavior : Behavior<VisualElement>
{
    public static readonly BindableProperty EventNameProperty =
        BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

    private EventInfo? _eventInfo;
    private Delegate? _handler;

    public string? EventName
    {
        get => (string?)GetValue(EventNameProperty);
        set => SetValue(EventNameProperty, value);
    }

    public ICommand? Command
    {
        get => (ICommand?)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);

        // Without a BindingContext of its own, the behavior follows the element's.
        if (!IsSet(BindingContextProperty))
            SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), source: bindable));

        _eventInfo = bindable.GetType().GetEvent(EventName ?? string.Empty)
            ?? throw new ArgumentException($"{bindable.GetType().Name} has no event named '{EventName}'");
        _handler = Delegate.CreateDelegate(_eventInfo.EventHandlerType!, this,
            typeof(EventToCommandBehavior).GetMethod(nameof(OnEventRaised), BindingFlags.NonPublic | BindingFlags.Instance)!);
        _eventInfo.AddEventHandler(bindable, _handler);
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        _eventInfo?.RemoveEventHandler(bindable, _handler);
        base.OnDetachingFrom(bindable);
    }

    /// <summary>
    /// This stub always passes null to the command, and it reads EventName only when attached. The
    /// toolkit's behavior also offers CommandParameter and an event-args converter.
    /// </summary>
    private void OnEventRaised(object? sender, EventArgs e)
    {
        if (Command?.CanExecute(null) == true)
            Command.Execute(null);
    }
}
