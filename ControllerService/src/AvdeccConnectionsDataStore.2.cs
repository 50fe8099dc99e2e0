/*
 * Keeps the live set of AVDECC stream connections in memory, grouped by listener (sink) entity id,
 * with every change made while holding Lock. Connections are added, replaced in place or removed
 * through the public methods, which raise added and removed events. Handlers wired to the stream
 * info, entity and counters stores copy running state, interface state and media-unlocked counts
 * onto the matching connections. A timer callback, OnTimeoutTriggered, refreshes frame rates,
 * interface state and the per-profile flags, then recomputes each connection's status through
 * CalculateConnectionStatus and raises updated events.
 */
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using static ControllerServiceModel.Datastore.Model.IAvdeccConnection;

namespace ControllerService
{
  public partial class AvdeccConnectionsDataStore : ControllerService.Internal.IInternalSingleAvdeccConnectionsDataStore, ControllerService.Internal.IInternalAvdeccConnectionsDataStore, IAvdeccConnectionsDataStore, IDisposable
  {
    /// <summary>
    /// Takes the lock once for the whole batch. Each incoming connection is passed as its own
    /// template, so its Status carries over. It is added as established and non-redundant.
    /// </summary>
    public void AddRange(IEnumerable<IAvdeccConnection> connections)
    {
      lock (Lock)
      {
        foreach (var connection in connections)
        {
          // An entry that matches an existing listener stream, talker and redundancy replaces that
          // entry without an added event. Anything else is appended and announces itself.
          AddNoLock(connection, connection.TalkerStream, connection.ListenerStream, true, false);
        }
      }
    }

    /// <summary>
    /// Builds a new list on every call by concatenating the per-listener lists. Callers can
    /// enumerate or change the returned list without holding the lock or touching the store's own
    /// lists.
    /// </summary>
    public ICollection<IAvdeccConnection> GetConnections()
    {
      lock (Lock)
      {
        List<IAvdeccConnection> result = new List<IAvdeccConnection>();

        foreach (var connections in _connections.Values)
        {
          result.AddRange(connections);
        }

        return result;
      }
    }

    /// <summary>
    /// Adds a connection built from the two streams alone, with no template, so its Status is not
    /// copied from anywhere. It is never marked redundant.
    /// </summary>
    public IAvdeccConnection Add(IAvdeccStream sourceStream, IAvdeccStream sinkStream, bool isEstablished)
    {
      lock (Lock)
      {
        return AddNoLock(null, sourceStream, sinkStream, isEstablished, false);
      }
    }

    /// <summary>
    /// Finds a connection by listener entity and listener stream index. It returns null when the
    /// entity has no list or no entry matches.
    /// </summary>
    public IAvdeccConnection GetConnection(UInt64 sinkEntityId, UInt16 sinkStreamIndex)
    {
      lock (Lock)
      {
        if (!_connections.ContainsKey(sinkEntityId))
        {
          return null;
        }

        // Returns the first entry in list order whose listener stream index matches. The talker
        // side is not part of the match.
        foreach (var connection in _connections[sinkEntityId])
        {
          if (connection.ListenerStreamIndex == sinkStreamIndex)
          {
            return connection;
          }
        }

        return null;
      }
    }

    /// <summary>
    /// Removes at most one connection for the given listener stream. RemoveNoLock decides which one
    /// and raises the removed event.
    /// </summary>
    public void Remove(UInt64 sinkEntityId, UInt16 sinkStreamIndex)
    {
      lock (Lock)
      {
        RemoveNoLock(sinkEntityId, sinkStreamIndex);
      }
    }

    /// <summary>
    /// Raises a removed event for every stored connection before the map is emptied. Handlers
    /// therefore still see the store populated and run while the lock is held.
    /// </summary>
    public void Clear()
    {
      lock (Lock)
      {
        foreach (var pair in _connections)
        {
          foreach (var connection in pair.Value)
          {
            var evnt = new AvdeccConnectionRemovedEvent(connection.TalkerEntityId, connection.ListenerEntityId, connection.TalkerStreamIndex, connection.ListenerStreamIndex);
            OnAvdeccConnectionRemovedEvent(evnt);
          }
        }

        // Empties the whole map in one step, including the per-listener lists, once all removed
        // events have been raised.
        _connections.Clear();
      }
    }

    /// <summary>
    /// Creates only the per-entity interface online map. The other stores stay unset until the full
    /// constructor or the Set methods supply them.
    /// </summary>
    public AvdeccConnectionsDataStore()
    {
      _avbInterfaceOnlineState = new ConcurrentDictionary<UInt64, Dictionary<UInt16, bool>>();
    }

    /// <summary>
    /// Chains to the default constructor first, so the online map exists before any subscribed
    /// handler can run.
    /// </summary>
    public AvdeccConnectionsDataStore(IAvdeccStreamInfoDataStore streamInfoDataStore, IAvdeccEntitiesDataStore entitiesDataStore, IAvdeccCountersDataStore countersDataStore) : this()
    {
      // Four stream info events share one handler, which recomputes the status of the affected
      // listener stream. StreamRunningReceived has its own handler.
      _streamInfoDataStore = streamInfoDataStore;
      _streamInfoDataStore.StreamPortInputInfoSet += OnStreamInputDynamicInfoChanged;
      _streamInfoDataStore.PortInputStreamInfoSet += OnStreamInputDynamicInfoChanged;
      _streamInfoDataStore.StreamPortInputInfoReset += OnStreamInputDynamicInfoChanged;
      _streamInfoDataStore.PortInputStreamInfoReset += OnStreamInputDynamicInfoChanged;
      _streamInfoDataStore.StreamRunningReceived += OnStreamRunningReceived;
      _entitiesDataStore = entitiesDataStore;
      _entitiesDataStore.Online += OnEntityOnline;
      _entitiesDataStore.Offline += OnEntityOffline;
      _countersDataStore = countersDataStore;
      _countersDataStore.InputStreamCountersChanged += OnInputStreamCountersChanged;
    }

