/*
 * Keeps talker and listener devices, each wrapped in an ObservableDevice, in two dictionaries
 * keyed by entity ID, and keeps a third dictionary of ConnectionData keyed by stream connection
 * ID. The entries come from the primary connections the stream connections service reports. Device
 * collection changes and per-device IsOnline changes are handled on the command queue. There,
 * devices are added or removed, connections for new talkers are found and queued, and device or
 * connection list events are raised. Stream connection updates are turned into a ConnectionState
 * and applied to the matching ConnectionData through SetNewConnectionState. SetNewConnectionState
 * updates the secondary fields first and then resolves the primary fields from the result.
 */
using Model;
using Model.Controller;
using Model.StreamConnections;
using Model.Utils;
using System.Collections.Concurrent;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services;
/// <summary>
/// Service used to get the possible primary/secondary stream connections between devices
/// This is similar to the <see cref="IStreamConnectionsService"/>, but going back to
/// the separated primary/secondary models, the same view models can then be reused if needed
/// to create other, one-off connections between devices
/// </summary>
public partial class RedundantConnectionsService : IRedundantConnectionsService, IRedundantConnectionsServiceTestHelper
{
    /// <inheritdoc/>
    public event EventHandler<RedundantConnectionsDeviceListChangedEventArgs>? DeviceCollectionChanged;

    /// <inheritdoc/>
    public event EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>? ConnectionsListChanged;

    /// <summary>
    /// Returns the talker's primary connections from the stream connections service, leaving out
    /// any marked Incompatible. Connections marked compatible or partly compatible are kept and
    /// become candidates in RefreshConnectionsForNewTalker.
    /// </summary>
    private IReadOnlyCollection<StreamConnection> GetPrimaryConnectionsForTalker(EntityId talkerEntityId)
    {
        return _streamConnectionsService
            .GetAvailableConnectionsForTalker(talkerEntityId, StreamConnectionType.Primary)
            .Where(static x => x.Compatibility != StreamConnectionCompatibility.Incompatible)
            .ToList(); // Make a copy to avoid concurrent accesses
    }

    /// <inheritdoc/>
    public DeviceStreamConnectionsSnapshot CreateStreamSnapshot(ObservableDevice device)
    {
        // Maps every bindable input audio stream of the device to the first candidate stream whose
        // interface entity ID and stream index both match that input's current Selected value. If
        // no candidate matches, the value for that input is null.
        return new DeviceStreamConnectionsSnapshot(
            device,
            device.BindableInputAudioStreams.ToDictionary(
                static x => x,
                x => this.GetStreamsForListenerStream(x.InterfaceEntityId, x.StreamIndex)
                    .FirstOrDefault(y => y.InterfaceEntityId == x.Selected?.InterfaceEntityId && y.StreamIndex == x.Selected?.StreamIndex))
        );
    }

