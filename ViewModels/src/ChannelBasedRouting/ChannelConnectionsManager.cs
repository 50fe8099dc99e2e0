/*
 * Takes a set of routing items and one new item, decides what kind of connection they form, and
 * reports it as a ChannelOperationResult with all candidate pairs, the valid pairs and any discard
 * reason or message. ProcessOperation is the entry point. It calls HandleOperation, which refuses
 * empty or mixed-type selections, sends channel-to-channel requests to a mapping check and passes
 * everything else to HandleConnectionOperation. The private async helpers then apply connections
 * through the injected services: the redundant-connections service for cluster links, the
 * channel-based routing service for device-level channel connections, and the dynamic mappings
 * service for output mappings.
 */
using ViewModels.RawView.Canvases;
using Model.Controller;
using Model.DynamicMappings;
using Model.StreamInfo;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting;

public partial class ChannelConnectionsManager : IChannelConnectionsManager
{

    #region Private fields

    private readonly IDynamicMappingsService _dynamicMappingsService;
    private readonly IControllerService _controllerService;
    private readonly IChannelBasedRoutingService _channelBasedRoutingService;
    private readonly IRedundantConnectionsService _redundantConnectionsService;
    private readonly IChannelRoutingViewModel _channelRoutingViewModel;

    // This is declarative impementation of supported connection types.
    private static readonly Dictionary<(Type SourceType, Type TargetType), ChannelBasedRoutingConnectionType>
        _connectionTypeMap = new()
        {
            { (typeof(MultitalkerCollapsableChannel),typeof(MultilistenerCluster)), ChannelBasedRoutingConnectionType.ChannelToCluster },
            { (typeof(MultideviceCluster),typeof(MultitalkerCluster)), ChannelBasedRoutingConnectionType.ClusterToCluster },
            { (typeof(MultideviceCluster),typeof(MultitalkerCollapsableChannel)), ChannelBasedRoutingConnectionType.ClusterToChannel },
            { (typeof(MultitalkerCollapsableStream),typeof(MultilistenerCollapsableStream)), ChannelBasedRoutingConnectionType.StreamToStream },
        };
    #endregion

    #region Constructors

    // This is only for unit tests.
    internal ChannelConnectionsManager()
    {
        // The null-forgiving assignments let the non-nullable fields compile with no services; on
        // an instance built this way, any method that reaches a service fails on the null field.
        _channelRoutingViewModel = null!;
        _controllerService = null!;
        _dynamicMappingsService = null!;
        _channelBasedRoutingService = null!;
    }

    /// <summary>
    /// Stores each injected dependency as given; no argument is checked for null here.
    /// </summary>
    public ChannelConnectionsManager(
        IChannelRoutingViewModel channelRoutingViewModel,
        IChannelBasedRoutingService channelBasedRoutingService,
        IDynamicMappingsService dynamicMappingsService,
        IControllerService controllerService,
        IRedundantConnectionsService redundantConnectionsService)
    {
        _redundantConnectionsService = redundantConnectionsService;
        _channelRoutingViewModel = channelRoutingViewModel;
        _channelBasedRoutingService = channelBasedRoutingService;
        _dynamicMappingsService = dynamicMappingsService;
        _controllerService = controllerService;
    }
    #endregion

    /// <summary>
    /// Never returns null: when HandleOperation gives null (no items, or items of more than one
    /// runtime type), an UnsupportedInputData result with connection type None and empty pair
    /// arrays is returned instead.
    /// </summary>
    public ChannelOperationResult ProcessOperation(
        IEnumerable<IRoutingItem> items, IRoutingItem newItem)
    {
        var result = HandleOperation(items, newItem);

        return result ?? new ChannelOperationResult
        {
            DiscardReason = OperationDiscardReason.UnsupportedInputData,
            AffectedConnectionType = ChannelBasedRoutingConnectionType.None,
            AllPairs = [],
            ValidPairs = []
        };
    }

