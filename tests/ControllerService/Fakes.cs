/*
 * Lets the redundant controller be exercised without a network. FakeEntitiesController keeps
 * discovered entities in a dictionary. It raises discovery, offline, connection and
 * pending-operation events only when a test calls Discover, Lose, Connect or
 * RaisePendingOperation, and it turns every command it receives into one text line in Commands.
 * RecordingAutomationLayer stores each configuration passed to SetEntityConfiguration so a test
 * can inspect it afterwards. EmptyStreamInfoDataStore answers every query with an empty
 * collection. Events no test needs use empty add and remove accessors, and members no test reaches
 * throw NotSupportedException, so an unexpected call surfaces as an exception.
 */
using System.Collections.ObjectModel;
using ControllerService;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.MessageCenter;

namespace Tests.ControllerService;

/// <summary>
/// Test double for the controller of one network interface that DrasaZa provides in the program: it
/// sees the entities it is given, records the commands it receives and raises the connection
/// events of its provider on demand.
/// </summary>
internal sealed class FakeEntitiesController(ushort progId) : IAvdeccEntitiesController, IAvdeccConnectionsProvider, IPendingOperationProvider
{
    /// <summary>
    /// Keyed by entity ID, so discovering the same ID again replaces the stored entity instead of
    /// adding a second one; the three getters below read only this dictionary.
    /// </summary>
    private readonly Dictionary<ulong, IAvdeccEntity> _entities = new();

    /// <summary>
    /// One line per command, in call order, with entity IDs in uppercase hexadecimal and no prefix:
    /// SetName on 0xB with "stage left" records "SetName B stage left". Tests compare against these
    /// exact strings.
    /// </summary>
    public List<string> Commands { get; } = new();

    public void Discover(IAvdeccEntity entity)
    {
        // The entity is stored before EntityDiscovered is raised, so a handler that calls
        // GetEntity or GetDiscoveredAvdeccEntities already finds it.
        _entities[entity.EntityId] = entity;
        // Raised even for an ID that is already known, which lets a test show that an entity seen
        // on two interfaces is reported upward only once.
        EntityDiscovered?.Invoke(this, entity);
    }

    public void Lose(ulong entityId)
    {
        // The ID is not checked: removing an unknown ID leaves the dictionary unchanged, and
        // EntityOffline is still raised.
        _entities.Remove(entityId);
        EntityOffline?.Invoke(this, new EntityOfflineEventArgs(entityId, false));
    }

    /// <summary>
    /// Always reports an audio connection. The fake keeps no list of connections, so only a
    /// subscriber to InputStreamConnected, such as a connections data store, remembers it.
    /// </summary>
    public void Connect(ulong listener, ushort listenerStream, ulong talker, ushort talkerStream) =>
        InputStreamConnected?.Invoke(this, new ConnectedEvent(listener, listenerStream, talker, talkerStream, AvdeccConnectionType.Audio));

    /// <summary>
    /// Raises the event for any entity and operation name, without any matching command having been
    /// sent.
    /// </summary>
    public void RaisePendingOperation(ulong entityId, string name, PendingOperationState state) =>
        PendingOperationStateChanged?.Invoke(this, new PendingOperationEvent(entityId, name, state));

    public event EventHandler<IAvdeccEntity>? EntityDiscovered;
    public event EventHandler<EntityOfflineEventArgs>? EntityOffline;
    /// <summary>
    /// Empty accessors accept and drop handlers, so this fake never raises these events.
    /// </summary>
    public event EventHandler<EntityUpdatedEventArgs>? EntityUpdated { add { } remove { } }
    public event EventHandler<AvdeccControllerEventArgs>? RemoteControllerOnline { add { } remove { } }
    public event EventHandler<AvdeccControllerEventArgs>? RemoteControllerOffline { add { } remove { } }
    public event EventHandler<OnlineStatusChangedEventArgs>? OnlineStatusChanged { add { } remove { } }
    public event EventHandler<ConnectedEvent>? InputStreamConnected;
    public event EventHandler<DisconnectedEvent>? InputStreamDisconnected { add { } remove { } }
    public event EventHandler<PendingOperationEvent>? PendingOperationStateChanged;