    /// <inheritdoc/>
    public IReadOnlyCollection<ObservableDevice> GetDevices(bool listener, bool talker)
    {
        // With both flags set, the talkers come first and then the listeners. A device that is
        // both appears twice, as two separate ObservableDevice instances, one from each
        // dictionary.
        if (listener && talker)
        {
            return _talkers
                .Select(static kvp => kvp.Value)
                .Concat(
                    _listeners
                    .Select(static kvp => kvp.Value))
                .ToList();
        }

        // With only the listener flag set, the listeners are returned. In every other case,
        // including both flags false, the talkers are returned.
        if (listener)
        {
            return _listeners
                .Select(static kvp => kvp.Value)
                .ToList();
        }

        return _talkers
            .Select(static kvp => kvp.Value)
            .ToList();
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="devicesService"></param>
    /// <param name="streamConnectionsService"></param>
    /// <param name="commandQueue"></param>
    public RedundantConnectionsService(IDevicesService devicesService, IStreamConnectionsService streamConnectionsService, ICommandQueue commandQueue)
    {
        // The three dependencies are stored before any subscription or initial pass, because the
        // handlers below use all of them.
        _devicesService = devicesService;
        _streamConnectionsService = streamConnectionsService;
        _commandQueue = commandQueue;

        // The handlers are subscribed before the initial pass, so later device and connection
        // changes go through the same code paths as the initial set.
        _devicesService.DeviceCollectionChanged += OnDevicesServiceDeviceCollectionChanged;
        _streamConnectionsService.ConnectionUpdated += OnStreamConnectionUpdated;

        // Perform evaluation of existing devices
        var (listeners, talkers) = _devicesService.GetDevices(DevicesFilter.OnlineForCurrentSystem);
        // Builds an event with three empty sets plus the listeners and talkers currently online
        // for the system, and passes it to the normal handler. The sender is null. The initial
        // devices are therefore added on the command queue like any later change.
        OnDevicesServiceDeviceCollectionChanged(null!, new DeviceCollectionChangedEventArgs(
            "Initial",
            new HashSet<IDevice>(),
            new HashSet<IDevice>(),
            new HashSet<IDevice>(),
            listeners.Select(static x => x.Value).OfType<IDevice>().ToHashSet(),
            talkers.Select(static x => x.Value).OfType<IDevice>().ToHashSet()
        ));
    }

    private void OnStreamConnectionUpdated(object? sender, StreamConnectionUpdatedEventArgs e)
    {
        // A missing stream connection maps to UnknownDevice. Connected and Disconnected map
        // directly. Any other StreamConnectionState throws NotSupportedException.
        var state = e.StreamConnection?.State switch
        {
            null => ConnectionState.UnknownDevice,
            StreamConnectionState.Connected => ConnectionState.Connected,
            StreamConnectionState.Disconnected => ConnectionState.Disconnected,
            _ => throw new NotSupportedException(e.StreamConnection.State.ToString())
        };

        // The error is null when the event carries no stream connection.
        SetNewConnectionState(
            e.ListenerEntityId,
            e.ListenerStreamIndex,
            e.TalkerEntityId,
            e.TalkerStreamIndex,
            state,
            e.StreamConnection?.Error
        );
    }

    /// <summary>
    /// Callback to indicate that the collection of devices has changed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected virtual void OnDevicesServiceDeviceCollectionChanged(object sender, DeviceCollectionChangedEventArgs e)
    {
        // All dictionary changes and events for a collection change run as one action on the
        // command queue.
        _commandQueue.Run(() =>
        {
            // The subscriber list is read once, and that same delegate receives the single event
            // raised at the end of this action.
            EventHandler<RedundantConnectionsDeviceListChangedEventArgs>? handler = DeviceCollectionChanged;

            // Listeners are added before talkers. Then, when the refresh below looks up both ends
            // of a connection in the dictionaries, listeners from the same event are already
            // there. The add and remove helpers return an object for every device, so each list
            // has one entry per device in the event.
            var addedListeners = e.AddedListeners.Select(AddListener).Where(static x => x != null).OfType<ObservableDevice>().ToList();
            var removedListeners = e.RemovedListeners.Select(RemoveListener).Where(static x => x != null).OfType<ObservableDevice>().ToList();
            var addedTalkers = e.AddedTalkers.Select(AddTalker).Where(static x => x != null).OfType<ObservableDevice>().ToList();
            // The removal helpers return a fresh placeholder ObservableDevice for a device that
            // was not tracked, so the event still reports it.
            var removedTalkers = e.RemovedTalkers.Select(RemoveTalker).Where(static x => x != null).OfType<ObservableDevice>().ToList();

            // Refresh connections for new devices
            foreach (var addedTalkerEntityId in addedTalkers.Select(static x => x.EntityId))
            {
                // Only added talkers start connection discovery here. Each one queues a
                // ConnectionData for every compatible primary connection whose listener and talker
                // streams are known.
                RefreshConnectionsForNewTalker(addedTalkerEntityId);
            }

            // Notify of changes
            handler?.Invoke(this, new RedundantConnectionsDeviceListChangedEventArgs
            {
                AddedListeners = addedListeners,
                RemovedListeners = removedListeners,
                AddedTalkers = addedTalkers,
                RemovedTalkers = removedTalkers
            });
        });
    }

    /// <summary>
    /// Inserts a new ObservableDevice or updates the existing one in place with UpdateFrom. The
    /// device and clock domain provider are passed as a state object, so the lambdas can be static.
    /// </summary>
    private ObservableDevice AddTalker(IDevice talker)
    {
        // AddOrUpdate keeps a single ObservableDevice per entity ID. An update keeps the same
        // instance, so existing bindings and subscriptions stay valid.
        var observableTalker = _talkers.AddOrUpdate(
            talker.EntityId,
            static (_, state) =>
            {
                return new ObservableDevice(state.talker, state.clockDomainProvider);
            },
            static (_, observableTalker, state) =>
            {
                observableTalker.UpdateFrom(state.talker);
                return observableTalker;
            },
            new { talker, clockDomainProvider = _devicesService.ClockDomainProvider }
        );

        // The PropertyChanged handler is detached before it is attached, so an update of an
        // existing entry keeps one subscription and removal detaches it for good.
        if (talker.IsListener) // We want both a listener and a talker for this device
        {
            // A device that is also a listener gets a separate ObservableDevice in the listener
            // dictionary under the same entity ID. It is built from the same IDevice.
            var observableListener = _listeners.AddOrUpdate(
                talker.EntityId,
                static (_, state) =>
                {
                    return new ObservableDevice(state.talker, state.clockDomainProvider);
                },
                static (_, observableTalker, state) =>
                {
                    observableTalker.UpdateFrom(state.talker);
                    return observableTalker;
                },
                new { talker, clockDomainProvider = _devicesService.ClockDomainProvider }
            );

            // Listen for device updates
            observableListener.PropertyChanged -= OnDevicePropertyChanged;
            // Both wrappers of a dual-role device report property changes to the same handler. So
            // an IsOnline change arrives once from each wrapper.
            observableListener.PropertyChanged += OnDevicePropertyChanged;
            observableTalker.PropertyChanged -= OnDevicePropertyChanged;
            observableTalker.PropertyChanged += OnDevicePropertyChanged;
        }
        else
        {
            // Listen for device updates
            observableTalker.PropertyChanged -= OnDevicePropertyChanged;
            observableTalker.PropertyChanged += OnDevicePropertyChanged;
        }

        // Callers always get the talker wrapper, even when a listener wrapper was also created or
        // updated.
        return observableTalker;
    }

    /// <summary>
    /// Works like AddTalker with the roles swapped. The listener wrapper is returned, and a device
    /// that is also a talker is mirrored into the talker dictionary.
    /// </summary>
    private ObservableDevice AddListener(IDevice listener)
    {
        var observableListener = _listeners.AddOrUpdate(
            listener.EntityId,
            static (_, state) =>
            {
                return new ObservableDevice(state.listener, state.clockDomainProvider);
            },
            static (_, observableTalker, state) =>
            {
                observableTalker.UpdateFrom(state.listener);
                return observableTalker;
            },
            new { listener, clockDomainProvider = _devicesService.ClockDomainProvider }
        );

        // Checks the talker role so a dual-role device is present in both dictionaries whichever
        // collection reported it.
        if (listener.IsTalker) // We want both a listener and a talker for this device
        {
            var observableTalker = _talkers.AddOrUpdate(
                listener.EntityId,
                static (_, state) =>
                {
                    return new ObservableDevice(state.listener, state.clockDomainProvider);
                },
                static (_, observableTalker, state) =>
                {
                    observableTalker.UpdateFrom(state.listener);
                    return observableTalker;
                },
                new { listener, clockDomainProvider = _devicesService.ClockDomainProvider }
            );

            // Listen for device updates
            observableListener.PropertyChanged -= OnDevicePropertyChanged;
            observableListener.PropertyChanged += OnDevicePropertyChanged;
            observableTalker.PropertyChanged -= OnDevicePropertyChanged;
            observableTalker.PropertyChanged += OnDevicePropertyChanged;
        }
        else
        {
            // Listen for device updates
            observableListener.PropertyChanged -= OnDevicePropertyChanged;
            observableListener.PropertyChanged += OnDevicePropertyChanged;
        }

        // Returns the listener wrapper even when a talker wrapper was also created or updated.
        return observableListener;
    }

    /// <summary>
    /// Removes only from the talker dictionary. A dual-role device's listener entry is removed
    /// separately, through the RemovedListeners set or a direct RemoveListener call.
    /// </summary>
    private ObservableDevice RemoveTalker(IDevice talker)
    {
        if (_talkers.TryRemove(talker.EntityId, out var observableTalker))
        {
            // Detaching the handler stops a removed wrapper from feeding IsOnline changes back
            // into the service.
            observableTalker.PropertyChanged -= OnDevicePropertyChanged;
        }
        else
        {
            // For an untracked talker, a new wrapper is built so the caller still has an object to
            // report. It is not stored.
            observableTalker = new ObservableDevice(talker, _devicesService.ClockDomainProvider);
        }

        return observableTalker;
    }

    /// <summary>
    /// Mirrors RemoveTalker for the listener dictionary: it detaches the handler from a tracked
    /// entry or returns an unstored placeholder wrapper.
    /// </summary>
    private ObservableDevice RemoveListener(IDevice listener)
    {
        if (_listeners.TryRemove(listener.EntityId, out var observableListener))
        {
            observableListener.PropertyChanged -= OnDevicePropertyChanged;
        }
        else
        {
            observableListener = new ObservableDevice(listener, _devicesService.ClockDomainProvider);
        }

        return observableListener;
    }

    /// <summary>
    /// Reacts only to ObservableDevice senders. The sender is captured and the work is deferred to
    /// the command queue, so it is ordered with the collection change handling.
    /// </summary>
    private void OnDevicePropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (sender is ObservableDevice observableDevice)
        {
            // Handle it on the command queue
            _commandQueue.Run(() =>
            {
                // Handle the change by resetting the connections for this device
                if (e.PropertyName == nameof(ObservableDevice.IsOnline))
                {
                    // IsOnline is read when the queued action runs, not when the event fired.
                    if (observableDevice.IsOnline) // Refresh connections
                    {
                        EventHandler<RedundantConnectionsDeviceListChangedEventArgs>? handler = DeviceCollectionChanged;

                        // A device that has come back online is passed to AddTalker as its own
                        // IDevice. Then connections are discovered for it, and a single-talker
                        // event is raised.
                        if (observableDevice.IsTalker)
                        {
                            var observableTalker = AddTalker(observableDevice);

                            RefreshConnectionsForNewTalker(observableTalker.EntityId);

                            handler?.Invoke(this, new RedundantConnectionsDeviceListChangedEventArgs
                            {
                                AddedTalkers = observableTalker.IntoReadOnlyList()
                            });
                        }

                        if (observableDevice.IsListener)
                        {
                            // For a listener, every input stream is refreshed with no previous
                            // talker and STREAM_INDEX_UNKNOWN as the talker stream index.
                            var observableListener = AddListener(observableDevice);

                            foreach (var observableInput in observableListener.InputStreams)
                            {
                                RefreshConnections(observableInput.InterfaceEntityId, observableInput.StreamIndex, null, STREAM_INDEX_UNKNOWN);
                            }

                            // Talker and listener additions are raised as two separate events, so
                            // a dual-role device produces two notifications.
                            handler?.Invoke(this, new RedundantConnectionsDeviceListChangedEventArgs
                            {
                                AddedListeners = observableListener.IntoReadOnlyList()
                            });
                        }
                    }
                    else // Remove connections
                    {
                        EventHandler<RedundantConnectionsDeviceListChangedEventArgs>? handler = DeviceCollectionChanged;

                        // Both removals are called regardless of role. Each tolerates a device
                        // that is not in its dictionary.
                        RemoveTalker(observableDevice);
                        RemoveListener(observableDevice);

                        var connectionsToRemove = new List<ConnectionData>();

                        // Remove listener/talker connections
                        foreach (var entry in _connections)
                        {
                            // A connection is kept only when the device is neither its talker nor
                            // its listener.
                            if (entry.Value.Talker.EntityId != observableDevice.EntityId
                                && entry.Value.Listener.EntityId != observableDevice.EntityId)
                            {
                                continue;
                            }

                            connectionsToRemove.Add(entry.Value);
                        }

                        // Actually remove them outside of an enumeration context
                        foreach (var connectionToRemove in connectionsToRemove)
                        {
                            // Removal uses the connection's AsStreamConnectionId, the same key
                            // EnqueueConnectionFound uses to insert it.
                            _connections.TryRemove(connectionToRemove.AsStreamConnectionId, out _);
                        }

                        // This removal event is queued even when no connection matched, so it can
                        // carry an empty list.
                        EnqueueConnectionsChangedEvent(new RedundantConnectionsConnectionsListChangedEventArgs
                        {
                            Removed = connectionsToRemove
                        });

                        // Remove device, as required
                        if (observableDevice.IsListener)
                        {
                            // The removal events depend on the device's current role flags, not on
                            // which dictionary actually held it.
                            handler?.Invoke(this, new RedundantConnectionsDeviceListChangedEventArgs
                            {
                                RemovedListeners = observableDevice.IntoReadOnlyList()
                            });
                        }

                        if (observableDevice.IsTalker)
                        {
                            handler?.Invoke(this, new RedundantConnectionsDeviceListChangedEventArgs
                            {
                                RemovedTalkers = observableDevice.IntoReadOnlyList()
                            });
                        }
                    }
                }
            });
        }
    }

