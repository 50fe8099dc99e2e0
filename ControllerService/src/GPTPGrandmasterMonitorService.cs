/*
 * Watches discovered AVDECC entities for the gPTP grandmaster each reports on interfaces 0 and 1,
 * and raises events when an interface's set of grandmasters grows past one or shrinks back, when a
 * lone grandmaster changes, or when an entity's grandmaster flips away and back. Discovery, update
 * and offline notifications from the device provider all end in ScheduleRecalculate, which
 * debounces them by restarting a one-second delay. Updates are queued under a shared lock. The
 * delayed Recalculate, holding the same lock, compares fresh state with the stored state, fires
 * events, then replaces the stored state and empties the queue.
 */
using System.Collections.Concurrent;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using NLog;
using Sentry;
using System.Collections.Generic;
namespace ControllerService;


public class GPTPGrandmasterMonitorService
{
    private readonly Logger _logger;
    private readonly object _lockObject;
    /// <summary>
    /// Debounce window in milliseconds, restarted by every schedule request.
    /// </summary>
    private static readonly int _delay = 1000;
    /// <summary>
    /// Counts swallowed transient exceptions and is never reset, so the first 20 go unreported and
    /// every later one is sent to Sentry.
    /// </summary>
    private int _recalculateExceptionCatchedNo = 0;
    private readonly IRedundantAvdeccEntitiesController _deviceProvider;
    private uint _recalculateCounter;
    private CancellationTokenSource _cancellationTokenSource;
    private Task? _recalculationTask;
    /// <summary>
    /// Grandmaster IDs per interface from the last completed recalculation. Keys 0 and 1 are preset
    /// so that NotifyGrandleaderChanges can index both before any run.
    /// </summary>
    private Dictionary<ushort, HashSet<UInt64>> _lastGrandleadersPerInterface = new Dictionary<ushort, HashSet<ulong>>
    {
        { 0, new HashSet<UInt64>() },
        { 1, new HashSet<UInt64>() }
    };
    /// <summary>
    /// Entity ID to interface index to grandmaster, filled at discovery and replaced by each
    /// recalculation, the baseline for quick-change detection.
    /// </summary>
    private Dictionary<ulong, Dictionary<ushort, UInt64>> _lastGMPerEntity = new Dictionary<UInt64, Dictionary<ushort, UInt64>>();
    /// <summary>
    /// Clock identity to entity ID, filled at discovery, so a grandmaster can be reported as an
    /// entity ID.
    /// </summary>
    private readonly ConcurrentDictionary<ulong, ulong> _clockIdToEntityId = new ConcurrentDictionary<ulong, ulong>();

    /// <summary>
    /// Updates received since the last recalculation, guarded by _lockObject.
    /// </summary>
    private readonly List<AvbInterfaceChangeObject> _receivedUpdates = new List<AvbInterfaceChangeObject>();
    public event EventHandler<GPTPGrandleaderChangedEventArgs>? GPTPGrandleaderChanged;
    public event EventHandler<MultipleGPTPGrandleadersStateChangedEventArgs>? MultipleGPTPGrandleadersStateChanged;
    public event EventHandler<GPTPGrandleaderQuickChangeEventArgs>? GPTPGrandleaderQuicklyChanges;
    
    public GPTPGrandmasterMonitorService(IRedundantAvdeccEntitiesController deviceProvider)
    {
        _logger = LogManager.GetCurrentClassLogger();
        _lockObject = new object();
        _cancellationTokenSource = new CancellationTokenSource();
        _deviceProvider = deviceProvider;
        _deviceProvider.EntityDiscovered += (_, entity) => EntityDiscovered(entity);
        _deviceProvider.EntityUpdated += _deviceProvider_EntityUpdated;
        _deviceProvider.EntityOffline += (_, _) => ScheduleRecalculate();
    }