    /// <summary>
    /// For each queued item, pairs the item with itself and with its collateral channels, records
    /// every pair, and keeps the item's pairs as valid only when all of them pass
    /// ValidateConnectionTypes. The manager is passed explicitly because the method is static.
    /// </summary>
    private static ChannelOperationResult CreateMultipleTypeResult(
        IEnumerable<IRoutingItem> items, IRoutingItem newItem, ChannelConnectionsManager channelConnectionsManager)
    {
        var allPairs = new List<RoutingItemPair>();
        var queue = new Queue<IRoutingItem>(items);
        var validPairs = new List<RoutingItemPair>();

        while (queue.Count != 0)
        {
            var item = queue.Dequeue();
            var affectedChannels = new List<IRoutingItem> { item };

            // SkipWhile drops talker channels until the one reference-equal to item, then item and
            // every channel after it are expanded with CollapseCollapsable. Example:
            // TalkerChannels [X, A, Y] with item A adds the collapsed items of A and Y; an item
            // not in TalkerChannels adds nothing.
            foreach (var collateralItem in
                     channelConnectionsManager._channelRoutingViewModel.TalkerChannels
                         .SkipWhile(i => !ReferenceEquals(i, item))
                         .SelectMany(i => i.CollapseCollapsable()))
                affectedChannels.Add(collateralItem);

            // pairs is a deferred query that is enumerated three times below; each pass yields the
            // same pairs because affectedChannels no longer changes.
            var pairs = affectedChannels.Select(target => new RoutingItemPair(item, target));
            allPairs.AddRange(pairs);

            // One failing pair skips the whole group for this item, though its pairs stay in
            // allPairs.
            if (!pairs.All(pair => channelConnectionsManager
                    .ValidateConnectionTypes(pair.Source.GetType(), pair.Target.GetType()))) continue;

            channelConnectionsManager
                .WriteDebugMemberInfo($"Connection supported: '{item.GetType()}'");

            validPairs.AddRange(pairs);
        }

        // DiscardReason is None even when validPairs ends up empty.
        return new ChannelOperationResult
        {
            AffectedConnectionType = ChannelBasedRoutingConnectionType.MultipleType,
            ValidPairs = validPairs.ToArray(),
            AllPairs = allPairs.ToArray(),
            DiscardReason = OperationDiscardReason.None
        };
    }

    /// <summary>
    /// Returns null for an empty selection or for mixed runtime types, for example two channels and
    /// one cluster. Otherwise only the first item's type and the new item's type decide the
    /// connection kind.
    /// </summary>
    private ChannelOperationResult? HandleOperation(
        IEnumerable<IRoutingItem> items, IRoutingItem newItem)
    {
        if (!items.Any() || items.DistinctBy(item => item.GetType()).Count() != 1)
            return null;

        var target = items.First();
        var sourceType = target.GetType();
        var targetType = newItem.GetType();

        var affectedConnectionType = ResolveAffectedConnectionType(
            sourceType, targetType);

        // The direct casts throw InvalidCastException unless both the first item and newItem are
        // MultitalkerCollapsableChannel; only the first item takes part in this branch.
        if (affectedConnectionType == ChannelBasedRoutingConnectionType.ChannelToChannel)
            return HandleChannelToChannelConnection(
                (MultitalkerCollapsableChannel)target,
                (MultitalkerCollapsableChannel)newItem,
                sourceType, targetType);

        return HandleConnectionOperation(items, newItem, sourceType, targetType, affectedConnectionType);
    }

