/*
 * Relays counter changes from an AVDECC counters data store to gRPC server-streaming subscribers.
 * Store events are turned into protobuf events: mapType converts each store counter kind to a gRPC
 * key, and input-stream kinds with no key are filtered out. Events that end up with at least one
 * value go to one of two publishers, which fan them out to registered observers. A new subscriber
 * is registered first and then receives a snapshot of current counters for every entity, published
 * as events tied to that observer. The constructor attaches to the store's events, and Stop or
 * DisableEventSources detaches them and stops both publishers.
 */
using System.Collections.Concurrent;
using System.Collections.Frozen;
using System.Diagnostics.CodeAnalysis;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Grpc.Core.Utils;
using ElleLio.GRPC;
using ControllerServiceModel.Datastore;

using ControllerServiceModel.Datastore.Model;
using NLog;
using System.Threading.Channels;
using static ElleLio.GRPC.Counters;
using static NLog.LogLevel;
using CountersBase = ElleLio.GRPC.Counters.CountersBase;

namespace ControllerGrpc.grpc;

/// <summary>
/// One instance serves both subscriptions, input-stream counters and entity counters, each with its
/// own publisher.
/// </summary>
public class CountersService : CountersBase, IGrpcService
{
    private readonly NLog.Logger _logger;
    private readonly IAvdeccCountersDataStore _countersDataStore;
    private readonly Publisher<InputStreamCountersChangedEvent> _inputStreamPublisher = new();
    private readonly Publisher<EntityCountersChangedEvent> _entityPublisher = new();
    /// <summary>
    /// Consulted before any mapType call on input-stream kinds, so unmapped kinds are skipped
    /// instead of throwing.
    /// </summary>
    private readonly HashSet<StreamInputCountersType> _ignoredStreamInputCountersType = PrepareIgnoredStreamInputCounterTypeHashSet();

    /// <summary>
    /// Returns true only when the event ends up with at least one value; for example, a dictionary
    /// holding only ignored kinds adds nothing and returns false, so callers drop the event.
    /// </summary>
    private bool FillValues (InputStreamCountersChangedEvent ev,
        Dictionary<StreamInputCountersType, uint> counters)
    {
        foreach (var (key, value) in counters.Where(p => !_ignoredStreamInputCountersType.Contains(p.Key)))
        {
            try
            {
                ev.CounterValues.Add(new InputStreamCounterValue
                {
                    Key = mapType(key),
                    Value = value
                });
            }
            catch (ArgumentOutOfRangeException ex)
            {
                _logger.Warn(ex);
            }
        }

        return ev.CounterValues.Count > 0;
    }

    /// <summary>
    /// Unlike the input-stream overload, nothing is filtered first, so each unmapped entity kind
    /// throws, is logged as a warning and skipped on every call.
    /// </summary>
    private bool FillValues (EntityCountersChangedEvent ev,
        Dictionary<EntityCountersType, ulong> counters)
    {
        foreach (var (key, value) in counters)
        {
            try
            {
                ev.CounterValues.Add(new EntityCounterValue
                {
                    Key = mapType(key),
                    Value = value
                });
            }
            catch (ArgumentOutOfRangeException ex)
            {
                _logger.Warn(ex);
            }
        }

        return ev.CounterValues.Count > 0;
    }

    private InputStreamCountersChangedEvent? BuildInputStreamCountersEvent (InputStreamCountersChangedEventArgs e)
    {
        // Returns null when no changed kind is publishable, including when ChangedCounters is
        // empty.
        if (!e.ChangedCounters.Any(t => !_ignoredStreamInputCountersType.Contains(t))) return null;
        var ev = new InputStreamCountersChangedEvent
        {
            EntityId = e.EntityId,
            StreamIndex = e.StreamIndex
        };

        // The event carries every non-ignored counter in e.Counters, not just the kinds listed as
        // changed.
        if (FillValues(ev, e.Counters)) return ev;
        return null;
    }

    private EntityCountersChangedEvent? BuildEntityCountersEvent (EntityCountersChangedEventArgs e)
    {
        var ev = new EntityCountersChangedEvent
        {
            EntityId = e.EntityId
        };

        if (FillValues(ev, e.Counters)) return ev;

        return null;
    }

    /// <summary>
    /// Null means nothing publishable changed, so observers receive no empty events.
    /// </summary>
    private void OnInputStreamCountersChanged (object? sender, InputStreamCountersChangedEventArgs e)
    {
        var ev = BuildInputStreamCountersEvent(e);
        if (ev == null) return;

        _inputStreamPublisher.NotifyObservers(ev);
    }

    private void OnEntityStreamCountersChanged (object? sender, EntityCountersChangedEventArgs e)
    {
        var ev = BuildEntityCountersEvent(e);
        if (ev == null) return;

        _entityPublisher.NotifyObservers(ev);
    }

