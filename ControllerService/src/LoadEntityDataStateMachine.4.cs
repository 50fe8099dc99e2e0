using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;
using System.Collections.Concurrent;
using System.Runtime.Versioning;

namespace ControllerService;

/// <summary>
/// Once we have discovered a new sharable source of broadcast events (I.E. a new Instance of MediaDevice)
///    Lets create a state machine to deal with the intermediate stages that the entity passes through before
///    configuration is complete. 
///    
///    In addition to the State Machine this also caches in from the data store things that we know we want to apply to
///    the entity outside of the ordinary course of events.
/// </summary>
public class LoadEntityDataStateMachine : IPendingOperationDataStore
{
    /// <summary>
    /// The private event lets only holders of IPendingOperationDataStore subscribe; the explicit
    /// accessors below forward to it.
    /// </summary>
    private event EventHandler<PendingOperationStateChangeEvent> PendingOperationStateChanged;
    event EventHandler<PendingOperationStateChangeEvent> IPendingOperationDataStore.PendingOperationStateChanged
    {
        add => PendingOperationStateChanged += value;
        remove => PendingOperationStateChanged -= value;
    }
    /// <summary>
    /// This field is read and written directly without the lock in several places. Only the
    /// Processing property goes through the lock.
    /// </summary>
    private bool _processing = false;
    private readonly IRedundantAvdeccEntitiesController _controller;
    /// <summary>
    /// This dictionary is shared with the caller, not copied. EntityOffline removes entries from
    /// it, so the caller's view shrinks too.
    /// </summary>
    private readonly ConcurrentDictionary<UInt64, PreloadedEntityData> _configurations;
    /// <summary>
    /// Holds per-entity progress keyed by entity id. A missing key means the entity was never seen
    /// or was dropped as stale by one of the Process methods.
    /// </summary>
    private readonly ConcurrentDictionary<UInt64, LoadEntityState> _state;

    /// <summary>
    /// Description of possible states of the load entity state machine
    /// </summary>
    public enum LoadEntityState
    {
        SubscribingToStatus,
        ApplyingConfiguration,
        Complete,
        EntityOffline
    }

    /// <summary>
    /// Set the value of processing under a lock.
    /// Because .Net does not say they value of a bool is atomic we must ensure atomiticity on our own.
    /// 
    /// Acquire a lock while we write the variable.
    /// A memory bearier will be created upon entering and exiting a lock.
    /// </summary>
    bool Processing { get => _processing; set { lock (this) { _processing = value; } } }


    /// <summary>
    /// Manage the State Machine.  
    /// </summary>
    /// <param name="preloadedConfigurations">List of preloaded configurations, keyed by entity id</param>
    public LoadEntityDataStateMachine(
        IRedundantAvdeccEntitiesController controller,
        ConcurrentDictionary<ulong, PreloadedEntityData> preloadedConfigurations)
    {
        _controller = controller;
        _configurations = preloadedConfigurations;

        //State reflects the state of a particular preloaded configuration
        _state = new ConcurrentDictionary<UInt64, LoadEntityState>();
    }

    /// <summary>
    /// Acts only on the first sighting of an entity; later updates for a known id leave its state
    /// alone.
    /// </summary>
    void IPendingOperationDataStore.EntityUpdated(EntityUpdatedEventArgs e)
    {
        //During development we may encounter entites discovered prior to source code changes
        //Use TryGetValue, and do not acquire the lock we are not writing to any value
        //If an entity is discovered after the server starts, then we may still be iterating, to illiminate
        //   any risk of an exception.
        if (!_state.TryGetValue(e.Entity.EntityId, out LoadEntityState status))
        {
            //Start State for any new entity is offline.
            status = _state.GetOrAdd(
                e.Entity.EntityId,
                LoadEntityState.EntityOffline);

            // The status stays EntityOffline unless another thread won the race. Only media
            // devices are logged.
            if (status == LoadEntityState.EntityOffline && e.Entity.IsMediaDevice)
            {
                this.Log().Info("Found", "MediaDevice", e.Entity);
            }
        }
    }

