/*
 * Wraps another ControllerObserver and decides, one callback at a time, whether to pass it on.
 * Each callback that carries a ControlledEntity first calls the filter with that entity and the
 * callback's own name taken by nameof, and forwards the unchanged arguments only when the filter
 * returns true. Members without an entity — Logger, ForgetEntity, onTransportError and the
 * onOperationCompleted overloads that take an entity id — always forward. No state is kept between
 * calls, so admitting an entity once says nothing about its next callback. Overloads that share a
 * name pass the same string, so the filter cannot tell them apart.
 */
using la.avdecc;
using la.avdecc.controller;
using la.avdecc.controller.model;
using la.avdecc.entity;
using la.avdecc.entity.model;
using NLog;

namespace DrasaZa
{
    /// <summary>
    /// Hands the controller's callbacks on to another observer, those about an entity only when
    /// the entity passes the filter (given the entity and the callback's name).
    /// </summary>
    public class FilterControllerObserver : ControllerObserver
    {
        /// <summary>
        /// Receives every forwarded call. All logging also goes through this observer's Logger.
        /// </summary>
        private readonly ControllerObserver _observer;
        /// <summary>
        /// Runs synchronously before each entity callback, on the thread that delivered that
        /// callback. Its answer is not cached, so it may change between callbacks for the same
        /// entity.
        /// </summary>
        private readonly Func<ControlledEntity, string, bool> _filter;

        /// <summary>
        /// Neither argument is checked. A null filter throws at the first entity callback, and a
        /// null observer throws at the first forwarded call.
        /// </summary>
        public FilterControllerObserver(ControllerObserver observer, Func<ControlledEntity, string, bool> filter)
        {
            _observer = observer;
            _filter = filter;
        }

        /// <summary>
        /// Returning the inner observer's logger means messages written through this wrapper are
        /// logged as the inner observer's.
        /// </summary>
        public override Logger Logger => _observer.Logger;

        /// <summary>
        /// Not filtered. The inner observer is told to forget an entity even if no callback about
        /// it was ever let through.
        /// </summary>
        public override void ForgetEntity(UInt64 entityId, AvdeccEntity avdeccEntity) => _observer.ForgetEntity(entityId, avdeccEntity);

        /// <summary>
        /// This callback carries no entity for the filter to judge, so it always forwards.
        /// </summary>
        public override void onTransportError(Controller controller) => _observer.onTransportError(controller);

        public override void onEntityOnline(Controller controller, ControlledEntity entity)
        {
            // When the filter rejects this, the inner observer never learns the entity. Later
            // callbacks for it that the filter admits then arrive for an entity the inner observer
            // never saw come online.
            if (_filter(entity, nameof(onEntityOnline)))
                _observer.onEntityOnline(controller, entity);
        }

        public override void onEntityOffline(Controller controller, ControlledEntity entity)
        {
            // The name passed here differs from the online one, so a filter keyed on names can let
            // offline through on its own.
            if (_filter(entity, nameof(onEntityOffline)))
                _observer.onEntityOffline(controller, entity);
        }

        public override void onEntityCapabilitiesChanged(Controller controller, ControlledEntity entity)
        {
            if (_filter(entity, nameof(onEntityCapabilitiesChanged)))
                _observer.onEntityCapabilitiesChanged(controller, entity);
        }

        public override void onAvailableChanged(Controller controller, ControlledEntity entity)
        {
            if (_filter(entity, nameof(onAvailableChanged)))
                _observer.onAvailableChanged(controller, entity);
        }

        public override void onCompatibilityChanged(Controller controller, ControlledEntity entity, ControlledEntity.CompatibilityFlags compatibilityFlags, MilanVersion milanCompatibilityVersion)
        {
            // The filter sees only the entity and the name, never the flags or the Milan version
            // being reported.
            if (_filter(entity, nameof(onCompatibilityChanged)))
                _observer.onCompatibilityChanged(controller, entity, compatibilityFlags, milanCompatibilityVersion);
        }

