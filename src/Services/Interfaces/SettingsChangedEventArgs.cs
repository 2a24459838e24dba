namespace FenroTo.Services.Interfaces;

/// <summary>
/// Event arguments for settings changed event
/// </summary>
public class SettingsChangedEventArgs : EventArgs
{
    /// <summary>
    /// Gets the name of the setting that was changed
    /// </summary>
    public string SettingName { get; }

    /// <summary>
    /// Initializes a new instance of the SettingsChangedEventArgs class
    /// </summary>
    /// <param name="settingName">Name of the setting that was changed</param>
    public SettingsChangedEventArgs(string settingName)
    {
        SettingName = settingName;
    }
}
