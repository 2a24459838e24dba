// Stands in for the phone's platform: installs plain stand-ins for what the OS supplies to MAUI
// (main thread, AppInfo, Launcher, Preferences), which plain net10.0 leaves unimplemented.
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;

namespace FenroTo.Host;

public static class HostPlatform
{
    private static UiThread? _ui;

    public static UiThread Ui => _ui ?? throw new InvalidOperationException("HostPlatform.Install has not run");

    public static HostLauncher Launcher { get; } = new();

    /// <summary>Installs the stand-ins once per process; preferences live in FENROTO_HOME, else LocalApplicationData/FenroTo.</summary>
    public static void Install()
    {
        if (_ui != null)
            return;

        _ui = new UiThread();
        DispatcherProvider.SetCurrent(_ui);
        SetInternal(typeof(MainThread), "SetCustomImplementation",
            (Func<bool>)(() => !_ui.IsDispatchRequired), (Action<Action>)(action => _ui.Dispatch(action)));
        SetInternal(typeof(AppInfo), "SetCurrent", new HostAppInfo(typeof(FenroTo.MauiProgram).Assembly));
        SetInternal(typeof(Microsoft.Maui.ApplicationModel.Launcher), "SetDefault", Launcher);

        string home = Environment.GetEnvironmentVariable("FENROTO_HOME") is { Length: > 0 } dir
            ? dir
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FenroTo");
        SetInternal(typeof(Preferences), "SetDefault", new HostPreferences(Path.Combine(home, "preferences.json")));
    }

    // MAUI has no public setter for these on plain net10.0.
    private static void SetInternal(Type type, string method, params object[] args) =>
        type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, args);
}

/// <summary>The app's name and version, read from the app assembly's attributes.</summary>
public sealed class HostAppInfo(Assembly app) : IAppInfo
{
    public string PackageName => app.GetName().Name!;
    public string Name => app.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? PackageName;
    public string VersionString => Metadata("ApplicationDisplayVersion");
    public Version Version => Version.Parse(VersionString);
    public string BuildString => Metadata("ApplicationVersion");
    /// <summary>
    /// This is fixed at Light here, whereas on a device MAUI reports the system's theme.
    /// </summary>
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Unpackaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;

    /// <summary>
    /// Does nothing in this stub; on a device MAUI opens the app's settings page.
    /// </summary>
    public void ShowSettingsUI()
    {
    }

    private string Metadata(string key) =>
        app.GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(a => a.Key == key)?.Value ?? string.Empty;
}

/// <summary>Opens nothing: prints the address that a phone would open.</summary>
public sealed class HostLauncher : ILauncher
{
    public List<string> Opened { get; } = new();

    /// <summary>
    /// Every address counts as openable here, and OpenAsync only records and prints it. File
    /// requests always give false.
    /// </summary>
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

    public Task<bool> OpenAsync(Uri uri)
    {
        Opened.Add(uri.ToString());
        Console.WriteLine($"opened {uri}");
        return Task.FromResult(true);
    }

    public Task<bool> OpenAsync(OpenFileRequest request) => Task.FromResult(false);

    public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
}

/// <summary>Preferences kept in a JSON file, so they survive a restart.</summary>
public sealed class HostPreferences : IPreferences
{
    private readonly string _path;
    private readonly Dictionary<string, string> _values;

    public HostPreferences(string path)
    {
        _path = path;
        _values = File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new()
            : new();
    }

    public bool ContainsKey(string key, string? sharedName = null)
    {
        lock (_values) return _values.ContainsKey(Key(key, sharedName));
    }

    public void Remove(string key, string? sharedName = null)
    {
        lock (_values) { _values.Remove(Key(key, sharedName)); Save(); }
    }

    /// <summary>
    /// This stub ignores sharedName and empties every key, unlike MAUI's Clear, which clears only
    /// the named container.
    /// </summary>
    public void Clear(string? sharedName = null)
    {
        lock (_values) { _values.Clear(); Save(); }
    }

    public void Set<T>(string key, T value, string? sharedName = null)
    {
        lock (_values) { _values[Key(key, sharedName)] = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty; Save(); }
    }

    public T Get<T>(string key, T defaultValue, string? sharedName = null)
    {
        lock (_values)
        {
            return _values.TryGetValue(Key(key, sharedName), out var text)
                ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture)
                : defaultValue;
        }
    }

    private static string Key(string key, string? sharedName) => sharedName == null ? key : $"{sharedName}/{key}";

    private void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(_path)!);
        File.WriteAllText(_path, JsonSerializer.Serialize(_values));
    }
}