        public override void onGptpChanged(Controller controller, ControlledEntity entity, ushort avbInterfaceIndex, UniqueIdentifier grandmasterId, byte domainNumber)
        {
            if (_filter(entity, nameof(onGptpChanged)))
                _observer.onGptpChanged(controller, entity, avbInterfaceIndex, grandmasterId, domainNumber);
        }

        public override void onLockStateChanged(Controller controller, ControlledEntity entity, LockState lockState, UniqueIdentifier lockingControllerId)
        {
            // Lock changes reach the inner observer only when admitted here. Rejected ones are not
            // replayed later.
            if (_filter(entity, nameof(onLockStateChanged)))
                _observer.onLockStateChanged(controller, entity, lockState, lockingControllerId);
        }

        public override void onIdentificationStarted(Controller controller, ControlledEntity entity)
        {
            if (_filter(entity, nameof(onIdentificationStarted)))
                _observer.onIdentificationStarted(controller, entity);
        }

        public override void onIdentificationStopped(Controller controller, ControlledEntity entity)
        {
            if (_filter(entity, nameof(onIdentificationStopped)))
                _observer.onIdentificationStopped(controller, entity);
        }

        public override void onControlValuesChanged(Controller controller, ControlledEntity entity)
        {
            if (_filter(entity, nameof(onControlValuesChanged)))
                _observer.onControlValuesChanged(controller, entity);
        }

        public override void onEntityNameChanged(Controller controller, ControlledEntity entity, AvdeccFixedString entityName)
        {
            // The new name is forwarded as received. The filter decides on the entity alone.
            if (_filter(entity, nameof(onEntityNameChanged)))
                _observer.onEntityNameChanged(controller, entity, entityName);
        }


        public override void onConfigurationNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, AvdeccFixedString configurationName)
        {
            if (_filter(entity, nameof(onConfigurationNameChanged)))
                _observer.onConfigurationNameChanged(controller, entity, configurationIndex, configurationName);
        }

        public override void onConfigurationChanged(Controller controller, ControlledEntity entity, ushort configurationIndex)
        {
            if (_filter(entity, nameof(onConfigurationChanged)))
                _observer.onConfigurationChanged(controller, entity, configurationIndex);
        }

