/*
 * Steps of an entity-loading state machine live here, each a static method that reads and writes
 * the caller's locals through ref parameters and then either picks a next state number or records
 * an exit kind and target. The steps reconcile preloaded entity data with a live entity: they look
 * up input and output streams by index, carry stream names across, rebuild listener connection
 * lists, drop entries for removed stream indexes, and push the configuration to the controller.
 * Branches are arithmetic: a condition becomes 0 or 1, which is scaled and offset into a state
 * number, so changing one constant redirects control. Enumerators are created in one step and
 * advanced with MoveNext in another, so a step that reads Current relies on an earlier MoveNext
 * having returned true. State shared across entities is reached through the machine parameter,
 * namely its _state dictionary and _controller.
 */
namespace ControllerService
{
    using ControllerServiceModel;
    using ControllerServiceModel.Datastore;
    using ControllerServiceModel.Datastore.Model;
    using ControllerServiceModel.Exceptions;
    using System;
    using System.Buffers;
    using System.Runtime.CompilerServices;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;


    /// <summary>
    /// Represents a state machine for loading entity data in the ControllerService.
    /// Implements the IPendingOperationDataStore interface.
    /// </summary>
    public partial class LoadEntityDataStateMachine : IPendingOperationDataStore
    {
        /// <summary>
        /// Resolves the input stream for the current index and its stored name. It shares one
        /// parameter list with the other stream-lookup steps here, so it accepts output locals it
        /// does not touch.
        /// </summary>
        private static void setModeHashAlgorithm(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref IEnumerator<UInt16> indexEnumerator, ref InputStreamLookup inputLookup, ref IAvdeccStream inputStream, ref String streamName, ref OutputStreamLookup outputLookup, ref IAvdeccStream outputStream, PreloadedEntityData entityData, IAvdeccEntity entity)
        { InputStreamLookup lookup = new InputStreamLookup();
            // A fresh lookup object per index keeps each lambda bound to its own index value.
            inputLookup = lookup;
            inputLookup.streamInputIndex = indexEnumerator.Current;
            // The lambda captures this copy, so reassigning inputLookup later does not change what
            // an already created query compares against.
            InputStreamLookup captured = inputLookup;
            // FirstOrDefault yields null when no input stream has this index, so inputStream can
            // be null on the next state.
            IAvdeccStream foundStream = entity.InputStreams.FirstOrDefault(stream => stream.Index == captured.streamInputIndex);
            inputStream = foundStream;
// A stored name gives 0*2+220 = 220, and a missing one gives 1*2+220 = 222; on a miss TryGetValue
// leaves streamName null.
int state = (entityData.EntityConfiguration.ListenerConfiguration.StreamNames.TryGetValue(inputLookup.streamInputIndex, out streamName) ? 0 : 1) * 2 + 220;
            nextState = state;
        }

        /// <summary>
        /// Runs the auto-layer configuration for the entity and finishes with exit kind 0 without
        /// assigning result or nextState.
        /// </summary>
        private static void setLongTimePatternsetSynchronization(ref int nextState, ref int exitKind, ref int exitTarget, ref Object result, UInt64 entityId, LoadEntityDataStateMachine machine)
        {
            machine.ProcessAutoLayerConfig(entityId);
            exitKind = 0;
        }

        /// <summary>
        /// Output-side twin of the input lookup: it resolves the output stream for the current
        /// index but looks up no name.
        /// </summary>
        private static void DynamicTimeZoneInformationGetITypeInfoForType(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref IEnumerator<UInt16> indexEnumerator, ref InputStreamLookup inputLookup, ref IAvdeccStream inputStream, ref String streamName, ref OutputStreamLookup outputLookup, ref IAvdeccStream outputStream, PreloadedEntityData entityData, IAvdeccEntity entity)
        { OutputStreamLookup lookup = new OutputStreamLookup();
            outputLookup = lookup;
            outputLookup.streamOutputIndex = indexEnumerator.Current;
            OutputStreamLookup captured = outputLookup;
            // Null when the entity has no output stream with this index.
            IAvdeccStream foundStream = entity.OutputStreams.FirstOrDefault(stream => stream.Index == captured.streamOutputIndex);
            outputStream = foundStream;
// A found stream gives 0*1+231 = 231, and a missing one gives 1*1+231 = 232.
int state = (outputStream != null ? 0 : 1) * 1 + 231;
            nextState = state;
        }

