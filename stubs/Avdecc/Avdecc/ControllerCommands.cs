// Stand-in for the AVDECC bindings' controller (la.avdecc.controller), a device maker's native
// library that can't be had here. It stands for the AVB network: no physical device is ever found.
// Virtual entities live in memory, take the commands that the project sends, change their state and
// call the registered observers.
using la.avdecc.controller.model;
using la.avdecc.entity;
using la.avdecc.entity.model;
using static la.avdecc.entity.LocalEntity;

namespace la.avdecc
{
    /// <summary>Something observers register with.</summary>
    public abstract class ControllerSubject
    {
        private readonly List<controller.Controller.Observer> _observers = new();

        public void registerObserver(controller.Controller.Observer observer)
        {
            lock (_observers)
            {
                if (!_observers.Contains(observer))
                    _observers.Add(observer);
            }
        }

        public void unregisterObserver(controller.Controller.Observer observer)
        {
            lock (_observers)
                _observers.Remove(observer);
        }

        public bool isObserverRegistered(controller.Controller.Observer observer)
        {
            lock (_observers)
                return _observers.Contains(observer);
        }

        protected IReadOnlyList<controller.Controller.Observer> Observers
        {
            get
            {
                lock (_observers)
                    return _observers.ToList();
            }
        }
    }
}

namespace la.avdecc.entity.model
{
    public enum StreamType
    {
        Input = 0,
        Output = 1,
    }
}

namespace la.avdecc.controller
{
    /// <summary>
    /// The AVDECC controller: it knows the entities of the network (here: the virtual ones only),
    /// sends them commands and tells its observers of every change.
    /// </summary>
    public partial class Controller : ControllerSubject, IDisposable
    {
        /// <summary>Told of the changes the controller sees; every callback does nothing unless overridden.</summary>
        public abstract class Observer
        {
            // Discovery
            public virtual void onTransportError(Controller controller) { }
            public virtual void onEntityOnline(Controller controller, ControlledEntity entity) { }
            public virtual void onEntityOffline(Controller controller, ControlledEntity entity) { }
            public virtual void onEntityCapabilitiesChanged(Controller controller, ControlledEntity entity) { }
            public virtual void onAvailableChanged(Controller controller, ControlledEntity entity) { }
            public virtual void onCompatibilityChanged(Controller controller, ControlledEntity entity, ControlledEntity.CompatibilityFlags compatibilityFlags, MilanVersion milanCompatibilityVersion) { }
            public virtual void onGptpChanged(Controller controller, ControlledEntity entity, ushort avbInterfaceIndex, UniqueIdentifier grandmasterId, byte domainNumber) { }

            // State
            public virtual void onLockStateChanged(Controller controller, ControlledEntity entity, LockState lockState, UniqueIdentifier lockingControllerId) { }
            public virtual void onIdentificationStarted(Controller controller, ControlledEntity entity) { }
            public virtual void onIdentificationStopped(Controller controller, ControlledEntity entity) { }
            public virtual void onControlValuesChanged(Controller controller, ControlledEntity entity) { }

