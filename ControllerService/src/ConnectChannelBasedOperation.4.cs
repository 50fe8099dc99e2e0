/*
 * Rebuilds the listener connections for every discovered talker from a TalkerState.
 * UpdateRequestListeners first drops each connection not flagged MediaCLocked. When stream-usage
 * optimisation is off, it then marks listener inputs for unbinding. Next, each strategy that
 * handles a talker supplies connections, and the mappings that strategy accepts go to
 * ConnectToListenerCluster. Any exception is logged and reported as false instead of being
 * rethrown.
 */
#region Imports

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ControllerService.ChannelBased;
using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;

using NLog;

#endregion


namespace ControllerService;


public partial class ConnectChannelBasedOperation
{
    public bool UpdateRequestListeners(TalkerState state)
    {
        try
        {
            var talkers = state.Config;

            // Remove all connections that are not locked
            foreach (var (entity, config) in talkers)
            {
                var connections = config.ListenerConfiguration?.Connections;

                if (connections == null)
                    continue;

                // ToList iterates over a copy, so removing from connections inside the loop does
                // not invalidate the enumerator.
                foreach(var connection in connections.ToList())
                {
                    if (connection.ConnectionFlags.HasFlag(AECP_AA_Flag.MediaCLocked) == false)
                    {
                        connections.Remove(connection);
                    }
                }
            }

            // This runs after the unlocked connections are cleared and before new ones are
            // created, so marking sees only locked connections.
            if(!_optimiseTalkerStreamUsage)
                MarkListenerStreamsWithoutMappingsToBeUnbind(talkers);
            // Create all connections requested
            foreach (var talker in _redundantAvdeccEntitiesController.GetDiscoveredAvdeccEntities())
            {
                // The Dictionary indexer throws if a discovered entity has no entry in
                // state.Config; the catch below then turns that into a false result.
                var talkerConfig = talkers[talker];
                var connectableStrategies = state.Strategies
                    .Where(s => s.ConnectionIsHandled(talker, state.Config))
                    .ToList();

                foreach(var connectableStrategy in connectableStrategies)
                {
                    foreach (var connection in connectableStrategy.GetConnections(talker, state.Config))
                    {
                        var talkerStream = talkerConfig.TalkerConfiguration.FindFromIndex(connection.TalkerStreamIndex);
                        var mappingsHandledByStrategy = GetMappingsHandledByStrategy(connectableStrategy, talkerStream);

                        // A strategy that accepts none of this stream's mappings produces no
                        // cluster connection for it.
                        if (mappingsHandledByStrategy.Count == 0)
                            continue;

                        ConnectToListenerCluster(talker, connection.TalkerStreamIndex, mappingsHandledByStrategy, talkers);
                    }
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            LogException(ex);
            return false;
        }
    }

    static void MarkListenerStreamsWithoutMappingsToBeUnbind(Dictionary<IAvdeccEntity, IEntityConfiguration> talkers)
    {
        foreach (var (entity, config) in talkers)
        {
            var listenerConfiguration = config.ListenerConfiguration as ListenerConfiguration;

            if (listenerConfiguration == null)
                continue;

            // An input is kept if at least one of its group's mappings is handled by a strategy.
            // Otherwise it is marked for unbinding by entity id and input index.
            foreach (var listenerStreamInput in config.ListenerConfiguration!.StreamInput)
            {
                var streamOutputsHandledByListenerClusters = listenerConfiguration.FindMappingsForGroup(listenerStreamInput.Index)
                    .Where(p => p.IsHandledByStrategy == true);

                if (streamOutputsHandledByListenerClusters.Any() == true)
                    continue;

                listenerConfiguration.MarkToUnbind(entity.EntityId, listenerStreamInput.Index);
            }
        }
    }

    static List<ChannelMapping> GetMappingsHandledByStrategy(IConnectChannelsStrategy strategy, IAvdeccStream talkerStream)
    {
        // Mappings whose listener stream index is zero are excluded. Mbla streams are filtered to
        // stream-based mappings, and every other type to cluster-based ones.
        var mappingsForTalkerStream = talkerStream.Mapping
            .WhereListenerStreamIndexIsNotZero()
            .GetFilter(talkerStream.Type == AudioChannels.StreamType.Mbla
                ? MappingFilterType.StreamBasedMappings
                : MappingFilterType.ClusterBasedMappings);

        var mappingsHandledByStrategy = strategy.FilterHandledMappings(mappingsForTalkerStream)
            .ToList();

        return mappingsHandledByStrategy;
    }

    #region Private

    static void LogException(Exception exception)
    {
        var debugInfo = RuntimeInformation.FrameworkDescription;
        // The runtime's framework description is attached to the logged error as context.
        logger.Error(exception, "{debugInfo}: RefreshDeviceState failed:", new object[] { debugInfo });
    }

    #endregion // Private
}
