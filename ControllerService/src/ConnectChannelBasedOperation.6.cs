/*
 * Runs single steps of a multi-step channel connection operation as static helpers. Each helper
 * receives the operation's working variables by reference, does a small piece of work, and reports
 * where to go next by writing either `state` (the next step number) or `flowControl`. Branches are
 * computed as arithmetic on a 0/1 flag, so each conditional step yields exactly two possible state
 * numbers. Enumerators are created, read and disposed in separate steps through the shared ref
 * variables, so the steps only work in the order the state numbers chain them. Every helper here
 * that returns a bool returns false.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ControllerService
{
    public partial class ConnectChannelBasedOperation
    {
        /// <summary>
        /// Hands the per-entity configurations gathered during the operation to the redundant
        /// entities controller, then sets `flowControl` to 0. The dictionary is re-keyed from
        /// entity objects to their `EntityID` values before the hand-off.
        /// </summary>
        private static void IsInternedMonitoringTotalAllocatedMemorySize(ref int state, ref int flowControl, ref int resumeState, ref OperationContext context, ref List<ChannelConnection> interfaceChannelConnections, ref Dictionary<IAvdeccEntity, IEntityConfiguration> entityConfigurations, ref ChannelBased.TalkerState talkerState, ref object awaiter, ConnectChannelBasedOperation operation, IAvdeccEntity targetEntity, IEnumerable<IAvdeccEntity> availableEntities, IDictionary<uint, uint> clockDomains)
        {
            // `ToDictionary` throws `ArgumentException` if two entities in `entityConfigurations`
            // report the same `EntityID`. Nothing is stored in that case, because the exception is
            // raised before `SetEntityConfigurations` is called. An empty dictionary passes
            // through as an empty one.
            operation._redundantAvdeccEntitiesController.SetEntityConfigurations(entityConfigurations.ToDictionary(x => x.Key.EntityID, x => x.Value));
            flowControl = 0;
        }

        /// <summary>
        /// Advances the connection enumerator by one item and chooses the next step depending on
        /// whether an item was available.
        /// </summary>
        private static void CreateObjRefsetWriteTimeout(ref int state, ref int flowControl, ref int resumeState, Exception exception, ref EntityLookupContext lookupContext, ref ReadOnlyCollection<IAvdeccEntity> entities, ref Dictionary<ulong, Tuple<IAvdeccEntity, IEntityConfiguration>> entitiesById, ref ulong entityId, ref IEnumerator<EntityIdPair<IAvdeccEntity, ulong>> entityIdEnumerator, ref EntityIdContext entityIdContext, ref IEnumerator<IAvdeccEntity> entityEnumerator, ref ConnectionLookupContext connectionContext, ref EntityConfiguration entityConfiguration, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref IAvdeccConnection connection, ref ulong talkerEntityId, ref IAvdeccConnection redundantConnection, ref object awaiter, ConnectChannelBasedOperation operation, IAvdeccEntity targetEntity, IEnumerable<IAvdeccEntity> availableEntities, IDictionary<uint, uint> clockDomains)
        {
            // When `MoveNext` finds an item, the flag is 1, giving 1 * -3 + 105 = 102. When the
            // sequence is exhausted, the flag is 0, giving 0 * -3 + 105 = 105. `MoveNext` moves
            // the shared enumerator, so `Current` in later steps refers to the item reached here.
            int nextState = ((connectionEnumerator.MoveNext()) ? 1 : 0) * -3 + 105;
            state = nextState;
        }

        /// <summary>
        /// Reads the entity the enumerator is positioned on and looks up that entity's current
        /// configuration from the redundant entities controller. It then branches on whether the
        /// configuration carries a listener configuration of the concrete `ListenerConfiguration`
        /// type. The entity, its configuration and the listener configuration are stored in the
        /// shared ref variables for later steps.
        /// </summary>
        private static void SetAddOnMethodgetClsid(ref int state, ref int flowControl, ref int resumeState, Exception exception, ref ListenerContext listenerContext, ref IEntityConfiguration entityConfiguration, ref List<IAvdeccConnection> channelAudioConnectionsInformation, ref IReadOnlyCollection<ChannelMapping> channelMappings, ref IEnumerator<IAvdeccEntity> entityEnumerator, ref IAvdeccEntity entity, ref IEntityConfiguration currentConfiguration, ref ListenerConfiguration listenerConfiguration, ref List<IAvdeccConnection>.Enumerator connectionEnumerator, ref IAvdeccConnection avdeccConnection, ref int avdeccConnectionCount, ref ChannelConnection channelConnection, ref List<ChannelBased.IConnectChannelsStrategy>.Enumerator strategyEnumerator, IEnumerable<IAvdeccEntity> availableEntities, IAvdeccEntity targetEntity, ref List<ChannelConnection> interfaceChannelConnections, IDictionary<uint, uint> clockDomains, ref Dictionary<IAvdeccEntity, IEntityConfiguration> entityConfigurations, ConnectChannelBasedOperation operation, ref ChannelBased.TalkerState talkerState)
        {
            // `Current` is only meaningful after a `MoveNext` call on this enumerator has returned
            // true. This step therefore has to follow such a call.
            IAvdeccEntity currentEntity = entityEnumerator.Current;
            entity = currentEntity;
            IEntityConfiguration configuration = operation._redundantAvdeccEntitiesController.GetCurrentEntityConfiguration(entity);
            currentConfiguration = configuration;
            // The `as` cast yields null both when no listener configuration is set and when it is
            // some other implementation of the type. Both cases take the same branch below.
            ListenerConfiguration listener = currentConfiguration.ListenerConfiguration as ListenerConfiguration;
            listenerConfiguration = listener;
            int isMissing = ((listenerConfiguration != null) ? 0 : 1);
            // A listener configuration that is present gives 0 * 6 + 10 = 10, and a missing one
            // gives 1 * 6 + 10 = 16.
            int nextState = isMissing * 6 + 10;
            state = nextState;
        }

        /// <summary>
        /// Unconditional step that moves straight to state 119.
        /// </summary>
        private static void cbSizeInstanceNotPublic(ref int state, ref int flowControl, ref int resumeState, Exception exception, ref EntityLookupContext lookupContext, ref ReadOnlyCollection<IAvdeccEntity> entities, ref Dictionary<ulong, Tuple<IAvdeccEntity, IEntityConfiguration>> entitiesById, ref ulong entityId, ref IEnumerator<EntityIdPair<IAvdeccEntity, ulong>> entityIdEnumerator, ref EntityIdContext entityIdContext, ref IEnumerator<IAvdeccEntity> entityEnumerator, ref ConnectionLookupContext connectionContext, ref EntityConfiguration entityConfiguration, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref IAvdeccConnection connection, ref ulong talkerEntityId, ref IAvdeccConnection redundantConnection, ref object awaiter, ConnectChannelBasedOperation operation, IAvdeccEntity targetEntity, IEnumerable<IAvdeccEntity> availableEntities, IDictionary<uint, uint> clockDomains)
        {
            state = 119;
        }

        /// <summary>
        /// Unconditional step that moves to state 84 and returns false.
        /// </summary>
        private static bool RCInvalid(ref int state, ref int flowControl, ref int resumeState, Exception exception, ref TalkerStateContext talkerContext, ref bool found, ref Dictionary<IAvdeccEntity, IEntityConfiguration>.Enumerator configurationEnumerator, ref EntityContext entityContext, ref KeyValuePair<IAvdeccEntity, IEntityConfiguration> entry, ref IAvdeccEntity availableEntity, ref IEntityConfiguration entityConfiguration, ref IEntityConfiguration avbInterfaceConfiguration, ref ICollection<IAvdeccConnection> channelAudioConnectionsInformation, ref Func<IAvdeccConnection, bool> connectionFilter, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref StreamConnectionContext streamConnectionContext, ref List<ChannelConnection> interfaceChannelConnections, ref List<ushort> numberOfStreamOutputPorts, ref IEnumerator<ChannelMapping> mappingEnumerator, ref ChannelMapping channelMapping, ref ChannelMapping current, ref IEnumerator<ushort> portEnumerator, ref ushort streamOutputPort, ref StreamPortContext streamPortContext, ref int currentChannel, ref Span<ushort> numberOfStreamOutputPortsSpan, ref List<ChannelMapping> availableChannels, ref List<ChannelConnection>.Enumerator channelConnectionEnumerator, ref ChannelMappingContext mappingContext, ref ChannelMapping selectedMapping, ref AudioClusterDynamic audioClusterDynamic, ref ChannelMapping clusterMapping, ChannelBased.TalkerState talkerState, Dictionary<IAvdeccEntity, IEntityConfiguration> entityConfigurations, ConnectChannelBasedOperation operation)
        {
            state = 84;
            bool result = default;
            return result;
        }

        /// <summary>
        /// Ends the pass over the connect-channel strategies. It releases the strategy list
        /// enumerator and then sets `flowControl` to 4.
        /// </summary>
        private static void ServicePackMajorTransliteratedEnglish(ref int state, ref int flowControl, ref int resumeState, Exception exception, ref ListenerContext listenerContext, ref IEntityConfiguration entityConfiguration, ref List<IAvdeccConnection> channelAudioConnectionsInformation, ref IReadOnlyCollection<ChannelMapping> channelMappings, ref IEnumerator<IAvdeccEntity> entityEnumerator, ref IAvdeccEntity entity, ref IEntityConfiguration currentConfiguration, ref ListenerConfiguration listenerConfiguration, ref List<IAvdeccConnection>.Enumerator connectionEnumerator, ref IAvdeccConnection avdeccConnection, ref int avdeccConnectionCount, ref ChannelConnection channelConnection, ref List<ChannelBased.IConnectChannelsStrategy>.Enumerator strategyEnumerator, IEnumerable<IAvdeccEntity> availableEntities, IAvdeccEntity targetEntity, ref List<ChannelConnection> interfaceChannelConnections, IDictionary<uint, uint> clockDomains, ref Dictionary<IAvdeccEntity, IEntityConfiguration> entityConfigurations, ConnectChannelBasedOperation operation, ref ChannelBased.TalkerState talkerState)
        {
            // The enumerator is a struct held through a ref variable, so this disposes the same
            // instance the earlier steps advanced. It must not be advanced again after this call.
            strategyEnumerator.Dispose();
            flowControl = 4;
        }

        /// <summary>
        /// Ends the pass over the entity configurations opened in
        /// `ResolveEventArgsDefineTypeInitializer`. It disposes that dictionary enumerator and sets
        /// `flowControl` to 4.
        /// </summary>
        private static bool getOrdersetContextAttributes(ref int state, ref int flowControl, ref int resumeState, Exception exception, ref TalkerStateContext talkerContext, ref bool found, ref Dictionary<IAvdeccEntity, IEntityConfiguration>.Enumerator configurationEnumerator, ref EntityContext entityContext, ref KeyValuePair<IAvdeccEntity, IEntityConfiguration> entry, ref IAvdeccEntity availableEntity, ref IEntityConfiguration entityConfiguration, ref IEntityConfiguration avbInterfaceConfiguration, ref ICollection<IAvdeccConnection> channelAudioConnectionsInformation, ref Func<IAvdeccConnection, bool> connectionFilter, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref StreamConnectionContext streamConnectionContext, ref List<ChannelConnection> interfaceChannelConnections, ref List<ushort> numberOfStreamOutputPorts, ref IEnumerator<ChannelMapping> mappingEnumerator, ref ChannelMapping channelMapping, ref ChannelMapping current, ref IEnumerator<ushort> portEnumerator, ref ushort streamOutputPort, ref StreamPortContext streamPortContext, ref int currentChannel, ref Span<ushort> numberOfStreamOutputPortsSpan, ref List<ChannelMapping> availableChannels, ref List<ChannelConnection>.Enumerator channelConnectionEnumerator, ref ChannelMappingContext mappingContext, ref ChannelMapping selectedMapping, ref AudioClusterDynamic audioClusterDynamic, ref ChannelMapping clusterMapping, ChannelBased.TalkerState talkerState, Dictionary<IAvdeccEntity, IEntityConfiguration> entityConfigurations, ConnectChannelBasedOperation operation)
        {
            configurationEnumerator.Dispose();
            flowControl = 4;
            bool result = default;
            return result;
        }

        /// <summary>
        /// Takes the stream output port the port enumerator is on and gives it a fresh
        /// `StreamPortContext`. It then compares the port against the talker stream index of the
        /// connection held in the stream connection context to pick the next step.
        /// </summary>
        private static bool RemoveAllVTBYREF(ref int state, ref int flowControl, ref int resumeState, Exception exception, ref TalkerStateContext talkerContext, ref bool found, ref Dictionary<IAvdeccEntity, IEntityConfiguration>.Enumerator configurationEnumerator, ref EntityContext entityContext, ref KeyValuePair<IAvdeccEntity, IEntityConfiguration> entry, ref IAvdeccEntity availableEntity, ref IEntityConfiguration entityConfiguration, ref IEntityConfiguration avbInterfaceConfiguration, ref ICollection<IAvdeccConnection> channelAudioConnectionsInformation, ref Func<IAvdeccConnection, bool> connectionFilter, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref StreamConnectionContext streamConnectionContext, ref List<ChannelConnection> interfaceChannelConnections, ref List<ushort> numberOfStreamOutputPorts, ref IEnumerator<ChannelMapping> mappingEnumerator, ref ChannelMapping channelMapping, ref ChannelMapping current, ref IEnumerator<ushort> portEnumerator, ref ushort streamOutputPort, ref StreamPortContext streamPortContext, ref int currentChannel, ref Span<ushort> numberOfStreamOutputPortsSpan, ref List<ChannelMapping> availableChannels, ref List<ChannelConnection>.Enumerator channelConnectionEnumerator, ref ChannelMappingContext mappingContext, ref ChannelMapping selectedMapping, ref AudioClusterDynamic audioClusterDynamic, ref ChannelMapping clusterMapping, ChannelBased.TalkerState talkerState, Dictionary<IAvdeccEntity, IEntityConfiguration> entityConfigurations, ConnectChannelBasedOperation operation)
        {
            ushort port = portEnumerator.Current;
            streamOutputPort = port;
            // A new context object is assigned for every port, so values set while handling an
            // earlier port are not visible when the next one is processed.
            var portContext = new StreamPortContext();
            streamPortContext = portContext;
            // With the port below `TalkerStreamIndex`, the flag is 1: (1 - 1) * -1 * 9 + 65 = 65.
            // Otherwise the flag is 0: (0 - 1) * -1 * 9 + 65 = 74. For example, port 2 with index
            // 3 gives 65, and port 3 with index 3 gives 74.
            int nextState = (((streamOutputPort < streamConnectionContext.connection.TalkerStreamIndex) ? 1 : 0) + -1) * -1 * 9 + 65;
            state = nextState;
            bool result = default;
            return result;
        }

        /// <summary>
        /// Only sets `flowControl` to 4 and returns false, without touching `state` or any
        /// enumerator.
        /// </summary>
        private static bool getBaseNameSelfReplicating(ref int state, ref int flowControl, ref int resumeState, Exception exception, ref TalkerStateContext talkerContext, ref bool found, ref Dictionary<IAvdeccEntity, IEntityConfiguration>.Enumerator configurationEnumerator, ref EntityContext entityContext, ref KeyValuePair<IAvdeccEntity, IEntityConfiguration> entry, ref IAvdeccEntity availableEntity, ref IEntityConfiguration entityConfiguration, ref IEntityConfiguration avbInterfaceConfiguration, ref ICollection<IAvdeccConnection> channelAudioConnectionsInformation, ref Func<IAvdeccConnection, bool> connectionFilter, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref StreamConnectionContext streamConnectionContext, ref List<ChannelConnection> interfaceChannelConnections, ref List<ushort> numberOfStreamOutputPorts, ref IEnumerator<ChannelMapping> mappingEnumerator, ref ChannelMapping channelMapping, ref ChannelMapping current, ref IEnumerator<ushort> portEnumerator, ref ushort streamOutputPort, ref StreamPortContext streamPortContext, ref int currentChannel, ref Span<ushort> numberOfStreamOutputPortsSpan, ref List<ChannelMapping> availableChannels, ref List<ChannelConnection>.Enumerator channelConnectionEnumerator, ref ChannelMappingContext mappingContext, ref ChannelMapping selectedMapping, ref AudioClusterDynamic audioClusterDynamic, ref ChannelMapping clusterMapping, ChannelBased.TalkerState talkerState, Dictionary<IAvdeccEntity, IEntityConfiguration> entityConfigurations, ConnectChannelBasedOperation operation)
        {
            flowControl = 4;
            bool result = default;
            return result;
        }

        /// <summary>
        /// Counts down the remaining connections by one and branches on whether the counter has
        /// gone negative.
        /// </summary>
        private static void getRawDefaultValuecbSizeVft(ref int state, ref int flowControl, ref int resumeState, Exception exception, ref ListenerContext listenerContext, ref IEntityConfiguration entityConfiguration, ref List<IAvdeccConnection> channelAudioConnectionsInformation, ref IReadOnlyCollection<ChannelMapping> channelMappings, ref IEnumerator<IAvdeccEntity> entityEnumerator, ref IAvdeccEntity entity, ref IEntityConfiguration currentConfiguration, ref ListenerConfiguration listenerConfiguration, ref List<IAvdeccConnection>.Enumerator connectionEnumerator, ref IAvdeccConnection avdeccConnection, ref int avdeccConnectionCount, ref ChannelConnection channelConnection, ref List<ChannelBased.IConnectChannelsStrategy>.Enumerator strategyEnumerator, IEnumerable<IAvdeccEntity> availableEntities, IAvdeccEntity targetEntity, ref List<ChannelConnection> interfaceChannelConnections, IDictionary<uint, uint> clockDomains, ref Dictionary<IAvdeccEntity, IEntityConfiguration> entityConfigurations, ConnectChannelBasedOperation operation, ref ChannelBased.TalkerState talkerState)
        {
            int remainingConnections = avdeccConnectionCount - 1;
            avdeccConnectionCount = remainingConnections;
            // A counter that stays at 0 or above gives a flag of 0: (0 - 1) * -1 * -9 + 32 = 23. A
            // negative counter gives a flag of 1: (1 - 1) * -1 * -9 + 32 = 32. For example, a
            // count of 1 becomes 0 and leads to state 23, while a count of 0 becomes -1 and leads
            // to state 32.
            int nextState = (((avdeccConnectionCount < 0) ? 1 : 0) + -1) * -1 * -9 + 32;
            state = nextState;
        }

        /// <summary>
        /// Unconditional step that moves to state 40.
        /// </summary>
        private static void TraceLoggingDataCollectorResourceAttributes(ref int state, ref int flowControl, ref int resumeState, Exception exception, ref Dictionary<IAvdeccEntity, IEntityConfiguration>.Enumerator configurationEnumerator, ref IngressStreamContext ingressStreamContext, ref KeyValuePair<IAvdeccEntity, IEntityConfiguration> entry, ref IAvdeccEntity availableEntity, ref IEntityConfiguration entityConfiguration, ref IAvdeccEntity talkerEntity, ref Func<IAvdeccStream, bool> streamFilter, ref IEnumerator<IAvdeccStream> streamEnumerator, ref IAvdeccStream ingressStream, Dictionary<IAvdeccEntity, IEntityConfiguration> entityConfigurations)
        {
            state = 40;
        }

        /// <summary>
        /// Prepares a pass over every entity configuration to search on behalf of the given talker
        /// state. It stores the talker state in a new `TalkerStateContext`, clears the `found`
        /// flag, opens an enumerator over `entityConfigurations` and continues at state 50.
        /// </summary>
        private static bool ResolveEventArgsDefineTypeInitializer(ref int state, ref int flowControl, ref int resumeState, Exception exception, ref TalkerStateContext talkerContext, ref bool found, ref Dictionary<IAvdeccEntity, IEntityConfiguration>.Enumerator configurationEnumerator, ref EntityContext entityContext, ref KeyValuePair<IAvdeccEntity, IEntityConfiguration> entry, ref IAvdeccEntity availableEntity, ref IEntityConfiguration entityConfiguration, ref IEntityConfiguration avbInterfaceConfiguration, ref ICollection<IAvdeccConnection> channelAudioConnectionsInformation, ref Func<IAvdeccConnection, bool> connectionFilter, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref StreamConnectionContext streamConnectionContext, ref List<ChannelConnection> interfaceChannelConnections, ref List<ushort> numberOfStreamOutputPorts, ref IEnumerator<ChannelMapping> mappingEnumerator, ref ChannelMapping channelMapping, ref ChannelMapping current, ref IEnumerator<ushort> portEnumerator, ref ushort streamOutputPort, ref StreamPortContext streamPortContext, ref int currentChannel, ref Span<ushort> numberOfStreamOutputPortsSpan, ref List<ChannelMapping> availableChannels, ref List<ChannelConnection>.Enumerator channelConnectionEnumerator, ref ChannelMappingContext mappingContext, ref ChannelMapping selectedMapping, ref AudioClusterDynamic audioClusterDynamic, ref ChannelMapping clusterMapping, ChannelBased.TalkerState talkerState, Dictionary<IAvdeccEntity, IEntityConfiguration> entityConfigurations, ConnectChannelBasedOperation operation)
        {
            var context = new TalkerStateContext();
            talkerContext = context;
            talkerContext.talkerState = talkerState;

            // Resetting `found` here means a result from an earlier pass cannot carry into this
            // one.
            bool notFound = false;
            found = notFound;
            // The dictionary enumerator is a struct kept in a ref variable, so later steps advance
            // this exact instance. Adding or removing entries in `entityConfigurations` before the
            // pass ends makes its next `MoveNext` throw `InvalidOperationException`.
            var configurations = entityConfigurations.GetEnumerator();
            configurationEnumerator = configurations;
            state = 50;
            bool result = default;
            return result;
        }

        /// <summary>
        /// Checks whether an entity enumerator has been created. A non-null enumerator gives 0 * 1
        /// + 122 = 122, and a null one gives 1 * 1 + 122 = 123.
        /// </summary>
        private static void GetVariablessetAssertion(ref int state, ref int flowControl, ref int resumeState, Exception exception, ref EntityLookupContext lookupContext, ref ReadOnlyCollection<IAvdeccEntity> entities, ref Dictionary<ulong, Tuple<IAvdeccEntity, IEntityConfiguration>> entitiesById, ref ulong entityId, ref IEnumerator<EntityIdPair<IAvdeccEntity, ulong>> entityIdEnumerator, ref EntityIdContext entityIdContext, ref IEnumerator<IAvdeccEntity> entityEnumerator, ref ConnectionLookupContext connectionContext, ref EntityConfiguration entityConfiguration, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref IAvdeccConnection connection, ref ulong talkerEntityId, ref IAvdeccConnection redundantConnection, ref object awaiter, ConnectChannelBasedOperation operation, IAvdeccEntity targetEntity, IEnumerable<IAvdeccEntity> availableEntities, IDictionary<uint, uint> clockDomains)
        {
            int isMissing = entityEnumerator != null ? 0 : 1;
            state = isMissing * 1 + 122;
        }

        /// <summary>
        /// Sets `flowControl` to 4 and returns false, leaving `state` and all enumerators
        /// unchanged.
        /// </summary>
        private static bool getConcurrentSchedulerSetAccessRuleProtection(ref int state, ref int flowControl, ref int resumeState, Exception exception, ref TalkerStateContext talkerContext, ref bool found, ref Dictionary<IAvdeccEntity, IEntityConfiguration>.Enumerator configurationEnumerator, ref EntityContext entityContext, ref KeyValuePair<IAvdeccEntity, IEntityConfiguration> entry, ref IAvdeccEntity availableEntity, ref IEntityConfiguration entityConfiguration, ref IEntityConfiguration avbInterfaceConfiguration, ref ICollection<IAvdeccConnection> channelAudioConnectionsInformation, ref Func<IAvdeccConnection, bool> connectionFilter, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref StreamConnectionContext streamConnectionContext, ref List<ChannelConnection> interfaceChannelConnections, ref List<ushort> numberOfStreamOutputPorts, ref IEnumerator<ChannelMapping> mappingEnumerator, ref ChannelMapping channelMapping, ref ChannelMapping current, ref IEnumerator<ushort> portEnumerator, ref ushort streamOutputPort, ref StreamPortContext streamPortContext, ref int currentChannel, ref Span<ushort> numberOfStreamOutputPortsSpan, ref List<ChannelMapping> availableChannels, ref List<ChannelConnection>.Enumerator channelConnectionEnumerator, ref ChannelMappingContext mappingContext, ref ChannelMapping selectedMapping, ref AudioClusterDynamic audioClusterDynamic, ref ChannelMapping clusterMapping, ChannelBased.TalkerState talkerState, Dictionary<IAvdeccEntity, IEntityConfiguration> entityConfigurations, ConnectChannelBasedOperation operation)
        {
            flowControl = 4;

            bool result = default;
            return result;
        }

        /// <summary>
        /// Branches on whether the talker state reports that it was modified. A modified state
        /// gives 0 * 1 + 4 = 4, and an unmodified one gives 1 * 1 + 4 = 5.
        /// </summary>
        private static void getTrackResurrectionInspectableArray(ref int state, ref int flowControl, ref int resumeState, ref OperationContext context, ref List<ChannelConnection> interfaceChannelConnections, ref Dictionary<IAvdeccEntity, IEntityConfiguration> entityConfigurations, ref ChannelBased.TalkerState talkerState, ref object awaiter, ConnectChannelBasedOperation operation, IAvdeccEntity targetEntity, IEnumerable<IAvdeccEntity> availableEntities, IDictionary<uint, uint> clockDomains)
        {
            int notModified = ((talkerState.WasModified) ? 0 : 1);
            state = notModified * 1 + 4;
        }
    }
}