        private static void CreateTokenFileAssociationEntryFieldId(ref int nextState, ref int exitKind, ref int exitTarget, ref LoadEntityState entityState, ref DefaultInterpolatedStringHandler messageBuilder, ref Object result, LoadEntityDataStateMachine machine, UInt64 entityId)
        {
// A tracked entity gives 0*9+37 = 37, and an untracked one gives 1*9+37 = 46; on a miss
// entityState is left at its default.
int state = (!machine._state.TryGetValue(entityId, out entityState) ? 1 : 0) * 9 + 37;
            nextState = state;
        }

        private static void ITracingStatusChangedEventArgsDoubleQuote(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref Dictionary<UInt16, String> inputStreamNames, ref IEnumerator<KeyValuePair<UInt16, PreloadEntityInputStreamInfo>> inputInfoEnumerator, ref KeyValuePair<UInt16, PreloadEntityInputStreamInfo> inputInfoEntry, ref UInt16 inputIndex, ref PreloadEntityInputStreamInfo inputInfo, ref UInt16 pairedInputIndex, ref PreloadEntityInputStreamInfo pairedInputInfo, ref UInt16 streamIndex, ref String streamName, ref IEnumerator<UInt16> removedIndexEnumerator, ref UInt16 removedInputIndex, ref Dictionary<UInt16, String> outputStreamNames, ref IEnumerator<KeyValuePair<UInt16, PreloadEntityOutputStreamInfo>> outputInfoEnumerator, ref KeyValuePair<UInt16, PreloadEntityOutputStreamInfo> outputInfoEntry, ref PreloadEntityOutputStreamInfo outputInfo, ref UInt16 outputIndex, ref PreloadEntityOutputStreamInfo pairedOutputInfo, ref UInt16 pairedOutputIndex, ref String outputStreamName, ref UInt16 removedOutputIndex, PreloadedEntityData entityData)
        {
            // Only the exit fields are set, with kind 6 and target 262, and nextState keeps
            // whatever value it had.
            exitKind = 6;
            exitTarget = 262;
        }

        private static void EvidenceLockHolderTYPEFLAGFHIDDEN(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref Dictionary<UInt16, String> inputStreamNames, ref IEnumerator<KeyValuePair<UInt16, PreloadEntityInputStreamInfo>> inputInfoEnumerator, ref KeyValuePair<UInt16, PreloadEntityInputStreamInfo> inputInfoEntry, ref UInt16 inputIndex, ref PreloadEntityInputStreamInfo inputInfo, ref UInt16 pairedInputIndex, ref PreloadEntityInputStreamInfo pairedInputInfo, ref UInt16 streamIndex, ref String streamName, ref IEnumerator<UInt16> removedIndexEnumerator, ref UInt16 removedInputIndex, ref Dictionary<UInt16, String> outputStreamNames, ref IEnumerator<KeyValuePair<UInt16, PreloadEntityOutputStreamInfo>> outputInfoEnumerator, ref KeyValuePair<UInt16, PreloadEntityOutputStreamInfo> outputInfoEntry, ref PreloadEntityOutputStreamInfo outputInfo, ref UInt16 outputIndex, ref PreloadEntityOutputStreamInfo pairedOutputInfo, ref UInt16 pairedOutputIndex, ref String outputStreamName, ref UInt16 removedOutputIndex, PreloadedEntityData entityData)
        { Dictionary<UInt16, String> listenerStreamNames = entityData.EntityConfiguration.ListenerConfiguration.StreamNames;
            // The same dictionary object is kept, not a copy, so later writes through
            // inputStreamNames change the listener configuration directly.
            inputStreamNames = listenerStreamNames;
            // Where is lazy, so the status filter runs only as MoveNext is called, and just
            // entries whose status is Fast_Connecting are visited. The enumerator starts before
            // the first element.
            IEnumerator<KeyValuePair<UInt16, PreloadEntityInputStreamInfo>> infoEnumerator = entityData.Preview.InputStreamInfos.Where(entry => entry.Value.Status == AvdeccConnectionStatus.Fast_Connecting).GetEnumerator();
            inputInfoEnumerator = infoEnumerator;
            nextState = 247;
        }

