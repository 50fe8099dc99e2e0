/*
 * Keeps AVDECC stream connections in lists keyed by listener entity id, plus the gPTP grandmaster
 * id last reported for each entity and AVB interface index. Observer registrations wire in the
 * entity store (offline), the AVB interface provider (grandmaster changes) and the stream info
 * store (latency state). The handlers then mark connections, recompute status through
 * GetAvdeccConnectionStatus, stamp UpdatedAt and raise AvdeccConnectionUpdated. The stream info
 * store must be registered before MSRP latency changes can take effect, since that handler skips
 * connections without dynamic stream info.
 */
using ControllerService.Internal;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using System.Collections.Concurrent;
using static ControllerServiceModel.Datastore.Model.IAvdeccConnection;

namespace ControllerService;

public partial class AvdeccConnectionsDataStore : IInternalSingleAvdeccConnectionsDataStore
{
    /// <summary>
    /// AvdeccConnectionAdded carries the stored copy made by AddAvdeccConnection.
    /// AvdeccConnectionUpdated is raised through TriggerAvdeccConnectionUpdated.
    /// AvdeccConnectionRemoved is raised by the object overload of RemoveAvdeccConnection, not by
    /// the key-based overload.
    /// </summary>
    public event EventHandler<IAvdeccConnection>? AvdeccConnectionAdded;
    public event EventHandler<IAvdeccConnection>? AvdeccConnectionUpdated;
    public event EventHandler<IAvdeccConnection>? AvdeccConnectionRemoved;
    public event EventHandler<ConnectionDataStoreEntityOfflineEventArgs>? AvdeccEntityOffline;

    /// <summary>
    /// Only connections whose listener went offline are set to NotConnected; connections where the
    /// offline entity is the talker keep their status here.
    /// </summary>
    private void EntitiesDataStore_AvdeccEntityOffline(object? sender, EntityOfflineEventArgs e)
    {
        if (_listenerConnections.TryGetValue(e.EntityId, out var connections))
        {
            connections.ForEach(connection =>
            {
                connection.Status = AvdeccConnectionStatus.NotConnected;
                TriggerAvdeccConnectionUpdated(connection);
            });
        }
        // Forwarded even when the entity had no connections. The cast truncates the fraction, so
        // 90.7 seconds offline gives OfflineSeconds 90.
        AvdeccEntityOffline?.Invoke(this, new ConnectionDataStoreEntityOfflineEventArgs
        {
            EntityId = e.EntityId,
            OfflineDuration = e.OfflineDuration,
            OfflineSeconds = (UInt32)e.OfflineDuration.TotalSeconds
        });
    }

    /// <summary>
    /// Unsubscribing from the previous provider first means that registering a new provider leaves
    /// only one set of handlers attached.
    /// </summary>
    public void RegisterObserver(IAvbInterfaceInfoProvider avbInterfaceInfoProvider)
    {
        if (_avbInterfaceInfoProvider != null)
        {
            _avbInterfaceInfoProvider.AvbInterfaceGrandmasterChananged -= OnAvbInterfaceGrandmasterChananged;
            _avbInterfaceInfoProvider.AvbInterfaceInfoChananged -= OnAvbInterfaceInfoChanged;
        }
        _avbInterfaceInfoProvider = avbInterfaceInfoProvider;
        avbInterfaceInfoProvider.AvbInterfaceGrandmasterChananged += OnAvbInterfaceGrandmasterChananged;
        _avbInterfaceInfoProvider.AvbInterfaceInfoChananged += OnAvbInterfaceInfoChanged;
    }

    private void OnAvbInterfaceGrandmasterChananged(object? sender, AvbInterfaceGrandmasterStatus e)
    {
        // The id is recorded per interface index, and a newer report for the same index overwrites
        // the older one.
        _grandmastersInfo.GetOrAdd(e.EntityID, new Dictionary<ushort, ulong>())[e.InterfaceIndex] = e.GPTPGrandmasterId;
        var entity = _entitiesDataStore.GetEntity(e.EntityID);
        // Also true when the entity is unknown (null), so only known virtual entities skip the
        // recompute. The entity id is passed as a talker id, so listeners fed by this entity are
        // re-evaluated.
        if (entity?.IsVirtual != true)
        {
            UpdateConnectionStatusForListeners(e.EntityID);
        }
    }