    /// <summary>
    /// Builds one aggregated MultipleType result. It computes supportedConnection, lets the switch
    /// choose the validation message, and then fills DiscardReason and DiscardMessage from
    /// anyOperationSuccess and that message.
    /// </summary>
    internal virtual ChannelOperationResult HandleConnectionOperation(
        IEnumerable<IRoutingItem> items, IRoutingItem newItem, Type sourceType, Type targetType,
        ChannelBasedRoutingConnectionType affectedConnectionType)
    {
        var allPairs = new List<RoutingItemPair>();
        var queue = new Queue<IRoutingItem>(items);
        var validPairs = new List<RoutingItemPair>();
        var anyOperationSuccess = false;
        var firstValidOperationResult = (ChannelOperationResult?)null;

        var success = true;
        var validationMessage = "Unsupported connection operation.";

        // With success true and validationMessage non-null at this point, the first clause reduces
        // to CommandExists. The type checks receive (targetType, sourceType) in that order, and
        // both must fail for the result to be true.
        var supportedConnection
            = ((!success || validationMessage is not null)
               && CommandExists(newItem, targetType, sourceType))
              && (!ValidateConnectionTypes(targetType, sourceType)
                  && !IsSourceTypeAndTargetTypeValidForConnection(targetType, sourceType));

        // Guards are tried in order and the first match wins. Example: true, newItem not
        // collapsed, sources valid and a ChannelToCluster kind gives the channel-to-cluster
        // message. When true matches no guard, the initial "Unsupported connection operation."
        // stays.
        switch (supportedConnection)
        {
            case true when ResolveCollapsedState(newItem):
                validationMessage = $"{GetDynamicTypeName(sourceType)} uncollapse the route to " +
                                    "enable clean destination.";
                break;
            // The queue built from items is what the non-exclusive-source check inspects.
            case true when !ValidateNonExclusiveSources(queue):
                validationMessage =
                    "Operation is not supported by platform to avoid multiple individual sources in destination.";
                break;
            case true when affectedConnectionType == ChannelBasedRoutingConnectionType.ChannelToCluster:
                validationMessage =
                    "Channel to cluster mapping is not supported by platform to avoid multiple individual sources in destination.";
                break;
            case false:
                validationMessage = "Unsupported connection operation.";
                break;
        }

        // On success the message prefers validationMessage, then the first valid result's message.
        // Otherwise it prefers validationMessage, then one distinct "Invalid pair" line per pair
        // carrying a discard message, joined by newlines. Mappings are copied only on success.
        var aggregatedResult = new ChannelOperationResult
        {
            AffectedConnectionType = ChannelBasedRoutingConnectionType.MultipleType,
            ValidPairs = validPairs.ToArray(),
            AllPairs = allPairs.ToArray(),
            DiscardReason = anyOperationSuccess ? OperationDiscardReason.None : OperationDiscardReason.Unknown,
            DiscardMessage = anyOperationSuccess
                ? validationMessage ?? firstValidOperationResult?.DiscardMessage
                : validationMessage ?? string.Join(Environment.NewLine,
                    allPairs.Where(pair => pair.ChannelOperationResult?.DiscardMessage is not null)
                        .Select(pair =>
                            $"Invalid pair {GetDynamicTypeName(pair.Target.GetType())} '{GetChannelName(pair.Target)}'. Reason: {pair.ChannelOperationResult?.DiscardMessage}")
                        .Distinct()),
            AffectedMappings = anyOperationSuccess ? firstValidOperationResult?.AffectedMappings : null
        };

        return aggregatedResult;
    }

    private static ChannelOperationResult HandleChannelToChannelConnection(
        MultitalkerCollapsableChannel target,
        MultitalkerCollapsableChannel newItem, Type sourceType, Type targetType)
    {
        // Both mapping lists are read from each channel's own device for its source channel.
        var mappings = target.Device.GetMappings(target.SourceChannel, target.Device);
        var newMappings = newItem.Device.GetMappings(newItem.SourceChannel, newItem.Device);

        // The pair puts newItem as Source and the existing first item as Target, the reverse of
        // the naming used in HandleOperation.
        var pair = new RoutingItemPair(newItem, target);

        // The operation is valid only when the new channel has no mappings yet. Either way,
        // AffectedMappings lists the existing mappings first, then the new ones.
        if (newMappings.Count == 0)
        {
            return new ChannelOperationResult
            {
                ValidPairs = [pair],
                AllPairs = [pair],
                AffectedConnectionType = ChannelBasedRoutingConnectionType.ChannelToChannel,
                DiscardReason = OperationDiscardReason.None,
                AffectedMappings = mappings.Count == 0 ? newMappings : mappings.Concat(newMappings).ToArray()
            };
        }

        // In the rejected case the pair appears in AllPairs but not in ValidPairs, with reason
        // Unknown and the same combined AffectedMappings as the accepted case.
        return new ChannelOperationResult
        {
            ValidPairs = [],
            AllPairs = [pair],
            AffectedConnectionType = ChannelBasedRoutingConnectionType.ChannelToChannel,
            DiscardReason = OperationDiscardReason.Unknown,
            DiscardMessage =
                $"Not supported source channel for {GetDynamicTypeName(targetType)}.\n" +
                $"{GetDynamicTypeName(targetType)} support max one source channel of the same source cluster.\n" +
                $"There is already a source channel allocated to {GetDynamicTypeName(targetType)} defined in a group.\n" +
                $"Remove {GetDynamicTypeName(targetType)} from the group or try another {GetDynamicTypeName(targetType)}",
            AffectedMappings = mappings.Count == 0 ? newMappings : mappings.Concat(newMappings).ToArray()
        };
    }