        /// <summary>
        /// Body of the kept-connection loop: it adds the current connection to the listener
        /// configuration and advances.
        /// </summary>
        private static void LdindUCollect(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref ListenerConnectionFilter filter, ref Func<IAvdeccConnection, Boolean> predicate, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref IAvdeccConnection connection, PreloadedEntityData entityData, List<IAvdeccConnection> connections)
        { IAvdeccConnection current = connectionEnumerator.Current;
            connection = current;
            // The list reached through the filter's entityData is the one cleared when the filter
            // was built, so this rebuilds it one kept connection at a time.
            filter.entityData.EntityConfiguration.ListenerConfiguration.Connections.Add(connection);
// Another element gives 1*-2+204 = 202, and the end of the sequence gives 204. Because the
// filter's predicate runs inside MoveNext, each Keeps call happens here.
int state = (connectionEnumerator.MoveNext() ? 1 : 0) * -2 + 204;
            nextState = state;
        }

        private static void JAPANESELUNISOLAREndChildrenCallback(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref Object lockObject, ref IEnumerator<KeyValuePair<UInt64, PreloadedEntityData>> entryEnumerator, ref KeyValuePair<UInt64, PreloadedEntityData> entry, ref UInt64 entryId, ref PreloadedEntityData entryData, ref UInt64 lookupEntityId, ref Dictionary<UInt64, IAvdeccEntity> entities, ref UInt64 entityId, ref PreloadedEntityData entityData, ref IAvdeccEntity entity, ref UInt64 stepEntityId, ref ProcessingConfigurationException configurationException, LoadEntityDataStateMachine machine, UInt64 requestedId)
        {
            // Exit only, with kind 4 and target 102; nextState is untouched.
            exitKind = 4;
            exitTarget = 102;
        }

        /// <summary>
        /// Matches the current connection to an input stream of the entity by its stream index.
        /// </summary>
        private static void LocalBuilderIsSoapActionValidForMethodBase(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref List<IAvdeccConnection>.Enumerator connectionEnumerator, ref ConnectionLookup connectionLookup, ref IAvdeccStream inputStream, ref IAvdeccEntity talkerEntity, ref IAvdeccStream talkerStream, ref AvdeccConnection newConnection, List<IAvdeccConnection> connections, IAvdeccEntity entity, IListenerConfiguration listenerConfiguration, Dictionary<UInt64, IAvdeccEntity> entities)
        { ConnectionLookup lookup = new ConnectionLookup();
            connectionLookup = lookup;
            // List<T>.Enumerator is a struct passed by ref, so Current reads the caller's live
            // position and not a copy.
            connectionLookup.conn = connectionEnumerator.Current;
            ConnectionLookup captured = connectionLookup;
            IAvdeccStream foundStream = entity.InputStreams.FirstOrDefault(x => x.Index == captured.conn.StreamIndex);
            inputStream = foundStream;
// A missing input stream gives (1+0)*8+188 = 196, and a found one gives 188.
int state = ((inputStream == null ? 1 : 0) + 0) * 8 + 188;
            nextState = state;
        }

