/*
 * Represents one routing cluster built from the input clusters of several devices, with GetCluster
 * and GetClusters reading only each device's InputClusters. Private checks test a set of channel
 * connections against the member Clusters, and Dispose passes disposal on to the held
 * connection-status view model.
 */
using ViewModels.RawView.Canvases;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.Generic;
using System.Linq;
using ViewModels.Controls;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;
using System;

namespace ViewModels.ChannelBasedRouting;

public class MultilistenerCluster : MultideviceCluster, IDisposable
{
    private readonly ChannelsConnectionStatusViewModel _channelsConnectionStatusViewModel;

    public override ChannelsConnectionStatusViewModel ConnectionStatusVM => _channelsConnectionStatusViewModel;

    protected override ObservableCluster GetCluster(ObservableDevice device, int clusterIndex)
    {
        // A negative index wraps to a large uint key instead of being rejected here.
        return device.InputClusters[(uint)clusterIndex];
    }

    protected override IReadOnlyDictionary<uint, ObservableCluster> GetClusters(ObservableDevice device)
    {
        // Copies into a new dictionary, so callers get a read-only snapshot that ignores later
        // InputClusters changes.
        return device.InputClusters.ToDictionary(kv => kv.Key, kv => (ObservableCluster)kv.Value).AsReadOnly();
    }

    private bool initCoreTalkerClusterOnUnSynced(ICollection<ChannelConnection> connections, MultitalkerCluster talkerCluster)
    {
        var coreTalkerCluster = talkerCluster.Clusters.FirstOrDefault();

        // True once any member has a connection from the talker's first cluster.
        return Clusters.Any(cl => connections.Any(ch => ch.TalkerCluster.Equals(coreTalkerCluster) && ch.ListenerCluster.Equals(cl)));
    }

    private bool initCoreTalkerClusterOnCoordinated(ICollection<ChannelConnection> connections, MultitalkerCluster talkerCluster)
    {
        var coreTalkerCluster = talkerCluster.Clusters.FirstOrDefault();

        // Needs such a connection for every member; with no members All yields true.
        return Clusters.All(cl => connections.Any(ch => ch.TalkerCluster.Equals(coreTalkerCluster) && ch.ListenerCluster.Equals(cl)));
    }

    private bool connectToClusterCoordinated(ICollection<ChannelConnection> connections)
    {
        var existingClustersTheNewConnection = connections.Where(c => Clusters.Contains(c.ListenerCluster));
        // Exactly one talker must feed the members: T to A and B counts 1 and passes, adding U
        // counts 2 and fails, no match counts 0 and fails.
        if (existingClustersTheNewConnection.DistinctBy(c => c.TalkerCluster).Count() != 1)
            return false;

        // Counts distinct listener clusters, so every member cluster must be reached.
        return existingClustersTheNewConnection.DistinctBy(c => c.ListenerCluster).Count() == Clusters.Count;
    }

    public override void Dispose()
    {
        ConnectionStatusVM.Dispose();
    }
}