    /// <summary>
    /// Swaps the stream info store. The old store's handlers are detached first, so events are
    /// never delivered twice, even when the same instance is passed again.
    /// </summary>
    public void SetStreamInfoDataStore(IAvdeccStreamInfoDataStore streamInfoDataStore)
    {
      if (_streamInfoDataStore != null)
      {
        _streamInfoDataStore.StreamPortInputInfoSet -= OnStreamInputDynamicInfoChanged;
        _streamInfoDataStore.PortInputStreamInfoSet -= OnStreamInputDynamicInfoChanged;
        _streamInfoDataStore.StreamPortInputInfoReset -= OnStreamInputDynamicInfoChanged;
        _streamInfoDataStore.PortInputStreamInfoReset -= OnStreamInputDynamicInfoChanged;
        _streamInfoDataStore.StreamRunningReceived -= OnStreamRunningReceived;
      }

      // The new store must be non-null, because the subscriptions that follow dereference it.
      _streamInfoDataStore = streamInfoDataStore;
      _streamInfoDataStore.StreamPortInputInfoSet += OnStreamInputDynamicInfoChanged;
      _streamInfoDataStore.PortInputStreamInfoSet += OnStreamInputDynamicInfoChanged;
      _streamInfoDataStore.StreamPortInputInfoReset += OnStreamInputDynamicInfoChanged;
      _streamInfoDataStore.PortInputStreamInfoReset += OnStreamInputDynamicInfoChanged;
      _streamInfoDataStore.StreamRunningReceived += OnStreamRunningReceived;
    }

    /// <summary>
    /// Swaps the counters store and moves the counters subscription from the old store to the new
    /// one.
    /// </summary>
    public void SetCountersDataStore(IAvdeccCountersDataStore countersDataStore)
    {
      if (_countersDataStore != null)
      {
        _countersDataStore.InputStreamCountersChanged -= OnInputStreamCountersChanged;
      }

      _countersDataStore = countersDataStore;
      _countersDataStore.InputStreamCountersChanged += OnInputStreamCountersChanged;
    }

    /// <summary>
    /// Running state is copied under the lock, while the status change and the updated events
    /// happen after the lock is released.
    /// </summary>
    private void OnStreamRunningReceived(object sender, AvdeccStreamStatus e)
    {
      List<AvdeccConnection> changes = new List<AvdeccConnection>();

      lock (Lock)
      {
        if (!_connections.ContainsKey(e.EntityId))
        {
          return;
        }

        foreach (var connection in _connections[e.EntityId])
        {
          // Only connections on the reported listener stream whose running flag actually differs
          // are changed. A repeat of the same running state raises nothing.
          if (connection.ListenerStreamIndex == e.StreamIndex && connection.IsStreamRunning != e.IsRunning)
          {
            connection.IsStreamRunning = e.IsRunning;
            changes.Add(connection);
          }
        }
      }
      
      // Each changed connection is forced to Determining until the next status calculation
      // replaces it.
      foreach (var change in changes)
      {
        change.Status = AvdeccConnectionStatus.Determining;
        TriggerAvdeccConnectionUpdated(change);
      }
    }

    /// <summary>
    /// Ignores events that carry no dynamic info. Otherwise it recomputes the status of the one
    /// connection GetConnection returns for that listener stream and always raises an update, even
    /// when the status is unchanged.
    /// </summary>
    private void OnStreamInputDynamicInfoChanged(object sender, StreamInputDynamicInfoChangedEvent e)
    {
      if (e == null || e.DynamicInfo == null)
      {
        return;
      }

      // GetConnection takes and releases the lock itself, so the status is calculated and assigned
      // outside the lock.
      if (GetConnection(e.EntityId, e.StreamIndex) is AvdeccConnection connection)
      {
        connection.Status = CalculateConnectionStatus(connection, e.DynamicInfo);
        TriggerAvdeccConnectionUpdated(connection);
      }
    }

    /// <summary>
    /// Copies the listener's media-unlocked count onto every connection on the reported listener
    /// stream. Events without that counter, or for unknown listeners, are ignored.
    /// </summary>
    private void OnInputStreamCountersChanged(object sender, InputStreamCountersChangedEventArgs e)
    {
      lock (Lock)
      {
        // Both the listener entity and the MediaUnlockedCount key must be present before any
        // connection is scanned.
        if (!_connections.ContainsKey(e.EntityId) || !e.Counters.ContainsKey(StreamInputCountersType.MediaUnlockedCount))
        {
          return;
        }

        uint value = 0;
        foreach (var connection in _connections[e.EntityId])
        {
          if (connection.ListenerStreamIndex == e.StreamIndex)
          {
            // The key was checked above, so this lookup only fails if the dictionary changes in
            // between.
            if (e.Counters.TryGetValue(StreamInputCountersType.MediaUnlockedCount, out value))
            {
              connection.MediaUnlockedCount = value;
            }
          }
        }
      }
    }

    /// <summary>
    /// Timer callback; its object-state signature matches a TimerCallback. The three passes run in
    /// this order under one lock, so the status pass already sees this tick's frame rates and
    /// interface state.
    /// </summary>
    protected void OnTimeoutTriggered(Object stateInfo)
    {
      lock (Lock)
      {
        // The first two passes recompute and announce every connection.
        // UpdateAllConnectionStatuses announces only those whose status changed.
        UpdatesRxForConnections();
        UpdateAvbInterfaceOnlineStatus();
        UpdateAllConnectionStatuses();
      }
    }

    /// <summary>
    /// Derives a receive rate from the growth of each connection's frame counter since the previous
    /// pass, stores the new baseline, then recomputes and announces every connection.
    /// </summary>
    private void UpdatesRxForConnections()
    { 
      List<AvdeccConnection> connectionsToRestart = new List<AvdeccConnection>();

      foreach (var pair in _connections)
      {
        var connectionsList = pair.Value;
        foreach (var firstConnection in connectionsList)
        {
          // Halves the frame delta since the last pass. For example, FrameRx 1000 against a
          // previous 600 gives (1000 - 600) / 2.0 = 200. A counter that has not grown, or has
          // dropped, gives 0, so the unsigned subtraction never wraps.
          firstConnection.FramesPerSecondRx = (firstConnection.FrameRx > firstConnection.FramesRxAtLastProcess) ? (ulong)((firstConnection.FrameRx - firstConnection.FramesRxAtLastProcess) / 2.0) : 0;
          // Records the current count as the baseline for the next pass's delta.
          firstConnection.SetFramesRx(firstConnection.FrameRx);
          connectionsToRestart.Add(firstConnection);
        }
      }

      // Statuses are recomputed in a second loop, after every rate and baseline has been updated.
      foreach (var toRestart in connectionsToRestart)
      {
        // Work out the status of all the connections.
        StreamInputDynamicInfo dynamicInfo = _streamInfoDataStore.GetStreamPortInputDynamicInfo(toRestart.ListenerEntityId, toRestart.ListenerStreamIndex);
        toRestart.Status = CalculateConnectionStatus(toRestart, dynamicInfo);

        TriggerAvdeccConnectionUpdated(toRestart);
      }    
    }

