/*
 * Keeps the status of stored listener connections in step with talker presence, the controller's
 * own online state and MSRP failures reported for input streams. Talker offline and online events
 * move a connection between TALKER_OFFLINE and CONNECTED, raising the update handler for each
 * change. When the controller goes offline, every stored connection is dropped and reported as
 * disconnected. Back online, the connections of each known listener are derived again from whether
 * their talker is known. The setters attach this store's handlers to the stream info, AVB
 * interface and counters sources, moving them off any source held before.
 */
using ControllerService.Internal;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ControllerService
{
	public partial class AvdeccConnectionsDataStore : IInternalSingleAvdeccConnectionsDataStore, IInternalAvdeccConnectionsDataStore, IAvdeccConnectionsDataStore, IDisposable
	{
		private IAvdeccConnectionsProvider? _connectionsProvider;
		private readonly IAvdeccEntitiesDataStore _entitiesDataStore;
		private readonly ConcurrentDictionary<ulong, Dictionary<ushort, bool>> _avbInterfaceOnlineState;
		private bool _disposedValue;
		private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Handlers of AvdeccConnectionUpdated, AvdeccConnected and EntityOffline.
		/// </summary>
		private EventHandler<IAvdeccConnection>? _avdeccConnectionUpdated;
		private EventHandler<IAvdeccConnection>? _avdeccConnected;
		private EventHandler<ConnectionDataStoreEntityOfflineEventArgs>? _entityOffline;

		/// <summary>
		/// A connection is established while its talker is known, and waits for its talker while
		/// the talker is offline.
		/// </summary>
		private Task RecalculateStatusOfAllConnectionsForEntityId(ulong listenerEntityId)
		{
			// A listener with no stored connections has nothing to recompute.
			if (!_listenerConnections.TryGetValue(listenerEntityId, out var connections))
				return Task.CompletedTask;

			// Any other status, such as an MSRP failure code, is replaced by CONNECTED or
			// TALKER_OFFLINE here.
			foreach (var connection in connections.ToList())
			{
				var status = _entitiesDataStore.GetEntity(connection.TalkerEntityId) != null
					? IAvdeccConnection.AvdeccConnectionStatus.CONNECTED
					: IAvdeccConnection.AvdeccConnectionStatus.TALKER_OFFLINE;
				// Unchanged connections raise no update, so a repeated recalculation is silent.
				if (connection.Status == status)
					continue;

				connection.Status = status;
				_avdeccConnectionUpdated?.Invoke(this, connection);
			}

			return Task.CompletedTask;
		}

		/// <summary>
		/// The listeners of a talker that went offline keep their connections, marked as waiting
		/// for the talker.
		/// </summary>
		private void UpdateConnectionStatusForListeners(ulong talkerEntityId)
		{
			// Each listener's collection is copied before filtering, so it can change while
			// handlers run without breaking the enumeration.
			foreach (var connection in _listenerConnections.Values.SelectMany(connections => connections.ToList()).Where(connection => connection.TalkerEntityId == talkerEntityId))
			{
				// No check against the current status: every matching connection raises an update,
				// even if it was already waiting.
				connection.Status = IAvdeccConnection.AvdeccConnectionStatus.TALKER_OFFLINE;
				_avdeccConnectionUpdated?.Invoke(this, connection);
			}
		}

		/// <summary>
		/// The connections that waited for a talker are established again when it comes back.
		/// </summary>
		private void OnEntityOnline(object? sender, IAvdeccEntity talker)
		{
			// Only connections still waiting for this talker are restored; those holding an MSRP
			// failure status keep it.
			foreach (var connection in _listenerConnections.Values.SelectMany(connections => connections.ToList()).Where(connection => connection.TalkerEntityId == talker.EntityId && connection.Status == IAvdeccConnection.AvdeccConnectionStatus.TALKER_OFFLINE))
			{
				connection.Status = IAvdeccConnection.AvdeccConnectionStatus.CONNECTED;
				_avdeccConnectionUpdated?.Invoke(this, connection);
			}
		}

		/// <summary>
		/// A controller that goes offline sees no connection any more; back online, the known
		/// connections are checked again.
		/// </summary>
		public void OnOnlineStatusChanged(object sender, bool isOnline)
		{
			if (isOnline)
			{
				// The recalculation task is not awaited.
				_ = RecalculateStatusOfAllListenerConnections();
				return;
			}

			// Keys are copied so entries can be removed while looping; TryRemove reports each
			// listener's connections once, even if another caller removes the same key first.
			foreach (var listenerEntityId in _listenerConnections.Keys.ToList())
			{
				if (_listenerConnections.TryRemove(listenerEntityId, out var removed))
				{
					foreach (var connection in removed)
						AvdeccDisconnected?.Invoke(this, connection);
				}
			}
		}

		public void SetStreamInfoDataStore(IAvdeccStreamInfoDataStore streamInfoDataStore)
		{
			// The handler is first detached from the store held so far, so setting a store again
			// does not deliver each event twice.
			if (_streamInfoDataStore != null)
				_streamInfoDataStore.InputStreamMSRPErrorChanged -= OnStreamMsrpLatencyErrorChanged;
			SetAvdeccStreamInfoDataStore(streamInfoDataStore);
			streamInfoDataStore.InputStreamMSRPErrorChanged += OnStreamMsrpLatencyErrorChanged;
		}

		public void SetAvbInterfaceInfoProvider(IAvbInterfaceInfoProvider avbInterfaceInfoProvider)
		{
			// Same detach-then-attach order as for the stream info store.
			if (_avbInterfaceInfoProvider != null)
				_avbInterfaceInfoProvider.AvbInterfaceInfoChananged -= OnAvbInterfaceInfoStatusChanged;
			_avbInterfaceInfoProvider = avbInterfaceInfoProvider;
			avbInterfaceInfoProvider.AvbInterfaceInfoChananged += OnAvbInterfaceInfoStatusChanged;
		}

		public void SetCountersDatastore(IAvdeccCountersDataStore countersDataStore)
		{
			// Same detach-then-attach order for the counters store.
			if (_countersDataStore != null)
				_countersDataStore.InputStreamCountersChanged -= OnInputStreamCountersChanged;
			SetAvdeccCountersDataStore(countersDataStore);
			countersDataStore.InputStreamCountersChanged += OnInputStreamCountersChanged;
		}

		private void OnInputStreamCountersChanged(object? sender, InputStreamCountersChangedEventArgs e) => OnCountersChanged(sender, e);

		public ICollection<IAvdeccConnection> GetTalkersStreamConnections(ulong talkerEntityId)
		{
			// Scans every listener's connections; a talker with none gives an empty list.
			return _listenerConnections.Values
				.SelectMany(connections => connections.Where(connection => connection.TalkerEntityId == talkerEntityId))
				.ToList<IAvdeccConnection>();
		}

		/// <summary>
		/// Without MSRP failure the connection is established again.
		/// </summary>
		private void SetAndLogUnlockedNotice(ulong entityId, ushort streamIndex)
		{
			// Returns when the stream has no connection, when it is not an AvdeccConnection, or
			// when it is already CONNECTED, so nothing is logged twice.
			if (GetConnection(entityId, streamIndex) is not AvdeccConnection connection || connection.Status == IAvdeccConnection.AvdeccConnectionStatus.CONNECTED)
				return;

			_logger.Info($"Connection of 0x{entityId:X16} stream {streamIndex} has no MSRP failure any more");
			connection.Status = IAvdeccConnection.AvdeccConnectionStatus.CONNECTED;
			_avdeccConnectionUpdated?.Invoke(this, connection);
		}

		/// <summary>
		/// The MSRP failure code of the listener stream becomes the status of its connection.
		/// </summary>
		private void SetAndLogStreamFailCodeNotice(ulong entityId, ushort streamIndex)
		{
			if (GetConnection(entityId, streamIndex) is not AvdeccConnection connection)
				return;
			// A missing stream info store or no dynamic info for this stream index makes the
			// comparison false and ends the method.
			if (_streamInfoDataStore?.GetInputStreamDynamicInfo(entityId).TryGetValue(streamIndex, out var info) != true)
				return;

			// Failure codes map onto the status range above 200: a code with value 3 gives status
			// 203.
			var status = (IAvdeccConnection.AvdeccConnectionStatus)(200 + (int)info!.MsrpFailureCode);
			// A repeated report of the same failure code is neither logged nor raised again.
			if (connection.Status == status)
				return;

			_logger.Warn($"Connection of 0x{entityId:X16} stream {streamIndex} has MSRP failure {info.MsrpFailureCode}");
			connection.Status = status;
			_avdeccConnectionUpdated?.Invoke(this, connection);
		}

		private async Task RecalculateStatusOfAllListenerConnections()
		{
			// Only listeners the entities store still knows are visited.
			foreach (ulong listenerEntityId in _listenerConnections.Keys.Where(listenerEntityId => _entitiesDataStore.GetEntity(listenerEntityId) != null))
			{
				// The awaited method does its work synchronously and returns a completed task, so
				// listeners are handled one after another.
				await RecalculateStatusOfAllConnectionsForEntityId(listenerEntityId);
			}
		}
	}
}
