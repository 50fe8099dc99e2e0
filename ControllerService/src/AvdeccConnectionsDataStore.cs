/*
 * Keeps the controller's view of AVDECC stream connections, grouped in lists per listener entity
 * id, and derives each connection's status from several event sources. The constructor subscribes
 * to the connections provider, the stream info and counters data stores and the AVB interface
 * provider, and starts a background loop that wakes every second. OnAvdeccConnectionAvailable
 * stores a new connection only if the listener's AVB interface has an entry in the online-state
 * map and the talker stream id matches exactly. Later stream info, MSRP and counter events find
 * the stored connection by listener entity and stream index, recompute its status with a
 * CalculateConnectionStatus overload and report changes through OnAvdeccConnectionModified.
 * Offline interfaces, frozen inputs and media lock counter changes end connections through
 * TerminateConnection, and provider termination events remove them from the store in
 * OnAvdeccConnectionTerminated.
 */
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using NLog;
using ControllerService.Internal;
using System.Collections.Concurrent;
using System;
using System.Collections.Generic;
using System.Linq;
using AvdeccConnectionStatus = ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus;

namespace ControllerService
{
	/// <summary>
	/// Container for storing AVDECC connection data from the controller service.
	/// </summary>
	public partial class AvdeccConnectionsDataStore : IInternalSingleAvdeccConnectionsDataStore, IInternalAvdeccConnectionsDataStore, IAvdeccConnectionsDataStore, IDisposable
	{
		#region Private Variables

		

		private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Stored connections keyed by listener entity id; each list holds that listener's
		/// connections to any talker, in the order they were added. A key is dropped when a
		/// termination empties its list, and the whole key is dropped if adding a new connection
		/// throws. The lists are plain List instances, so loops that may terminate connections
		/// iterate ToList copies.
		/// </summary>
		private readonly ConcurrentDictionary<ulong, List<AvdeccConnection>> _listenerConnections = new();
        /// <summary>
        /// Dictionary of grandmasters grouped by port id.
        /// </summary>
        private readonly ConcurrentDictionary<ulong, Dictionary<ushort, ulong>> _grandmastersInfo = new();
        /// <summary>
        /// Keeps information about the state of the avb interface
        /// </summary>
        private readonly ConcurrentDictionary<ulong, Dictionary<ushort, bool>> _avbInterfaceOnlineState = new();
		/// <summary>
		/// Name put in brackets at the start of most log lines of this store.
		/// </summary>
		private readonly string _dataStoreName;
		/// <summary>
		/// Provider whose added, modified and terminated events feed this store; it is also queried
		/// for the current connection flags of a listener stream.
		/// </summary>
		private IAvdeccConnectionsProvider _connectionsProvider;
		/// <summary>
		/// Supplies MSRP and dynamic stream input events, and the talker output stream ids checked
		/// before a new connection is stored.
		/// </summary>
		private IAvdeccStreamInfoDataStore _streamInfoDataStore;
		/// <summary>
		/// Resolves talker and listener entities for the virtual entity checks when a connection is
		/// added and when it is terminated.
		/// </summary>
		private readonly IAvdeccEntitiesDataStore _entitiesDataStore;
		/// <summary>
		/// Raises the online-state snapshots copied into _avbInterfaceOnlineState and answers
		/// sibling port queries.
		/// </summary>
		private IAvbInterfaceInfoProvider _avbInterfaceInfoProvider;
		/// <summary>
		/// Raises frozen, counter and aggregation events, and lists the listener ports that have a
		/// discovered media locked counter.
		/// </summary>
		private IAvdeccCountersDataStore _countersDataStore;
        /// <summary>
        /// Background checker loop started by the constructor; it runs until _cts is cancelled.
        /// </summary>
        private readonly System.Threading.Tasks.Task _countersCheckerTask;
        /// <summary>
        /// Cancelling this token wakes the one second wait in the checker loop early and ends the
        /// loop.
        /// </summary>
        private readonly System.Threading.CancellationTokenSource _cts;
        private bool _disposedValue;
		#endregion


		#region Events

		/// <summary>
		/// Event to notify that a new connection is available.
		/// </summary>
		public event EventHandler<IAvdeccConnection>? AvdeccConnectionAvailable;

		/// <summary>
		/// Event to notify that a connection is to be removed.
		/// </summary>
		public event EventHandler<IAvdeccConnection>? AvdeccConnectionTerminated ;

		#endregion
		/// <summary>
		/// Raised by OnAvdeccConnectionModified after a stored connection's status and previous
		/// status are updated; being private, only this class can subscribe to it.
		/// </summary>
		private event EventHandler<IAvdeccConnection>? AvdeccConnectionModified;
		/// <summary>
		/// Plain delegate field, invoked after a connection is removed in
		/// OnAvdeccConnectionTerminated with the listener and talker entity ids and stream indexes
		/// of the removed connection.
		/// </summary>
		private EventHandler<ConnectionDataStoreEntityOfflineEventArgs>? AvdeccConnectionTerminatedOfflineEntity;

		/// <summary>
		/// Constructs a new <see cref="AvdeccConnectionsDataStore"/> and registers event handlers.
		/// </summary>
		/// <param name="name">The name for the dataStore instance.</param>
		/// <param name="connectionsProvider">the connection provider.</param>
		/// <param name="avbInterfaceInfoProvider">the avb interface provider.</param>
		/// <param name="streamInfoDataStore">the stream info data store provider.</param>
		/// <param name="countersDataStore">the counters data store provider.</param>
		/// <param name="entitiesDataStore">The datastore containing all the entities.</param>
		public AvdeccConnectionsDataStore(string name, IAvdeccConnectionsProvider connectionsProvider,
			IAvbInterfaceInfoProvider avbInterfaceInfoProvider,
			IAvdeccStreamInfoDataStore streamInfoDataStore,
			IAvdeccCountersDataStore countersDataStore,
			IAvdeccEntitiesDataStore entitiesDataStore)
        {
            _dataStoreName = name;
			_connectionsProvider = connectionsProvider;
			_streamInfoDataStore = streamInfoDataStore;
			_avbInterfaceInfoProvider = avbInterfaceInfoProvider;
			_countersDataStore = countersDataStore;
		
			// Handlers for new, modified and terminated connections reported by the provider.
			_connectionsProvider.AvdeccConnectionAvailable += ProviderOnAvdeccConnectionAvailable;
			_connectionsProvider.AvdeccConnectionModified += ProviderOnAvdeccConnectionModified;
			_connectionsProvider.AvdeccConnectionTerminated += ProviderOnAvdeccConnectionTerminated;
			// Stream info events update the latency, MSRP failure and dynamic info of a stored
			// connection and recompute its status.
			_streamInfoDataStore.StreamInputMsrpLatencyErrorChanged += StreamInfoDataStore_StreamInputMsrpLatencyErrorChanged;
			_streamInfoDataStore.StreamInputMsrpFailureChanged += StreamInfoDataStore_StreamInputMsrpFailureChanged;
			_streamInfoDataStore.StreamInputMsrpLatencyChanged += StreamInfoDataStore_StreamInputMsrpLatencyChanged;
			_streamInfoDataStore.StreamInputDynamicInfoChanged += StreamInfoDataStore_StreamInputDynamicInfoChanged;
			// Counter events can freeze and terminate all of a listener's connections, update the
			// counter flags of one connection, or react to aggregated media lock counters.
			_countersDataStore.InputStreamConnectionsFrozen += CountersDataStore_InputStreamConnectionsFrozen;
			_countersDataStore.StreamInputCountersChanged += CountersDataStore_StreamInputCountersChanged;
			_countersDataStore.ListenerCountersAggregationChanged +=
				OnListenerCountersAggregationChanged;
			// The online-status update replaces the whole interface online-state map that the
			// checker loop and the add path read.
			_avbInterfaceInfoProvider.AvbInterfacesOnlineStatusUpdated +=
				AvbInterfacesProviderOfflineOfflineInterfacesUpdate;
			_avbInterfaceInfoProvider.AvbInterfaceGrandMasterGidUpdated +=
				AvbInterfaceGrandMasterGidUpdated;
			_entitiesDataStore = entitiesDataStore;
			// LongRunning asks the default scheduler for a dedicated thread, because the loop
			// blocks in WaitOne between passes.
			_cts = new();
            _countersCheckerTask = System.Threading.Tasks.Task.Factory
				.StartNew(() => ListenerConnectionscounterChecker(_cts.Token),
					_cts.Token, System.Threading.Tasks.TaskCreationOptions.LongRunning,
					System.Threading.Tasks.TaskScheduler.Default);
		}