    /// <summary>
    /// Returns true only for a non-empty sequence in which every Source is TSource and every Target
    /// is TTarget, and then outputs both cast lists in pair order. An empty input returns false
    /// with both outputs null.
    /// </summary>
    private static bool ValidatePairs<TSource, TTarget>(
        IEnumerable<RoutingItemPair> pairs,
        [NotNullWhen(true)] out IReadOnlyList<TSource>? pairsSources,
        [NotNullWhen(true)] out IReadOnlyList<TTarget>? pairsTargets)
        where TSource : IRoutingItem
        where TTarget : IRoutingItem
    {
        if (pairs.Any() && pairs.All(pair => pair.Source is TSource && pair.Target is TTarget))
        {
            pairsSources = [.. pairs.Select(pair => (TSource)pair.Source)];
            pairsTargets = [.. pairs.Select(pair => (TTarget)pair.Target)];
            return true;
        }

        pairsSources = null;
        pairsTargets = null;
        return false;
    }

    /// <summary>
    /// Gathers the entity ids of connected items, then turns each target into the source id of its
    /// matching module channel. It chooses between a device-level link from those ids and a direct
    /// cluster-to-stream link; both go through CreateConnectionsTypeA.
    /// </summary>
    private async Task ClusterToClusterChannelConnection(
        IEnumerable<IRoutingItem> connectedItems,
        IReadOnlyList<MultideviceCluster> sources, IReadOnlyList<MultitalkerStreamChannel> targets)
    {
        var connectedTargetEntityIds = connectedItems
            .Select(item => item.EntityId)
            .ToImmutableHashSet();

        var sourcesEntityIds = sources
            .Select(item => item.EntityId)
            .ToList();

        var targetDevicesEntityIds = new List<EntityId>();
        foreach (var target in targets)
        {
            // resolve target module
            var correspondingTarget = _channelRoutingViewModel.TalkerChannels
                .First(item => item.EntityId == target.EntityId) as MultitalkerModule;

            if (correspondingTarget is null)
            {
                WriteDebugMemberInfo($"Not supported connection.");
                continue;
            }

            // Indexes the module's first device at DeviceChannel directly; a null SourceEntityId
            // skips the target, so targetDevicesEntityIds can be shorter than targets.
            if (correspondingTarget
                .Devices[0]
                .Channels[correspondingTarget.DeviceChannel]
                .SourceEntityId is not { } sourceId)
            {
                WriteDebugMemberInfo($"Result pair not consisten");
                continue;
            }

            targetDevicesEntityIds.Add(sourceId);
        }

        // Deferred: the query runs when Any is called below. A source contributes the source ids
        // of its first device's first channel only if that channel's TargetEntityId is among the
        // connected ids.
        var sourcesDevicesEntityIds = sources.SelectMany(item => {
            if (connectedTargetEntityIds.Contains(item.Devices[0].Channels[0].TargetEntityId))
            {
                return item.Devices[0].Channels[0].SourceEntityIds;
            }

            return [];
        });

        // The device-level path is taken when any source device id is not connected, or when any
        // source yields source ids. Example: one of two source devices missing from connectedItems
        // selects it.
        if (
            !sources.SelectMany(source => source.Devices.Select(device => device.EntityId))
                .All(connectedTargetEntityIds.Contains) ||
            sourcesDevicesEntityIds.Any())
        {
            WriteDebugMemberInfo($"Trying to map barely single device. Other devices are not references.");

            await _redundantConnectionsService.CreateConnectionsTypeA(
                sourcesEntityIds, targetDevicesEntityIds);

            return;
        }

        WriteDebugMemberInfo($"Mapping streams connection.");

        await _redundantConnectionsService.CreateConnectionsTypeA(
            sources.Select(item => item.EntityId),
            targets.Select(item => item.EntityId));
    }

