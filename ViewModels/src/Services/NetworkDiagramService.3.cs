using Model.Controller;
using Model.Counters;
using Model.StreamConnections;
using Model.StreamInfo;
using ViewModels.Network;
using ViewModels.Network.Diagram;
using ViewModels.Services.Interfaces;
using Model.SystemId;
using CommunityToolkit.Mvvm.ComponentModel;
using Model.OnlineMode;

namespace ViewModels.Services
{
    public partial class NetworkDiagramService : ObservableObject, INetworkDiagramService
    {
        /// <summary>
        /// Finds the paths between.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="destination">The destination.</param>
        /// <returns>The stack of devices such that the stack begins with a non-interconnected device
        /// if one exists, and this can reach the destination. It ends with the device coming before
        /// the destination on the path.</returns>
        /// <remarks>
        /// Potential routes that are no longer than one switch in the chain are exclusively considered,
        /// but should adequately represent all viable routes.
        /// </remarks>
        private static Stack<Tuple<DiagramDevice, List<DiagramDevice>>> FindPathsBetween(
            Dictionary<ClockId, DiagramDevice> graph, DiagramDevice destination)
        {
            // Selection prefers the first device, in dictionary order, that is neither the
            // destination nor interconnected. When the destination is itself interconnected the
            // loop stops at the first other device and leaves the choice to the fallback below.
            DiagramDevice? source = null;

            // Choose a talker first to try, but fallback to any non-interconnected device, or any device.
            foreach (var diagramDevice in graph)
            {
                // Skip self
                if (diagramDevice.Value == destination)
                {
                    // The destination can never be its own source, so it is skipped before any
                    // other test.
                    continue;
                }

                // Target device already interconnected
                if (destination.Interconnected)
                {
                    // An interconnected destination ends the search with source still null, so the
                    // arbitrary pick below always decides in that case.
                    break;
                }

                // Potential source device already interconnected
                if (diagramDevice.Value.Interconnected)
                {
                    continue;
                }

                source = diagramDevice.Value;
                break;
            }

            // Must all be interconnected, so pick one arbitrarily
            if (source == null)
            {
                // This is reached when every other device is interconnected or the destination is
                // interconnected. It takes the first device that is not the destination, in
                // dictionary order.
                source = graph.Values.FirstOrDefault(device => device != destination);
            }

            // With no other device there is no route to find.
            if (source == null)
            {
                return [];
            }

            // Check for Cycle
            HashSet<DiagramDevice> visited = [];
            Stack<Tuple<DiagramDevice, List<DiagramDevice>>> stack = [];
            // Each stack entry carries its own path list. Neighbours below are pushed with a copy
            // of the path, so one branch never appends into another branch's route.
            stack.Push(new Tuple<DiagramDevice, List<DiagramDevice>>(source!, []));
            while (stack.Count > 0)
            {
                var dequeued = stack.Pop();
                DiagramDevice current = dequeued.Item1;
                var path = dequeued.Item2;
                // The path always ends with the node being examined, including the destination
                // once it is popped.
                path.Add(current);

                if (ReferenceEquals(current, destination))
                {
                    // The result has one entry per node before the destination, paired with the
                    // nodes that precede it. For the route A, B, C with C as destination, the
                    // entries are (A, []) and (B, [A]). The Stack constructor pushes them in
                    // order, so B is popped first.
                    return new Stack<Tuple<DiagramDevice, List<DiagramDevice>>>(
                        path.Where((_, routeIndex) => routeIndex < path.Count - 1).Select(pathNode =>
                            new Tuple<DiagramDevice, List<DiagramDevice>>(pathNode, [.. path.TakeWhile(p => p != pathNode)])));
                }

                // The destination test runs before the visited check, so reaching the destination
                // through any branch returns at once. Other nodes are expanded only on their first
                // pop.
                if (!visited.Add(current))
                {
                    continue;
                }

                // Include potential paths only one switch later.
                switch (current.Interconnected)
                {
                    // Non-interconnected devices are expanded through every unvisited neighbour.
                    case false:
                        {
                            foreach (var neighbor in current.Neighbors.Where(neighbor => !visited.Contains(neighbor)))
                            {
                                stack.Push(new Tuple<DiagramDevice, List<DiagramDevice>>((DiagramDevice)neighbor, [..path]));
                            }
                        }
                        break;
                    // An interconnected device is expanded only when it is a direct neighbour of
                    // the destination. Any other interconnected device is a dead end, which limits
                    // routes to a single switch before the destination.
                    case true when destination.Neighbors.Any(neighbor => neighbor == current):
                        {
                            foreach (var neighbor in current.Neighbors.Where(neighbor => !visited.Contains(neighbor)))
                            {
                                stack.Push(new Tuple<DiagramDevice, List<DiagramDevice>>((DiagramDevice)neighbor, [.. path]));
                            }
                        }
                        break;
                }
            }

            // An empty stack means the destination could not be reached under the one-switch rule,
            // and callers then draw no highlighted path.
            return [];
        }