    /// <summary>
    /// Refreshes each connection's interface online flag from the online map, then recomputes and
    /// announces every connection, even when the flag is unchanged.
    /// </summary>
    private void UpdateAvbInterfaceOnlineStatus()
    {
      List<AvdeccConnection> connectionsToRestart = new List<AvdeccConnection>();

      foreach (var pair in _connections)
      {
        var connectionsList = pair.Value;
        foreach (var firstConnection in connectionsList)
        {
          // Null from IsAvbInterfaceOnline, meaning the entity is absent from the map, makes the
          // later status Unknown rather than Offline.
          firstConnection.IsAvbInterfaceOnline = IsAvbInterfaceOnline(firstConnection.ListenerEntityId, firstConnection.ListenerStreamIndex);
          connectionsToRestart.Add(firstConnection);
        }
      }

      // Each connection is recalculated against its own listener's current dynamic info, which may
      // be null.
      foreach (var toRestart in connectionsToRestart)
      {
        // Work out the status of all the connections.
        StreamInputDynamicInfo dynamicInfo = _streamInfoDataStore.GetStreamPortInputDynamicInfo(toRestart.ListenerEntityId, toRestart.ListenerStreamIndex);
        toRestart.Status = CalculateConnectionStatus(toRestart, dynamicInfo);

        TriggerAvdeccConnectionUpdated(toRestart);
      }
    }

    /// <summary>
    /// Refreshes the per-profile flags and the MSRP failure code first, because
    /// CalculateConnectionStatus reads them and they must reflect this tick.
    /// </summary>
    private void UpdateAllConnectionStatuses()
    {
      // First update any statuses that may be impacted by the status update
      UpdateNotReadyWarningStates();
      UpdateNotSupportedStates();
      UpdateNotConnectedStates();
      UpdateFastConnectingStates();
      UpdateMediaUnlockedStates();
      UpdateSRPStates();

      // Update all connection statuses
      List<AvdeccConnection> changes = new List<AvdeccConnection>();
      // UpdateMediaUnlockedStates may already have set some statuses to MediaUnlocked and
      // announced them. This pass compares against that value, so such a connection is announced
      // again only if its status moves on.
      foreach (var pair in _connections)
      {
        var connectionsList = pair.Value;
        foreach (AvdeccConnection connection in connectionsList)
        {
          var dynamic = _streamInfoDataStore.GetStreamPortInputDynamicInfo(connection.ListenerEntityId, connection.ListenerStreamIndex);
          var newStatus = CalculateConnectionStatus(connection, dynamic);
          // Only real status changes are collected, so an unchanged connection raises no updated
          // event here.
          if (connection.Status != newStatus)
          {
            connection.Status = newStatus;
            changes.Add(connection);
          }
        }
      }

      foreach (var change in changes)
      {
        TriggerAvdeccConnectionUpdated(change);
      }
    }

