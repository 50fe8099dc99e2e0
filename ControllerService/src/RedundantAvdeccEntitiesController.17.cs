/*
 * Exposes two events with lock-free subscription on the backing fields ro and rp, and reconnects
 * audio clusters that changed on entities. Each changed cluster has its listener streams marked
 * for unbinding and is then connected channel-based onto itself. Entity lookup and the controller
 * map both combine the results of every controller in _controllers, and network-state export runs
 * one task per controller in parallel.
 */
using ControllerService.Internal;
using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;

namespace ControllerService;

using ControllerServiceModel.Datastore;
using System.Collections.ObjectModel;
using System.Linq;

public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController, IRedundantControllerOnlineStateManager, IAvdeccEntitiesDataStore, IPendingOperationDataStore
{
    #region Datastore.IAvdeccEntitiesDataStore Properties

    /// <summary>
    /// Subscription uses a compare-and-swap loop instead of a lock. Delegate.Combine builds a new
    /// delegate, and it is stored only if ro still holds the snapshot it was built from.
    /// </summary>
    public event EventHandler<IAvdeccEntity>? EntityAdded
    {
        add
        {
            EventHandler<IAvdeccEntity>? current = ro;

            EventHandler<IAvdeccEntity>? expected;
            do
            {
                expected = current;
                EventHandler<IAvdeccEntity>? desired = (EventHandler<IAvdeccEntity>?)Delegate.Combine(expected, value);

                // CompareExchange returns the value ro held before the call. If another thread
                // changed ro in between, that value differs from expected, so the loop retries
                // with it and no concurrent subscription is lost.
                current = Interlocked.CompareExchange(ref ro, desired, expected);
            }
            while (current != expected);
        }
        remove
        {
            EventHandler<IAvdeccEntity>? current = ro;

            EventHandler<IAvdeccEntity>? expected;
            do
            {
                expected = current;
                // Delegate.Remove returns the same delegate when value is not subscribed, and null
                // once the last handler is removed.
                EventHandler<IAvdeccEntity>? desired = (EventHandler<IAvdeccEntity>?)Delegate.Remove(expected, value);

                current = Interlocked.CompareExchange(ref ro, desired, expected);
            }
            while (current != expected);
        }
    }

    /// <summary>
    /// Uses the same compare-and-swap pattern as EntityAdded, on rp.
    /// </summary>
    public event EventHandler<EntityOfflineEventArgs>? EntityOffline
    {
        add
        {
            EventHandler<EntityOfflineEventArgs>? current = rp;

            EventHandler<EntityOfflineEventArgs>? expected;
            do
            {
                expected = current;
                EventHandler<EntityOfflineEventArgs>? desired = (EventHandler<EntityOfflineEventArgs>?)Delegate.Combine(expected, value);

                current = Interlocked.CompareExchange(ref rp, desired, expected);
            }
            while (current != expected);
        }
        remove
        {
            EventHandler<EntityOfflineEventArgs>? current = rp;

            EventHandler<EntityOfflineEventArgs>? expected;
            do
            {
                expected = current;
                EventHandler<EntityOfflineEventArgs>? desired = (EventHandler<EntityOfflineEventArgs>?)Delegate.Remove(expected, value);

                current = Interlocked.CompareExchange(ref rp, desired, expected);
            }
            while (current != expected);
        }
    }

    #endregion

    /// <summary>
    /// The keys are entity global ids and the values are cluster indexes on that entity. Entities
    /// that GetEntity cannot find are skipped.
    /// </summary>
    private void ReconnectChangedAudioClusters(Dictionary<ulong, List<uint>> changedAudioClusters)
    {
        foreach (KeyValuePair<ulong, List<uint>> keyValuePair in changedAudioClusters)
        {
            var (entityGlobalId, clusterIndexList) = keyValuePair;

            IAvdeccEntity? entity = GetEntity(entityGlobalId);

            if (entity == null)
                continue;

            foreach (var clusterIndex in clusterIndexList)
            {
                // The configuration is read again for each cluster, after the reconnects done for
                // earlier clusters.
                var currentEntityConfiguration = GetCurrentEntityConfiguration(entity);

                // When the cluster has no input configuration, it is always reconnected.
                if (currentEntityConfiguration.StreamPortInputConfigurations.TryGetValue((ushort)clusterIndex, out var streamPortInputConfiguration))
                {
                    // If the channel has not changed, don't need to update the redundants
                    if (streamPortInputConfiguration.MediaClockStreamUsageConfigurations.Count == entity.StreamInputInfo.TotalChannels(clusterIndex))
                    {
                        // Example: a configuration with 2 usage entries on a cluster whose
                        // TotalChannels is 2 is skipped only if both entries are Connected. One
                        // Disconnected entry, or a count of 3, leads to a reconnect.
                        if (streamPortInputConfiguration.MediaClockStreamUsageConfigurations.All(mediaClockStreamUsageConfiguration => mediaClockStreamUsageConfiguration.ConnectionStatus == ConnectionStatus.Connected))
                        {
                            continue;
                        }
                    }
                }

                // The primary stream and each of its redundant streams are marked, so both paths
                // are rebound by the connect that follows.
                if (entity.StreamInputInfo.TryGetValue(clusterIndex, out var streamInfo))
                {
                    foreach (var (_, stream) in streamInfo)
                    {
                        (currentEntityConfiguration.ListenerConfiguration as ListenerConfiguration)!.MarkToUnbind(entityGlobalId, stream.Index);

                        foreach (var redundantStreamIndex in stream.RedundantStreamIndexes)
                        {
                            (currentEntityConfiguration.ListenerConfiguration as ListenerConfiguration)!.MarkToUnbind(entityGlobalId, redundantStreamIndex);
                        }
                    }
                }

                // We don't want to change channel count for online entities, hence the "checkForClockDomain: false"
                ConnectChannelBased(
                    new ControllerOptions
                    {
                        ConnectOptions = _config.ConnectOptions,
                        BumpMsrp = false,
                        CheckForOnline = false,
                        CheckForClockDomain = false,
                        DebugTag = "_changedAudioClustersSinceOnline",
                    },
                    new List<IAvdeccEntity> { entity },
                    new Dictionary<uint, uint>()
                    {
                        {
                            (uint)clusterIndex,
                            (uint)clusterIndex
                        }
                    }
                );
            }
        }

        // The caller's dictionary is emptied, including the entries that were skipped.
        changedAudioClusters.Clear();
    }

    /// <summary>
    /// Performs the operation synchronously. The returned preview always holds an empty connection
    /// list and false, whatever was connected.
    /// </summary>
    public PreviewConnectChannelBasedResult ConnectChannelBased(IAvdeccEntity talker, IEnumerable<IAvdeccEntity> listeners, IDictionary<uint, uint> channelMap)
    {
        new ConnectChannelBasedOperation(this, _connectionsDataStore, _audioClusterDataStore, _channelMappingsDataStore).Perform(talker, listeners, channelMap);

        return new PreviewConnectChannelBasedResult(new List<ChannelConnection>(), false);
    }

    /// <summary>
    /// Returns the first non-null match in _controllers order, or null if no controller knows the
    /// id.
    /// </summary>
    private ControllerServiceModel.Datastore.Model.IAvdeccEntity? GetEntity(ulong entityId)
    {
        foreach (IAvdeccEntitiesController avdeccEntitiesController in _controllers)
        {
            ControllerServiceModel.Datastore.Model.IAvdeccEntity? avdeccEntity = avdeccEntitiesController.GetEntity(entityId);
            if (avdeccEntity != null)
                return avdeccEntity;
        }

        return null;
    }

    /// <summary>
    /// Every get builds a new snapshot. If two controllers report the same controller id, the later
    /// one in _controllers overwrites the earlier.
    /// </summary>
    public new ReadOnlyDictionary<ulong, AvdeccController> AvdeccControllers
    {
        get
        {
            Dictionary<ulong, AvdeccController> avdeccControllers = new Dictionary<ulong, AvdeccController>();

            foreach (IAvdeccEntitiesController avdeccEntitiesController in _controllers)
            {
                foreach (var (controllerId, avdeccController) in avdeccEntitiesController.AvdeccControllers)
                {
                    avdeccControllers[controllerId] = avdeccController;
                }
            }

            return new ReadOnlyDictionary<ulong, AvdeccController>(avdeccControllers);
        }
    }

    public void ExportFullNetworkState(string path, bool force, bool fullState)
    {
        // Select is lazy, so the tasks start only when ToArray enumerates them. Task.WaitAll then
        // blocks until every task ends, and it throws an AggregateException if any of them
        // faulted.
        IEnumerable<Task<bool>> tasks = _controllers.Select((_, index) =>
             Task.Run(() => _controllers[(ushort)index].ExportFullNetworkState(path, fullState)));
        Task.WaitAll(tasks.ToArray());
    }
}
