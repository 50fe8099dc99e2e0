using CommunityToolkit.Mvvm.Messaging;
using Model;
using Model.Controller;
using System.Collections.Concurrent;
using System.Collections.Frozen;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services;

public partial class RedundantConnectionsService :
    IRedundantConnectionsService,
    IRedundantConnectionsServiceTestHelper
{
    private sealed partial class OfflineAvbOutputStream : IAvbOutputStream
    {
        /// <summary>
        /// Builds a new empty list on every call, so no two callers share one instance.
        /// </summary>
        private static ICollection<uint> CreateEmptyCollection()
        {
            return new List<uint>();
        }
    }

    private sealed partial class OfflineAudioOutputCluster : IAudioOutputCluster, IDisposable
    {
        private readonly string _name;

        private readonly uint _index;

        private readonly EntityId _entityId;

        private EventHandler<EventArgs> _changed;

        private EventHandler<EventArgs> _noListeners;

        public string Name => _name;

        /// <summary>
        /// Returns DefaultName rather than the stored _name.
        /// </summary>
        public string EffectiveName => DefaultName;

        public uint Index => _index;

        public uint ClusterIndex => Index;

        public EntityId EntityId => _entityId;

        /// <summary>
        /// An offline cluster reports no channels.
        /// </summary>
        public uint ChannelCount => 0;

        public event EventHandler<EventArgs> Changed
        {
            add
            {
                // Lock-free subscribe: it reads the current delegate, builds a combined one and
                // swaps it in with CompareExchange. If another thread changed the field in the
                // meantime, the loop retries with the newer value, so no concurrent subscription
                // is lost.
                EventHandler<EventArgs> eventHandler = _changed;
                EventHandler<EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref _changed, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<EventArgs> eventHandler = _changed;
                EventHandler<EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    // Delegate.Remove takes out the last matching handler. If the handler was
                    // never added, the list stays the same and the loop ends after one pass.
                    EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref _changed, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap pattern as Changed, on its own backing field.
        /// </summary>
        public event EventHandler<EventArgs> NoListeners
        {
            add
            {
                EventHandler<EventArgs> eventHandler = _noListeners;
                EventHandler<EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref _noListeners, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<EventArgs> eventHandler = _noListeners;
                EventHandler<EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref _noListeners, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Has no body because the class holds nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    private sealed class TalkersChangedContext
    {
        public DeviceCollectionChangedEventArgs e;

        public RedundantConnectionsService service;

        internal void ProcessAddedTalkers()
        {
            // Only devices that already have an entry in the talkers map are handled here.
            foreach (IDevice device in e.AddedDevices)
            {
                ObservableDevice existing = service._talkers.GetValueOrDefault(device.EntityId);
                // Skips a device that has no existing entry, and one whose entry is already known
                // and online; only stale entries are rebuilt.
                if (existing == null || (existing.IsKnown && existing.IsOnline))
                {
                    continue;
                }

                // The old entry is removed before the device is added again so that the EntityId
                // maps to a fresh wrapper. existing.EntityId equals device.EntityId because the
                // lookup used that key.
                service.RemoveTalker(device.EntityId);
                service.AddTalker(device);
                service.RefreshConnectionsForNewTalker(existing.EntityId);
            }

            // Publishes once after the loop, so the events from all replaced talkers go out as one
            // batch.
            service.PublishCollectedEvents();
        }
    }

    private sealed class ListenerDeviceContext
    {
        public RedundantConnectionsService service;

        public ObservableDevice device;

        internal ObservableOutputStream FindTalkerStream(ObservableInputStream inputStream)
        {
            // Packs the device and the input stream together so that IsConnectionOfStream can be
            // passed as the FirstOrDefault predicate.
            ListenerStreamContext context = new ListenerStreamContext();
            context.owner = this;
            context.inputStream = inputStream;
            ConnectionData connectionData = service.Connections.FirstOrDefault(context.IsConnectionOfStream);
            // Returns null when no connection targets this input.
            if (connectionData == null)
            {
                return null;
            }

            ObservableOutputStream talkerStream = connectionData.TalkerStream;
            return talkerStream;
        }
    }

    private sealed class ListenerStreamContext
    {
        public ObservableInputStream inputStream;

        public ListenerDeviceContext owner;

        internal bool IsConnectionOfStream(ConnectionData connection)
        {
            // Matches on entity id and stream index rather than object identity, so a rebuilt
            // wrapper for the same device still matches.
            return connection.Listener.EntityId == owner.device.EntityId
                && connection.ListenerStream.Index == inputStream.Index;
        }
    }

    private sealed class ConnectionStateContext
    {
        public RedundantConnectionsService service;

        public EntityId listenerEntityId;

        public ushort listenerStreamIndex;

        public EntityId talkerEntityId;

        public ushort talkerStreamIndex;

        public ConnectionState state;

        public StreamConnectionErrorType? errorDetails;

        internal void Apply()
        {
            // The state is applied before publishing, so the published events include this change.
            service.SetNewConnectionState(listenerEntityId, listenerStreamIndex, talkerEntityId, talkerStreamIndex, state, errorDetails);
            service.PublishCollectedEvents();
        }
    }

    private sealed partial class ListenersChangedContext
    {
        public DeviceCollectionChangedEventArgs e;

        public RedundantConnectionsService service;

        internal RedundantConnectionsDeviceListChangedEventArgs ClearAllDevices()
        {
            // The spread expressions copy the values into new collections before Clear runs, so
            // the returned lists keep every device that was removed.
            RedundantConnectionsDeviceListChangedEventArgs changes = new RedundantConnectionsDeviceListChangedEventArgs
            {
                RemovedListeners = [.. service._listeners.Values],
                RemovedTalkers = [.. service._talkers.Values]
            };
            service._talkers.Clear();
            service._listeners.Clear();
            return changes;
        }
    }
}