        private static void IdentityNotMappedExceptionDynamicBaseValue(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref IEnumerator<UInt16> indexEnumerator, ref InputStreamLookup inputLookup, ref IAvdeccStream inputStream, ref String streamName, ref OutputStreamLookup outputLookup, ref IAvdeccStream outputStream, PreloadedEntityData entityData, IAvdeccEntity entity)
        { IEnumerator<UInt16> outputIndexes = entity.OutputStreams.Select(output => output.Index).GetEnumerator();
            indexEnumerator = outputIndexes;
            // The enumerator is not yet advanced, so the state that follows must call MoveNext
            // before reading Current.
            nextState = 229;
        }

        private static void SortKeyReadBytes(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref Object lockObject, ref IEnumerator<KeyValuePair<UInt64, PreloadedEntityData>> entryEnumerator, ref KeyValuePair<UInt64, PreloadedEntityData> entry, ref UInt64 entryId, ref PreloadedEntityData entryData, ref UInt64 lookupEntityId, ref Dictionary<UInt64, IAvdeccEntity> entities, ref UInt64 entityId, ref PreloadedEntityData entityData, ref IAvdeccEntity entity, ref UInt64 stepEntityId, ref ProcessingConfigurationException configurationException, LoadEntityDataStateMachine machine, UInt64 requestedId)
        {
// A null enumerator gives 1*1+76 = 77, and an existing one gives 76.
int state = (entryEnumerator == null ? 1 : 0) * 1 + 76;
            nextState = state;
        }

        /// <summary>
        /// The dictionary indexer adds missing keys and overwrites existing ones, so neither index
        /// has to be present beforehand; equal indexes leave a single entry.
        /// </summary>
        private static void getOptionalCalendarsSelectProperty(ref int nextState, ref int exitKind, ref int exitTarget, ref Object result, String name, IDictionary<UInt16, String> streamNames, UInt16 firstIndex, UInt16 secondIndex)
        {
            // Both indexes get the supplied name, so a stream and its paired index always end up
            // with the same name.
            streamNames[secondIndex] = streamNames[firstIndex] = name;
            exitKind = 0;
        }

        /// <summary>
        /// Appends the connection built in an earlier step and advances the shared struct
        /// enumerator.
        /// </summary>
        private static void AggregateDictionaryMatchServicing(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref List<IAvdeccConnection>.Enumerator connectionEnumerator, ref ConnectionLookup connectionLookup, ref IAvdeccStream inputStream, ref IAvdeccEntity talkerEntity, ref IAvdeccStream talkerStream, ref AvdeccConnection newConnection, List<IAvdeccConnection> connections, IAvdeccEntity entity, IListenerConfiguration listenerConfiguration, Dictionary<UInt64, IAvdeccEntity> entities)
        { listenerConfiguration.Connections.Add(newConnection);
// Another connection gives 1*-10+197 = 187, and the end gives 197. MoveNext works on the caller's
// enumerator through ref; a by-value copy would advance only itself.
int state = (connectionEnumerator.MoveNext() ? 1 : 0) * -10 + 197;
            nextState = state;
        }

        /// <summary>
        /// Loop test of the word-comparison routine, which always returns the default string here;
        /// the real result must come from another state.
        /// </summary>
        private static String SuppressUnmanagedCodeSecurityAttributegetTag(ref int nextState, ref int exitKind, ref int exitTarget, ref String[] firstParts, ref String[] secondParts, ref StringBuilder builder, ref Int32 index, String first, String second)
        {
// index below the part count gives 1*-6+295 = 289, and reaching the end gives 295.
int state = (index < firstParts.Length ? 1 : 0) * -6 + 295;
            nextState = state;
            return default;
        }

        private static void MachineNameglobalQueueTail(ref int nextState, ref int exitKind, ref int exitTarget, ref RedundantConnectionContext context, ref IAvdeccEntity entity, ref List<IAvdeccConnection> connections, PreloadedEntityData entityData, Dictionary<UInt64, IAvdeccEntity> entities, UInt64 entityId)
        {
// A redundant entity gives 168, and a non-redundant one gives 167.
int state = (entity.IsRedundant ? 1 : 0) * 1 + 167;
            nextState = state;
        }

