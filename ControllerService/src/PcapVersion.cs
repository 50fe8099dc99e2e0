/*
 * Reads the version text of the native pcap library through P/Invoke, picking the Windows or the
 * macOS library at run time.
 */
using System;
using System.Runtime.InteropServices;

namespace ControllerService;

public static class PcapVersion {
  [DllImport(
    "wpcap.dll",
    CallingConvention = CallingConvention.Winapi,
    SetLastError      = true,
    CharSet           = CharSet.Auto,
    EntryPoint        = "pcap_lib_version")]
  static extern nint pcap_lib_version_win();

  [DllImport("libpcap.dylib",
    CallingConvention = CallingConvention.Winapi,
    SetLastError = true,
    CharSet = CharSet.Ansi, EntryPoint = "pcap_lib_version")]
  static extern nint pcap_lib_version_macos();

  public static string? Get() {
    nint ptr = IntPtr.Zero;

    if (OperatingSystem.IsWindows())
      ptr = pcap_lib_version_win();

    if (OperatingSystem.IsMacOS())
      ptr = pcap_lib_version_macos();

    // On any other platform neither call runs, so the pointer stays zero and null is returned.
    if (ptr == IntPtr.Zero) return null;

    return Marshal.PtrToStringAnsi(ptr);
  }
}
