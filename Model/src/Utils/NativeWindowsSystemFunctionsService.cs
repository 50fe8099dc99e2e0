using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace Model.Utils;

/// <summary>
/// This service includes native Windows call used to prevent the device from
/// going into sleep mode, and to allow the device to go into sleep mode.
/// </summary>
[SupportedOSPlatform("windows")]
public class NativeWindowsSystemFunctionsService : INativeSystemFunctionsService
{
    /// <summary>
    /// Flags for SetThreadExecutionState; values can be combined with bitwise OR.
    /// </summary>
    [Flags]
    private enum ExecutionState : uint
    {
        NULL = 0,
        EsAwaymodeRequired = 0x0000_0040,
        /// <summary>
        /// Combined with other flags, keeps them in effect until the next call; passed alone, it
        /// clears them so the device may sleep again.
        /// </summary>
        EsContinuous = 0x8000_0000,
        EsDisplayRequired = 0x0000_0002,
        EsSystemRequired = 0x0000_0001,
    }
    /// <summary>
    /// SetLastError lets Marshal.GetLastWin32Error read the failure code when the call returns
    /// zero.
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern ExecutionState SetThreadExecutionState(ExecutionState esFlags);

    public void PreventOsSleep()
    {
        // A zero result means the call failed.
        if (SetThreadExecutionState(ExecutionState.EsContinuous | ExecutionState.EsSystemRequired) == ExecutionState.NULL)
        {
            throw new NativeException($"Cannot prevent sleep mode. Error: {Marshal.GetLastWin32Error()}");
        }
    }

    public void RevokeOsSleepPrevention()
    {
        // EsContinuous alone clears the flags set by PreventOsSleep.
        if (SetThreadExecutionState(ExecutionState.EsContinuous) == ExecutionState.NULL)
        {
            throw new NativeException($"Cannot allow sleep mode. Error: {Marshal.GetLastWin32Error()}");
        }
    }

    public string GetDeviceId()
    {
        // The machine GUID that Windows writes at installation identifies this machine.
        return Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Cryptography", "MachineGuid", null) as string
               ?? Environment.MachineName;
    }
}