    /// <summary>
    /// Unlike the grandmaster handler, this runs the recompute without a virtual-entity check.
    /// </summary>
    private void OnAvbInterfaceInfoChanged(object? sender, AvbInterfaceInfoStatus e)
    {
        _grandmastersInfo.GetOrAdd(e.EntityID, new Dictionary<ushort, ulong>())[e.InterfaceIndex] = e.GPTPGrandmasterId;
        UpdateConnectionStatusForListeners(e.EntityID);
    }

    /// <summary>
    /// Each call adds another subscription to the offline event.
    /// </summary>
    public void RegisterObserver(IAvdeccEntitiesDataStore avdeccEntitiesDataStore)
    {
        avdeccEntitiesDataStore.AvdeccEntityOffline += EntitiesDataStore_AvdeccEntityOffline;
    }

    public void RegisterObserver(IAvdeccStreamInfoDataStore avdeccStreamFormatsDataStore)
    {
        // Until this is set, AvdeccMsrpStreamInputLatencyChanged skips every connection, and
        // UpdateStreamStatus works on a fresh StreamInputDynamicInfo.
        _streamInfoDataStore = avdeccStreamFormatsDataStore;
    }

    /// <summary>
    /// Only a change that includes FRAMES_RX is applied. The count goes to every connection of that
    /// listener, whatever its stream index. No update event is raised.
    /// </summary>
    public void AvdeccAecpInputStreamCountersChanged(object? sender, InputStreamCountersChangedEventArgs e)
    {
        if (!e.ChangedCounters.Contains(StreamInputCountersType.FRAMES_RX))
        {
            return;
        }

        var framesRx = e.Counters[StreamInputCountersType.FRAMES_RX];
        var listenerConnections = _listenerConnections.GetValueOrDefault(e.EntityId, []);
        foreach (var connection in listenerConnections)
        {
            connection.SetFramesRx(framesRx);
        }
    }

    public void AvdeccMsrpStreamInputLatencyChanged(object? sender, StreamMsrpLatencyErrorChangedEvent e)
    {
        var listenerConnections = _listenerConnections.GetValueOrDefault(e.ListenerEntityId, []);
        foreach (var connection in listenerConnections)
        {
            // Skips other streams and connections already in the reported state. Example:
            // MarkedError false with a non-OK failure gives false == true, which is false, so the
            // connection is processed and becomes errored.
            if (connection.ListenerStreamIndex != e.StreamIndex
                || connection.MarkedError == (e.MsrpFailure != MsrpFailureCode.RESERVATION_OK))
            {
                continue;
            }
            var streamDynamicInfo = new StreamInputDynamicInfo();
            // The != true test also covers a missing store, a listener with no dynamic info and a
            // missing stream index.
            if (_streamInfoDataStore?.GetInputStreamDynamicInfo(connection.ListenerEntityId)
                ?.TryGetValue(connection.ListenerStreamIndex, out streamDynamicInfo) != true)
            {
                continue;
            }

            switch (e.MsrpFailure)
            {
                case MsrpFailureCode.RESERVATION_OK:
                    streamDynamicInfo.StreamInputLatencyError = false;
                    break;
                default:
                    streamDynamicInfo.StreamInputLatencyError = true;
                    break;
            }
            connection.SetDiagnostic(streamDynamicInfo.StreamInputLatencyError);
            var status = GetAvdeccConnectionStatus(connection);
            // Invoke or notify the observer in the Service layer
            connection.Status = status;
            TriggerAvdeccConnectionUpdated(connection);
        }
    }

    public IEnumerable<IAvdeccConnection> GetAvdeccConnections(UInt64 entityId)
    {
        // Matches the entity in either role, filtering a freshly built list of every connection.
        return GetAllAvdeccConnections().Where(connection => connection.ListenerEntityId == entityId ||
                                                             connection.TalkerEntityId == entityId);
    }

