/*
 * Derives primary and secondary connection indicators for a set of input streams from the
 * redundant-connections service. The constructor copies the streams, subscribes to connection
 * changes and computes the state once. Each relevant change recomputes it, and Dispose
 * unsubscribes.
 */
namespace ViewModels.Controls;

using System.Linq;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

public class StreamsConnectionStatusViewModel : ConnectionsStatusViewModelBase, IDisposable
{
    private readonly List<ObservableInputStream> _streams;
    private readonly IRedundantConnectionsService _redundantConnectionsService;
    private List<ConnectionData> _connections;

    public StreamsConnectionStatusViewModel(
        ILocalizationService localizationService,
        IEnumerable<ObservableInputStream> streams,
        IRedundantConnectionsService redundantConnectionsService)
        : base(localizationService)
    {
        _streams = streams.ToList();
        _redundantConnectionsService = redundantConnectionsService;
        _redundantConnectionsService.ConnectionsChanged += ConnectionsChanged;
        InvalidateState();
    }

    public override void Dispose()
    {
        _redundantConnectionsService.ConnectionsChanged -= ConnectionsChanged;
    }

    private void ConnectionsChanged(object? sender, RedundantConnectionsConnectionsListChangedEventArgs e)
    {
        // Added and removed connections are merged, so either kind of change to one of these
        // streams triggers a recompute.
        var changedStreams = new List<ConnectionData>([.. e.Added, .. e.Removed]).Select(c => c.ListenerStream);

        if (e.Cleared || _streams.Intersect(changedStreams).Any())
        {
            InvalidateState();
        }
    }

    private void InvalidateState()
    {
        // Indicators show only when all streams share exactly one parent device; an empty stream
        // list counts zero devices and hides both.
        if (_streams.DistinctBy(s => s.ParentDevice).Count() != 1)
        {
            IsPrimaryVisible = false;
            IsSecondaryVisible = false;
            return;
        }

        _connections = _redundantConnectionsService.Connections.Where(c => _streams.Contains(c.ListenerStream)).ToList();

        if (!_connections.Any())
        {
            IsPrimaryVisible = false;
            IsSecondaryVisible = false;
            return;
        }

        IsPrimaryVisible = _connections.Count > 0;
        // Secondary is visible if at least one connection reports a secondary that is not
        // Unavailable.
        IsSecondaryVisible = _connections.Count(c => c.State.Secondary != ConnectionState.Unavailable) > 0;
        // Connected only when every matching connection is connected, so one disconnected stream
        // turns the indicator off.
        IsPrimaryConnected = _connections.All(c => c.State.Primary == ConnectionState.Connected);
        IsSecondaryConnected = _connections.All(c => c.State.Secondary == ConnectionState.Connected);
        PrimaryTextStatus = ResolvePrimaryStatusText(_connections.Select(c => c.State));
        SecondaryTextStatus = ResolveSecondaryStatusText(_connections.Select(c => c.State));
    }
}