    void IPendingOperationDataStore.EntityOffline(EntityOfflineEventArgs e)
    {
        // The indexer adds the key if it is absent and overwrites any state, including Complete.
        _state[e.Entity.EntityId] = LoadEntityState.EntityOffline;
        this.Log().Info("Entity", "Offline", e.Entity);
        // Dropping the configuration means the sample-rate, name and stream steps treat this id as
        // stale from now on.
        _configurations.TryRemove(e.Entity.EntityId, out _);

        //The processor does not definitively remove an entity from the datastore
        //when it goes offline, but we do because we are in the preferred context
        if (_state.Count == 0 && _processing)
        {
            _processing = false;
            this.Log().Info("Controller Primary Preload Complete");
        }

        // Fires on every offline event with a fresh snapshot, whether or not preloadDone changed.
        PendingOperationStateChanged?.Invoke(this, GetPendingOperationState());
    }

    private Dictionary<ulong, PendingOperationState> GetPendingOperationState()
    {
        // Preload counts as done only when no entity is tracked and no Task pass is running.
        var preloadDone = _state.Count == 0 && _processing == false;

        // A single entry under key 0 carries the flag for the whole service, not one entry per
        // entity.
        return new Dictionary<ulong, PendingOperationState>
        {
            {
                0,
                new PendingOperationState(
                    new Dictionary<string, bool>
                    {
                        { "preloadDone", preloadDone }
                    }
                )
            }
        };
    }

    /*  We check if any preloaded configurations apply.  If they do we emit the
     *  MediaProcessorConfigurationEvent.   
     *  
     *  
     *  Preloaded configurations are always preferred over the consensus of the 
     *  enpoints negotiated through the ACMP Protocol.  Specifically the preloaded
     *  configuration is solely responsible for the configuration of the SampleRates
     *  
     *  With regard to Audio Mapping and Stream Formats according to the protocol
     *      The Controller Configuration is preferred if the Audio Mappings
     *         between the source of those streams are the same.  For example if a
     *         microphone array were to share the same input number of channels, and
     *         were connected to a mixer with the same number of inputs with the
     *         same output format etc and these matched with the preloaded configuration.
     *  
     *      The alternative is to use the stream format configuration that is presented
     *         by the unit at startup time.
     *  
     *  State     ACMP PreloadConfiguration Apply
     *  Offline   *            *             -
     *  Online    *            *             - 
     *            
     *  
     *  Assumption - All entities are multi clocked with the first AudioUnit descriptor representing
     *     the anchor clock.  Anchor Clock, AES67 with 1588v2 etc.
     */