		/// <summary>
		/// Gets the connection given the listener entity id and listener stream index
		/// </summary>
		/// <param name="listenerEntityId"></param>
		/// <param name="listenerStreamIndex"></param>
		/// <returns>returns an <see cref="IAvdeccConnection"/></returns>
		internal IAvdeccConnection? GetConnection(ulong listenerEntityId,
			uint listenerStreamIndex)
		{
			// Matches on listener stream index alone, so when several entries share a stream index
			// the first added wins; returns null when the listener has no list or no match.
			if (!this._listenerConnections.TryGetValue(listenerEntityId,
				out var connections)) return null;

			return connections
				.Find(conn => conn.ListenerStreamIndex == listenerStreamIndex);
		}

		/// <summary>
		/// Get a connection from the store.
		/// </summary>
		/// <param name="talkerEntityId">The id of the associated Talker Entity.</param>
		/// <param name="listenerEntityId">The id of the associated Listener Entity.</param>
		/// <param name="listenerStreamIndex">The stream index of the associated Listener Stream.</param>
		/// <returns>Requested <see cref="IAvdeccConnection" /> instance.</returns>
		IAvdeccConnection? IAvdeccConnectionsDataStore.GetConnection(ulong talkerEntityId, ulong listenerEntityId,
			uint listenerStreamIndex)
		{
			// Unlike the internal overload, the talker entity must match as well; the talker
			// stream index is not compared.
			if (!this._listenerConnections.TryGetValue(listenerEntityId,
				out var connections)) return null;

			return connections
				.Find(conn => conn.TalkerEntityId == talkerEntityId &&
					conn.ListenerStreamIndex == listenerStreamIndex);
		}

		/// <summary>
		/// Gets a collection of all connections.
		/// </summary>
		/// <returns>Requested collection of all <see cref="IAvdeccConnection" /> instances.</returns>
		ICollection<IAvdeccConnection> IAvdeccConnectionsDataStore.GetConnections()
		{
			// Flattens every listener's list into a new List, so the returned collection does not
			// change when connections are later added or removed; the connection objects
			// themselves are shared.
			return this._listenerConnections.Values.SelectMany(conns => conns).Cast<IAvdeccConnection>().ToList();
		}

		/// <summary>
		/// Gets a collection of all connections of the given talker entity id
		/// </summary>
		/// <param name="talkerEntityId">The talker entity id filter.</param>
		/// <returns>Requested collection of all <see cref="IAvdeccConnection" /> instances.</returns>
		ICollection<IAvdeccConnection> IAvdeccConnectionsDataStore.GetTalkerConnections(ulong talkerEntityId)
		{
			// Scans every listener's list; an unknown talker id yields an empty collection, not
			// null.
			var talkerConnections = new List<IAvdeccConnection>();
			foreach (var listenerConnections in this._listenerConnections)
			{
				talkerConnections.AddRange(listenerConnections.Value.Where(conn => conn.TalkerEntityId == talkerEntityId)
					.ToList());
			}

			return talkerConnections;
		}

		/// <summary>
		/// Checker of all the connections whether they are available. execute every second
		/// </summary>
		private void ListenerConnectionscounterChecker(System.Threading.CancellationToken token)
        {
	        // Each pass sleeps up to one second first, so the first check happens about a second
	        // after construction.
	        while (!token.IsCancellationRequested)
            {
	            // WaitOne returns early when the token is cancelled, and the pass below still runs
	            // once more before the loop condition is tested again.
	            token.WaitHandle.WaitOne(TimeSpan.FromSeconds(1));
                foreach (var listener in _listenerConnections)
                {
					// For each connection of the listener, check the online status of the avb
					// interface of the listener. If the avb interface of the listener is offline,
					// terminate the connection
                    foreach (var connection in listener.Value.ToList())
                    {
	                    // The connection id is only used in the debug log line below.
	                    var connectionId = connection.GetConnectionId(token);
	                    _logger.Debug(
                            $"[{_dataStoreName}] Now Trying to terminate connection for {connectionId}");
						// Get the online state of the avb interfaces of the listener
						_avbInterfaceOnlineState.TryGetValue(connection.ListenerEntityId, out var listeners);

	                    // With no online-state entry for the listener entity, its connections are
	                    // kept; the same happens while the online-state map is being cleared and
	                    // refilled.
	                    if (listeners is null)
	                    {
		                    continue;
	                    }
						
						// skip the connection if the avb interface is online
						if (listeners.TryGetValue(
							    connection.AvbInterfaceIndex, 
							    out var currentAvbInterface) 
						    && currentAvbInterface)
						{
							// Example: entity 5 maps {0: true, 1: false}; a connection on
							// interface 0 continues here, one on interface 1 is terminated with
							// false, and one on interface 2, absent from the map, is terminated
							// with the default false left by TryGetValue.
							continue;
						}
						
						// the avb interface is offline, terminate the connection
						TerminateConnection(connection, currentAvbInterface, null);
                    }
                }
            }
        }

		

        /// <summary>
        /// Updated terminate connections based if the associated interface is online using operstatus event
        /// </summary>
        /// <param name="interfaces">Avb interfaces</param>
        private void AvbInterfacesProviderOfflineOfflineInterfacesUpdate(
	        IReadOnlyDictionary<ulong, IReadOnlyDictionary<ushort, bool>> interfaces)
        {
	        _logger.Trace($"[{_dataStoreName}] AvbInterfacesProviderOnlineOfflineInterfacesUpdate trigged by OperStatus");

	        try
	        {
		        // The map is cleared and refilled rather than merged, so entities or interfaces
		        // absent from the new snapshot disappear, and the checker then terminates
		        // connections whose listener entity is present but whose interface index is
		        // missing.
		        _avbInterfaceOnlineState.Clear();
		        foreach (var entity in interfaces)
		        {
			        foreach (var avbInterface in entity.Value)
			        {
				        // GetOrAdd allocates a new inner dictionary on each call but keeps the
				        // first one stored for the entity; Add throws on a repeated interface
				        // index, which the unique keys of the source dictionary rule out.
				        _avbInterfaceOnlineState.GetOrAdd(entity.Key, new Dictionary<ushort, bool>()).Add(avbInterface.Key,
					        avbInterface.Value);
			        }
		        }
	        }
	        catch (Exception exception)
	        {
		        // On failure the map stays as far as it had been refilled, possibly empty.
		        _logger.Error(exception,
			        $"[{this._dataStoreName}] Unable to update avb interfaces state to {interfaces}. Error is:");
	        }
        }
        
