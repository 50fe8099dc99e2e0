/*
 * Stands between the la.avdecc Controller and a ControllerObserver so that a registration does not
 * keep the observer alive. LaController makes one wrapper per RegisterObserver call and registers
 * it with the current controller. MoveObservers re-registers that wrapper whenever the controller
 * is replaced. Every override looks up Target again and forwards its arguments unchanged, or drops
 * the call when the reference is empty, collected or cleared by OnControllerOffline. Because
 * Target is resolved on each call, an observer collected between two callbacks stops receiving
 * them without any error.
 */
using la.avdecc;
using la.avdecc.controller;
using la.avdecc.controller.model;
using la.avdecc.entity;
using la.avdecc.entity.model;

namespace DrasaZa
{
    /// <summary>
    /// Registered with the controller in place of a ControllerObserver and hands each callback on
    /// to it. It holds the observer weakly, so a registration alone does not keep the observer
    /// alive; once the observer is gone, or after OnControllerOffline, callbacks go nowhere.
    /// </summary>
    public class SafeControllerObserver : Controller.DefaultedObserver
    {
        /// <summary>
        /// Null when no observer was set or after OnControllerOffline; a reference whose target was
        /// collected also makes Target null.
        /// </summary>
        private WeakReference<ControllerObserver>? _observer;

        /// <summary>
        /// A wrapper built this way forwards nothing until setObserver is called.
        /// </summary>
        public SafeControllerObserver()
        {
        }

        /// <summary>
        /// Same as calling setObserver right after construction.
        /// </summary>
        public SafeControllerObserver(ControllerObserver observer) => setObserver(observer);

        /// <summary>
        /// Passing null clears the target; passing a new observer replaces the old weak reference,
        /// so one wrapper forwards to at most one observer.
        /// </summary>
        public void setObserver(ControllerObserver? observer) =>
            _observer = observer == null ? null : new WeakReference<ControllerObserver>(observer);

        /// <summary>The observer callbacks go to, while it is alive.</summary>
        public ControllerObserver? Target => _observer != null && _observer.TryGetTarget(out var observer) ? observer : null;

        /// <summary>The controller goes away: callbacks stop here.</summary>
        public void OnControllerOffline() => _observer = null;