    /// <summary>
    /// The checks run in priority order and the first match wins. Determining is kept only while
    /// the stream running state is still unknown. Unknown and Offline come before any entity lookup, and the SRP bits are read only
    /// once every other check has passed.
    /// </summary>
    private AvdeccConnectionStatus CalculateConnectionStatus(AvdeccConnection connection, StreamInputDynamicInfo streamInfo)
    {
      // The connection is in the determining state i the overall status hasn't been determined
      if (connection.Status == AvdeccConnectionStatus.Determining && connection.IsStreamRunning == null)
      {
        // Example: a freshly added connection whose Status is Determining and whose running state
        // has not been reported yet stays Determining on every pass.
        return AvdeccConnectionStatus.Determining;
      }

      // Unknown state
      if (connection.IsStreamRunning == null || connection.IsAvbInterfaceOnline == null || (DateTime.Now - connection.LastFrameRxUpdate) > TimeSpan.FromSeconds(1))
      {
        // Also reached when the last frame count update is more than one second old, even if the
        // stream is running and the interface is online.
        return AvdeccConnectionStatus.Unknown;
      }

      // Offline state
      if (connection.IsStreamRunning == false || connection.IsAvbInterfaceOnline == false)
      {
        // A known false on either flag gives Offline. Both flags are non-null by this point.
        return AvdeccConnectionStatus.Offline;
      }

      // Not supported state
      var talkerEntity = _entitiesDataStore.GetEntity(connection.TalkerEntityId);
      // A talker entity that is missing or has no output stream at that index yields null here.
      var talkerStream = talkerEntity?.OutputStreams.FirstOrDefault(conn => conn.Index == connection.TalkerStreamIndex);

      // A missing talker stream gives Offline, not one of the not-supported results.
      if (talkerStream == null)
      {
        return AvdeccConnectionStatus.Offline;
      }

      // The listener side is resolved the same way, through its input streams.
      var listenerEntity = _entitiesDataStore.GetEntity(connection.ListenerEntityId);
      var listenerStream = listenerEntity?.InputStreams.FirstOrDefault(conn => conn.Index == connection.ListenerStreamIndex);

      // A missing listener stream also gives Offline.
      if (listenerStream == null)
      {
        return AvdeccConnectionStatus.Offline;
      }

      // Fast connecting and Not Connected States
      if (connection.FirstMediaLockedTimeout.HasValue && connection.FirstMediaLockedTimeout.Value > DateTime.Now)
      { 
        // Applies while the first media-lock window is still open. IsFirstMediaUnlocked set to
        // true gives NotConnected. False or null gives FastConnecting.
        return (connection.IsFirstMediaUnlocked == true) ? AvdeccConnectionStatus.NotConnected : AvdeccConnectionStatus.FastConnecting;
      }

      // Media Unlocked state
      if (connection.MediaUnlockedTimeout.HasValue && connection.MediaUnlockedTimeout.Value > DateTime.Now)
      {
        // Holds MediaUnlocked until the media-unlocked deadline passes, ahead of every warning and
        // support check.
        return AvdeccConnectionStatus.MediaUnlocked;
      }

      // Not Ready Warning State
      if (streamInfo?.ControllerNotReadyWarning == true)
      {
        // Null dynamic info never produces this warning, because the null-conditional comparison
        // with true is false.
        return AvdeccConnectionStatus.NotReadyWarning;
      }

      // Not supported state
      if (!IsAListenerStreamInputSupported(listenerEntity, connection.ListenerStreamIndex, connection.TalkerEntityId, connection.TalkerStreamIndex))
      {
        // Sub-causes are tested in a fixed order and the first hit is returned. The first is a
        // talker with no system version and without the version-valid capability flag.
        if (!talkerEntity.AvdeccSystemVersion.HasValue && !talkerEntity.FeatureCapabilities.HasFlag(AvdeccEntityFeatureCapabilities.AvdeccSystemVersionValid))
        {
          return AvdeccConnectionStatus.NotSupportedVersion;
        }
        else if (!talkerEntity.FeatureCapabilities.HasFlag(AvdeccEntityFeatureCapabilities.StreamFormatPerClockDomainSupported))
        {
          // A talker that lacks per-clock-domain stream format support is reported as a failure
          // here. In a supported connection the same condition gives only the warning further
          // down.
          return AvdeccConnectionStatus.StreamFormatPerClockDomainNotSupportedFailure;
        }
        else if (GetGrandmasterInfo(connection.TalkerEntityId, talkerStream.AvbInterfaceIndex) != GetGrandmasterInfo(connection.ListenerEntityId, listenerStream.AvbInterfaceIndex))
        {
          // Compares grandmaster ids of the talker's and the listener's interfaces.
          // GetGrandmasterInfo returns 0 when no status is known, so two unknown sides compare
          // equal and are not a mismatch.
          return AvdeccConnectionStatus.SyncMismatch;
        }
        else if (!talkerEntity.OutputStreamSupport[connection.TalkerStreamIndex])
        {
          // Indexes the talker's OutputStreamSupport by talker stream index, so it needs an entry
          // at that index.
          return AvdeccConnectionStatus.StreamOutputFormatNotSupportedFailure;
        }
        else if ((talkerEntity.FeatureCapabilities.HasFlag(AvdeccEntityFeatureCapabilities.AvdeccSystemVersionValid) && talkerEntity.AvdeccSystemVersion != 1) ||
            (!talkerEntity.FeatureCapabilities.HasFlag(AvdeccEntityFeatureCapabilities.AvdeccSystemVersionValid) && !talkerEntity.AvdeccSystemVersion.HasValue))
        {
          // A version-valid talker whose version is not 1 is also reported as an unsupported
          // version here.
          return AvdeccConnectionStatus.NotSupportedVersion;
        }
        else if (!connection.TalkerEntityGateway)
        {
          // Driven by the connection's TalkerEntityGateway flag, once every earlier sub-cause has
          // been ruled out.
          return AvdeccConnectionStatus.ListenerEntityNoGatewayCapabilityWarning;
        }
        else
        {
          // Fallback when none of the specific not-supported causes applies.
          return AvdeccConnectionStatus.NotSupportedUnknown;
        }
      }

      // Supported connections whose talker lacks per-clock-domain format support are downgraded
      // only to a warning.
      if (!talkerEntity.FeatureCapabilities.HasFlag(AvdeccEntityFeatureCapabilities.StreamFormatPerClockDomainSupported))
      {
        return AvdeccConnectionStatus.StreamFormatPerClockDomainNotSupportedWarning;
      }

      // SRP states should only matter if all other states are good. Check the bits first
      if (streamInfo?.IsRegisteredSuccessfully == false)
      {
        // Bandwidth failure needs both a NoBandwidth or TimeUncertain code and the
        // failed-registration bit. UpdateSRPStates sets TimeUncertain whenever that bit is
        // present. Null stream info skips this block entirely.
        if ((connection.MsrpFailureCode == MsrpFailureCode.NoBandwidth ||
            connection.MsrpFailureCode == MsrpFailureCode.TimeUncertain) && streamInfo.HasSrpRegistrationFailed)
        {
          return AvdeccConnectionStatus.DeviceHasInsufficientBandwidthFailure;
        }
        else
        {
          // Failed registration without a matching code and failure bit is reported as
          // UnableUnknown.
          return AvdeccConnectionStatus.UnableUnknown;
        }
      }

      // Working State
      return AvdeccConnectionStatus.Working;
    }

    /// <summary>
    /// Sets each connection's not-ready-warning flag from the profiles that are monitored. The
    /// first profile whose data reports true decides the flag.
    /// </summary>
    private void UpdateNotReadyWarningStates()
    {
      foreach (var pair in _connections)
      {
        var connectionsList = pair.Value;
        foreach (AvdeccConnection avdeccConnection in connectionsList)
        {
          var dynamic = _streamInfoDataStore.GetStreamPortInputDynamicInfo(avdeccConnection.ListenerEntityId, avdeccConnection.ListenerStreamIndex);

          // Tracks whether any profile decided the flag. If none did, the flag falls back to true
          // below.
          bool isStateChanged = false;
          // In increasing order of priority
          var profilesMonitored = new[] { ControlProfileIndicator.Milan, ControlProfileIndicator.Ieee17221Hdmi, ControlProfileIndicator.AesAvtp };
          foreach (ControlProfileIndicator profile in profilesMonitored)
          {
            if (IsProfileMonitored(profile))
            {
              // A null result from the helper counts the same as false here, so the loop moves on
              // to the next profile.
              if (GetNotReadyWarningDataOfConnection(avdeccConnection, profile) == true)
              {
                // Passes the result of a full status calculation into the flag. The flag is true
                // when that calculation does not currently give NotReadyWarning.
                avdeccConnection.SetNotReadyWarning(CalculateConnectionStatus(avdeccConnection, dynamic) != AvdeccConnectionStatus.NotReadyWarning);
                isStateChanged = true;
                break;
              }
            }
          }

          // Use all true if all monitored are false
          if (!isStateChanged)
          {
            // Reached when no monitored profile reported true, including when no profile is
            // monitored at all.
            avdeccConnection.SetNotReadyWarning(true);
          }
        }
      }
    }