        private static void ServicePackChangeAcl(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref Object lockObject, ref EntityLockedException lockedException, ref EntityNotFoundException notFoundException, ref IEnumerator<UInt64> idEnumerator, ref UInt64 entityId, ref UInt64 otherEntityId, LoadEntityDataStateMachine machine, UInt64 requestedId)
        {
            // Unconditional jump to state 121 that reads none of its other parameters.
            nextState = 121;
        }

        private static void ITypeInfogetCer(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref IEnumerator<UInt16> indexEnumerator, ref InputStreamLookup inputLookup, ref IAvdeccStream inputStream, ref String streamName, ref OutputStreamLookup outputLookup, ref IAvdeccStream outputStream, PreloadedEntityData entityData, IAvdeccEntity entity)
        {
            // Exit only, with kind 4 and target 227.
            exitKind = 4;
            exitTarget = 227;
        }

        private static void IsolatedStorageFileEnumeratorPopi(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref IEnumerator<UInt16> indexEnumerator, ref InputStreamLookup inputLookup, ref IAvdeccStream inputStream, ref String streamName, ref OutputStreamLookup outputLookup, ref IAvdeccStream outputStream, PreloadedEntityData entityData, IAvdeccEntity entity)
        {
// If the configuration, the listener configuration or its name map is null, the chain yields null
// and gives 1*10+217 = 227; if all are present the result is 217.
int state = (entityData.EntityConfiguration?.ListenerConfiguration?.StreamNames == null ? 1 : 0) * 10 + 217;
            nextState = state;
        }

        private static void IsPinnedgetPreviousApplicationIdentity(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref Dictionary<UInt16, String> inputStreamNames, ref IEnumerator<KeyValuePair<UInt16, PreloadEntityInputStreamInfo>> inputInfoEnumerator, ref KeyValuePair<UInt16, PreloadEntityInputStreamInfo> inputInfoEntry, ref UInt16 inputIndex, ref PreloadEntityInputStreamInfo inputInfo, ref UInt16 pairedInputIndex, ref PreloadEntityInputStreamInfo pairedInputInfo, ref UInt16 streamIndex, ref String streamName, ref IEnumerator<UInt16> removedIndexEnumerator, ref UInt16 removedInputIndex, ref Dictionary<UInt16, String> outputStreamNames, ref IEnumerator<KeyValuePair<UInt16, PreloadEntityOutputStreamInfo>> outputInfoEnumerator, ref KeyValuePair<UInt16, PreloadEntityOutputStreamInfo> outputInfoEntry, ref PreloadEntityOutputStreamInfo outputInfo, ref UInt16 outputIndex, ref PreloadEntityOutputStreamInfo pairedOutputInfo, ref UInt16 pairedOutputIndex, ref String outputStreamName, ref UInt16 removedOutputIndex, PreloadedEntityData entityData)
        {
// Another removed index gives 1*-2+258 = 256, and the end gives 258.
int state = (removedIndexEnumerator.MoveNext() ? 1 : 0) * -2 + 258;
            nextState = state;
        }

        /// <summary>
        /// Keeps only connections that are not Unconnected, then hands them to the
        /// secondary-interface drop.
        /// </summary>
        private static void NativeObjectSecurityArguments(ref int nextState, ref int exitKind, ref int exitTarget, ref RedundantConnectionContext context, ref IAvdeccEntity entity, ref List<IAvdeccConnection> connections, PreloadedEntityData entityData, Dictionary<UInt64, IAvdeccEntity> entities, UInt64 entityId)
        { List<IAvdeccConnection> activeConnections = connections.Where(connection2 => connection2.Status != AvdeccConnectionStatus.Unconnected).ToList();
            // The ref list is replaced by the filtered copy, so the caller sees only active
            // connections from here on. ToList fixes the snapshot before any later change.
            connections = activeConnections;
            // Uses the context's entityData, not the entityData parameter of this step.
            DropAllConnectionToSecondaryInterface(context.entityData, connections);
// A redundant preview gives 1*2+169 = 171, and a non-redundant one gives 169.
int state = (context.entityData.Preview.IsRedundant ? 1 : 0) * 2 + 169;
            nextState = state;
        }