		/// <summary>
		/// Unpacks an online-status change for one interface and hands it to
		/// CheckForAvbInterfaceOffline, logging rather than rethrowing any failure.
		/// </summary>
		private void OnAvbInterfacesDataStoreAvbInterfaceOnlineStatusChanged(object? sender, AvbInterfaceOnlineStatusChangedEventsArg arg)
        {
            uint avbInterfaceIndex = arg.AvbInterfaceIndex;
            ulong entityId = arg.EntityId;
            bool status = arg.OnlineStatus;
            try
            {
                this.CheckForAvbInterfaceOffline(entityId, avbInterfaceIndex, status);

            }
            catch (Exception exception)
            {
                _logger.Error(exception, $"[{_dataStoreName}]. Error in avb interface online status change callback. EntityId: {entityId} AvbInterfaceIndex: {avbInterfaceIndex} OnlineStatus: {status} \n Error: {exception.Message}.");
            }
        }
        /// <summary>
        /// Disconnects the connection if the avbinterface is offline
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="avbInterfaceIndex"></param>
        /// <param name="online"></param>
        private void CheckForAvbInterfaceOffline(ulong entityId, uint avbInterfaceIndex,
            bool online)
        {
            // Only the listener entity's own connections on the given interface index are
            // considered; nothing happens if the entity has no stored connections.
            if (this._listenerConnections.TryGetValue(entityId, out var connections))
            {
	            var connectionsList = from conn in connections
		            where conn.AvbInterfaceIndex == avbInterfaceIndex
		            select conn;

            
	            // ToList copies the matches first, so terminating connections inside the loop does
	            // not affect the enumeration.
	            connectionsList.ToList().ForEach(connection =>
	            {
		            bool clockDomainGmInfoExist =
			            GetSiblingPortIdHasGrandMasterDefined(connection);

		            // A connection survives only when the interface is online and the sibling
		            // check returns true; in every other case it is terminated with the online
		            // flag passed through. Example: online with a listener GM gid of 0 and one
		            // sibling port keeps it, while online with a nonzero GM gid gets false from
		            // the check and is terminated.
		            if (clockDomainGmInfoExist && online)
			            return;

		            this.TerminateConnection(connection, online, null);

	            });
            }
		}
        /// <summary>
        /// Gets the sibling port id grandmaster define
        /// </summary>
        /// <param name="connection">The connection to evaluate.</param>
        /// <returns>True if the clock domain has a grandmaster defined.</returns>
        private bool GetSiblingPortIdHasGrandMasterDefined(AvdeccConnection connection)
        {
            bool clockDomainGmInfoExist = false;
            // Only the number of sibling ports is used; none of their grandmaster ids is read.
            var siblingPortIds = _avbInterfaceInfoProvider.GetSiblingPortIds(connection.ListenerEntityId, connection.AvbInterfaceIndex);
	        ulong? listenerClockDomainGMGid = connection.ListenerClockDomainGMGid;
            // Returns true only when the listener has no usable GM gid (null or 0) and at least
            // one sibling port exists; a listener with a nonzero GM gid always gets false,
            // whatever its siblings.
            if (listenerClockDomainGMGid is null or 0UL) // Listener doesn't have a valid GM gid
            {
                switch (siblingPortIds.Count)
                {
                    case <= 0:
                        break;
                    case > 0:
                        clockDomainGmInfoExist =
                            true; // Sibling avb interface has a valid GM gid, so we shouldn't kill the connection

                        break;
                }
            }

            return clockDomainGmInfoExist;
        }
        /// <summary>
        /// Callback for <see cref="IAvdeccConnectionsProvider.AvdeccConnectionTerminated"/>.
        /// </summary>
        private void ProviderOnAvdeccConnectionTerminated(object? sender, AvdeccConnectionTerminatedEventsArg arg)
        {
            // The store update is wrapped so that a failure is logged here and does not propagate
            // into the provider's event invocation.
            _logger.Trace(
                $"[{this._dataStoreName}]. {nameof(AvdeccConnectionsDataStore)}.{nameof(this.ProviderOnAvdeccConnectionTerminated)} called.");
            try
            {
                _logger.Debug(
                    $"Detected EntityId: {arg.GetLogFormattedEntityId()} and StreamIndex: {arg.StreamIndex} has been terminated.");
                this.OnAvdeccConnectionTerminated(arg);
            }
            catch (Exception exception)
            {
                _logger.Error(exception,
                    $"[{this._dataStoreName}]. Error in avdecc connection terminated callback. AvdeccConnection: {arg} \n Error:");
            }
        }

        /// <summary>
        /// Callback for <see cref="IAvdeccConnectionsProvider.AvdeccConnectionModified"/>.
        /// </summary>
        private void ProviderOnAvdeccConnectionModified(object? sender, StreamInputDynamicInfoChangedEvent arg)
        {
            _logger.Debug($"[{this._dataStoreName}]. {nameof(AvdeccConnectionsDataStore)}.{nameof(this.ProviderOnAvdeccConnectionModified)} called.");
            try
            {
                _logger.Debug($"{GetOwnedLogEntityName(arg.EntityId)} Status Flags Update, StreamIndex: {arg.StreamIndex}, StatusFlags: {arg.DynamicInfo.StatusFlags}, Changed Flags: {arg.ChangedFlags}.");
                // The lookup ignores the talker; the first stored connection on this listener
                // stream index is the one updated.
                if (this._listenerConnections.TryGetValue(arg.EntityId,
                        out var connections) && connections.Find(conn => conn.ListenerStreamIndex == arg.StreamIndex)
                        is AvdeccConnection connection)
                {
                    // We need to update the connection in the datastore
                    var prevConnectionStatus = connection.Status;
                    // Recomputed with the StreamInputDynamicInfo overload, so dynamic info that is
                    // not a StreamInput always gives NotConnected.
                    connection.Status = this.CalculateConnectionStatus(connection, arg.DynamicInfo);
                    // The previous status is passed explicitly because Status has already been
                    // overwritten; OnAvdeccConnectionModified then copies the same object's status
                    // onto itself and raises the event.
                    if (prevConnectionStatus != connection.Status)
                        this.OnAvdeccConnectionModified(connection, prevConnectionStatus);
                }
            }
            catch (Exception exception)
            {
                _logger.Error(exception, $"{exception.Message} Stream Input Control Update Error, EntityId: {arg.GetLogFormattedEntityId()}, StreamIndex: {arg.StreamIndex}, StatusFlags: {arg.DynamicInfo.StatusFlags}, Dynamic Info: {arg.DynamicInfo.GetType().FullName}");

            }
        }

        /// <summary>
        /// Callback for <see cref="IAvdeccStreamInfoDataStore.StreamInputMsrpLatencyErrorChanged"/>.
        /// </summary>
        private void StreamInfoDataStore_StreamInputMsrpLatencyErrorChanged(object? sender, StreamMsrpLatencyErrorChangedEvent arg)
        {
            _logger.Trace($"[{this._dataStoreName}]. {nameof(AvdeccConnectionsDataStore)}.{nameof(this.StreamInfoDataStore_StreamInputMsrpLatencyErrorChanged)} called.");

            try
            {
                _logger.Debug($"{GetOwnedLogEntityName(arg.EntityId)} Latency Error, StreamIndex: {arg.StreamIndex}, Error: {arg.Error}.");
                if (this._listenerConnections.TryGetValue(arg.EntityId,
                        out var connections) && connections.Find(conn => conn.ListenerStreamIndex == arg.StreamIndex)
                        is AvdeccConnection connection)
                {
	              
                    // Error is mapped to a marker value, 1 when set and 0 when clear; any other
                    // value of Error leaves the stored latency untouched.
                    connection.MsrpAccumulatedLatency = arg.Error switch
	                {
		                // Update the latency
		                true => 1u, // > 250 nano seconds
		                false => 0u, // < 250 nano seconds
		                _ => connection.MsrpAccumulatedLatency
	                };
                    
                    // We need to calculate the connection status.
                    var prevConnectionStatus = connection.Status;
                    // Status is recomputed only when the listener's interface has an entry in the
                    // online-state map; otherwise only the latency marker changes.
                    this._avbInterfaceOnlineState.TryGetValue(arg.EntityId, out var avbInterfaceDynamicInfos);
                    if (avbInterfaceDynamicInfos != null && avbInterfaceDynamicInfos.TryGetValue(connection.AvbInterfaceIndex, out var avbInterfaceDynamicInfo))
                    {
                        connection.Status = this.CalculateConnectionStatus(connection, avbInterfaceDynamicInfo);

                        if (prevConnectionStatus != connection.Status)
                            this.OnAvdeccConnectionModified(connection, prevConnectionStatus);
                    }
                }
            }
            catch (Exception exception)
            {
                _logger.Error(exception, $"Error update MSRP Latency Error, EntityId: {arg.GetLogFormattedEntityId()}, StreamIndex: {arg.StreamIndex}, Error: {arg.Error}.");

            }
        }

