/*
 * Holds the state of one AVDECC entity and a set of static step methods that build or update it
 * from a la.avdecc ControlledEntity. The Create… steps share one long list of working variables
 * passed by ref, so each step reads what earlier steps left and writes its own results back into
 * those variables. For example, the EntityScope made in CreateInitialize is later attached to the
 * input traverser, and the output-port step reads the configuration index cached there. Each
 * Create… step returns null; what it reports is the number it writes into intPara or returnPara.
 * The smaller helpers set or read one field on an adapter instance, dispose an enumerator, or map
 * a clock source.
 */
using System;
using System.Collections.Generic;
using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;
using System.Linq;
using NLog;
using System.Collections.Concurrent;

namespace DrasaZa
{
    public partial class AvdeccEntity : IAvdeccEntity, IDebugAvdeccEntity
    {
        /// <summary>
        /// One static NLog logger is shared by every instance, so its name comes from this class
        /// and not from any particular entity.
        /// </summary>
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Readonly, so it can only be assigned in a constructor or initializer and stays fixed for
        /// the life of the instance, unlike entityModelId below, which SetEntityModelId can
        /// replace.
        /// </summary>
        private readonly ulong entityId;
        /// <summary>
        /// Mutable, and replaced as-is by SetEntityModelId with no check on the incoming value.
        /// </summary>
        private ulong entityModelId;
        private string entityName;
        private string groupName;
        /// <summary>
        /// Replaced by SetFirmwareVersion; a null or empty string is stored unchanged, since that
        /// setter does no checking.
        /// </summary>
        private string firmwareVersion;
        private string serialNumber;
        private string modelName;
        private string componentVersion;
        private readonly bool isVirtual;
        private readonly bool isMilan;
        /// <summary>
        /// The list reference is readonly but its contents are not, so code can still add or remove
        /// clusters after construction.
        /// </summary>
        private readonly List<AudioClusterStatic> audioClusters;
        /// <summary>
        /// Kept apart from audioClusters. Like that list, only the reference is fixed; the clusters
        /// inside can change.
        /// </summary>
        private readonly List<AudioClusterStatic> overriddenAudioClusters;
        /// <summary>
        /// Read by GetIsAcquired, which returns the stored value with no further logic.
        /// </summary>
        private bool isAcquired;
        private bool isLocked;
        private readonly ICollection<ClockDomain> clockDomains;
        private readonly ICollection<IAvdeccStream> inputStreams;
        private readonly ICollection<IAvdeccStream> outputStreams;
        private bool isMilanCompatible;
        private MilanConformance milanConformance;
        private bool isMediaLocked;
        private readonly ICollection<ushort> discoveredInterfaces;
        /// <summary>
        /// Keyed by ushort descriptor index, so each index can hold at most one interface.
        /// </summary>
        private readonly Dictionary<ushort, IAvbInterface> avbInterfaces;
        private readonly Dictionary<ushort, IConfiguration> configurations;
        private readonly Dictionary<ushort, IAudioUnit> audioUnits;
        private ulong availableIndex;
        private bool isSubscribed;
        private readonly bool isController;
        private readonly DateTime discoveredAt;
        private UnsolicitedRegisterState unsolicitedRegisterState;
        private readonly FirmwareUpgradeMemoryObject firmwareUpgradeMemoryObject;
        /// <summary>
        /// Replaced whole by SetDeviceSystemId; null is stored as given.
        /// </summary>
        private IDeviceSystemId deviceSystemId;
        private ClockDomainState clockDomainState;
        private readonly List<CapabilityChangedEvent> capabilityChangedEvents;
        /// <summary>
        /// Replaced whole by SetConnectedInterfaces.
        /// </summary>
        private ConnectedInterfaces connectedInterfaces;
        private bool isOnline;
        private string lastError;