        /// <summary>
        /// Removes every per-stream talker setting stored for the current removed output index,
        /// then advances.
        /// </summary>
        private static void CreatePermanentgetSourceLength(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref Dictionary<UInt16, String> inputStreamNames, ref IEnumerator<KeyValuePair<UInt16, PreloadEntityInputStreamInfo>> inputInfoEnumerator, ref KeyValuePair<UInt16, PreloadEntityInputStreamInfo> inputInfoEntry, ref UInt16 inputIndex, ref PreloadEntityInputStreamInfo inputInfo, ref UInt16 pairedInputIndex, ref PreloadEntityInputStreamInfo pairedInputInfo, ref UInt16 streamIndex, ref String streamName, ref IEnumerator<UInt16> removedIndexEnumerator, ref UInt16 removedInputIndex, ref Dictionary<UInt16, String> outputStreamNames, ref IEnumerator<KeyValuePair<UInt16, PreloadEntityOutputStreamInfo>> outputInfoEnumerator, ref KeyValuePair<UInt16, PreloadEntityOutputStreamInfo> outputInfoEntry, ref PreloadEntityOutputStreamInfo outputInfo, ref UInt16 outputIndex, ref PreloadEntityOutputStreamInfo pairedOutputInfo, ref UInt16 pairedOutputIndex, ref String outputStreamName, ref UInt16 removedOutputIndex, PreloadedEntityData entityData)
        {
            UInt16 current = removedIndexEnumerator.Current;
            removedOutputIndex = current;
            // Dictionary.Remove on an absent key returns false and does not throw, so indexes
            // without a name pass through.
            entityData.EntityConfiguration.TalkerConfiguration.StreamNames.Remove(removedOutputIndex);
            Dictionary<UInt16, UInt32> presentationTimes = entityData.EntityConfiguration.TalkerConfiguration.PresentationTimes;
            // A missing presentation-time map branches to 274 before the format map is touched and
            // before MoveNext, so the index is not advanced on this path.
            if (presentationTimes == null)
            {
                nextState = 274;
                return;
            }
            presentationTimes.Remove(removedOutputIndex);
            IDictionary<UInt16, UInt64> streamFormats = entityData.EntityConfiguration.TalkerConfiguration.StreamFormats;
            // A missing format map branches to 275, again without advancing the enumerator.
            if (streamFormats == null)
            {
                nextState = 275;
                return;
            }
            streamFormats.Remove(removedOutputIndex);
// Another index gives 1*-3+276 = 273, and the end gives 276.
int state = (removedIndexEnumerator.MoveNext() ? 1 : 0) * -3 + 276;
            nextState = state;
        }

        /// <summary>
        /// Sets exit kind 0 and nothing else; the handler parameters are neither read nor combined
        /// here.
        /// </summary>
        private static void CryptDeriveKeyArgRegSubKeyValueAbsent(ref int nextState, ref int exitKind, ref int exitTarget, ref EventHandler<PendingOperationStateChangeEvent> previousHandler, ref EventHandler<PendingOperationStateChangeEvent> currentHandler, ref EventHandler<PendingOperationStateChangeEvent> combinedHandler, LoadEntityDataStateMachine machine, EventHandler<PendingOperationStateChangeEvent> handler)
        {
            exitKind = 0;
        }

