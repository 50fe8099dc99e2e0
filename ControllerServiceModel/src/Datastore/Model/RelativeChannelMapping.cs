/*
 * Immutable mapping of one stream channel to a cluster index, with integer keys for lookup by
 * stream channel or by cluster and value equality over all three indices.
 */
namespace ControllerServiceModel.Datastore.Model;

public class RelativeChannelMapping
{
    private readonly ushort streamIndex;
    private readonly ushort streamChannel;
    private readonly ushort clusterIndex;

    public RelativeChannelMapping(ushort streamIndex, ushort streamChannel, ushort clusterIndex)
    {
        this.streamIndex = streamIndex;
        this.streamChannel = streamChannel;
        this.clusterIndex = clusterIndex;
    }

    public ushort StreamIndex => streamIndex;

    public ushort StreamChannel => streamChannel;

    public ushort ClusterIndex => clusterIndex;

    /// <summary>
    /// Puts the stream index in the high 16 bits and the channel in the low 16, so every pair gets
    /// its own key; stream 2, channel 5 gives 131072 + 5 = 131077.
    /// </summary>
    public uint StreamKey => (uint)((StreamIndex << 16) + StreamChannel);

    public uint ClusterKey => ClusterIndex;

    public override bool Equals(object? obj)
    {
        if (obj is not RelativeChannelMapping other)
        {
            return false;
        }

        return StreamIndex == other.StreamIndex
            && StreamChannel == other.StreamChannel
            && ClusterIndex == other.ClusterIndex;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(StreamIndex, StreamChannel, ClusterIndex);
    }
}