    public void ScheduleRecalculate()
    {
        lock (_lockObject)
        {
            // The device list is snapshotted now, so the delayed run sees the devices as of the
            // latest request.
            IReadOnlyList<IAvdeccEntity> currentDevices = [.. this._deviceProvider.GetDiscoveredAvdeccEntities()];
            // Cancelling the previous token stops its delay, and OnlyOnRanToCompletion with the
            // token skips its continuation. For example, three updates 300 ms apart give one
            // Recalculate about a second after the third.
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();
            _cancellationTokenSource = new CancellationTokenSource();
            var token = _cancellationTokenSource.Token;
            _recalculationTask = Task.Delay(_delay, token).ContinueWith((_) =>
            {
                lock (_lockObject)
                {
                    Recalculate(currentDevices);
                }
            }, token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Current);
        }
    }
    /// <summary>
    /// Grandmasters of interfaces 0 and 1 captured when an update arrived, or 0 for an interface
    /// the entity lacks.
    /// </summary>
    private sealed record AvbInterfaceChangeObject(IAvdeccEntity Entity, ulong PrimaryGM, ulong SecondaryGM);
    private void Recalculate(IReadOnlyList<IAvdeccEntity> currentDevices)
    {
        // Tracks progress through the loop and is attached to the Sentry report on failure.
        var step = 0;
        this._recalculateCounter++;

        Dictionary<ushort, HashSet<UInt64>>
            grandleadersForInterfaces = new Dictionary<ushort, HashSet<UInt64>>
            {
                { 0, new HashSet<UInt64>() },
                { 1, new HashSet<UInt64>() }
            };

        Dictionary<ulong, Dictionary<UInt16, UInt64>>
            lastGMPerEntity = new Dictionary<UInt64, Dictionary<UInt16, UInt64>>();

        // Returning before the try leaves the queued updates and the stored state as they were.
        if (currentDevices.Count == 0) return;

        try
        {
            foreach (var entity in currentDevices)
            {
                #region Entity State Analysis
                step = 2;
                // Entities unregistered by either side are left out of both new collections, so
                // they drop from the stored per-entity map once it is replaced.
                if (entity.UnsolicitedRegisterState is not (UnsolicitedRegisterState.UnregisteredByController or UnsolicitedRegisterState.UnregisteredByEntity))
                {
                    step = 3;
                    lastGMPerEntity[entity.EntityId] = new Dictionary<UInt16, UInt64>();
                    step = 4;
                    for (ushort interfaceIndex = 0; interfaceIndex <= 1; interfaceIndex++)
                    {
                        if (entity.AvbInterfaces.TryGetValue(interfaceIndex, out var avbInterface) == false) continue;
                        grandleadersForInterfaces[interfaceIndex].Add(avbInterface.GPTPGrandLeader);
                        lastGMPerEntity[entity.EntityId][interfaceIndex] = avbInterface.GPTPGrandLeader;
                    }
                }
                step = 5;
                #endregion
            }

            #region Network Adapter Recalculation

            // Both calls compare against the stored state, so they must run before it is
            // overwritten below.
            DetectQuickChanges(this._receivedUpdates);
            NotifyGrandleaderChanges(grandleadersForInterfaces);

            this._lastGrandleadersPerInterface = grandleadersForInterfaces;
            this._lastGMPerEntity = lastGMPerEntity;

            #endregion
        }
        catch (Exception e)
        {
            // Only null-reference and invalid-operation exceptions count as transient; any other
            // type is reported at once.
            var isTransient = e is NullReferenceException or InvalidOperationException;
            if (isTransient == false || this._recalculateExceptionCatchedNo++ >= 20)
            {
                SentrySdk.CaptureException(e, scope => scope.SetExtra("step", step));
            }
        }
        finally
        {
            // Clearing in finally keeps a failed run from replaying the same updates next time.
            this._receivedUpdates.Clear();
        }
    }

    /// <summary>
    /// For each entity discovered more than 10 seconds ago, builds the sequence of distinct
    /// consecutive grandmasters per interface, seeded with the stored value. An event fires when
    /// the sequence holds more than two entries and ends back at the stored value. For example,
    /// stored A with updates B then A gives [A, B, A], which fires. Updates B then B give [A, B],
    /// which does not.
    /// </summary>
    private void DetectQuickChanges(List<AvbInterfaceChangeObject> receivedUpdates)
    {
        var primaryGMsPerEntity = new Dictionary<ulong, List<ulong>>();
        var secondaryGMsPerEntity = new Dictionary<ulong, List<ulong>>();
        var now = DateTime.Now;
        foreach (var update in receivedUpdates.Where(x => (now - x.Entity.TimeOfDiscovery).TotalSeconds > 10))
        {
            if (primaryGMsPerEntity.TryGetValue(update.Entity.EntityId, out var primaryGMs) == false)
            {
                // Starts from the entry set at discovery or an earlier recalculation; an entity
                // without an entry, or without a primary link, starts from master zero.
                primaryGMs = new List<ulong> { this._lastGMPerEntity.GetValueOrDefault(update.Entity.EntityId)?.GetValueOrDefault((ushort)0, 0UL) ?? 0UL };
                primaryGMsPerEntity[update.Entity.EntityId] = primaryGMs;
            }
            // An update is appended only if it differs from the last entry, so repeated reports of
            // the same grandmaster are collapsed.
            if (primaryGMs[primaryGMs.Count - 1] != update.PrimaryGM) primaryGMs.Add(update.PrimaryGM);

            if (secondaryGMsPerEntity.TryGetValue(update.Entity.EntityId, out var secondaryGMs) == false)
            {
                var lastSecondaryGM = this._lastGMPerEntity.GetValueOrDefault(update.Entity.EntityId)?.GetValueOrDefault((ushort)1, 0UL) ?? 0UL;
                secondaryGMs = new List<ulong> { lastSecondaryGM };
                secondaryGMsPerEntity[update.Entity.EntityId] = secondaryGMs;
            }
            if (secondaryGMs[secondaryGMs.Count - 1] != update.SecondaryGM) secondaryGMs.Add(update.SecondaryGM);
        }

        foreach (var (entityId, _) in primaryGMsPerEntity.Where(x => x.Value.Count > 2 && (this._lastGMPerEntity.GetValueOrDefault(x.Key)?.GetValueOrDefault((ushort)0, 0UL) ?? 0UL) == x.Value.Last()))
        {
            this.GPTPGrandleaderQuicklyChanges?.Invoke(this, new GPTPGrandleaderQuickChangeEventArgs(entityId, 0));
        }

        foreach (var (entityId, _) in secondaryGMsPerEntity.Where(x => x.Value.Count > 2 && (this._lastGMPerEntity.GetValueOrDefault(x.Key)?.GetValueOrDefault((ushort)1, 0UL) ?? 0UL) == x.Value.Last()))
        {
            this.GPTPGrandleaderQuicklyChanges?.Invoke(this, new GPTPGrandleaderQuickChangeEventArgs(entityId, 1));
        }
    }