        /// <summary>
        /// Callback for <see cref="IAvdeccStreamInfoDataStore.StreamInputMsrpFailureChanged"/>.
        /// </summary>
        private void StreamInfoDataStore_StreamInputMsrpFailureChanged(object? sender, StreamMsrpFailureChangedEvent arg)
        {
            _logger.Trace($"[{this._dataStoreName}]. {nameof(AvdeccConnectionsDataStore)}.{nameof(this.StreamInfoDataStore_StreamInputMsrpFailureChanged)} called.");

            try
            {
                _logger.Debug($"{GetOwnedLogEntityName(arg.EntityId)} Msrp Failure Update, StreamIndex: {arg.StreamIndex}, MsrpFailureCode: {arg.FailureCode}.");
                if (this._listenerConnections.TryGetValue(arg.EntityId,
                        out var connections) && connections.Find(conn => conn.ListenerStreamIndex == arg.StreamIndex)
                        is AvdeccConnection connection)
                {
                    // We need to update the connection status
                    var prevConnectionStatus = connection.Status;
                    // A null or None failure code falls back to the status flag calculation;
                    // InsufficientBandwidth and every other code map straight to their error
                    // statuses.
                    connection.Status = this.CalculateConnectionStatus(connection, arg.FailureCode);
                    if (prevConnectionStatus != connection.Status)
                        this.OnAvdeccConnectionModified(connection, prevConnectionStatus);

                    // This runs after the notification above. Example: PreviousMsrpFailureCode is
                    // ReservationConflict, PreviousStatus is ListenerMisconfigured and the new
                    // code is None, so the status is forced back to ListenerMisconfigured and
                    // PreviousMsrpFailureCode becomes None, meaning the next clear code no longer
                    // holds it. Subscribers are not notified of this override.
                    if (arg.FailureCode == MsrpFailureCode.None
                        && connection.PreviousStatus == AvdeccConnectionStatus.ListenerMisconfigured
                        && connection.PreviousMsrpFailureCode != MsrpFailureCode.None)
                    {
                        // Ensure our status remains ListenerMisconfigured until an all clear is received.
                        connection.Status = AvdeccConnectionStatus.ListenerMisconfigured;
                        // Clear the previous status
                        connection.PreviousMsrpFailureCode = arg.FailureCode;
                    }
                }
            }
            catch (Exception exception)
            {
                _logger.Error(exception, $"[{this._dataStoreName}]. Msrp Failure Update Error, EntityId: {arg.GetLogFormattedEntityId()}, StreamIndex: {arg.StreamIndex}, MsrpFailureCode: {arg.FailureCode}.");

            }
        }

        /// <summary>
        /// Callback for <see cref="IAvdeccStreamInfoDataStore.StreamInputMsrpLatencyChanged"/>.
        /// </summary>
        private void StreamInfoDataStore_StreamInputMsrpLatencyChanged(object? sender, StreamMsrpLatencyChangedEvent arg)
        {
            _logger.Trace($"[{this._dataStoreName}]. {nameof(AvdeccConnectionsDataStore)}.{nameof(this.StreamInfoDataStore_StreamInputMsrpLatencyChanged)} called.");

            try
            {
                _logger.Debug($"{GetOwnedLogEntityName(arg.EntityId)} Msrp Latency Update, StreamIndex: {arg.StreamIndex}, AccumulatedLatency: {arg.AccumulatedLatency}.");
                if (this._listenerConnections.TryGetValue(arg.EntityId,
                        out var connections) && connections.Find(conn => conn.ListenerStreamIndex == arg.StreamIndex)
                        is AvdeccConnection connection)
                {
                    // Update the latency
                    connection.MsrpAccumulatedLatency = arg.AccumulatedLatency;

                    // As in the latency error handler, the status is recomputed only if the
                    // listener's interface is in the online-state map; the new latency is stored
                    // either way.
                    this._avbInterfaceOnlineState.TryGetValue(arg.EntityId, out var avbInterfaceDynamicInfos);
                    if (avbInterfaceDynamicInfos != null && avbInterfaceDynamicInfos.TryGetValue(connection.AvbInterfaceIndex, out var avbInterfaceDynamicInfo))
                    {
                        // We need to calculate the connection status.
                        var prevConnectionStatus = connection.Status;
                        connection.Status = this.CalculateConnectionStatus(connection, avbInterfaceDynamicInfo);

                        if (prevConnectionStatus != connection.Status)
                            this.OnAvdeccConnectionModified(connection, prevConnectionStatus);
                    }
                }
            }
            catch (Exception exception)
            {
                _logger.Error(exception, $"[{this._dataStoreName}]. Msrp Latency Update Error, EntityId: {arg.GetLogFormattedEntityId()}, StreamIndex: {arg.StreamIndex}, AccumulatedLatency: {arg.AccumulatedLatency}.");

            }
        }
        private void CountersDataStore_StreamInputCountersChanged(object? sender, InputStreamCountersChangedEventArgs arg)
        {

            _logger.Trace($"[{this._dataStoreName}]. {nameof(AvdeccConnectionsDataStore)}.{nameof(this.CountersDataStore_StreamInputCountersChanged)} called.");

            try
            {
                _logger.Debug($"{GetOwnedLogEntityName(arg.EntityId)} Counters Update, StreamIndex: {arg.StreamIndex}.");
                // Without connection flags the event is ignored entirely; the cast turns the
                // reported flag value into StreamInputConnectionInfoFlags.
                if (arg.ConnectionFlags != null)
                {
                    ConnectionStatusAndFlags cnxInfo = new ConnectionStatusAndFlags((StreamInputConnectionInfoFlags)arg.ConnectionFlags, arg.MediaLocked, arg.MediaUnlocked);
                    if (this._listenerConnections.TryGetValue(arg.EntityId,
                            out var connections) && connections.Find(conn => conn.ListenerStreamIndex == arg.StreamIndex)
                            is AvdeccConnection connection)
                    {
	                    // Nothing is recalculated or logged when the new flags equal the stored
	                    // ones according to ConnectionStatusAndFlags.Equals.
	                    if(!connection.CounterConnectionFlags.Equals(cnxInfo))
	                    {
		                    // we need to update the connection status.
		                    var prevConnectionStatus = connection.Status;
		                    connection.Status = CalculateConnectionStatus(connection, cnxInfo);
		                    // A connection whose previous status was Fastconnecting stays
		                    // Fastconnecting as long as the new flags do not report Fastconnect.
		                    if (connection.PreviousStatus == AvdeccConnectionStatus.Fastconnecting && cnxInfo.Fastconnect == false)
		                    {
			                    connection.Status = AvdeccConnectionStatus.Fastconnecting;
		                    }
		                    // The flags are stored after the status calculation, so the next event
		                    // compares against this one.
		                    connection.CounterConnectionFlags = cnxInfo;
		                    if (prevConnectionStatus != connection.Status)
		                    {
			                    OnAvdeccConnectionModified(connection, prevConnectionStatus);
			                   
		                    }
		                    // The info log is skipped while the connection is fastconnecting.
		                    if (connection.Status != AvdeccConnectionStatus.Fastconnecting)
		                    {
			                    _logger.Info(
				                    $"{GetOwnedLogConnectionName(connection.TalkerEntityId, connection.TalkerStreamIndex, connection.ListenerEntityId, connection.ListenerStreamIndex)} Connection Updated, ConnectionFlags: {connection.CounterConnectionFlags.Flags}.");
		                    }
	                    }
                    }
                }
            }
            catch (Exception exception)
            {
                _logger.Error(exception, $"[{this._dataStoreName}]. Counters Update Error, EntityId: {arg.GetLogFormattedEntityId()}, StreamIndex: {arg.StreamIndex}.");
            }
        }
    
