using System.Runtime.CompilerServices;

// The tests start controller services, gRPC servers and offline endpoints on localhost ports:
// they run one at a time so that no two of them contend for a port.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

internal static class TestProfile
{
    /// <summary>
    /// Before any test runs, the test process gets a fresh home folder of its own (local
    /// application data, settings, licence acceptance, logs), removed when the process ends.
    /// </summary>
    [ModuleInitializer]
    internal static void UseOwnHome()
    {
        string home = Directory.CreateTempSubdirectory("avb-tests-home-").FullName;
        Environment.SetEnvironmentVariable("HOME", home);
        // The folders must exist: a missing one reads as an empty path.
        foreach ((string variable, string folder) in new[] { ("XDG_DATA_HOME", ".local/share"), ("XDG_CONFIG_HOME", ".config"), ("XDG_CACHE_HOME", ".cache") })
            Environment.SetEnvironmentVariable(variable, Directory.CreateDirectory(Path.Combine(home, folder)).FullName);
        AppDomain.CurrentDomain.ProcessExit += (_, _) =>
        {
            try { Directory.Delete(home, true); } catch (IOException) { }
        };
    }
}