    /// <summary>
    /// No remote controllers are ever reported; each call wraps a new empty dictionary.
    /// </summary>
    public ReadOnlyDictionary<ulong, AvdeccController> GetRemoteControllers() => new(new Dictionary<ulong, AvdeccController>());
    /// <summary>
    /// ToList copies the values, so the returned collection is a snapshot that later Discover or
    /// Lose calls do not change.
    /// </summary>
    public ReadOnlyCollection<IAvdeccEntity> GetDiscoveredAvdeccEntities() => _entities.Values.ToList().AsReadOnly();
    /// <summary>
    /// Returns null for an ID that was never discovered or has been lost.
    /// </summary>
    public IAvdeccEntity? GetEntity(ulong entityId) => _entities.GetValueOrDefault(entityId);

    /// <summary>
    /// Only SetOnline and SetOffline change this flag. The interface ID passed to SetOnline is
    /// ignored.
    /// </summary>
    public bool IsOnline { get; private set; }
    public void SetOnline(string interfaceId) => IsOnline = true;
    public void SetOffline() => IsOnline = false;

    /// <summary>
    /// Reports Offline whatever IsOnline says.
    /// </summary>
    public ControllerInterface ControllerInterface => ControllerInterface.Offline;
    public ushort ProgId => progId;
    /// <summary>
    /// The controller entity ID is progId widened to ulong, so fakes built with 1 and 2 have
    /// controller IDs 1 and 2.
    /// </summary>
    public ulong ControllerEntityId => progId;

    /// <summary>
    /// Commands only record. None of them changes a stored entity, so after SetName a test must
    /// read Commands, not the entity's Name.
    /// </summary>
    public void SetName(ulong entityId, string name) => Commands.Add($"SetName {entityId:X} {name}");
    /// <summary>
    /// Lock and Unlock always report success.
    /// </summary>
    public bool Lock(ulong entityId) { Commands.Add($"Lock {entityId:X}"); return true; }
    public bool Unlock(ulong entityId) { Commands.Add($"Unlock {entityId:X}"); return true; }
    /// <summary>
    /// Only the entity is recorded; the duration is dropped.
    /// </summary>
    public void Identify(ulong entityId, long durationMS) => Commands.Add($"Identify {entityId:X}");
    public void SetInputStreamName(ulong entityId, ushort streamIndex, string name) => Commands.Add($"SetInputStreamName {entityId:X} {streamIndex} {name}");
    public void SetOutputStreamName(ulong entityId, ushort streamIndex, string name) => Commands.Add($"SetOutputStreamName {entityId:X} {streamIndex} {name}");
    public void SetInputAudioClusterName(ulong entityId, ushort clusterIndex, string newName) => Commands.Add($"SetInputAudioClusterName {entityId:X} {clusterIndex} {newName}");
    public void SetOutputAudioClusterName(ulong entityId, ushort clusterIndex, string newName) => Commands.Add($"SetOutputAudioClusterName {entityId:X} {clusterIndex} {newName}");
    /// <summary>
    /// Loading or exporting virtual entities always throws.
    /// </summary>
    public VirtualEntityLoadResult LoadVirtualEntities(string path, bool binary) => throw new NotSupportedException();
    public bool LoadVirtualEntity(string path, bool binary) => throw new NotSupportedException();
    public void LoadEntityFromEntityModelFile(string fileName, ushort numberOfEntities, string entityName, uint configurationIndex, uint? startIndex) => throw new NotSupportedException();
    public void UnloadVirtualEntity(ulong entityId) => Commands.Add($"UnloadVirtualEntity {entityId:X}");
    public bool ExportFullNetworkState(string path, bool binary) => throw new NotSupportedException();
    public void SetClockSource(ulong entityId, ushort clockDomainIndex, ushort clockSourceIndex) => Commands.Add($"SetClockSource {entityId:X} {clockDomainIndex} {clockSourceIndex}");
    public void SetConfiguration(ulong entityId, ushort configurationIndex) => Commands.Add($"SetConfiguration {entityId:X} {configurationIndex}");
    /// <summary>
    /// Records the call and reports that no connections were unbound. waitForUnbind is ignored.
    /// </summary>
    public IEnumerable<IAvdeccConnection> UnbindAllStreams(ulong entityId, bool waitForUnbind = true) { Commands.Add($"UnbindAllStreams {entityId:X}"); return []; }
    public void SetAudioUnitSamplingRate(ulong entityId, ushort audioUnitIndex, uint samplingRate) => Commands.Add($"SetAudioUnitSamplingRate {entityId:X} {audioUnitIndex} {samplingRate}");
    /// <summary>
    /// The format value is left out of the recorded line, so two calls that differ only in format
    /// record the same text.
    /// </summary>
    public void SetOutputStreamFormat(ulong entityId, ushort index, ulong streamFormat) => Commands.Add($"SetOutputStreamFormat {entityId:X} {index}");
    public void SetInputStreamFormat(ulong entityId, ushort index, ulong streamFormat) => Commands.Add($"SetInputStreamFormat {entityId:X} {index}");