        public override void onStreamInputNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, ushort streamIndex, AvdeccFixedString streamName)
        {
            // Input and output renames pass different names to the filter, so one direction can be
            // admitted without the other.
            if (_filter(entity, nameof(onStreamInputNameChanged)))
                _observer.onStreamInputNameChanged(controller, entity, configurationIndex, streamIndex, streamName);
        }

        public override void onStreamOutputNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, ushort streamIndex, AvdeccFixedString streamName)
        {
            if (_filter(entity, nameof(onStreamOutputNameChanged)))
                _observer.onStreamOutputNameChanged(controller, entity, configurationIndex, streamIndex, streamName);
        }

        public override void onAudioClusterNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, ushort audioClusterIndex, AvdeccFixedString audioClusterName)
        {
            if (_filter(entity, nameof(onAudioClusterNameChanged)))
                _observer.onAudioClusterNameChanged(controller, entity, configurationIndex, audioClusterIndex, audioClusterName);
        }

        public override void onClockDomainNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, ushort clockDomainIndex, AvdeccFixedString clockDomainName)
        {
            if (_filter(entity, nameof(onClockDomainNameChanged)))
                _observer.onClockDomainNameChanged(controller, entity, configurationIndex, clockDomainIndex, clockDomainName);
        }

        public override void onSystemUniqueIDChanged(Controller controller, ControlledEntity entity, UniqueIdentifier systemUniqueID, AvdeccFixedString systemName)
        {
            if (_filter(entity, nameof(onSystemUniqueIDChanged)))
                _observer.onSystemUniqueIDChanged(controller, entity, systemUniqueID, systemName);
        }

        public override void onClockSourceChanged(Controller controller, ControlledEntity entity, ushort clockDomainIndex, ushort clockSourceIndex)
        {
            if (_filter(entity, nameof(onClockSourceChanged)))
                _observer.onClockSourceChanged(controller, entity, clockDomainIndex, clockSourceIndex);
        }

        public override void onMediaClockChainChanged(Controller controller, ControlledEntity entity, ushort clockDomainIndex, MediaClockChainDeque mediaClockChain)
        {
            // The chain is handed on as received, whatever its length or contents.
            if (_filter(entity, nameof(onMediaClockChainChanged)))
                _observer.onMediaClockChainChanged(controller, entity, clockDomainIndex, mediaClockChain);
        }

        public override void onAudioUnitSamplingRateChanged(Controller controller, ControlledEntity entity, ushort audioUnitIndex, SamplingRate samplingRate)
        {
            if (_filter(entity, nameof(onAudioUnitSamplingRateChanged)))
                _observer.onAudioUnitSamplingRateChanged(controller, entity, audioUnitIndex, samplingRate);
        }

        public override void onStreamInputFormatChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamFormat streamFormat)
        {
            // Format changes for inputs and outputs are filtered under separate names.
            if (_filter(entity, nameof(onStreamInputFormatChanged)))
                _observer.onStreamInputFormatChanged(controller, entity, streamIndex, streamFormat);
        }

        public override void onStreamOutputFormatChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamFormat streamFormat)
        {
            if (_filter(entity, nameof(onStreamOutputFormatChanged)))
                _observer.onStreamOutputFormatChanged(controller, entity, streamIndex, streamFormat);
        }

        public override void onStreamInputDynamicInfoChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamDynamicInfo streamDynamicInfo)
        {
            if (_filter(entity, nameof(onStreamInputDynamicInfoChanged)))
                _observer.onStreamInputDynamicInfoChanged(controller, entity, streamIndex, streamDynamicInfo);
        }

        public override void onStreamOutputDynamicInfoChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamDynamicInfo streamDynamicInfo)
        {
            if (_filter(entity, nameof(onStreamOutputDynamicInfoChanged)))
                _observer.onStreamOutputDynamicInfoChanged(controller, entity, streamIndex, streamDynamicInfo);
        }

        public override void onStreamInputStarted(Controller controller, ControlledEntity entity, ushort streamIndex)
        {
            // Start and stop pass separate names. A filter that admits only one of them leaves the
            // inner observer seeing starts without stops, or the reverse.
            if (_filter(entity, nameof(onStreamInputStarted)))
                _observer.onStreamInputStarted(controller, entity, streamIndex);
        }

        public override void onStreamInputStopped(Controller controller, ControlledEntity entity, ushort streamIndex)
        {
            if (_filter(entity, nameof(onStreamInputStopped)))
                _observer.onStreamInputStopped(controller, entity, streamIndex);
        }

        public override void onStreamOutputStarted(Controller controller, ControlledEntity entity, ushort streamIndex)
        {
            if (_filter(entity, nameof(onStreamOutputStarted)))
                _observer.onStreamOutputStarted(controller, entity, streamIndex);
        }

        public override void onStreamOutputStopped(Controller controller, ControlledEntity entity, ushort streamIndex)
        {
            if (_filter(entity, nameof(onStreamOutputStopped)))
                _observer.onStreamOutputStopped(controller, entity, streamIndex);
        }

        public override void onStreamInputConnectionChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamInputConnectionInfo connectionInfo, bool changedByOtherController)
        {
            // The flag saying whether another controller made the change is forwarded but is not
            // visible to the filter.
            if (_filter(entity, nameof(onStreamInputConnectionChanged)))
                _observer.onStreamInputConnectionChanged(controller, entity, streamIndex, connectionInfo, changedByOtherController);
        }

        public override void onStreamOutputConnectionsChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamIdentificationSet connections)
        {
            if (_filter(entity, nameof(onStreamOutputConnectionsChanged)))
                _observer.onStreamOutputConnectionsChanged(controller, entity, streamIndex, connections);
        }

        public override void onStreamPortInputAudioMappingsChanged(Controller controller, ControlledEntity entity, ushort streamPortIndex)
        {
            // Mapping changes arrive per stream port. The filter is asked once for each port that
            // changes.
            if (_filter(entity, nameof(onStreamPortInputAudioMappingsChanged)))
                _observer.onStreamPortInputAudioMappingsChanged(controller, entity, streamPortIndex);
        }

        public override void onStreamPortOutputAudioMappingsChanged(Controller controller, ControlledEntity entity, ushort streamPortIndex)
        {
            if (_filter(entity, nameof(onStreamPortOutputAudioMappingsChanged)))
                _observer.onStreamPortOutputAudioMappingsChanged(controller, entity, streamPortIndex);
        }

        public override void onAvbInterfaceInfoChanged(Controller controller, ControlledEntity entity, ushort avbInterfaceIndex, AvbInterfaceInfo info)
        {
            if (_filter(entity, nameof(onAvbInterfaceInfoChanged)))
                _observer.onAvbInterfaceInfoChanged(controller, entity, avbInterfaceIndex, info);
        }

        public override void onAvbInterfaceLinkStatusChanged(Controller controller, ControlledEntity entity, ushort avbInterfaceIndex, bool isUp)
        {
            if (_filter(entity, nameof(onAvbInterfaceLinkStatusChanged)))
                _observer.onAvbInterfaceLinkStatusChanged(controller, entity, avbInterfaceIndex, isUp);
        }

        public override void onAvbInterfaceCountersChanged(Controller controller, ControlledEntity entity, ushort avbInterfaceIndex, AvbInterfaceCounters counters)
        {
            // Counter callbacks can come often, and the filter runs once for each update.
            if (_filter(entity, nameof(onAvbInterfaceCountersChanged)))
                _observer.onAvbInterfaceCountersChanged(controller, entity, avbInterfaceIndex, counters);
        }

        public override void onClockDomainCountersChanged(Controller controller, ControlledEntity entity, ushort clockDomainIndex, ClockDomainCounters counters)
        {
            if (_filter(entity, nameof(onClockDomainCountersChanged)))
                _observer.onClockDomainCountersChanged(controller, entity, clockDomainIndex, counters);
        }

        public override void onStreamInputCountersChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamInputCounters? counters)
        {
            // The counters may be null, and a null value is forwarded as is.
            if (_filter(entity, nameof(onStreamInputCountersChanged)))
                _observer.onStreamInputCountersChanged(controller, entity, streamIndex, counters);
        }

        public override void onStreamOutputCountersChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamOutputCounters counters)
        {
            if (_filter(entity, nameof(onStreamOutputCountersChanged)))
                _observer.onStreamOutputCountersChanged(controller, entity, streamIndex, counters);
        }

        public override void onAecpRetryCounterChanged(Controller controller, ControlledEntity entity, ulong retryCounter)
        {
            if (_filter(entity, nameof(onAecpRetryCounterChanged)))
                _observer.onAecpRetryCounterChanged(controller, entity, retryCounter);
        }

        public override void onAecpTimeoutCounterChanged(Controller controller, ControlledEntity entity, ulong timeoutCounter)
        {
            if (_filter(entity, nameof(onAecpTimeoutCounterChanged)))
                _observer.onAecpTimeoutCounterChanged(controller, entity, timeoutCounter);
        }

        public override void onDiagnosticsChanged(Controller controller, ControlledEntity entity, ControlledEntity.Diagnostics diagnostics)
        {
            if (_filter(entity, nameof(onDiagnosticsChanged)))
                _observer.onDiagnosticsChanged(controller, entity, diagnostics);
        }

        public override void onControllerOffline(Controller controller, ControlledEntity entity)
        {
            if (_filter(entity, nameof(onControllerOffline)))
                _observer.onControllerOffline(controller, entity);
        }

        public override void onExecutionPerformed(Controller controller, ControlledEntity entity)
        {
            if (_filter(entity, nameof(onExecutionPerformed)))
                _observer.onExecutionPerformed(controller, entity);
        }

        public override void onGetMilanInfoError(Controller controller, ControlledEntity entity, Controller.GetMilanInfoError error)
        {
            // Errors from reading Milan info are filtered like any other entity callback.
            if (_filter(entity, nameof(onGetMilanInfoError)))
                _observer.onGetMilanInfoError(controller, entity, error);
        }

        public override void onMaxTransitTimeChanged(Controller controller, ControlledEntity entity, ushort streamIndex, std.chrono.nanoseconds maxTransitTime)
        {
            if (_filter(entity, nameof(onMaxTransitTimeChanged)))
                _observer.onMaxTransitTimeChanged(controller, entity, streamIndex, maxTransitTime);
        }

        public override void onAvbInterfaceInfoChanged(Controller controller, ControlledEntity entity, AvbInterfaceClient.AvbInterfaceInfo avbInfo)
        {
            // This overload passes the same name as the interface-index overload, so a filter
            // keyed on the name treats both alike.
            if (_filter(entity, nameof(onAvbInterfaceInfoChanged)))
                _observer.onAvbInterfaceInfoChanged(controller, entity, avbInfo);
        }

        public override void onStreamRunningChanged(Controller controller, ControlledEntity entity, EntityDescriptor.StreamIndex streamIndex)
        {
            if (_filter(entity, nameof(onStreamRunningChanged)))
                _observer.onStreamRunningChanged(controller, entity, streamIndex);
        }

        public override void onOperationStatus(Controller controller, ControlledEntity entity, UniqueIdentifier operationID, EntityDescriptor.DescriptorType descriptorType, EntityDescriptor.DescriptorIndex descriptorIndex, byte percentComplete)
        {
            // The progress value is forwarded as the byte received.
            if (_filter(entity, nameof(onOperationStatus)))
                _observer.onOperationStatus(controller, entity, operationID, descriptorType, descriptorIndex, percentComplete);
        }

        /// <summary>
        /// This overload takes a bare entity id, with no ControlledEntity for the filter, so it
        /// always forwards.
        /// </summary>
        public override void onOperationCompleted(Controller controller, ulong entityID, ushort descriptorType, ushort descriptorIndex, byte ownerType, byte operationType, bool success) => _observer.onOperationCompleted(controller, entityID, descriptorType, descriptorIndex, ownerType, operationType, success);

        public override void onOperationCompleted(Controller controller, ControlledEntity entity, byte operationType, bool success, byte ownerType, UniqueIdentifier lockingEntityID, byte descriptorType, ushort descriptorIndex)
        {
            // This overload and the descriptor-index overload further on pass the same name to the
            // filter.
            if (_filter(entity, nameof(onOperationCompleted)))
                _observer.onOperationCompleted(controller, entity, operationType, success, ownerType, lockingEntityID, descriptorType, descriptorIndex);
        }

        /// <summary>
        /// Also carries only an entity id, so it always forwards.
        /// </summary>
        public override void onOperationCompleted(Controller controller, ulong entityID, int status) => _observer.onOperationCompleted(controller, entityID, status);

        public override void onOperationProgress(Controller controller, ControlledEntity entity, ushort descriptorIndex, ushort operationID, float percentComplete)
        {
            // Progress is reported as a float here, unlike the byte used in onOperationStatus.
            if (_filter(entity, nameof(onOperationProgress)))
                _observer.onOperationProgress(controller, entity, descriptorIndex, operationID, percentComplete);
        }

        public override void onOperationCompleted(Controller controller, ControlledEntity entity, ushort descriptorIndex, ushort operationID, bool failed)
        {
            // The failed flag goes through unchanged. A rejected completion is simply not
            // delivered to the inner observer.
            if (_filter(entity, nameof(onOperationCompleted)))
                _observer.onOperationCompleted(controller, entity, descriptorIndex, operationID, failed);
        }
    }
}