    /// <summary>
    /// Returns true when the connection should be treated as not ready for the profile, false when
    /// it should not, and null when media readiness cannot be checked.
    /// </summary>
    private bool? GetNotReadyWarningDataOfConnection(AvdeccConnection connection, ControlProfileIndicator profile)
    {
      var talkerEntity = _entitiesDataStore.GetEntity(connection.TalkerEntityId);
      var listenerEntity = _entitiesDataStore.GetEntity(connection.ListenerEntityId);
      var listenerStream = listenerEntity?.InputStreams.FirstOrDefault(stream => stream.Index == connection.ListenerStreamIndex);
      // The network interface is looked up through the listener stream's clock domain index.
      var listenerNetworkInterfaceIndex = _entitiesDataStore.GetNetworkInterfaceFromStreamIndex(listenerEntity.Id, listenerStream.ClockDomainIndex);
      bool listenerGateway = listenerEntity.FeatureCapabilities.HasFlag(AvdeccEntityFeatureCapabilities.Gateway);

      // Talker or listener not supporting AEM
      if (!(talkerEntity?.BindingStatus?.HasProfile(profile) == true && IsListenerUsingProfile(listenerEntity, profile)))
      {
        // False unless the talker is bound to the profile and the listener uses it. A Milan-bound
        // listener counts as using any profile.
        return false;
      }

      // Are listener and talker on the same network ??
      if (!listenerGateway)
      {
        // Different network, just return not supported
        return false;
      }

      // Retrieve the Gateway results
      if (!GetConnectionResultFromInputDataStore(connection.ListenerEntityId, listenerStream.Index, profile, out bool gateway, out StreamInputConnectionResult result, out bool? configured))
      {
        // No stored connection result for this listener stream and profile is taken as not ready.
        return true;
      }

      // Is the gateway viable
      // In order to know that, the gateway needs to be defined
      if (gateway && (result == StreamInputConnectionResult.NoResultToGateway))
      {
        // A gateway that reports no result to itself is not treated as not ready.
        return false;
      }

      // Is the connection dependent of AVB Link Down ??
      // If the connection works only with the Talker network interface, we can rely on that network interface status
      if (!listenerGateway || result == StreamInputConnectionResult.Success || result == StreamInputConnectionResult.Listener_Busy)
      {
        // The non-gateway case already returned, so this covers Success and Listener_Busy. The
        // answer is the inverse of the listener interface's stored online state.
        return !_avbInterfaceOnlineState[listenerEntity.Id][listenerNetworkInterfaceIndex];
      }

      // We need to perform a connect on the talker to check its status
      if (!ValidateListenerStreamMediaReady(connection.ListenerEntityId, listenerStream, connection.TalkerEntityId, connection.TalkerStreamIndex, out bool mediaReady, out bool channelConnectionsOk))
      {
        // Null means media readiness could not be established, for example when the listener's
        // dynamic info is missing or does not name this talker stream.
        return null;
      }

      // Not ready unless both media readiness and the channel mappings check out.
      return !(mediaReady && channelConnectionsOk);
    }

    /// <summary>
    /// Combines the monitored profiles into a tri-state not-supported flag. Null means no profile
    /// gave an answer.
    /// </summary>
    private void UpdateNotSupportedStates()
    {
      foreach (var pair in _connections)
      {
        var connectionsList = pair.Value;
        foreach (AvdeccConnection avdeccConnection in connectionsList)
        {
          // Clears the connection's error before the flags are recalculated.
          avdeccConnection.SetError(null);

          // A profile reporting false, meaning unsupported, wins at once and stops the loop. A
          // profile reporting true only sets the flag to false, and a later profile can still
          // overturn it.
          bool? notSupported = null;
          foreach (ControlProfileIndicator monitoredProfile in GetAllMonitoredProfiles())
          {
            var notSupportedInfo = IsConnectionSupportedByProfile(avdeccConnection, monitoredProfile);
            if (notSupportedInfo.HasValue)
            {
              if (!notSupportedInfo.Value)
              {
                notSupported = true;
                break;
              }
              else
              {
                notSupported = false;
              }
            }
          }

          // Example: profile answers of true, null and false give true. Answers of true and null
          // give false. No answers give null.
          avdeccConnection.SetNotSupported(notSupported);
        }
      }
    }

    /// <summary>
    /// Tri-state not-connected flag. A maintained result from any profile wins, while
    /// not-maintained results only hold until one is found.
    /// </summary>
    private void UpdateNotConnectedStates()
    {
      foreach (var pair in _connections)
      {
        var connectionsList = pair.Value;
        foreach (AvdeccConnection avdeccConnection in connectionsList)
        {
          // Stays null when no monitored profile has an opinion on this connection.
          bool? notConnected = null;
          foreach (ControlProfileIndicator profile in GetAllMonitoredProfiles())
          {
            var obj = IsConnectionMaintainedByProfile(avdeccConnection, profile);
            if (obj.HasValue)
            {
              if (obj.Value == true) // We found a valid maintained connection; use it.
              {
                notConnected = false;
                break;
              }
              else
              {
                // We have a valid notConnected.
                notConnected = true;
              }
            }
          }

          avdeccConnection.SetNotConnected(notConnected);
        }
      }
    }

    /// <summary>
    /// Tri-state fast-connecting flag. Any profile reporting not fast-connecting wins, and true is
    /// kept only while no profile has said false.
    /// </summary>
    private void UpdateFastConnectingStates()
    {
      foreach (var pair in _connections)
      {
        var connectionsList = pair.Value;
        foreach (AvdeccConnection avdeccConnection in connectionsList)
        {
          // Stays null when no monitored profile has data for this connection.
          bool? fastConnected = null;
          foreach (ControlProfileIndicator profile in GetAllMonitoredProfiles())
          {
            var obj = IsConnectionFastConnectingByProfile(avdeccConnection, profile);
            if (obj.HasValue)
            {
              if (!obj.Value) // We found a valid non fast connected; use it.
              {
                fastConnected = false;
                break;
              }
              else
              {
                // We have a valid fast connected connection.
                fastConnected = true;
              }
            }
          }

          avdeccConnection.SetFastConnecting(fastConnected);
        }
      }
    }

    /// <summary>
    /// Moves a connection to MediaUnlocked when media has newly become unlocked. This is checked
    /// only outside every lock-related grace window.
    /// </summary>
    private void UpdateMediaUnlockedStates()
    {
      lock (Lock)
      {
        foreach (var pair in _connections)
        {
          var connectionsList = pair.Value;
          foreach (AvdeccConnection avdeccConnection in connectionsList)
          {
            // Runs only once the lag, media-locking-valid and first-media-lock deadlines are unset
            // or past, and only when the listener has dynamic info.
            if ((!avdeccConnection.LagTimeMediaLockedTimeout.HasValue || avdeccConnection.LagTimeMediaLockedTimeout.Value <= DateTime.Now) &&
                (!avdeccConnection.MediaLockingValidTimeout.HasValue || avdeccConnection.MediaLockingValidTimeout.Value <= DateTime.Now) &&
                (!avdeccConnection.FirstMediaLockedTimeout.HasValue || avdeccConnection.FirstMediaLockedTimeout.Value <= DateTime.Now) &&
                _streamInfoDataStore.GetStreamPortInputDynamicInfo(avdeccConnection.ListenerEntityId, avdeccConnection.ListenerStreamIndex) is not null and var dynamic)
            {
              // Only check in the smallest profile to be efficient
              var profile = ControlProfileIndicator.AesAvtp;
              // Only the AesAvtp profile is consulted, and only when it is monitored.
              if (IsProfileMonitored(profile))
              {
                // A null result from IsConnectionMediaLockedByProfile does not count as unlocked.
                // Only an explicit false does.
                if (IsConnectionMediaLockedByProfile(avdeccConnection, profile) == false)
                {
                  // Reacts only when the last media lock is not already marked right.
                  // SetLastMediaUnlocked records the unlock before the status is forced.
                  if (!avdeccConnection.IsLastMediaLockedRight)
                  {
                    // We are connected but media is now unlocked.
                    avdeccConnection.SetLastMediaUnlocked();

                    // Status is not already MediaUnlocked
                    if (avdeccConnection.Status != AvdeccConnectionStatus.MediaUnlocked)
                    {
                      avdeccConnection.Status = AvdeccConnectionStatus.MediaUnlocked;
                      TriggerAvdeccConnectionUpdated(avdeccConnection);
                    }
                  }
                }
              }

            }
          }
        }
      }
    }