        private static void getOSDescriptionFromXml(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref IEnumerator<KeyValuePair<UInt64, PreloadedEntityData>> entryEnumerator, ref KeyValuePair<UInt64, PreloadedEntityData> entry, ref UInt64 entryId, ref PreloadedEntityData entryData, ref UInt64 entityId, LoadEntityDataStateMachine machine)
        {
            // Exit only, with kind 1 and target 156.
            exitKind = 1;
            exitTarget = 156;
        }

        private static void COMServerTypeLibraryIEnumSTORECATEGORY(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref IEnumerator<UInt16> indexEnumerator, ref InputStreamLookup inputLookup, ref IAvdeccStream inputStream, ref String streamName, ref OutputStreamLookup outputLookup, ref IAvdeccStream outputStream, PreloadedEntityData entityData, IAvdeccEntity entity)
        {
            // Sets exit kind 3 without an exit target, so exitTarget keeps its earlier value.
            exitKind = 3;
        }

        private static String EnumByteTypeInfoGetSrcItfType(ref int nextState, ref int exitKind, ref int exitTarget, ref String[] firstParts, ref String[] secondParts, ref StringBuilder builder, ref Int32 index, String first, String second)
        { String[] firstSplit = first.Split(' ');
            firstParts = firstSplit;
            String[] secondSplit = second.Split(' ');
            secondParts = secondSplit;
            StringBuilder newBuilder = new StringBuilder();
            builder = newBuilder;
// Equal counts give (1-1)*-1*7+288 = 288, and unequal counts give (0-1)*-1*7+288 = 295. A length
// mismatch therefore lands on the same state as the end of the word loop.
int state = ((firstParts.Length == secondParts.Length ? 1 : 0) + -1) * -1 * 7 + 288;
            nextState = state;
            // The return value is a placeholder; this step only prepares the parts and the
            // builder.
            return default;
        }

        /// <summary>
        /// Builds a fresh filter bound to this entity's data and empties its listener connection
        /// list before the kept connections are enumerated.
        /// </summary>
        private static void ArrayValuePositiveInfinity(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref ListenerConnectionFilter filter, ref Func<IAvdeccConnection, Boolean> predicate, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref IAvdeccConnection connection, PreloadedEntityData entityData, List<IAvdeccConnection> connections)
        { ListenerConnectionFilter newFilter = new ListenerConnectionFilter();
            filter = newFilter;
            filter.entityData = entityData;
            // The list is cleared before any connection is enumerated, so it ends up holding only
            // the connections re-added by the loop step.
            filter.entityData.EntityConfiguration.ListenerConfiguration.Connections.Clear();
            List<IAvdeccConnection> source = connections;
            Func<IAvdeccConnection, Boolean> cached = filter.cachedPredicate;
            Func<IAvdeccConnection, Boolean> created;
            // The delegate over Keeps is created once and stored on the filter, so later uses of
            // the same filter reuse it instead of allocating a new one.
            if ((Object)cached == null)
            { ListenerConnectionFilter owner = filter;
                Func<IAvdeccConnection, Boolean> keeps = new Func<IAvdeccConnection, Boolean>(filter.Keeps);
                created = keeps;
                predicate = created;
                owner.cachedPredicate = keeps;
                cached = predicate;
            }
            // Nothing is filtered yet; Keeps runs for each element only as this enumerator is
            // advanced.
            IEnumerator<IAvdeccConnection> kept = source.Where(cached).GetEnumerator();
            connectionEnumerator = kept;
            // The enumerator is not advanced before state 201, so that state must call MoveNext
            // before Current is read.
            nextState = 201;
        }