        /// <summary>
        /// Ignores every input, writes 121 into intPara and returns null, leaving all other ref
        /// variables untouched. The parameter list matches the other Create… steps so any of them
        /// can be called with the same set of working variables.
        /// </summary>
        private static AvdeccEntity CreateContinue(ref int intPara, ref int returnPara, ref int deltaPara, Exception e, ref EntityScope module, ref la.avdecc.controller.model.EntityNode entityNode, ref ushort currentConfigurationIndex, ref la.avdecc.controller.model.ConfigurationNode currentConfigurationNode, ref la.avdecc.controller.model.AudioUnitNode audioUnitNode, ref bool ftm, ref bool tm, ref bool trm, ref List<AudioClusterStatic> audioClusters, ref List<AudioClusterStatic> overridedAudioClusters, ref InputPortScope traverser, ref la.avdecc.controller.model.StreamPortNode streamPortInputNode, ref ushort j, ref OutputPortScope outputScope, ref la.avdecc.controller.model.StreamPortNode streamPortOutputNode, ref OutputClusterScope clusterScope, ref PortScope portScope, ref la.avdecc.controller.model.StreamPortNode streamPortNode, ref MappingScope mappingScope, ref IEnumerable<la.avdecc.entity.model.AudioMapping> audioMappings, ref string componentVersion, ref string firmwareVersion, ref string serialNumber, ref object mediaLockedStart, ref string modelName, ref la.avdecc.entity.model.MilanInfo milanInfo, ref bool? milanVersion, ref bool? milanHardware, ref IDeviceSystemId deviceSystemId, ref AvdeccEntity createdEntity, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler messageHandler, ref CompatibilityChangedEvents.CompatibilityChangedEventsEnumerator compatibilityChangedEvents, ref la.avdecc.controller.ControlledEntity.CompatibilityChangedEvent compatibilityChangedEvent, ref InterfaceInformationMap.InterfaceInformationMapEnumerator interfaceInformationMap, ref KeyValuePair<ushort, la.avdecc.entity.Entity.InterfaceInformation> kvp, ref la.avdecc.entity.Entity.InterfaceInformation interfaceInformation, ref ushort interfaceIndex, la.avdecc.controller.ControlledEntity controlledEntity, ulong capacity, IFeatureFlagsService featureFlagsService)
        {
            intPara = 121;
            AvdeccEntity returnValue = default;
            return returnValue;
        }
        /// <summary>
        /// Starts the build: wraps controlledEntity in a new EntityScope, caches the entity node
        /// and the current configuration index and node in the ref variables, then writes a code
        /// into intPara that depends on whether the entity is virtual.
        /// </summary>
        private static AvdeccEntity CreateInitialize(ref int intPara, ref int returnPara, ref int deltaPara, Exception e, ref EntityScope module, ref la.avdecc.controller.model.EntityNode entityNode, ref ushort currentConfigurationIndex, ref la.avdecc.controller.model.ConfigurationNode currentConfigurationNode, ref la.avdecc.controller.model.AudioUnitNode audioUnitNode, ref bool ftm, ref bool tm, ref bool trm, ref List<AudioClusterStatic> audioClusters, ref List<AudioClusterStatic> overridedAudioClusters, ref InputPortScope traverser, ref la.avdecc.controller.model.StreamPortNode streamPortInputNode, ref ushort j, ref OutputPortScope outputScope, ref la.avdecc.controller.model.StreamPortNode streamPortOutputNode, ref OutputClusterScope clusterScope, ref PortScope portScope, ref la.avdecc.controller.model.StreamPortNode streamPortNode, ref MappingScope mappingScope, ref IEnumerable<la.avdecc.entity.model.AudioMapping> audioMappings, ref string componentVersion, ref string firmwareVersion, ref string serialNumber, ref object mediaLockedStart, ref string modelName, ref la.avdecc.entity.model.MilanInfo milanInfo, ref bool? milanVersion, ref bool? milanHardware, ref IDeviceSystemId deviceSystemId, ref AvdeccEntity createdEntity, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler messageHandler, ref CompatibilityChangedEvents.CompatibilityChangedEventsEnumerator compatibilityChangedEvents, ref la.avdecc.controller.ControlledEntity.CompatibilityChangedEvent compatibilityChangedEvent, ref InterfaceInformationMap.InterfaceInformationMapEnumerator interfaceInformationMap, ref KeyValuePair<ushort, la.avdecc.entity.Entity.InterfaceInformation> kvp, ref la.avdecc.entity.Entity.InterfaceInformation interfaceInformation, ref ushort interfaceIndex, la.avdecc.controller.ControlledEntity controlledEntity, ulong capacity, IFeatureFlagsService featureFlagsService)
        {
            // A fresh EntityScope is made on each call. CreateBeginInputTraversal stores this same
            // object in traverser.entityScope, so it has to exist before that step runs.
            module = new EntityScope();
            module.entity = controlledEntity;
            // Reads go through module.entity; the line above set it to controlledEntity, so both
            // name the same entity.
            la.avdecc.controller.model.EntityNode entity4 = module.entity.getEntityNode();
            entityNode = entity4;
            // This index is later passed to getStreamPortOutputNode in
            // CreateCollectOutputClusters, so output ports are looked up in the configuration that
            // was current when this step ran, even if the entity changes configuration afterwards.
            ushort currentConfigurationIndex3 = module.entity.getCurrentConfigurationIndex();
            currentConfigurationIndex = currentConfigurationIndex3;
            la.avdecc.controller.model.ConfigurationNode currentConfigurationNode2 = module.entity.getCurrentConfigurationNode();
            currentConfigurationNode = currentConfigurationNode2;
            // Worked values: a virtual entity gives 0 * 1 + 87 = 87, and a non-virtual one gives 1
            // * 1 + 87 = 88.
            int controlValue = (module.entity.isVirtual() ? 0 : 1) * 1 + 87;
            intPara = controlValue;
            // The returned value is always null; the results live in module, entityNode,
            // currentConfigurationIndex, currentConfigurationNode and intPara.
            AvdeccEntity returnValue = default;
            return returnValue;
        }
        /// <summary>
        /// Handles one output stream port per call. It reads the port at outputScope.i, narrows
        /// trm, appends the port's clusters to overridedAudioClusters, moves the index on by one,
        /// and writes into intPara whether ports remain.
        /// </summary>
        private static AvdeccEntity CreateCollectOutputClusters(ref int intPara, ref int returnPara, ref int deltaPara, Exception e, ref EntityScope module, ref la.avdecc.controller.model.EntityNode entityNode, ref ushort currentConfigurationIndex, ref la.avdecc.controller.model.ConfigurationNode currentConfigurationNode, ref la.avdecc.controller.model.AudioUnitNode audioUnitNode, ref bool ftm, ref bool tm, ref bool trm, ref List<AudioClusterStatic> audioClusters, ref List<AudioClusterStatic> overridedAudioClusters, ref InputPortScope traverser, ref la.avdecc.controller.model.StreamPortNode streamPortInputNode, ref ushort j, ref OutputPortScope outputScope, ref la.avdecc.controller.model.StreamPortNode streamPortOutputNode, ref OutputClusterScope clusterScope, ref PortScope portScope, ref la.avdecc.controller.model.StreamPortNode streamPortNode, ref MappingScope mappingScope, ref IEnumerable<la.avdecc.entity.model.AudioMapping> audioMappings, ref string componentVersion, ref string firmwareVersion, ref string serialNumber, ref object mediaLockedStart, ref string modelName, ref la.avdecc.entity.model.MilanInfo milanInfo, ref bool? milanVersion, ref bool? milanHardware, ref IDeviceSystemId deviceSystemId, ref AvdeccEntity createdEntity, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler messageHandler, ref CompatibilityChangedEvents.CompatibilityChangedEventsEnumerator compatibilityChangedEvents, ref la.avdecc.controller.ControlledEntity.CompatibilityChangedEvent compatibilityChangedEvent, ref InterfaceInformationMap.InterfaceInformationMapEnumerator interfaceInformationMap, ref KeyValuePair<ushort, la.avdecc.entity.Entity.InterfaceInformation> kvp, ref la.avdecc.entity.Entity.InterfaceInformation interfaceInformation, ref ushort interfaceIndex, la.avdecc.controller.ControlledEntity controlledEntity, ulong capacity, IFeatureFlagsService featureFlagsService)
        {
            // The entity is reached through outputScope.entityScope and not through the
            // controlledEntity parameter, so outputScope must already be bound to an entity scope.
            la.avdecc.controller.model.StreamPortNode entity15 = outputScope.entityScope.entity.getStreamPortOutputNode(currentConfigurationIndex, outputScope.i);
            streamPortOutputNode = entity15;
            // Because of the AND, trm only stays true while every visited port has a dynamic audio
            // map. For example, ports with true, true, false leave trm false, and later ports
            // cannot set it back.
            bool flag3 = trm & streamPortOutputNode.staticModel.hasDynamicAudioMap;
            trm = flag3;
            // AddRange enumerates the Select projection at once, so each cluster goes through
            // outputScope.ToAudioClusterStatic during this call. The list grows in port order,
            // then in each port's cluster order.
            overridedAudioClusters.AddRange(
                System.Linq.Enumerable.Select(streamPortOutputNode.audioClusters, outputScope.ToAudioClusterStatic));
            // The sum is computed as an int and cast back to ushort, so an index of 65535 would
            // become 0.
            ushort j3 = (ushort)(outputScope.i + 1);
            // j and outputScope.i both hold the new index after this step, so later code can read
            // either one.
            j = j3;
            outputScope.i = j;
            // With three output ports, i values of 1 and 2 give 1 * -2 + 96 = 94, and i reaching 3
            // gives 0 * -2 + 96 = 96. An entity with no output ports at all would already fail the
            // comparison.
            int controlValue = (outputScope.i < audioUnitNode.streamPortOutputs.Count ? 1 : 0) * -2 + 96;
            intPara = controlValue;
            AvdeccEntity returnValue = default;
            return returnValue;
        }
        /// <summary>
        /// Ignores the entity and returns 0, setting returnPara to 0.
        /// </summary>
        private static ulong GetDefaultValue(ref int intPara, ref int returnPara, ref int deltaPara, la.avdecc.controller.ControlledEntity controlledEntity)
        {
            long controlValue = 0L;
            returnPara = 0;
            return (ulong)controlValue;
        }
        /// <summary>
        /// Looks up a clock domain by index on the adapter. A new ClockDomainScope carries i into
        /// the HasIndex predicate, the first match (or null) goes into clockDomain, and intPara
        /// records whether one was found. The bool result is always false.
        /// </summary>
        private static bool FindClockDomain(ref int intPara, ref int returnPara, ref int deltaPara, ref ClockDomainScope scope, ref ClockDomain clockDomain, ref ulong bootAtBoundaryStart, ref la.avdecc.controller.model.MediaClockChainNode clockMaster, ref ulong bootAtBoundaryEnd, ref la.avdecc.controller.model.MediaClockChainNode clockInput, ref ushort? currentValue, ref la.avdecc.entity.model.StreamDynamicInfo value, ref la.avdecc.entity.model.ProbingStatus? value29, ref la.avdecc.entity.model.ProbingStatus? value30, ref bool? value31, ref bool? newProbingStatus, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler messageHandler, ref object state, ushort i, AvdeccEntity adapter, MediaClockChainDeque deque, la.avdecc.controller.ControlledEntity controlledEntity)
        {
            // A new scope per call keeps the predicate tied to this call's index, so earlier
            // lookups cannot affect it.
            scope = new ClockDomainScope();
            scope.index = i;
            // FirstOrDefault stops at the first match, so if several domains share the index only
            // the first is kept. An empty collection yields null.
            ClockDomain clockDomain5 = System.Linq.Enumerable.FirstOrDefault(adapter.ClockDomains, scope.HasIndex);
            clockDomain = clockDomain5;
            // A found domain gives 1 * 1 + 67 = 68; null gives 67.
            int controlValue = ((clockDomain != null ? 1 : 0)) * 1 + 67;
            intPara = controlValue;
            bool returnValue = default;
            return returnValue;
        }