    /// <summary>
    /// Refreshes the MSRP failure code of every connection from its listener's dynamic info, before
    /// the status pass reads it.
    /// </summary>
    private void UpdateSRPStates()
    {
      foreach (var pair in _connections)
      {
        var connectionsList = pair.Value;
        foreach (AvdeccConnection avdeccConnection in connectionsList)
        {
          // The code is recomputed on every tick, so it returns to NoFailure once the failure bit
          // clears.
          avdeccConnection.SetMsrpFailureCode(GetNextMsrpFailureCode(avdeccConnection));
        }
      }
    }

    /// <summary>
    /// Returns TimeUncertain when the listener's dynamic info shows a failed SRP registration.
    /// Missing dynamic info or no failure gives NoFailure.
    /// </summary>
    private MsrpFailureCode GetNextMsrpFailureCode(AvdeccConnection connection)
    {
      if (_streamInfoDataStore.GetStreamPortInputDynamicInfo(connection.ListenerEntityId, connection.ListenerStreamIndex) is not null and StreamInputDynamicInfo streamPortInput)
      {
        if (streamPortInput.HasSrpRegistrationFailed)
        {
          return MsrpFailureCode.TimeUncertain;
        }
      }

      return MsrpFailureCode.NoFailure;
    }

    /// <summary>
    /// Builds a fresh connection object, optionally seeded from an existing one. It then either
    /// replaces a matching stored entry or appends the new one and raises an added event. The
    /// caller must hold the lock.
    /// </summary>
    private AvdeccConnection AddNoLock(IAvdeccConnection connectionToUpdate, IAvdeccStream sourceStream, IAvdeccStream sinkStream, bool isEstablished, bool isRedundant)
    {
      AvdeccConnection connection = new AvdeccConnection(connectionToUpdate, sourceStream, sinkStream, isEstablished, isRedundant);
      // Carries the template's Status over so that replacing an entry does not reset its state.
      if (connectionToUpdate is not null)
      {
        connection.Status = connectionToUpdate.Status;
      }

      // Running and interface state are seeded only when the listener has dynamic info. Otherwise
      // they keep whatever the constructor gave them.
      if (_streamInfoDataStore.GetStreamPortInputDynamicInfo(connection.ListenerEntityId, connection.ListenerStreamIndex) is not null and var dynamic)
      {
        connection.IsStreamRunning = dynamic.StreamRunning;
        connection.IsAvbInterfaceOnline = IsAvbInterfaceOnline(connection.ListenerEntityId, connection.ListenerStreamIndex);
      }

      // The first connection to a listener entity creates that entity's list.
      if (!_connections.ContainsKey(sinkStream.EntityId))
      {
        _connections[sinkStream.EntityId] = new List<AvdeccConnection>();
      }

      // Scans the listener's list for an entry on the same listener stream from the same talker
      // entity.
      for (int connIndex = 0; connIndex < _connections[sinkStream.EntityId].Count; ++connIndex)
      {
        var conn = _connections[sinkStream.EntityId][connIndex];
        // Candidate entries share listener stream and talker entity. Talker stream index and
        // redundancy decide whether a candidate is replaced.
        if (conn.ListenerStreamIndex == sinkStream.Index && conn.TalkerEntityId == sourceStream.EntityId)
        {
          // Do not override redundancy if the new connection is always set to false
          if (!(sourceStream.RedundantIndex == 0 && sinkStream.RedundantIndex == 0 && sourceStream.Index != conn.TalkerStreamIndex))
          {
            // Applies the requested redundancy, except when both streams have redundant index 0
            // and the talker stream index differs from the stored entry's.
            connection.Redundant = isRedundant;

            // Replacement needs the same talker stream index and the same redundancy. For example,
            // talker stream 2 non-redundant replaces a stored talker stream 2 non-redundant, but
            // not a redundant one.
            if (conn.TalkerStreamIndex == connection.TalkerStreamIndex && (conn.Redundant == connection.Redundant))
            {
              // We've found a matching entry.
              _connections[sinkStream.EntityId][connIndex] = connection;
              // Keeps the accumulated media-unlocked count across the replacement. A replacement
              // raises no added event.
              connection.MediaUnlockedCount = conn.MediaUnlockedCount;

              return connection;
            }
          }
        }
      }

      // No matching entry was found, so this is a new connection for the listener.
      _connections[sinkStream.EntityId].Add(connection);

      // The added event names the talker and listener entity ids and stream indexes.
      var evnt = new AvdeccConnectionAddedEvent(connection.TalkerEntityId, connection.ListenerEntityId, connection.TalkerStreamIndex, connection.ListenerStreamIndex);
      OnAvdeccConnectionAddedEvent(evnt);

      return connection;
    }

    /// <summary>
    /// Scans the listener's list from the end and removes only the last entry for the given
    /// listener stream, then stops. The caller must hold the lock.
    /// </summary>
    private void RemoveNoLock(UInt64 sinkEntityId, UInt16 sinkStreamIndex)
    {
      if (_connections.ContainsKey(sinkEntityId))
      {
        // Walking backwards means the removal cannot shift an entry the loop has yet to visit, and
        // the last match is the one chosen.
        for (int i = _connections[sinkEntityId].Count - 1; i >= 0; i--)
        {
          AvdeccConnection connection = _connections[sinkEntityId][i];

          if (connection.ListenerStreamIndex == sinkStreamIndex)
          {
            var evnt = new AvdeccConnectionRemovedEvent(connection.TalkerEntityId, connection.ListenerEntityId, connection.TalkerStreamIndex, connection.ListenerStreamIndex);

            // The event is built before RemoveAt and raised after it, so handlers see the store
            // without the connection.
            _connections[sinkEntityId].RemoveAt(i);
            OnAvdeccConnectionRemovedEvent(evnt);
            break;
          }
        }
      }
    }

