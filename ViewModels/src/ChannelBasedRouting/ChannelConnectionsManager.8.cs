/*
 * Four private async helpers clear routing state for collapsed listener or talker groups. Three of
 * them send every device id of a listener cluster to a service, either removing those devices'
 * dynamic input mappings or removing channel connections at the cluster's index. The fourth
 * rewrites a talker's output mappings without the ones that target the talker itself. Each awaits
 * its service call and then returns an executed result with empty pair arrays, both collapsable
 * flags false and its own connection type.
 */
using Model;
using Model.Controller;
using Model.DynamicMappings;
using NLog;
using ViewModels.CommonObservables;

namespace ViewModels.ChannelBasedRouting;

public partial class ChannelConnectionsManager : IChannelConnectionsManager
{
    /// <summary>
    /// Same body as RemoveStreamListenerMappings, differing only in the parameter type; both report
    /// ListenerMapping.
    /// </summary>
    private async Task<ChannelOperationResult> RemoveCollapsableChannelMappings(CollapsableChannel collapsableChannel)
    {
        ChannelBasedRoutingConnectionType connectionType = ChannelBasedRoutingConnectionType.ListenerMapping;
        bool isTargetCollapsable = false;

        IReadOnlyList<ObservableDevice> devices = collapsableChannel.listenerCluster.Devices;

        // The flattened sequence is lazy, so it is enumerated only inside the service call. An
        // empty cluster or devices with no mappings give empty sequences.
        IEnumerable<ChannelMapping> mappings = devices.SelectMany(d => d.DynamicMappings);
        await _dynamicMappingsService.RemoveDynamicInputMappings(devices.Select(d => d.EntityId), mappings);

        // No pairs are returned, so callers get only the connection type and the flags from this
        // result.
        return new ChannelOperationResult
        {
            WasExecuted = true,
            AffectedConnectionType = connectionType,
            AllPairs = Array.Empty<RoutingItemPair>(),
            ValidPairs = Array.Empty<RoutingItemPair>(),
            IsSourceCollapsable = false,
            IsTargetCollapsable = isTargetCollapsable
        };
    }

    private async Task<ChannelOperationResult> RemoveStreamListenerMappings(MultilistenerCollapsableStream multilistenerCollapsableStream)
    {
        ChannelBasedRoutingConnectionType connectionType = ChannelBasedRoutingConnectionType.ListenerMapping;
        bool isTargetCollapsable = false;

        IReadOnlyList<ObservableDevice> devices = multilistenerCollapsableStream.listenerCluster.Devices;

        IEnumerable<ChannelMapping> mappings = devices.SelectMany(d => d.DynamicMappings);
        await _dynamicMappingsService.RemoveDynamicInputMappings(devices.Select(d => d.EntityId), mappings);

        return new ChannelOperationResult
        {
            WasExecuted = true,
            AffectedConnectionType = connectionType,
            AllPairs = Array.Empty<RoutingItemPair>(),
            ValidPairs = Array.Empty<RoutingItemPair>(),
            IsSourceCollapsable = false,
            IsTargetCollapsable = isTargetCollapsable
        };
    }

    private async Task<ChannelOperationResult> RemoveStreamChannelConnections(MultilistenerCollapsableStream multilistenerCollapsableStream)
    {
        ChannelBasedRoutingConnectionType connectionType = ChannelBasedRoutingConnectionType.ChannelToChannel;
        bool isTargetCollapsable = false;

        MultilistenerCluster listenerCluster = multilistenerCollapsableStream.listenerCluster;
        IReadOnlyList<ObservableDevice> devices = listenerCluster.Devices;

        // The second argument is target-typed from the cluster's Index. No mapping list is sent,
        // only device ids.
        await _channelBasedRoutingService.RemoveChannelConnections(devices.Select(d => d.EntityId), new(listenerCluster.Index));

        return new ChannelOperationResult
        {
            WasExecuted = true,
            AffectedConnectionType = connectionType,
            AllPairs = Array.Empty<RoutingItemPair>(),
            ValidPairs = Array.Empty<RoutingItemPair>(),
            IsSourceCollapsable = false,
            IsTargetCollapsable = isTargetCollapsable
        };
    }

    private async Task<ChannelOperationResult> RemoveTalkerMappings(TalkerCollapsableStream streamChannel)
    {
        ChannelBasedRoutingConnectionType connectionType = ChannelBasedRoutingConnectionType.TalkerMapping;
        bool isTargetCollapsable = false;

        // First() throws InvalidOperationException if Parent has no devices.
        var talkerDevice = streamChannel.Parent.Devices.First();
        // Drops only mappings whose TargetDeviceId is the talker itself. For talker T with targets
        // A, T and B, only the A and B mappings are kept.
        IEnumerable<ChannelMapping> currentMappings = _dynamicMappingsService.GetDynamicOutputMappings(talkerDevice.EntityId)
            .Where(m => m.TargetDeviceId != talkerDevice.EntityId);
        // The filtered query is passed unevaluated, so it runs when SetDynamicOutputMappings
        // enumerates it.
        await _dynamicMappingsService.SetDynamicOutputMappings(talkerDevice.EntityId, currentMappings);

        return new ChannelOperationResult
        {
            WasExecuted = true,
            AffectedConnectionType = connectionType,
            AllPairs = Array.Empty<RoutingItemPair>(),
            ValidPairs = Array.Empty<RoutingItemPair>(),
            IsSourceCollapsable = false,
            IsTargetCollapsable = isTargetCollapsable
        };
    }
}