        /// <summary>
        /// Initializes the ptp grandmaster for the graph if one exists.
        /// </summary>
        /// <param name="graph">The graph.</param>
        private void InitializeGrandmaster(Dictionary<ClockId, DiagramDevice> graph)
        {
            // Bail out if it's already configured.
            bool foundGrandmaster = (from clockId in HandledPtpGrandmasters
                                     let indexDiagramDevice = graph[clockId]
                                     where indexDiagramDevice != null!
                                     let diagramDevice = (IDiagramDevice)indexDiagramDevice
                                     select diagramDevice.IsPtpGrandLeader).Any(isGrandLeader => isGrandLeader);
            // If any already handled grandmaster in the graph is flagged, the current choice is
            // kept and no other device is promoted.
            if (foundGrandmaster)
            {
                return;
            }

            // Choose the first device in the config's priority list that is in our current active discovered device collection.
            foreach (var offlineDevice in _configurationService.OfflineDevices.OrderBy(device => device.PtpPriority1))
            {
                if (!_onlineMilanDevicesService.Devices.TryGetValue(offlineDevice.ClockId, out var filteredDevice))
                {
                    continue;
                }

                // This device is potentially a grandmaster, so configure accordingly.
                var grandmaster = (IDiagramDevice)graph[filteredDevice.ClockId];
                grandmaster.IsPtpGrandLeader = true;
                // At most one device is flagged on each call.
                break;
            }
        }

        public Dictionary<ClockId, DiagramDevice> PrimaryDiagramDevices { get; private set; } = [];

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkDiagramService"/> class.
        /// </summary>
        /// <param name="onlineMilanDevicesService">The online milan devices service.</param>
        /// <param name="errorCountersService">The error counters service.</param>
        /// <param name="connectionsService">The connections service.</param>
        /// <param name="dispatcherService">The dispatcher service.</param>
        /// <param name="deviceSystemService">The device system service</param>
        /// <param name="logger">The logger</param>
        /// <param name="operationModeService">The operation mode service</param>
        /// <param name="configurationService">The configuration service</param>
        public NetworkDiagramService(IFilteredDevicesService onlineMilanDevicesService, IErrorCountersService errorCountersService, IStreamConnectionsService connectionsService,
            IConfigurationFileService configurationService,
            IDispatcherService dispatcherService, IDeviceSystemService deviceSystemService, ILog logger, IOperationModeService operationModeService)
        {
            _onlineMilanDevicesService = onlineMilanDevicesService;
            _errorCountersService = errorCountersService;
            _connectionsService = connectionsService;
            _dispatcherService = dispatcherService;
            _deviceSystemService = deviceSystemService;
            _configurationService = configurationService;
            Logger = logger;
            // Mode changes are observed for the whole lifetime of the service. The device, error
            // and connection events are attached only through Subscribe.
            operationModeService.OperationModeChanged += OnOperationModeChanged;
        }

        /// <summary>
        /// Handles a change of the operation mode.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="OperationModeChangedEventArgs"/>.</param>
        private void OnOperationModeChanged(object? sender, OperationModeChangedEventArgs e)
        {
            HandleSubscription(e.NewState);
        }

        /// <summary>
        /// C# events keep duplicate handlers, so calling this twice without Unsubscribe would run
        /// each rebuild twice per event.
        /// </summary>
        public void Subscribe()
        {
            _onlineMilanDevicesService.DevicesUpdated += OnlineMilanDevicesUpdated;
            _onlineMilanDevicesService.DeviceCollectionChanged += OnlineMilanDeviceCollectionChanged;
            _errorCountersService.ErrorForEntityChanged += ErrorForEntityChanged;
            _connectionsService.OnlineStreamConnectionUpdated += OnlineStreamConnectionChanged;
        }

        public void Unsubscribe()
        {
            _onlineMilanDevicesService.DevicesUpdated -= OnlineMilanDevicesUpdated;
            _onlineMilanDevicesService.DeviceCollectionChanged -= OnlineMilanDeviceCollectionChanged;
            _errorCountersService.ErrorForEntityChanged -= ErrorForEntityChanged;
            _connectionsService.OnlineStreamConnectionUpdated -= OnlineStreamConnectionChanged;
        }

        /// <summary>Creates a source to sink "diagram link" that represents the source and sink device.</summary>
        /// <param name="source">The source entity.</param>
        /// <param name="sink">The sink entity.</param>
        /// <param name="connection">The connection as reported by the LD testing software that specifies a source and sink.</param>
        private static void CreateSourceToSinkLink(List<ClockId> path, IAvbOutputStream sourceStream, int routeIndex, DiagramDevice source, DiagramDevice sink,
            StreamingFormat streamingFormat, OnlineStreamConnection connection, Dictionary<ClockId, DiagramDevice> diagramDevices)
        {
            // This method returns early when the source is not a node of this graph or cannot act
            // as an entity.
            DiagramEntity? sourceEntity = diagramDevices.Values.FirstOrDefault(device => device == source) as DiagramEntity;
            if (sourceEntity is null)
            {
                return;
            }

            // Streams with no bandwidth in their current format add neither paths nor bandwidth.
            if (sourceStream.CurrentFormat.Bandwidth == 0)
            {
                return;
            }

            // The internal switch is set only once, to the hop after routeIndex. For example, path
            // [X, Y, Z] at routeIndex 0 stores Y. The last hop has no successor, so it sets
            // nothing.
            if (routeIndex < path.Count - 1 && sourceEntity.InternalSwitchClockId == ClockId.Zero)
            {
                sourceEntity.InternalSwitchClockId = path[routeIndex+1];
            }

            // On the top level (non-Envoy) with bidirectional connections, we only need to consider one direction for bandwidth, or else
            // we'll have double bandwidth.
            bool addBandwidth = true;
            // Only top-level entities apply the one-direction rule. Nested entities always add
            // bandwidth.
            if (sourceEntity.Parent == null)
            {
                var sinkDevice = diagramDevices.Values.FirstOrDefault(device => ReferenceEquals(device, sink));
                // Bandwidth is counted only when sink and source list each other as neighbours.
                // Any other pairing clears the flag.
                if (!(sinkDevice != null && sinkDevice.Neighbors.Contains(source) && source.Neighbors.Contains(sink)))
                {
                    addBandwidth = false;
                }
            }

            // Sources internal to an interconnected device only need critical path information.
            if (connection.IsCriticalPath(streamingFormat.FormatType) || !source.Interconnected)
            {
                // Critical paths are recorded even when the bandwidth flag is off, so the path
                // stays visible without counting the bandwidth twice.
                sourceEntity.AddCriticalPath(connection, sink);
                if (addBandwidth)
                {
                    // This is more efficient than adding bandwidth progressively as we stick bandwidth requirements directly on the
                    // source device, rather than keeping a cumulative total for the ports that were spun out. Also, no minus one over bits/sec.
                    sink.AddUploadBandwidth(connection.Core, source);
                }
            }
            else
            {
                // Non-critical paths from interconnected sources are kept apart as interconnect
                // paths and add no bandwidth.
                sourceEntity.AddInterconnectPath(connection, sink);
            }
        }