    /// <summary>
    /// For each compatible primary connection of the talker, it resolves both end streams from the
    /// tracked wrappers. It skips the connection when either device or stream index is unknown.
    /// Otherwise, when GetConnectionUsingPrimary returns nothing, it queues a new ConnectionData.
    /// </summary>
    private void RefreshConnectionsForNewTalker(EntityId talkerEntityId)
    {
        var connections = GetPrimaryConnectionsForTalker(talkerEntityId);

        foreach (var connection in connections)
        {
            // Both ends must be tracked. A connection to a listener that is not yet known is
            // dropped here and is not retried by this method.
            if (_listeners.TryGetValue(connection.ListenerEntityId, out var listener)
                && _talkers.TryGetValue(connection.TalkerEntityId, out var talker))
            {
                // Streams are matched by index only, within the input streams of the listener and
                // the output streams of the talker.
                var listenerStream = listener.InputStreams.FirstOrDefault(x => x.StreamIndex == connection.ListenerStreamIndex);
                var talkerStream = talker.OutputStreams.FirstOrDefault(x => x.StreamIndex == connection.TalkerStreamIndex);

                if (listenerStream == null
                    || talkerStream == null)
                {
                    continue;
                }

                // An existing entry keeps its current primary and secondary states. Only missing
                // connections are created.
                var existingConnection = GetConnectionUsingPrimary(listener.EntityId, listenerStream.StreamIndex, talker.EntityId, talkerStream.StreamIndex);

                if (existingConnection == null)
                {
                    // Create the connection and try finding a secondary (if needed)
                    var connectionData = new ConnectionData(
                        talkerStream,
                        listenerStream,
                        new RedundantConnectionState
                        {
                            Primary = ConnectionState.UnknownConnection,
                            PrimaryError = null,
                            Secondary = ConnectionState.UnknownConnection,
                            SecondaryError = null
                        }
                    );

                    // New entries start with every state set to UnknownConnection and no errors.
                    // Insertion and the Added event happen later on the command queue, so the
                    // connection is not yet in the dictionary when this call returns.
                    this.EnqueueConnectionFound(connectionData);
                }
            }
        }
    }

