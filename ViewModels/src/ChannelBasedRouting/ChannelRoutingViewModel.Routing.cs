/*
 * Builds the routing view of the selected talker and listeners and the commands that change the
 * routing. A change to either selection runs RebuildItems, which disposes the old listener channel
 * and stream items, sets State, and rebuilds the full channel lists and the stream collections. It
 * then applies the channel filters and calls UpdateConnections, which reads those full lists, so
 * the rebuild must come first. UpdateConnections also runs when the service reports new channel
 * connections and when ShowStreams changes; it always computes both the cluster lines and the
 * stream lines and shows one set. Each routing change goes through the service inside Process,
 * which sets IsProcessing around it. After every filter or connection refresh, a visible view is
 * asked to validate its inputs.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.Controls.Factories;
using ViewModels.Navigation;
using ViewModels.RawView.Canvases;
using ViewModels.RawView.Visualization;
using ViewModels.Services.Interfaces;
using ViewModels.Teaching;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting;

/// <summary>
/// The channels of the selected talker and listeners, the channel connections between them, and
/// the routing of a talker channel onto a listener channel (drag and drop) or its removal.
/// </summary>
public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, IScrollViewerAware<double>
{
    public static readonly string TalkerChannelsColumnTag = "TalkerChannels";
    public static readonly string TalkerStreamsColumnTag = "TalkerStreams";
    public static readonly string ListenerChannelsColumnTag = "ListenerChannels";
    public static readonly string ListenerStreamsColumnTag = "ListenerStreams";

    private readonly IChannelBasedRoutingService _channelBasedRoutingService;
    private readonly IDispatcherService _dispatcherService;
    private readonly IConnectionsStatusViewModelFactory _connectionsStatusVMFactory;
    private readonly ITeachingTipsService _teachingTipsService;
    private readonly IPresentationTimeControlViewModelFactory _presentationTimeFactory;
    private IScrollViewerCoordinator<double>? _scrollOffsetCoordinator;
    /// <summary>
    /// This starts true, so validation requests are raised before the view first reports whether it
    /// is visible.
    /// </summary>
    private bool _isViewVisible = true;

    public event EventHandler? ValidateInputsRequested;
    public event EventHandler<ChannelRoutingScrollToItemRequestEventArgs>? ScrollToItemsRequested;

    [ObservableProperty] private bool _isProcessing;
    /// <summary>
    /// State stays NoDeviceSelected until the first rebuild.
    /// </summary>
    [ObservableProperty] private ChannelRoutingState _state = ChannelRoutingState.NoDeviceSelected;
    [ObservableProperty] private bool _showStreams;
    [ObservableProperty] private bool _areFiltersOpen;
    [ObservableProperty] private string? _talkerChannelFilter;
    [ObservableProperty] private string? _listenerChannelFilter;
    [ObservableProperty] private ObservableDevice? _selectedTalker;
    [ObservableProperty] private List<ObservableDevice> _selectedListeners = [];
    [ObservableProperty] private int _draggingCount;
    [ObservableProperty] private bool _isIndicatorValid;

    [ObservableProperty] private bool _teachingTipCbrStreamsWelcomeIsVisible;
    [ObservableProperty] private bool _teachingTipCbrStreamsTalkerChannelIsVisible;
    [ObservableProperty] private bool _teachingTipCbrStreamsStreamConnectionIsVisible;
    [ObservableProperty] private bool _teachingTipCbrStreamsListenerChannelIsVisible;

    /// <summary>
    /// These hold every item of the current selection; the public channel collections hold only the
    /// items that pass the filters.
    /// </summary>
    private List<IRoutingItem> _allTalkerChannels = [];
    private List<IRoutingItem> _allListenerChannels = [];

    public ChannelRoutingViewModel(
        IChannelBasedRoutingService channelBasedRoutingService,
        IDispatcherService dispatcherService,
        IConnectionsStatusViewModelFactory connectionsStatusVMFactory,
        ITeachingTipsService teachingTipsService,
        IPresentationTimeControlViewModelFactory presentationTimeFactory)
    {
        _presentationTimeFactory = presentationTimeFactory;
        _channelBasedRoutingService = channelBasedRoutingService;
        _dispatcherService = dispatcherService;
        _connectionsStatusVMFactory = connectionsStatusVMFactory;
        _teachingTipsService = teachingTipsService;
        // Connection and tip changes from the services are queued on the UI thread before the view
        // model reacts to them.
        _channelBasedRoutingService.ChannelConnectionsChanged += (_, _) => _dispatcherService.EnqueueOnUiThread(UpdateConnections);
        _teachingTipsService.TipsToShowChanged += (_, _) => _dispatcherService.EnqueueOnUiThread(UpdateTeachingTips);
        UpdateTeachingTips();
    }

    /// <summary>
    /// The streams lesson's tips show until each is accepted or dismissed (kept in the settings).
    /// </summary>
    private void UpdateTeachingTips()
    {
        TeachingTipCbrStreamsWelcomeIsVisible = _teachingTipsService.ShouldShow(TeachingTip.CbrStreamsWelcome);
        TeachingTipCbrStreamsTalkerChannelIsVisible = _teachingTipsService.ShouldShow(TeachingTip.CbrStreamsTalkerChannel);
        TeachingTipCbrStreamsStreamConnectionIsVisible = _teachingTipsService.ShouldShow(TeachingTip.CbrStreamsStreamConnection);
        TeachingTipCbrStreamsListenerChannelIsVisible = _teachingTipsService.ShouldShow(TeachingTip.CbrStreamsListenerChannel);
    }

    public NavigliObservableCollection<IRoutingItem> TalkerChannels { get; } = new();
    public NavigliObservableCollection<IRoutingItem> ListenerChannels { get; } = new();
    public NavigliObservableCollection<IRoutingItem> TalkerStreams { get; } = new();
    public NavigliObservableCollection<IRoutingItem> ListenerStreams { get; } = new();
    public NavigliObservableCollection<MapChannelConnection> MapConnections { get; } = new();
    public NavigliObservableCollection<ChannelConnection> ChannelConnections { get; } = new();

    public void SetIsViewVisible(bool value)
    {
        _isViewVisible = value;
        // Becoming visible sends a validation request at once.
        ValidateConnectionInputs();
    }

    /// <summary>
    /// Asks a visible view to check its connection lines against the items that it shows now.
    /// </summary>
    private void ValidateConnectionInputs()
    {
        if (_isViewVisible)
        {
            ValidateInputsRequested?.Invoke(this, EventArgs.Empty);
        }
    }

    public void AssignScrollViewerCoordinator(IScrollViewerCoordinator<double> scrollViewerCoordinator) => _scrollOffsetCoordinator = scrollViewerCoordinator;

    /// <summary>
    /// A navigation to a talker or listener stream channel scrolls to the channel items that the
    /// channel connections carrying it join.
    /// </summary>
    public void ProcessNavigation(NavigationRequestedEventArgs args)
    {
        // A connection matches on the talker side (stream channel, talker entity and talker stream
        // index) or the same on the listener side; the first match in ChannelConnections wins.
        var connection = ChannelConnections.FirstOrDefault(c =>
            (args.TargetTalkerStream is { } t && args.TargetTalkerChannel == c.StreamChannel && c.Connection.Talker.EntityId == t.EntityId && c.Connection.TalkerStream.Index == t.StreamIndex)
            || (args.TargetListenerStream is { } l && args.TargetListenerChannel == c.StreamChannel && c.Connection.Listener.EntityId == l.EntityId && c.Connection.ListenerStream.Index == l.StreamIndex));
        if (connection is null)
        {
            return;
        }

        // Either item is null when no multi-device cluster holds that cluster; the stream
        // positions are always sent as null.
        var talker = _allTalkerChannels.OfType<MultideviceCluster>().FirstOrDefault(i => i.Clusters.Any(c => IsSameCluster(c, connection.TalkerCluster)));
        var listener = _allListenerChannels.OfType<MultideviceCluster>().FirstOrDefault(i => i.Clusters.Any(c => IsSameCluster(c, connection.ListenerCluster)));
        ScrollToItemsRequested?.Invoke(this, new ChannelRoutingScrollToItemRequestEventArgs(talker, null, listener, null));
    }

    /// <summary>
    /// Any change of talker, or any new listener list, rebuilds every item.
    /// </summary>
    partial void OnSelectedTalkerChanged(ObservableDevice? value) => RebuildItems();

    partial void OnSelectedListenersChanged(List<ObservableDevice> value) => RebuildItems();

    /// <summary>
    /// Turning the streams on or off only changes which lines are shown; the items are kept.
    /// </summary>
    partial void OnShowStreamsChanged(bool value) => UpdateConnections();

    partial void OnTalkerChannelFilterChanged(string? value) => ApplyFilters();

    partial void OnListenerChannelFilterChanged(string? value) => ApplyFilters();

    private void ApplyFilters()
    {
        // The filters always start from the full lists, so clearing a filter brings every item
        // back.
        TalkerChannels.Reset(_allTalkerChannels.Where(i => FilterPredicate(i, TalkerChannelFilter)));
        ListenerChannels.Reset(_allListenerChannels.Where(i => FilterPredicate(i, ListenerChannelFilter)));
        ValidateConnectionInputs();
    }

    /// <summary>
    /// One talker item a cluster of the selected talker; one listener item a cluster index that all
    /// the selected listeners have, spanning their clusters of that index. The selection is not
    /// routable (drops are refused) where a listener has no stream that takes the current format of
    /// a talker stream.
    /// </summary>
    private void RebuildItems()
    {
        // The old listener channel items are disposed before they are replaced.
        foreach (var item in _allListenerChannels.OfType<MultideviceCluster>())
        {
            item.Dispose();
        }

        // The stream items are copied to a list first, and only those that are IDisposable are
        // disposed.
        foreach (var item in TalkerStreams.Concat(ListenerStreams).OfType<MultideviceCollapsableStream>().OfType<IDisposable>().ToList())
        {
            item.Dispose();
        }

        var talker = SelectedTalker;
        var listeners = SelectedListeners ?? [];
        // The checks run in this order, and the first one that applies wins. For example, a talker
        // that is also selected as a listener gives SameDeviceSelected even when the cluster
        // counts differ. Listeners with 8 and 16 input clusters give
        // DifferentNumberOfClustersOrStreams.
        State = talker is null || listeners.Count == 0 ? ChannelRoutingState.NoDeviceSelected
            : listeners.Any(l => l.EntityId == talker.EntityId) ? ChannelRoutingState.SameDeviceSelected
            : listeners.Select(l => l.InputClusters.Count).Distinct().Count() > 1 ? ChannelRoutingState.DifferentNumberOfClustersOrStreams
            : listeners.Any(l => !talker.BindableOutputAudioStreams.Any(t => l.BindableInputAudioStreams.Any(t.Found))) ? ChannelRoutingState.DifferentStreamFormats
            : ChannelRoutingState.Normal;

        // The talker's clusters are sorted by key. Each item wraps one cluster and starts with an
        // empty list of connections to listeners that are not selected.
        _allTalkerChannels = talker is null
            ? []
            : talker.OutputClusters.OrderBy(c => c.Key)
                .Select(c => (IRoutingItem)new MultitalkerCluster([talker], [c.Value], (int)c.Key) { ConnectionsToNotSelected = [] })
                .ToList();

        // Aggregate would throw on an empty sequence, hence the empty check. For example, listener
        // A with clusters {0,1,2} and listener B with {1,2,3} give items for indexes 1 and 2.
        var commonIndexes = listeners.Count == 0
            ? []
            : listeners.Select(l => l.InputClusters.Keys).Aggregate((a, b) => a.Intersect(b)).Order().ToList();
        _allListenerChannels = commonIndexes
            .Select(index =>
            {
                // Every listener has the index, because it came from the intersection, so the
                // indexer finds it.
                var clusters = listeners.Select(l => l.InputClusters[index]).ToList();
                return (IRoutingItem)new MultilistenerCluster([.. listeners], [.. clusters], (int)index, _connectionsStatusVMFactory.CreateForClusters(clusters));
            })
            .ToList();

        // One talker stream item a bindable stream of the talker; one listener stream item a
        // bindable stream index that all the selected listeners have, spanning their streams.
        TalkerStreams.Reset(talker is null
            ? []
            : talker.BindableOutputAudioStreams
                .Select(stream => (IRoutingItem)new MultitalkerCollapsableStream(TalkerStreams, [stream], _presentationTimeFactory)));
        var commonStreamIndexes = listeners.Count == 0
            ? []
            : listeners.Select(l => l.BindableInputAudioStreams.Select(stream => stream.Index)).Aggregate((a, b) => a.Intersect(b)).Order().ToList();
        ListenerStreams.Reset(commonStreamIndexes.Select(index =>
        {
            // First always finds a stream here, because the index is common to all listeners.
            var streams = listeners.Select(l => l.BindableInputAudioStreams.First(stream => stream.Index == index)).ToList();
            return (IRoutingItem)new MultilistenerCollapsableStream(ListenerStreams, streams, _connectionsStatusVMFactory.CreateForStreams(streams));
        }));

        // The filters go first, then the connections, which read the full lists built above.
        ApplyFilters();
        UpdateConnections();
    }

    /// <summary>
    /// The channel connections of the selected listeners, and a line from each talker item to each
    /// listener item that one of its clusters listens to; the line is shared when only some of the
    /// listener item's clusters listen to it. A talker item lists its connections to listeners not
    /// selected.
    /// </summary>
    private void UpdateConnections()
    {
        // These are the connections of every selected listener, and they feed both the cluster
        // lines and the stream lines.
        var connections = (SelectedListeners ?? []).SelectMany(l => _channelBasedRoutingService.GetConnectionsForListener(l.EntityId)).ToList();
        ChannelConnections.Reset(connections);

        var fromTalker = SelectedTalker is null ? [] : _channelBasedRoutingService.GetConnectionsForTalker(SelectedTalker.EntityId);
        foreach (var talkerItem in _allTalkerChannels.OfType<MultitalkerCluster>())
        {
            // Each talker item lists the connections from its cluster that go to listeners outside
            // the selection.
            talkerItem.ConnectionsToNotSelected = fromTalker.Where(c => IsSameCluster(talkerItem.Clusters[0], c.TalkerCluster)
                                                                        && (SelectedListeners ?? []).All(l => l.EntityId != c.Connection.Listener.EntityId)).ToList();
        }

        var lines = new List<MapChannelConnection>();
        foreach (var listenerItem in _allListenerChannels.OfType<MultilistenerCluster>())
        {
            // This is every connection that lands on any of the clusters this listener item spans.
            var fed = connections.Where(c => listenerItem.Clusters.Any(cl => IsSameCluster(cl, c.ListenerCluster))).ToList();
            // These connections come from some talker other than the selected one.
            listenerItem.ConnectionsToNotSelected = fed.Where(c => c.TalkerCluster.Device.EntityId != SelectedTalker?.EntityId).ToList();
            foreach (var talkerItem in _allTalkerChannels.OfType<MultitalkerCluster>())
            {
                // This counts the distinct listener devices fed by the talker item. For example,
                // an item spanning 3 listeners where 2 take from the talker item gets a shared
                // line, since 2 < 3.
                var listening = fed.Where(c => IsSameCluster(talkerItem.Clusters[0], c.TalkerCluster))
                    .Select(c => c.ListenerCluster.Device.EntityId).Distinct().Count();
                if (listening > 0)
                {
                    lines.Add(new MapChannelConnection(talkerItem, listenerItem, listening < listenerItem.Clusters.Count));
                }
            }
        }

        var streamLines = UpdateStreamConnections(connections);
        // Both sets of lines are always computed; ShowStreams only chooses which one is shown.
        MapConnections.Reset(ShowStreams ? streamLines : lines);
        ValidateConnectionInputs();
    }

    /// <summary>
    /// With the streams shown, a channel connection is drawn in three lines: from the talker item
    /// to the talker stream that carries its channel, from that stream to the listener stream, and
    /// from the listener stream to the listener item. A line is shared when only some of the
    /// listener item's devices take part in it.
    /// </summary>
    private List<MapChannelConnection> UpdateStreamConnections(List<ChannelConnection> connections)
    {
        var talkerStreams = TalkerStreams.OfType<MultitalkerCollapsableStream>().ToList();
        var listenerStreams = ListenerStreams.OfType<MultilistenerCollapsableStream>().ToList();
        var lines = new List<MapChannelConnection>();
        foreach (var listenerStream in listenerStreams)
        {
            var fed = connections.Where(c => listenerStream.Streams.Contains(c.Connection.ListenerStream)).ToList();
            listenerStream.ConnectionsToNotSelected = fed.Select(c => c.Connection)
                .Where(c => c.Talker.EntityId != SelectedTalker?.EntityId)
                .DistinctBy(c => c.AsStreamConnectionId).ToList();
            // This stays null when no talker stream feeds this listener stream; when several do,
            // the last one in the loop is handed to UpdateConnection.
            MapChannelConnection? streamLine = null;
            foreach (var talkerStream in talkerStreams)
            {
                var listening = fed.Where(c => c.Connection.TalkerStream == talkerStream.Streams[0])
                    .Select(c => c.Connection.Listener.EntityId).Distinct().Count();
                if (listening > 0)
                {
                    streamLine = new MapChannelConnection(talkerStream, listenerStream, listening < listenerStream.Streams.Count);
                    lines.Add(streamLine);
                }
            }

            listenerStream.UpdateConnection(streamLine);
            foreach (var listenerItem in _allListenerChannels.OfType<MultilistenerCluster>())
            {
                var mapped = fed.Where(c => listenerItem.Clusters.Any(cl => IsSameCluster(cl, c.ListenerCluster)))
                    .Select(c => c.ListenerCluster.Device.EntityId).Distinct().Count();
                if (mapped > 0)
                {
                    lines.Add(new MapChannelConnection(listenerStream, listenerItem, mapped < listenerItem.Clusters.Count));
                }
            }
        }

        foreach (var talkerStream in talkerStreams)
        {
            foreach (var talkerItem in _allTalkerChannels.OfType<MultitalkerCluster>())
            {
                // A talker item is joined to a talker stream when any connection uses both; this
                // line is never shared.
                if (connections.Any(c => c.Connection.TalkerStream == talkerStream.Streams[0] && IsSameCluster(talkerItem.Clusters[0], c.TalkerCluster)))
                {
                    lines.Add(new MapChannelConnection(talkerItem, talkerStream, false));
                }
            }
        }

        return lines;
    }

    private static bool IsSameCluster(ObservableCluster a, ObservableCluster b) => a.Device.EntityId == b.Device.EntityId && a.Index == b.Index;

    /// <summary>
    /// A talker channel dropped on a listener channel (either way round) routes it on every
    /// listener of that item.
    /// </summary>
    [RelayCommand]
    private async Task DragSubmitted(object[] routingItems)
    {
        // Anything other than exactly two routing items is ignored.
        if (routingItems is not [IRoutingItem source, IRoutingItem target])
        {
            return;
        }

        // The drop works in either direction, but any pair that is not one talker cluster and one
        // listener cluster leaves a null here.
        var (talkerItem, listenerItem) = source is MultilistenerCluster ? (target as MultitalkerCluster, source as MultilistenerCluster) : (source as MultitalkerCluster, target as MultilistenerCluster);
        // The target shows whether the last drop on it was refused.
        target.IsDropInvalid = talkerItem is null || listenerItem is null || State != ChannelRoutingState.Normal;
        if (target.IsDropInvalid)
        {
            return;
        }

        // The listener item's index is mapped to the talker item's index on every device of the
        // listener item, from the talker item's first device.
        await Process(() => _channelBasedRoutingService.CreateChannelConnections(
            talkerItem.Devices[0].EntityId,
            listenerItem.Devices.Select(d => d.EntityId),
            new Dictionary<int, int> { [listenerItem.Index] = talkerItem.Index }));
    }

    /// <summary>
    /// Unroutes a listener channel on all its listeners, a talker channel from every selected
    /// listener channel that listens to it, or every listener channel that a listener stream feeds.
    /// </summary>
    [RelayCommand]
    private Task RemoveConnection(IRoutingItem item) => item switch
    {
        MultilistenerCluster listenerItem => Process(() => _channelBasedRoutingService.RemoveChannelConnections(listenerItem.Devices.Select(d => d.EntityId), [listenerItem.Index])),
        MultitalkerCluster talkerItem => RemoveListenerClusters(ChannelConnections.Where(c => IsSameCluster(talkerItem.Clusters[0], c.TalkerCluster))),
        MultilistenerCollapsableStream listenerStream => RemoveListenerClusters(ChannelConnections.Where(c => listenerStream.Streams.Contains(c.Connection.ListenerStream))),
        _ => Task.CompletedTask
    };

    /// <summary>
    /// Only the displayed connections whose talker cluster belongs to the selected talker are
    /// removed.
    /// </summary>
    [RelayCommand]
    private Task DisconnectChannelsFromSelectedTalker() =>
        RemoveListenerClusters(ChannelConnections.Where(c => c.TalkerCluster.Device.EntityId == SelectedTalker?.EntityId));

    /// <summary>
    /// Every displayed connection is removed, whatever talker it comes from.
    /// </summary>
    [RelayCommand]
    private Task DisconnectChannelsFromConnectedTalkers() => RemoveListenerClusters(ChannelConnections);

    private Task RemoveListenerClusters(IEnumerable<ChannelConnection> connections)
    {
        // The connections are read once, at call time, and grouped by listener. For example,
        // connections to listener A on clusters 0, 0 and 2 and to B on cluster 1 give one call for
        // A with [0,2] and one for B with [1], made one after the other.
        var byListener = connections.ToList().GroupBy(c => c.ListenerCluster.Device.EntityId).ToList();
        return Process(async () =>
        {
            foreach (var listener in byListener)
            {
                await _channelBasedRoutingService.RemoveChannelConnections([listener.Key], listener.Select(c => (int)c.ListenerCluster.Index).Distinct());
            }
        });
    }

    private async Task Process(Func<Task> operation)
    {
        // IsProcessing is reset in finally, so it also drops when the operation throws; the
        // exception still reaches the caller.
        IsProcessing = true;
        try
        {
            await operation();
        }
        finally
        {
            IsProcessing = false;
        }
    }

    /// <summary>
    /// Applies a name change to every cluster of a multi-device cluster.
    /// </summary>
    [RelayCommand]
    private async Task ChangeClusterName(NameChangedCommandArgs? args)
    {
        // Only a multi-device cluster with a name that differs from its current one is renamed.
        if (args?.Sender is not MultideviceCluster item || args.Name == item.Name)
        {
            return;
        }

        // All the clusters are renamed together, and the item's own name changes only after every
        // rename completes; if one fails, the name stays.
        await Process(() => Task.WhenAll(item.Clusters.Select(cluster => cluster.ChangeNameHidden(args.Name))));
        item.Name = args.Name;
    }

    /// <summary>
    /// A null item is ignored.
    /// </summary>
    [RelayCommand]
    private void ToggleItem(CollapsableItem? item) => item?.Toggle();

    /// <summary>
    /// The hot key argument is not used; each press flips the filters open or closed.
    /// </summary>
    [RelayCommand]
    private void ToggleFilterOpenHotkey(HotKeyCommandArgs? parameter) => AreFiltersOpen = !AreFiltersOpen;

    /// <summary>
    /// Each tip command hides its tip here at once and records the choice with the teaching tips
    /// service.
    /// </summary>
    [RelayCommand]
    private void TeachingTipCbrStreamsWelcomeDismiss()
    {
        TeachingTipCbrStreamsWelcomeIsVisible = false;
        _teachingTipsService.Dismiss(TeachingTip.CbrStreamsWelcome);
    }

    [RelayCommand]
    private void TeachingTipCbrStreamsWelcomeAccept()
    {
        TeachingTipCbrStreamsWelcomeIsVisible = false;
        _teachingTipsService.Accept(TeachingTip.CbrStreamsWelcome);
    }

    [RelayCommand]
    private void TeachingTipCbrStreamsTalkerChannelDismiss()
    {
        TeachingTipCbrStreamsTalkerChannelIsVisible = false;
        _teachingTipsService.Dismiss(TeachingTip.CbrStreamsTalkerChannel);
    }

    [RelayCommand]
    private void TeachingTipCbrStreamsTalkerChannelAccept()
    {
        TeachingTipCbrStreamsTalkerChannelIsVisible = false;
        _teachingTipsService.Accept(TeachingTip.CbrStreamsTalkerChannel);
    }

    [RelayCommand]
    private void TeachingTipCbrStreamsStreamConnectionDismiss()
    {
        TeachingTipCbrStreamsStreamConnectionIsVisible = false;
        _teachingTipsService.Dismiss(TeachingTip.CbrStreamsStreamConnection);
    }

    [RelayCommand]
    private void TeachingTipCbrStreamsStreamConnectionAccept()
    {
        TeachingTipCbrStreamsStreamConnectionIsVisible = false;
        _teachingTipsService.Accept(TeachingTip.CbrStreamsStreamConnection);
    }

    [RelayCommand]
    private void TeachingTipCbrStreamsListenerChannelAccept()
    {
        TeachingTipCbrStreamsListenerChannelIsVisible = false;
        _teachingTipsService.Accept(TeachingTip.CbrStreamsListenerChannel);
    }
}
