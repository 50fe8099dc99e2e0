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
}