    /// <summary>
    /// For each interface, a multiple-grandmaster event fires only when the count crosses from at
    /// most one to more than one, or back. For example, {A} to {A, B} reports true. A change event
    /// fires when exactly one grandmaster remains and the previous set was not that same single
    /// one. For example, {A, B} to {B} reports false and then the change to B.
    /// </summary>
    private void NotifyGrandleaderChanges(Dictionary<ushort, HashSet<UInt64>> grandleadersForInterfaces)
    {
        for (ushort index = 0; index <= 1; index++)
        {
            if (grandleadersForInterfaces[index].Count > 1 && this._lastGrandleadersPerInterface[index].Count <= 1)
            {
                this.MultipleGPTPGrandleadersStateChanged?.Invoke(this, new MultipleGPTPGrandleadersStateChangedEventArgs(index, true));
            }
            else if (this._lastGrandleadersPerInterface[index].Count > 1 && grandleadersForInterfaces[index].Count <= 1)
            {
                this.MultipleGPTPGrandleadersStateChanged?.Invoke(this, new MultipleGPTPGrandleadersStateChangedEventArgs(index, false));
            }

            // An empty or ambiguous set produces no change event.
            if (grandleadersForInterfaces[index].Count != 1) continue;
            var grandleader = grandleadersForInterfaces[index].First();
            if (this._lastGrandleadersPerInterface[index].Count == 1 && grandleader == this._lastGrandleadersPerInterface[index].FirstOrDefault()) continue;
            // A clock identity not seen at discovery is reported as its raw value.
            var grandleaderEntityId = this._clockIdToEntityId.GetValueOrDefault(grandleader, grandleader);
            this.GPTPGrandleaderChanged?.Invoke(this, new GPTPGrandleaderChangedEventArgs(grandleaderEntityId, index));
        }
    }

    private void EntityDiscovered(IAvdeccEntity entity)
    {
        lock (_lockObject)
        {
            // Rediscovery resets the entity's stored grandmasters to what it reports now, giving
            // DetectQuickChanges a fresh baseline.
            this._lastGMPerEntity[entity.EntityId] = new Dictionary<UInt16, UInt64>();
            var interfaces = entity.AvbInterfaces;
            foreach (var i in interfaces)
            {
                this._clockIdToEntityId[i.Value.ClockIdentity] = entity.EntityId;
                this._lastGMPerEntity[entity.EntityId][i.Key] = i.Value.GPTPGrandLeader;
            }
            // The lock is already held here, and the nested lock in ScheduleRecalculate re-enters
            // it on the same thread.
            this.ScheduleRecalculate();
        }
    }

    private void EntityOnline(IAvdeccEntity entity)
    {
        EntityDiscovered(entity);
    }

    private void EntityLeaving(IAvdeccEntity entity)
    {
        this.ScheduleRecalculate();
    }

    private void _deviceProvider_EntityUpdated(object? sender, EntityUpdatedEventArgs e)
    {
        var entity = e.Entity;
        // Grandmasters are read before taking the lock, so the queued record reflects the entity
        // at event time.
        ulong primaryGM = entity.AvbInterfaces.TryGetValue(0, out var primaryInterface) ? primaryInterface.GPTPGrandLeader : 0;
        ulong secondaryGM = entity.AvbInterfaces.TryGetValue(1, out var secondaryInterface) ? secondaryInterface.GPTPGrandLeader : 0;
        lock (_lockObject)
        {
            this._receivedUpdates.Add(new AvbInterfaceChangeObject(entity, primaryGM, secondaryGM));
        }
        this.ScheduleRecalculate();
    }
}
