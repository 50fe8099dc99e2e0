/*
 * Keeps one process-wide settings object, loaded lazily from a JSON5 file under the local
 * application data folder and written back to that file. Loads and saves share a static lock, and
 * the cached object is static, so every instance sees the same settings. A missing, unreadable or
 * unparsable file gives default settings instead of an exception. Saving creates the folder if
 * needed and reports failure as false.
 */
using NLog;
using System;
using System.IO;
using System.Threading.Tasks;

namespace ControllerService
{
    public class SettingsManager : ISettingsManager
    {
        private static readonly object _lock = new object();
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private static readonly string _settings_file_name = "settings.json5";
        private static readonly string _settingsDir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), StaticConstants.DATA_PATH);
        private static readonly string _settingsPath = System.IO.Path.Combine(_settingsDir, _settings_file_name);
        /// <summary>
        /// Null until the first load or clear; every load path assigns it before returning.
        /// </summary>
        private static AppSettings? _appSettings;

        public AppSettings AppSettings
        {
            get
            {
                // Only the first access reads the disk; later reads return the cached object.
                if (_appSettings == null)
                {
                    _appSettings = LoadSettings();
                }
                return _appSettings;
            }
        }

        public AppSettings LoadSettings()
        {
            lock (_lock)
            {
                return LoadSettings_Unsafe();
            }
        }

        private AppSettings LoadSettings_Unsafe()
        {
            try
            {
                string text = File.ReadAllText(_settingsPath);
                if (text != null)
                {
                    // A null parse result also falls back to defaults.
                    _appSettings = AppSettings.FromJson(text) ?? new AppSettings();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to load settings, revert to default");
                _appSettings = new AppSettings();
            }
            return _appSettings ?? new AppSettings();
        }

        public bool SaveSettingsSync()
        {
            lock (_lock)
            {
                try
                {
                    if (!Directory.Exists(_settingsDir))
                    {
                        Directory.CreateDirectory(_settingsDir);
                    }
                    // Reading AppSettings here may load, re-entering the same lock; Monitor locks
                    // are reentrant, so this does not block.
                    File.WriteAllText(_settingsPath, AppSettings.ToJson());
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public async Task<bool> SaveSettings()
        {
            return await Task.Run(() => SaveSettingsSync());
        }

        public async void ClearSettings()
        {
            // Defaults replace the cache first, so the save writes fresh defaults.
            _appSettings = new AppSettings();
            await SaveSettings();
        }
    }
}
