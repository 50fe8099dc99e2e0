/*
 * Holds step functions for several ControllerService routines that run as block-numbered state
 * machines. The routines cover entity details, clock sources and domains, file read errors,
 * network entity loading, output stream dumps, stream binding and discovery. Each step receives
 * its routine's locals by reference, so values and struct enumerators set by one step stay visible
 * to the next, and steps of one routine share a single parameter list. A step picks its successor
 * by writing nextBlock, or ends the routine by setting exitCode and returning the result. On a
 * failure path it sets handlerBlock together with exitCode, and steps that only route return
 * default, which carries no result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf.WellKnownTypes;
using ControllerServiceGrpc = ElleLio.GRPC.Controller;
using Grpc.AspNetCore.Server;
using Grpc.Core;
using System.Linq;

using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;

using Grpc.Core.Interceptors;
using System.Collections.Generic;
using ElleLio.GRPC;
namespace ControllerGrpc.grpc;

internal partial class ControllerService : ControllerServiceGrpc.ControllerBase, IGrpcService
{
    /// <summary>
    /// Loads the current output stream entry into the routine's locals, starts the walk over its
    /// redundant stream indexes and continues at block 61. It reads Current without advancing, so a
    /// prior MoveNext on outputEnumerator must have returned true, or Current holds no entry.
    /// </summary>
    private static void ReadOutputStreamInfo(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref Dictionary<ushort, PreloadEntityOutputStreamInfo>.Enumerator outputEnumerator, ref KeyValuePair<ushort, PreloadEntityOutputStreamInfo> outputPair, ref ushort streamIndex, ref PreloadEntityOutputStreamInfo output, ref ushort currentStreamIndex, ref PreloadEntityOutputStreamInfo currentOutput, ref DumpStreamOutputInfo outputInfo, ref HashSet<ushort>.Enumerator redundantEnumerator, ref ushort redundantStreamIndex, IPreloadEntityPreview preview, DumpNetworkEntity result)
    {
        var currentPair = outputEnumerator.Current;
        outputPair = currentPair;
        // After these copies, both streamIndex/output and currentStreamIndex/currentOutput hold
        // the same pair, so later steps may read either set.
        outputPair.Deconstruct(out streamIndex, out output);
        var index = streamIndex;
        currentStreamIndex = index;
        var info = output;
        currentOutput = info;
        // Only the format and the AVB interface index are copied here; the redundant indexes are
        // left to the enumerator started below.
        DumpStreamOutputInfo dumpInfo = new()
        {
            CurrentFormat = currentOutput.CurrentFormat,
            AvbInterfaceIndex = currentOutput.AvbInterfaceIndex
        };
        outputInfo = dumpInfo;
        // HashSet enumerators are structs, so keeping this one in the by-ref local preserves its
        // position across steps, where a copy would not see later advances.
        var enumerator = currentOutput.RedundantStreamIndexes.GetEnumerator();
        redundantEnumerator = enumerator;
        nextBlock = 61;
    }

    /// <summary>
    /// One of the read-error mapping steps. It stores the mapped type and joins the other mapping
    /// steps, which also continue at block 282.
    /// </summary>
    private static EntityLoadErrorType SetNoErrorType(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref EntityLoadErrorType type, AnsFileReadError readError)
    {
        type = EntityLoadErrorType.NoError;
        nextBlock = 282;
        return default;
    }

    /// <summary>
    /// Routing-only step that changes no locals and continues at block 157.
    /// </summary>
    private static EntityDetails SkipEntityDetailsFirst(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref object request, ref EntityDetails details, ref Dictionary<ushort, IAvbInterface>.Enumerator avbInterfaceEnumerator, ref KeyValuePair<ushort, IAvbInterface> avbInterfacePair, ref ushort avbInterfaceKey, ref IAvbInterface avbInterfaceValue, ref ushort avbInterfaceIndex, ref IAvbInterface avbInterface, ref Dictionary<ushort, IConfiguration>.Enumerator configurationEnumerator, ref KeyValuePair<ushort, IConfiguration> configurationPair, ref IConfiguration currentConfiguration, ref ushort configurationIndex, ref IConfiguration configuration, ref Dictionary<ushort, IAudioUnit>.Enumerator audioUnitEnumerator, ref KeyValuePair<ushort, IAudioUnit> audioUnitPair, ref IAudioUnit currentAudioUnit, ref ushort audioUnitIndex, ref IAudioUnit audioUnit, IAvdeccEntity entity, ControllerService target)
    {
        nextBlock = 157;
        return default;
    }

    /// <summary>
    /// Builds the service definition by binding target's handlers through the generated Controller
    /// binder. exitCode 0 ends the routine with that definition as its result.
    /// </summary>
    private static ServerServiceDefinition BindServiceDefinition(ref int nextBlock, ref int exitCode, ref int handlerBlock, ControllerService target)
    {
        ServerServiceDefinition definition = ControllerServiceGrpc.BindService(target);
        exitCode = 0;
        return definition;
    }

    /// <summary>
    /// Only the gRPC leader state is written here; state, current and the model values pass
    /// unchanged to block 189.
    /// </summary>
    private static ElleLio.GRPC.ClockDomainState SetCanBeLeaderState(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref ElleLio.GRPC.ClockDomainState state, ref ElleLio.GRPC.ClockDomainState current, ref ControllerServiceModel.Datastore.Model.ClockDomainLeaderState modelLeaderState, ref ElleLio.GRPC.ClockDomainLeaderState leaderState, ref ControllerServiceModel.Datastore.Model.ClockDomainState modelState)
    {
        leaderState = ElleLio.GRPC.ClockDomainLeaderState.CanBeAleader;
        nextBlock = 189;
        return default;
    }

    /// <summary>
    /// Mapping step for duplicate entity IDs; it converges on block 282 like the other mapping
    /// steps.
    /// </summary>
    private static EntityLoadErrorType SetDuplicateEntityIdType(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref EntityLoadErrorType type, AnsFileReadError readError)
    {
        type = EntityLoadErrorType.DuplicateEntityId;
        nextBlock = 282;
        return default;
    }

    /// <summary>
    /// The assignment requires entity.AudioUnits to be a Dictionary&lt;ushort, IAudioUnit&gt;. The
    /// fresh enumerator sits before the first entry, so Current holds no unit until a MoveNext
    /// returns true.
    /// </summary>
    private static EntityDetails BeginAudioUnitEnumeration(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref object request, ref EntityDetails details, ref Dictionary<ushort, IAvbInterface>.Enumerator avbInterfaceEnumerator, ref KeyValuePair<ushort, IAvbInterface> avbInterfacePair, ref ushort avbInterfaceKey, ref IAvbInterface avbInterfaceValue, ref ushort avbInterfaceIndex, ref IAvbInterface avbInterface, ref Dictionary<ushort, IConfiguration>.Enumerator configurationEnumerator, ref KeyValuePair<ushort, IConfiguration> configurationPair, ref IConfiguration currentConfiguration, ref ushort configurationIndex, ref IConfiguration configuration, ref Dictionary<ushort, IAudioUnit>.Enumerator audioUnitEnumerator, ref KeyValuePair<ushort, IAudioUnit> audioUnitPair, ref IAudioUnit currentAudioUnit, ref ushort audioUnitIndex, ref IAudioUnit audioUnit, IAvdeccEntity entity, ControllerService target)
    {
        var enumerator = entity.AudioUnits.GetEnumerator();
        audioUnitEnumerator = enumerator;
        nextBlock = 161;
        return default;
    }

    /// <summary>
    /// Routing-only step that changes no locals and continues at block 163.
    /// </summary>
    private static EntityDetails SkipEntityDetailsSecond(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref object request, ref EntityDetails details, ref Dictionary<ushort, IAvbInterface>.Enumerator avbInterfaceEnumerator, ref KeyValuePair<ushort, IAvbInterface> avbInterfacePair, ref ushort avbInterfaceKey, ref IAvbInterface avbInterfaceValue, ref ushort avbInterfaceIndex, ref IAvbInterface avbInterface, ref Dictionary<ushort, IConfiguration>.Enumerator configurationEnumerator, ref KeyValuePair<ushort, IConfiguration> configurationPair, ref IConfiguration currentConfiguration, ref ushort configurationIndex, ref IConfiguration configuration, ref Dictionary<ushort, IAudioUnit>.Enumerator audioUnitEnumerator, ref KeyValuePair<ushort, IAudioUnit> audioUnitPair, ref IAudioUnit currentAudioUnit, ref ushort audioUnitIndex, ref IAudioUnit audioUnit, IAvdeccEntity entity, ControllerService target)
    {
        nextBlock = 163;
        return default;
    }

    /// <summary>
    /// Routing-only step that changes no locals and continues at block 151.
    /// </summary>
    private static EntityDetails SkipEntityDetailsThird(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref object request, ref EntityDetails details, ref Dictionary<ushort, IAvbInterface>.Enumerator avbInterfaceEnumerator, ref KeyValuePair<ushort, IAvbInterface> avbInterfacePair, ref ushort avbInterfaceKey, ref IAvbInterface avbInterfaceValue, ref ushort avbInterfaceIndex, ref IAvbInterface avbInterface, ref Dictionary<ushort, IConfiguration>.Enumerator configurationEnumerator, ref KeyValuePair<ushort, IConfiguration> configurationPair, ref IConfiguration currentConfiguration, ref ushort configurationIndex, ref IConfiguration configuration, ref Dictionary<ushort, IAudioUnit>.Enumerator audioUnitEnumerator, ref KeyValuePair<ushort, IAudioUnit> audioUnitPair, ref IAudioUnit currentAudioUnit, ref ushort audioUnitIndex, ref IAudioUnit audioUnit, IAvdeccEntity entity, ControllerService target)
    {
        nextBlock = 151;
        return default;
    }

    /// <summary>
    /// True leaves the next BindStreamRequest in Current for block 14. False means the sequence is
    /// exhausted and goes to 16, which is also where an empty request list lands on the first call.
    /// </summary>
    private static Task<BindStreamsResponse> MoveNextBindStreamRequest(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref IEnumerator<BindStreamRequest> requestEnumerator, ref object currentRequest, ControllerService target, BindStreamsRequest request)
    {
        nextBlock = requestEnumerator.MoveNext() ? 14 : 16;
        return default;
    }

    /// <summary>
    /// Ends the entity discovery routine with exitCode 0 and no other state change.
    /// </summary>
    private static void ExitEntityDiscovery(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref IEnumerator<IAvdeccEntity> entityEnumerator, ref IAvdeccEntity currentEntity, ControllerService target, ObserverContext<EntityDiscoverEvent> observerContext)
    {
        exitCode = 0;
    }

    /// <summary>
    /// Ends the controller discovery routine with exitCode 3, unlike the 0 used by
    /// ExitEntityDiscovery.
    /// </summary>
    private static void ExitControllerDiscovery(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref IEnumerator<AvdeccController> controllerEnumerator, ref AvdeccController currentController, ControllerService target, ObserverContext<RemoteControllerDiscoverEvent> observerContext)
    {
        exitCode = 3;
    }

    /// <summary>
    /// Loop-continue step for the cluster indexes. It returns to block 48 without touching
    /// clusterIndexEnumerator, so the enumerator keeps its position.
    /// </summary>
    private static void ContinueInputAudioClusterIndexes(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref HashSet<ushort>.Enumerator clusterIndexEnumerator, ref ushort inputClusterIndex, ref ushort outputClusterIndex, IPreloadEntityPreview preview, DumpNetworkEntity dump)
    {
        nextBlock = 48;
    }

    /// <summary>
    /// Ends the error mapping by returning whatever type the mapping steps stored, with exitCode 0
    /// marking it as the result.
    /// </summary>
    private static EntityLoadErrorType ReturnLoadErrorType(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref EntityLoadErrorType type, AnsFileReadError readError)
    {
        EntityLoadErrorType result = type;
        exitCode = 0;
        return result;
    }

    /// <summary>
    /// Branches on Milan conformance: NotSupported goes to block 167 and any other value goes to 168.
    /// </summary>
    private static EntityDetails SelectMilanVersionBlock(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref object request, ref EntityDetails details, ref Dictionary<ushort, IAvbInterface>.Enumerator avbInterfaceEnumerator, ref KeyValuePair<ushort, IAvbInterface> avbInterfacePair, ref ushort avbInterfaceKey, ref IAvbInterface avbInterfaceValue, ref ushort avbInterfaceIndex, ref IAvbInterface avbInterface, ref Dictionary<ushort, IConfiguration>.Enumerator configurationEnumerator, ref KeyValuePair<ushort, IConfiguration> configurationPair, ref IConfiguration currentConfiguration, ref ushort configurationIndex, ref IConfiguration configuration, ref Dictionary<ushort, IAudioUnit>.Enumerator audioUnitEnumerator, ref KeyValuePair<ushort, IAudioUnit> audioUnitPair, ref IAudioUnit currentAudioUnit, ref ushort audioUnitIndex, ref IAudioUnit audioUnit, IAvdeccEntity entity, ControllerService target)
    {
        nextBlock = (entity.Milan == MilanConformance.NotSupported ? 0 : 1) + 167;
        return default;
    }

    /// <summary>
    /// Mapping step for access denied; it converges on block 282 like the other mapping steps.
    /// </summary>
    private static EntityLoadErrorType SetAccessDeniedType(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref EntityLoadErrorType type, AnsFileReadError readError)
    {
        type = EntityLoadErrorType.AccessDenied;
        nextBlock = 282;
        return default;
    }

    /// <summary>
    /// A type test picks the branch. An ExternalClockSource yields 0 + 232 = 232, and any other
    /// IClockSource, including null, yields 233.
    /// </summary>
    private static ElleLio.GRPC.ClockSource SelectClockSourceTypeBlock(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref ElleLio.GRPC.ClockSource protoClockSource, ref StreamClockSource streamClockSource, ref StreamAudioSource audioSource, IClockSource clockSource)
    {
        nextBlock = (clockSource is ExternalClockSource ? 0 : 1) + 232;
        return default;
    }

    /// <summary>
    /// Each error value up to 13 gets its own block, so value 5 gives 283 + 5 = 288. The cast to
    /// uint turns negative values into large ones, so -1 and anything above 13 both take offset 14,
    /// which is block 297.
    /// </summary>
    private static EntityLoadErrorType SelectReadErrorBlock(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref EntityLoadErrorType type, AnsFileReadError readError)
    {
        int value = (int)readError;
        nextBlock = ((uint)value > 13u ? 14 : value) + 283;
        return default;
    }

    /// <summary>
    /// Only the type is written; the other fields of protoClockSource are left as they are for
    /// block 238.
    /// </summary>
    private static ElleLio.GRPC.ClockSource SetInternalClockSourceType(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref ElleLio.GRPC.ClockSource protoClockSource, ref StreamClockSource streamClockSource, ref StreamAudioSource audioSource, IClockSource clockSource)
    {
        protoClockSource.Type = ClockSourceType.Internal;
        nextBlock = 238;
        return default;
    }

    /// <summary>
    /// Failure path for the output stream walk. Instead of choosing nextBlock, it records handler
    /// block 70 with exitCode 6 and leaves the enumerators as they stand.
    /// </summary>
    private static void HandleOutputStreamFailure(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref Dictionary<ushort, PreloadEntityOutputStreamInfo>.Enumerator outputEnumerator, ref KeyValuePair<ushort, PreloadEntityOutputStreamInfo> outputPair, ref ushort streamIndex, ref PreloadEntityOutputStreamInfo output, ref ushort currentStreamIndex, ref PreloadEntityOutputStreamInfo currentOutput, ref DumpStreamOutputInfo outputInfo, ref HashSet<ushort>.Enumerator redundantEnumerator, ref ushort redundantStreamIndex, IPreloadEntityPreview preview, DumpNetworkEntity result)
    {
        exitCode = 6;
        handlerBlock = 70;
    }

    /// <summary>
    /// True goes to 241 with Current set to the next controller. False goes to 243, which is also
    /// taken at once when there are no controllers.
    /// </summary>
    private static void MoveNextConnectedController(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref IEnumerator<AvdeccController> controllerEnumerator, ref AvdeccController currentController, ControllerService target, ObserverContext<RemoteControllerDiscoverEvent> observerContext)
    {
        nextBlock = controllerEnumerator.MoveNext() ? 241 : 243;
    }

    /// <summary>
    /// Loop-continue step for the output streams; it goes back to block 63 with every enumerator
    /// position kept.
    /// </summary>
    private static void ContinueOutputStreams(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref Dictionary<ushort, PreloadEntityOutputStreamInfo>.Enumerator outputEnumerator, ref KeyValuePair<ushort, PreloadEntityOutputStreamInfo> outputPair, ref ushort streamIndex, ref PreloadEntityOutputStreamInfo output, ref ushort currentStreamIndex, ref PreloadEntityOutputStreamInfo currentOutput, ref DumpStreamOutputInfo outputInfo, ref HashSet<ushort>.Enumerator redundantEnumerator, ref ushort redundantStreamIndex, IPreloadEntityPreview preview, DumpNetworkEntity result)
    {
        nextBlock = 63;
    }

    /// <summary>
    /// Loop-continue step for the bind requests; it goes to block 15 without advancing
    /// requestEnumerator.
    /// </summary>
    private static Task<BindStreamsResponse> ContinueBindStreams(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref IEnumerator<BindStreamRequest> requestEnumerator, ref object currentRequest, ControllerService target, BindStreamsRequest request)
    {
        nextBlock = 15;
        return default;
    }

    /// <summary>
    /// The as cast yields null instead of throwing when the pending operations store doesn't
    /// implement IManualPendigOperationDataStore. A matching store continues at 92 with dataStore
    /// set, and any other store goes to 93.
    /// </summary>
    private static Task<SimulatePendingOperationsResponse> SelectPendingOperationsStoreBlock(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref IManualPendigOperationDataStore? dataStore, ControllerService target, SimulatePendingOperationsRequest request)
    {
        dataStore = target._controllerManager.PendingOperationsDataStore as IManualPendigOperationDataStore;
        nextBlock = (dataStore != null ? 0 : 1) + 92;
        return default;
    }

    /// <summary>
    /// Loop-continue step for entity discovery; it goes to block 134 and leaves entityEnumerator
    /// where it is.
    /// </summary>
    private static void ContinueEntityDiscovery(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref IEnumerator<IAvdeccEntity> entityEnumerator, ref IAvdeccEntity currentEntity, ControllerService target, ObserverContext<EntityDiscoverEvent> observerContext)
    {
        nextBlock = 134;
    }

    /// <summary>
    /// Failure path for loading network entities. It records handler block 44 with exitCode 3,
    /// while the response and the preview and talker enumerators keep their values.
    /// </summary>
    private static LoadNetworkEntitiesResponse HandleLoadNetworkEntitiesFailure(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref LoadNetworkEntitiesResponse response, ref IEnumerator<IPreloadEntityPreview> previewEnumerator, ref IPreloadEntityPreview virtualEntity, ref DumpNetworkEntity result, ref Dictionary<ushort, PreloadTalkerStream>.Enumerator talkerEnumerator, ref KeyValuePair<ushort, PreloadTalkerStream> talkerPair, ref ushort talkerKey, ref PreloadTalkerStream talkerValue, ref ushort talkerIndex, ref PreloadTalkerStream talkerStream, PreloadEntitiesResult preloadResult)
    {
        exitCode = 3;
        handlerBlock = 44;
        return default;
    }

    /// <summary>
    /// Ends the load routine with exitCode 1 and returns default rather than the response local.
    /// </summary>
    private static LoadNetworkEntitiesResponse ExitLoadNetworkEntities(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref LoadNetworkEntitiesResponse response, ref IEnumerator<IPreloadEntityPreview> previewEnumerator, ref IPreloadEntityPreview virtualEntity, ref DumpNetworkEntity result, ref Dictionary<ushort, PreloadTalkerStream>.Enumerator talkerEnumerator, ref KeyValuePair<ushort, PreloadTalkerStream> talkerPair, ref ushort talkerKey, ref PreloadTalkerStream talkerValue, ref ushort talkerIndex, ref PreloadTalkerStream talkerStream, PreloadEntitiesResult preloadResult)
    {
        exitCode = 1;
        return default;
    }

    /// <summary>
    /// Loop-continue step for the clock sources of a domain; it goes to block 225 with
    /// clockSourceEnumerator unchanged.
    /// </summary>
    private static ElleLio.GRPC.ClockDomain ContinueClockDomain(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref ElleLio.GRPC.ClockDomain domain, ref List<IClockSource>.Enumerator clockSourceEnumerator, ref IClockSource currentClockSource, ControllerServiceModel.Datastore.Model.ClockDomain modelDomain, ControllerService target)
    {
        nextBlock = 225;
        return default;
    }

    /// <summary>
    /// Any.Pack stores the online event's type name beside its bytes, and Type = EntityOnline tells
    /// a reader which message to unpack. The whole event is built in this single step, with
    /// exitCode 0 making discoverEvent the result.
    /// </summary>
    private static EntityDiscoverEvent BuildEntityOnlineEvent(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref ElleLio.GRPC.EntityOnlineEvent @event, IAvdeccEntity entity, ControllerService target)
    {
        @event = new ElleLio.GRPC.EntityOnlineEvent()
        {
            EntityId = entity.EntityId,
            Details = target.BuildEntityDetails(entity)
        };
        EntityDiscoverEvent discoverEvent = new()
        {
            Type = EntityDiscoverEventType.EntityOnline,
            Event = Any.Pack(@event)
        };
        exitCode = 0;
        return discoverEvent;
    }

    /// <summary>
    /// Each ushort redundant index is widened to uint, since protobuf has no 16-bit integer type,
    /// so indexes {1, 3} become [1u, 3u]. Collection initializers on repeated fields append every
    /// element of the given sequence.
    /// </summary>
    private static ElleLio.GRPC.Stream BuildStream(ref int nextBlock, ref int exitCode, ref int handlerBlock, IAvdeccStream stream)
    {
        ElleLio.GRPC.Stream result = new ElleLio.GRPC.Stream() { Index = stream.Index, AvbInterface = stream.AvbInterfaceIndex, DefaultName = stream.DefaultName, SignalingSupported = stream.SignalingSupported, RedundantStreams = { stream.RedundantStreamIndexes.Select(i => (uint)i) }, StreamFormats = { stream.Formats } };
        exitCode = 0;
        return result;
    }

    /// <summary>
    /// Finally step for the sample-rate loop: disposes the struct List enumerator and sets exitCode 6
    /// to leave the protected region.
    /// </summary>
    private static ElleLio.GRPC.AudioUnit DisposeSampleRateEnumerator(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref ElleLio.GRPC.AudioUnit unit, ref List<uint>.Enumerator sampleRateEnumerator, ref uint sampleRate, IAudioUnit audioUnit)
    {
        // The enumerator arrives by ref, so Dispose acts on the same struct the loop advanced and
        // not on a copy.
        sampleRateEnumerator.Dispose();
        exitCode = 6;
        return default;
    }

    private static EntityDetails MoveNextAvbInterface(ref int nextBlock, ref int exitCode, ref int handlerBlock, Exception exception, ref object request, ref EntityDetails details, ref Dictionary<ushort, IAvbInterface>.Enumerator avbInterfaceEnumerator, ref KeyValuePair<ushort, IAvbInterface> avbInterfacePair, ref ushort avbInterfaceKey, ref IAvbInterface avbInterfaceValue, ref ushort avbInterfaceIndex, ref IAvbInterface avbInterface, ref Dictionary<ushort, IConfiguration>.Enumerator configurationEnumerator, ref KeyValuePair<ushort, IConfiguration> configurationPair, ref IConfiguration currentConfiguration, ref ushort configurationIndex, ref IConfiguration configuration, ref Dictionary<ushort, IAudioUnit>.Enumerator audioUnitEnumerator, ref KeyValuePair<ushort, IAudioUnit> audioUnitPair, ref IAudioUnit currentAudioUnit, ref ushort audioUnitIndex, ref IAudioUnit audioUnit, IAvdeccEntity entity, ControllerService target)
    {
        // True goes to 150 with the next interface in Current; false goes to 152, at once if the
        // entity has no AVB interfaces.
        nextBlock = avbInterfaceEnumerator.MoveNext() ? 150 : 152;
        return default;
    }

    /// <summary>
    /// Final step of the firmware state mapping; it returns protoState as it stands, with exitCode
    /// 0 marking it as the result.
    /// </summary>
    private static ElleLio.GRPC.FirmwareUpgradeState ReturnFirmwareUpgradeState(ref int nextBlock, ref int exitCode, ref int handlerBlock, ref ElleLio.GRPC.FirmwareUpgradeState protoState, ControllerServiceModel.FirmwareUpgradeProgressState state)
    {
        ElleLio.GRPC.FirmwareUpgradeState result = protoState;
        exitCode = 0;
        return result;
    }
}