		/// <summary>
		/// Callback for <see cref="IAvdeccStreamInfoDataStore.StreamInputDynamicInfoChanged"/>.
		/// </summary>
		private void StreamInfoDataStore_StreamInputDynamicInfoChanged(object? sender, StreamInputDynamicInfoChangedEvent arg)
        {

            _logger.Trace($"[{this._dataStoreName}]. {nameof(AvdeccConnectionsDataStore)}.{nameof(this.StreamInfoDataStore_StreamInputDynamicInfoChanged)} called.");

            try
            {
                if (this._listenerConnections.TryGetValue(arg.EntityId,
                        out var connections) && connections.Find(conn => conn.ListenerStreamIndex == arg.StreamIndex)
                        is AvdeccConnection connection)
                {
                    var prevConnectionStatus = connection.Status;

                    // Probing overrides the computed status with Fastconnecting. This handler
                    // raises no modified event; the new status is only stored on the connection.
                    connection.Status = this.CalculateConnectionStatus(connection, arg.DynamicInfo);
                    if (connection.ProbingState is ControllerServiceModel.Datastore.ProbingState.Probing) // if the listener connection is currently probinng, we want to transition the connection status state to 'fastconnecting'
                    {
                        connection.Status = AvdeccConnectionStatus.Fastconnecting;
                    }
                }
            }
            catch (Exception exception)
            {
                _logger.Error(exception, $"[{this._dataStoreName}]. Update Streaming Info Error, EntityId: {arg.GetLogFormattedEntityId()}, StreamIndex: {arg.StreamIndex}, DynamicInfo: {arg.DynamicInfo}.");
            }
        }
		private void CountersDataStore_InputStreamConnectionsFrozen(object? sender, InputStreamConnectionsFrozenEventArgs e)
		{
			_logger.Info(
				$"[{this._dataStoreName}]. {nameof(AvdeccConnectionsDataStore)}.{nameof(this.CountersDataStore_InputStreamConnectionsFrozen)} called.");
			try
			{
				ulong entityId = e.EntityId;
				if (this._listenerConnections.TryGetValue(entityId,
					out var connections))
				{
					// Every stored connection of the frozen listener entity is terminated,
					// iterating a copy of its list; each has its own try block so one failure does
					// not stop the rest.
					connections.ToList().ForEach(connection =>
					{
						uint listenerStreamIndex = connection.ListenerStreamIndex;
						try
						{
							_logger.Info(
								$"{GetOwnedLogEntityName(entityId)} Stream Input Connections Freeze, StreamIndex: {listenerStreamIndex}");

							// update the latency
                            if (connection.MsrpAccumulatedLatencyInNano!=0)
                            {
	                            // Any nonzero latency in nanoseconds is collapsed to the marker
	                            // value 1 before termination.
	                            connection.MsrpAccumulatedLatency = 1;
                            }
							// Without a GM gid, the computed reason goes into
							// TerminateSourceOfflineReason and the fixed text Source offline is
							// passed; otherwise the reason string itself is passed.
							if (connection.ListenerClockDomainGMGid == null)
							{
								connection.TerminateSourceOfflineReason = this.GetTerminateReasonString(connection);
								this.TerminateConnection(connection, true, "Source offline");
							}
							else
							{
								this.TerminateConnection(connection, true, this.GetTerminateReasonString(connection));
							}
							

						}
						catch (Exception X)
						{
							_logger.Error(X,
								$"[{this._dataStoreName}]. Stream Input Connections Freeze Error EntityId: {e.GetLogFormattedEntityId()}, " +
								$"StreamIndex: {listenerStreamIndex}, " +
								$"ConnectionFlags: {false}");
						}
					});
					
				}
				
			}
			catch (Exception exception)
			{
				_logger.Error(exception,
						$"[{this._dataStoreName}]. Stream Input Connections Freeze, Error EntityId: {e.GetLogFormattedEntityId()}");
			}
		}

		/// <summary>
		/// Reacts to aggregated listener media lock counters per port: each port is checked against
		/// the provider's current connection flags, and its stored connection is either reported as
		/// modified or terminated.
		/// </summary>
		private void OnListenerCountersAggregationChanged(object? sender, ListenerCountersAggregationChangedEventArgs args)
		{
			foreach (var port in args.ListenerCountersModifiedByPort.ListenerPortCounters)
			{
				uint mediaLocked = 0;
				ulong entityId = port.Key.EntityIdValue;
				uint streamIndex = port.Key.StreamIndex;

				// Ports the provider has no connection for are skipped.
				this._connectionsProvider.GetConnection(entityId, streamIndex, out var currentConnectionFlags);
				if (currentConnectionFlags == null)
				{
					continue;
				}
				var talkerEntity = currentConnectionFlags.ConnectedTalkerEntityId;
				var talkerStream = currentConnectionFlags.ConnectedTalkerStreamIndex;

				// The counter is taken only for ports listed as discovered media locked listeners,
				// and it is read from the aggregated port entry; ports not listed keep the default
				// 0.
				foreach (var ports in _countersDataStore.DiscoveredMediaLockedListeners)
				{
					if (ports.EntityIdValue == entityId && ports.StreamIndex == streamIndex)
					{
						mediaLocked = port.Value.MediaLockedCounter;

                        break;
					}
				}
				
				// Locked with counter 1, or unlocked with 0, reports the stored connection as
				// modified. Locked with 0, or unlocked with any nonzero counter, terminates it and
				// then runs the freeze handler for the whole listener entity. Locked with any
				// other counter, such as 2, terminates only this connection.
				switch (currentConnectionFlags.IsMediaLocked)
				{
					case true:
						if (mediaLocked == 1)
						{
							// GetConnection matches on listener stream alone; passing the stored
							// connection without a previous status copies its current status into
							// PreviousStatus and raises the modified event without changing
							// Status. A null result is ignored.
							OnAvdeccConnectionModified(GetConnection(entityId, streamIndex));
							_logger.Info(
							$"{GetOwnedLogConnectionName(talkerEntity, talkerStream, entityId, streamIndex)} Connection is Locked");

						}
						// a media locked counter other than locked (1) or unlocked (0)
						// indicates a transition between media locked and unlocked.
						// We need to freeze traffic.
						else if (mediaLocked != 1 && mediaLocked != 0)
						{
							if (GetConnection(entityId, streamIndex) is AvdeccConnection connection)
							{
								connection.TerminateSourceOfflineReason = GetTerminateReasonString(connection);
								TerminateConnection(connection, true, "Source offline");
							}
							_logger.Info(
							$"{GetOwnedLogConnectionName(talkerEntity, talkerStream, entityId, streamIndex)} Connection is Locked");


						}
						else if (mediaLocked == 0)
						{
							if (GetConnection(entityId, streamIndex) is AvdeccConnection connection)
							{
								connection.TerminateSourceOfflineReason = GetTerminateReasonString(connection);
								TerminateConnection(connection, true, "Source offline");
							}
							_logger.Info(
							$"{GetOwnedLogConnectionName(talkerEntity, talkerStream, entityId, streamIndex)} Disconnecting because Connection is Locked and is not able to locked");
							// The freeze handler terminates every remaining connection of this
							// listener entity, even when GetConnection above found nothing for
							// this stream.
							CountersDataStore_InputStreamConnectionsFrozen(this,
								new InputStreamConnectionsFrozenEventArgs(entityId,
									currentConnectionFlags.IsMediaLocked,
									currentConnectionFlags.IsMediaLocked));
						}

						break;
					case false:
						if (mediaLocked == 0)
						{
							OnAvdeccConnectionModified(GetConnection(entityId, streamIndex));
						}
						else
						{
							if (GetConnection(entityId, streamIndex) is AvdeccConnection connection)
							{
								connection.TerminateSourceOfflineReason = GetTerminateReasonString(connection);
								TerminateConnection(connection, true, "Source offline");
							}
							CountersDataStore_InputStreamConnectionsFrozen(this,
								new InputStreamConnectionsFrozenEventArgs(entityId,
									currentConnectionFlags.IsMediaLocked,
									currentConnectionFlags.IsMediaLocked));

							_logger.Info(
							$"{GetOwnedLogConnectionName(talkerEntity, talkerStream, entityId, streamIndex)} Connection is Unlocked");
						}

						break;
					// Reached only for a value other than true or false.
					default:
						break;
				}
				
			}
		}


        #region Private Methods

