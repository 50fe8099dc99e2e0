/*
 * Gives the running assembly's version as a display string. It shows three parts, or two when
 * there is no build number, and "?.?.?" when unknown.
 */
using System;
using System.Reflection;

namespace ViewModels.Utils
{
    public static class AppVersionUtils
    {
        public static System.Version? CurrentVersion { get; } = Assembly.GetExecutingAssembly()?.GetName()?.Version;

        public static string CurrentFormattedString { get => CurrentVersion is null ? "?.?.?" : Format(CurrentVersion); }

        private static string Format(Version version)
        {
            return version.ToString(version.Build == -1 ? 2 : 3);
        }
    }
}
