using System;
using System.IO;

namespace Model
{
    public static class Consts
    {
        private static readonly string _macOsResourcesDir;
        private static readonly string _countlyEnvironmentVariableName;
        private static readonly string _devEnv_file_name;

        public static readonly string SettingsDir;
        public static readonly string ResourcesDir;
        public static readonly bool IsDevEnv;

        static Consts()
        {
            // The program's settings live in its own folder under the user's local application
            // data; on macOS the resources sit in the bundle's Contents/Resources, beside
            // Contents/MacOS that holds the program.
            SettingsDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TelbeVo");
            _macOsResourcesDir = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "Resources"));
            _devEnv_file_name = "dev.env";
            _countlyEnvironmentVariableName = "TELBEVO_ANALYTICS_DEV_ENV";

            // Prefers the macOS bundle folder when it exists, otherwise the application folder.
            ResourcesDir = Path.Exists(_macOsResourcesDir) ? _macOsResourcesDir : AppContext.BaseDirectory;

            if (File.Exists(Path.Combine(SettingsDir, _devEnv_file_name)))
            {
                IsDevEnv = true;
            }
            else
            {
                // Only the variable's presence matters, not its value, and it is checked only when
                // the marker file is absent.
                IsDevEnv = Environment.GetEnvironmentVariable(_countlyEnvironmentVariableName) != null;
            }
        }
    }
}