    void IPendingOperationDataStore.EntityUpdated(EntityUpdatedEventArgs e, PublicationRepositoryScope scope)
    {
        {
            switch (e.UpdateType)
            {
                case UpdateType.Descriptor:
                    {
                        // When the lookup fails, stateNow keeps default(LoadEntityState). That is
                        // SubscribingToStatus, the first member, so the switch below takes the
                        // default branch.
                        if (_state.TryGetValue(e.Entity.EntityId, out LoadEntityState stateNow) == false)
                        {
                            _state.GetOrAdd(e.Entity.EntityId, LoadEntityState.SubscribingToStatus);
                            this.Log().Debug("We missed the discovery of this entity.", "Entity", e.Entity);

                        }

                        // Mid-apply descriptor updates are ignored silently during a pass. Outside
                        // a pass they are logged as errors below.
                        if (_processing && stateNow == LoadEntityState.ApplyingConfiguration) return;

                        switch (stateNow)
                        {
                            case LoadEntityState.ApplyingConfiguration:
                                this.Log().Error(
                                    $"{e.UpdateType.Description()} while processing configuration.",
                                    "Entity",
                                    e.Entity);
                                break;
                            case LoadEntityState.Complete:
                                break;
                            // An offline entity seen again restarts at SubscribingToStatus, so the
                            // next Task pass subscribes to it again.
                            case LoadEntityState.EntityOffline:
                                //During Development we sometimes run against a datastore from a prior build of the server
                                _state[e.Entity.EntityId] = LoadEntityState.SubscribingToStatus;
                                this.Log().Warn(
                                    "Entity is offline.  Maybe the datastore is from a previous build of the controller",
                                    "Entity",
                                    e.Entity);
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                // These update kinds never move the state machine.
                case UpdateType.SignalSelector:
                case UpdateType.AvbInterfaceLink:
                case UpdateType.StreamOutput:
                case UpdateType.StreamInput:
                case UpdateType.InputAudioData:
                case UpdateType.OutputAudioData:
                    break;
                default:
                    break;
            }

        }
    }


    void IPendingOperationDataStore.EntityOffline(EntityOfflineEventArgs e, PublicationRepositoryScope scope)
    {
        // Locking scope and then _configurations serialises this with other users of the same
        // scope. Keep the same order everywhere to avoid deadlock.
        lock (scope)
        {
            this.Log().Debug($"Entity {e.Entity} is now offline.");
            lock (_configurations)
            {
                // The indexer throws KeyNotFoundException for an id that was never tracked or was
                // removed as stale.
                switch (_state[e.Entity.EntityId])
                {
                    case LoadEntityState.SubscribingToStatus:
                    case LoadEntityState.ApplyingConfiguration:
                    case LoadEntityState.Complete:
                        //The entity has gone offline before we could complete.
                        //In the interum maybe lots of other stuff changed.
                        {
                            _state[e.Entity.EntityId] = LoadEntityState.EntityOffline;
                            // Reads the state after it was overwritten, so the message always
                            // shows EntityOffline.
                            this.Log().Warn($"Entity {e.Entity} went offline while {_state[e.Entity.EntityId]}.");
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }


    /// <summary>
    /// Push the sample rates of the preloaded configurations of entities that are not offline to the controller.
    /// </summary>
    public void ApplyConfigurations(
        )
    {
        this.Log().Info("Reloading discovered configurations", _configurations.Keys.Count);
        // Only entities not marked offline are sent; a configuration whose entity has no state
        // entry yet (not discovered) is left out.
        _controller.SetSampligRates(
            _configurations
                .Where(r => _state.TryGetValue(r.Key, out var entityState) && entityState != LoadEntityState.EntityOffline)
                .ToDictionary(r => r.Key, r => r.Value.Preview.AudioUnitSampleRate),
            false);
    }

    /// <summary>
    /// Process the audio unit sample rate.
    ///     the controller only sets the audio unit sample rate; the control cannot set other
    ///     
    ///     If the audio unit is an output we set it, but there is not much point since the upstream
    ///        must set the stream format and open the stream.
    ///        
    ///     If the preferred sample rate -> changes regardless of if the unit is a talker/listener; audio mapping, etc
    ///        the device is not required to discover it until a GetAvbInfo is requested.
    /// </summary>
    /// <remarks>
    ///Note it is possible for other controllers to change these values.  If another controller changes the stream format to 
    ///change the audio unit sample rate.  Then this controller must also take care to overrite it or fix the situation
    ///That is likely to be fixed and uninteresting OR the fight will fix itself and WTF question the configuration which has been saved
    /// We will not have this ping pong over a fairly large disparity deployment radius so lets not pretend it is a safety and that we
    /// can fix everything.
    /// </remarks>
    /// <returns>True the audio unit was successfully configured</returns>
    private bool ProcessAudioUnitSampleRate(UInt64 key)
    {
        try
        {
            // Removing the state of an entity with no configuration stops it counting against
            // preloadDone.
            if (!_configurations.TryGetValue(key, out PreloadedEntityData configuration))
            {
                _state.TryRemove(key, out var value);
                this.Log().Debug($"{value} {key:X} processAudioSampleRate.  Entity is not in the configuration.  Perhaps the datastore is stale.");
                return false;
            }

            if (configuration == null)
            {
                _state.TryRemove(key, out var value);
                this.Log().Debug($"{value} {key:X} processAudioSampleRate.  Preloaded configuration is null. Perhaps staleness in datastore.");
                return false;
            }

            StreamFormatBits talkerX, talkerC;
            // Only the first talker stream format is used. An empty list throws here, is caught by
            // the general handler and yields false.
            talkerX = talkerC = (StreamFormatBits)configuration.EntityConfiguration.TalkerConfiguration.StreamFormats[0];

            // Output audio units are sent format 0 instead of the talker format.
            if (configuration.Preview.IsAudioUnitOut)
            {
                talkerX = (StreamFormatBits)0;
                // (64 >> 56) & 0xff evaluates to 0.
                this.Log().Trace("Audio Unit is output", (64 >> 56) & 0xff, (long)talkerX, (long)key);
            }

            // On failure the state is removed so that an entity no longer online stops being
            // processed.
            if (!_controller.SetSamplingRate(key, talkerX))
            {
                //Mostly we want to avoid logging messages about old datastores comeing online.
                _state.TryRemove(key, out var value);
                this.Log().Error($"{value} {key:X}. Failed To Cache Sample Rate.  The datastore is stale?  This item is in the preview context but no longer online.", key);
                return false;
            }

            return true;
        }
        catch (EntityLockedException ele)
        {
            this.Log().Error("Entity is locked by owner.  Cannot set audio unit sample rate", ele.OwningController.EntityId.ToString("X"));
        }
        catch (EntityNotFoundException enf)
        {
            this.Log().Error("Entity was offline before we could configure it.", enf.EntityId.ToString("X"));
        }
        catch (Exception e)
        {
            this.Log().Error($"Exception {e.Message}, {e}");
        }
        // Exception paths return false but keep the entity's state, unlike the stale paths above.
        return false;
    }
    private bool ProcessListeners(ulong key)
    {
        try
        {
            if (!_configurations.TryGetValue(key, out PreloadedEntityData configuration))
            {
                _state.TryRemove(key, out var value);
                this.Log().Debug($"{value} {key:X}. Entity removed from the configurations.  Perhaps a stale datastore?");
                return false;
            }

            // Takes a fresh snapshot of discovered entities on every call. Duplicate entity ids
            // would make ToDictionary throw.
            var entities = _controller.GetDiscoveredAvdeccEntities().ToDictionary(x => x.EntityId, x => x);

            //source config for an entity only
            if (!entities.TryGetValue(key, out var entity))
            {
                _state.TryRemove(key, out var value);
                this.Log().Debug($"{value} {key:X}. Entity removed from the discovered entities.  Perhaps a stale datastore?");
                return false;
            }

            ProcessingConfigurationException? processingConfigurationException = null;

            // Every connection is checked and logged, but only the exception for the last
            // incomplete talker is thrown.
            foreach (var ic in configuration.EntityConfiguration.ListenerConfiguration.Connections)
            {
                // A talker with no state entry throws KeyNotFoundException, which the general
                // handler below catches.
                switch (_state[ic.TalkerEntityId])
                {
                    case LoadEntityState.Complete:
                        break;
                    default:
                        this.Log().Error(
                            $"{ic.ListenerUnitIdentification}, waiting feedback of talkers sample rate.",
                            "MediaDevice 1",
                            _state[ic.TalkerEntityId]);
                        processingConfigurationException = new ProcessingConfigurationException(
                            $"Unexpectedly Talker was not complete {_state[ic.TalkerEntityId]}",
                            key,
                            ProcessingConfigurationException.ProcessingState.ListenerStreams,
                            null,
                            null,
                            null,
                            null,
                            ic);

                        break;
                }
            }

            if (processingConfigurationException != null)
                throw processingConfigurationException;

            return true;
        }
        catch (EntityLockedException ele)
        {
            this.Log().Error("Entity is locked by owner.  Cannot set audio unit sample rate", ele.OwningController.EntityId.ToString("X"));
        }
        catch (EntityNotFoundException enf)
        {
            this.Log().Error("Entity was offline before we could configure it.", enf.EntityId.ToString("X"));
        }
        catch (ProcessingConfigurationException pce)
        {
            this.Log().Error(pce.Message);
            return false;
        }
        catch (Exception e)
        {
            this.Log().Error($"Exception {e.Message}, {e}");
        }
        return false;
    }


    private void ProcessNamesHelper(
        ControllerServiceModel.Datastore.Model.PreloadedEntityData laConfig,
        IAvdeccStream s,
        EntityNameRestore x,
        string callerName
        )
    {
        // The name is looked up by the stream index. The caller has already matched that index
        // against the StreamNames keys.
        var result = _controller.SetName(laConfig.EntityConfiguration.EntityId, s.Index, x, laConfig.EntityConfiguration.ListenerConfiguration.StreamNames[s.Index]);
        if (!result)
        {
            this.Log().Debug($"{callerName} has not successfully set a name.  If not a named object the above is expected");
        }

    }

    private bool ProcessNames(
        UInt64 key
        )
    {
        if (_configurations.TryGetValue(key, out PreloadedEntityData laConfig) == false)
        {
            this.Log().Debug($"{key:X} has been removed from the Configurations.  Stale datastore?");
            return false;
        }


        //Process Input streamName
        foreach (var streamInputIndex in new List<ushort>(laConfig.EntityConfiguration.ListenerConfiguration.StreamNames.Keys))
        {
            // Blank or whitespace names are skipped, leaving the device's current name.
            if (string.IsNullOrWhiteSpace(laConfig.EntityConfiguration.ListenerConfiguration.StreamNames[streamInputIndex])) continue;

            //to set the IAvdeccStreamName it must be a real stream in the controller context; not just a configuration
            foreach (var s in
                laConfig.Preview.InputStreams.Union(laConfig.Preview.OutputStreams))
            {
                if (s.Index != streamInputIndex) continue;

                //to set the name.
                try
                {
                    if (s.StreamRole == AvdeccStreamRole.Talker)
                    {
                        ProcessNamesHelper(laConfig, s, EntityNameRestore.StreamDescriptorSourceName, "ProcessSourceNames");
                        // Moves on to the next stream. A talker and a listener sharing an index
                        // are both named.
                        continue;
                    }
                    if (s.StreamRole == AvdeccStreamRole.Listener)
                    {
                        ProcessNamesHelper(laConfig, s, EntityNameRestore.StreamDescriptorName, "ProcessStreamNames");
                        continue;
                    }
                    this.Log().Debug("Stream not assigned either category");
                }
                catch (AemCommandException ace)
                {
                    this.Log().Debug($"AemCommandException. {ace.Result.Status}");
                }
                catch (EntityLockedException ele)
                {
                    this.Log().Debug($"Entity is locked by owner.  Cannot set name {ele.Message}");
                }
                catch (EntityNotFoundException enfx)
                {
                    this.Log().Debug($"Entity is offline.  Role2 {enfx.Message}");
                }
            }
        }
        // Returns true even when every name failed. Only a missing configuration stops the entity
        // from completing.
        return true;
    }

    private void ProcessStreamsHelper1(
        ControllerServiceModel.Datastore.Model.PreloadedEntityData p,
        List<IAvdeccConnection> connections)
    {
        // Empties the talker connections of the configuration before the listener connections are
        // rebuilt.
        if (p.EntityConfiguration?.TalkerConfiguration?.Connections != null)
            p.EntityConfiguration.TalkerConfiguration.Connections.Clear();
    }

    private bool ProcessStreamsMatches(
        PreloadedEntityData laConfig,
        Dictionary<ulong, IAvdeccEntity> entities,
        ushort actualStreamIndex,
        IListenerConfiguration listenerConfiguration,
        IAvdeccConnection ic,
        IAvdeccStream s
        )
    {
        try
        {
            // Only the concrete AvdeccStream is accepted. Anything else reaches the catch, is
            // logged and yields false.
            if (s is not AvdeccStream ac) throw new ArgumentException();

            // entities[ic.TalkerEntityId] throws if the talker is not discovered. That is caught
            // below and counted as no match.
            var status = new AvdeccConnection(
                ac,
            laConfig.EntityConfiguration.ListenerConfiguration.EntityModelId,
            listenerConfiguration.UnitEntityId,
            actualStreamIndex,
            entities[ic.TalkerEntityId].EntityModelId,
            ic.TalkerEntityId,
            ic.TalkerAvdeccStreamIndex,
            laConfig.EntityConfiguration.ListenerConfiguration.StreamNames.ContainsKey(actualStreamIndex)
                 ? laConfig.EntityConfiguration.ListenerConfiguration.StreamNames[actualStreamIndex] : "",
            listenerConfiguration.LockStreams);

            ac.SetEstablishedConnection(status);

            listenerConfiguration.Connections.Add(status);
            return true;
        }
        catch (Exception e)
        {
            this.Log().Error($"{e} {e.Message}");
        }
        return false;
    }



    private void ProcessStreamsHelper2(
        UInt64 key,
        ControllerServiceModel.Datastore.Model.PreloadedEntityData p,
        IListenerConfiguration listenerConfiguration,
        List<IAvdeccConnection> connections,
        IAvdeccEntity la,
        Dictionary<ulong, IAvdeccEntity> entities)
    {
        foreach (var ic in connections)
        {
            // Connections whose talker is not Complete are skipped, not failed. They are picked up
            // on a later pass.
            if (_state[ic.TalkerEntityId] != LoadEntityState.Complete)
            {
                this.Log().Debug("Talker Entity for connection is not yet complete. Wait for consensus to open Talkers", ic.TalkerEntityId, _state[ic.TalkerEntityId]);
                continue;
            }

            //Sucess is based on opening a consensus of talker AND listeners
            //Listener Configurations are applied when the entity is discovered.
            //We have to wait until the talker is properly configured before we
            //can complete the configuration.  Since we are likely missing an entry for
            //a talker in our configuration we have to synthesise it on the fly before
            //applying the listener configuration.
            var actualStreamIndex = ic.ListenerAvdeccStreamIndex;

            // Stays true unless at least one matching stream accepted the connection.
            bool checker = true;
            // The listener index must exist both in the live device's input descriptors and in the
            // preview input streams.
            foreach (var s in from a in la.DeviceDescriptors from s2 in a.InputStreamDescriptors where s2.Index.Equals(actualStreamIndex) from s in p.Preview.InputStreams where s.ControllerInputStream is IAvdeccStream iavdecc where iavdecc.Index.Equals(actualStreamIndex) select s)
            {
                //If it is unit 0, we need to override the indexes to match what we see is actually connected
                //Synth a configuration

                if (ProcessStreamsMatches(
                    p,
                    entities,
                    actualStreamIndex,
                    listenerConfiguration,
                    ic,
                    s))
                {
                    this.Log().Debug("Success Setting ListenerConfiguration ", key);
                    checker = false;
                }
            }
            if (checker)
            {
                // This exception is not caught here. It reaches the outer handler in Task and ends
                // the whole pass.
                throw new ControllerException("Failed Setting ListenerConfiguration");
            }


        }
    }

    private bool ProcessStreamsHelper3(
        bool ok,
        MediaConnectState talker,
        MediaConnectState listener,
        ControllerServiceModel.Datastore.Model.PreloadedEntityData p,
        Dictionary<ulong, IAvdeccEntity> entities)
    {
        try
        {
            // All four bit groups must be set together before the connection is treated as
            // deferred and skipped.
            if ((MediaConnectState.ConnectionRxDeferredMask == (talker & MediaConnectState.ConnectionRxDeferredMask)) &&
                (MediaConnectState.ConnectionRxStreamIndexValid == (listener & MediaConnectState.ConnectionRxStreamIndexValid)) &&
                (MediaConnectState.ConnectionRxStreamIndexMask == (listener & MediaConnectState.ConnectionRxStreamIndexMask)) &&
                (MediaConnectState.ConnectionRxBndConfigLockedByOtherMask == (listener & MediaConnectState.ConnectionRxBndConfigLockedByOtherMask)))
            {
                this.Log().Warn("Listener is locked by other binding unit, invalid stream index, deferred resolution", listener);
                return true;
            }

            // Matches on exact equality, so any extra flag bit falls through to the fault branch.
            switch (listener)
            {
                case (MediaConnectState.ConnectionRxBoundOk):
                case (MediaConnectState.ConnectionRxBoundRedundantOk | MediaConnectState.ConnectionTxRedundantPrimary):
                    break;

                case (MediaConnectState.ConnectionRxBoundRedundantOk | MediaConnectState.ConnectionTxRedundantSecondary):
                    break;

                default:
                    throw new ControllerException($"Listener Fault: Unable to configure Listener ConnectionStreamListener {listener}");
            }

            switch (talker)
            {
                case (MediaConnectState.ConnectionTxConnected):
                case (MediaConnectState.ConnectionTxRedundantPrimary):
                    break;

                case MediaConnectState.ConnectionTxRedundantSecondary:
                    break;

                default:
                    throw new ControllerException($"Talker Fault: Unable to configure Listener Connection {talker}");
            }
            // False means both ends are in an accepted state. True means skip the connection,
            // including after any fault.
            return false;
        }
        catch (ControllerException ce)
        {
            this.Log().Error($"{ce}", p.EntityConfiguration.EntityId);
        }
        catch (Exception e)
        {
            this.Log().Error($"Exception {e.Message}, {e}", p.EntityConfiguration.EntityId);
        }
        return true;
    }

    private bool ProcessStreamsHelper4(
        UInt64 key,
        ControllerServiceModel.Datastore.Model.PreloadedEntityData p,
        IListenerConfiguration listenerConfiguration,
        IAvdeccEntity la,
        Dictionary<UInt64, IAvdeccEntity> entities)
    {
        ushort last = 0;
        foreach (AvdeccConnection ic in listenerConfiguration.Connections)
        {
            if (ic.ConnectClosed == null)
            {
                this.Log().Error("ConnectClosed is null", $"{ic.ListenerUnitIdentification}");
                continue;
            }

            var talker = ic.ConnectClosed.Talker;
            var listener = ic.ConnectClosed.Listener;

            // Skipped or faulted connections only get logged; nothing is reconnected.
            if (ProcessStreamsHelper3(false, talker, listener, p, entities))
            {
                last = ic.ConnectClosed.ListenerStreamIndex;
                continue;
            }

            if (ic.TalkerEntityId == ic.ListenerEntityId &&
                ic.TalkerAvdeccStreamIndex == ic.ListenerAvdeccStreamIndex)
            {
                this.Log().Warn("Loopback", ic.TalkerEntityId,
                   ic.TalkerAvdeccStreamIndex,
                   ic.ListenerAvdeccStreamIndex);
                //Process Loopback
                last = ic.ListenerAvdeccStreamIndex;

                continue;


            }

            this.Log().Trace("Out of Bands", ic.TalkerEntityId,
                ic.TalkerAvdeccStreamIndex,
                ic.ListenerAvdeccStreamIndex);
            //Process DisconnectListener
            last = ic.ListenerAvdeccStreamIndex;
        }
        // Always returns false, so a completed stream merge reports false to its caller.
        return false;
    }


    private bool ProcessStreams(
        UInt64 key
    )
    {
        if (_configurations.TryGetValue(key, out PreloadedEntityData p) == false)
        {
            this.Log().Debug($"{key:X} has been removed from the Configurations.  Stale datastore?");
            return false;
        }

        //Future implementation may cause entire device reconfigurationk; unconnect all
        ProcessStreamsHelper1(p, p.EntityConfiguration.TalkerConfiguration.Connections);

        var entities = _controller.GetDiscoveredAvdeccEntities().ToDictionary(x => x.EntityId, x => x);

        // The indexer throws if the entity is no longer discovered. The exception ends the Task
        // pass.
        var la = entities[key];

        ProcessStreamsHelper2(
            key,
            p,
            p.EntityConfiguration.ListenerConfiguration,
            p.EntityConfiguration.ListenerConfiguration.Connections.ToList(),
            la,
            entities);

        return ProcessStreamsHelper4(
            key,
            p,
            p.EntityConfiguration.ListenerConfiguration,
            la,
            entities);
    }


    /// <summary>
    /// The processing of the purge state
    /// </summary>
    void IPendingOperationDataStore.Task()
    {
        using var cts = new CancellationTokenSource();
        try
        {
            this.Log().Info("LoadDataStateMachine", "PROCESSING", "ENABLED", _state.Count);
            //Make sure we are not in expanded subscribing state
            foreach (var key in _state.Keys)
            {
                if (!_state.TryGetValue(key, out var s))
                {
                    this.Log().Warn("State for entity in undertermined state Key: {key}", key);
                    continue;
                }

                switch (s)
                {
                    case LoadEntityState.EntityOffline:
                        break;
                    case LoadEntityState.SubscribingToStatus:

                        _controller.SubscribeControlPackets(key);

                        // Advances only if the entity is still SubscribingToStatus. An offline
                        // mark set during the subscribe is not overwritten.
                        if (_state[key] == LoadEntityState.SubscribingToStatus)
                            _state[key] = LoadEntityState.ApplyingConfiguration;

                        this.Log().Info("LoadDataStateMachine", "WAITING FOR ACKNOWLEDGEMENTS", key, ControllerMeasurements.Instance.Acquired, _state[key], _processing);

                        //Await the first of all rx asynchronous results
                        var waitedMs = 0;
                        while (!ControllerMeasurements.Instance.Acquired &&
                          _state[key] == LoadEntityState.ApplyingConfiguration &&
                          waitedMs < 2000)
                        {
                            Thread.Sleep(400);
                            waitedMs += 400;
                            this.Log().Debug("Waiting for SubscribeControlPackets to respond.");
                        }

                        goto case LoadEntityState.ApplyingConfiguration;

                    case LoadEntityState.ApplyingConfiguration:
                        // Switches on the snapshot s: an entity that has just subscribed comes on
                        // from the case above to check listeners and merge streams; on a later
                        // pass, in ApplyingConfiguration, it takes the sample rate and names.
                        switch (s)
                        {
                            case LoadEntityState.EntityOffline:
                                break;
                            case LoadEntityState.SubscribingToStatus:
                                if (ControllerMeasurements.Instance.Acquired == false)
                                {
                                    this.Log().Error($"Did not receive rx expected responses from {key:X}.", _state[key], _processing);
                                }

                                //Now wait for an explicit signal and go to complete
                                this.Log().Info("LoadDataStateMachine", "WAITING FOR SAMPLE RATES", key, ControllerMeasurements.Instance.Acquired, _state[key], _processing);
                                while (!ControllerMeasurements.Instance.WaitAny(cts, 2000))
                                {
                                    this.Log().Debug("Waiting to receive AVDECCConnectionResponse after issue updated Sample Rate");
                                }

                                if (ControllerMeasurements.Instance.Acquired == false)
                                {
                                    this.Log().Error($"Did not receive Issue Response {key:X}");
                                }

                                // Throwing aborts the pass for every remaining key. The outer
                                // catch logs it and the finally clears _processing.
                                if (!ProcessListeners(key)) throw new IndexOutOfRangeException();


                                this.Log().Info("LoadDataStateMachine", "MERGING NETWORK WITH CONFIGURATION", key, ControllerMeasurements.Instance.Acquired, _state[key], _processing);
                                {
                                    if (ProcessStreams(key) == false) throw new IndexOutOfRangeException();
                                }

                                break;

                            case LoadEntityState.ApplyingConfiguration:
                                this.Log().Info("LoadDataStateMachine", "PROCESSING", key, ControllerMeasurements.Instance.Acquired, _state[key], _processing);

                                // A failed sample rate aborts the pass, leaving this entity in
                                // ApplyingConfiguration.
                                if (ProcessAudioUnitSampleRate(key) == false) throw new IndexOutOfRangeException();

                                this.Log().Info("LoadDataStateMachine", "NAMING OBJECTS", key, ControllerMeasurements.Instance.Acquired, _state[key], _processing);
                                //Process Names
                                if (ProcessNames(key) == false) continue;

                                // Complete is the state other entities' listener connections wait
                                // for before they use this entity as talker.
                                _state[key] = LoadEntityState.Complete;
                                this.Log().Info("LoadDataStateMachine", "COMPETE", key, ControllerMeasurements.Instance.Acquired, _state[key], _processing);
                                break;
                            case LoadEntityState.Complete:
                                break;
                            default:
                                break;
                        }
                        break;

                    case LoadEntityState.Complete:
                        break;
                    default:
                        this.Log().Error($"{s}", s);
                        break;
                }
            }
        }
        catch (OperationCanceledException oce)
        {
            this.Log().Error($"LoadEntityDataStateMachine Task? {oce.Message} {oce.Source}");
            // The finally block still runs after this return and clears _processing.
            return;
        }
        catch (Exception e)
        {
            this.Log().Error($"Exception in StateMachine {e}");
        }
        finally
        {
            // Cleared on every exit path, so preloadDone can become true once no state entries
            // remain.
            _processing = false;
            this.Log().Info("LoadDataStateMachine", "PROCESSING", "DISABLED", _state.Count);
        }
    }
}