        /// <summary>
        /// Invoke the <see cref="AvdeccConnectionAvailable"/> event handlers.
        /// </summary>
        /// <param name="arg">The settings.</param>
        private void OnAvdeccConnectionAvailable(AvdeccConnection arg)
        {
            _logger.Trace($"[{this._dataStoreName}]. {nameof(AvdeccConnectionsDataStore)}.{nameof(this.OnAvdeccConnectionAvailable)} called.");
            var avdeccConnectionAsInterface = ( IAvdeccConnection ) arg;
            // A new connection is stored only if its listener's AVB interface has an entry in the
            // online-state map; otherwise it is dropped with a warning below.
            this._avbInterfaceOnlineState.TryGetValue(arg.ListenerEntityId, out var avbInterfaceDynamicInfos);
            if (avbInterfaceDynamicInfos != null && avbInterfaceDynamicInfos.TryGetValue(arg.AvbInterfaceIndex, out var avbInterfaceDynamicInfo))
            {
                // The first status comes from the interface's online flag; the provider's current
                // flags for this listener stream are fetched next.
                arg.Status = this.CalculateConnectionStatus(arg, avbInterfaceDynamicInfo);

                this._connectionsProvider.GetConnection(arg.ListenerEntityId, arg.ListenerStreamIndex, out var flags, true);
                ConnectionStatusAndFlags cnxInfo = new ConnectionStatusAndFlags(flags.ConnectionFlags, flags.IsMediaLocked, flags.IsMediaUnlocked);
                IAvdeccEntity? listener = null;
                IAvdeccEntity? talker = null;
                // Talker and listener entities are only used when both resolve; if either lookup
                // fails both stay null and the stream counts as physical.
                if (_entitiesDataStore.TryGetEntity(flags.ConnectedTalkerEntityId, out var talkerEntity) &&
                    _entitiesDataStore.TryGetEntity(flags.ConnectedListenerEntityId, out var listenerEntity))
                {
	                listener = listenerEntity;
	                talker= talkerEntity;
                }
                bool doesStreamsContainVirtualEntities =
	                (talker?.IsVirtual is true) || (listener?.IsVirtual is true);
                
               
				// Both local functions apply the same steps: with zero connection flags the status
				// from the online flag is kept, otherwise the flag-based status is narrowed to
				// Fastconnecting or ListenerMisconfigured.
				if (doesStreamsContainVirtualEntities)
				{
					GetConnectionOfVirtualStream();
				}
				else { GetConnectionOfPhysicalStream(); }
				void GetConnectionOfVirtualStream()
				{
					if (flags.ConnectionFlags == 0)
						return;
					cnxInfo = new ConnectionStatusAndFlags((StreamInputConnectionInfoFlags)flags.ConnectionFlags, flags.IsMediaLocked, flags.IsMediaUnlocked);

					arg.Status = CalculateConnectionStatus(arg, cnxInfo);

					// Example: flags giving CONNECTED start the connection as Fastconnecting,
					// BadMsrpReservationOnConnection becomes ListenerMisconfigured, and
					// NotConnected or MediaNotLocked fall through to Fastconnecting.
					arg.Status = arg.Status switch
					{
						AvdeccConnectionStatus.ListenerMisconfigured
						or AvdeccConnectionStatus.Fastconnecting => arg.Status,
						AvdeccConnectionStatus.CONNECTED => AvdeccConnectionStatus.Fastconnecting,
						AvdeccConnectionStatus.BadMsrpReservationOnConnection =>
							AvdeccConnectionStatus.ListenerMisconfigured,
						_ => AvdeccConnectionStatus.Fastconnecting
					};
					// A latency error on an older MSRP version overrides the mapping.
					if (arg.LatencyErrorExistsOnOlderMsrpVersion)
					{
						arg.Status = AvdeccConnectionStatus.ListenerMisconfigured;
					}
				}
				// Same steps as the virtual case.
				void GetConnectionOfPhysicalStream()
				{
					if (flags.ConnectionFlags == 0)
						return;

					cnxInfo = new ConnectionStatusAndFlags((StreamInputConnectionInfoFlags)flags.ConnectionFlags, flags.IsMediaLocked, flags.IsMediaUnlocked);

					arg.Status = CalculateConnectionStatus(arg, cnxInfo);

					arg.Status = arg.Status switch
					{
						AvdeccConnectionStatus.ListenerMisconfigured
						or AvdeccConnectionStatus.Fastconnecting => arg.Status,
						AvdeccConnectionStatus.CONNECTED => AvdeccConnectionStatus.Fastconnecting,
						AvdeccConnectionStatus.BadMsrpReservationOnConnection =>
							AvdeccConnectionStatus.ListenerMisconfigured,
						_ => AvdeccConnectionStatus.Fastconnecting
					};
					if (arg.LatencyErrorExistsOnOlderMsrpVersion)
					{
						arg.Status = AvdeccConnectionStatus.ListenerMisconfigured;
					}
				}


	            // Resolve the talker stream id of the connection.
	            var talkerStreamId =
		            new StreamID(flags.ConnectedTalkerMac, flags.ConnectedTalkerUniqueId);
	            // The talker stream id built from the provider's flags is adopted only if the
	            // stream info store's id for the talker stream index equals it.
	            if (_streamInfoDataStore.GetOutputStreamStreamID(arg.TalkerEntityId)
		                ?.TryGetValue(arg.TalkerStreamIndex,
			                out var currentStreamId)
	                == true)
	            {
		            if (currentStreamId == talkerStreamId)
		            {
			            arg.TalkerStreamId = currentStreamId;
		            }
	            }

	            // Example: the store holds no id for the talker stream and arg.TalkerStreamId is
	            // null, so the connection is not stored and no event is raised; an id adopted
	            // through == must still pass EqualsExact here.
	            if (arg.TalkerStreamId is null || !arg.TalkerStreamId.EqualsExact(talkerStreamId))
		            return;

	            try
	            {
		            // The first connection for a listener creates a new list; later ones are
		            // appended to the existing list.
		            if (!this._listenerConnections.TryGetValue(arg.ListenerEntityId,
			            out var connections))
		            {
			            // Add connection if it doesn't exist.
			            this._listenerConnections.TryAdd(arg.ListenerEntityId,
				            new() { arg });
			            var prevConnectionStatus = arg.Status;
			            // The status from the mapping above is recomputed from the connection's
			            // own ConnectionFlags, and the mapped value becomes the previous status
			            // passed to the notification.
			            arg.Status = this.CalculateConnectionStatus(arg, arg.ConnectionFlags);
			            if (prevConnectionStatus != arg.Status)
				            this.OnAvdeccConnectionModified(arg, prevConnectionStatus);

			            // AvdeccConnectionAvailable is raised only after the connection is stored.
			            this.AvdeccConnectionAvailable?.Invoke(this, avdeccConnectionAsInterface);
			            _logger.Info(
				            $"{GetOwnedLogConnectionNameEQ(arg.TalkerEntityId, arg.TalkerStreamIndex, arg.ListenerEntityId, arg.ListenerStreamIndex)} Connection Available (first connection for this listener)" +
				            $"TalkerStreamId: {arg.TalkerStreamId}, ListenerStreamId: {arg.ListenerStreamIndex} ");
		            }
		            else
		            {
			            // Copy our persistent settings from the existing connection entry.
			            arg.LastSeenTimeInTicks = connections[0].LastSeenTimeInTicks;
			            // connections[0] is the earliest added connection still stored for this
			            // listener, regardless of its talker or stream index.
			            arg.ConnectionProbingStarted = connections[0].ConnectionProbingStarted;
			            arg.IsMediaLocked = connections[0].IsMediaLocked;
			            arg.IsMediaUnlocked = connections[0].IsMediaUnlocked;
			            arg.PreviousMsrpFailureCode = connections[0].PreviousMsrpFailureCode;
			            arg.CounterConnectionFlags= connections[0].CounterConnectionFlags;

			            var prevConnectionStatus = arg.Status;
			            arg.Status = this.CalculateConnectionStatus(arg, arg.ConnectionFlags);
			            if (prevConnectionStatus != arg.Status)
				            this.OnAvdeccConnectionModified(arg);

			            // No check for an existing entry with the same stream indexes is made
			            // before appending.
			            connections.Add(arg);
			            this.AvdeccConnectionAvailable?.Invoke(this, avdeccConnectionAsInterface);
			            _logger.Info(
				            $"{GetOwnedLogConnectionNameEQ(arg.TalkerEntityId, arg.TalkerStreamIndex, arg.ListenerEntityId, arg.ListenerStreamIndex)} Connection Available (Not first connection for this listener)" +
				            $"TalkerStreamId: {arg.TalkerStreamId}, ListenerStreamId: {arg.ListenerStreamIndex} ");
		            }
	            }
	            catch (Exception exception)
	            {
		            _logger.Error(exception,
			            $"[{this._dataStoreName}]. Error in avdecc connection changed callback. AvdeccConnection: {avdeccConnectionAsInterface} \n Error:");
		            // On failure the connection is announced as terminated and the listener's
		            // whole list is removed, dropping its other connections as well.
		            this.AvdeccConnectionTerminated?.Invoke(this, avdeccConnectionAsInterface);
		            this._listenerConnections.TryRemove(arg.ListenerEntityId, out _);
		            _logger.Warn($"{this.GetOwnedLogConnectionName(arg)} Removed due to exception {exception.Message}");
	            }
            }
            else
            {
	            // The connection is neither stored nor announced.
	            _logger.Warn($"No AvbInterfaceDynamicInfo for EntityId: {arg.ListenerEntityId} and AvbInterfaceIndex: {arg.AvbInterfaceIndex}.");
            }
        }