    /// <summary>
    /// Builds mappings for each zipped source and target pair, so the shorter list sets the count.
    /// It syncs them once per device of every cluster after the first, always onto the first
    /// cluster's first device, and then adds them there. Example: three clusters of two devices
    /// give four sync calls.
    /// </summary>
    private async Task ConnectClusterStreams(
        IEnumerable<IRoutingItem> connectedTargetItems, IReadOnlyList<MultitalkerCluster> sources,
        IReadOnlyList<MultitalkerStreamChannel> targets)
    {
        var mappings = new List<ChannelMapping>();

        foreach (var ((sourceModule, targetModule), index) in sources.Zip(targets).Select((pair, index) => (pair, index)))
            mappings.AddRange(
                GetMappings(targetModule, GetSafeMatchingDevice(sources, index)));

        var stateChildren = Task.CompletedTask;
        foreach (var cluster in sources.Skip(1))
        foreach (var connectedDevice in cluster.Devices)
            await SyncOutputMappings(
                sources[0].Devices[0].EntityId, mappings);
        await stateChildren;
        await AddOutputMappings(sources[0].Devices[0].EntityId, mappings);
    }

    /// <summary>
    /// Returns a new, empty list on each call; being internal virtual, a derived type in the
    /// assembly can replace it.
    /// </summary>
    internal virtual List<ChannelMapping> CreateStreamMappings(
        MultitalkerCollapsableStream target, MultitalkerCluster sourceCluster)
    {
        var mappings = new List<ChannelMapping>();

        return mappings;
    }

    /// <summary>
    /// Returns a new, empty list on each call, with the same override point as
    /// CreateStreamMappings.
    /// </summary>
    internal virtual List<ChannelMapping> CreateChannelMappings(
        MultideviceStreamChannel sourceChannel, CollapsableChannel targetChannel)
    {
        var mappings = new List<ChannelMapping>();

        return mappings;
    }

    /// <summary>
    /// The device and dictionary parameters are reassigned before use, so the values passed in have
    /// no effect. The target is the first talker cluster's first device and the sources are the
    /// first listener cluster's devices. ToDictionary throws ArgumentException if two listener
    /// clusters share an Index.
    /// </summary>
    private async Task ConnectClusters(
        IReadOnlyList<MultitalkerCluster> sources, IReadOnlyList<MultilistenerCluster> targets,
        ObservableDevice targetDevice, IReadOnlyList<ObservableDevice> sourceDevices,
        Dictionary<int, int> bandwidthImplicationsThatArentGettingSortedProperlyForWhatItsWorth)
    {
        ObservableDevice targetModuleDevice = sources[0].Devices[0];
        targetDevice = targetModuleDevice;

        sourceDevices = targets[0].Devices;

        // Each listener cluster index is a key, mapped to the talker cluster index it is paired
        // with, as the routing service expects.
        bandwidthImplicationsThatArentGettingSortedProperlyForWhatItsWorth = sources.Zip(targets)
            .Select(it => (it.Second.Index,
                it.First.Index))
            .ToDictionary(
                it => it.Item1,
                it => it.Item2);

        await _channelBasedRoutingService.CreateChannelConnections(targetModuleDevice.EntityId,
            sourceDevices.Select(it => it.EntityId), bandwidthImplicationsThatArentGettingSortedProperlyForWhatItsWorth
        );
    }

    /// <summary>
    /// Connects every device of source into the first device of target.
    /// </summary>
    private async Task ConnectClusters(
        MultideviceCluster target, MultideviceCluster source)
    {
        await CreateChannelConnections(
            target.Devices[0].EntityId,
            source.Devices.Select(it => it.EntityId));
    }

    /// <summary>
    /// Does nothing without targets. Otherwise it flattens the mappings of each zipped pair, using
    /// the source device that matches the pair's index, and merges them into targetDevice's output
    /// mappings.
    /// </summary>
    private async Task MapClusterStreams(
        IReadOnlyList<MultitalkerCluster> sources, IReadOnlyList<MultitalkerStreamChannel> targets,
        ObservableDevice targetDevice, List<ChannelMapping> newMappings, IEnumerable<RoutingItemPair> invalidPairs)
    {
        if (targets.Count == 0) return;

        newMappings = sources.Zip(targets).Select((item, index) =>
                GetMappings(item.Second, GetSafeMatchingDevice(sources, index)))
            .SelectMany(it => it).ToList();

        await AddOutputMappings(targetDevice.EntityId, newMappings);
    }

