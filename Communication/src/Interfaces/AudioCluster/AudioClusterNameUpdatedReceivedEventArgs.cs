using System;

namespace Communication.Interfaces.AudioCluster;

/// <summary>
/// Event data for a cluster name change, carrying the new name, a sender address value and the
/// update time in ms.
/// </summary>
public class AudioClusterNameUpdatedReceivedEventArgs : EventArgs
{
    private readonly ulong providedLastUpdateTimeStamp;
    private readonly uint providedIpAddress;
    private readonly string providedClusterName;

    public AudioClusterNameUpdatedReceivedEventArgs(ulong entityId, ushort audioClusterIndex, string name)
    {
        EntityId = entityId;
        AudioClusterIndex = audioClusterIndex;
        providedClusterName = name;
    }

    /// <summary>
    /// Entity whose cluster was renamed
    /// </summary>
    public ulong EntityId { get; }

    /// <summary>
    /// Index of the renamed cluster
    /// </summary>
    public ushort AudioClusterIndex { get; }

    /// <summary>
    /// New cluster name
    /// </summary>
    public string Name => providedClusterName;

    /// <summary>
    /// Timestamp of last update in milliseconds
    /// </summary>
    public ulong ProvidedLastUpdateTimeStamp => providedLastUpdateTimeStamp;

    /// <summary>
    /// IP address
    /// </summary>
    public uint ProvidedIpAddress => providedIpAddress;

    /// <summary>
    /// Last Updated cluster name
    /// </summary>
    public string ProvidedClusterName => providedClusterName;
}
