// Stands in for the phone's platform: starts the app as a phone's OS would, and turns typed commands into taps, typing and lifecycle events.
using System.Diagnostics;
using System.Globalization;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;

namespace FenroTo.Host;

public sealed class HostSession
{
    private static readonly TimeSpan SettleCap = TimeSpan.FromSeconds(15);
    private readonly Window _window;
    private string _lastPrinted = string.Empty;

    private HostSession(Window window)
    {
        _window = window;
    }

    public Shell Shell => (Shell)_window.Page!;

    /// <summary>The app's own container.</summary>
    public IServiceProvider Services => _window.Handler!.MauiContext!.Services;

    /// <summary>Where screens go; the console by default.</summary>
    public TextWriter Output { get; set; } = Console.Out;

    /// <summary>Creates the app through its own MauiProgram, opens its window and waits for the first screen.</summary>
    public static HostSession Start()
    {
        HostPlatform.Install();
        var session = HostPlatform.Ui.Invoke(() =>
        {
            var mauiApp = MauiProgram.CreateMauiApp();
            var context = new MauiContext(mauiApp.Services);
            var app = mauiApp.Services.GetRequiredService<IApplication>();
            var window = (Window)app.CreateWindow(new ActivationState(context));
            window.Handler = new WindowHandler(context);
            ((IWindow)window).Created();
            ((IWindow)window).Activated();
            var session = new HostSession(window);
            session.ShowCurrentContent();
            return session;
        });
        session.Settle();
        return session;
    }

    /// <summary>The current screen as text.</summary>
    public string Screen => HostPlatform.Ui.Invoke(() => Host.Screen.Render(Shell));

    /// <summary>Runs one command, lets the work it started finish, and prints the screen. False on quit.</summary>
    public bool Run(string command)
    {
        string[] parts = command.Trim().Split(' ', 2);
        string argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        switch (parts[0])
        {
            case "quit":
                return false;
            case "wait":
                Thread.Sleep(TimeSpan.FromSeconds(double.Parse(argument, CultureInfo.InvariantCulture)));
                break;
            case "":
            case "show":
                break;
            default:
                try
                {
                    HostPlatform.Ui.Invoke(() =>
                    {
                        Execute(parts[0], argument);
                        ShowCurrentContent();
                    });
                }
                catch (Exception ex)
                {
                    Output.WriteLine($"! {ex.Message}");
                }
                break;
        }
        Settle();
        Print(always: true);
        return true;
    }

    /// <summary>As a phone's tab view does, makes the page of the tab in view.</summary>
    private void ShowCurrentContent() =>
        ((IShellContentController?)Shell.CurrentItem?.CurrentItem?.CurrentItem)?.GetOrCreateContent();

    private void Execute(string verb, string argument)
    {
        var page = Shell.CurrentPage;
        var visible = Host.Screen.Visible(page).ToList();
        switch (verb)
        {
            case "tab":
                Shell.CurrentItem.CurrentItem = Shell.CurrentItem.Items.FirstOrDefault(s => s.Title == argument)
                    ?? throw new ArgumentException($"no tab '{argument}'");
                break;
            case "tap":
                Tap(visible, argument);
                break;
            case "refresh":
                First<RefreshView>(visible).IsRefreshing = true;
                break;
            case "enter":
                First<Entry>(visible).Text = argument;
                break;
            case "pick":
                First<Picker>(visible).SelectedIndex = int.Parse(argument, CultureInfo.InvariantCulture);
                break;
            case "toggle":
                var toggle = First<Microsoft.Maui.Controls.Switch>(visible);
                toggle.IsToggled = !toggle.IsToggled;
                break;
            case "back":
                ((IWindow)_window).BackButtonClicked();
                break;
            case "resume":
                ((IWindow)_window).Deactivated();
                ((IWindow)_window).Stopped();
                ((IWindow)_window).Resumed();
                ((IWindow)_window).Activated();
                break;
            default:
                throw new ArgumentException($"unknown command '{verb}'");
        }
    }