    /// <summary>
    /// Keys each routing-capable device of every target cluster to a list from
    /// GetClusterSupportedFormats, which is called once per device. A device seen twice keeps the
    /// last list.
    /// </summary>
    private Dictionary<ObservableDevice, List<StreamingFormat>> GetTargetSupportedFormats(
        IReadOnlyList<MultilistenerCluster> targets)
    {
        var targetSupportedFormatsDict = new Dictionary<ObservableDevice, List<StreamingFormat>>();
        foreach (var target in targets)
        foreach (var device in target.Devices)
            if (device.SupportsRouting)
                targetSupportedFormatsDict[device] = GetClusterSupportedFormats(target);
        return targetSupportedFormatsDict;
    }

    /// <summary>
    /// True when the formats common to all entries, after Cleanup, are not empty.
    /// </summary>
    private static bool HasCommonFormat(
        Dictionary<ObservableDevice, List<StreamingFormat>> targetSupportedFormatsDict, int singleFormat,
        int multipleFormat)
    {
        var targetSupportedFormats = GetCommonFormats(targetSupportedFormatsDict);
        targetSupportedFormats = targetSupportedFormats.Cleanup().ToList();

        if (targetSupportedFormats.Count == 0) return false;
        return true;
    }

    /// <summary>
    /// Integer division, so the result truncates: 48 gives 2, 96 gives 1, and anything above 128
    /// gives 0. An argument of zero throws DivideByZeroException.
    /// </summary>
    internal virtual int GetChannelCount(int chosenFormatSampleRate)
    {
        return 128 / chosenFormatSampleRate;
    }

    /// <summary>
    /// Returns a new, empty list; being internal virtual, a derived type in the assembly can
    /// replace it.
    /// </summary>
    internal virtual List<StreamingFormat> GetClusterSupportedFormats(MultilistenerCluster target)
    {
        return new List<StreamingFormat>();
    }

    /// <summary>
    /// Flattens every device's supported formats in order and keeps duplicates.
    /// </summary>
    private static List<StreamingFormat> GetDevicesSupportedFormats(IReadOnlyList<ObservableDevice> devices)
    {
        return devices.SelectMany(it => it.StreamFormatsSupportedByDevice).ToList();
    }

    /// <summary>
    /// The item always comes first, followed by its collapsed items when it is collapsable; any
    /// other item yields a one-element list.
    /// </summary>
    private static List<IRoutingItem> ExpandRoutingItem(IRoutingItem initialRoutingItem)
    {
        List<IRoutingItem> invalidTargets = [];
        invalidTargets.Add(initialRoutingItem);

        if (initialRoutingItem is ICollapsableRoutingItem collapsableRoutingItem)
            invalidTargets.AddRange(collapsableRoutingItem.CollapseCollapsable());

        return invalidTargets;
    }

    /// <summary>
    /// Passes the call through unchanged to the channel-based routing service.
    /// </summary>
    private async Task CreateChannelConnections(
        EntityId targetDeviceEntityId,
        IEnumerable<EntityId> sourceDevicesEntityIds)
    {
        await _channelBasedRoutingService.CreateChannelConnections(targetDeviceEntityId, sourceDevicesEntityIds);
    }

    /// <summary>
    /// Drops every existing mapping that EqualCore matches to a new one, then appends all new
    /// mappings, so equal entries are replaced rather than duplicated. Example: existing [A, B] and
    /// new [B2, C], with B matching B2, store [A, B2, C]. ToList runs the filter before the write.
    /// </summary>
    private async Task AddOutputMappings(EntityId moduleDeviceEntityId, List<ChannelMapping> newMappings)
    {
        var existingMappings = _dynamicMappingsService.GetDynamicOutputMappings(moduleDeviceEntityId)
            .Where(it => !newMappings.Any(mapping => EqualCore(it, mapping)));
        var mappings = existingMappings.ToList();
        mappings.AddRange(newMappings);
        await _dynamicMappingsService.SetDynamicOutputMappings(moduleDeviceEntityId, mappings);
    }
}
