namespace ControllerServiceModel.Datastore.Model;

/// <summary>
/// Base for cluster kinds; index, protocol version and IO mask are fixed once set.
/// </summary>
public abstract class AudioCluster
{
    private readonly ushort clusterIndex;
    private readonly uint protocolVersion;
    private readonly ushort ioMask;

    public ushort ClusterIndex => clusterIndex;

    public uint ProtocolVersion => protocolVersion;

    public ushort IoMask => ioMask;

    protected AudioCluster()
    {
    }

    protected AudioCluster(uint globalIndex, ushort avbIndex, ushort streamPortIndex, string name)
    {
        GlobalIndex = globalIndex;
        AvbIndex = avbIndex;
        StreamPortIndex = streamPortIndex;
        Name = name;
    }

    /// <summary>
    /// Index over all the clusters of one direction of the entity, across its stream ports.
    /// </summary>
    public uint GlobalIndex { get; }

    /// <summary>
    /// Cluster index as the entity numbers it (AVDECC descriptor index).
    /// </summary>
    public ushort AvbIndex { get; }

    public ushort StreamPortIndex { get; }

    public string Name { get; set; } = string.Empty;
}
