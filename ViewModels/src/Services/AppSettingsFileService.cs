/*
 * Keeps AppSettings in a JSON file inside a folder under the app's base directory, the folder
 * named after the running app domain. LoadSettings reads and deserializes the file, SaveSettings
 * serializes it and writes it asynchronously, and RemoveSettingsFile deletes it. All three use one
 * path, fixed once in the static fields.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ViewModels.Settings;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;

namespace ViewModels.Services;

public class AppSettingsFileService : IAppSettingsFileService
{
    #region Constants

    private static readonly string _settingsDir = Path.Combine(AppContext.BaseDirectory, AppDomain.CurrentDomain.FriendlyName);

    private static readonly string _settings_file_name = Path.Combine(_settingsDir, "AppSettings.json");

    /// <summary>
    /// A domain name ending in "_Debug" gets a file named after the current formatted version, so
    /// each such version keeps separate settings.
    /// </summary>
    private static readonly string _settingsPath = AppDomain.CurrentDomain.FriendlyName.EndsWith("_Debug") ? Path.Combine(_settingsDir, AppVersionUtils.CurrentFormattedString + ".json") : _settings_file_name;

    #endregion

    #region IAppSettingsFileService Implementation

    public void RemoveSettingsFile()
    {
        if (File.Exists(_settingsPath))
            File.Delete(_settingsPath);
    }

    public AppSettings LoadSettings()
    {
        AppSettings settings;
        try
        {
            string settingsString = null;
            if (File.Exists(_settingsPath))
                settingsString = File.ReadAllText(_settingsPath);

            settings = settingsString == null
                ? new AppSettings()
                : AppSettings.Deserialize(settingsString);
        }
        catch (Exception)
        {
            // A read or deserialize failure gives defaults rather than an exception, just like a
            // missing file.
            settings = new AppSettings();
        }

        return settings;
    }

    public Task SaveSettings(AppSettings settings)
    {
        // The folder may not exist on first save, and the write would fail without it.
        if (!Directory.Exists(_settingsDir))
            Directory.CreateDirectory(_settingsDir);
        return File.WriteAllTextAsync(_settingsPath, settings.Serialize());
    }

    #endregion
}