    /// <summary>
    /// The fake is its own connection provider and pending-operation provider, so events raised by
    /// Connect and RaisePendingOperation reach whoever subscribes through these two properties.
    /// </summary>
    public IAvdeccConnectionsProvider ConnectionProvider => this;
    /// <summary>
    /// The data stores and info providers in between throw on access.
    /// </summary>
    public IChannelMappingsDataStore ChannelMappingsDataStore => throw new NotSupportedException();
    public IAvdeccStreamInfoProvider StreamInfoProvider => throw new NotSupportedException();
    public IAudioClusterDataStore AudioClusterDataStore => throw new NotSupportedException();
    public IAvdeccCountersDataStore CountersDataStore => throw new NotSupportedException();
    public IAvbInterfaceInfoProvider AvbInterfaceInfoProvider => throw new NotSupportedException();
    public IPendingOperationProvider PendingOperationProvider => this;

    /// <summary>
    /// Not marked async, so the exception is thrown synchronously instead of being returned as a
    /// faulted Task.
    /// </summary>
    public Task PerformFirmwareUpgrade(ulong entityId, FirmwareUpgradeMemoryObject descriptor, byte[] bytes, IProgress<FirmwareUpgradeProgressData> progressHandle, CancellationToken cancellationToken = default) => throw new NotSupportedException();
    public void Reboot(ulong entityId) => Commands.Add($"Reboot {entityId:X}");
    public void SetSystemId(ulong entityId, ulong newId, string newName) => Commands.Add($"SetSystemId {entityId:X} {newId:X} {newName}");
    public void SimulateLostUnsolicited(IAvdeccEntity entity) => throw new NotSupportedException();
    public void Dispose() { }
}

/// <summary>
/// Test double for the automation layer of DrasaZa: it keeps the configurations it is asked to apply.
/// </summary>
internal sealed class RecordingAutomationLayer : IAutomationLayer
{
    /// <summary>
    /// One entry per SetEntityConfiguration call, in call order. Each entry holds the entity ID,
    /// the configuration and the related-entity list as passed, which is null when none was given.
    /// </summary>
    public List<(ulong EntityId, IEntityConfiguration Configuration, List<ulong>? Related)> Applied { get; } = new();

    public event EventHandler<PendingOperationEvent>? PendingOperationStateChanged { add { } remove { } }
    public event EventHandler<EntityConfigurationStatusChanged>? EntityConfigurationStatusChanged { add { } remove { } }
    public event EventHandler<EntityConfigurationBlockedEvent>? EntityConfigurationBlockedStateChanged { add { } remove { } }