        /// <summary>
        /// Replaces connectedInterfaces on the given adapter with value as-is and sets returnPara
        /// to 0.
        /// </summary>
        private static void SetConnectedInterfaces(ref int intPara, ref int returnPara, ref int deltaPara, AvdeccEntity adapter, ConnectedInterfaces value)
        {
            adapter.connectedInterfaces = value;
            returnPara = 0;
        }

        /// <summary>
        /// Records one entry from the interface information map. It takes the enumerator's current
        /// key/value pair, adds the key to createdEntity.DiscoveredInterfaces, then advances the
        /// enumerator and writes whether more entries remain.
        /// </summary>
        private static AvdeccEntity CreateAddDiscoveredInterface(ref int intPara, ref int returnPara, ref int deltaPara, Exception e, ref EntityScope module, ref la.avdecc.controller.model.EntityNode entityNode, ref ushort currentConfigurationIndex, ref la.avdecc.controller.model.ConfigurationNode currentConfigurationNode, ref la.avdecc.controller.model.AudioUnitNode audioUnitNode, ref bool ftm, ref bool tm, ref bool trm, ref List<AudioClusterStatic> audioClusters, ref List<AudioClusterStatic> overridedAudioClusters, ref InputPortScope traverser, ref la.avdecc.controller.model.StreamPortNode streamPortInputNode, ref ushort j, ref OutputPortScope outputScope, ref la.avdecc.controller.model.StreamPortNode streamPortOutputNode, ref OutputClusterScope clusterScope, ref PortScope portScope, ref la.avdecc.controller.model.StreamPortNode streamPortNode, ref MappingScope mappingScope, ref IEnumerable<la.avdecc.entity.model.AudioMapping> audioMappings, ref string componentVersion, ref string firmwareVersion, ref string serialNumber, ref object mediaLockedStart, ref string modelName, ref la.avdecc.entity.model.MilanInfo milanInfo, ref bool? milanVersion, ref bool? milanHardware, ref IDeviceSystemId deviceSystemId, ref AvdeccEntity createdEntity, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler messageHandler, ref CompatibilityChangedEvents.CompatibilityChangedEventsEnumerator compatibilityChangedEvents, ref la.avdecc.controller.ControlledEntity.CompatibilityChangedEvent compatibilityChangedEvent, ref InterfaceInformationMap.InterfaceInformationMapEnumerator interfaceInformationMap, ref KeyValuePair<ushort, la.avdecc.entity.Entity.InterfaceInformation> kvp, ref la.avdecc.entity.Entity.InterfaceInformation interfaceInformation, ref ushort interfaceIndex, la.avdecc.controller.ControlledEntity controlledEntity, ulong capacity, IFeatureFlagsService featureFlagsService)
        {
            // Current is read before MoveNext is called, so the enumerator has to be positioned on
            // an entry already when this step runs; otherwise Current has no valid entry to
            // return.
            var value90 = interfaceInformationMap.Current;
            kvp = value90;
            // j is reused to receive the key, so any value it held from the output-port loop is
            // overwritten here. interfaceInformation receives the value half of the pair.
            kvp.Deconstruct(out j, out interfaceInformation);
            ushort index = j;
            interfaceIndex = index;
            // createdEntity has to be set by this point, because this line adds through it.
            createdEntity.DiscoveredInterfaces.Add(interfaceIndex);
            // MoveNext runs here, so the next call sees the next entry. Another entry gives 1 * -2
            // + 122 = 120, and the end of the map gives 122.
            int controlValue = (interfaceInformationMap.MoveNext() ? 1 : 0) * -2 + 122;
            intPara = controlValue;
            AvdeccEntity returnValue = default;
            return returnValue;
        }
        /// <summary>
        /// Writes a code into intPara and returns null. The milanDynamicState and
        /// typeNameQualifiedValue inputs do not affect either result.
        /// </summary>
        private static IDeviceSystemId CheckDeviceSystemId(ref int intPara, ref int returnPara, ref int deltaPara, ref string typeNameQualifiedValue, la.avdecc.entity.model.MilanDynamicState milanDynamicState)
        {
            object stateValue3 = null;
            // stateValue3 is null just above, so this always evaluates to 1 * 5 + 131 = 136.
            int controlValue = (stateValue3 != null ? 0 : 1) * 5 + 131;
            intPara = controlValue;
            IDeviceSystemId returnValue = default;
            return returnValue;
        }
        /// <summary>
        /// Prepares the walk over input stream ports: sets tm to true, creates an InputPortScope
        /// bound to the entity scope from CreateInitialize with its index at 0, and writes 91 into
        /// intPara.
        /// </summary>
        private static AvdeccEntity CreateBeginInputTraversal(ref int intPara, ref int returnPara, ref int deltaPara, Exception e, ref EntityScope module, ref la.avdecc.controller.model.EntityNode entityNode, ref ushort currentConfigurationIndex, ref la.avdecc.controller.model.ConfigurationNode currentConfigurationNode, ref la.avdecc.controller.model.AudioUnitNode audioUnitNode, ref bool ftm, ref bool tm, ref bool trm, ref List<AudioClusterStatic> audioClusters, ref List<AudioClusterStatic> overridedAudioClusters, ref InputPortScope traverser, ref la.avdecc.controller.model.StreamPortNode streamPortInputNode, ref ushort j, ref OutputPortScope outputScope, ref la.avdecc.controller.model.StreamPortNode streamPortOutputNode, ref OutputClusterScope clusterScope, ref PortScope portScope, ref la.avdecc.controller.model.StreamPortNode streamPortNode, ref MappingScope mappingScope, ref IEnumerable<la.avdecc.entity.model.AudioMapping> audioMappings, ref string componentVersion, ref string firmwareVersion, ref string serialNumber, ref object mediaLockedStart, ref string modelName, ref la.avdecc.entity.model.MilanInfo milanInfo, ref bool? milanVersion, ref bool? milanHardware, ref IDeviceSystemId deviceSystemId, ref AvdeccEntity createdEntity, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler messageHandler, ref CompatibilityChangedEvents.CompatibilityChangedEventsEnumerator compatibilityChangedEvents, ref la.avdecc.controller.ControlledEntity.CompatibilityChangedEvent compatibilityChangedEvent, ref InterfaceInformationMap.InterfaceInformationMapEnumerator interfaceInformationMap, ref KeyValuePair<ushort, la.avdecc.entity.Entity.InterfaceInformation> kvp, ref la.avdecc.entity.Entity.InterfaceInformation interfaceInformation, ref ushort interfaceIndex, la.avdecc.controller.ControlledEntity controlledEntity, ulong capacity, IFeatureFlagsService featureFlagsService)
        {
            bool flag = true;
            tm = flag;
            traverser = new InputPortScope();
            // The traverser shares the module object and does not copy it. If CreateInitialize has
            // not run, module is still whatever the caller passed, and a null here would leave the
            // traverser with no entity.
            traverser.entityScope = module;
            // Traversal always restarts at port 0 on each call, discarding any index from an
            // earlier traversal.
            traverser.i = 0;
            intPara = 91;
            AvdeccEntity returnValue = default;
            return returnValue;
        }
        /// <summary>
        /// Builds an InternalClockSource from the node's descriptor index and the clockSourceName
        /// the caller left in the ref variable. The name is used as given, so the caller must fill
        /// it first. returnPara is set to 0.
        /// </summary>
        private static ControllerServiceModel.Datastore.Model.IClockSource CreateInternalClockSource(ref int intPara, ref int returnPara, ref int deltaPara, ref ClockSourceScope scope, ref string clockSourceName, ref la.avdecc.entity.model.ClockSourceType clockSourceType, la.avdecc.controller.model.ClockSourceNode clockSource, la.avdecc.controller.ControlledEntity transformedEntity, AvdeccEntity adapter)
        {
            IClockSource info = new InternalClockSource(clockSource.descriptorIndex, clockSourceName);
            returnPara = 0;
            return info;
        }
        /// <summary>
        /// Does nothing but set returnPara to 3 and return null.
        /// </summary>
        private static AvdeccEntity CreateLeave(ref int intPara, ref int returnPara, ref int deltaPara, Exception e, ref EntityScope module, ref la.avdecc.controller.model.EntityNode entityNode, ref ushort currentConfigurationIndex, ref la.avdecc.controller.model.ConfigurationNode currentConfigurationNode, ref la.avdecc.controller.model.AudioUnitNode audioUnitNode, ref bool ftm, ref bool tm, ref bool trm, ref List<AudioClusterStatic> audioClusters, ref List<AudioClusterStatic> overridedAudioClusters, ref InputPortScope traverser, ref la.avdecc.controller.model.StreamPortNode streamPortInputNode, ref ushort j, ref OutputPortScope outputScope, ref la.avdecc.controller.model.StreamPortNode streamPortOutputNode, ref OutputClusterScope clusterScope, ref PortScope portScope, ref la.avdecc.controller.model.StreamPortNode streamPortNode, ref MappingScope mappingScope, ref IEnumerable<la.avdecc.entity.model.AudioMapping> audioMappings, ref string componentVersion, ref string firmwareVersion, ref string serialNumber, ref object mediaLockedStart, ref string modelName, ref la.avdecc.entity.model.MilanInfo milanInfo, ref bool? milanVersion, ref bool? milanHardware, ref IDeviceSystemId deviceSystemId, ref AvdeccEntity createdEntity, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler messageHandler, ref CompatibilityChangedEvents.CompatibilityChangedEventsEnumerator compatibilityChangedEvents, ref la.avdecc.controller.ControlledEntity.CompatibilityChangedEvent compatibilityChangedEvent, ref InterfaceInformationMap.InterfaceInformationMapEnumerator interfaceInformationMap, ref KeyValuePair<ushort, la.avdecc.entity.Entity.InterfaceInformation> kvp, ref la.avdecc.entity.Entity.InterfaceInformation interfaceInformation, ref ushort interfaceIndex, la.avdecc.controller.ControlledEntity controlledEntity, ulong capacity, IFeatureFlagsService featureFlagsService)
        {
            returnPara = 3;
            AvdeccEntity returnValue = default;
            return returnValue;
        }
        /// <summary>
        /// Disposes the stream-output enumerator through IDisposable and sets returnPara to 3; the
        /// other ref variables are left as they are.
        /// </summary>
        private static void DisposeStreamOutputEnumerator(ref int intPara, ref int returnPara, ref int deltaPara, Exception e, ref StreamOutputNodeMap.StreamOutputNodeMapEnumerator enumerator, ref KeyValuePair<ushort, la.avdecc.controller.model.StreamOutputNode> kvp, ref ushort streamOutputIndex, ref la.avdecc.controller.model.StreamOutputNode streamOutputNode, ref bool? enumValue, ref bool? newProbingStatus, la.avdecc.controller.model.ConfigurationNode configurationNode, AvdeccEntity adapter, la.avdecc.controller.ControlledEntity controlledEntity, ControllerServiceModel.IFeatureFlagsService featureFlagsService)
        {
            ((IDisposable)enumerator).Dispose();
            returnPara = 3;
        }
        /// <summary>
        /// Always returns 0 regardless of the entity, with returnPara 0.
        /// </summary>
        private static ulong GetNoCapabilities(ref int intPara, ref int returnPara, ref int deltaPara, ref ulong value, ref uint controllerCapability, la.avdecc.controller.ControlledEntity transformedEntity)
        {
            long controlValue = 0L;
            returnPara = 0;
            return (ulong)controlValue;
        }
        /// <summary>
        /// Disposes the AVB-interface enumerator and sets returnPara to 4. The different number
        /// from the stream-output disposer (3) lets a caller tell the two apart.
        /// </summary>
        private static void DisposeAvbInterfaceEnumerator(ref int intPara, ref int returnPara, ref int deltaPara, Exception e, ref AvbInterfaceNodeMap.AvbInterfaceNodeMapEnumerator enumerator, ref KeyValuePair<ushort, la.avdecc.controller.model.AvbInterfaceNode> kvp, ref ushort interfaceIndex, ref la.avdecc.controller.model.AvbInterfaceNode info, ref ushort clockDomainIndex, ref la.avdecc.controller.model.AvbInterfaceNode node, la.avdecc.controller.model.ConfigurationNode configurationNode, AvdeccEntity adapter)
        {
            ((IDisposable)enumerator).Dispose();
            returnPara = 4;
        }
        /// <summary>
        /// Returns the adapter's isAcquired field unchanged and sets returnPara to 0.
        /// </summary>
        private static bool GetIsAcquired(ref int intPara, ref int returnPara, ref int deltaPara, AvdeccEntity adapter)
        {
            bool returnValue = adapter.isAcquired;
            returnPara = 0;
            return returnValue;
        }
        /// <summary>
        /// Replaces entityModelId on the adapter and sets returnPara to 0.
        /// </summary>
        private static void SetEntityModelId(ref int intPara, ref int returnPara, ref int deltaPara, AvdeccEntity adapter, ulong value)
        {
            adapter.entityModelId = value;
            returnPara = 0;
        }
        /// <summary>
        /// Replaces deviceSystemId on the adapter, null included, and sets returnPara to 0.
        /// </summary>
        private static void SetDeviceSystemId(ref int intPara, ref int returnPara, ref int deltaPara, AvdeccEntity adapter, IDeviceSystemId value)
        {
            adapter.deviceSystemId = value;
            returnPara = 0;
        }