    /// <summary>
    /// Covers five kinds; any other kind throws, which PrepareIgnoredStreamInputCounterTypeHashSet
    /// relies on to detect unmapped kinds.
    /// </summary>
    private static InputStreamCounterKey mapType (StreamInputCountersType type)
    {
        return type switch
        {
            StreamInputCountersType.StreamInterrupted => InputStreamCounterKey.StreamInterrupted,
            StreamInputCountersType.SeqNumMismatch => InputStreamCounterKey.SeqNumMismatch,
            StreamInputCountersType.UnsupportedFormat => InputStreamCounterKey.UnsupportedFormat,
            StreamInputCountersType.LateTimestamp => InputStreamCounterKey.LateTimestamp,
            StreamInputCountersType.EarlyTimestamp => InputStreamCounterKey.EarlyTimestamp,
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
        };
    }
    
    private static EntityCounterKey mapType (EntityCountersType type)
    {
        return type switch
        {
            EntityCountersType.AecpRetry =>  EntityCounterKey.AecpRetry,
            EntityCountersType.AecpTimeout =>  EntityCounterKey.AecpTimeout,
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
        };
    }
    
    public CountersService (IAvdeccCountersDataStore countersDataStore)
    {
        _logger = LogManager.GetLogger(GetType().Name);
        
        // Handlers attach to the given store and stay attached until DisableEventSources runs.
        _countersDataStore = countersDataStore;
        _countersDataStore.InputStreamCountersChanged += OnInputStreamCountersChanged;
        _countersDataStore.EntityCountersChanged += OnEntityStreamCountersChanged;

    }
    
    /// <summary>
    /// The observer is added before the snapshot is sent. The task from AddObserver is what the
    /// gRPC call returns, so the response stream stays open until that task completes.
    /// </summary>
    public override Task ObserveInputStreamCounters (InputStreamCountersSubscription request, IServerStreamWriter<InputStreamCountersChangedEvent> responseStream,
        ServerCallContext context)
    {
        var observer = new ObserverContext<InputStreamCountersChangedEvent>(responseStream, context);
        var res = _inputStreamPublisher.AddObserver(observer);

        PostInitialObserveInputStreamCounters(observer);
        return res;
    }

    private void PostInitialObserveInputStreamCounters (ObserverContext<InputStreamCountersChangedEvent> observer)
    {
        // Sends one event per entity and stream pair, skipping pairs whose counters are all
        // ignored.
        foreach (var entityId in _countersDataStore.GetEntityIds())
        {
            foreach (var (streamIndex, counters) in _countersDataStore.GetInputStreamCountersForEntity(entityId))
            {
                var ev = new InputStreamCountersChangedEvent
                {
                    EntityId = entityId,
                    StreamIndex = streamIndex
                };

                // Wrapping the event with this observer targets the snapshot at the new subscriber
                // rather than at all observers.
                if (FillValues(ev, counters)) _inputStreamPublisher.Publish(new PublishEvent<InputStreamCountersChangedEvent>(observer, ev));
            }
        }

    }

    public override Task ObserveEntityCounters (EntityCountersSubscription request, IServerStreamWriter<EntityCountersChangedEvent> responseStream,
        ServerCallContext context)
    {
        var observer = new ObserverContext<EntityCountersChangedEvent>(responseStream, context);
        var res = _entityPublisher.AddObserver(observer);
        
        PostInitialObserveEntityCounters(observer);
        return res;
    }

    /// <summary>
    /// Sends one event per entity, skipping entities with no mappable counters.
    /// </summary>
    private void PostInitialObserveEntityCounters (ObserverContext<EntityCountersChangedEvent> observer)
    {
        foreach (var entityId in _countersDataStore.GetEntityIds())
        {
            var ev = new EntityCountersChangedEvent
            {
                EntityId = entityId
            };

            if (FillValues(ev, _countersDataStore.GetEntityCounters(entityId)))
                _entityPublisher.Publish(new PublishEvent<EntityCountersChangedEvent>(observer, ev));
        }
    }

    /// <summary>
    /// True while either publisher still has at least one observer.
    /// </summary>
    private bool HasObservers => _inputStreamPublisher.NumberOfObservers + _entityPublisher.NumberOfObservers > 0;

    public bool HasAnyObserver() => HasObservers;

    public ServerServiceDefinition ServerServiceDefinition => GetServiceDefinition();

    public void Stop() => DisableEventSources();
    
    /// <summary>
    /// Collects every kind that has no gRPC key, so those kinds are neither published nor logged.
    /// The set is built once per service instance.
    /// </summary>
    private static HashSet<StreamInputCountersType> PrepareIgnoredStreamInputCounterTypeHashSet ()
    {
        var ignoredStreamInputCountersType = new HashSet<StreamInputCountersType>();
        
        // mapType is called only to see whether it throws; its result is discarded.
        foreach (var sct in System.Enum.GetValues<StreamInputCountersType>())
        {
            try
            {
                mapType(sct);
            }
            catch (ArgumentOutOfRangeException)
            {
                ignoredStreamInputCountersType.Add(sct);
            }
        }
        
        return ignoredStreamInputCountersType;
    }

    public ServerServiceDefinition GetServiceDefinition ()
    {
        return BindService(this);
    }

    public void DisableEventSources ()
    {
        // Each source is detached before its publisher is stopped, so no later store event reaches
        // a stopped publisher.
        _countersDataStore.InputStreamCountersChanged -= OnInputStreamCountersChanged;
        _inputStreamPublisher.Stop();
        
        _countersDataStore.EntityCountersChanged -= OnEntityStreamCountersChanged;
        _entityPublisher.Stop();
    }
}