    /// <summary>
    /// Only records: no entity is changed and the callback is never invoked, so Applied is the only
    /// observable effect.
    /// </summary>
    public void SetEntityConfiguration(ulong entityId, IEntityConfiguration configuration, List<ulong>? relatedEntities = null, Action? callback = null) =>
        Applied.Add((entityId, configuration, relatedEntities));

    /// <summary>
    /// Reset, controller registration and debug logging are accepted and ignored.
    /// </summary>
    public void ResetEntityConfiguration(ulong entityId) { }
    /// <summary>
    /// Preloading always throws.
    /// </summary>
    public PreloadEntitiesResult PreloadEntities(string tempPath) => throw new NotSupportedException();
    public void AddController(IAvdeccEntitiesController controller) { }
    public void RemoveController(IAvdeccEntitiesController controller) { }
    public void SetDebugLogger(IMessageCenterDebugLogger debugLogger) { }
    public void Dispose() { }
}

/// <summary>
/// Stream info of entities whose streams have no name nor format yet.
/// </summary>
internal sealed class EmptyStreamInfoDataStore : IAvdeccStreamInfoDataStore
{
    /// <summary>
    /// Every event uses empty accessors, so no stream change is ever reported.
    /// </summary>
    public event EventHandler<ulong>? EntityOnline { add { } remove { } }
    public event EventHandler<EntityOfflineEventArgs>? EntityOffline { add { } remove { } }
    public event EventHandler<StreamNameChangedEvent>? InputStreamNameChanged { add { } remove { } }
    public event EventHandler<StreamNameChangedEvent>? OutputStreamNameChanged { add { } remove { } }
    public event EventHandler<StreamCurrentFormatChangedEvent>? InputStreamFormatChanged { add { } remove { } }
    public event EventHandler<StreamCurrentFormatChangedEvent>? OutputStreamFormatChanged { add { } remove { } }
    public event EventHandler<StreamInputDynamicInfoChangedEvent>? InputStreamDynamicInfoChanged { add { } remove { } }
    public event EventHandler<StreamOutputDynamicInfoChangedEvent>? OutputStreamDynamicInfoChanged { add { } remove { } }
    public event EventHandler<StreamMsrpLatencyErrorChangedEvent>? InputStreamMSRPErrorChanged { add { } remove { } }
    public event EventHandler<StreamOutputSignalingInfoChangedEvent>? StreamOutputSignalingInfoChanged { add { } remove { } }
    /// <summary>
    /// Each getter builds a new empty collection for any entity ID, known or not, so callers see
    /// streams with no names, formats, dynamic info, MSRP errors or signaling.
    /// </summary>
    public IDictionary<ushort, string> GetInputStreamNames(ulong entityId) => new Dictionary<ushort, string>();
    public IDictionary<ushort, string> GetOutputStreamNames(ulong entityId) => new Dictionary<ushort, string>();
    public IDictionary<ushort, StreamInputDynamicInfo> GetInputStreamDynamicInfo(ulong entityId) => new Dictionary<ushort, StreamInputDynamicInfo>();
    public IDictionary<ushort, StreamOutputDynamicInfo> GetOutputStreamDynamicInfo(ulong entityId) => new Dictionary<ushort, StreamOutputDynamicInfo>();
    /// <summary>
    /// No entity IDs are ever listed.
    /// </summary>
    public ICollection<ulong> GetEntityIds() => new List<ulong>();
    public IDictionary<ushort, ulong> GetInputStreamFormats(ulong entityId) => new Dictionary<ushort, ulong>();
    public IDictionary<ushort, ulong> GetOutputStreamFormats(ulong entityId) => new Dictionary<ushort, ulong>();
    public IDictionary<ushort, bool> GetInputStreamMSRPErrors(ulong entityId) => new Dictionary<ushort, bool>();
    public IDictionary<ushort, IReadOnlyDictionary<ushort, bool>> GetOutputStreamSignaling(ulong entityId) => new Dictionary<ushort, IReadOnlyDictionary<ushort, bool>>();
}
