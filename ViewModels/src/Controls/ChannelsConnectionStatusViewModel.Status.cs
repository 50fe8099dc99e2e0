/*
 * Keeps the primary and secondary connection visibility, connected flags and status texts for a
 * fixed set of input clusters in step with the channel routing service. The constructor copies the
 * clusters, collects their distinct devices, subscribes to connection changes and computes the
 * state once. After that, only changes that touch these clusters recompute it. Until Dispose
 * detaches the handler, the service's event keeps a reference to this view model.
 */
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.Controls;

/// <summary>
/// The connection status of a device's listener clusters, from the channel connections that end
/// at them.
/// </summary>
public partial class ChannelsConnectionStatusViewModel
{
    public ChannelsConnectionStatusViewModel(ILocalizationService localizationService, IEnumerable<ObservableInputCluster> clusters,
        IChannelBasedRoutingService channelBasedRoutingService) : base(localizationService)
    {
        _clusters = clusters.ToList();
        // Visibility depends on this count. Clusters spread over two devices give 2, which hides
        // both rows, and nothing here changes the list later.
        _devices = _clusters.Select(cluster => cluster.Device).Distinct().ToList();
        _channelBasedRoutingService = channelBasedRoutingService;
        _channelBasedRoutingService.ChannelConnectionsChanged += ChannelConnectionsChanged;
        // Computes the initial state, because no change event has arrived yet.
        InvalidateState();
    }

    public override void Dispose()
    {
        _channelBasedRoutingService.ChannelConnectionsChanged -= ChannelConnectionsChanged;
    }

    /// <summary>
    /// A connection counts only when its ListenerCluster equals one of the clusters given at
    /// construction.
    /// </summary>
    private bool IsListenedConnection(ChannelConnection connection) => _clusters.Contains(connection.ListenerCluster);

    private void ChannelConnectionsChanged(object? sender, ChannelConnectionsChangedEventArgs e)
    {
        // Only a change that touches one of these clusters refreshes the status.
        if (e.Removed.Concat(e.Added).Any(IsListenedConnection))
        {
            InvalidateState();
        }
    }

    private void InvalidateState()
    {
        // The status is shown for the clusters of exactly one device that has listened
        // connections.
        if (_devices.Count != 1)
        {
            IsPrimaryVisible = false;
            IsSecondaryVisible = false;
            return;
        }

        // The service returns every connection that ends at the device. The filter keeps only
        // those that end at the given clusters, because other listener clusters of the same device
        // must not affect the status.
        var connections = _channelBasedRoutingService.GetConnectionsForListener(_devices[0].EntityId).Where(IsListenedConnection).ToList();
        if (connections.Count == 0)
        {
            IsPrimaryVisible = false;
            IsSecondaryVisible = false;
            return;
        }

        IsPrimaryVisible = true;
        // The secondary row shows when any connection has a secondary state other than
        // Unavailable. Both connected flags need every connection: with one primary Connected and
        // one not, IsPrimaryConnected is false.
        IsSecondaryVisible = connections.Any(connection => connection.Connection.State.Secondary is not ConnectionState.Unavailable);
        IsPrimaryConnected = connections.All(connection => connection.Connection.State.Primary is ConnectionState.Connected);
        IsSecondaryConnected = connections.All(connection => connection.Connection.State.Secondary is ConnectionState.Connected);
        PrimaryTextStatus = ResolvePrimaryStatusText(connections.Select(connection => connection.Connection.State));
        SecondaryTextStatus = ResolveSecondaryStatusText(connections.Select(connection => connection.Connection.State));
    }
}