    /// <summary>
    /// Works out new states for one listener input stream and writes them back through
    /// HandleExistingConnectionDataStateUpdated. The local function returns null when there is
    /// nothing to apply.
    /// </summary>
    private void RefreshConnections(EntityId listenerEntityId, ushort listenerStreamIndex, EntityId? previousTalkerEntityId, ushort previousTalkerStreamIndex)
    {
        ConnectionData? GetConnection
            (
                out ConnectionState primaryState,
                out StreamConnectionErrorType? primaryError,
                out ConnectionState secondaryState,
                out StreamConnectionErrorType? secondaryError,
                out bool findingSecondary
            )
        {
            // newConnection is the entry for this listener stream and the given previous talker
            // stream. existingConnection is the first entry for the listener stream with any
            // talker.
            var newConnection = GetConnectionFromConnectionData(listenerEntityId, listenerStreamIndex, previousTalkerEntityId, previousTalkerStreamIndex);
            var connectionToProcess = newConnection;

            var existingConnection = GetConnectionFromConnectionData(listenerEntityId, listenerStreamIndex, secondaryPreferred: true);

            // findingSecondary holds only when both entries exist and neither has a secondary
            // state. The new connection is then processed as it is.
            findingSecondary = existingConnection != null && existingConnection.Secondary == null
                && newConnection != null
                && newConnection.Secondary == null;

            if (!findingSecondary)
            {
                // Otherwise the exact match is preferred, and the entry for the listener stream
                // with any talker is the fallback.
                connectionToProcess = newConnection ?? existingConnection;
            }

            // With no entry at all, the outputs report Disconnected with no errors, and nothing is
            // written back.
            if (connectionToProcess == null)
            {
                primaryState = ConnectionState.Disconnected;
                primaryError = default(StreamConnectionErrorType?);
                secondaryState = primaryState;
                secondaryError = primaryError;
                return null;
            }

            // GetPrimaryStateAndErrorFrom throws NotSupportedException for a known, unconnected
            // primary with a Connected or UnknownConnection secondary. That exception propagates
            // out of this refresh.
            var primary = GetPrimaryStateAndErrorFrom(connectionToProcess);
            var secondary = GetSecondaryStateAndErrorFrom(connectionToProcess);

            // Has the state of the existing connection had a benefit?
            if (existingConnection != null)
            {
                // The primary counts as an improvement only when it becomes Connected and the
                // stored primary was something else.
                bool validPrimary = primary.State == ConnectionState.Connected
                    && primary.State != existingConnection.Primary;
                    
                // The secondary counts as an improvement only when it becomes Connected after
                // being stored as Disconnected or ConnectionFaulted.
                bool validSecondary = secondary.State == ConnectionState.Connected
                    && (existingConnection.Secondary == ConnectionState.Disconnected
                    || existingConnection.Secondary == ConnectionState.ConnectionFaulted);

                // New state doesn't improve the existing connection's state
                if (!validPrimary && !validSecondary)
                {
                    // Example: the entry is stored as Connected/Connected. The computed primary
                    // and secondary are both Connected, neither counts as an improvement, so this
                    // branch keeps the state and returns null.
                    primaryState = primary.State;
                    primaryError = primary.Error;
                    secondaryState = existingConnection.Secondary;
                    secondaryError = existingConnection.SecondaryError;

                    // The computed states are still stored on the existing entry, although the out
                    // values report its previous secondary. Nothing goes through
                    // SetNewConnectionState on this path.
                    existingConnection.Primary = primary.State;
                    existingConnection.PrimaryError = primary.Error;
                    existingConnection.Secondary = secondary.State;
                    existingConnection.SecondaryError = secondary.Error;
                    return null;
                }
            }

            // We have a benefit from not having a connection
            primaryState = primary.State;
            // When the new state is an improvement or there is no existing entry, the computed
            // states are returned with the connection to process.
            primaryError = primary.Error;
            secondaryState = secondary.State;
            secondaryError = secondary.Error;
            return connectionToProcess;
        }

        // The out values are filled on every path, and only a non-null connection leads to an
        // update.
        var connectionData = GetConnection(out var primaryState, out var primaryError, out var secondaryState, out var secondaryError, out bool findingSecondary);

        // A null result makes the callee return at once.
        HandleExistingConnectionDataStateUpdated(
            connectionData,
            primaryState,
            secondaryState,
            primaryError,
            secondaryError
        );
    }

