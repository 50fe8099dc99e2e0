/*
 * Wraps macOS native calls that keep the machine awake and that read the kern.uuid sysctl value as
 * a device id. PreventOsSleepCore builds two CoreFoundation strings, creates an IOKit power
 * assertion and stores its id in _assertionId. AllowOsSleepCore releases that assertion and clears
 * the id. The stored id also marks whether a prevention is active, so repeated prevent calls
 * create only one assertion. Native failures surface as NativeException.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace Model.Utils;

[SupportedOSPlatform("macos")]
public partial class NativeMacSystemFunctionsService : INativeSystemFunctionsService
{
    private static readonly string _kIOPMAssertionTypeNoIdleSleep = "NoIdleSleepAssertion";
    private static readonly string _kIOPMAssertionTypeNoDisplaySleep = "NoDisplaySleepAssertion";
    private static readonly uint _kCFStringEncodingUTF8 = 134217984; // UTF-8 encoding
    private static readonly uint _kIOPMAssertionLevelOn = 255; // Keeps the assertion active
    private static readonly int _kIOReturnSuccess = 0;
    private static readonly string _preventionReason = "Formal is running. Preventing user inactivity sleep. To modify power management settings, go to System Settings > Lock Screen.";

    /// <summary>
    /// This overload takes an IntPtr output buffer, so a null buffer can be passed to ask only for
    /// the size; the byte* overload below receives the value.
    /// </summary>
    [LibraryImport("/usr/lib/libSystem.B.dylib", SetLastError = true)]
    internal static unsafe partial int sysctlbyname(
        byte* name,
        IntPtr oldp,
        nuint* oldlenp,
        IntPtr newp,
        nuint newlen
    );

    [LibraryImport("/usr/lib/libSystem.B.dylib", SetLastError = true)]
    internal static unsafe partial int sysctlbyname(
        byte* name,
        byte* oldp,
        nuint* oldlenp,
        IntPtr newp,
        nuint newlen
    );

    /// <summary>
    /// The returned CoreFoundation string is owned by the caller and must be passed to CFRelease.
    /// </summary>
    [LibraryImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", SetLastError = true)]
    internal static partial nint CFStringCreateWithCString(nint allocator, [MarshalAs(UnmanagedType.LPStr)] string str, nint encoding);
    private static nint AllocateCFString(string str)
    {
        return CFStringCreateWithCString(allocator: default,
            str: str, encoding: (nint)NativeMacSystemFunctionsService._kCFStringEncodingUTF8);
    }
    [LibraryImport("/System/Library/Frameworks/IOKit.framework/IOKit")]
    private static partial int IOPMAssertionRelease(uint assertionID);

    [LibraryImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation")]
    private static partial void CFRelease(nint cfStringRef);
    /// <summary>
    /// Zero means no assertion is held; any other value is the IOKit id to release.
    /// </summary>
    private uint _assertionId = 0;

    [LibraryImport("/System/Library/Frameworks/IOKit.framework/IOKit", SetLastError = true)]
    private static partial int IOPMAssertionCreateWithName(
        nint assertionType,
        uint assertionLevel,
        nint assertionName,
        out uint assertionID);

    public bool WantsToListenToLifeCycleEvents => true;

    public void PreventOsSleep() => PreventOsSleepCore(false);

    public void RevokeOsSleepPrevention() => AllowOsSleepCore();

    /// <summary>
    /// The hardware UUID of this Mac (sysctl kern.uuid).
    /// </summary>
    public unsafe string GetDeviceId()
    {
        // The name needs a trailing NUL because the native side reads it as a C string.
        byte[] name = System.Text.Encoding.ASCII.GetBytes("kern.uuid\0");
        fixed (byte* namePointer = name)
        {
            nuint length = 0;
            // The first call asks for the length, the second reads the value.
            if (sysctlbyname(namePointer, IntPtr.Zero, &length, IntPtr.Zero, 0) != 0)
            {
                throw new NativeException($"Cannot read the device id. Error: {Marshal.GetLastPInvokeError()}");
            }

            // length holds the size reported by the first call, and the second call updates it to
            // the bytes actually written.
            byte[] value = new byte[(int)length];
            fixed (byte* valuePointer = value)
            {
                if (sysctlbyname(namePointer, valuePointer, &length, IntPtr.Zero, 0) != 0)
                {
                    throw new NativeException($"Cannot read the device id. Error: {Marshal.GetLastPInvokeError()}");
                }
            }

            // Only the reported length is decoded and trailing NULs are trimmed, so a 37-byte
            // result becomes the 36-character UUID text.
            return System.Text.Encoding.ASCII.GetString(value, 0, (int)length).TrimEnd('\0');
        }
    }

    // Prevent Mac from going to sleep
    public void PreventOsSleepCore(bool disableScreenSave)
    {
        // An assertion is already held, so the call returns without creating another.
        if (_assertionId != 0)
        {
            return;
        }

        string assertionName;
        // True picks the assertion that also keeps the display awake, while false only blocks idle
        // system sleep.
        if (disableScreenSave)
        {
            assertionName = _kIOPMAssertionTypeNoDisplaySleep;
        }
        else
        {
            assertionName = _kIOPMAssertionTypeNoIdleSleep;
        }

        nint typeRef = AllocateCFString(assertionName);
        nint reasonRef = AllocateCFString(_preventionReason);

        int result = IOPMAssertionCreateWithName(
            typeRef,
            _kIOPMAssertionLevelOn,
            reasonRef,
            out _assertionId
        );

        // Both strings are released whether or not creation succeeded, so the error path leaks
        // neither.
        CFRelease(typeRef);
        CFRelease(reasonRef);
        if (result != _kIOReturnSuccess)
        {
            throw new NativeException($"Fatal IO: Cannot prevent sleep mode. Error: {result}");
        }
    }

    public void AllowOsSleepCore()
    {
        // If the release fails, the exception escapes before the reset below and the id stays
        // stored.
        if (_assertionId != 0)
        {
            int result = IOPMAssertionRelease(_assertionId);
            if (result != _kIOReturnSuccess)
            {
                throw new NativeException($"Fatal IO: Cannot allow sleep mode. Error: {result}");
            }
        }
        // Clearing the id lets the next PreventOsSleepCore create a fresh assertion.
        _assertionId = 0;
    }

}