        /// <summary>
        /// Gets the configuration with the associated <see cref="ClockId"/>. Does not load this configuration.
        /// </summary>
        /// <param name="clockId">The <see cref="ClockId"/> of the device.</param>
        /// <returns>The device configuration object, or <see langword="null" /> if none exists.</returns>
        /// <remarks>
        /// This simply wraps the <see cref="IConfigurationFileService"/> class, and is used internally to create connections and
        /// the diagram.
        /// </remarks>
        private NamedApplicationConfiguration? GetConfiguration(ClockId clockId)
        {
            // The first stored configuration with this clock id wins when more than one matches.
            return _configurationService.OfflineDevices.FirstOrDefault(device => device.ClockId == clockId);
        }

        /// <summary>
        /// Gets the configuration with the associated <see cref="ClockId"/>. Does not load this configuration.
        /// </summary>
        /// <param name="clockId">The <see cref="ClockId"/> of the device.</param>
        /// <returns>The device configuration object, or <see langword="null" /> if none exists.</returns>
        /// <remarks>
        /// This simply wraps the <see cref="IConfigurationFileService"/> class, and is used internally to create connections and
        /// the diagram.
        /// </remarks>
        private NamedApplicationConfiguration? GetConfiguration(ClockId? clockId)
        {
            // A missing clock id gives no configuration instead of a lookup.
            return clockId == null ? (NamedApplicationConfiguration?)null : GetConfiguration(clockId.Value);
        }

        /// <summary>
        /// Handles a device changing its connections.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="OnlineStreamConnectionUpdatedEventArgs"/>.</param>
        private void OnlineStreamConnectionChanged(object? sender, OnlineStreamConnectionUpdatedEventArgs args)
        {
            // The graph is replaced on the UI thread. The event's connection is captured now but
            // applied later against whatever graph is current then.
            _dispatcherService.EnqueueOnUiThread(() => PrimaryDiagramDevices = UpdateNetwork(PrimaryDiagramDevices, args.Value));
        }