    /// <summary>
    /// Patterns are tried in order, and the first match wins. So an UnknownConnection primary
    /// returns true even when a primary error is set. A true result means the incoming connection
    /// state should be written to the secondary fields.
    /// </summary>
    private static bool ResolveSecondaryPath(
        in RedundantConnectionState state,
        out StreamConnectionErrorType secondaryError,
        out bool shouldRemoveSecondaryConnection
    )
    {
        switch (state)
        {
            // A brand-new entry with an unknown primary, or a fully connected pair, takes the
            // secondary path with no error and no removal.
            case { Primary: ConnectionState.UnknownConnection }
                    or { Primary: ConnectionState.Connected, Secondary: ConnectionState.Connected }:
                secondaryError = default;
                shouldRemoveSecondaryConnection = false;
                return true;
            // A connected primary with a failed secondary keeps the secondary and reports
            // SecondaryResourcesNotAvailable.
            case { Primary: ConnectionState.Connected, Secondary: ConnectionState.Disconnected or ConnectionState.ConnectionFaulted }:
                secondaryError = StreamConnectionErrorType.SecondaryResourcesNotAvailable;
                shouldRemoveSecondaryConnection = false;
                return false;
            // Any other state with a primary error passes that error on and asks for the secondary
            // to be reset.
            case { PrimaryError: StreamConnectionErrorType error }:
                secondaryError = error;
                shouldRemoveSecondaryConnection = true;
                return false;
            default:
                // With neither a primary error nor a pattern above matched, the error is Other and
                // the secondary is reset.
                secondaryError = StreamConnectionErrorType.Other;
                shouldRemoveSecondaryConnection = true;
                return false;
        }
    }