    private void Tap(List<Element> visible, string text)
    {
        foreach (var element in visible)
        {
            switch (element)
            {
                case Button button when button.Text == text:
                    ((IButtonController)button).SendClicked();
                    return;
                case ImageButton imageButton when imageButton.Source is FileImageSource file && file.File == text:
                    ((IButtonController)imageButton).SendClicked();
                    return;
                case RadioButton radio when radio.Content?.ToString() == text:
                    radio.IsChecked = true;
                    return;
                case Label label when label.Text == text && Host.Screen.Tap(label):
                    return;
            }
        }

        if (Shell.Items.FirstOrDefault(i => i is IMenuItemController && i.Title == text) is IMenuItemController menuItem)
        {
            Shell.FlyoutIsPresented = false;
            menuItem.Activate();
            return;
        }
        throw new ArgumentException($"nothing to tap named '{text}'");
    }

    private static T First<T>(List<Element> visible) =>
        visible.OfType<T>().FirstOrDefault() ?? throw new ArgumentException($"no {typeof(T).Name} on this screen");

    /// <summary>
    /// Waits until the UI queue is empty and no async work of the page runs, up to a cap. A screen that waits
    /// on a timer meanwhile (a message shown for a while) is printed as it changes.
    /// </summary>
    private void Settle()
    {
        var clock = Stopwatch.StartNew();
        long seen = -1;
        var quietSince = TimeSpan.Zero;
        bool printedWhileWaiting = false;
        while (clock.Elapsed < SettleCap)
        {
            Thread.Sleep(20);
            if (HostPlatform.Ui.Activity != seen)
            {
                seen = HostPlatform.Ui.Activity;
                quietSince = clock.Elapsed;
                printedWhileWaiting = false;
                continue;
            }

            var quiet = clock.Elapsed - quietSince;
            bool busy = HostPlatform.Ui.IsBusy || CommandRunning();
            if (!busy && quiet >= TimeSpan.FromMilliseconds(100))
                return;
            if (busy && !printedWhileWaiting && quiet >= TimeSpan.FromMilliseconds(250))
            {
                Print(always: false);
                printedWhileWaiting = true;
            }
        }
    }

    private bool CommandRunning() =>
        Shell.CurrentPage?.BindingContext is { } viewModel
        && viewModel.GetType().GetProperties()
            .Where(p => typeof(IAsyncRelayCommand).IsAssignableFrom(p.PropertyType))
            .Any(p => (p.GetValue(viewModel) as IAsyncRelayCommand)?.IsRunning == true);

    private void Print(bool always)
    {
        string screen = Screen;
        if (!always && screen == _lastPrinted)
            return;
        _lastPrinted = screen;
        Output.WriteLine(screen);
    }

    /// <summary>The window's platform handler: no native window, only the context that gives Shell the app's services.</summary>
    private sealed class WindowHandler(IMauiContext context) : IElementHandler
    {
        public object? PlatformView => null;
        public IElement? VirtualView { get; private set; }
        public IMauiContext? MauiContext => context;

        /// <summary>
        /// Ignores the context it is given and keeps the one from construction, whereas a MAUI
        /// element handler stores the new context as its MauiContext.
        /// </summary>
        public void SetMauiContext(IMauiContext mauiContext)
        {
        }

        public void SetVirtualView(IElement view) => VirtualView = view;

        /// <summary>
        /// Does nothing, unlike a MAUI handler, which passes the property to its mapper to update
        /// the native view, so window property changes reach nothing here.
        /// </summary>
        public void UpdateValue(string property)
        {
        }

        /// <summary>
        /// Does nothing, whereas a MAUI handler runs the named command through its command mapper.
        /// </summary>
        public void Invoke(string command, object? args = null)
        {
        }

        public void DisconnectHandler() => VirtualView = null;
    }
}
