using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ViewModels.Services.Interfaces;
using Model;
using Model.Controller;
using Model.StreamConnections;
using ViewModels.CommonObservables;
using Model.Utils;
using Model.StreamInfo;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace ViewModels.Services;

/// <inheritdoc cref="IRedundantConnectionsService"/>
public partial class RedundantConnectionsService : IRedundantConnectionsService, IRedundantConnectionsServiceTestHelper {

    /// <inheritdoc />
    public event EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>? ConnectionsListChanged {
        // Lock-free add: retry the compare-exchange until no other thread has replaced the handler
        // list between the read and the write, so concurrent subscriptions are never lost.
        add {
            EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>? current = this.aib;
            EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>? previous;
            do {
                previous = current;
                var combined = (EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>?)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref this.aib, combined, previous);
            }
            while (current != previous);
        }
        // Same lock-free loop as add; removing a handler that was never added leaves the list
        // unchanged and the loop ends on the first pass.
        remove {
            EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>? current = this.aib;
            EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>? previous;
            do {
                previous = current;
                var reduced = (EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>?)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref this.aib, reduced, previous);
            }
            while (current != previous);
        }
    }

    /// <inheritdoc />
    public event EventHandler<RedundantConnectionsDeviceListChangedEventArgs>? DeviceListChanged;



    // ===== Event Handling (Connections) ===================================

    /// <summary>
    /// Called to update the data in the redundant connections service whenever there was a change happening with one of
    /// the connections registered in the Connection Manager.
    /// </summary>
    public void ConnectionsUpdated(object? _, StreamConnectionUpdatedEventArgs args) {
        // Only IEEE1733 connections are tracked here; every other stream type is ignored.
        if (args.Connection.StreamType != StreamConnectionType.IEEE1733) {
            return;
        }

        // Stays null for the Added branch; only updates carry error details.
        StreamConnectionErrorType? errorDetails = null;
        if (args.Type == StreamConnectionUpdatedType.Added) {
            var difference = new RedundantConnectionsConnectionsListChangedEventArgs {
                Added = new ReadOnlySet<ConnectionData>(new ConnectionData(args.Connection.ListenerEntityId, args.Connection.ListenerStreamIndex, args.Connection.TalkerEntityId, args.Connection.TalkerStreamIndex))
            };

            // TryAdd keeps the first entry for a listener stream, so a second Added event for the
            // same listener index does not overwrite it, yet the Added event is still queued.
            this._connections.TryAdd(new StreamConnectionId(args.Connection.ListenerEntityId, args.Connection.ListenerStreamIndex), new ConnectionData(args.Connection.ListenerEntityId, args.Connection.ListenerStreamIndex, args.Connection.TalkerEntityId, args.Connection.TalkerStreamIndex));
            this.EnqueueConnectionsChangedEvent(difference);
        }
        else {
            // A connection with no error is treated as connected; any error marks it as failed.
            var state = args.Connection.Error is null ? ConnectionState.Connected : ConnectionState.Error;
            errorDetails = args.Connection.Error;
            // Copy the ids into locals so the queued work uses the values from this event, not
            // whatever the connection object holds when the work runs.
            var listenerEntityId = args.Connection.ListenerEntityId;
            var listenerStreamIndex = args.Connection.ListenerStreamIndex;
            var talkerEntityId = args.Connection.TalkerEntityId;
            var talkerStreamIndex = args.Connection.TalkerStreamIndex;

            // The update runs on the command queue, so it is ordered after any earlier queued work
            // for the same connection.
            this._commandQueue.Run(() => {
                // Updates for a listener stream that was never added are dropped silently.
                if (this._connections.TryGetValue(new StreamConnectionId(listenerEntityId, listenerStreamIndex), out var existingConnectionData)) {
                    existingConnectionData.State = state;
                    existingConnectionData.ErrorDetails = errorDetails;
                    existingConnectionData.ListenerEntityId = listenerEntityId;
                    existingConnectionData.ListenerStreamIndex = listenerStreamIndex;
                    existingConnectionData.TalkerEntityId = talkerEntityId;
                    existingConnectionData.TalkerStreamIndex = talkerStreamIndex;
                }
            });
        }
    }



    // ===== Event Handling (Talkers) =======================================

    /// <summary>
    /// Called to update the internal redundant connections data whenever a talker (re-)appears, i.e. a new device was found,
    /// a known device appeared again (restart, link restore,...) or a known device appeared with a new ID.
    /// </summary>
    /// <param name="sender">The object that raised the event.</param>
    /// <param name="talker">Data about the talker to update our internal data.</param>
    public void TalkerFoundIn(object sender, IDevice talker) {
        // Deferred to the command queue so talker refreshes do not run concurrently with other
        // queued updates.
        _commandQueue.Run(() => {
            this.RefreshConnectionsForNewTalker(talker.EntityId);
        });
    }

    /// <summary>
    /// Called to remove the internal redundant connections data whenever a talker disappears, i.e. a known device disappeared
    /// (restart, link loss,...). Ultimately, this does not mean the device will not come back with the same or new identification,
    /// but does not need to on some hardware.
    /// </summary>
    /// <param name="sender">The object that raised the event.</param>
    /// <param name="talker">Data about the talker to update our internal data.</param>
    public void TalkerLost(object sender, IDevice talker) {
        // Only devices that are listeners or known talkers are handled; for any other device this
        // method does nothing.
        if (talker.IsListener || this._talkers.ContainsKey(talker.EntityId)) {
            // remove this talker from any backup connections
            if (this._talkers.TryRemove(talker.EntityId, out var observableTalker)) {

                var addedConnections = new HashSet<ObservableDevice>();
                var removedConnections = new List<ConnectionData>();
                var withoutFormatMatchConnections = new List<ConnectionData>();
                // Split the lost talker's connections: those whose stream index no longer exists
                // on the talker are removed, the others are kept.
                foreach (var connection in this._connections.Values) {
                    if (connection.TalkerEntityId.Equals(talker.EntityId)) {
                        if (!observableTalker.OutputStreams.Any(stream => stream.StreamIndex == connection.TalkerStreamIndex)) {
                            removedConnections.Add(connection);
                        }
                        else {
                            withoutFormatMatchConnections.Add(connection);
                        }
                    }
                }

                // remove the lost connections from the list of available connections
                foreach (var connection in removedConnections) {
                    // Connections are keyed by the listener side, so the listener id and index
                    // identify the entry to remove.
                    var id = new StreamConnectionId(connection.ListenerEntityId, connection.ListenerStreamIndex);
                    this._connections.TryRemove(id, out var _);
                }

                // Kept connections still point to a device; collect it once (the set removes
                // duplicates) so it is reported again.
                foreach (var connection in withoutFormatMatchConnections) {
                    var device = this.FindDeviceForEntityId(connection.TalkerEntityId);
                    // FindDeviceForEntityId may return null, in which case the connection is
                    // skipped.
                    if (null != device) {
                        addedConnections.Add(device);
                    }
                }

                // The removal event is queued even when no connection was removed, in which case
                // it carries an empty set.
                var difference = new RedundantConnectionsConnectionsListChangedEventArgs {
                    Removed = new ReadOnlySet<ConnectionData>(removedConnections)
                };

                this.EnqueueConnectionsChangedEvent(difference);
                // The device event is only raised when at least one device was collected.
                if (addedConnections.Count > 0) {
                    this.EnqueueDevicesChangedEvent(new RedundantConnectionsDeviceListChangedEventArgs { Added = new ReadOnlySet<ObservableDevice>(addedConnections) });
                }
            }
        }
    }


    private sealed partial class OfflineAvbOutputStream : IAvbOutputStream, IAvbStream {

        private readonly IDevice _parentDevice;
        private readonly uint _streamIndex;
        private readonly uint _channelCount;
        private readonly IReadOnlyDictionary<uint, IAudioOutputCluster> _audioClusters;

        public event EventHandler<PropertyChangedEventArgs>? PropertyChanged;

        public event EventHandler<PropertyChangedEventArgs>? DynamicInfoChanged;

        public IDevice ParentDevice => this._parentDevice;

        public uint StreamIndex => this._streamIndex;

        public uint ChannelCount => this._channelCount;

        public IReadOnlyDictionary<uint, IAudioOutputCluster> AudioClusters => this._audioClusters;

        public string Name => this.DefaultName;

        /// <summary>
        /// Fixed format reported for an offline sender; it is not read from the device.
        /// </summary>
        public StreamingFormat CurrentFormat => StreamingFormat.AAF96kHz8channels;

        /// <summary>
        /// A new empty list on every call, so an offline stream offers no formats and changes to
        /// the list are not kept.
        /// </summary>
        public ICollection<StreamingFormat> SupportedFormats => new List<StreamingFormat>();

        public OutputStreamDynamicInfo? DynamicInfo => null;

        public IReadOnlyDictionary<ushort, bool>? ConnectedListeners => null;

        public IAvbStream? RedundantStream => null;

        public bool IsConnected => false;

        public bool IsRedundant => false;

        /// <summary>
        /// Nothing can be queried from an offline stream; both refresh methods finish at once.
        /// </summary>
        public Task GetFormats() {
            return RedundantConnectionsService.NoOpTask();
        }

        public Task RefreshDynamicInfo() {
            return RedundantConnectionsService.NoOpTask();
        }
    }

    /// <summary>
    /// Task.Delay(0) returns a task that is already complete.
    /// </summary>
    private static Task NoOpTask() => Task.Delay(0);
}
