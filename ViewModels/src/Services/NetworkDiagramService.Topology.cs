using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.Counters;
using Model.StreamConnections;
using Model.StreamInfo;
using Model.SystemId;
using ViewModels.Network.Diagram;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services;

/// <summary>
/// The gPTP topology of each AVB interface (index 0 primary, 1 secondary): one diagram entity for
/// every online device that has the interface, linked to its peer along the interface's 802.1AS
/// path towards the grand leader; a clock identity of the path that is no device here becomes a
/// switch. Each streaming connection adds its bandwidth to every link of its way through the tree.
/// </summary>
public partial class NetworkDiagramService : ObservableObject, INetworkDiagramService
{
    /// <summary>
    /// The gPTP values of an interface that change the topology.
    /// </summary>
    private static readonly string[] _topologyProperties = ["AsPath", "GptpGrandLeader", "PropagationDelay"];

    private readonly IFilteredDevicesService _onlineMilanDevicesService;
    private readonly IErrorCountersService _errorCountersService;
    private readonly IStreamConnectionsService _connectionsService;
    private readonly IDispatcherService _dispatcherService;
    private readonly IDeviceSystemService _deviceSystemService;
    private readonly IAnalyticsService _analyticsService;

    private Dictionary<ClockId, DiagramDevice> _primaryDiagramDevices = new();
    private Dictionary<ClockId, DiagramDevice> _secondaryDiagramDevices = new();

    /// <summary>
    /// Counts the rebuilds asked for; a rebuild that is overtaken by a later one is dropped.
    /// </summary>
    private int _rebuildGeneration;

    [ObservableProperty]
    private ErrorType? _selectedErrorType;

    [ObservableProperty]
    private bool _hasInterconnectedNetworkError;

    public NetworkDiagramService(IFilteredDevicesService onlineMilanDevicesService, IErrorCountersService errorCountersService,
        IStreamConnectionsService connectionsService, IDispatcherService dispatcherService, IDeviceSystemService deviceSystemService,
        IAnalyticsService analyticsService)
    {
        _connectionsService = connectionsService;
        _analyticsService = analyticsService;
        _onlineMilanDevicesService = onlineMilanDevicesService;
        _errorCountersService = errorCountersService;
        _dispatcherService = dispatcherService;
        _deviceSystemService = deviceSystemService;

        _onlineMilanDevicesService.DeviceCollectionChanged += (_, _) => RequestRebuild();
        _onlineMilanDevicesService.DevicesUpdated += (_, e) =>
        {
            if (e.IsOneOfPropertiesChanged(_topologyProperties))
            {
                RequestRebuild();
            }
        };
        _connectionsService.OnlineStreamConnectionUpdated += (_, _) => RequestRebuild();
        _errorCountersService.ErrorForEntityChanged += (_, e) =>
        {
            if (e.ErrorType == SelectedErrorType)
            {
                _dispatcherService.EnqueueOnUiThread(UpdateErrorCounters);
            }
        };

        RequestRebuild();
    }

    /// <summary>
    /// A copy: callers may change the dictionary, the devices in it are the service's.
    /// </summary>
    public Dictionary<ClockId, DiagramDevice> PrimaryDiagramDevices => new(_primaryDiagramDevices);

    public Dictionary<ClockId, DiagramDevice> SecondaryDiagramDevices => new(_secondaryDiagramDevices);

    partial void OnSelectedErrorTypeChanged(ErrorType? value) => UpdateErrorCounters();

    private void RequestRebuild()
    {
        int generation = Interlocked.Increment(ref _rebuildGeneration);
        _dispatcherService.EnqueueOnUiThread(() => _ = RebuildAsync(generation));
    }

    /// <summary>
    /// Builds both interfaces' diagrams anew from the online devices and replaces the old ones,
    /// whose entities stop following their devices.
    /// </summary>
    private async Task RebuildAsync(int generation)
    {
        IReadOnlyList<IDevice> devices = _onlineMilanDevicesService.GetDevices();
        var primary = await BuildDiagramAsync(devices, 0, new Dictionary<ClockId, DiagramDevice>());
        var secondary = await BuildDiagramAsync(devices, 1, primary);
        if (generation != _rebuildGeneration)
        {
            CleanUp(primary.Values.Concat(secondary.Values));
            return;
        }

        UnsubscribeDiagramDevices();
        _primaryDiagramDevices = primary;
        _secondaryDiagramDevices = secondary;
        UpdateErrorCounters();
        if (primary.Count > 0)
        {
            CollectNetworkConnectionsPerPort();
        }
        HasInterconnectedNetworkError = primary.Values.Concat(secondary.Values).Any(device => device.Interconnected);
        OnPropertyChanged(nameof(PrimaryDiagramDevices));
        OnPropertyChanged(nameof(SecondaryDiagramDevices));
    }