            // Names and configuration
            public virtual void onEntityNameChanged(Controller controller, ControlledEntity entity, AvdeccFixedString entityName) { }            public virtual void onConfigurationNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, AvdeccFixedString configurationName) { }
            public virtual void onConfigurationChanged(Controller controller, ControlledEntity entity, ushort configurationIndex) { }
            public virtual void onStreamInputNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, ushort streamIndex, AvdeccFixedString streamName) { }
            public virtual void onStreamOutputNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, ushort streamIndex, AvdeccFixedString streamName) { }
            public virtual void onAudioClusterNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, ushort audioClusterIndex, AvdeccFixedString audioClusterName) { }
            public virtual void onClockDomainNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, ushort clockDomainIndex, AvdeccFixedString clockDomainName) { }
            public virtual void onSystemUniqueIDChanged(Controller controller, ControlledEntity entity, UniqueIdentifier systemUniqueID, AvdeccFixedString systemName) { }

            // Clocks and audio
            public virtual void onClockSourceChanged(Controller controller, ControlledEntity entity, ushort clockDomainIndex, ushort clockSourceIndex) { }
            public virtual void onMediaClockChainChanged(Controller controller, ControlledEntity entity, ushort clockDomainIndex, MediaClockChainDeque mediaClockChain) { }
            public virtual void onAudioUnitSamplingRateChanged(Controller controller, ControlledEntity entity, ushort audioUnitIndex, SamplingRate samplingRate) { }

            // Streams
            public virtual void onStreamInputFormatChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamFormat streamFormat) { }
            public virtual void onStreamOutputFormatChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamFormat streamFormat) { }
            public virtual void onStreamInputDynamicInfoChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamDynamicInfo streamDynamicInfo) { }
            public virtual void onStreamOutputDynamicInfoChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamDynamicInfo streamDynamicInfo) { }
            public virtual void onStreamInputStarted(Controller controller, ControlledEntity entity, ushort streamIndex) { }
            public virtual void onStreamInputStopped(Controller controller, ControlledEntity entity, ushort streamIndex) { }
            public virtual void onStreamOutputStarted(Controller controller, ControlledEntity entity, ushort streamIndex) { }
            public virtual void onStreamOutputStopped(Controller controller, ControlledEntity entity, ushort streamIndex) { }
            public virtual void onStreamInputConnectionChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamInputConnectionInfo connectionInfo, bool changedByOtherController) { }
            public virtual void onStreamOutputConnectionsChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamIdentificationSet connections) { }
            public virtual void onStreamPortInputAudioMappingsChanged(Controller controller, ControlledEntity entity, ushort streamPortIndex) { }
            public virtual void onStreamPortOutputAudioMappingsChanged(Controller controller, ControlledEntity entity, ushort streamPortIndex) { }

            // Counters and diagnostics
            public virtual void onAvbInterfaceInfoChanged(Controller controller, ControlledEntity entity, ushort avbInterfaceIndex, AvbInterfaceInfo info) { }
            public virtual void onAvbInterfaceLinkStatusChanged(Controller controller, ControlledEntity entity, ushort avbInterfaceIndex, bool isUp) { }
            public virtual void onAvbInterfaceCountersChanged(Controller controller, ControlledEntity entity, ushort avbInterfaceIndex, AvbInterfaceCounters counters) { }
            public virtual void onClockDomainCountersChanged(Controller controller, ControlledEntity entity, ushort clockDomainIndex, ClockDomainCounters counters) { }
            public virtual void onStreamInputCountersChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamInputCounters? counters) { }
            public virtual void onStreamOutputCountersChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamOutputCounters counters) { }
            public virtual void onAecpRetryCounterChanged(Controller controller, ControlledEntity entity, ulong retryCounter) { }
            public virtual void onAecpTimeoutCounterChanged(Controller controller, ControlledEntity entity, ulong timeoutCounter) { }
            public virtual void onDiagnosticsChanged(Controller controller, ControlledEntity entity, ControlledEntity.Diagnostics diagnostics) { }

            public virtual void onControllerOffline(Controller controller, ControlledEntity entity) { }
            public virtual void onExecutionPerformed(Controller controller, ControlledEntity entity) { }
            public virtual void onGetMilanInfoError(Controller controller, ControlledEntity entity, GetMilanInfoError error) { }
            public virtual void onMaxTransitTimeChanged(Controller controller, ControlledEntity entity, ushort streamIndex, std.chrono.nanoseconds maxTransitTime) { }
            public virtual void onAvbInterfaceInfoChanged(Controller controller, ControlledEntity entity, AvbInterfaceClient.AvbInterfaceInfo avbInfo) { }
            public virtual void onStreamRunningChanged(Controller controller, ControlledEntity entity, EntityDescriptor.StreamIndex streamIndex) { }

            // Memory object operations
            public virtual void onOperationStatus(Controller controller, ControlledEntity entity, UniqueIdentifier operationID, EntityDescriptor.DescriptorType descriptorType, EntityDescriptor.DescriptorIndex descriptorIndex, byte percentComplete) { }
            /// <summary>An acquire operation ended.</summary>
            public virtual void onOperationCompleted(Controller controller, ulong entityID, ushort descriptorType, ushort descriptorIndex, byte ownerType, byte operationType, bool success) { }
            /// <summary>A lock or unlock operation ended.</summary>
            public virtual void onOperationCompleted(Controller controller, ControlledEntity entity, byte operationType, bool success, byte ownerType, UniqueIdentifier lockingEntityID, byte descriptorType, ushort descriptorIndex) { }
            /// <summary>The registration for unsolicited notifications ended.</summary>
            public virtual void onOperationCompleted(Controller controller, ulong entityID, int status) { }
            public virtual void onOperationProgress(Controller controller, ControlledEntity entity, ushort descriptorIndex, ushort operationID, float percentComplete) { }
            public virtual void onOperationCompleted(Controller controller, ControlledEntity entity, ushort descriptorIndex, ushort operationID, bool failed) { }
        }

        /// <summary>Why the Milan information of an entity could not be read.</summary>
        public enum GetMilanInfoError
        {
            NotSupported = 0,
            TimedOut = 1,
            ProtocolError = 2,
        }

        /// <summary>An observer whose callbacks all do nothing until overridden.</summary>
        public abstract class DefaultedObserver : Observer
        {
        }

        private readonly object _lock = new();
        private readonly Dictionary<ulong, ControlledEntity> _entities = new();
        private readonly UniqueIdentifier _controllerEID;
        private readonly string _interfaceId;
        private ushort _nextOperationId = 1;
        private bool _disposed;

        private Controller(string interfaceId, UniqueIdentifier controllerEID)
        {
            _interfaceId = interfaceId;
            _controllerEID = controllerEID;
        }

        /// <summary>
        /// Creates a controller on a network interface. No device is ever found on it: only the
        /// virtual entities loaded into the controller are known.
        /// </summary>
        public static Controller create(string interfaceId, ushort progId, EntityStrings? entityStrings = null)
        {
            // The controller's EID is made from a locally administered prefix and the program id.
            var eid = 0x020000FFFE000000ul | ((ulong)progId << 8) | (ulong)(Random.Shared.Next(0, 256));
            // The interface name is only stored and entityStrings is never used in this stub. The
            // library opens the named interface and throws when it cannot. Here any name is
            // accepted. The library also derives the controller's EID from that interface's MAC
            // address and progId. Here the low byte is random.
            return new Controller(interfaceId, new UniqueIdentifier(eid));
        }

        public UniqueIdentifier getControllerEID() => _controllerEID;

        public UniqueIdentifier getID() => _controllerEID;

        public ControlledEntityGuard getControlledEntityGuard(UniqueIdentifier entityID)
        {
            lock (_lock)
                return new ControlledEntityGuard(_entities.GetValueOrDefault(entityID.getValue()));
        }

        /// <summary>The entities known now.</summary>
        public IReadOnlyList<ControlledEntity> getControlledEntities()
        {
            lock (_lock)
                return _entities.Values.ToList();
        }

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            List<ControlledEntity> entities;
            lock (_lock)
            {
                entities = _entities.Values.ToList();
                _entities.Clear();
            }
            foreach (var entity in entities)
            {
                Notify(o => o.onControllerOffline(this, entity));
                Notify(o => o.onEntityOffline(this, entity));
            }
        }

        // ---- entities ----

        /// <summary>Adds a virtual entity and tells the observers it came online.</summary>
        internal bool AddEntity(ControlledEntity entity)
        {
            entity.getEntityNode().dynamicModel.entityId = entity.getEntity().getEntityID().getValue();
            lock (_lock)
            {
                if (!_entities.TryAdd(entity.getEntity().getEntityID().getValue(), entity))
                    return false;
            }
            RebuildMediaClockChains();
            logger.Logger.getInstance().log(logger.Level.Info, $"Entity {entity.getEntity().getEntityID()} online");
            NotifyOnline(entity);
            // The listeners that waited for this talker lock on its streams again.
            CountListenersOf(entity.getEntity().getEntityID(), StreamInputCounterValidFlag.MediaLocked);
            return true;
        }

        /// <summary>Removes a virtual entity; the observers are told it went offline.</summary>
        public void unloadVirtualEntity(UniqueIdentifier entityID)
        {
            ControlledEntity? entity;
            lock (_lock)
            {
                if (!_entities.Remove(entityID.getValue(), out entity))
                    return;
            }
            logger.Logger.getInstance().log(logger.Level.Info, $"Entity {entityID} offline");
            // Listeners of the removed talker stay bound and wait for it, as Milan listeners do:
            // the stream they received is interrupted and they lose its media lock.
            CountListenersOf(entityID, StreamInputCounterValidFlag.StreamInterrupted, StreamInputCounterValidFlag.MediaUnlocked);
            Notify(o => o.onEntityOffline(this, entity));
            RebuildMediaClockChains();
        }

        /// <summary>Makes the observers read the entity again: it goes offline and comes back online.</summary>
        public void refreshEntity(UniqueIdentifier entityID)
        {
            ControlledEntity? entity;
            lock (_lock)
                entity = _entities.GetValueOrDefault(entityID.getValue());
            if (entity == null)
                return;
            Notify(o => o.onEntityOffline(this, entity));
            NotifyOnline(entity);
        }

        /// <summary>An entity came online: its enumeration, registration and interface state follow.</summary>
        private void NotifyOnline(ControlledEntity entity)
        {
            Notify(o => o.onEntityOnline(this, entity));
            Notify(o => o.onOperationCompleted(this, entity.getEntity().getEntityID().getValue(), 0));
            foreach (var (index, avbInterface) in entity.getCurrentConfigurationNode().avbInterfaces)
            {
                var info = new AvbInterfaceClient.AvbInterfaceInfo
                {
                    avbInterfaceIndex = index,
                    gptpGrandmasterID = avbInterface.dynamicModel.gptpGrandmasterID,
                    gptpDomainNumber = avbInterface.dynamicModel.gptpDomainNumber,
                    gptpGrandmasterChangedCounter = avbInterface.dynamicModel.counters?.GetValueOrDefault(AvbInterfaceCounterValidFlag.GptpGmChanged) ?? 0,
                };
                Notify(o => o.onAvbInterfaceInfoChanged(this, entity, info));
            }
            Notify(o => o.onExecutionPerformed(this, entity));
        }

        // ---- commands ----

        public void setEntityName(UniqueIdentifier entityID, AvdeccFixedString name, Action<ControlledEntity?, AemCommandStatus>? handler = null) =>
            Command(entityID, handler, entity =>
            {
                entity.getEntityNode().dynamicModel.entityName = name;
                Notify(o => o.onEntityNameChanged(this, entity, name));
            });

        public void setStreamInputName(UniqueIdentifier entityID, ushort configurationIndex, ushort streamIndex, AvdeccFixedString name, Action<ControlledEntity?, AemCommandStatus>? handler = null) =>
            Command(entityID, handler, entity =>
            {
                entity.getStreamInputNode(configurationIndex, streamIndex).dynamicModel.objectName = name;
                Notify(o => o.onStreamInputNameChanged(this, entity, configurationIndex, streamIndex, name));
            });

        public void setStreamOutputName(UniqueIdentifier entityID, ushort configurationIndex, ushort streamIndex, AvdeccFixedString name, Action<ControlledEntity?, AemCommandStatus>? handler = null) =>
            Command(entityID, handler, entity =>
            {
                entity.getStreamOutputNode(configurationIndex, streamIndex).dynamicModel.objectName = name;
                Notify(o => o.onStreamOutputNameChanged(this, entity, configurationIndex, streamIndex, name));
            });

        public void setAudioClusterName(UniqueIdentifier entityID, ushort configurationIndex, ushort audioClusterIndex, AvdeccFixedString name, Action<ControlledEntity?, AemCommandStatus>? handler = null) =>
            Command(entityID, handler, entity =>
            {
                entity.getAudioClusterNode(configurationIndex, audioClusterIndex).dynamicModel.objectName = name;
                Notify(o => o.onAudioClusterNameChanged(this, entity, configurationIndex, audioClusterIndex, name));
            });

        public void setSystemUniqueID(UniqueIdentifier entityID, UniqueIdentifier systemUniqueID, AvdeccFixedString systemName, Action<ControlledEntity?, AemCommandStatus>? handler = null) =>
            Command(entityID, handler, entity =>
            {
                entity.milanDynamicState = new MilanDynamicState { systemUniqueID = systemUniqueID, systemName = systemName };
                Notify(o => o.onSystemUniqueIDChanged(this, entity, systemUniqueID, systemName));
            });

        /// <summary>Starts the identification of the entity; it stops by itself after the given time.</summary>
        public void identifyEntity(UniqueIdentifier entityID, TimeSpan duration, Action<ControlledEntity?, AemCommandStatus>? handler = null) =>
            Command(entityID, handler, entity =>
            {
                entity.identifying = true;
                Notify(o => o.onIdentificationStarted(this, entity));
                Task.Delay(duration > TimeSpan.Zero ? duration : TimeSpan.Zero).ContinueWith(_ =>
                {
                    entity.identifying = false;
                    Notify(o => o.onIdentificationStopped(this, entity));
                });
            });

        public void lockEntity(UniqueIdentifier entityID, Action<ControlledEntity?, AemCommandStatus>? handler = null)
        {
            var entity = Find(entityID);
            if (entity != null && entity.lockState == LockState.LockedByOther)
            {
                handler?.Invoke(entity, AemCommandStatus.LockedByOther);
                return;
            }
            Command(entityID, handler, e => SetLock(e, LockState.Locked, _controllerEID));
        }

        public void unlockEntity(UniqueIdentifier entityID, Action<ControlledEntity?, AemCommandStatus>? handler = null)
        {
            var entity = Find(entityID);
            if (entity != null && entity.lockState == LockState.LockedByOther)
            {
                handler?.Invoke(entity, AemCommandStatus.LockedByOther);
                return;
            }
            Command(entityID, handler, e => SetLock(e, LockState.NotLocked, UniqueIdentifier.getNullUniqueIdentifier()));
        }

        /// <summary>Sets the lock state of a virtual entity as if it came from the network.</summary>
        public void setEntityLockedState(UniqueIdentifier entityID, LockState lockState, UniqueIdentifier lockingControllerID)
        {
            var entity = Find(entityID);
            if (entity != null)
                SetLock(entity, lockState, lockingControllerID);
        }

        public void setConfiguration(UniqueIdentifier entityID, ushort configurationIndex, Action<ControlledEntity?, AemCommandStatus>? handler = null)
        {
            var entity = Find(entityID);
            if (entity != null && !entity.getEntityNode().configurations.ContainsKey(configurationIndex))
            {
                handler?.Invoke(entity, AemCommandStatus.BadArguments);
                return;
            }
            Command(entityID, handler, e =>
            {
                var node = e.getEntityNode();
                foreach (var (index, configuration) in node.configurations)
                    configuration.dynamicModel.isActiveConfiguration = index == configurationIndex;
                node.dynamicModel.currentConfiguration = configurationIndex;
                RebuildMediaClockChains();
                Notify(o => o.onConfigurationChanged(this, e, configurationIndex));
                // A new configuration is a new model: the observers read the entity again.
                refreshEntity(entityID);
            });
        }

        public void setClockSource(UniqueIdentifier entityID, ushort clockDomainIndex, ushort clockSourceIndex, Action<ControlledEntity?, AemCommandStatus>? handler = null)
        {
            var entity = Find(entityID);
            if (entity != null && (!entity.getCurrentConfigurationNode().clockDomains.TryGetValue(clockDomainIndex, out var domain) || !domain.staticModel.clockSources.Contains(clockSourceIndex)))
            {
                handler?.Invoke(entity, AemCommandStatus.BadArguments);
                return;
            }
            Command(entityID, handler, e =>
            {
                e.getClockDomainNode(e.getCurrentConfigurationIndex(), clockDomainIndex).dynamicModel.clockSourceIndex = clockSourceIndex;
                Notify(o => o.onClockSourceChanged(this, e, clockDomainIndex, clockSourceIndex));
                RebuildMediaClockChains();
            });
        }

        public void setAudioUnitSamplingRate(UniqueIdentifier entityID, ushort audioUnitIndex, SamplingRate samplingRate, Action<ControlledEntity?, AemCommandStatus>? handler = null)
        {
            var entity = Find(entityID);
            if (entity != null && (!entity.getCurrentConfigurationNode().audioUnits.TryGetValue(audioUnitIndex, out var unit) || !unit.staticModel.samplingRates.Contains(samplingRate)))
            {
                handler?.Invoke(entity, AemCommandStatus.BadArguments);
                return;
            }
            Command(entityID, handler, e =>
            {
                e.getAudioUnitNode(e.getCurrentConfigurationIndex(), audioUnitIndex).dynamicModel.currentSamplingRate = samplingRate;
                Notify(o => o.onAudioUnitSamplingRateChanged(this, e, audioUnitIndex, samplingRate));
            });
        }

        public void setStreamInputFormat(UniqueIdentifier entityID, ushort streamIndex, StreamFormat streamFormat, Action<ControlledEntity?, AemCommandStatus>? handler = null) =>
            Command(entityID, handler, entity =>
            {
                entity.getStreamInputNode(entity.getCurrentConfigurationIndex(), streamIndex).dynamicModel.streamFormat = streamFormat;
                Notify(o => o.onStreamInputFormatChanged(this, entity, streamIndex, streamFormat));
            });

        public void setStreamOutputFormat(UniqueIdentifier entityID, ushort streamIndex, StreamFormat streamFormat, Action<ControlledEntity?, AemCommandStatus>? handler = null) =>
            Command(entityID, handler, entity =>
            {
                entity.getStreamOutputNode(entity.getCurrentConfigurationIndex(), streamIndex).dynamicModel.streamFormat = streamFormat;
                Notify(o => o.onStreamOutputFormatChanged(this, entity, streamIndex, streamFormat));
            });

        public void setStreamOutputPresentationTimeOffset(UniqueIdentifier entityID, ushort streamIndex, uint presentationTimeOffset, Action<ControlledEntity?, AemCommandStatus>? handler = null) =>
            Command(entityID, handler, entity =>
            {
                var maxTransitTime = new std.chrono.nanoseconds(presentationTimeOffset);
                entity.getStreamOutputNode(entity.getCurrentConfigurationIndex(), streamIndex).dynamicModel.presentationTimeOffset = maxTransitTime;
                Notify(o => o.onMaxTransitTimeChanged(this, entity, streamIndex, maxTransitTime));
            });

        /// <summary>Replaces the dynamic mappings of a stream port input.</summary>
        public void setStreamPortInputAudioMappings(UniqueIdentifier entityID, ushort streamPortIndex, AudioMappingVector mappings, Action<ControlledEntity?, AemCommandStatus>? handler = null) =>
            Command(entityID, handler, entity =>
            {
                entity.getStreamPortInputNode(entity.getCurrentConfigurationIndex(), streamPortIndex).dynamicModel.dynamicAudioMap = new AudioMappingVector(mappings);
                Notify(o => o.onStreamPortInputAudioMappingsChanged(this, entity, streamPortIndex));
            });

        public void setStreamPortOutputAudioMappings(UniqueIdentifier entityID, ushort streamPortIndex, AudioMappingVector mappings, Action<ControlledEntity?, AemCommandStatus>? handler = null) =>
            Command(entityID, handler, entity =>
            {
                entity.getStreamPortOutputNode(entity.getCurrentConfigurationIndex(), streamPortIndex).dynamicModel.dynamicAudioMap = new AudioMappingVector(mappings);
                Notify(o => o.onStreamPortOutputAudioMappingsChanged(this, entity, streamPortIndex));
            });

        public void setStreamOutputCounters(UniqueIdentifier entityID, ushort streamIndex, StreamOutputCounters counters)
        {
            var entity = Find(entityID);
            if (entity == null)
                return;
            entity.getStreamOutputNode(entity.getCurrentConfigurationIndex(), streamIndex).dynamicModel.counters = counters;
            Notify(o => o.onStreamOutputCountersChanged(this, entity, streamIndex, counters));
        }

        /// <summary>Reboots a virtual entity: it goes offline and comes back with its state.</summary>
        public void reboot(UniqueIdentifier entityID, Action<ControlledEntity?, AemCommandStatus>? handler = null) =>
            Command(entityID, handler, _ => Restart(entityID));

        /// <summary>Connects a listener stream to a talker stream (ACMP CONNECT_RX).</summary>
        public void connectStream(StreamIdentification talkerStream, StreamIdentification listenerStream, Action<ControlledEntity?, ControlledEntity?, ControlStatus>? handler = null)
        {
            var talker = Find(talkerStream.entityID);
            var listener = Find(listenerStream.entityID);
            var status = Validate(talker, talkerStream, listener, listenerStream);
            if (status == ControlStatus.Success)
                SetInputConnection(listener!, listenerStream.streamIndex, talkerStream);
            handler?.Invoke(talker, listener, status);
        }

        /// <summary>Disconnects a listener stream from its talker stream (ACMP DISCONNECT_RX).</summary>
        public void disconnectStream(StreamIdentification talkerStream, StreamIdentification listenerStream, Action<ControlledEntity?, ControlledEntity?, ControlStatus>? handler = null)
        {
            var listener = Find(listenerStream.entityID);
            var talker = Find(talkerStream.entityID);
            ControlStatus status;
            if (listener == null)
                status = ControlStatus.ListenerUnknownID;
            else if (!listener.getCurrentConfigurationNode().streamInputs.TryGetValue(listenerStream.streamIndex, out var input))
                status = ControlStatus.ListenerMisbehaving;
            else if (!input.dynamicModel.connectionInfo.talkerStream.Equals(talkerStream) || input.dynamicModel.connectionInfo.state == StreamInputConnectionInfo.State.NotConnected)
                status = ControlStatus.NotConnected;
            else
            {
                SetInputConnection(listener, listenerStream.streamIndex, null);
                status = ControlStatus.Success;
            }
            handler?.Invoke(talker, listener, status);
        }

        // ---- memory objects ----

        /// <summary>
        /// Writes bytes to the device's memory. The progress handler returns true to abort; a virtual
        /// entity takes the bytes and reports progress in steps.
        /// </summary>
        public void writeDeviceMemory(UniqueIdentifier entityID, ulong address, MemoryBuffer memoryBuffer, Func<ControlledEntity?, float, bool>? progressHandler, Action<ControlledEntity?, AaCommandStatus>? completionHandler)
        {
            var entity = Find(entityID);
            if (entity == null)
            {
                completionHandler?.Invoke(null, AaCommandStatus.UnknownEntity);
                return;
            }
            // In this stub the address and the buffer's bytes are never kept or sent anywhere.
            // Progress always climbs from 10 to 100 in ten equal steps with no delay. Only an
            // empty buffer fails, and it fails with DataInvalid. In the library, the buffer is
            // written to the device's memory at that address through Address Access commands, so
            // progress and status follow the device's answers.
            Task.Run(() =>
            {
                const int steps = 10;
                for (var step = 1; step <= steps; step++)
                {
                    if (progressHandler?.Invoke(entity, step * 100f / steps) == true)
                    {
                        completionHandler?.Invoke(entity, AaCommandStatus.Aborted);
                        return;
                    }
                }
                completionHandler?.Invoke(entity, memoryBuffer.size() == 0 ? AaCommandStatus.DataInvalid : AaCommandStatus.Success);
            });
        }

        /// <summary>
        /// Asks the entity to store the memory object and reboot. The handler gets the id of the
        /// operation; its progress and end come through the observers.
        /// </summary>
        public void startStoreAndRebootMemoryObjectOperation(UniqueIdentifier entityID, ushort descriptorIndex, Action<ControlledEntity?, AemCommandStatus, ushort>? handler)
        {
            var entity = Find(entityID);
            if (entity == null)
            {
                handler?.Invoke(null, AemCommandStatus.UnknownEntity, 0);
                return;
            }
            ushort operationId;
            lock (_lock)
                operationId = _nextOperationId++;
            handler?.Invoke(entity, AemCommandStatus.Success, operationId);
            // This progress is made up by the stub: four steps of 25 percent, 20 ms apart. The
            // operation always reports success (failed is false), and then the entity restarts. In
            // the library, progress and completion come from the entity's own operation status
            // messages, and the operation can fail.
            Task.Run(async () =>
            {
                for (var percent = 25f; percent <= 100f; percent += 25f)
                {
                    await Task.Delay(20);
                    Notify(o => o.onOperationProgress(this, entity, descriptorIndex, operationId, percent));
                    Notify(o => o.onOperationStatus(this, entity, new UniqueIdentifier(operationId), new EntityDescriptor.DescriptorType((ushort)DescriptorType.MemoryObject), new EntityDescriptor.DescriptorIndex(descriptorIndex), (byte)percent));
                }
                Notify(o => o.onOperationCompleted(this, entity, descriptorIndex, operationId, false));
                Restart(entityID);
            });
        }

        // ---- helpers ----

        internal ControlledEntity? Find(UniqueIdentifier entityID)
        {
            lock (_lock)
                return _entities.GetValueOrDefault(entityID.getValue());
        }

        private void Command(UniqueIdentifier entityID, Action<ControlledEntity?, AemCommandStatus>? handler, Action<ControlledEntity> change)
        {
            var entity = Find(entityID);
            if (entity == null)
            {
                logger.Logger.getInstance().log(logger.Level.Warn, $"Command to unknown entity {entityID}");
                handler?.Invoke(null, AemCommandStatus.UnknownEntity);
                return;
            }
            if (entity.lockState == LockState.LockedByOther)
            {
                handler?.Invoke(entity, AemCommandStatus.LockedByOther);
                return;
            }
            try
            {
                change(entity);
            }
            catch (ControlledEntityException)
            {
                handler?.Invoke(entity, AemCommandStatus.NoSuchDescriptor);
                return;
            }
            handler?.Invoke(entity, AemCommandStatus.Success);
        }

        private void SetLock(ControlledEntity entity, LockState lockState, UniqueIdentifier lockingController)
        {
            entity.lockState = lockState;
            entity.lockingController = lockingController;
            Notify(o => o.onLockStateChanged(this, entity, lockState, lockingController));
            // Operation type 0 is a lock, 1 an unlock (the LOCK_ENTITY flag).
            Notify(o => o.onOperationCompleted(this, entity, (byte)(lockState == LockState.NotLocked ? 1 : 0), true, 0, lockingController, (byte)DescriptorType.Entity, 0));
        }

        private static ControlStatus Validate(ControlledEntity? talker, StreamIdentification talkerStream, ControlledEntity? listener, StreamIdentification listenerStream)
        {
            if (listener == null)
                return ControlStatus.ListenerUnknownID;
            if (talker == null)
                return ControlStatus.TalkerUnknownID;
            if (!talker.getCurrentConfigurationNode().streamOutputs.ContainsKey(talkerStream.streamIndex))
                return ControlStatus.TalkerNoStreamIndex;
            if (!listener.getCurrentConfigurationNode().streamInputs.ContainsKey(listenerStream.streamIndex))
                return ControlStatus.ListenerMisbehaving;
            return ControlStatus.Success;
        }

        /// <summary>Connects (talker given) or disconnects (null) a listener stream, and updates the talker's side.</summary>
        private void SetInputConnection(ControlledEntity listener, ushort streamIndex, StreamIdentification? talkerStream)
        {
            var input = listener.getStreamInputNode(listener.getCurrentConfigurationIndex(), streamIndex);
            var listenerStream = new StreamIdentification { entityID = listener.getEntity().getEntityID(), streamIndex = streamIndex };
            var previous = input.dynamicModel.connectionInfo;

            // The previous talker no longer feeds this listener.
            if (previous.state != StreamInputConnectionInfo.State.NotConnected && Find(previous.talkerStream.entityID) is { } previousTalker
                && previousTalker.getCurrentConfigurationNode().streamOutputs.TryGetValue(previous.talkerStream.streamIndex, out var previousOutput)
                && previousOutput.dynamicModel.connections.Remove(listenerStream))
            {
                Notify(o => o.onStreamOutputConnectionsChanged(this, previousTalker, previous.talkerStream.streamIndex, previousOutput.dynamicModel.connections));
                if (previousOutput.dynamicModel.connections.Count == 0)
                {
                    Notify(o => o.onStreamOutputStopped(this, previousTalker, previous.talkerStream.streamIndex));
                    Notify(o => o.onStreamRunningChanged(this, previousTalker, new EntityDescriptor.StreamIndex(previous.talkerStream.streamIndex)));
                }
            }

            // The listener loses the media lock of the stream it leaves (unless its talker is gone,
            // which took the lock already) and locks on the one it joins.
            var sameTalker = talkerStream != null && previous.state != StreamInputConnectionInfo.State.NotConnected && previous.talkerStream.Equals(talkerStream);
            if (previous.state != StreamInputConnectionInfo.State.NotConnected && !sameTalker && Find(previous.talkerStream.entityID) != null)
                CountStreamInput(listener, streamIndex, StreamInputCounterValidFlag.MediaUnlocked);
            if (talkerStream != null && !sameTalker)
                CountStreamInput(listener, streamIndex, StreamInputCounterValidFlag.MediaLocked);

            var info = talkerStream == null
                ? new StreamInputConnectionInfo()
                : new StreamInputConnectionInfo { talkerStream = new StreamIdentification { entityID = talkerStream.entityID, streamIndex = talkerStream.streamIndex }, state = StreamInputConnectionInfo.State.Connected };
            input.dynamicModel.connectionInfo = info;
            Notify(o => o.onStreamInputConnectionChanged(this, listener, streamIndex, info, false));

            if (talkerStream != null && Find(talkerStream.entityID) is { } talker
                && talker.getCurrentConfigurationNode().streamOutputs.TryGetValue(talkerStream.streamIndex, out var output)
                && output.dynamicModel.connections.Add(listenerStream))
            {
                if (output.dynamicModel.connections.Count == 1)
                {
                    Notify(o => o.onStreamOutputStarted(this, talker, talkerStream.streamIndex));
                    Notify(o => o.onStreamRunningChanged(this, talker, new EntityDescriptor.StreamIndex(talkerStream.streamIndex)));
                }
                Notify(o => o.onStreamOutputConnectionsChanged(this, talker, talkerStream.streamIndex, output.dynamicModel.connections));
            }
            RebuildMediaClockChains();
        }

        /// <summary>The entity restarts: the listeners of its streams are interrupted, then lock again once it is back.</summary>
        private void Restart(UniqueIdentifier entityID)
        {
            CountListenersOf(entityID, StreamInputCounterValidFlag.StreamInterrupted, StreamInputCounterValidFlag.MediaUnlocked, StreamInputCounterValidFlag.MediaLocked);
            refreshEntity(entityID);
        }

        /// <summary>Counts an event on every listener stream bound to the talker.</summary>
        private void CountListenersOf(UniqueIdentifier talkerID, params StreamInputCounterValidFlag[] events)
        {
            foreach (var listener in getControlledEntities())
            {
                foreach (var (index, input) in listener.getCurrentConfigurationNode().streamInputs)
                {
                    if (input.dynamicModel.connectionInfo.state != StreamInputConnectionInfo.State.NotConnected && input.dynamicModel.connectionInfo.talkerStream.entityID == talkerID)
                        CountStreamInput(listener, index, events);
                }
            }
        }

        /// <summary>Counts an event of a listener stream and tells the observers its counters.</summary>
        private void CountStreamInput(ControlledEntity listener, ushort streamIndex, params StreamInputCounterValidFlag[] events)
        {
            var counters = listener.getStreamInputNode(listener.getCurrentConfigurationIndex(), streamIndex).dynamicModel.counters ??= new StreamInputCounters();
            foreach (var counter in events)
                counters[counter] = counters.GetValueOrDefault(counter) + 1;
            Notify(o => o.onStreamInputCountersChanged(this, listener, streamIndex, counters));
        }

        /// <summary>
        /// Follows each clock domain's selected clock source: an internal source ends the chain on
        /// the entity itself, an input-stream source continues on the talker that feeds that stream.
        /// </summary>
        private void RebuildMediaClockChains()
        {
            foreach (var entity in getControlledEntities())
            {
                ConfigurationNode configuration;
                try
                {
                    configuration = entity.getCurrentConfigurationNode();
                }
                catch (ControlledEntityException)
                {
                    continue;
                }
                foreach (var (domainIndex, domain) in configuration.clockDomains)
                {
                    var chain = new MediaClockChainDeque();
                    var current = entity;
                    var currentDomain = domain;
                    var currentDomainIndex = domainIndex;
                    var visited = new HashSet<ulong>();
                    while (true)
                    {
                        var sourceIndex = currentDomain.dynamicModel.clockSourceIndex;
                        var node = new MediaClockChainNode { entityID = current.getEntity().getEntityID(), clockDomainIndex = currentDomainIndex, clockSourceIndex = sourceIndex };
                        chain.Add(node);
                        if (!visited.Add(current.getEntity().getEntityID().getValue()))
                        {
                            node.status = MediaClockChainNode.Status.Recursive;
                            break;
                        }
                        var sources = current.getCurrentConfigurationNode().clockSources;
                        if (!sources.TryGetValue(sourceIndex, out var source))
                        {
                            node.status = MediaClockChainNode.Status.AemError;
                            break;
                        }
                        if (source.staticModel.clockSourceType != ClockSourceType.InputStream)
                        {
                            node.type = source.staticModel.clockSourceType == ClockSourceType.External ? MediaClockChainNode.Type.External : MediaClockChainNode.Type.Internal;
                            node.status = MediaClockChainNode.Status.Active;
                            break;
                        }
                        node.type = MediaClockChainNode.Type.StreamInput;
                        node.streamInputIndex = source.staticModel.clockSourceLocationIndex;
                        if (!current.getCurrentConfigurationNode().streamInputs.TryGetValue(source.staticModel.clockSourceLocationIndex, out var input)
                            || input.dynamicModel.connectionInfo.state == StreamInputConnectionInfo.State.NotConnected)
                        {
                            node.status = MediaClockChainNode.Status.StreamNotConnected;
                            break;
                        }
                        var talker = Find(input.dynamicModel.connectionInfo.talkerStream.entityID);
                        if (talker == null)
                        {
                            node.status = MediaClockChainNode.Status.EntityOffline;
                            break;
                        }
                        node.status = MediaClockChainNode.Status.Active;
                        var talkerConfiguration = talker.getCurrentConfigurationNode();
                        var outputIndex = input.dynamicModel.connectionInfo.talkerStream.streamIndex;
                        var talkerDomainIndex = talkerConfiguration.streamOutputs.TryGetValue(outputIndex, out var output) ? output.staticModel.clockDomainIndex : (ushort)0;
                        if (!talkerConfiguration.clockDomains.TryGetValue(talkerDomainIndex, out var talkerDomain))
                            break;
                        current = talker;
                        currentDomain = talkerDomain;
                        currentDomainIndex = talkerDomainIndex;
                    }
                    if (!chain.SequenceEqual(domain.mediaClockChain, MediaClockChainNodeComparer.Instance))
                    {
                        domain.mediaClockChain = chain;
                        var changedEntity = entity;
                        var changedDomain = domainIndex;
                        Notify(o => o.onMediaClockChainChanged(this, changedEntity, changedDomain, chain));
                    }
                }
            }
        }

        private sealed class MediaClockChainNodeComparer : IEqualityComparer<MediaClockChainNode>
        {
            public static readonly MediaClockChainNodeComparer Instance = new();

            public bool Equals(MediaClockChainNode? x, MediaClockChainNode? y) =>
                x != null && y != null && x.entityID == y.entityID && x.clockDomainIndex == y.clockDomainIndex && x.clockSourceIndex == y.clockSourceIndex && x.type == y.type && x.status == y.status;

            public int GetHashCode(MediaClockChainNode obj) => obj.entityID.GetHashCode();
        }

        /// <summary>Calls every registered observer.</summary>
        internal void Notify(Action<Observer> callback)
        {
            foreach (var observer in Observers)
                callback(observer);
        }
    }
}