        /// <summary>
        /// Calculates the connection status, based on connection flags and the networking interface status.
        /// </summary>
        /// <param name="connection">The connection to evaluate.</param>
        /// <param name="dynamicInfo">The dynamic info to evaluate.</param>
        /// <returns>The calculated <see cref="IAvdeccConnection.AvdeccConnectionStatus"/>.</returns>
        internal IAvdeccConnection.AvdeccConnectionStatus CalculateConnectionStatus(AvdeccConnection connection,
            StreamInputDynamicInfo dynamicInfo)
        {
	        try
	        {
		        // A StreamInput is required; anything else gives NotConnected. Example: Passive
		        // probing with locked media and no StreamingWait gives code 1 and CONNECTED,
		        // Inactive gives BadMsrpReservationOnConnection, unlocked media gives code 2 and
		        // NotConnected, and any other probing status or a null code falls back to the
		        // status-info overload.
		        return dynamicInfo switch
                {
                    StreamInput streamInput => connection switch
                    {
                        { TalkerStreamId: null } or { ListenerStreamId: null } => AvdeccConnectionStatus.NotConnected,
                        { TalkerStreamId: { } talkerStreamId } and { ListenerStreamId: { } listenerStreamId } when
                            !talkerStreamId.EqualsExact(listenerStreamId) => AvdeccConnectionStatus
                            .ListenerMisconfigured,
                        { IsMediaLocked: false } => AvdeccConnectionStatus.NotConnected,
                        _ => streamInput.ProbingStatus
                        is ProbingStatus.Passive or ProbingStatus.Inactive
                            && CalculateConnectionFlags(dynamicInfo.StatusFlags, connection.IsMediaLocked,
                                connection.IsMediaUnlocked) is { } mediaLocked
                            ? (mediaLocked == 1 || mediaLocked == 255) 
                            ? streamInput.ProbingStatus switch
                            {
                                ProbingStatus.Passive => AvdeccConnectionStatus.CONNECTED,
                                ProbingStatus.Inactive => AvdeccConnectionStatus.BadMsrpReservationOnConnection,
                                _ => AvdeccConnectionStatus.NotConnected
                            }
                            : AvdeccConnectionStatus.NotConnected
                            : CalculateConnectionStatus(connection, ( IAvdeccConnection.IStreamInputConnectionStatusInfo )connection)
                    },
                    _ => IAvdeccConnection.AvdeccConnectionStatus.NotConnected
                };
	        }
	        catch (Exception e)
	        {
		        _logger.Info(e, "customLog: ");
		        
		        // The exception is logged at Info and rethrown, so the calling handler's catch
		        // block logs it again.
		        throw e;
	        }
          
        }

		internal IAvdeccConnection.AvdeccConnectionStatus CalculateConnectionStatus(IAvdeccConnection connection,
			ConnectionStatusAndFlags dynamicInfo)
		{
			// A null dynamicInfo skips the flag test and goes straight to the stream id and media
			// lock checks. Example: flags with FastConnecting only give Fastconnecting, and
			// Connected with matching stream ids and locked media gives CONNECTED.
			try
			{
                // As for the stream input status info: without StreamingWait or Connected the
                // stream is only fast connecting or not connected, whatever its stream ids say.
                return dynamicInfo?.Flags switch
                {
                    { } flags when (flags & (StreamInputConnectionInfoFlags.StreamingWait | StreamInputConnectionInfoFlags.Connected)) == 0
                        => (flags & StreamInputConnectionInfoFlags.FastConnecting) == 0 ? AvdeccConnectionStatus.NotConnected : AvdeccConnectionStatus.Fastconnecting,
                    _  => connection switch
                    {
                        { TalkerStreamId: null } or { ListenerStreamId: null } => AvdeccConnectionStatus.NotConnected,
                        { TalkerStreamId: { } talkerStreamId } and { ListenerStreamId: { } listenerStreamId } when
                            !talkerStreamId.EqualsExact(listenerStreamId) => AvdeccConnectionStatus.ListenerMisconfigured,
                        { IsMediaLocked: false } => AvdeccConnectionStatus.NotConnected,
                        _ => AvdeccConnectionStatus.CONNECTED
                    }
                };
			}
			catch (Exception e)
			{
				_logger.Info(e, "customLog: ");
		        
				throw e;
			}
          
		}

		/// <summary>
		/// Returns 1 for locked media without StreamingWait, 2 for unlocked media without
		/// StreamingWait (unlocked wins if both are set), and null when StreamingWait is set or
		/// neither flag is true; null lock values count as false.
		/// </summary>
		private int? CalculateConnectionFlags(StreamInputConnectionInfoFlags dynamicInfoStatusFlags, bool? connectionismedialocked, bool? connectionismediaunlocked)
		{
			if (!connectionismediaunlocked.GetValueOrDefault() && ((dynamicInfoStatusFlags & (StreamInputConnectionInfoFlags.StreamingWait)) == 0) && connectionismedialocked.GetValueOrDefault())
				return 1;
			else if (connectionismediaunlocked.GetValueOrDefault() && ((dynamicInfoStatusFlags & (StreamInputConnectionInfoFlags.StreamingWait)) == 0) )
			{
				return 2;
			}
			else
			{
				return null;
			}
		}

        /// <summary>
        /// Calculates the connection status, based on connection flags and the networking interface status.
        /// </summary>
        /// <param name="connection">The connection to evaluate.</param>
        /// <param name="dynamicInfoMsrpFailureCode">The msrp error code to evaluate.</param>
        /// <returns>The calculated <see cref="IAvdeccConnection.AvdeccConnectionStatus"/>.></returns>
        private IAvdeccConnection.AvdeccConnectionStatus CalculateConnectionStatus(IAvdeccConnection connection,
            MsrpFailureCode? dynamicInfoMsrpFailureCode) =>
            dynamicInfoMsrpFailureCode switch
            {
                null or MsrpFailureCode.None => CalculateConnectionStatus(connection, ( IAvdeccConnection.IStreamInputConnectionStatusInfo )connection),
                MsrpFailureCode.InsufficientBandwidth => IAvdeccConnection.AvdeccConnectionStatus.InsufficientBandwidthOnConnection,
                _ => IAvdeccConnection.AvdeccConnectionStatus.BadMsrpReservationOnConnection
            };

        /// <summary>
        /// Calculates the connection status, based on connection flags.
        /// </summary>
        /// <param name="connection">The connection to evaluate.</param>
        /// <param name="connectionStatusInfo">The connection status flags to evaluate.</param>
        /// <returns>The calculated <see cref="IAvdeccConnection.AvdeccConnectionStatus"/>.></returns>
        private IAvdeccConnection.AvdeccConnectionStatus CalculateConnectionStatus(IAvdeccConnection connection, IAvdeccConnection.IStreamInputConnectionStatusInfo connectionStatusInfo)
        {
            // A null GM gid ends the calculation with NotConnected before any flag is read; a GM
            // gid of 0 passes this check.
            if (connection.ListenerClockDomainGMGid == null)
            {
                return IAvdeccConnection.AvdeccConnectionStatus.NotConnected;
            }

            // With StreamingWait or Connected set, the result depends on media lock, MSRP failure
            // and latency error.
            if ((connectionStatusInfo.StatusFlags & (StreamInputConnectionInfoFlags.StreamingWait | StreamInputConnectionInfoFlags.Connected)) != 0)
            {
                if (connection.IsMediaLocked != true)
                {
                    return IAvdeccConnection.AvdeccConnectionStatus.MediaNotLocked;
                }

                // A latency error on an older MSRP version sets the latency error and replaces the
                // failure code with LatencyHasChanged, and that code only matters when a real
                // failure is also present.
                var (latencyError, badMsrpReservation, msrpFailureCode) = connection.LatencyErrorExistsOnOlderMsrpVersion switch
                {
                    false => (connection.LatencyError,
                        connectionStatusInfo.MsrpFailureCode != MsrpFailureCode.None,
                        connectionStatusInfo.MsrpFailureCode),
                    true => (connection.LatencyErrorExistsOnOlderMsrpVersion,
                        connectionStatusInfo.MsrpFailureCode != MsrpFailureCode.None,
                        connection.LatencyErrorExistsOnOlderMsrpVersion
                            ? MsrpFailureCode.LatencyHasChanged
                            : connectionStatusInfo.MsrpFailureCode)
                };
            // Example: ReservationConflict gives BadMsrpReservationOnConnection, a failure code
            // outside the listed ones gives ListenerMisconfigured, no failure with a latency error
            // gives LatencyErrorOnConnection, and neither gives CONNECTED.
            return (badMsrpReservation, latencyError) switch
            {
                        (true, _) => msrpFailureCode switch
                        {
                            MsrpFailureCode.InsufficientBandwidth => IAvdeccConnection.AvdeccConnectionStatus
                                .InsufficientBandwidthOnConnection,
                            MsrpFailureCode.ReservationConflict
                            or MsrpFailureCode.UnknownDestinationAddress
                            or MsrpFailureCode.InsufficientBridgeResources
                            or MsrpFailureCode.StreamDestinationAddressAlreadyInUse
                            or MsrpFailureCode.StreamPreemptedByHigherRank
                            or MsrpFailureCode.LatencyHasChanged
                                => IAvdeccConnection.AvdeccConnectionStatus.BadMsrpReservationOnConnection,
                            _ => IAvdeccConnection.AvdeccConnectionStatus.ListenerMisconfigured
                        },
                        (false, true) => IAvdeccConnection.AvdeccConnectionStatus.LatencyErrorOnConnection,
                _ =>           IAvdeccConnection.AvdeccConnectionStatus.CONNECTED
                };
            }

            // ReSharper disable once InconsistentNaming
            bool isFastConnectRequestedAndNotConnecting =
                (connectionStatusInfo.StatusFlags & StreamInputConnectionInfoFlags.FastConnecting) == 0;
            // Without StreamingWait or Connected, the FastConnecting bit alone chooses between
            // Fastconnecting and NotConnected.
            return isFastConnectRequestedAndNotConnecting
                ? IAvdeccConnection.AvdeccConnectionStatus.NotConnected
                : IAvdeccConnection.AvdeccConnectionStatus.Fastconnecting;
        }