    /// <summary>
    /// Hands the offline entity's id to UpdateConnectionStatusForListeners.
    /// </summary>
    private void OnEntityOffline(object sender, EntityOfflineEventArgs e)
    {
      UpdateConnectionStatusForListeners(e.EntityId);
    }

    /// <summary>
    /// For each input stream of the entity that came online, refreshes the interface flag of
    /// matching connections and announces each one. The status itself is left for the next timer
    /// pass.
    /// </summary>
    private void OnEntityOnline(object sender, EntityOnlineEventArgs e)
    {
      List<AvdeccConnection> changes = new List<AvdeccConnection>();
      // A connection is matched by listener entity id and listener stream index, across every
      // listener list.
      foreach (var stream in e.Entity.InputStreams)
      {
        foreach (var pair in _connections)
        {
          var connectionsList = pair.Value;
          foreach (AvdeccConnection connection in connectionsList)
          {
            if (connection.ListenerEntityId == e.Entity.Id && connection.ListenerStreamIndex == stream.Index)
            {
              // The value comes from the online map, so the map's current content for this entity
              // decides the flag.
              connection.IsAvbInterfaceOnline = IsAvbInterfaceOnline(connection.ListenerEntityId, connection.ListenerStreamIndex);
              changes.Add(connection);
            }
          }
        }
      }

      foreach (var change in changes)
      {
        TriggerAvdeccConnectionUpdated(change);
      }
    }

    /// <summary>
    /// Three-way result: null when the entity has no entry in the online map, otherwise the stored
    /// flag for the index.
    /// </summary>
    private bool? IsAvbInterfaceOnline(UInt64 entityId, UInt16 avbInterfaceIndex)
    {
      var interfaceStates = _avbInterfaceOnlineState.GetValueOrDefault(entityId);
      if (interfaceStates == null)
      {
        return null;
      }

      // An index missing from an existing entity entry gives false, which
      // CalculateConnectionStatus turns into Offline rather than Unknown.
      return interfaceStates.GetValueOrDefault(avbInterfaceIndex);
    }

    /// <summary>
    /// Returns the grandmaster id reported for the entity's network interface, or 0 when no status
    /// is stored.
    /// </summary>
    public ulong GetGrandmasterInfo(ulong entityId, ushort networkInterfaceIndex)
    {
      if (_streamInfoDataStore.GetAvbInterfaceGrandmasterStatus(entityId, networkInterfaceIndex) is not null and AvbInterfaceGrandmasterStatus grandmasterInfo)
      {
        return grandmasterInfo.GrandmasterId;
      }

      // 0 stands for no status, so two interfaces without grandmaster info compare as equal.
      return 0;
    }

    private bool IsProfileMonitored(ControlProfileIndicator profile)
    {
      return false;
    }

    /// <summary>
    /// Returns the stored configured flag for the listener stream under this profile. Null means
    /// the profile does not apply to both ends or no result is stored.
    /// </summary>
    private bool? IsConnectionSupportedByProfile(AvdeccConnection connection, ControlProfileIndicator profile)
    {
      var talkerEntity = _entitiesDataStore.GetEntity(connection.TalkerEntityId);
      var listenerEntity = _entitiesDataStore.GetEntity(connection.ListenerEntityId);

      // The talker must carry the profile in its binding status, while the listener may also
      // qualify through Milan.
      if ((talkerEntity?.BindingStatus?.HasProfile(profile) == true) && IsListenerUsingProfile(listenerEntity, profile))
      {
        var listenerStream = listenerEntity.InputStreams.FirstOrDefault(conn => conn.Index == connection.ListenerStreamIndex);
        if (GetConnectionResultFromInputDataStore(connection.ListenerEntityId, listenerStream.Index, profile, out bool gateway, out StreamInputConnectionResult result, out bool? configured))
        {
          // Returns configured as stored, which may itself be null.
          return configured;
        }
      }
      
      return null;
    }

