/*
 * Static step methods, each doing one small piece of a larger routine, with all state passed by
 * ref so values survive from one call to the next: enumerators, current keys and values, and
 * partly built gRPC messages. A step picks the next step by writing a block number to nextBlock,
 * often worked out from an enumerator's MoveNext or a type test. It ends the step loop by writing
 * to exitCode (0, 1, 3 or 4) and, where it has a return type, returning the final value.
 * Value-returning steps that leave exitCode alone return default, which carries no meaning. The
 * steps build stream dumps and audio-cluster index lists for a load response. They map model enums
 * such as register state, clock-domain leader, firmware state and load error onto gRPC enums. They
 * also fill entity details and audio units, and publish remote-controller, pending-operation and
 * entity events.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using Google.Protobuf.WellKnownTypes;
using AudioUnit = ElleLio.GRPC.AudioUnit;
using ClockDomainLeaderState = ElleLio.GRPC.ClockDomainLeaderState;
using ClockDomainState = ElleLio.GRPC.ClockDomainState;
using ClockSource = ElleLio.GRPC.ClockSource;
using ClockSourceType = ElleLio.GRPC.ClockSourceType;
using DumpNetworkEntity = ElleLio.GRPC.DumpNetworkEntity;
using DumpStreamInputInfo = ElleLio.GRPC.DumpStreamInputInfo;
using DumpStreamOutputInfo = ElleLio.GRPC.DumpStreamOutputInfo;
using EntityDetails = ElleLio.GRPC.EntityDetails;
using EntityDiscoverEvent = ElleLio.GRPC.EntityDiscoverEvent;
using EntityDiscoverEventType = ElleLio.GRPC.EntityDiscoverEventType;
using EntityLoadErrorType = ElleLio.GRPC.EntityLoadErrorType;
using EntityUpdatedEvent = ElleLio.GRPC.EntityUpdatedEvent;
using FirmwareUpgradeState = ElleLio.GRPC.FirmwareUpgradeState;
using LoadNetworkEntitiesRequest = ElleLio.GRPC.LoadNetworkEntitiesRequest;
using LoadNetworkEntitiesResponse = ElleLio.GRPC.LoadNetworkEntitiesResponse;
using Model = ControllerServiceModel.Datastore.Model;
using PendingOperationStateEvent = ElleLio.GRPC.PendingOperationStateEvent;
using SimulatePendingOperationsRequest = ElleLio.GRPC.SimulatePendingOperationsRequest;
using SimulatePendingOperationsResponse = ElleLio.GRPC.SimulatePendingOperationsResponse;
using UnsolicitedRegisterState = ElleLio.GRPC.UnsolicitedRegisterState;

namespace ControllerGrpc.grpc;

partial class ControllerService : ElleLio.GRPC.Controller.ControllerBase, IGrpcService
{
    /// <summary>
    /// A pass-through step in the input-stream dump routine: it does no work and only sends control
    /// to block 76. It takes the same ref parameters as DisposeRedundantInputEnumerator, so
    /// enumerators and the partly filled dump keep their state across the jump.
    /// </summary>
    private static void SkipInputStreamStep(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref Dictionary<ushort,PreloadEntityInputStreamInfo>.Enumerator enumerator, ref KeyValuePair<ushort,PreloadEntityInputStreamInfo> current, 
            ref ushort current1, ref PreloadEntityInputStreamInfo streamInfo, ref ushort current2, ref PreloadEntityInputStreamInfo streamInfo1, ref DumpStreamInputInfo dumpStreamInputInfo, ref HashSet<ushort>.Enumerator enumerator1, 
            ref ushort current3, IPreloadEntityPreview preview, DumpNetworkEntity dumpNetworkEntity)
    {
        nextBlock = 76;
    }

    /// <summary>
    /// A pass-through step in the load-entities routine that jumps to block 39. It leaves the
    /// response, the preview enumerator and the talker-stream enumerator untouched, so iteration
    /// resumes where it stopped.
    /// </summary>
    private static LoadNetworkEntitiesResponse SkipLoadNetworkEntitiesStep(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref LoadNetworkEntitiesResponse response, ref IEnumerator<IPreloadEntityPreview> enumerator, ref IPreloadEntityPreview preview, 
            ref DumpNetworkEntity entity, ref Dictionary<ushort,PreloadTalkerStream>.Enumerator enumerator1, ref KeyValuePair<ushort,PreloadTalkerStream> current, ref ushort current1, ref PreloadTalkerStream preloadTalkerStream, ref ushort current2, 
            ref PreloadTalkerStream preloadTalkerStream1, PreloadEntitiesResult preloadEntitiesResult)
    {
        nextBlock = 39;
        return default;
    }

    /// <summary>
    /// Advances the sample-rate enumerator that CreateAudioUnit obtains. When another rate exists,
    /// 215 - 1*2 = 213; when the list is exhausted, 215 - 0*2 = 215. Advancing moves
    /// enumerator.Current, which the next step reads through the ref parameter.
    /// </summary>
    private static AudioUnit MoveNextSampleRate(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref AudioUnit audioUnit, ref List<uint>.Enumerator enumerator, ref uint current, IAudioUnit audioUnit1)
    {
        nextBlock = 215 - ((enumerator.MoveNext() ? 1 : 0) * 2);
        return default;
    }

    /// <summary>
    /// Tests the clock source with the as operator and keeps the cast result in streamAudioSource
    /// for later steps. A StreamAudioSource gives 236 + 0 = 236; any other type, or null, gives the
    /// cast null and 236 + 1 = 237.
    /// </summary>
    private static ClockSource SelectStreamAudioSourceBlock(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref ClockSource clockSource, ref StreamClockSource streamClockSource, ref StreamAudioSource streamAudioSource, IClockSource clockSource1)
    {
        nextBlock = 236 + ((streamAudioSource = clockSource1 as StreamAudioSource) != null ? 0 : 1);
        return default;
    }

    /// <summary>
    /// Writes the finished output-stream dump entry into the entity under key current2, then
    /// advances the output-stream dictionary enumerator to choose the next block.
    /// </summary>
    private static void StoreOutputStreamInfo(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref Dictionary<ushort,PreloadEntityOutputStreamInfo>.Enumerator enumerator, ref KeyValuePair<ushort,PreloadEntityOutputStreamInfo> current, ref ushort current1, 
            ref PreloadEntityOutputStreamInfo streamInfo, ref ushort current2, ref PreloadEntityOutputStreamInfo streamInfo1, ref DumpStreamOutputInfo outputInfo, ref HashSet<ushort>.Enumerator enumerator1, ref ushort current3, 
            IPreloadEntityPreview preview, DumpNetworkEntity dumpNetworkEntity)
    {
        dumpNetworkEntity.StreamOutputInfos[current2] = outputInfo;
        // With another dictionary entry, -8 + 68 = 60 loops back to handle it; when the dictionary
        // is exhausted, 0 + 68 = 68 moves on.
        nextBlock = ((enumerator.MoveNext() ? 1 : 0) * -8) + 68;
    }

    /// <summary>
    /// Adds one input audio-cluster index to the entity dump. The caller must have already moved
    /// the HashSet enumerator onto an element, because Current is read before MoveNext is called
    /// again.
    /// </summary>
    private static void AddInputAudioClusterIndex(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref HashSet<ushort>.Enumerator enumerator, ref ushort current, ref ushort current1, IPreloadEntityPreview preview, 
            DumpNetworkEntity dumpNetworkEntity)
    {
        ushort current2 = enumerator.Current;
        // The value goes through the ref current so that later steps can still see the last index
        // taken.
        current = current2;
        dumpNetworkEntity.InputAudioClustersIndexes.Add(current);
        // Another index gives -2 + 49 = 47, which repeats the add; an exhausted set gives 49.
        // MoveNextInputAudioClusterIndex uses the same formula, so both routes lead to the same
        // blocks.
        nextBlock = ((enumerator.MoveNext() ? 1 : 0) * -2) + 49;
    }

    /// <summary>
    /// Marks the clock source as External and joins SetClockInputStreamType at block 238. No stream
    /// index is set in this case.
    /// </summary>
    private static ClockSource SetExternalClockSourceType(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref ClockSource clockSource, ref StreamClockSource streamClockSource, ref StreamAudioSource streamAudioSource, IClockSource clockSource1)
    {
        clockSource.Type = ClockSourceType.External;
        nextBlock = 238;
        return default;
    }

    /// <summary>
    /// Steps the redundant-stream set enumerator: 62 when an index is present, 64 when the set is
    /// exhausted.
    /// </summary>
    private static void MoveNextRedundantOutputStream(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref Dictionary<ushort,PreloadEntityOutputStreamInfo>.Enumerator enumerator, ref KeyValuePair<ushort,PreloadEntityOutputStreamInfo> current, ref ushort current1, 
        ref PreloadEntityOutputStreamInfo streamInfo, ref ushort current2, ref PreloadEntityOutputStreamInfo streamInfo1, ref DumpStreamOutputInfo outputInfo, ref HashSet<ushort>.Enumerator enumerator1, ref ushort current3, 
        IPreloadEntityPreview preview, DumpNetworkEntity dumpNetworkEntity)
    {
        // Only enumerator1, the HashSet of redundant indexes, moves here. The dictionary
        // enumerator keeps its position, so the outer walk over output streams carries on after
        // the set is done.
        nextBlock = ((enumerator1.MoveNext() ? 1 : 0) * -2) + 64;
    }

    /// <summary>
    /// The last step of entity-detail building. AddRange appends both controller-interface
    /// collections from the entity onto the ones already in entityDetails, so any entries put there
    /// earlier stay and these are added after them.
    /// </summary>
    private static EntityDetails CopyConnectedInterfaces(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref object o, ref EntityDetails entityDetails, ref Dictionary<ushort, IAvbInterface>.Enumerator enumerator, 
        ref KeyValuePair<ushort,IAvbInterface> current, ref ushort key, ref IAvbInterface value, ref ushort key1, ref IAvbInterface value1, ref Dictionary<ushort,IConfiguration>.Enumerator enumerator1, ref KeyValuePair<ushort,IConfiguration> current1, 
        ref IConfiguration value2, ref ushort key2, ref IConfiguration value3, ref Dictionary<ushort,IAudioUnit>.Enumerator enumerator2, ref KeyValuePair<ushort,IAudioUnit> current2, ref IAudioUnit value4, ref ushort key3, ref IAudioUnit value5, 
        IAvdeccEntity avdeccEntity, ControllerService controllerService)
    {
        entityDetails.ConnectedInterfaces.PrimaryController.AddRange(avdeccEntity.ConnectedInterfaces.PrimaryController);
        entityDetails.ConnectedInterfaces.SecondaryController.AddRange(avdeccEntity.ConnectedInterfaces.SecondaryController);
        // Setting exitCode to 0 ends the step loop, and the returned entityDetails becomes the method
        // result.
        exitCode = 0;
        return entityDetails;
    }

    /// <summary>
    /// Maps this file-read error case to InvalidValue and joins the other error mappings at block
    /// 282. SetIncompatibleEntityModelVersionType and SetIncompleteType converge at the same block.
    /// </summary>
    private static EntityLoadErrorType SetInvalidValueType(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref EntityLoadErrorType error, AnsFileReadError readError)
    {
        error = EntityLoadErrorType.InvalidValue;
        nextBlock = 282;
        return default;
    }

    /// <summary>
    /// Publishes an offline event built from the departing controller's EntityId to the
    /// remote-controller observers, then ends the loop with exitCode 0. args.Controller must be
    /// non-null, because its EntityId is read directly.
    /// </summary>
    private static void PublishRemoteControllerOffline(ref int nextBlock, ref int exitCode, ref int handlerBlock, ControllerService target, AvdeccControllerEventArgs args)
    {
        target._remoteControllerDiscoverPublisher.NotifyObservers(target.CreateRemoteControllerDiscoverOfflineEvent(args.Controller.EntityId));
        exitCode = 0;
    }

    /// <summary>
    /// Maps this register-state case to UnregisteredByEntity and goes to block 176.
    /// SetUnregisteredByControllerState also lands on block 176 once it has set its own value.
    /// </summary>
    private static UnsolicitedRegisterState SetUnregisteredByEntityState(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref UnsolicitedRegisterState state, 
        Model.UnsolicitedRegisterState modelState)
    {
        state = UnsolicitedRegisterState.UnregisteredByEntity;
        nextBlock = 176;
        return default;
    }

    /// <summary>
    /// Advances the entity-preview enumerator of the load routine. When another preview exists, -8
    /// + 40 = 32 returns to process it; when the previews are exhausted, 40 continues past the
    /// loop.
    /// </summary>
    private static LoadNetworkEntitiesResponse MoveNextEntityPreview(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref LoadNetworkEntitiesResponse response, ref IEnumerator<IPreloadEntityPreview> enumerator, ref IPreloadEntityPreview preview, 
            ref DumpNetworkEntity entity, ref Dictionary<ushort,PreloadTalkerStream>.Enumerator enumerator1, ref KeyValuePair<ushort,PreloadTalkerStream> current, ref ushort current1, ref PreloadTalkerStream preloadTalkerStream, ref ushort current2, 
            ref PreloadTalkerStream preloadTalkerStream1, PreloadEntitiesResult preloadEntitiesResult)
    {
        nextBlock = ((enumerator.MoveNext() ? 1 : 0) * -8) + 40;
        return default;
    }

    /// <summary>
    /// Branches on whether the updated property name appears in _ignoredUpdateProperties. A listed
    /// name gives 1 + 142 = 143, and any other name gives 142, so only unlisted properties take the
    /// 142 path.
    /// </summary>
    private static void SelectIgnoredPropertyBlock(ref int nextBlock, ref int exitCode, ref int handlerBlock, EntityUpdatedEventArgs updatedEventArgs, ControllerService target)
    {
        nextBlock = (_ignoredUpdateProperties.Contains(updatedEventArgs.PropertyName) ? 1 : 0) + 142;
    }

    /// <summary>
    /// Starts a gRPC AudioUnit by copying the current frequency and both sampling-rate-converter
    /// flags. It then stores an enumerator over SampleRates in the ref parameter so that later
    /// steps continue one iteration. A List enumerator throws InvalidOperationException on MoveNext
    /// if the list changes while it is being walked.
    /// </summary>
    private static AudioUnit CreateAudioUnit(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref AudioUnit audioUnit, ref List<uint>.Enumerator enumerator, ref uint current, IAudioUnit audioUnit1)
    {
        audioUnit = new AudioUnit
        {
            CurrentSamplingRate = audioUnit1.CurrentFrequency,
            SupportsSamplingRateConverterForOutput = audioUnit1.SupportsSamplingRateConverterForOutput,
            SupportsSamplingRateConverterForInput = audioUnit1.SupportsSamplingRateConverterForInput
        };

        enumerator = audioUnit1.SampleRates.GetEnumerator();
        nextBlock = 212;
        return default;
    }

    /// <summary>
    /// A pass-through step in the clock-domain state mapping. It jumps to block 188 without writing
    /// either leader-state variable.
    /// </summary>
    private static ClockDomainState SkipLeaderState(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref ClockDomainState grpcValue, 
        ref ClockDomainState clockDomainLeaderState, ref Model.ClockDomainLeaderState clockDomainLeaderState1, ref ClockDomainLeaderState clockDomainLeaderState2, 
        ref Model.ClockDomainState modelValue)
    {
        nextBlock = 188;
        return default;
    }

    /// <summary>
    /// A pass-through step in the register-state mapping. It goes to block 175, not 176, and leaves
    /// state as it was, so the value set earlier is the one later returned.
    /// </summary>
    private static UnsolicitedRegisterState SkipRegisterStateStep(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref UnsolicitedRegisterState state, Model.UnsolicitedRegisterState modelState)
    {
        nextBlock = 175;
        return default;
    }

    /// <summary>
    /// Maps this register-state case to UnregisteredByController and meets
    /// SetUnregisteredByEntityState at block 176.
    /// </summary>
    private static UnsolicitedRegisterState SetUnregisteredByControllerState(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref UnsolicitedRegisterState state, 
        Model.UnsolicitedRegisterState modelState)
    {
        state = UnsolicitedRegisterState.UnregisteredByController;
        nextBlock = 176;
        return default;
    }

    /// <summary>
    /// Marks the clock source as a clock input stream and copies the stream index from the
    /// StreamClockSource found by an earlier type test. That earlier match must have set
    /// streamClockSource, because its StreamIndex is read here. This step then goes to block 238
    /// like the External case.
    /// </summary>
    private static ClockSource SetClockInputStreamType(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref ClockSource clockSource, ref StreamClockSource streamClockSource, 
        ref StreamAudioSource streamAudioSource, IClockSource clockSource1)
    {
        clockSource.Type = ClockSourceType.ClockInputStream;
        clockSource.StreamIndex = streamClockSource.StreamIndex;
        nextBlock = 238;
        return default;
    }

    /// <summary>
    /// Ends the register-state mapping with exitCode 0 and returns whatever value the earlier
    /// branch steps left in state.
    /// </summary>
    private static UnsolicitedRegisterState ReturnUnsolicitedRegisterState(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref UnsolicitedRegisterState state, Model.UnsolicitedRegisterState modelState)
    {
        UnsolicitedRegisterState unsolicitedRegisterState = state;
        exitCode = 0;
        return unsolicitedRegisterState;
    }

    /// <summary>
    /// Ends the simulate routine with an already completed task that wraps an empty response. The
    /// data-store reference passed by ref is not used by this step.
    /// </summary>
    private static Task<SimulatePendingOperationsResponse> ReturnSimulatePendingOperationsResponse(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref IManualPendigOperationDataStore manualPendigOperationDataStore, ControllerService target, 
        SimulatePendingOperationsRequest request)
    {
        Task<SimulatePendingOperationsResponse> response = Task.FromResult(new SimulatePendingOperationsResponse());
        exitCode = 0;
        return response;
    }

    /// <summary>
    /// Ends audio-unit building with exitCode 0 and returns the unit as filled by the earlier
    /// steps, including the sample rates added during enumeration.
    /// </summary>
    private static AudioUnit ReturnAudioUnit(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref AudioUnit audioUnit, ref List<uint>.Enumerator enumerator, ref uint current, 
        IAudioUnit audioUnit1)
    {
        AudioUnit audioUnit2 = audioUnit;
        exitCode = 0;
        return audioUnit2;
    }

    /// <summary>
    /// Builds an updated-entity event with full details from BuildEntityUpdatedEvent's caller,
    /// target.BuildEntityDetails. The event is packed into a protobuf Any, so receivers read Type
    /// (EntityUpdated) to know which message to unpack. The inner event also stays in the ref
    /// parameter for the caller.
    /// </summary>
    private static EntityDiscoverEvent BuildEntityUpdatedEvent(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref EntityUpdatedEvent updatedEventEvent, IAvdeccEntity avdeccEntity2, 
        ControllerService target)
    {
        updatedEventEvent = new EntityUpdatedEvent
        {
            EntityId = avdeccEntity2.EntityId,
            Details = target.BuildEntityDetails(avdeccEntity2)
        };
        EntityDiscoverEvent entityDiscoverEvent = new()
        {
            Type = EntityDiscoverEventType.EntityUpdated,
            Event = Any.Pack(updatedEventEvent)
        };
        exitCode = 0;
        return entityDiscoverEvent;
    }

    /// <summary>
    /// Releases the output-cluster enumerator and sets exitCode to 3 to leave the step loop.
    /// </summary>
    private static void DisposeOutputAudioClusterEnumerator(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref HashSet<ushort>.Enumerator enumerator, ref ushort current, ref ushort current1, IPreloadEntityPreview preview, 
        DumpNetworkEntity dumpNetworkEntity)
    {
        enumerator.Dispose();
        exitCode = 3;
    }

    /// <summary>
    /// Reports whether at least one observer is subscribed to remote-controller discovery, so that
    /// callers can skip building events when no one listens, and ends with exitCode 0.
    /// </summary>
    private static bool HasRemoteControllerObservers(ref int nextBlock, ref int exitCode, ref int handlerBlock, ControllerService target)
    {
        bool num = target._remoteControllerDiscoverPublisher.NumberOfObservers > 0;
        exitCode = 0;
        return num;
    }

    /// <summary>
    /// Begins a walk over the discovered entities and keeps the enumerator by ref for later steps,
    /// then goes to block 130. The explicit cast throws InvalidCastException if EntitiesController
    /// does not implement IAvdeccEntitiesDataStore.
    /// </summary>
    private static void BeginDiscoveredEntityEnumeration(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref IEnumerator<IAvdeccEntity> enumerator, 
        ref IAvdeccEntity avdeccEntity, ControllerService target, ObserverContext<EntityDiscoverEvent> context)
    {
        enumerator = ((IAvdeccEntitiesDataStore)target.EntitiesController).GetDiscoveredAvdeccEntities().GetEnumerator();
        nextBlock = 130;
    }

    /// <summary>
    /// Maps this file-read error case to IncompatibleEntityModelVersion and goes to the shared
    /// block 282.
    /// </summary>
    private static EntityLoadErrorType SetIncompatibleEntityModelVersionType(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref EntityLoadErrorType error, AnsFileReadError readError)
    {
        error = EntityLoadErrorType.IncompatibleEntityModelVersion;
        nextBlock = 282;
        return default;
    }

    /// <summary>
    /// A pass-through step in the pending-operation event routine that jumps to block 103. The key
    /// enumerator and the event being built are left as they are.
    /// </summary>
    private static PendingOperationStateEvent SkipPendingOperationStep(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref PendingOperationStateEvent stateEvent, ref IEnumerator<ulong> enumerator, ref ulong key, 
        IEnumerable<ulong> currentState)
    {
        nextBlock = 103;
        return default;
    }

    /// <summary>
    /// Adds one output audio-cluster index to the entity dump. Unlike the input variant, it stages
    /// the value in current1. Another index gives -2 + 55 = 53, which repeats the add; an exhausted
    /// set gives 55.
    /// </summary>
    private static void AddOutputAudioClusterIndex(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref HashSet<ushort>.Enumerator enumerator, ref ushort current, ref ushort current1, IPreloadEntityPreview preview, 
        DumpNetworkEntity dumpNetworkEntity)
    {
        ushort current2 = enumerator.Current;
        current1 = current2;
        dumpNetworkEntity.OutputAudioClustersIndexes.Add(current1);
        nextBlock = ((enumerator.MoveNext() ? 1 : 0) * -2) + 55;
    }

    /// <summary>
    /// Advances the audio-unit dictionary enumerator while entity details are built. Another entry
    /// gives -2 + 164 = 162; an exhausted dictionary gives 164.
    /// </summary>
    private static EntityDetails MoveNextAudioUnit(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref object o, ref EntityDetails entityDetails, ref Dictionary<ushort, IAvbInterface>.Enumerator enumerator, 
        ref KeyValuePair<ushort,IAvbInterface> current, ref ushort key, ref IAvbInterface value, ref ushort key1, ref IAvbInterface value1, ref Dictionary<ushort,IConfiguration>.Enumerator enumerator1, ref KeyValuePair<ushort,IConfiguration> current1, 
        ref IConfiguration value2, ref ushort key2, ref IConfiguration value3, ref Dictionary<ushort,IAudioUnit>.Enumerator enumerator2, ref KeyValuePair<ushort,IAudioUnit> current2, ref IAudioUnit value4, ref ushort key3, ref IAudioUnit value5, 
        IAvdeccEntity avdeccEntity, ControllerService target)
    {
        nextBlock = ((enumerator2.MoveNext() ? 1 : 0) * -2) + 164;
        return default;
    }

    /// <summary>
    /// Sets the gRPC leader state to IsOneOfAleader in clockDomainLeaderState2, not in grpcValue,
    /// and meets SetGlobalLeaderState at block 189.
    /// </summary>
    private static ClockDomainState SetOneOfLeadersState(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref ClockDomainState grpcValue, 
        ref ClockDomainState clockDomainLeaderState, ref Model.ClockDomainLeaderState clockDomainLeaderState1, ref ClockDomainLeaderState clockDomainLeaderState2, 
        ref Model.ClockDomainState modelValue)
    {
        ClockDomainLeaderState clockDomainLeaderState3 = ClockDomainLeaderState.IsOneOfAleader;
        clockDomainLeaderState2 = clockDomainLeaderState3;
        nextBlock = 189;
        return default;
    }

    /// <summary>
    /// Disposes only enumerator1, the redundant-index HashSet enumerator, and leaves the loop with
    /// exitCode 3. The dictionary enumerator is not disposed by this step.
    /// </summary>
    private static void DisposeRedundantInputEnumerator(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref Dictionary<ushort,PreloadEntityInputStreamInfo>.Enumerator enumerator, 
        ref KeyValuePair<ushort,PreloadEntityInputStreamInfo> current, ref ushort current1, 
        ref PreloadEntityInputStreamInfo streamInfo, ref ushort current2, ref PreloadEntityInputStreamInfo streamInfo1, ref DumpStreamInputInfo dumpStreamInputInfo, ref HashSet<ushort>.Enumerator enumerator1, 
            ref ushort current3, IPreloadEntityPreview preview, DumpNetworkEntity dumpNetworkEntity)
    {
        enumerator1.Dispose();
        exitCode = 3;
    }

    /// <summary>
    /// Maps this upgrade-progress case to StartError and goes to block 119, which SetUploadingState
    /// also reaches.
    /// </summary>
    private static FirmwareUpgradeState SetStartErrorState(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref FirmwareUpgradeState state, FirmwareUpgradeProgressState progressState)
    {
        state = FirmwareUpgradeState.StartError;
        nextBlock = 119;
        return default;
    }

    /// <summary>
    /// A pass-through step in the output-stream dump routine that jumps to block 67 with every
    /// enumerator and partial dump left unchanged.
    /// </summary>
    private static void SkipOutputStreamStep(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref Dictionary<ushort,PreloadEntityOutputStreamInfo>.Enumerator enumerator, 
        ref KeyValuePair<ushort,PreloadEntityOutputStreamInfo> current, ref ushort current1, ref PreloadEntityOutputStreamInfo streamInfo, ref ushort current2, ref PreloadEntityOutputStreamInfo streamInfo1, 
        ref DumpStreamOutputInfo outputInfo, ref HashSet<ushort>.Enumerator enumerator1, ref ushort current3, IPreloadEntityPreview preview, DumpNetworkEntity dumpNetworkEntity)
    {
        nextBlock = 67;
    }

    /// <summary>
    /// Disposes the talker-stream enumerator and sets exitCode to 1 so the step loop returns the response
    /// built so far.
    /// </summary>
    private static LoadNetworkEntitiesResponse DisposeTalkerStreamEnumerator(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref LoadNetworkEntitiesResponse response, ref IEnumerator<IPreloadEntityPreview> enumerator, 
        ref IPreloadEntityPreview preview, ref DumpNetworkEntity entity, ref Dictionary<ushort,PreloadTalkerStream>.Enumerator enumerator1, ref KeyValuePair<ushort,PreloadTalkerStream> current, 
        ref ushort current1, ref PreloadTalkerStream preloadTalkerStream, ref ushort current2, ref PreloadTalkerStream preloadTalkerStream1, PreloadEntitiesResult preloadEntitiesResult)
    {
        enumerator1.Dispose();
        exitCode = 1;
        return response;
    }

    /// <summary>
    /// Sets the gRPC leader state to IsGlobalLeader and goes to block 189, the same place the
    /// one-of-leaders case goes.
    /// </summary>
    private static ClockDomainState SetGlobalLeaderState(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref ClockDomainState grpcValue, 
        ref ClockDomainState clockDomainLeaderState, ref Model.ClockDomainLeaderState clockDomainLeaderState1, ref ClockDomainLeaderState clockDomainLeaderState2, 
        ref Model.ClockDomainState modelValue)
    {
        ClockDomainLeaderState clockDomainLeaderState3 = ClockDomainLeaderState.IsGlobalLeader;
        clockDomainLeaderState2 = clockDomainLeaderState3;
        nextBlock = 189;
        return default;
    }

    /// <summary>
    /// Disposes the discovered-entities enumerator and sets exitCode to 4 to end the replay.
    /// </summary>
    private static void DisposeDiscoveredEntityEnumerator(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref IEnumerator<IAvdeccEntity> enumerator, ref IAvdeccEntity avdeccEntity, 
        ControllerService target, ObserverContext<EntityDiscoverEvent> context)
    {
        enumerator.Dispose();
        exitCode = 4;
    }

    /// <summary>
    /// Maps this upgrade-progress case to Uploading and goes to the shared block 119.
    /// </summary>
    private static FirmwareUpgradeState SetUploadingState(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref FirmwareUpgradeState firmwareUpgradeState, FirmwareUpgradeProgressState progressState)
    {
        firmwareUpgradeState = FirmwareUpgradeState.Uploading;
        nextBlock = 119;
        return default;
    }

    /// <summary>
    /// Maps this file-read error case to Incomplete and goes to the shared block 282.
    /// </summary>
    private static EntityLoadErrorType SetIncompleteType(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref EntityLoadErrorType error, AnsFileReadError readError)
    {
        error = EntityLoadErrorType.Incomplete;
        nextBlock = 282;
        return default;
    }

    /// <summary>
    /// Branches on whether a key enumerator exists. A non-null enumerator gives 0 + 106 = 106, and
    /// null gives 1 + 106 = 107, so the null case never calls MoveNext.
    /// </summary>
    private static PendingOperationStateEvent SelectPendingOperationKeysBlock(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref PendingOperationStateEvent stateEvent, ref IEnumerator<ulong> enumerator, ref ulong key,
        IEnumerable<ulong> currentState)
    {
        nextBlock = enumerator is not null ? 0 : 1;
        nextBlock += 106;
        return default;
    }

    /// <summary>
    /// Disposes the configuration dictionary enumerator and leaves the loop with exitCode 3. It
    /// returns entityDetails in the state it has reached so far.
    /// </summary>
    private static EntityDetails DisposeConfigurationEnumerator(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref object o, ref EntityDetails entityDetails, ref Dictionary<ushort, IAvbInterface>.Enumerator enumerator,
        ref KeyValuePair<ushort,IAvbInterface> current, ref ushort key, ref IAvbInterface value, ref ushort key1, ref IAvbInterface value1, ref Dictionary<ushort,IConfiguration>.Enumerator enumerator1, 
        ref KeyValuePair<ushort,IConfiguration> current1, ref IConfiguration value2, ref ushort key2, 
        ref IConfiguration value3, ref Dictionary<ushort,IAudioUnit>.Enumerator enumerator2, ref KeyValuePair<ushort,IAudioUnit> current2, ref IAudioUnit value4, ref ushort key3, ref IAudioUnit value5, IAvdeccEntity avdeccEntity, 
        ControllerService target)
    {
        enumerator1.Dispose();
        exitCode = 3;
        return entityDetails;
    }

    /// <summary>
    /// Advances the input-cluster HashSet enumerator without adding anything. More elements give
    /// 47, and an exhausted set gives 49, which matches AddInputAudioClusterIndex.
    /// </summary>
    private static void MoveNextInputAudioClusterIndex(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref HashSet<ushort>.Enumerator enumerator, ref ushort current, ref ushort current1, IPreloadEntityPreview preview,
        DumpNetworkEntity dumpNetworkEntity)
    {
        nextBlock = ((enumerator.MoveNext() ? 1 : 0) * -2) + 49;
    }

    /// <summary>
    /// Builds the pending-operation state event from only the keys of CurrentState and sends it to
    /// every subscribed observer, then ends with exitCode 0. The values in CurrentState are not
    /// passed on.
    /// </summary>
    private static void PublishPendingOperationStateChange(ref int nextBlock, ref int exitCode, ref int handlerBlock, ControllerService target,
        PendingOperationStateChangeEvent updatedEventArgs)
    {
        target._pendingOperationStatePublisher.NotifyObservers(target.GetPendingOperationStateEvent(updatedEventArgs.CurrentState.Keys));
        exitCode = 0;
    }
}
