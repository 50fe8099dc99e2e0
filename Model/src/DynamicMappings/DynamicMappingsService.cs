/*
 * Keeps per-entity sets of dynamic input and output channel mappings, filled from events raised by
 * two adapters, and re-raises each change as InputMappingsUpdated or OutputMappingsUpdated. Start
 * subscribes to both adapters before asking them to listen, and Stop stops listening, unsubscribes
 * and empties both caches, so a restarted service begins with no mappings. The add, remove and set
 * methods only convert and forward DTOs to the adapters and leave the local caches untouched;
 * those change in the event handlers. Lookups for unknown entities yield an empty set rather than
 * null.
 */
using Communication.Dto.DynamicMappings;
using Communication.Interfaces.DynamicMappings;
using Model.Analytics;
using Model.Controller;
using Model.Utils;


namespace Model.DynamicMappings;

public class DynamicMappingsService : IDynamicMappingsService, IStartableService
{
    /// <summary>
    /// Keyed by target entity; a key is added only by an event carrying a TargetId, while
    /// untargeted events overwrite only keys already present.
    /// </summary>
    private readonly Dictionary<EntityId, HashSet<ChannelMapping>> _dynamicInputMappings = new();
    private readonly Dictionary<EntityId, HashSet<ChannelMapping>> _dynamicOutputMappings = new();
    private readonly IDynamicInputMappingsAdapter _dynamicInputMappingsAdapter;
    private readonly IDynamicOutputMappingsAdapter _dynamicOutputMappingsAdapter;
    private readonly IAnalyticsService _countlyInfoService;

    public DynamicMappingsService(IDynamicInputMappingsAdapter dynamicInputMappingsAdapter,
        IDynamicOutputMappingsAdapter dynamicOutputMappingsAdapter, IAnalyticsService countlyInfoService)
    {
        _dynamicInputMappingsAdapter = dynamicInputMappingsAdapter;
        _dynamicOutputMappingsAdapter = dynamicOutputMappingsAdapter;
        _countlyInfoService = countlyInfoService;
    }

    public event EventHandler<DynamicMappingsUpdatedEventArgs>? InputMappingsUpdated;
    public event EventHandler<DynamicMappingsUpdatedEventArgs>? OutputMappingsUpdated;

    public IDictionary<EntityId, HashSet<ChannelMapping>> InputMappings => _dynamicInputMappings;

    public IDictionary<EntityId, HashSet<ChannelMapping>> OutputMappings => _dynamicOutputMappings;

    /// <summary>
    /// Handlers are attached before listening starts, so events from the first moment of listening
    /// reach them.
    /// </summary>
    public void Start() {
        _dynamicInputMappingsAdapter.EventReceived += DynamicInputMappingsEventReceived;
        _dynamicOutputMappingsAdapter.EventReceived += DynamicOutputMappingsEventReceived;
        _dynamicInputMappingsAdapter.StartListeningAndReportException();
        _dynamicOutputMappingsAdapter.StartListeningAndReportException();
    }

    /// <summary>
    /// After this both caches are empty, so every lookup returns an empty set until the service is
    /// started again and new events arrive.
    /// </summary>
    public void Stop() {
        _dynamicInputMappingsAdapter.StopListening();
        _dynamicOutputMappingsAdapter.StopListening();
        _dynamicInputMappingsAdapter.EventReceived -= DynamicInputMappingsEventReceived;
        _dynamicOutputMappingsAdapter.EventReceived -= DynamicOutputMappingsEventReceived;
        _dynamicInputMappings.Clear();
        _dynamicOutputMappings.Clear();
    }

    /// <summary>
    /// Entity ids go to the adapter as raw ulongs and mappings as DTOs; the returned task is the
    /// adapter's own.
    /// </summary>
    public Task AddDynamicInputMappings(IEnumerable<EntityId> instanceIds, IEnumerable<ChannelMapping> dynamicMappings) {
        return _dynamicInputMappingsAdapter.AddInputDynamicMappings(
            dynamicMappings.Select(m => m.ToDto()),
            instanceIds.AsUlongs()
        );
    }

    public Task RemoveDynamicInputMappings(IEnumerable<EntityId> instanceIds, IEnumerable<ChannelMapping> dynamicMappings) {
        return _dynamicInputMappingsAdapter.RemoveInputDynamicMappings(
            dynamicMappings.Select(m => m.ToDto()),
            instanceIds.AsUlongs()
        );
    }