    /// <summary>
    /// Combines a redundant pair into one state. Both Connected gives Connected. A Connected
    /// primary with any secondary error, or a primary error with an unknown secondary, gives
    /// Degraded. Anything else gives Disconnected. Example: a Connected primary with a
    /// ConnectionFaulted secondary and a SecondaryResourcesNotAvailable error gives Degraded.
    /// </summary>
    private static ConnectionState ResolvePrimaryConnectionState(
        in RedundantConnectionState state,
        in StreamConnectionErrorType? secondaryError
    )
    {
        switch (state)
        {
            case { Primary: ConnectionState.Connected, Secondary: ConnectionState.Connected }:
                return ConnectionState.Connected;
            case { Primary: ConnectionState.Connected, SecondaryError: StreamConnectionErrorType }
                or { PrimaryError: StreamConnectionErrorType, Secondary: ConnectionState.UnknownConnection }:
                return ConnectionState.Degraded;
        }

        return ConnectionState.Disconnected;
    }

    /// <summary>
    /// With secondaryPreferred set, it returns the first entry for the listener stream, ignoring
    /// the talker. Otherwise all four endpoint values must match. Both searches run over a fresh
    /// copy of the connection values.
    /// </summary>
    private ConnectionData? GetConnectionFromConnectionData(EntityId listenerEntityId, ushort listenerStreamIndex, EntityId? primaryTalkerEntity = null, ushort primaryTalkerStreamId = 0, bool secondaryPreferred = false)
    {
        if (secondaryPreferred)
        {
            return Connections.FirstOrDefault(x =>
                x.Listener.EntityId == listenerEntityId
                && x.Listener.StreamIndex == listenerStreamIndex);
        }

        return Connections.FirstOrDefault(x =>
            x.Listener.EntityId == listenerEntityId
            && x.Listener.StreamIndex == listenerStreamIndex
            && x.Talker.EntityId == primaryTalkerEntity
            && x.Talker.StreamIndex == primaryTalkerStreamId);
    }

    /// <summary>
    /// Stores the four values on the entry, then sends the combined state through
    /// SetNewConnectionState. The error passed on is the primary error, or the secondary error when
    /// there is no primary error.
    /// </summary>
    private void HandleExistingConnectionDataStateUpdated(
        ConnectionData? existingConnectionData,
        ConnectionState primaryState,
        ConnectionState secondaryState,
        StreamConnectionErrorType? primaryError,
        StreamConnectionErrorType? secondaryError
    )
    {
        if (existingConnectionData == null)
        {
            return;
        }

        // These fields are written before SetNewConnectionState runs, so its lookup finds the
        // entry with the new values already in place.
        existingConnectionData.Primary = primaryState;
        existingConnectionData.PrimaryError = primaryError;
        existingConnectionData.Secondary = secondaryState;
        existingConnectionData.SecondaryError = secondaryError;

        // Update the state
        SetNewConnectionState(
            existingConnectionData.Listener.EntityId,
            existingConnectionData.Listener.StreamIndex,
            existingConnectionData.Talker.EntityId,
            existingConnectionData.Talker.StreamIndex,
            ResolvePrimaryConnectionState(
                new RedundantConnectionState { Primary = primaryState, PrimaryError = primaryError, Secondary = secondaryState, SecondaryError = secondaryError },
                secondaryError
            ), primaryError ?? secondaryError);
    }