    public ICollection<IAvdeccConnection> GetAllAvdeccConnections()
    {
        // The list is new, but its elements are the stored connection objects, so changes made
        // through them are seen by the store.
        var allConnections = new List<IAvdeccConnection>();
        foreach (var connections in _listenerConnections.Values)
        {
            allConnections.AddRange(connections);
        }
        return allConnections;
    }

    public IAvdeccConnection? GetAvdeccConnection(ulong listenerEntityId, uint listenerStreamIndex)
    {
        if (_listenerConnections.TryGetValue(listenerEntityId, out var connections))
        {
            // Returns the first match. Null means the listener is unknown or has no connection on
            // that stream.
            return connections.FirstOrDefault(connection => connection.ListenerStreamIndex == listenerStreamIndex);
        }

        return null;
    }

    /// <summary>
    /// Same transition check as the MSRP handler, but a failed dynamic info lookup does not skip.
    /// The default instance is used, so the diagnostic always follows isFaulted.
    /// </summary>
    public void UpdateStreamStatus(UInt64 entityId, UInt16 streamIndex, bool isFaulted)
    {
        var listenerConnections = _listenerConnections.GetValueOrDefault(entityId, []);
        foreach (var connection in listenerConnections)
        {
            if (connection.ListenerStreamIndex != streamIndex
                || connection.MarkedError == isFaulted)
            {
                continue;
            }
            var streamDynamicInfo = new StreamInputDynamicInfo();
            _streamInfoDataStore?.GetInputStreamDynamicInfo(connection.ListenerEntityId)
                ?.TryGetValue(connection.ListenerStreamIndex, out streamDynamicInfo);

            streamDynamicInfo.StreamInputLatencyError = isFaulted;
            connection.SetDiagnostic(streamDynamicInfo.StreamInputLatencyError);
            var status = GetAvdeccConnectionStatus(connection);
            // Invoke or notify the observer in the Service layer
            connection.Status = status;
            TriggerAvdeccConnectionUpdated(connection);
        }
    }

    /// <summary>
    /// Objects that are not AvdeccConnection are ignored without an event. A copy is stored, so the
    /// caller's instance is not the one held here.
    /// </summary>
    public void AddAvdeccConnection(IAvdeccConnection connection)
    {
        if (connection is not AvdeccConnection avdeccConnection)
        {
            return;
        }
        var connectionNew = new AvdeccConnection(avdeccConnection.TalkerEntityId, avdeccConnection.TalkerStreamIndex, avdeccConnection.TalkerUniqueId, avdeccConnection.ListenerEntityId, avdeccConnection.ListenerStreamIndex, avdeccConnection.PriorityTagged)
        {
            Status = connection.Status,
            TalkerType = avdeccConnection.TalkerType,
            PathLatency = (int)avdeccConnection.PathLatency,
            Diagnostics = connection.Diagnostics,
            CountryCode = avdeccConnection.CountryCode,
            VendorCode = avdeccConnection.VendorCode,
            ProductCode = avdeccConnection.ProductCode,
            ConfigurationCode = avdeccConnection.ConfigurationCode,
            SiliconRevisionCode = connection.SiliconRevisionCode,
            AvbTier = avdeccConnection.AvbTier
        };
        // The error is computed on the copy, after every field above has been set.
        connectionNew.AvdeccError = AvdeccError(connectionNew);
        connectionNew.StreamCreator = (connection as AvdeccConnection)?.StreamCreator;

        // Duplicates are not checked; adding a second connection for the same listener stream
        // leaves both, and lookups return the earlier one.
        UInt64 entityId = connection.ListenerEntityId;
        // Add the connection to the appropriate indexed collection
        if (_listenerConnections.TryGetValue(entityId, out var connections))
        {
            connections.Add(connectionNew);
        }
        else
        {
            _listenerConnections.TryAdd(entityId, new List<AvdeccConnection> { connectionNew });
        }


        // Invoke or notify the AvdeccConnectionAdded event
        AvdeccConnectionAdded?.Invoke(this, connectionNew);
    }