        /// <summary>
        /// The transport error callback carries only the controller, with no entity, and is
        /// forwarded as is.
        /// </summary>
        public override void onTransportError(Controller controller) => Target?.onTransportError(controller);
        /// <summary>
        /// The entity lifecycle callbacks (online, offline, capabilities, availability) pass the
        /// same controller and entity objects the library gave, so the target sees no copy.
        /// </summary>
        public override void onEntityOnline(Controller controller, ControlledEntity entity) => Target?.onEntityOnline(controller, entity);
        public override void onEntityOffline(Controller controller, ControlledEntity entity) => Target?.onEntityOffline(controller, entity);
        public override void onEntityCapabilitiesChanged(Controller controller, ControlledEntity entity) => Target?.onEntityCapabilitiesChanged(controller, entity);
        public override void onAvailableChanged(Controller controller, ControlledEntity entity) => Target?.onAvailableChanged(controller, entity);
        /// <summary>
        /// The compatibility flags and Milan version are handed over without being checked or
        /// changed.
        /// </summary>
        public override void onCompatibilityChanged(Controller controller, ControlledEntity entity, ControlledEntity.CompatibilityFlags compatibilityFlags, MilanVersion milanCompatibilityVersion) => Target?.onCompatibilityChanged(controller, entity, compatibilityFlags, milanCompatibilityVersion);
        /// <summary>
        /// The gPTP grandmaster ID and domain number reach the target exactly as the library
        /// reported them, per AVB interface index.
        /// </summary>
        public override void onGptpChanged(Controller controller, ControlledEntity entity, ushort avbInterfaceIndex, UniqueIdentifier grandmasterId, byte domainNumber) => Target?.onGptpChanged(controller, entity, avbInterfaceIndex, grandmasterId, domainNumber);
        /// <summary>
        /// The lock state and the ID of the locking controller are passed on together, so the
        /// target can tell whether it or another controller holds the lock.
        /// </summary>
        public override void onLockStateChanged(Controller controller, ControlledEntity entity, LockState lockState, UniqueIdentifier lockingControllerId) => Target?.onLockStateChanged(controller, entity, lockState, lockingControllerId);
        /// <summary>
        /// Identification start and stop arrive as two separate callbacks; nothing here pairs or
        /// times them.
        /// </summary>
        public override void onIdentificationStarted(Controller controller, ControlledEntity entity) => Target?.onIdentificationStarted(controller, entity);
        public override void onIdentificationStopped(Controller controller, ControlledEntity entity) => Target?.onIdentificationStopped(controller, entity);
        public override void onControlValuesChanged(Controller controller, ControlledEntity entity) => Target?.onControlValuesChanged(controller, entity);
        /// <summary>
        /// The name callbacks for the entity, configuration, stream, cluster and clock domain each
        /// pass the new name as the library's fixed-length string type, not as a .NET string.
        /// </summary>
        public override void onEntityNameChanged(Controller controller, ControlledEntity entity, AvdeccFixedString entityName) => Target?.onEntityNameChanged(controller, entity, entityName);
        public override void onConfigurationNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, AvdeccFixedString configurationName) => Target?.onConfigurationNameChanged(controller, entity, configurationIndex, configurationName);
        /// <summary>
        /// A configuration change reports only the new index; the target must read anything else
        /// from the entity itself.
        /// </summary>
        public override void onConfigurationChanged(Controller controller, ControlledEntity entity, ushort configurationIndex) => Target?.onConfigurationChanged(controller, entity, configurationIndex);
        public override void onStreamInputNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, ushort streamIndex, AvdeccFixedString streamName) => Target?.onStreamInputNameChanged(controller, entity, configurationIndex, streamIndex, streamName);
        public override void onStreamOutputNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, ushort streamIndex, AvdeccFixedString streamName) => Target?.onStreamOutputNameChanged(controller, entity, configurationIndex, streamIndex, streamName);
        public override void onAudioClusterNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, ushort audioClusterIndex, AvdeccFixedString audioClusterName) => Target?.onAudioClusterNameChanged(controller, entity, configurationIndex, audioClusterIndex, audioClusterName);
        public override void onClockDomainNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, ushort clockDomainIndex, AvdeccFixedString clockDomainName) => Target?.onClockDomainNameChanged(controller, entity, configurationIndex, clockDomainIndex, clockDomainName);
        /// <summary>
        /// The system unique ID and system name arrive together in one callback, matching how
        /// SetSystemId sends them.
        /// </summary>
        public override void onSystemUniqueIDChanged(Controller controller, ControlledEntity entity, UniqueIdentifier systemUniqueID, AvdeccFixedString systemName) => Target?.onSystemUniqueIDChanged(controller, entity, systemUniqueID, systemName);
        public override void onClockSourceChanged(Controller controller, ControlledEntity entity, ushort clockDomainIndex, ushort clockSourceIndex) => Target?.onClockSourceChanged(controller, entity, clockDomainIndex, clockSourceIndex);
        /// <summary>
        /// The media clock chain is forwarded as the library's deque object, not a copied list.
        /// </summary>
        public override void onMediaClockChainChanged(Controller controller, ControlledEntity entity, ushort clockDomainIndex, MediaClockChainDeque mediaClockChain) => Target?.onMediaClockChainChanged(controller, entity, clockDomainIndex, mediaClockChain);
        /// <summary>
        /// The sampling rate and stream formats are forwarded as library value types; no conversion
        /// to plain numbers takes place here.
        /// </summary>
        public override void onAudioUnitSamplingRateChanged(Controller controller, ControlledEntity entity, ushort audioUnitIndex, SamplingRate samplingRate) => Target?.onAudioUnitSamplingRateChanged(controller, entity, audioUnitIndex, samplingRate);
        public override void onStreamInputFormatChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamFormat streamFormat) => Target?.onStreamInputFormatChanged(controller, entity, streamIndex, streamFormat);
        public override void onStreamOutputFormatChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamFormat streamFormat) => Target?.onStreamOutputFormatChanged(controller, entity, streamIndex, streamFormat);
        /// <summary>
        /// Dynamic info changes for input and output streams go to separate target callbacks keyed
        /// by stream index.
        /// </summary>
        public override void onStreamInputDynamicInfoChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamDynamicInfo streamDynamicInfo) => Target?.onStreamInputDynamicInfoChanged(controller, entity, streamIndex, streamDynamicInfo);
        public override void onStreamOutputDynamicInfoChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamDynamicInfo streamDynamicInfo) => Target?.onStreamOutputDynamicInfoChanged(controller, entity, streamIndex, streamDynamicInfo);
        /// <summary>
        /// Start and stop are reported per direction and stream index, four callbacks in all.
        /// </summary>
        public override void onStreamInputStarted(Controller controller, ControlledEntity entity, ushort streamIndex) => Target?.onStreamInputStarted(controller, entity, streamIndex);
        public override void onStreamInputStopped(Controller controller, ControlledEntity entity, ushort streamIndex) => Target?.onStreamInputStopped(controller, entity, streamIndex);
        public override void onStreamOutputStarted(Controller controller, ControlledEntity entity, ushort streamIndex) => Target?.onStreamOutputStarted(controller, entity, streamIndex);
        public override void onStreamOutputStopped(Controller controller, ControlledEntity entity, ushort streamIndex) => Target?.onStreamOutputStopped(controller, entity, streamIndex);
        /// <summary>
        /// changedByOtherController is passed through so the target can tell connection changes
        /// made elsewhere from its own.
        /// </summary>
        public override void onStreamInputConnectionChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamInputConnectionInfo connectionInfo, bool changedByOtherController) => Target?.onStreamInputConnectionChanged(controller, entity, streamIndex, connectionInfo, changedByOtherController);
        /// <summary>
        /// An output stream reports its whole set of connected listeners at once, unlike the input
        /// side, which reports one connection info.
        /// </summary>
        public override void onStreamOutputConnectionsChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamIdentificationSet connections) => Target?.onStreamOutputConnectionsChanged(controller, entity, streamIndex, connections);
        /// <summary>
        /// Audio mapping changes name only the stream port index; the new mappings must be read
        /// from the entity.
        /// </summary>
        public override void onStreamPortInputAudioMappingsChanged(Controller controller, ControlledEntity entity, ushort streamPortIndex) => Target?.onStreamPortInputAudioMappingsChanged(controller, entity, streamPortIndex);
        public override void onStreamPortOutputAudioMappingsChanged(Controller controller, ControlledEntity entity, ushort streamPortIndex) => Target?.onStreamPortOutputAudioMappingsChanged(controller, entity, streamPortIndex);
        /// <summary>
        /// This overload of onAvbInterfaceInfoChanged takes an interface index; another overload
        /// without one is forwarded further down.
        /// </summary>
        public override void onAvbInterfaceInfoChanged(Controller controller, ControlledEntity entity, ushort avbInterfaceIndex, AvbInterfaceInfo info) => Target?.onAvbInterfaceInfoChanged(controller, entity, avbInterfaceIndex, info);
        public override void onAvbInterfaceLinkStatusChanged(Controller controller, ControlledEntity entity, ushort avbInterfaceIndex, bool isUp) => Target?.onAvbInterfaceLinkStatusChanged(controller, entity, avbInterfaceIndex, isUp);
        /// <summary>
        /// The counter callbacks pass each counters object straight on, so the target reads the
        /// values the library supplied.
        /// </summary>
        public override void onAvbInterfaceCountersChanged(Controller controller, ControlledEntity entity, ushort avbInterfaceIndex, AvbInterfaceCounters counters) => Target?.onAvbInterfaceCountersChanged(controller, entity, avbInterfaceIndex, counters);
        public override void onClockDomainCountersChanged(Controller controller, ControlledEntity entity, ushort clockDomainIndex, ClockDomainCounters counters) => Target?.onClockDomainCountersChanged(controller, entity, clockDomainIndex, counters);
        /// <summary>
        /// Input stream counters are nullable here, unlike the output ones, and a null is forwarded
        /// as null.
        /// </summary>
        public override void onStreamInputCountersChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamInputCounters? counters) => Target?.onStreamInputCountersChanged(controller, entity, streamIndex, counters);
        public override void onStreamOutputCountersChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamOutputCounters counters) => Target?.onStreamOutputCountersChanged(controller, entity, streamIndex, counters);
        /// <summary>
        /// The AECP retry and timeout counters are 64-bit running totals handed on without
        /// computing any difference.
        /// </summary>
        public override void onAecpRetryCounterChanged(Controller controller, ControlledEntity entity, ulong retryCounter) => Target?.onAecpRetryCounterChanged(controller, entity, retryCounter);
        public override void onAecpTimeoutCounterChanged(Controller controller, ControlledEntity entity, ulong timeoutCounter) => Target?.onAecpTimeoutCounterChanged(controller, entity, timeoutCounter);
        /// <summary>
        /// The diagnostics object is forwarded as the library's own type.
        /// </summary>
        public override void onDiagnosticsChanged(Controller controller, ControlledEntity entity, ControlledEntity.Diagnostics diagnostics) => Target?.onDiagnosticsChanged(controller, entity, diagnostics);
        /// <summary>
        /// This library callback only forwards; unlike the OnControllerOffline method above, it
        /// leaves the target in place.
        /// </summary>
        public override void onControllerOffline(Controller controller, ControlledEntity entity) => Target?.onControllerOffline(controller, entity);
        /// <summary>
        /// Execution and Milan info errors are forwarded like every other callback, without being
        /// logged or acted on here.
        /// </summary>
        public override void onExecutionPerformed(Controller controller, ControlledEntity entity) => Target?.onExecutionPerformed(controller, entity);
        public override void onGetMilanInfoError(Controller controller, ControlledEntity entity, Controller.GetMilanInfoError error) => Target?.onGetMilanInfoError(controller, entity, error);
        /// <summary>
        /// The maximum transit time stays in the library's nanoseconds type.
        /// </summary>
        public override void onMaxTransitTimeChanged(Controller controller, ControlledEntity entity, ushort streamIndex, std.chrono.nanoseconds maxTransitTime) => Target?.onMaxTransitTimeChanged(controller, entity, streamIndex, maxTransitTime);
        /// <summary>
        /// This overload has no interface index and carries the library's AvbInterfaceClient info
        /// type; it is forwarded to the matching overload on the target.
        /// </summary>
        public override void onAvbInterfaceInfoChanged(Controller controller, ControlledEntity entity, AvbInterfaceClient.AvbInterfaceInfo avbInfo) => Target?.onAvbInterfaceInfoChanged(controller, entity, avbInfo);
        /// <summary>
        /// The stream index here is the EntityDescriptor type, not a plain ushort as in the other
        /// stream callbacks.
        /// </summary>
        public override void onStreamRunningChanged(Controller controller, ControlledEntity entity, EntityDescriptor.StreamIndex streamIndex) => Target?.onStreamRunningChanged(controller, entity, streamIndex);
        /// <summary>
        /// Progress here is a byte percentage; another progress overload below uses a float, and
        /// neither is converted.
        /// </summary>
        public override void onOperationStatus(Controller controller, ControlledEntity entity, UniqueIdentifier operationID, EntityDescriptor.DescriptorType descriptorType, EntityDescriptor.DescriptorIndex descriptorIndex, byte percentComplete) => Target?.onOperationStatus(controller, entity, operationID, descriptorType, descriptorIndex, percentComplete);
        /// <summary>
        /// onOperationCompleted has several overloads with different parameter lists; C# picks each
        /// one by signature, and each forwards to the target overload with the same parameters.
        /// </summary>
        public override void onOperationCompleted(Controller controller, ulong entityID, ushort descriptorType, ushort descriptorIndex, byte ownerType, byte operationType, bool success) => Target?.onOperationCompleted(controller, entityID, descriptorType, descriptorIndex, ownerType, operationType, success);
        /// <summary>
        /// This variant passes the owner type and the locking entity ID along with the success flag
        /// and descriptor, in that argument order.
        /// </summary>
        public override void onOperationCompleted(Controller controller, ControlledEntity entity, byte operationType, bool success, byte ownerType, UniqueIdentifier lockingEntityID, byte descriptorType, ushort descriptorIndex) => Target?.onOperationCompleted(controller, entity, operationType, success, ownerType, lockingEntityID, descriptorType, descriptorIndex);
        /// <summary>
        /// The shortest variant reports only an entity ID and an integer status, and both are
        /// passed through unread.
        /// </summary>
        public override void onOperationCompleted(Controller controller, ulong entityID, int status) => Target?.onOperationCompleted(controller, entityID, status);
        /// <summary>
        /// Progress as a float percentage, keyed by descriptor index and a 16-bit operation ID.
        /// </summary>
        public override void onOperationProgress(Controller controller, ControlledEntity entity, ushort descriptorIndex, ushort operationID, float percentComplete) => Target?.onOperationProgress(controller, entity, descriptorIndex, operationID, percentComplete);
        /// <summary>
        /// This last variant reports failure as failed rather than as success, so a target must
        /// read its flag the opposite way from the other overloads.
        /// </summary>
        public override void onOperationCompleted(Controller controller, ControlledEntity entity, ushort descriptorIndex, ushort operationID, bool failed) => Target?.onOperationCompleted(controller, entity, descriptorIndex, operationID, failed);
    }
}