    public IReadOnlySet<ChannelMapping> GetDynamicInputMappings(EntityId entityId) {
        _dynamicInputMappings.TryGetValue(entityId, out var mappingsSet);
        // On a miss a new empty set is returned without being stored; on a hit the stored set
        // itself is returned, and later events replace it with a new set rather than changing it.
        return mappingsSet ?? new HashSet<ChannelMapping>();
    }

    public bool HasInputMapping(EntityId entityId, ChannelMapping mapping) =>
        GetDynamicInputMappings(entityId).Contains(mapping);

    /// <summary>
    /// The analytics report is made before the adapter call, so it happens even if that call fails.
    /// </summary>
    public Task SetDynamicOutputMappings(EntityId talkerId, IEnumerable<ChannelMapping> outputMappings) {
        _countlyInfoService.ReportEditTalkerMappings();
        return _dynamicOutputMappingsAdapter.SetDynamicMappings(
            talkerId.Value,
            outputMappings.Select(m => m.ToDto())
        );
    }

    public IReadOnlySet<ChannelMapping> GetDynamicOutputMappings(EntityId entityId) {
        _dynamicOutputMappings.TryGetValue(entityId, out var mappingsSet);
        return mappingsSet ?? new HashSet<ChannelMapping>();
    }

    public bool HasOutputMapping(EntityId entityId, ChannelMapping mapping) =>
        GetDynamicOutputMappings(entityId).Contains(mapping);

    private void DynamicInputMappingsEventReceived(object? sender, DynamicInputMappingsReceivedEventArgs eventArgs) {
        // A TargetId means the update is for one entity; without it the mappings apply to every
        // entity already in the input cache.
        if (eventArgs.TargetId != null) {
            var target = new EntityId((ulong)eventArgs.TargetId);
            var mappings = eventArgs.Mappings
                .Select(DtoToChannelMapping)
                .ToHashSet();
            _dynamicInputMappings[target] = mappings;
            // The cache is written first, so both New sets describe state after this update, and
            // ChangedMappings is the whole received set, not a difference.
            var args = new DynamicMappingsUpdatedEventArgs(target, mappings, GetDynamicInputMappings(target), GetDynamicOutputMappings(target));
            InputMappingsUpdated?.Invoke(this, args);
            return;
        }
        var allMappings = CreateFloatingDataMappings(eventArgs.Mappings);
        // A snapshot of the keys is taken because the loop writes values back into the same
        // dictionary; with an empty cache nothing changes and no event is raised.
        foreach (var entityId in _dynamicInputMappings.Keys.ToList()) {
            // Every known entity receives the same set instance, so they all share one object.
            _dynamicInputMappings[entityId] = allMappings;
            var args = new DynamicMappingsUpdatedEventArgs(entityId, allMappings, GetDynamicInputMappings(entityId), GetDynamicOutputMappings(entityId));
            InputMappingsUpdated?.Invoke(this, args);
        }
    }

    private void DynamicOutputMappingsEventReceived(object? sender,
        DynamicOutputMappingsReceivedEventArgs eventArgs) {
        // Mirrors the input handler, using ProvidedMappings and the output cache.
        if (eventArgs.TargetId != null) {
            var target = new EntityId((ulong)eventArgs.TargetId);
            var mappings = eventArgs.ProvidedMappings
                .Select(DtoToChannelMapping)
                .ToHashSet();
            _dynamicOutputMappings[target] = mappings;
            var args = new DynamicMappingsUpdatedEventArgs(target, mappings, GetDynamicInputMappings(target), GetDynamicOutputMappings(target));
            OutputMappingsUpdated?.Invoke(this, args);
            return;
        }
        var allMappings = CreateFloatingDataMappings(eventArgs.ProvidedMappings);
        foreach (var entityId in _dynamicOutputMappings.Keys.ToList()) {
            _dynamicOutputMappings[entityId] = allMappings;
            var args = new DynamicMappingsUpdatedEventArgs(entityId, allMappings, GetDynamicInputMappings(entityId), GetDynamicOutputMappings(entityId));
            OutputMappingsUpdated?.Invoke(this, args);
        }
    }

    private HashSet<ChannelMapping> CreateFloatingDataMappings(IEnumerable<DynamicMappingsDto> floatingMappings) =>
        floatingMappings
            .Select(m => DtoToChannelMapping(m))
            .ToHashSet();

    /// <summary>
    /// Set membership and the HasInputMapping and HasOutputMapping checks rely on ChannelMapping's
    /// own equality.
    /// </summary>
    private ChannelMapping DtoToChannelMapping(DynamicMappingsDto dto) {
        return new ChannelMapping(dto.StreamIndex, dto.StreamChannel, dto.ClusterIndex);
    }
}