        /// <summary>
		/// Invoke the <see cref="AvdeccConnectionTerminated"/> event handlers.
		/// </summary>
		/// <param name="arg">The settings.</param>
		private void OnAvdeccConnectionTerminated(AvdeccConnectionTerminatedEventsArg arg)
		{
			_logger.Trace($"[{this._dataStoreName}]. {nameof(AvdeccConnectionsDataStore)}.{nameof(this.OnAvdeccConnectionTerminated)} called.");
			try
			{
                
				if (this._listenerConnections.TryGetValue(arg.ListenerEntityId,
					out var connections))
				{
					// A match needs the listener stream index, the talker stream index and the
					// talker entity; the first such entry is removed.
					var connection = connections.Find(conn =>
						conn.ListenerStreamIndex == arg.ListenerStreamIndex &&
						(conn.TalkerStreamIndex == arg.TalkerStreamIndex &&
						conn.TalkerEntityId == arg.TalkerEntityId));

					if (connection != null)
					{
						var terminated = connections.Remove(connection);
						if (terminated)
						{
							// For an extended argument on a virtual listener whose talker output
							// stream is missing or not media locked, only an extra info line is
							// written; the removal proceeds the same way.
							if(arg is AvdeccConnectionTerminatedEventsArgExtended info
							    && _entitiesDataStore.TryGetEntity(connection.ListenerEntityId, out var listenerEntity) 
							    && listenerEntity.IsVirtual
							    && GetMediaLockStatusForOutputStream(connection.TalkerEntityId, connection.TalkerStreamIndex) is null or not AvdeccOutputStreamMediaLockStatus.MediaLocked)
							{
								_logger.Info($"{info.TerminateReason} Terminating because OutputStream {connection.TalkerEntityId}/{connection.TalkerStreamIndex} is not MediaLocked");

							}
							// Connections in AvdeccConnectionByForceTerminate end as NotConnected
							// and are logged as Terminated with the reason; all others end as
							// ServiceTerminatedConnection and are logged as Removed.
							connection.Status = this.AvdeccConnectionByForceTerminate.Contains(connection)
								? IAvdeccConnection.AvdeccConnectionStatus.NotConnected
								: IAvdeccConnection.AvdeccConnectionStatus.ServiceTerminatedConnection;
							// An emptied list is removed, so the listener key no longer appears in
							// lookups.
							if (connections.Count <= 0)
							{
								this._listenerConnections.TryRemove(arg.ListenerEntityId,
									out _);
							}
							if (connection.Status != AvdeccConnectionStatus.NotConnected) {
								_logger.Warn($"{this.GetOwnedLogConnectionName(connection)} Removed"); 
								
							} 
							else {
								_logger.Warn($"{this.GetOwnedLogConnectionName(connection)} Terminated. {(arg is AvdeccConnectionTerminatedEventsArgExtended extendedArg ? extendedArg.TerminateReason : arg.Reason)}"); 
								
							}
						        
						        
							// Both notifications are raised after the store update, so their
							// handlers no longer find the connection in the store.
							this.AvdeccConnectionTerminated?.Invoke(this, connection);
							this.AvdeccConnectionTerminatedOfflineEntity?.Invoke(this,
								new ConnectionDataStoreEntityOfflineEventArgs(
									new AvdeccConnectionEntityEventArguments(arg.ListenerEntityId, arg.ListenerStreamIndex,arg.TalkerEntityId,arg.TalkerStreamIndex),
									this, this));
						}
						else
						{
							_logger.Warn($"{GetOwnedLogConnectionName(connection.TalkerEntityId, connection.TalkerStreamIndex, connection.ListenerEntityId, connection.ListenerStreamIndex)} Could not terminated {arg.Reason}, Instance still held ");
						}
					}
					else
					{
						_logger.Warn($"{GetOwnedLogConnectionName(arg.TalkerEntityId, arg.TalkerStreamIndex, arg.ListenerEntityId, arg.ListenerStreamIndex)} Terminate request has no matching connection for term request on listener {arg.Reason}"); 
					}
				}
				else
				{
					_logger.Debug($"{GetOwnedLogConnectionName(arg.TalkerEntityId, arg.TalkerStreamIndex, arg.ListenerEntityId, arg.ListenerStreamIndex)} to terminate connection is not in the store");
				}
			}
			catch (Exception exception)
			{
				_logger.Error(exception, $"[{this._dataStoreName}]. Error in avdecc connection removed callback. AvdeccConnectionRemovedEventArgs: {arg} \n Error:");
				}
		}

		/// <summary>
		/// Invoke the <see cref="AvdeccConnectionModified"/> event handlers.
		/// </summary>
		/// <param name="arg">The settings.</param>
		/// <param name="previousStatus">The status before the change, passed by a handler that has
		/// already set it on the stored connection itself.</param>
		private void OnAvdeccConnectionModified(IAvdeccConnection? arg, AvdeccConnectionStatus? previousStatus = null)
		{
			
			// Null is ignored because GetConnection can return null for the counter aggregation
			// handler.
			if (arg is null)
				return;
			{
				if (this._listenerConnections.TryGetValue(arg.ListenerEntityId, out var connections))
				{
					// The lookup uses the listener entity and both stream indexes but not the
					// talker entity, so the stored connection updated may be a different object
					// than arg.
					if (connections
						// we only need to match TalkerStreamIndex and ListenerStreamIndex to
						// find the connection to modify
						.Find(conn => conn.ListenerStreamIndex == arg.ListenerStreamIndex &&
						              conn.TalkerStreamIndex == arg.TalkerStreamIndex) is { } connection)
					{
                        // The previous status is recorded before it is overwritten; a handler
                        // that has already set the stored connection's status passes the one it
                        // replaced. The MSRP failure and counter handlers rely on it to keep the
                        // ListenerMisconfigured and Fastconnecting states in place.
                        connection.PreviousStatus = previousStatus ?? connection.Status;
                        // Copying Status changes nothing when arg is the stored connection itself,
                        // as it is for most callers; the event is raised with the stored object.
                        connection.Status = arg.Status;
                        _logger.Info($"{GetOwnedLogConnectionName(connection)} Updated, Status: {arg.Status}");
                        this.AvdeccConnectionModified?.Invoke(this, connection);
					}
					else
					{
						//its possible for listener to not have any connections  to this talker or an unknown stream
						_logger.Info($"{GetOwnedLogConnectionName(arg.TalkerEntityId, arg.TalkerStreamIndex, arg.ListenerEntityId, arg.ListenerStreamIndex)} Could not be found while attempting to report a status change");
                    }
				}
				else
				{

                    // No list exists for this listener entity, so nothing is updated and no event
                    // is raised.
                    _logger.Warn($"{GetOwnedLogConnectionName(arg.TalkerEntityId, arg.TalkerStreamIndex, arg.ListenerEntityId, arg.ListenerStreamIndex)} Connection not available while attempting to report a status change");
				}
			}
		}

	
		
		#endregion
	}
}