        /// <summary>
        /// Handles errors for entity change.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ErrorForEntityChangedEventArgs"/> instance containing the event data.</param>
        private void ErrorForEntityChanged(object? sender, ErrorForEntityChangedEventArgs e)
        {
            // Device errors go to the node whose clock id matches. An id with no node is ignored.
            if (e.Entity is ClockId id)
            {
                // Only the device can have errors, and all the devices should be in the graph.
                DiagramDevice? device = PrimaryDiagramDevices.Values.FirstOrDefault(entity => entity.ClockId == id);
                device?.ErrorsOccurred(_deviceSystemService, e.Contexts);
            }
            else if (e.Entity is IStream stream)
            {
                // Only binary connections can have errors, but it's hard to look up neatly in the graph. Start from the device
                // endpoints and follow the path along, and add the stream errors.
                foreach (var pair in PrimaryDiagramDevices)
                {
                    // Every device holding the stream is walked, so a stream seen by several
                    // devices gets errors along each of their paths.
                    var diagramDevice = (IDiagramDevice) pair.Value;
                    if (!diagramDevice.Connections.TryGetValue(stream, out var connection))
                    {
                        continue;
                    }

                    // Found the device
                    var device = pair.Value;

                    // Hops are taken in path key order, and hops missing from the graph are
                    // skipped. Each error is attached to the link between consecutive present
                    // devices.
                    foreach (var clockId in connection.Paths.Keys.Where(nextHop => PrimaryDiagramDevices.ContainsKey(nextHop)))
                    {
                        var nextDevice = PrimaryDiagramDevices[clockId];
                        device.AddStreamErrors(connection.Core, nextDevice, e.Contexts);
                        device = nextDevice;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the discovery of a new device.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="DeviceCollectionChangedEventArgs" />.</param>
        private void OnlineMilanDeviceCollectionChanged(object? sender, DeviceCollectionChangedEventArgs args)
        {
            // Only additions trigger a rebuild, so removed devices stay drawn until another
            // rebuild runs.
            if (args.Reason == DeviceCollectionChangedReason.Added)
            {
                _dispatcherService.EnqueueOnUiThread(() => PrimaryDiagramDevices = RebuildNetwork(_configurationService.OfflineDevices, _onlineMilanDevicesService.Devices.Values,
                    _connectionsService.Connections.Values, _errorCountersService.Counters, PrimaryDiagramDevices, _deviceSystemService));
            }
            // Otherwise it's a removal, which we ignore.
        }

        /// <summary>
        /// Handles the updating of the core device fields that are gathered from
        /// an enumeration on the network.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="DevicesUpdatedEventArgs" />.</param>
        private void OnlineMilanDevicesUpdated(object? sender, DevicesUpdatedEventArgs args)
        {
            // Every update triggers a full rebuild from the latest devices, connections and
            // counters.
            _dispatcherService.EnqueueOnUiThread(() => PrimaryDiagramDevices = RebuildNetwork(_configurationService.OfflineDevices, _onlineMilanDevicesService.Devices.Values,
                _connectionsService.Connections.Values, _errorCountersService.Counters, PrimaryDiagramDevices, _deviceSystemService));
        }

        /// <summary>Creates the links after adding the devices.</summary>
        /// <typeparam name="TDevice">The device</typeparam>
        /// <param name="configurations">The configurations.</param>
        /// <param name="devices">The devices</param>
        /// <param name="connections">The connections</param>
        /// <param name="errorStatuses">The device error statuses</param>
        /// <param name="diagramDevices">The devices to use for the graph visualization.</param>
        /// <param name="deviceSystemService">The device system type</param>
        private Dictionary<ClockId, DiagramDevice> RebuildNetwork<TDevice>(
            ICollection<NamedApplicationConfiguration> configurations, ICollection<TDevice> devices,
            ICollection<OnlineStreamConnection> connections,
            IDictionary<ErrorContext, ErrorCount> errorStatuses, Dictionary<ClockId, DiagramDevice> diagramDevices, 
            IDeviceSystemService deviceSystemService)
            where TDevice : class, IDevice
        {
            // Configurations are required. An empty collection is accepted but skips every step
            // that needs a configuration.
            ArgumentNullException.ThrowIfNull(configurations);

            // Redraw the devices, no need to validate. Copy to a new container
            // so that we no longer have a reference to a pre-existing collection, which
            // is a stale reference for the entity lists.
            var tempGraph = diagramDevices.ToDictionary(pair => pair.Key, pair => UpdateEntity(devices, pair.Value));

            // Redrawing devices may have loaded new configurations not in the graph.
            foreach (var milanDevice in devices)
            {
                // Devices already in the graph keep their existing node. Only newly discovered
                // ones get a node here.
                if (diagramDevices.TryGetValue(milanDevice.ClockId, out _))
                {
                    continue;
                }
                // First throws when a device reports no AVB interface, so every new device must
                // have at least one.
                tempGraph[milanDevice.ClockId] = PopulateObjectMembers(milanDevice, milanDevice.AvbInterfaces.Keys.First());
            }

            // Redraw the connections, no need to validate. The device first.
            foreach (var device in devices)
            {
                if (!tempGraph.TryGetValue(device.ClockId, out var diagramDevice) || diagramDevice == null)
                {
                    continue;
                }

                var errorStatus = errorStatuses.FirstOrDefault(c => c.Key.Entity is not null && Equals(c.Key.Entity, diagramDevice.ClockId)).Value.Status;
                // Error state is applied here and again in the link pass below, so both passes see
                // current counters.
                diagramDevice.ErrorsOccurred(deviceSystemService, errorStatus);

                // Reset initially
                diagramDevice.UploadBandwidth.Clear();
                diagramDevice.Neighbors.Clear();

                foreach (var pair in diagramDevice.InputConnections)
                {
                    OnlineStreamConnection? connection =
                        connections.FirstOrDefault(
                            connection => ((IStream)connection).Equals((IStream)pair.Value.Core));
                    if (connection == null)
                    {
                        continue;
                    }
                    // The stored connection takes the core of the freshly reported connection with
                    // the same stream. Streams no longer reported keep their old core.
                    pair.Value.ReplaceCore(connection);
                    pair.Value.WarmErrors = errorStatuses.FirstOrDefault(c => c.Key.Entity is not null && c.Key.Entity.Equals(pair.Value.Core)).Value.Status;
                }
                foreach (var pair in diagramDevice.OutputConnections)
                {
                    OnlineStreamConnection? connection =
                        connections.FirstOrDefault(
                            connection => ((IStream)connection).Equals((IStream)pair.Value.Core));
                    if (connection == null)
                    {
                        continue;
                    }
                    pair.Value.ReplaceCore(connection);
                    pair.Value.WarmErrors = errorStatuses.FirstOrDefault(c => c.Key.Entity is not null && c.Key.Entity.Equals(pair.Value.Core)).Value.Status;
                }
                // Attempt to scope traversal given the discovered devices only
                foreach (var additional in diagramDevice.AdditionalListenerClockIds.Where(id => PrimaryDiagramDevices.ContainsKey(id) && id != null))
                {
                    foreach (var paired in additional.Value.Where(streamId => streamId != null).Select(streamId => configurations.FirstOrDefault(c => c.ClockId == streamId)))
                    {
                        if (paired == null)
                        {
                            continue;
                        }
                        // Only the first AAF mapping of the paired configuration is used.
                        // Configurations without one are skipped.
                        var index = paired.Mappings.FirstOrDefault(map => map.AudioFormat == StreamingFormat.FormatTypeEnum.Aaf);
                        if (index == null)
                        {
                            continue;
                        }
                        OnlineStreamConnection? connection =
                            connections.FirstOrDefault(connection => ((IStream)connection).Equals(index.Value.Stream));
                        if (connection == null)
                        {
                            continue;
                        }

                        // shallow copy
                        OnlineStreamConnection copy = new(connection);
                        // The stream position is cast to uint, so it is expected to be
                        // non-negative.
                        copy.MergeInFormat((uint)index.Value.StreamPosition,  index.Value.AudioFormat, index.Value.StreamFormat);
                        copy.WarmErrors = errorStatuses.FirstOrDefault(c => c.Key.Entity is not null && c.Key.Entity.Equals(connection)).Value.Status;
                        diagramDevice.AddAdditionalConnection(copy);
                    }
                }
                foreach (var additional in diagramDevice.AdditionalTalkerClockIds.Where(id => PrimaryDiagramDevices.ContainsKey(id) && id != null))
                {
                    foreach (var paired in additional.Value.Where(streamId => streamId != null).Select(streamId => configurations.FirstOrDefault(c => c.ClockId == streamId)))
                    {
                        if (paired == null)
                        {
                            continue;
                        }
                        var index = paired.Mappings.FirstOrDefault(map => map.AudioFormat == StreamingFormat.FormatTypeEnum.Aaf);
                        if (index == null)
                        {
                            continue;
                        }
                        OnlineStreamConnection? connection =
                            connections.FirstOrDefault(connection => ((IStream)connection).Equals(index.Value.Stream));
                        if (connection == null)
                        {
                            continue;
                        }

                        // shallow copy
                        OnlineStreamConnection copy = new(connection);
                        // The talker side adds its copy without merging a format.
                        copy.WarmErrors = errorStatuses.FirstOrDefault(c => c.Key.Entity is not null && c.Key.Entity.Equals(connection)).Value.Status;
                        diagramDevice.AddAdditionalConnection(copy);
                    }
                }
            }

            // Recreate graph with connections populated
            var graph = new Dictionary<ClockId, DiagramDevice>(tempGraph);
            foreach (var device in devices)
            {
                if (!tempGraph.TryGetValue(device.ClockId, out var diagramDevice) || diagramDevice == null)
                {
                    continue;
                }

                var errorStatus = errorStatuses.FirstOrDefault(c => c.Key.Entity is not null && c.Key.Entity.Equals(diagramDevice.ClockId)).Value.Status;
                diagramDevice.ErrorsOccurred(deviceSystemService, errorStatus);

                foreach (var neighbor in device.AvbInterfaces.Values.Where(avbInterface => avbInterface.Peer != null).Select(avbInterface => avbInterface.Peer).Where(neighbor => neighbor?.ParentDevice != null))
                {
                    if (neighbor == null)
                    {
                        continue;
                    }
                    // The indexer throws if a peer's parent device has no node, so every peer
                    // device must already be in the graph.
                    var neighborDevice = tempGraph[neighbor.ParentDevice.ClockId];
                    if (neighborDevice == null)
                    {
                        continue;
                    }
                    var configuration1 = configurations.FirstOrDefault(c => c.ClockId == device.ClockId);
                    var configuration2 = configurations.FirstOrDefault(c => c.ClockId == neighborDevice.ClockId);
                    // A link is drawn only when both ends have a stored configuration. Without
                    // one, the neighbour and its range are not set.
                    if (configuration1 == null || configuration2 == null)
                    {
                        continue;
                    }
                    diagramDevice.Neighbors.Add(neighborDevice);
                    diagramDevice.SetSourceRange(configuration1, neighborDevice, configuration2);
                    var tempDevice = diagramDevice;
                    // The local copy pins the current node for the nested function, which is
                    // called only within this iteration.
                    void SetStatus(IStream stream)
                    {
                        // Can throw if a stream hasn't been reported by an LD testing computer as running on the device.
                        if (!tempDevice.Connections.TryGetValue(stream, out var connection))
                        {
                            return;
                        }
                        var failedStreamIds = tempDevice.GetFailedStreamIds(deviceSystemService).ToArray();
                        // Router inter-connection status are status with failed stream IDs included to apply the error overall.
                        foreach (var innerepKey in tempDevice.InputRouterConnections.Where(inC => inC.Value.Core.StreamId == connection.Core.StreamId && inC.Key == ((IStream)connection.Core).StreamId && ((IEntityModel)tempDevice.InputRouterConnections.First(x => x.Value.Core.StreamId == connection.Core.StreamId).Value.Core.TalkerClockId!).ClockId == ((IEntityModel)device.ClockId).ClockId && ((IEntityModel)tempDevice.InputRouterConnections.First(x => x.Value.Core.StreamId == connection.Core.StreamId).Value.Core.ListenerClockId!).ClockId == ((IEntityModel)device.ClockId).ClockId).Select(inC => inC.Value.Core.StreamId))
                        {
                            tempDevice.InputRouterConnections[innerepKey].WarmErrors = errorStatuses.FirstOrDefault(c => c.Key.Entity is not null && c.Key.Entity.Equals(connection.Core)).Value.Status;
                        }
                        foreach (var outerepKey in tempDevice.OutputRouterConnections.Where(inC => inC.Value.Core.StreamId == connection.Core.StreamId && inC.Key == ((IStream)connection.Core).StreamId && ((IEntityModel)tempDevice.OutputRouterConnections.First(x => x.Value.Core.StreamId == connection.Core.StreamId).Value.Core.TalkerClockId!).ClockId == ((IEntityModel)device.ClockId).ClockId && ((IEntityModel)tempDevice.OutputRouterConnections.First(x => x.Value.Core.StreamId == connection.Core.StreamId).Value.Core.ListenerClockId!).ClockId == ((IEntityModel)device.ClockId).ClockId).Select(inC => inC.Value.Core.StreamId))
                        {
                            tempDevice.OutputRouterConnections[outerepKey].WarmErrors = errorStatuses.FirstOrDefault(c => c.Key.Entity is not null && c.Key.Entity.Equals(connection.Core)).Value.Status;
                        }

                        var normalStatus = errorStatuses.FirstOrDefault(c => c.Key.Entity is not null && c.Key.Entity.Equals(connection.Core)).Value.Status;
                        // Without failed streams the counter status is used as it is.
                        if (failedStreamIds.Length == 0)
                        {
                            connection.WarmErrors = normalStatus;
                        }
                        else
                        {
                            // Only the stream whose id is among the failed ones gets the Failure
                            // flag. Streams that merely share its link keep their counter status.
                            if (failedStreamIds.Select(c => c.StreamId.EntityId).Contains((ulong)connection.Core.StreamId))
                            {
                                // This is a failure
                                connection.WarmErrors = normalStatus | Status.Failure;
                            }
                            else
                            {
                                // This is not the failed stream, it's only implicated by the failure of another stream as they share a link.
                                connection.WarmErrors = normalStatus;
                            }
                        }
                    }
                    // Statuses are applied to the neighbour's controlled streams and to this
                    // device's own streams that it does not control, so no controlled stream is
                    // set twice from this side.
                    foreach (var tkey in neighborDevice.ControlledStreams.Keys)
                    {
                        SetStatus(tkey);
                    }
                    foreach (var lkey in diagramDevice.InputConnections.Keys.Where(lkey => !diagramDevice.ControlledStreams.ContainsKey(lkey)))
                    {
                        SetStatus(lkey);
                    }
                    foreach (var okey in diagramDevice.OutputConnections.Keys.Where(okey => !diagramDevice.ControlledStreams.ContainsKey(okey)))
                    {
                        SetStatus(okey);
                    }
                }

                // Keep it simple to understand
                foreach (var @switch in diagramDevice.SwitchConfigurations)
                {
                    // Switch errors come from this device's own configuration and are skipped when
                    // it has none.
                    configurations.FirstOrDefault(c => c.ClockId == device.ClockId)?.SetSwitchErrors(@switch.Key, diagramDevice);
                }

                // We need to look past the direct neighborhood for interconnected devices
                switch (diagramDevice.Interconnected)
                {
                    case true:
                        {
                            // The interconnected device is also added as its own neighbour.
                            graph[device.ClockId].Neighbors.Add(tempGraph[device.ClockId]);

                            // An interconnected device is linked to every other configured device
                            // in the graph, not only to its physical peers.
                            foreach (var pair in tempGraph)
                            {
                                if (pair.Key == device.ClockId)
                                {
                                    continue;
                                }
                                if (pair.Value == null)
                                {
                                    continue;
                                }
                                // Both ends need a configuration for the link and its ranges to be
                                // set.
                                var configuration1 = configurations.FirstOrDefault(c => c.ClockId == device.ClockId);
                                var configuration2 = configurations.FirstOrDefault(c => c.ClockId == pair.Value.ClockId);
                                if (configuration1 == null || configuration2 == null)
                                {
                                    continue;
                                }

                                // Redundant
                                graph[device.ClockId].Neighbors.Add(tempGraph[pair.Value.ClockId]);

                                // Ranges are set in both directions: each configuration supplies
                                // the other side's source range and its own destination range.
                                diagramDevice.SetSourceRange(configuration1, tempGraph[device.ClockId], tempGraph[pair.Value.ClockId]);
                                diagramDevice.SetDestinationRange(configuration2, tempGraph[device.ClockId]);
                                tempGraph[device.ClockId].Neighbors.Add(tempGraph[pair.Value.ClockId]);
                                tempGraph[device.ClockId].SetSourceRange(configuration2, tempGraph[pair.Value.ClockId], tempGraph[device.ClockId]);
                                tempGraph[device.ClockId].SetDestinationRange(configuration1, tempGraph[device.ClockId]);
                            }
                            break;
                        }
                    // Otherwise tell the domain manager it needs to expect a device in its external range.
                    default:
                        {
                            // Make sure it has the links, so that it can know it is interconnected
                            foreach (var neighbor in device.AvbInterfaces.Values)
                            {
                                var parent = tempGraph[device.ClockId];
                                if (parent == null)
                                {
                                    continue;
                                }
                                // The device does have a connection
                                if (neighbor.Peer == null)
                                {
                                    continue;
                                }
                                // The indexer throws if a peer's parent device has no node.
                                var peer = tempGraph[neighbor.Peer.ParentDevice.ClockId!];
                                if (peer == null)
                                {
                                    continue;
                                }

                                // Double-check
                                if (!parent.Neighbors.Contains(peer))
                                {
                                    continue;
                                }

                                var configuration = configurations.FirstOrDefault(c => c.ClockId == device.ClockId);
                                
                                // The peer and its components are collected so that a control
                                // device nested inside the peer also matches.
                                var clockIds = new SynchronizedCollection<ClockId>(peer.EnumerateComponents().Select(c => c.ClockId));

                                // Safe assumption?
                                if (peer.ClockId != null)
                                {
                                    // The peer itself goes first, so its own clock id is matched
                                    // ahead of its components.
                                    clockIds.Insert(0, (ClockId)peer.ClockId);
                                }
                                if (configuration == null)
                                {
                                    continue;
                                }

                                // Only the first control device found in the peer is linked,
                                // because of the break below.
                                foreach (var clockId in configuration.ControlDevices.Intersect(clockIds))
                                {
                                    if (clockId == null)
                                    {
                                        continue;
                                    }
                                    var parentEntity = diagramDevice;
                                    var connectee = (IDiagramDevice)tempGraph[clockId];
                                    // The ranges pair the device with its control device by their
                                    // friendly names.
                                    parentEntity.DestinationRange = connectee.Friendly;
                                    connectee.SourceRange = parentEntity.Friendly;

                                    // We don't need to look past the neighbors for an interconnected device.
                                    // Neighbors are only ever exactly the domain manager(s) and the interconnected devices.

                                    graph[clockId].Neighbors.Add(graph[device.ClockId]);
                                    // The link is made in both directions so that later walks can
                                    // reach either side.
                                    graph[device.ClockId].Neighbors.Add(graph[clockId]);

                                    break;
                                }
                            }
                            break;
                        }
                }
                // Mark the device with a flag denoting the primary domain.
                switch (configurations.FirstOrDefault(c => c.ClockId == device.ClockId)?.ControlDevices.Count > 0)
                {
                    case true:
                        // A device is a domain manager exactly when its configuration lists at
                        // least one control device. Such a device is drawn 60 wide.
                        diagramDevice.IsDomainManager = true;
                        diagramDevice.TotalDeviceWidth = 60;
                        break;

                    default:
                        // The layout step is 40, so the second value is 4 × 40 = 160, matching the
                        // 160 by 160 box.
                        TwoDimensionalOffset twoDimensionalOffset = new(40, 4 * 40, Width: 160, Height: 160);
                        // Critical path sources are laid out first. Neighbours are used only when
                        // there are none, and each entity is offset by its index.
                        foreach (var (entity, index) in (diagramDevice.IncomingCriticalPaths.Keys.Count == 0
                            ? diagramDevice.Neighbors
                            : diagramDevice.IncomingCriticalPaths.Keys)
                            .OfType<DiagramDevice>().Select((device, index) => (device, index)))
                        {
                            entity.SetOffset(diagramDevice, twoDimensionalOffset, index);
                        }
                        break;
                }
            }

            // Early exit for invalid graph drawing attempt from faulty configurations.
            if (graph.Values.FirstOrDefault(device => device != null)?.Friendly == null)
            {
                // When the first device has no friendly name, the graph is returned without a
                // grandmaster, ranges or highlighted paths.
                return graph;
            }

            // Find a grandmaster via given config
            InitializeGrandmaster(graph);

            // Draw long range connection links first
            foreach (var pair in graph.Where(pair => pair.Value != null))
            {
                // Don't include self
                const int distance = 2;
                // Each walk stops once its visited list holds 8 devices, which bounds the search
                // in densely linked graphs.
                const int maxvisited = 8;
                var stack = new Stack<Tuple<DiagramDevice, List<DiagramDevice>>>();
                // Every walk starts with interconnected devices that have more than one external
                // peer already marked visited, so they are never stepped through. Those seeded
                // devices also count toward the visited list size.
                stack.Push(new Tuple<DiagramDevice, List<DiagramDevice>>(pair.Value, graph.Where(pair => pair.Value != null && pair.Value.Interconnected && pair.Value.ExternalPeers.Length > 1).Select(pair => pair.Value).ToList()));

                while (stack.Count > 0)
                {
                    var current = stack.Pop();
                    var currentDevice = current.Item1;
                    if (currentDevice == null)
                    {
                        continue;
                    }
                    var visited = current.Item2;
                    // A device already in the branch's list ends that branch, which prevents
                    // cycles.
                    if (visited.Contains(currentDevice))
                    {
                        continue;
                    }
                    if (visited.Count == maxvisited)
                    {
                        continue;
                    }
                    visited.Add(currentDevice);
                    switch (currentDevice.Interconnected)
                    {
                        // Invalid if we reach a domain manager before the second neighbor.
                        case false:
                        {
                            // A non-interconnected device ends the branch without setting any
                            // range.
                            continue;
                        }
                        case true:
                        {
                            // Ranges are set only when the visited count is exactly distance + 1
                            // and the reached device lists the start as an external peer.
                            if (visited.Count == distance + 1)
                            {
                                if (currentDevice.ExternalPeers.Contains(pair.Value.ClockId))
                                {
                                    currentDevice.DestinationRange = pair.Value.Friendly;
                                    pair.Value.SourceRange = currentDevice.Friendly;
                                }
                                break;
                            }
                            {
                                foreach (var neighbor in currentDevice.Neighbors)
                                {
                                    // Each branch gets its own copy of the visited list, so
                                    // sibling branches may visit the same device.
                                    stack.Push(new Tuple<DiagramDevice, List<DiagramDevice>>(neighbor, [.. visited]));
                                }
                            }
                            break;
                        }
                    }
                }
            }

            // Draw highlighted path links
            foreach (var pair in graph.Where(pair => pair.Value != null))
            {
                // Paths are found separately for every device, with each one as the destination.
                var paths = FindPathsBetween(graph, pair.Value);
                while (paths.Count > 0)
                {
                    var path = paths.Pop();
                    var source = path.Item1;
                    if (source == null)
                    {
                        continue;
                    }
                    foreach (var route in path.Item2)
                    {
                        if (route == null)
                        {
                            continue;
                        }
                        var weight = new DeviceWeight(route);

                        foreach (var neighbor in route.Neighbors)
                        {
                            // Ensure at least one non-zero bandwidth exists.
                            var weight2 = new DeviceWeight(neighbor);
                            // Pairs where neither side has upload bandwidth are skipped.
                            if (weight.UploadBandwidth == 0 && weight2.UploadBandwidth == 0)
                            {
                                continue;
                            }

                            // The entry is keyed by the source itself, so only the last qualifying
                            // route is kept.
                            source.ShortestPath[source] = route;
                        }
                    }
                }
            }

            return graph!;
        }

        /// <summary>
        /// Updates the network using provided Milan device online state (connections).
        /// </summary>
        /// <param name="diagramDevices">The diagram devices.</param>
        /// <param name="connection">The connection.</param>
        private Dictionary<ClockId, DiagramDevice> UpdateNetwork(Dictionary<ClockId, DiagramDevice> diagramDevices,
            OnlineStreamConnection connection)
        {
            // Shouldn't happen.
            if (connection.Talker == null || connection.Listener == null)
            {
                // Connections missing either end leave the current graph unchanged.
                return PrimaryDiagramDevices;
            }

            // Find the talker and listener devices
            var talker = diagramDevices.Values.Select(device => (IDiagramDevice)device).FirstOrDefault(d => d.Connections.ContainsKey(connection));
            // The listener is searched only among the talker's neighbours.
            var listener = talker?.Neighbors.Select(device => (IDiagramDevice)device).FirstOrDefault(d => d.Connections.ContainsKey(connection));

            // There probably aren't connections to talker/listener either.
            if (talker == null || listener == null)
            {
                // The whole network is rebuilt from the stored configurations and current state.
                return RebuildNetwork(_configurationService.OfflineDevices, _onlineMilanDevicesService.Devices.Values,
                    _connectionsService.Connections.Values, _errorCountersService.Counters,
                    diagramDevices, _deviceSystemService);
            }

            Logger.InfoFormat("Updating connections for talker {0} and listener {1}.",
                talker.Friendly, listener.Friendly);

            // Replacing the core resets the error state.
            connection.ReplaceCore(connection.Core);

            // Overwrite error context stamped upon connection
            connection.WarmErrors = _errorCountersService.Counters.FirstOrDefault(kvp =>
                kvp.Key.Entity?.Equals(connection.Core) == true).Value.Status;

            HandleBothConnections(diagramDevices, talker, listener, connection,
                connection.Paths.ContainsKey((ClockId)talker.ClockId!),
                                connection.Paths.ContainsKey((ClockId)listener.ClockId!));

            // The changes are made on the existing nodes, so the current graph is returned.
            return PrimaryDiagramDevices;
        }

        /// <summary>
        /// Handles updating both sides of an offline connection.
        /// </summary>
        /// <param name="diagramDevices">The diagram devices.</param>
        /// <param name="talker">The talker diagram device.</param>
        /// <param name="listener">The listener diagram device.</param>
        /// <param name="connection">The connection joining the two.</param>
        private void HandleBothConnections(Dictionary<ClockId, DiagramDevice> diagramDevices,
            IDiagramDevice talker, IDiagramDevice listener, OnlineStreamConnection connection, bool firstTime, bool secondTime)
        {
            // Only the talker side is updated, and only when the connection's paths include the
            // talker.
            if (firstTime)
            {
                talker.RemoveUploadBandwidth(connection.Core, listener);
                // Each failed port is the parent device of the last hop in each path.
                talker.FailedPorts = new(connection.Paths.Values.Select(path => (ClockId)path.Last().ParentDevice.ClockId!));
            }
        }

        /// <summary>
        /// Updates and returns the graph's <see cref="DiagramDevice"/> entities after using the provided device.
        /// </summary>
        /// <param name="devices">The devices.</param>
        /// <param name="diagramDevice">The diagram device.</param>
        /// <returns>A <see cref="DiagramDevice"/> matching an item in <paramref name="devices"/>, or a new <see cref="DiagramEntity"/> or <see cref="DiagramDevice"/>.</returns>
        private static TSource UpdateEntity<TSource>(IEnumerable<IDevice> devices, TSource diagramDevice)
            where TSource : DiagramDevice
        {
            // A node with no online match is returned unchanged and keeps its last known state.
            var onlineMilanDevice = devices.FirstOrDefault(onlineDevice => onlineDevice.ClockId == diagramDevice.ClockId);
            if (onlineMilanDevice == null)
            {
                return diagramDevice;
            }
            diagramDevice.Milan = onlineMilanDevice.MilanInfo;
            diagramDevice.GenericErrorStatus = onlineMilanDevice.DeviceStatus;

            return diagramDevice;
        }

        /// <summary>
        /// Recreates the given diagram devices.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="interfaceId">The interface of the device to consider.</param>
        /// <returns>The new diagram device instance.</returns>
        private DiagramDevice PopulateObjectMembers(IDevice device, ushort interfaceId)
        {
            // Ghost connection placeholder
            if (device.IsListener)
            {
                // Listeners are checked before the interface lookup, so they never become talkers
                // or bridges.
                return new DiagramListener((IListener)device);
            }

            switch (device.AvbInterfaces.TryGetValue(interfaceId, out var interf))
            {
                // Intended
                case true when interf.IncorrectInformationWarning:
                // The case order decides the node type. A warned interface, or a talker without
                // the interface, becomes a talker before the bridge test is reached.
                case false when device.IsTalker:
                    return new DiagramTalker(device, interfaceId, _deviceSystemService);

                // Expected
                case true when device.AvbInterfaces.Any(interfacePair => interfacePair.Value.SrpDomainBoundaryPort && !interfacePair.Value.SrpDomainNeighborBoundaryPort):
                    // A device becomes a bridge when any of its interfaces is a domain boundary
                    // port that is not a neighbour boundary port.
                    return new DiagramBridge(device, interfaceId, _deviceSystemService);

                // Domain Manager
                default:
                    // Everything else becomes a plain device node.
                    return new DiagramDevice(device, interfaceId, _deviceSystemService);
            }
        }
    }
}
