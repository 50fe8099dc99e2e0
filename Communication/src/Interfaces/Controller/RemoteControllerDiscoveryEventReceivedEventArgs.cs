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

    public RemoteControllerDiscoveryEventReceivedEventArgs(ulong id, bool isOnline, string? name)
    {
        Id = id;
        EventType = isOnline ? RemoteControllerDiscoveryEventType.DiscoveredOrUpdated : RemoteControllerDiscoveryEventType.Lost;
        Name = name;
    }

    /// <summary>
    /// Entity id of the remote controller
    /// </summary>
    public ulong Id { get; }

    /// <summary>
    /// Whether the remote controller was discovered or updated, or lost
    /// </summary>
    public RemoteControllerDiscoveryEventType EventType { get; }

    /// <summary>
    /// Name of the remote controller, null when it has none
    /// </summary>
    public string? Name { get; }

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