        /// <summary>
        /// Returns 0 and reports the entity's virtual flag through intPara. A virtual entity gives
        /// 0 * 1 + 138 = 138, and a non-virtual one gives 139.
        /// </summary>
        private static ulong CheckVirtual(ref int intPara, ref int returnPara, ref int deltaPara, la.avdecc.controller.ControlledEntity controlledEntity)
        {
            int controlValue = (controlledEntity.isVirtual() ? 0 : 1) * 1 + 138;
            intPara = controlValue;
            ulong returnValue = default;
            return returnValue;
        }
        /// <summary>
        /// Only writes 216 into intPara; the enumerator and the AVB-interface variables are not
        /// read or moved.
        /// </summary>
        private static void ContinueAvbInterfaces(ref int intPara, ref int returnPara, ref int deltaPara, Exception e, ref AvbInterfaceNodeMap.AvbInterfaceNodeMapEnumerator enumerator, ref KeyValuePair<ushort, la.avdecc.controller.model.AvbInterfaceNode> kvp, ref ushort interfaceIndex, ref la.avdecc.controller.model.AvbInterfaceNode info, ref ushort clockDomainIndex, ref la.avdecc.controller.model.AvbInterfaceNode node, la.avdecc.controller.model.ConfigurationNode configurationNode, AvdeccEntity adapter)
        {
            intPara = 216;
        }
        /// <summary>
        /// Only writes 229 into intPara, the same number MapNextClockSource writes when a clock
        /// source maps to null.
        /// </summary>
        private static void ContinueClockDomains(ref int intPara, ref int returnPara, ref int deltaPara, Exception e, ref ClockDomainNodeMap.ClockDomainNodeMapEnumerator enumerator, ref ClockDomainBuildScope clockDomainsScope, ref KeyValuePair<ushort, la.avdecc.controller.model.ClockDomainNode> kvp, ref ushort clockDomainIndex, ref la.avdecc.controller.model.ClockDomainNode clockDomain, ref ClockDomain mynode, ref List<IClockSource> clockSources, ref DescriptorVector.DescriptorVectorEnumerator descriptorEnumerator, ref ushort nodeGroup, ref IClockSource clockSource, ref IClockSource constraintLabel, ref object identityConstructors, ref InternalClockSource mapType, ref int loopControlVar, ref System.Span<IClockSource> entityClockSources, ref MediaClockChainDeque simplify, la.avdecc.controller.model.ConfigurationNode configurationNode, AvdeccEntity adapter, la.avdecc.controller.ControlledEntity avdeccEntity)
        {
            intPara = 229;
        }
        /// <summary>
        /// Maps one clock source of a clock domain. It takes the descriptor index under
        /// descriptorEnumerator, looks that index up in the configuration's clockSources, passes
        /// the node to MapClockSource, and keeps the result in clockSource. The enumerator is not
        /// advanced here.
        /// </summary>
        private static void MapNextClockSource(ref int intPara, ref int returnPara, ref int deltaPara, Exception e, ref ClockDomainNodeMap.ClockDomainNodeMapEnumerator enumerator, ref ClockDomainBuildScope clockDomainsScope, ref KeyValuePair<ushort, la.avdecc.controller.model.ClockDomainNode> kvp, ref ushort clockDomainIndex, ref la.avdecc.controller.model.ClockDomainNode clockDomain, ref ClockDomain mynode, ref List<IClockSource> clockSources, ref DescriptorVector.DescriptorVectorEnumerator descriptorEnumerator, ref ushort nodeGroup, ref IClockSource clockSource, ref IClockSource constraintLabel, ref object identityConstructors, ref InternalClockSource mapType, ref int loopControlVar, ref System.Span<IClockSource> entityClockSources, ref MediaClockChainDeque simplify, la.avdecc.controller.model.ConfigurationNode configurationNode, AvdeccEntity adapter, la.avdecc.controller.ControlledEntity avdeccEntity)
        {
            ushort value87 = descriptorEnumerator.Current;
            nodeGroup = value87;
            // The lookup uses the descriptor index as the key into configurationNode.clockSources,
            // so the index has to exist in that map for the current configuration.
            IClockSource clockSource3 = MapClockSource(avdeccEntity, adapter, configurationNode.clockSources[nodeGroup]);
            clockSource = clockSource3;
            // A non-null mapping gives 0 * 1 + 228 = 228, and a null mapping gives 229.
            int controlValue = (clockSource != null ? 0 : 1) * 1 + 228;
            intPara = controlValue;
        }
        /// <summary>
        /// Disposes the clock-domain enumerator and sets returnPara to 1.
        /// </summary>
        private static void DisposeClockDomainEnumerator(ref int intPara, ref int returnPara, ref int deltaPara, Exception e, ref ClockDomainNodeMap.ClockDomainNodeMapEnumerator enumerator, ref ClockDomainBuildScope clockDomainsScope, ref KeyValuePair<ushort, la.avdecc.controller.model.ClockDomainNode> kvp, ref ushort clockDomainIndex, ref la.avdecc.controller.model.ClockDomainNode clockDomain, ref ClockDomain mynode, ref List<IClockSource> clockSources, ref DescriptorVector.DescriptorVectorEnumerator descriptorEnumerator, ref ushort nodeGroup, ref IClockSource clockSource, ref IClockSource constraintLabel, ref object identityConstructors, ref InternalClockSource mapType, ref int loopControlVar, ref System.Span<IClockSource> entityClockSources, ref MediaClockChainDeque simplify, la.avdecc.controller.model.ConfigurationNode configurationNode, AvdeccEntity adapter, la.avdecc.controller.ControlledEntity avdeccEntity)
        {
            ((IDisposable)enumerator).Dispose();
            returnPara = 1;
        }
        /// <summary>
        /// Clears value29, copies it into value30, and writes a code into intPara based on value30.
        /// The bool result is always false.
        /// </summary>
        private static bool ResetProbingStatus(ref int intPara, ref int returnPara, ref int deltaPara, ref ClockDomainScope scope, ref ClockDomain clockDomain, ref ulong bootAtBoundaryStart, ref la.avdecc.controller.model.MediaClockChainNode clockMaster, ref ulong bootAtBoundaryEnd, ref la.avdecc.controller.model.MediaClockChainNode clockInput, ref ushort? currentValue, ref la.avdecc.entity.model.StreamDynamicInfo value, ref la.avdecc.entity.model.ProbingStatus? value29, ref la.avdecc.entity.model.ProbingStatus? value30, ref bool? value31, ref bool? newProbingStatus, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler messageHandler, ref object state, ushort i, AvdeccEntity adapter, MediaClockChainDeque deque, la.avdecc.controller.ControlledEntity controlledEntity)
        {
            value29 = null;
            la.avdecc.entity.model.ProbingStatus? streamInputState3 = value29;
            value30 = streamInputState3;
            // value30 was just set from a null value29, so HasValue is false and this yields 1 * 6
            // + 79 = 85.
            int num6 = (value30.HasValue ? 0 : 1) * 6 + 79;
            intPara = num6;
            bool returnValue = default;
            return returnValue;
        }
        /// <summary>
        /// Stores the cluster's localized description reference in descriptionReference and writes
        /// into intPara whether it is valid. The string result is always null.
        /// </summary>
        private static string CheckClusterDescription(ref int intPara, ref int returnPara, ref int deltaPara, ref la.avdecc.entity.model.LocalizedStringReference descriptionReference, la.avdecc.controller.model.AudioClusterNode info, la.avdecc.controller.ControlledEntity avdeccEntity)
        {
            la.avdecc.entity.model.LocalizedStringReference localizedDescription = info.staticModel.localizedDescription;
            descriptionReference = localizedDescription;
            // A valid reference gives 0 * 1 + 190 = 190, and an invalid one gives 191.
            int controlValue = (descriptionReference.isValid() ? 0 : 1) * 1 + 190;
            intPara = controlValue;
            string returnValue = default;
            return returnValue;
        }
        /// <summary>
        /// Replaces firmwareVersion on the adapter and sets returnPara to 0.
        /// </summary>
        private static void SetFirmwareVersion(ref int intPara, ref int returnPara, ref int deltaPara, AvdeccEntity adapter, string value)
        {
            adapter.firmwareVersion = value;
            returnPara = 0;
        }
        private static nint[] handleTable;
    }
}
