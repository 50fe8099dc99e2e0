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