    private async Task<Dictionary<ClockId, DiagramDevice>> BuildDiagramAsync(IReadOnlyList<IDevice> devices, ushort avbInterfaceIndex,
        Dictionary<ClockId, DiagramDevice> devicesOnOtherInterface)
    {
        var diagramDevices = new Dictionary<ClockId, DiagramDevice>();
        var entities = new List<DiagramEntity>();
        foreach (IDevice device in devices.Where(device => device.AvbInterfaces.ContainsKey(avbInterfaceIndex)))
        {
            DiagramEntity entity = device switch
            {
                { IsTalker: true, IsListener: true } => new DiagramTalkerListener(device, avbInterfaceIndex, _deviceSystemService),
                { IsTalker: true } => new DiagramTalker(device, avbInterfaceIndex, _deviceSystemService),
                _ => new DiagramListener(device, avbInterfaceIndex, _deviceSystemService),
            };
            diagramDevices[entity.ClockIdentity] = entity;
            entities.Add(entity);
        }

        foreach (DiagramEntity entity in entities)
        {
            // The path runs from the grand leader to the device; its peer is the last identity
            // before its own.
            List<ClockId> asPath = [.. entity.LastAsPath];
            int peerIndex = asPath.Count > 0 && asPath[^1] == entity.ClockIdentity ? asPath.Count - 2 : asPath.Count - 1;
            entity.Peer = await GetPeerOrCreateSwitchAsync(asPath, peerIndex, diagramDevices, devicesOnOtherInterface);
        }

        // Every device is a neighbour of its peer, switches included.
        foreach (DiagramDevice diagramDevice in diagramDevices.Values.ToList())
        {
            if (diagramDevice.Peer is { } peer)
            {
                diagramDevices.TryAdd(peer.ClockIdentity, peer);
                diagramDevice.AddNeighbor(peer);
            }
        }

        AddBandwidth(entities, avbInterfaceIndex);
        return diagramDevices;
    }

    /// <summary>
    /// A streaming connection of this interface goes up from its talker towards the grand leader
    /// to the first device that the listener's way up also passes, and down from there to the
    /// listener; every link on the way carries it.
    /// </summary>
    private void AddBandwidth(List<DiagramEntity> entities, ushort avbInterfaceIndex)
    {
        foreach (OnlineStreamConnection connection in _connectionsService.GetOnlineStreamConnections()
                     .Where(connection => connection.IsStreaming && connection.AvbInterface == avbInterfaceIndex))
        {
            DiagramEntity? source = entities.FirstOrDefault(entity => entity.EntityId == connection.Talker.EntityId);
            DiagramEntity? destination = entities.FirstOrDefault(entity => entity.EntityId == connection.Listener.EntityId);
            if (source is null || destination is null || connection.TalkerStream is not { } talkerStream)
            {
                continue;
            }

            List<DiagramDevice> up = WayToGrandLeader(source);
            List<DiagramDevice> down = WayToGrandLeader(destination);
            DiagramDevice? common = up.FirstOrDefault(device => down.Any(other => ReferenceEquals(other, device)));
            if (common is null)
            {
                continue;
            }

            List<DiagramDevice> route = [.. up.TakeWhile(device => !ReferenceEquals(device, common)), common,
                .. down.TakeWhile(device => !ReferenceEquals(device, common)).Reverse()];
            StreamingFormat format = talkerStream.CurrentFormat;
            for (int i = 0; i + 1 < route.Count; i++)
            {
                route[i].AddConnection(route[i + 1], connection.Core, source, destination, format);
            }
        }
    }

    private static List<DiagramDevice> WayToGrandLeader(DiagramDevice device)
    {
        var way = new List<DiagramDevice>();
        for (DiagramDevice? current = device; current is not null && !way.Any(known => ReferenceEquals(known, current)); current = current.Peer)
        {
            way.Add(current);
        }

        return way;
    }

    /// <summary>
    /// A switch is named after the vendor of a device here whose interface has its clock
    /// identity; for any other clock identity the vendor is unknown.
    /// </summary>
    private Task<string?> MapClockIdentityToVendorName(ClockId clockId) =>
        Task.FromResult(_onlineMilanDevicesService.GetDevices()
            .FirstOrDefault(device => device.AvbInterfaces.Values.Any(avbInterface => avbInterface.ClockIdentity == clockId))?.Vendor);

    /// <summary>
    /// Each entity shows the count of the selected error type on its interface.
    /// </summary>
    private void SetErrorCounters(Dictionary<ClockId, DiagramDevice> devices, ErrorContext context)
    {
        foreach (DiagramEntity entity in devices.Values.OfType<DiagramEntity>())
        {
            entity.InterfaceErrorCounter = SelectedErrorType is { } errorType
                ? _errorCountersService.GetErrorCounterForEntity(entity.EntityId, errorType, context)
                : 0;
        }
    }

    private static void CleanUp(IEnumerable<DiagramDevice> devices)
    {
        foreach (DiagramEntity entity in devices.OfType<DiagramEntity>().Distinct())
        {
            entity.Cleanup();
        }
    }
}
