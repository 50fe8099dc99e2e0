/*
 * Extends a stream channel to cluster mapping with the AVB cluster index, so mappings that differ
 * only in that index stay distinct. Equals and GetHashCode both use all four values, so the type
 * can serve as a set member or dictionary key.
 */
namespace ControllerServiceModel.Datastore.Model;

/// <summary>
/// Adds the AVB cluster index to equality and hashing.
/// </summary>
public class ChannelMapping : RelativeChannelMapping
{
    private readonly ushort avbClusterIndex;

    public ChannelMapping(ushort streamIndex, ushort streamChannel, ushort clusterIndex, ushort avbClusterIndex)
        : base(streamIndex, streamChannel, clusterIndex)
    {
        this.avbClusterIndex = avbClusterIndex;
    }

    /// <summary>
    /// Copies the stream index, stream channel and cluster index from the given mapping through the
    /// four-value constructor, so both constructors set the same fields.
    /// </summary>
    public ChannelMapping(RelativeChannelMapping mapping, ushort avbClusterIndex)
        : this(mapping.StreamIndex, mapping.StreamChannel, mapping.ClusterIndex, avbClusterIndex)
    {
    }

    public ushort AvbClusterIndex => avbClusterIndex;

    /// <summary>
    /// Only another ChannelMapping can be equal; a plain RelativeChannelMapping never is.
    /// </summary>
    public override bool Equals(object? obj)
    {
        if (obj is not ChannelMapping other)
        {
            return false;
        }

        return StreamIndex == other.StreamIndex
            && StreamChannel == other.StreamChannel
            && ClusterIndex == other.ClusterIndex
            && AvbClusterIndex == other.AvbClusterIndex;
    }

    /// <summary>
    /// Hashes the same four values that Equals compares, so equal mappings always give equal
    /// hashes; a new field must be added to both.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(StreamIndex, StreamChannel, ClusterIndex, AvbClusterIndex);
    }
}
