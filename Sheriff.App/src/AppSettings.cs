using Microsoft.Maui.Storage;

namespace Sheriff;

/// <summary>
/// The app's own settings, kept in the device's preferences: the back end's address and how the
/// location is taken.
/// </summary>
public class AppSettings
{
    public static AppSettings Instance { get; } = new AppSettings();

    /// <summary>
    /// The back end on this machine unless the preferences name another.
    /// </summary>
    public string BackEndUrl
    {
        get => Preferences.Get(nameof(BackEndUrl), "http://127.0.0.1:5080/");
        set => Preferences.Set(nameof(BackEndUrl), value);
    }

    public Settings.GeoLocValues GetGeoLocValue() => (Settings.GeoLocValues)Preferences.Get("GeoLoc", (int)Settings.GeoLocValues.Automatic);
    public void SetGeoLocValue(Settings.GeoLocValues value) => Preferences.Set("GeoLoc", (int)value);
}

public static class Settings
{
    /// <summary>
    /// Automatic takes the device's location; Manual lets the user confirm it.
    /// </summary>
    public enum GeoLocValues { Automatic, Manual }
}