    /// <summary>
    /// Only the talker fields of the first matching entry change; status is not recomputed and no
    /// event is raised.
    /// </summary>
    public void UpdateAvdeccListenerConnection(ulong listenerEntityId, ushort listenerStreamIndex, ulong talkerEntityId,
        ushort talkerStreamIndex)
    {
        if (_listenerConnections.TryGetValue(listenerEntityId, out var connections))
        {
            var connection = connections.FirstOrDefault(connection => connection.ListenerEntityId == listenerEntityId && connection.ListenerStreamIndex == listenerStreamIndex);
            if (connection != null)
            {
                connection.TalkerEntityId = talkerEntityId;
                connection.TalkerStreamIndex = talkerStreamIndex;
            }
        }
    }

    /// <summary>
    /// Removes the first matching entry silently; no AvdeccConnectionRemoved is raised.
    /// </summary>
    public void RemoveAvdeccConnection(ulong listenerEntityId, ushort listenerStreamIndex)
    {
        if (_listenerConnections.TryGetValue(listenerEntityId, out var connections))
        {
            var connection = connections.FirstOrDefault(connection =>
            connection.ListenerEntityId == listenerEntityId && connection.ListenerStreamIndex == listenerStreamIndex);

            if (connection != null)
            {
                connections.Remove(connection);
            }
        }
    }

    public void RemoveAvdeccConnection(IAvdeccConnection connection)
    {
        var entityId = connection.ListenerEntityId;
        // Remove the connection from the indexed collection
        if (_listenerConnections.TryGetValue(entityId, out var connections))
        {
            // The cast throws InvalidCastException if the connection is some other
            // IAvdeccConnection implementation.
            connections.Remove((AvdeccConnection)connection);
        }
        // The removed event fires even if nothing matched. Copying the handler to a local first
        // means one read decides both the null check and the call.
        var eventargs = AvdeccConnectionRemoved; 
        // Invoke or notify the AvdeccConnectionRemoved event
        eventargs?.Invoke(this, connection);
    }

    /// <summary>
    /// Scans every listener's list because connections are keyed by listener, not talker; each
    /// match gets a recomputed status and its own update event.
    /// </summary>
    public void UpdateConnectionStatusForListeners(ulong talkerEntityId)
    {
        // Update the connection status for all listeners of this entity
        foreach (var connections in _listenerConnections.Values)
        {
            foreach (var connection in connections.Where(c => c.TalkerEntityId == talkerEntityId))
            {
                connection.Status = GetAvdeccConnectionStatus(connection);
                TriggerAvdeccConnectionUpdated(connection);
            }
        }
    }


    private void TriggerAvdeccConnectionUpdated(IAvdeccConnection connection)
    {
        // Non-AvdeccConnection objects get neither a timestamp nor an event.
        if (connection is not AvdeccConnection avdeccConnection)
        {
            return;
        }

        // Update the last updated times Stamp for the connection
        avdeccConnection.UpdatedAt = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        // Invoke or notify the AvdeccConnectionUpdated event
        AvdeccConnectionUpdated?.Invoke(this, avdeccConnection);
    }
    /// <summary>
    /// Returns the newest UpdatedAt among the listener's connections, e.g. stamps 1000 and 2500
    /// give 2500; an unknown listener gives 0.
    /// </summary>
    public long GetUpdatedAt(UInt64 entityId)
    {
        if (_listenerConnections.TryGetValue(entityId, out var connection))
        {
            // A listener's list emptied by removals gives zero.
            return connection.Count == 0 ? 0L : connection.Max(connection => connection.UpdatedAt);
        }

        return 0L;
    }

    public UInt64 GetGrandmasterEntityId(UInt64 entityId, UInt16 interfaceIndex)
    {
        // Zero is returned both for an unknown entity and for an unknown interface index, so
        // callers cannot tell these from a recorded id of zero.
        if (this._grandmastersInfo.GetValueOrDefault(entityId) is not { } grandmastersInfo)
        {
            return 0UL;
        }
        return grandmastersInfo.GetValueOrDefault(interfaceIndex);
    }
}