    /// <summary>
    /// A primary that is known but not connected while the secondary is Connected or
    /// UnknownConnection is treated as an invalid combination and throws, so callers must not
    /// reach it with such a state. An unknown primary, as in a freshly found connection, is Degraded.
    /// </summary>
    private static (ConnectionState State, StreamConnectionErrorType? Error) GetPrimaryStateAndErrorFrom(ConnectionData connection)
    {
        // Both sides Connected gives Connected with a null error.
        if (connection.Primary == ConnectionState.Connected && connection.Secondary == ConnectionState.Connected)
        {
            return (ConnectionState.Connected, default(StreamConnectionErrorType));
        }
        
        // A known primary that is not connected cannot be combined with a Connected or
        // UnknownConnection secondary.
        if (connection.Primary != ConnectionState.Connected
                    && connection.Primary != ConnectionState.UnknownConnection
                    && (connection.Secondary == ConnectionState.Connected
                        || connection.Secondary == ConnectionState.UnknownConnection))
        {
            throw new NotSupportedException($"Invalid connection, primary connection is {connection.Primary}, but secondary is {connection.Secondary}");
        }

        // Example: a Connected primary with a Disconnected secondary gives Degraded. The error is
        // the primary error, or the secondary error when there is none.
        if ((connection.Primary == ConnectionState.Connected                               // Primary is connected
                        && (connection.Secondary == ConnectionState.ConnectionFaulted      // And secondary is faulted
                            || connection.Secondary == ConnectionState.Disconnected)       // Or secondary is disconnected
            || connection.Primary == ConnectionState.UnknownConnection)                    // Or primary is unknown
                || connection.PrimaryError != null)                                        // Or has a primary error
        {
            return (ConnectionState.Degraded, connection.PrimaryError ?? connection.SecondaryError);
        }

        // Otherwise, for example with both sides Disconnected and no primary error, the result is
        // Disconnected with the secondary error.
        return (ConnectionState.Disconnected, connection.SecondaryError);
    }

    private static (ConnectionState State, StreamConnectionErrorType? Error) GetSecondaryStateAndErrorFrom(ConnectionData connection)
    {
        // Any secondary other than UnknownConnection or Connected reads as Disconnected, with
        // SecondaryResourcesNotAvailable when no error is stored.
        if (connection.Secondary != ConnectionState.UnknownConnection
            && connection.Secondary != ConnectionState.Connected)
        {
            return (ConnectionState.Disconnected, connection.SecondaryError ?? StreamConnectionErrorType.SecondaryResourcesNotAvailable);
        }
        
        // At this point the secondary is UnknownConnection or Connected. An unknown secondary next
        // to a connected primary also reads as Disconnected.
        if (connection.Secondary != ConnectionState.Connected
            && connection.Primary == ConnectionState.Connected)
        {
            // Failed to connect, but that as to do with it being local to this device
            return (ConnectionState.Disconnected, connection.SecondaryError ?? StreamConnectionErrorType.SecondaryResourcesNotAvailable);
        }

        // The remaining cases, a Connected secondary or an unknown one with an unconnected
        // primary, keep the stored value.
        return (connection.Secondary, connection.SecondaryError);
    }

