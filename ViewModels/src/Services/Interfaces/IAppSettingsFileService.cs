/*
 * Loads settings, saves them asynchronously, and deletes the settings file.
 */
using System.Threading.Tasks;
using ViewModels.Settings;

namespace ViewModels.Services.Interfaces;

public interface IAppSettingsFileService
{
    AppSettings LoadSettings();

    Task SaveSettings(AppSettings settings);

    void RemoveSettingsFile();
}
