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
}
