/*
 * Event data that carries an immutable map from integer keys to cluster name strings.
 */
using System.Collections.Immutable;

namespace ViewModels.ChannelBasedRouting;

public class MappedClustersNameChangedEventArgs(IImmutableDictionary<int, string> clusterNames) : EventArgs
{
    public IImmutableDictionary<int, string> ClusterNames { get; } = clusterNames;
}