        private static void COMServerImplementedClsidCMSSECTIONIDENTRYPOINTSECTION(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref Object lockObject, ref IEnumerator<KeyValuePair<UInt64, PreloadedEntityData>> entryEnumerator, ref KeyValuePair<UInt64, PreloadedEntityData> entry, ref UInt64 entryId, ref PreloadedEntityData entryData, ref UInt64 lookupEntityId, ref Dictionary<UInt64, IAvdeccEntity> entities, ref UInt64 entityId, ref PreloadedEntityData entityData, ref IAvdeccEntity entity, ref UInt64 stepEntityId, ref ProcessingConfigurationException configurationException, LoadEntityDataStateMachine machine, UInt64 requestedId)
        {
            // The live entity's name overwrites the configured name before the configuration is
            // sent, so the controller receives the device's current name.
            entityData.EntityConfiguration.EntityName = entity.Name;
            // The applied-callback from the preloaded data goes to the controller together with
            // the configuration.
            machine._controller.SetEntityConfiguration(entityId, entityData.EntityConfiguration, entityData.EntityConfigurationAppliedCallback);
// Another entry gives 1*-7+88 = 81, and the end gives 88.
int state = (entryEnumerator.MoveNext() ? 1 : 0) * -7 + 88;
            nextState = state;
        }

        private static void MetadataSectionCdfIdentityArrayList(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref Object lockObject, ref IEnumerator<KeyValuePair<UInt64, PreloadedEntityData>> entryEnumerator, ref KeyValuePair<UInt64, PreloadedEntityData> entry, ref UInt64 entryId, ref PreloadedEntityData entryData, ref UInt64 lookupEntityId, ref Dictionary<UInt64, IAvdeccEntity> entities, ref UInt64 entityId, ref PreloadedEntityData entityData, ref IAvdeccEntity entity, ref UInt64 stepEntityId, ref ProcessingConfigurationException configurationException, LoadEntityDataStateMachine machine, UInt64 requestedId)
        {
            // Connections are reconciled before stream names, and both calls run before the
            // model-type check, so they run even when the models differ.
            DropOrExcendRedundantConnections(entityId, entityData, entities);
            DropOrExcendStreamNames(entityData, entity);
// A model type that differs from the preview gives 85, and a matching one gives 86.
int state = (entity.ModelType != entityData.Preview.ModelType ? 0 : 1) * 1 + 85;
            nextState = state;
        }

        private static void getCommandLineFileCustomAttribute(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref PreloadedEntityData entityData, ref UInt16 index, ref Dictionary<UInt16, IConfiguration>.Enumerator configurationEnumerator, ref KeyValuePair<UInt16, IConfiguration> configurationEntry, ref UInt16 configurationIndex, ref IConfiguration configuration, ref UInt16 otherIndex, LoadEntityDataStateMachine machine, UInt64 entityId)
        {
            // Finishes with exit kind 0 and does not touch the configuration enumerator.
            exitKind = 0;
        }

        private static void IwParamFlags(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref Object lockObject, ref IEnumerator<KeyValuePair<UInt64, PreloadedEntityData>> entryEnumerator, ref KeyValuePair<UInt64, PreloadedEntityData> entry, ref UInt64 entryId, ref PreloadedEntityData entryData, ref UInt64 lookupEntityId, ref Dictionary<UInt64, IAvdeccEntity> entities, ref UInt64 entityId, ref PreloadedEntityData entityData, ref IAvdeccEntity entity, ref UInt64 stepEntityId, ref ProcessingConfigurationException configurationException, LoadEntityDataStateMachine machine, UInt64 requestedId)
        { KeyValuePair<UInt64, PreloadedEntityData> current = entryEnumerator.Current;
            // Valid only after a MoveNext that returned true; the pair is stored so its parts can
            // be taken apart below.
            entry = current;
            // Deconstruct fills both entryId and entryData, though only the id is used in this
            // step.
            entry.Deconstruct(out entryId, out entryData);
            UInt64 currentId = entryId;
            stepEntityId = currentId;
            // Advances the per-entity processing for this entry before moving to the next one.
            machine.ProcessNextStep(stepEntityId);
// Another entry gives 1*-2+96 = 94, and the end gives 96.
int state = (entryEnumerator.MoveNext() ? 1 : 0) * -2 + 96;
            nextState = state;
        }
    }
}
