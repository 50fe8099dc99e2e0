/*
 * Declares the asynchronous commands a client uses to drive controller entities: loading, dumping
 * and applying saved network state, firmware upgrade, stream binding, channel connections,
 * clocking, naming and virtual entities. Entities are addressed by ulong ids throughout, and
 * discovery events arrive through the base adapter's EntityDiscoveryEventReceivedEventArgs.
 */
using Communication.Dto.Controller;
using Communication.Dto.DynamicMappings;
using Communication.Dto.StreamConnection;

namespace Communication.Interfaces.Controller;

/// <summary>
///     Adapter of the Controller service: commands to the entities, and the entity discovery events.
/// </summary>
public interface IControllerAdapter : IBaseAdapter<EntityDiscoveryEventReceivedEventArgs>
{
    /// <summary>Reads a saved network state and returns the entities that it holds.</summary>
    Task<List<PreloadEntityDto>> LoadNetworkEntities(byte[] bytes, CancellationToken cancellationToken = default);

    /// <summary>Applies a saved network state onto the entities, saved entity id to present entity id.</summary>
    Task ApplyNetworkConfigurations(byte[] bytes, Dictionary<ulong, ulong> entityIdToConfiguration);

    /// <summary>Dumps the state of the network entities.</summary>
    Task<byte[]> DumpNetworkEntitiesAsync(bool binary, CancellationToken cancellationToken);

    /// <summary>
    /// Progress is reported through progressHandler; the returned task only signals completion or
    /// failure.
    /// </summary>
    Task UpgradeFirmware(ulong entityId, byte[] bytes, CancellationToken cancellationToken, IProgress<FirmwareUpdateProgressData> progressHandler);

    Task Identify(uint durationMs, ulong entityId);

    /// <summary>
    /// resetName selects whether names are reset along with the rest of the entity state.
    /// </summary>
    Task ResetEntityState(IEnumerable<ulong> entityIdList, bool resetName);

    /// <summary>
    /// Takes the listeners together with their stream connections, channel mappings and a
    /// uint-keyed map of formats for unconnected streams, all in one call.
    /// </summary>
    Task SetListenersState(
        IEnumerable<ulong> listeners,
        IEnumerable<StreamConnectionIdDto> streamConnections,
        IEnumerable<DynamicMappingsDto> channelMappings,
        IReadOnlyDictionary<uint, ulong> notConnectedStreamFormats);

    Task CreateChannelConnections(ulong talkerEntityId, IEnumerable<ulong> listenerEntityIds, IDictionary<uint, uint> listenerClusterToTalkerClusterConnections);

    Task RemoveChannelConnections(IEnumerable<ulong> listenerEntityIds, IEnumerable<uint> clusterIndexes);

    Task BindStreams(List<StreamConnectionIdDto> connections);

    /// <summary>
    /// Each entry is keyed by a ulong id and lists the ushort stream indexes to unbind.
    /// </summary>
    Task UnbindStreams(Dictionary<ulong, List<ushort>> streamIdentifiers);

    /// <summary>
    /// Binds one talker stream, chosen by talkerStreamIndex, to several listeners at once.
    /// </summary>
    Task BindFirstCommonStreamOfListeners(IEnumerable<ulong> listenersEntityId, ulong talkerEntityId, ushort talkerStreamIndex);

    Task UnbindStream(ulong listenerEntityId, ushort listenerStreamIndex);

    Task RequestExclusiveAccess(ulong entityId);

    Task ReleaseExclusiveAccess(ulong entityId);

    Task SelectConfiguration(ulong entityId, uint configurationIndex);

    Task SetSamplingRate(uint samplingRate, IEnumerable<ulong> entityIdList);

    /// <summary>
    /// One reference entity and one frequency are applied to the whole followersEntityId set.
    /// </summary>
    Task SelectClockDomainReference(ulong referenceEntityId, ClockDomainReferenceFrequency freq, IEnumerable<ulong> followersEntityId);

    Task SelectClockSource(ulong entityId, ushort clockDomainIndex, ushort clockSourceIndex);

    Task SetEntityName(ulong entityId, string newName);

    /// <summary>
    /// startIndex is nullable, so a caller may leave the starting index unset.
    /// </summary>
    Task LoadVirtualEntityModel(byte[] bytes, uint numberOfDevices, uint configurationIndex, uint? startIndex, string name);

    Task<List<PreloadEntityDto>> LoadVirtualEntities(byte[] bytes, CancellationToken cancellationToken = default);

    Task UnloadVirtualEntities(bool unbindAllStreams, IEnumerable<ulong> entityIdList);
}
