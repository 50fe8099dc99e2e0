using System.Runtime.Versioning;

namespace Model.Utils;

/// <summary>
/// On Linux the program holds off no sleep of the machine: keeping it awake and allowing sleep
/// again do nothing.
/// </summary>
[SupportedOSPlatform("linux")]
public class NativeLinuxSystemFunctionsService : INativeSystemFunctionsService
{
    public void PreventOsSleep()
    {
    }

    public void RevokeOsSleepPrevention()
    {
    }

    public string GetDeviceId() => Environment.MachineName;
}
