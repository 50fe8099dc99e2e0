/*
 * Keeps the AVDECC connections of each listener entity in a concurrent dictionary keyed by
 * listener entity id, with one list of connections per listener, and raises events when
 * connections appear, end or change. A connections provider and a stream info data store are
 * attached through setters, and each setter moves the handlers from the old source to the new one.
 * The constructor subscribes to the entities data store's offline and discovery events. Connect
 * and disconnect notifications from the provider add or remove list entries. Counter changes are
 * passed on as connection updates, and each event accessor swaps its backing delegate with a
 * compare-and-swap retry loop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ControllerService.Internal;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;

namespace ControllerService
{
	public partial class AvdeccConnectionsDataStore : IInternalSingleAvdeccConnectionsDataStore, IInternalAvdeccConnectionsDataStore, IAvdeccConnectionsDataStore, IDisposable
	{
		/// <summary>
		/// Handlers are added without a lock: the loop reads the field, builds the combined
		/// delegate, and stores it only if the field still holds what was read, so a subscription
		/// made at the same time on another thread is never overwritten.
		/// </summary>
		public event EventHandler<IAvdeccConnection>? AvdeccConnectionUpdated
		{
			add
			{
				EventHandler<IAvdeccConnection>? initialValue;
				EventHandler<IAvdeccConnection>? comparand;
				do
				{
					initialValue = _avdeccConnectionUpdated;
					var combinedValue = Delegate.Combine(initialValue, value);

					comparand = initialValue;
					// CompareExchange returns what the field held before the call; if that differs
					// from comparand, the write did not happen and the loop retries with the newer
					// value.
					initialValue = Interlocked.CompareExchange(ref _avdeccConnectionUpdated, (EventHandler<IAvdeccConnection>?)combinedValue, comparand);
				} while (initialValue != comparand);
			}
			// Delegate.Remove returns the list unchanged when the handler is not in it, so
			// removing an unknown handler just stores the same value again.
			remove
			{
				EventHandler<IAvdeccConnection>? initialValue;
				EventHandler<IAvdeccConnection>? comparand;
				do
				{
					initialValue = _avdeccConnectionUpdated;
					var combinedValue = Delegate.Remove(initialValue, value);

					comparand = initialValue;
					initialValue = Interlocked.CompareExchange(ref _avdeccConnectionUpdated, (EventHandler<IAvdeccConnection>?)combinedValue, comparand);
				} while (initialValue != comparand);
			}
		}

		/// <summary>
		/// This uses the same retry scheme as AvdeccConnectionUpdated, but on its own backing field, so the
		/// events never share handlers.
		/// </summary>
		public event EventHandler<IAvdeccConnection>? AvdeccConnected
		{
			add
			{
				EventHandler<IAvdeccConnection>? initialValue;
				EventHandler<IAvdeccConnection>? comparand;
				do
				{
					initialValue = _avdeccConnected;
					var combinedValue = Delegate.Combine(initialValue, value);

					comparand = initialValue;
					initialValue = Interlocked.CompareExchange(ref _avdeccConnected, (EventHandler<IAvdeccConnection>?)combinedValue, comparand);
				} while (initialValue != comparand);
			}
			remove
			{
				EventHandler<IAvdeccConnection>? initialValue;
				EventHandler<IAvdeccConnection>? comparand;
				do
				{
					initialValue = _avdeccConnected;
					var combinedValue = Delegate.Remove(initialValue, value);

					comparand = initialValue;
					initialValue = Interlocked.CompareExchange(ref _avdeccConnected, (EventHandler<IAvdeccConnection>?)combinedValue, comparand);
				} while (initialValue != comparand);
			}
		}

		/// <summary>
		/// Offline notifications carry their own event args type but follow the same retry loop on
		/// the _entityOffline field.
		/// </summary>
		public event EventHandler<ConnectionDataStoreEntityOfflineEventArgs>? EntityOffline
		{
			add
			{
				EventHandler<ConnectionDataStoreEntityOfflineEventArgs>? initialValue;
				EventHandler<ConnectionDataStoreEntityOfflineEventArgs>? comparand;
				do
				{
					initialValue = _entityOffline;
					var combinedValue = Delegate.Combine(initialValue, value);

					comparand = initialValue;
					initialValue = Interlocked.CompareExchange(ref _entityOffline, (EventHandler<ConnectionDataStoreEntityOfflineEventArgs>?)combinedValue, comparand);
				} while (initialValue != comparand);
			}
			remove
			{
				EventHandler<ConnectionDataStoreEntityOfflineEventArgs>? initialValue;
				EventHandler<ConnectionDataStoreEntityOfflineEventArgs>? comparand;
				do
				{
					initialValue = _entityOffline;
					var combinedValue = Delegate.Remove(initialValue, value);

					comparand = initialValue;
					initialValue = Interlocked.CompareExchange(ref _entityOffline, (EventHandler<ConnectionDataStoreEntityOfflineEventArgs>?)combinedValue, comparand);
				} while (initialValue != comparand);
			}
		}

		/// <summary>
		/// Turns MSRP failure codes in a listener stream's dynamic info into notices; nothing
		/// happens until a stream info data store is attached.
		/// </summary>
		private void OnInputStreamDynamicInfoChanged(object? sender,  StreamInputDynamicInfoChangedEvent e)
		{
			if (_streamInfoDataStore == null)
				return;

			// The per-entity info map is taken as non-null; a stream index without an entry ends
			// the handler.
			if (!_streamInfoDataStore.GetInputStreamDynamicInfo(e.EntityId)!.TryGetValue(e.StreamIndex, out StreamInputDynamicInfo? info))
				return;

			// Virtual entities get no notices, but an entity the entities store does not know
			// yields null and is still handled.
			if (_entitiesDataStore.GetEntity(e.EntityId)?.IsVirtual == true)
				return;


			// NoFailure gives the unlocked notice, and the two listed failure codes give the fail
			// code notice; any other code gives no notice at all.
			if (info.MsrpFailureCode == MsrpFailureCode.NoFailure)
				SetAndLogUnlockedNotice(e.EntityId, e.StreamIndex);

			if (info.MsrpFailureCode == MsrpFailureCode.EgressPortNotAVBCapable || info.MsrpFailureCode == MsrpFailureCode.InsufficientBandwidth)
				SetAndLogStreamFailCodeNotice(e.EntityId, e.StreamIndex);
		}

		/// <summary>
		/// Records a new listener-to-talker connection and announces it through AvdeccConnected.
		/// </summary>
		private void OnInputStreamConnected(object? sender, ConnectedEvent e)
		{
			// A listener seen for the first time gets an empty list before any lookup uses it.
			if (!_listenerConnections.ContainsKey(e.ListenerEntityId))
				_listenerConnections[e.ListenerEntityId] = new List<AvdeccConnection>();

			// A repeated notification for the same talker entity and stream index is dropped, so
			// the list never holds two equal entries and AvdeccConnected is not raised twice.
			if (GetConnection(e.ListenerEntityId, e.ListenerStreamIndex) is AvdeccConnection existing)
			{
				if (existing.TalkerEntityId == e.TalkerEntityId && existing.TalkerStreamIndex == e.TalkerStreamIndex)
					return;

				// The stream now listens to another talker stream: the connection to the previous
				// one ends before the new one is added.
				OnInputStreamDisconnected(sender, new DisconnectedEvent(e.ListenerEntityId, e.ListenerStreamIndex));
			}

			var connection = new AvdeccConnection(e.ListenerEntityId, e.ListenerStreamIndex, e.TalkerEntityId, e.TalkerStreamIndex, e.ConnectionType)
			{
				Status = IAvdeccConnection.AvdeccConnectionStatus.CONNECTED
			};
			var listenerConnections = _listenerConnections[e.ListenerEntityId];
			// Writes to the list are made under a lock on the list itself.
			lock (listenerConnections)
			{
				listenerConnections.Add(connection);
			}
			// The event is raised only after the connection is in the list, so a handler calling
			// GetConnection already finds it.
			_avdeccConnected?.Invoke(this, connection);
		}

		/// <summary>
		/// Removes the first connection on the given listener stream index; an unknown listener or
		/// stream index returns without raising anything.
		/// </summary>
		private void OnInputStreamDisconnected(object? sender, DisconnectedEvent e)
		{
			if (!_listenerConnections.TryGetValue(e.ListenerEntityId, out var listenerConnections))
				return;

			var listenerIndex = listenerConnections.FindIndex(element => element.ListenerStreamIndex == e.ListenerStreamIndex);
			if (listenerIndex == -1)
				return;

			// The connection is read before RemoveAt so that subscribers still receive the entry
			// that was removed.
			var connection = listenerConnections[listenerIndex];
			lock (listenerConnections)
			{
				listenerConnections.RemoveAt(listenerIndex);
			}
			AvdeccDisconnected?.Invoke(this, connection);
		}

		/// <summary>
		/// GetOrAdd creates the per-interface map on the first status for an entity; later statuses
		/// overwrite the value for that interface index, so only the latest online state is kept.
		/// </summary>
		private void OnAvbInterfaceInfoStatusChanged(object? sender, AvbInterfaceInfoStatus e)
		{
			_avbInterfaceOnlineState.GetOrAdd(e.EntityID, new Dictionary<ushort, bool>())[e.InterfaceIndex] = e.IsOnline;

			var isVirtual = _entitiesDataStore.GetEntity(e.EntityID)?.IsVirtual ?? null;
			if (isVirtual != null)
				return;
		}

		private void OnStreamMsrpLatencyErrorChanged(object? sender, StreamMsrpLatencyErrorChangedEvent e)
		{
			// With the null-conditional chain, a missing store, a missing info map or a missing
			// stream index all fail to equal true and end the handler.
			if (_streamInfoDataStore?.GetInputStreamDynamicInfo(e.EntityId)?.TryGetValue(e.StreamIndex, out _) != true)
				return;

			if (GetConnection(e.EntityId, e.StreamIndex) is not AvdeccConnection connection)
				return;

			var isVirtual = _entitiesDataStore.GetEntity(connection.ListenerEntityId)?.IsVirtual ?? null;
			if (isVirtual != null)
				return;
		}

		/// <summary>
		/// Scans every listener's list for connections fed by one talker stream; for example, two
		/// listeners each connected to stream 0 of talker 5 give a collection of two.
		/// </summary>
		private ICollection<IAvdeccConnection> GetDependentConnections(UInt64 talkerEntityId, UInt16 streamIndex)
		{
			List<IAvdeccConnection> connections = new List<IAvdeccConnection>();
			foreach (var listenerConnections in _listenerConnections.Values)
			{
				var matching = listenerConnections.Where(x => x.TalkerEntityId == talkerEntityId && x.TalkerStreamIndex == streamIndex).ToList();
				connections.AddRange(matching);
			}

			return connections;
		}

		private ICollection<IAvdeccConnection> GetFailedDependentConnections()
		{
			List<IAvdeccConnection> connections = new List<IAvdeccConnection>();
			foreach (var listenerConnections in _listenerConnections.Values)
			{
				foreach (var listenerConnection in listenerConnections)
				{
				}
			}

			return connections;
		}

		private ICollection<IAvdeccConnection> MarkDependentConnectionAborted(UInt64 talkerEntityId, UInt16 streamIndex)
		{
			List<IAvdeccConnection> connections = new List<IAvdeccConnection>();
			foreach (var listenerConnections in _listenerConnections.Values)
			{
				List<AvdeccConnection> connectionStatuses = listenerConnections.Where(x => x.TalkerEntityId == talkerEntityId && x.TalkerStreamIndex == streamIndex).ToList();
			}

			return connections;
		}

		private ICollection<IAvdeccConnection> MarkDependentConnectionNoSRP(UInt64 talkerEntityId, UInt16 streamIndex)
		{
			List<IAvdeccConnection> connections = new List<IAvdeccConnection>();
			foreach (var listenerConnections in _listenerConnections.Values)
			{
				List<AvdeccConnection> connectionStatuses = listenerConnections.Where(x => x.TalkerEntityId == talkerEntityId && x.TalkerStreamIndex == streamIndex).ToList();

				foreach (var listenerConnection in connectionStatuses)
				{
				}
			}

			return connections;
		}

		private ICollection<IAvdeccConnection> RemoveDependentConnectionNoSRP(UInt64 talkerEntityId, UInt16 streamIndex)
		{
			List<IAvdeccConnection> connections = new List<IAvdeccConnection>();
			foreach (var listenerConnections in _listenerConnections.Values)
			{
				List<AvdeccConnection> connectionStatuses = listenerConnections.Where(x => x.TalkerEntityId == talkerEntityId && x.TalkerStreamIndex == streamIndex).ToList();
			}

			return connections;
		}

		/// <summary>
		/// Entity offline and discovery events are subscribed here, while the stream info,
		/// connections and counters stores are attached later through their setters.
		/// </summary>
		public AvdeccConnectionsDataStore(IAvdeccEntitiesDataStore entitiesDataStore)
		{
			_listenerConnections = new ConcurrentDictionary<UInt64, List<AvdeccConnection>>();
			_entitiesDataStore = entitiesDataStore;
			_avbInterfaceOnlineState = new ConcurrentDictionary<UInt64, Dictionary<UInt16, bool>>();
			_entitiesDataStore.EntityOffline += OnEntityOffline;
			_entitiesDataStore.EntityDiscovered += OnEntityOnline;
		}

		/// <summary>
		/// The handler is detached from the previous store before the field is replaced, so the old
		/// store no longer calls in; passing null just detaches.
		/// </summary>
		public void SetAvdeccStreamInfoDataStore(IAvdeccStreamInfoDataStore? avdeccStreamInfoDataStore)
		{
			if (_streamInfoDataStore != null)
				_streamInfoDataStore.InputStreamDynamicInfoChanged -= OnInputStreamDynamicInfoChanged;

			_streamInfoDataStore = avdeccStreamInfoDataStore;
			if (_streamInfoDataStore != null)
				_streamInfoDataStore.InputStreamDynamicInfoChanged += OnInputStreamDynamicInfoChanged;
		}

		public IAvdeccStreamInfoDataStore? GetAvdeccStreamInfoDataStore()
		{
			return _streamInfoDataStore;
		}

		/// <summary>
		/// Both the connect and the disconnect handlers move together from the old provider to the
		/// new one.
		/// </summary>
		public void SetAvdeccConnectionsProvider(IAvdeccConnectionsProvider? avdeccConnectionsProvider)
		{
			if (_connectionsProvider != null)
			{
				_connectionsProvider.InputStreamConnected -= OnInputStreamConnected;
				_connectionsProvider.InputStreamDisconnected -= OnInputStreamDisconnected;
			}

			_connectionsProvider = avdeccConnectionsProvider;
			if (_connectionsProvider != null)
			{
				_connectionsProvider.InputStreamConnected += OnInputStreamConnected;
				_connectionsProvider.InputStreamDisconnected += OnInputStreamDisconnected;
			}
		}

		public IAvdeccConnectionsProvider? GetAvdeccConnectionsProvider()
		{
			return _connectionsProvider;
		}

		/// <summary>
		/// Flattens all listener lists into a new list, so callers get a snapshot instead of the
		/// stored lists.
		/// </summary>
		public ICollection<IAvdeccConnection> GetConnections()
		{
			return _listenerConnections.Values.SelectMany(x => x).ToList<IAvdeccConnection>();
		}

		/// <summary>
		/// An unknown listener entity gives an empty array; otherwise a copy of that listener's
		/// list is returned.
		/// </summary>
		public ICollection<IAvdeccConnection> GetConnections(UInt64 entityId)
		{
			if (!_listenerConnections.TryGetValue(entityId, out var connectionStatuses))
				return Array.Empty<AvdeccConnection>();

			return connectionStatuses.ToList<IAvdeccConnection>();
		}

		/// <summary>
		/// Returns null when the listener entity is unknown or has no connection on the stream
		/// index, and otherwise the first match in the list.
		/// </summary>
		public IAvdeccConnection? GetConnection(UInt64 listenerEntityId, UInt32 listenerStreamIndex)
		{
			if (!_listenerConnections.TryGetValue(listenerEntityId, out var listenerConnections))
				return null;

			var listenerIndex = listenerConnections.FindIndex(element => element.ListenerStreamIndex == listenerStreamIndex);
			if (listenerIndex == -1)
				return null;

			return listenerConnections[listenerIndex];
		}

		/// <summary>
		/// Counter changes on a listener stream with a stored connection are re-raised as an update
		/// of that connection; streams without one are ignored.
		/// </summary>
		public void OnCountersChanged(object? sender, InputStreamCountersChangedEventArgs e)
		{
			var entityId = e.EntityId;
			var streamId = e.StreamIndex;

			if (_listenerConnections.TryGetValue(entityId, out var connections))
			{
				var connection = connections.FirstOrDefault(c => c.ListenerStreamIndex == streamId);
				if (connection != null)
				{
					UpdateConnection(connection);
				}
			}
		}

		/// <summary>
		/// The counters store is only kept here; this setter subscribes to none of its events.
		/// </summary>
		public void SetAvdeccCountersDataStore(IAvdeccCountersDataStore? avdeccCountersDataStore)
		{
			_countersDataStore = avdeccCountersDataStore;
		}

		/// <summary>
		/// New counters of a connected stream are passed on as an update of its connection.
		/// </summary>
		private void UpdateConnection(AvdeccConnection connectionStatus)
		{
			// With no subscribers the null-conditional call does nothing.
			_avdeccConnectionUpdated?.Invoke(this, connectionStatus);
		}
	}
}