    /// <summary>
    /// Applies one reported state to the matching entry. The secondary fields are updated first,
    /// then the primary is resolved from the entry's State. No matching entry means no change.
    /// </summary>
    private void SetNewConnectionState(
        EntityId listenerEntityId,
        ushort listenerStreamIndex,
        EntityId talkerEntityId,
        ushort talkerStreamIndex,
        ConnectionState connectionState,
        StreamConnectionErrorType? connectionError)
    {
        var connection = Connections.FirstOrDefault(x =>
            x.Listener.EntityId == listenerEntityId
            && x.Listener.StreamIndex == listenerStreamIndex
            && x.Talker.EntityId == talkerEntityId
            && x.Talker.StreamIndex == talkerStreamIndex);

        if (connection == null)
        {
            return;
        }

        // Secondary connections
        if (ResolveSecondaryPath(connection.State, out var resolvedSecondaryError, out var shouldRemoveSecondary))
        {
            // On the secondary path, only Connected and Disconnected are accepted. Any other
            // value, such as UnknownDevice from a missing stream connection, throws
            // NotSupportedException.
            switch (connectionState)
            {
                case ConnectionState.Connected:
                    connection.Secondary = ConnectionState.Connected;
                    connection.SecondaryError = null;
                    break;
                case ConnectionState.Disconnected:
                    // A reported disconnect marks the secondary Degraded with
                    // SecondaryResourcesNotAvailable.
                    connection.Secondary = ConnectionState.Degraded;
                    connection.SecondaryError = StreamConnectionErrorType.SecondaryResourcesNotAvailable;
                    break;
                default:
                    throw new NotSupportedException(connectionError.ToString());
            }
        }
        else if (shouldRemoveSecondary)
        {
            // The secondary is set back to UnknownConnection with the error resolved above.
            connection.Secondary = ConnectionState.UnknownConnection;
            connection.SecondaryError = resolvedSecondaryError;
        }

        // Primary connections
        var primaryState = ResolvePrimaryConnectionState(connection.State, null);

        // Example: a fresh entry, all UnknownConnection, receives Connected. The secondary becomes
        // Connected, State resolves to Disconnected, and the final assignment below sets the
        // primary to Connected, which leaves the pair Connected/Connected.
        switch (primaryState)
        {
            case ConnectionState.Connected:
                connection.Primary = ConnectionState.Connected;
                connection.PrimaryError = null;
                break;
            case ConnectionState.Disconnected:
                connection.Primary = ConnectionState.Disconnected;
                connection.PrimaryError = connectionError;
                break;
            default: // Was in degraded mode
                // A Degraded resolution forces the incoming state to Disconnected, so the final
                // assignment cannot mark the primary Connected.
                connectionState = ConnectionState.Disconnected;
                break;
        }

        // These two lines replace whatever the switch wrote. The primary ends Connected only when
        // the reported state is still Connected, and the error is always the reported one.
        connection.Primary = (connectionState == ConnectionState.Connected) ? ConnectionState.Connected : ConnectionState.Disconnected;
        connection.PrimaryError = connectionError;
    }

    /// <inheritdoc/>
    public RedundantConnectionState? GetState(EntityId talkerEntityId, ushort talkerStreamIndex, EntityId listenerEntityId, ushort listenerStreamIndex)
    {
        // Searches a copy of the connection values by all four endpoint values, and returns null
        // when no entry matches.
        return Connections.FirstOrDefault(x =>
            x.Talker.EntityId == talkerEntityId
            && x.Talker.StreamIndex == talkerStreamIndex
            && x.Listener.EntityId == listenerEntityId
            && x.Listener.StreamIndex == listenerStreamIndex)
            ?.State;
    }

    /// <inheritdoc/>
    public IReadOnlyCollection<ConnectionData> Connections => _connections
        .Select(static x => x.Value)
        .ToList();

    /// <summary>
    /// Inserts the connection on the command queue, keyed by AsStreamConnectionId. If an entry with
    /// that key already exists, it is left as it is and no event is raised.
    /// </summary>
    private void EnqueueConnectionFound(ConnectionData connectionData)
    {
        _commandQueue.Run(() =>
        {
            // Error out if the connection already exists
            ConnectionData? existingConnection = _connections.GetOrAdd(connectionData.AsStreamConnectionId, connectionData);

            // Reference equality tells whether GetOrAdd stored this instance or returned one
            // already present.
            if (object.ReferenceEquals(existingConnection, connectionData))
            {
                EnqueueConnectionsChangedEvent(new RedundantConnectionsConnectionsListChangedEventArgs
                {
                    Added = new[] { connectionData }
                });
            }
        });
    }

    /// <summary>
    /// Removes the entry on the command queue and queues a Removed event for it, whether or not the
    /// key was present.
    /// </summary>
    private void ConnectionFromOfflineTalkerRemoved(ConnectionData connectionData)
    {
        _commandQueue.Run(() =>
        {
            // Note: For now, to be aligned with the legacy AVB settings panel, remove data from Talkers going offline
            _connections.TryRemove(connectionData.AsStreamConnectionId, out _);

            EnqueueConnectionsChangedEvent(new RedundantConnectionsConnectionsListChangedEventArgs
            {
                Removed = new[] { connectionData }
            });
        });
    }

    private void EnqueueConnectionsChangedEvent(RedundantConnectionsConnectionsListChangedEventArgs e)
    {
        // The event is raised from its own queued action, and the subscriber list is read when
        // that action runs.
        _commandQueue.Run(() => ConnectionsListChanged?.Invoke(this, e));
    }

    /// <summary>
    /// Exposes the live listener dictionary, not a copy, through the test helper interface.
    /// </summary>
    IReadOnlyDictionary<EntityId, ObservableDevice> IRedundantConnectionsServiceTestHelper.Listeners => _listeners;

    /// <summary>
    /// Exposes the live talker dictionary through the test helper interface, as with the listeners.
    /// </summary>
    IReadOnlyDictionary<EntityId, ObservableDevice> IRedundantConnectionsServiceTestHelper.Talkers => _talkers;

    /// <summary>
    /// Exposes the mutable connection dictionary itself, so test code can change the service's
    /// state directly.
    /// </summary>
    ConcurrentDictionary<StreamConnectionId, ConnectionData> IRedundantConnectionsServiceTestHelper.Connections => _connections;
}