    /// <summary>
    /// Returns true or false for whether the profile's stored result shows the connection being
    /// kept up, or null when it cannot tell.
    /// </summary>
    private bool? IsConnectionMaintainedByProfile(AvdeccConnection connection, ControlProfileIndicator profile)
    {
      var talkerEntity = _entitiesDataStore.GetEntity(connection.TalkerEntityId);
      var listenerEntity = _entitiesDataStore.GetEntity(connection.ListenerEntityId);

      if ((talkerEntity?.BindingStatus?.HasProfile(profile) == true) && IsListenerUsingProfile(listenerEntity, profile))
      {
        var listenerStream = listenerEntity.InputStreams.FirstOrDefault(conn => conn.Index == connection.ListenerStreamIndex);

        if (GetConnectionResultFromInputDataStore(connection.ListenerEntityId, listenerStream.Index, profile, out bool gateway, out StreamInputConnectionResult result, out bool? configured))
        {

          // Talker and listener interfaces are both derived from their streams' clock domain
          // indexes.
          var talkerNetworkInterfaceIndex = _entitiesDataStore.GetNetworkInterfaceFromStreamIndex(connection.TalkerEntityId, talkerEntity.OutputStreams.FirstOrDefault(conn => conn.Index == connection.TalkerStreamIndex).ClockDomainIndex);
          var listenerNetworkInterfaceIndex = _entitiesDataStore.GetNetworkInterfaceFromStreamIndex(connection.ListenerEntityId, listenerStream.ClockDomainIndex);
          // On a shared interface the result code decides. Unlisted codes give null, so they do
          // not affect UpdateNotConnectedStates.
          if (talkerNetworkInterfaceIndex == listenerNetworkInterfaceIndex)
          {
            return result switch
            {
              StreamInputConnectionResult.Success or
              StreamInputConnectionResult.Listener_Busy or
              StreamInputConnectionResult.Listener_Talk_Unsupported or
              StreamInputConnectionResult.NoResultToGateway => true,
              StreamInputConnectionResult.Listener_Unknown_Id or
              StreamInputConnectionResult.Talker_Unknown_Id => false,
              _ => null,
            };
          }
          else
          {
            // If there is a gateway, and there is result, all should be fine, return true in this case.
            return gateway ? true : null;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// True for Unknown_Connection and Leaked_StreamingPort, false for any other stored result, and
    /// null when the profile does not apply or no result is stored.
    /// </summary>
    private bool? IsConnectionFastConnectingByProfile(AvdeccConnection connection, ControlProfileIndicator profile)
    {
      var talkerEntity = _entitiesDataStore.GetEntity(connection.TalkerEntityId);
      var listenerEntity = _entitiesDataStore.GetEntity(connection.ListenerEntityId);

      if ((talkerEntity?.BindingStatus?.HasProfile(profile) == true) && IsListenerUsingProfile(listenerEntity, profile))
      {
        var listenerStream = listenerEntity.InputStreams.FirstOrDefault(conn => conn.Index == connection.ListenerStreamIndex);
        if (GetConnectionResultFromInputDataStore(connection.ListenerEntityId, listenerStream.Index, profile, out bool gateway, out StreamInputConnectionResult result, out bool? configured))
        {
          // Every stored result gives true or false. Only a missing result leaves null.
          return result switch
          {
            StreamInputConnectionResult.Unknown_Connection or
            StreamInputConnectionResult.Leaked_StreamingPort => true,
            _ => false,
          };
        }
      }

      return null;
    }

    /// <summary>
    /// Reports media readiness for the listener stream under the profile. Null means the listener
    /// stream is unknown, the profile does not apply, or validation fails.
    /// </summary>
    private bool? IsConnectionMediaLockedByProfile(AvdeccConnection connection, ControlProfileIndicator profile)
    {
      var talkerEntity = _entitiesDataStore.GetEntity(connection.TalkerEntityId);
      var listenerEntity = _entitiesDataStore.GetEntity(connection.ListenerEntityId);
      var listenerStream = listenerEntity?.InputStreams.FirstOrDefault(conn => conn.Index == connection.ListenerStreamIndex);
      
      // Checked before the profile test, so an absent listener entity or stream gives null.
      if (listenerStream == null)
      {
        return null;
      }

      if ((talkerEntity?.BindingStatus?.HasProfile(profile) == true) && IsListenerUsingProfile(listenerEntity, profile))
      {
        if (ValidateListenerStreamMediaReady(connection.ListenerEntityId, listenerStream, connection.TalkerEntityId, connection.TalkerStreamIndex, out bool mediaReady, out bool channelConnectionsOk))
        {
          return mediaReady;
        }
      }

      return null;
    }

    /// <summary>
    /// A listener bound to Milan counts as using every profile. Otherwise it must carry the
    /// requested profile itself.
    /// </summary>
    private bool IsListenerUsingProfile(IAvdeccEntity listener, ControlProfileIndicator profile)
    {
      if (listener?.BindingStatus?.HasProfile(ControlProfileIndicator.Milan) == true)
      {
        return true;
      }

      if (listener?.BindingStatus?.HasProfile(profile) == true)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Decides support first from the listener's Ieee17221Hdmi connection result. Without one, it
    /// falls back to the talker's output compatibility.
    /// </summary>
    private bool IsAListenerStreamInputSupported(IAvdeccEntity listener, ushort listenerStreamIndex, UInt64 talkerEntityId, ushort talkerStreamIndex)
    {
      // The Ieee17221Hdmi result is consulted regardless of which profiles the entities are bound
      // to.
      if (GetConnectionResultFromInputDataStore(listener.Id, listenerStreamIndex, ControlProfileIndicator.Ieee17221Hdmi, out bool gateway, out StreamInputConnectionResult result, out bool? configured))
      {
        switch (result)
        {
          case StreamInputConnectionResult.Listener_Talk_Unsupported:
            return false;
          case StreamInputConnectionResult.Talker_Unknown_Id:
            return false;
          case StreamInputConnectionResult.Differing_Interfaces:
            // Differing interfaces are supported only when the stored configured flag says so.
            return configured.Value;
          default:
            return true;
        }
      }

      // Used only when no Ieee17221Hdmi result is stored for the listener stream.
      var streamConnectionOutputState = _streamInfoDataStore.GetStreamConnectionOutputState(talkerEntityId, talkerStreamIndex);

      if (streamConnectionOutputState is not null and StreamConnectionOutputState streamConnectionOutput)
      {
        // A configured value left by the failed lookup takes precedence over the talker's
        // Compatible flag.
        return configured.HasValue ? configured.Value : streamConnectionOutput.Compatible;
      }
      else
      {
        return false;
      }

    }

    /// <summary>
    /// Returns true only when the listener's dynamic info names this talker stream, the port is in
    /// the Listener state, and both the mapping and media checks complete. The out flags start
    /// false and keep that value on early exits.
    /// </summary>
    private bool ValidateListenerStreamMediaReady(UInt64 listenerEntityId, IAvdeccStream listenerStream, UInt64 talkerEntityId, UInt16 talkerStreamIndex, out bool mediaReady, out bool channelConnectionsOk)
    {
      mediaReady = false;
      channelConnectionsOk = false;
      if (_streamInfoDataStore.GetStreamPortInputDynamicInfo(listenerEntityId, listenerStream.Index) is not null and StreamInputDynamicInfo listenerStreamInfo)
      {
        // Packs the talker entity id above a 16-bit stream index. For example, entity 0xAB with
        // index 3 gives 0xAB0003.
        ulong talkerStreamId = (ulong)talkerEntityId << 16 | talkerStreamIndex;
        if (listenerStreamInfo.ListenerStream == talkerStreamId && listenerStreamInfo.StreamPortNodeState == StreamPortNodeState.Listener)
        {
          // Each side is checked as a single-entity list holding just the talker or the listener
          // entity.
          List<IAvdeccEntity> talkerAudioMappedEntities = new () { _entitiesDataStore.GetEntity(talkerEntityId) };
          List<IAvdeccEntity> listenerAudioMappedEntities = new () { _entitiesDataStore.GetEntity(listenerEntityId) };

          // Channel mappings are checked before media readiness. A failed mapping check returns
          // before mediaReady is evaluated.
          if (!CheckEntitiesAudioMappings(talkerAudioMappedEntities, listenerAudioMappedEntities, listenerStream, listenerStreamInfo.StreamChannels, out channelConnectionsOk))
          {
            return false; 
          }

          if (!CheckEntitiesMediaReady(talkerAudioMappedEntities, listenerAudioMappedEntities, listenerStream, out mediaReady))
          {
            return false;
          }

          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Marks the instance disposed only once. Later calls find the flag set and do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!_disposedValue)
      {
        _disposedValue = true;
      }
    }

    /// <summary>
    /// Runs the disposing path and suppresses finalization for this instance.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
