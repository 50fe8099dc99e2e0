using System;

namespace Communication.Interfaces.Controller;

/// <summary>
/// Discovery event for remote-controller
/// </summary>
public class RemoteControllerDiscoveryEventReceivedEventArgs : EventArgs
{
    /// <summary>
    /// Readonly snapshot of one remote-controller discovery: time in ms, lock flag and firmware
    /// version string.
    /// </summary>
    private readonly ulong providedDiscoveryTimestampMs;
    /// <summary>
    /// The property drops the "provided" prefix, unlike its siblings. Rename it with care, because
    /// handlers bind to it.
    /// </summary>
    private readonly bool providedIsControllerLockedReceived;
    private readonly string providedFirmwareVersion;

    /// <summary>
    /// Timestamp of event in ms
    /// </summary>
    public ulong ProvidedDiscoveryTimestampMs => providedDiscoveryTimestampMs;

    /// <summary>
    /// Indicates whether RC is locked
    /// </summary>
    public bool IsControllerLockedReceived => providedIsControllerLockedReceived;

    /// <summary>
    /// RC's firmware version
    /// </summary>
    public string ProvidedFirmwareVersion => providedFirmwareVersion;
}
