using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using la.avdecc.controller;
using ControllerService;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;
using static la.avdecc.avdeccEntityModel;
using la.avdecc.entity.model;
using ControllerServiceModel;

namespace DrasaZa
{
    public partial class LaAvdeccEntitiesController : IAvdeccEntitiesController, IOnlineStatus, IAvdeccEntitiesDataStore, IDisposable
    {
        /// <summary>
        /// The controller
        /// </summary>
        private readonly ILaController _controller;

        /// <summary>
        /// The entity data store
        /// </summary>
        private readonly LaAvdeccEntitiesDataStore _entitiesDataStore;

        /// <summary>
        /// The connections provider
        /// </summary>
        private readonly LaAvdeccConnectionsProvider _connectionsProvider;

        /// <summary>
        /// The stream information provider
        /// </summary>
        private readonly LaAvdeccStreamInfoProvider _streamInfoProvider;

        /// <summary>
        /// The audio cluster data store
        /// </summary>
        private readonly LaAudioClusterDataStore _audioClusterDataStore;

        /// <summary>
        /// The counters data store
        /// </summary>
        private readonly LaAvdeccCountersDatastore _countersDataStore;

        /// <summary>
        /// The _channel mappings data store
        /// </summary>
        private readonly LaAvdeccChannelMappingsDataStore _channelMappingsDataStore;

        /// <summary>
        /// The _avb interface information provider
        /// </summary>
        private readonly LaAvbInterfaceInfoProvider _avbInterfaceInfoProvider;

        /// <summary>
        /// The pending operation provider
        /// </summary>
        private readonly PendingOperationProviderAgregator _pendingOperationProvider;

        /// <summary>
        /// The observers
        /// </summary>
        private readonly List<ControllerObserver> _observers = new List<ControllerObserver>();

        /// <summary>
        /// Read by CheckDisposedStep before any teardown is chosen. Both the managed path
        /// (ReleaseManagedResourcesStep) and the finalizer-only path (MarkDisposedStep) set it to
        /// true, so after either one runs a further Dispose call finds it set and leaves the
        /// observers and the controller alone.
        /// </summary>
        private bool _disposedValue;

        /// <summary>
        /// The controller interface
        /// </summary>
        private readonly ControllerService.ControllerInterface _controllerInterface;

        /// <summary>
        /// The avdecc entity discovered
        /// </summary>
        private EventHandler<IAvdeccEntity>? _entityDiscovered;

        /// <summary>
        /// The avdecc entity offline
        /// </summary>
        private EventHandler<EntityOfflineEventArgs>? _entityOffline;

        /// <summary>
        /// The avdecc entity updated
        /// </summary>
        private EventHandler<EntityUpdatedEventArgs>? _entityUpdated;

        /// <summary>
        /// The remote controller online
        /// </summary>
        private EventHandler<AvdeccControllerEventArgs>? _remoteControllerOnline;

        /// <summary>
        /// The remote controller offline
        /// </summary>
        private EventHandler<AvdeccControllerEventArgs>? _remoteControllerOffline;

        /// <summary>
        /// The online status changed
        /// </summary>
        private EventHandler<OnlineStatusChangedEventArgs>? _onlineStatusChanged;

        private static nint[] _callTargets;

        /// <summary>
        /// Terminal step of the entity-updated handling; it only signals completion.
        /// </summary>
        private static void EndEntityUpdatedHandlingStep(ref int next, ref int exit, ref int branch, ref EntityUpdatedContext context, ref object sync, ref int delaySeconds, ref DateTime discoveryTime, ref TimeSpan remaining, LaAvdeccEntitiesController controller, EntityUpdatedEventArgs args)
        {
            exit = 0;
        }
        /// <summary>
        /// Retry pass of the lock-free subscribe for OnlineStatusChanged: combines the new handler
        /// with the latest seen value and tries again to publish it.
        /// </summary>
        private static void AddOnlineStatusChangedRetryStep(ref int next, ref int exit, ref int branch, ref EventHandler<OnlineStatusChangedEventArgs> current, ref EventHandler<OnlineStatusChangedEventArgs>? original, ref EventHandler<OnlineStatusChangedEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<OnlineStatusChangedEventArgs> value)
        {
            EventHandler<OnlineStatusChangedEventArgs> handler = current;
            original = handler;
            // Delegate.Combine returns a new delegate; the stored field is never mutated in place,
            // so readers that already copied it keep a stable list.
            EventHandler<OnlineStatusChangedEventArgs> combined = (EventHandler<OnlineStatusChangedEventArgs>)Delegate.Combine(original, value);
            updated = combined;
            // Publishes only if no other thread replaced the field since it was read; the return
            // value is what the field held at that moment.
            EventHandler<OnlineStatusChangedEventArgs> exchanged = Interlocked.CompareExchange<EventHandler<OnlineStatusChangedEventArgs>>(ref controller._onlineStatusChanged, updated, original);
            // Worked race: two threads subscribe while the field is null. The first exchange
            // stores its handler and returns null, which equals original, so that thread gets 65.
            // The second exchange finds the first handler, returns it, sees current != original,
            // gets 64 and on the retry pass combines its handler onto the first one.
            current = exchanged;
            // Selects the next step: 65 when the exchange succeeded (field still equal to
            // original), 64 to retry when another subscriber raced in.
            int state = (((object)current != original) ? 1 : 0) * -1 + 65;
            next = state;
        }
        /// <summary>
        /// Ends a RemoteController handler change. It leaves the current, original and updated
        /// delegate locals as they are and only writes exit.
        /// </summary>
        private static void EndRemoteControllerHandlerChangeStep(ref int next, ref int exit, ref int branch, ref EventHandler<AvdeccControllerEventArgs> current, ref EventHandler<AvdeccControllerEventArgs>? original, ref EventHandler<AvdeccControllerEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<AvdeccControllerEventArgs> value)
        {
            exit = 0;
        }
        /// <summary>
        /// Exposes the counters store that was registered as an observer; callers receive the same
        /// instance for the controller's lifetime.
        /// </summary>
        private static IAvdeccCountersDataStore GetCountersDataStoreStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller)
        {
            LaAvdeccCountersDatastore dataStore = controller._countersDataStore;
            exit = 0;
            return dataStore;
        }
        /// <summary>
        /// Chooses the dispose path: 106 when disposing managed state, 107 when called without
        /// disposing.
        /// </summary>
        private static void CheckDisposingStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller, bool disposing)
        {
            int notDisposing;
            if (disposing)
                notDisposing = 0;
            else
            {
                notDisposing = 1;
            }
            int state = notDisposing * 1 + 106;
            next = state;
        }
        /// <summary>
        /// Retry pass of the lock-free subscribe for EntityDiscovered, reusing the value returned
        /// by the failed exchange instead of rereading the field.
        /// </summary>
        private static void AddEntityDiscoveredRetryStep(ref int next, ref int exit, ref int branch, ref EventHandler<IAvdeccEntity> current, ref EventHandler<IAvdeccEntity>? original, ref EventHandler<IAvdeccEntity> updated, LaAvdeccEntitiesController controller, EventHandler<IAvdeccEntity> value)
        {
            EventHandler<IAvdeccEntity> handler = current;
            original = handler;
            // Combining with a null original returns value itself, so the very first subscriber
            // stores its own delegate rather than a one-element list; later subscribers get a new
            // multicast delegate with their handler appended at the end.
            EventHandler<IAvdeccEntity> combined = (EventHandler<IAvdeccEntity>)Delegate.Combine(original, value);
            updated = combined;
            EventHandler<IAvdeccEntity> exchanged = Interlocked.CompareExchange<EventHandler<IAvdeccEntity>>(ref controller._entityDiscovered, updated, original);
            current = exchanged;
            // 35 ends the loop after a successful exchange; 34 repeats the retry step.
            int state = (((object)current != original) ? 1 : 0) * -1 + 35;
            next = state;
        }
        /// <summary>
        /// Another end step for a RemoteController handler change; like the others it writes
        /// nothing but exit.
        /// </summary>
        private static void EndRemoteControllerHandlerChangeStep2(ref int next, ref int exit, ref int branch, ref EventHandler<AvdeccControllerEventArgs> current, ref EventHandler<AvdeccControllerEventArgs>? original, ref EventHandler<AvdeccControllerEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<AvdeccControllerEventArgs> value)
        {
            exit = 0;
        }
        /// <summary>
        /// Retry pass of the lock-free subscribe for EntityUpdated.
        /// </summary>
        private static void AddEntityUpdatedRetryStep(ref int next, ref int exit, ref int branch, ref EventHandler<EntityUpdatedEventArgs> current, ref EventHandler<EntityUpdatedEventArgs>? original, ref EventHandler<EntityUpdatedEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<EntityUpdatedEventArgs> value)
        {
            EventHandler<EntityUpdatedEventArgs> handler = current;
            original = handler;
            EventHandler<EntityUpdatedEventArgs> combined = (EventHandler<EntityUpdatedEventArgs>)Delegate.Combine(original, value);
            updated = combined;
            // The comparison inside CompareExchange is by reference. The field is written only if
            // it still holds exactly the delegate read into original; a different delegate with
            // the same handlers would still count as a change and force a retry.
            EventHandler<EntityUpdatedEventArgs> exchanged = Interlocked.CompareExchange<EventHandler<EntityUpdatedEventArgs>>(ref controller._entityUpdated, updated, original);
            current = exchanged;
            // 47 on success, 46 to retry after a concurrent change.
            int state = (((object)current != original) ? 1 : 0) * -1 + 47;
            next = state;
        }
        /// <summary>
        /// Retry pass of the lock-free subscribe for EntityOffline.
        /// </summary>
        private static void AddEntityOfflineRetryStep(ref int next, ref int exit, ref int branch, ref EventHandler<EntityOfflineEventArgs> current, ref EventHandler<EntityOfflineEventArgs>? original, ref EventHandler<EntityOfflineEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<EntityOfflineEventArgs> value)
        {
            // current holds the value returned by the previous, failed exchange, so the retry
            // starts from the newest list without reading the field again; each pass works on a
            // snapshot and never locks.
            EventHandler<EntityOfflineEventArgs> handler = current;
            original = handler;
            EventHandler<EntityOfflineEventArgs> combined = (EventHandler<EntityOfflineEventArgs>)Delegate.Combine(original, value);
            updated = combined;
            EventHandler<EntityOfflineEventArgs> exchanged = Interlocked.CompareExchange<EventHandler<EntityOfflineEventArgs>>(ref controller._entityOffline, updated, original);
            current = exchanged;
            // 41 on success, 40 to retry after a concurrent change.
            int state = (((object)current != original) ? 1 : 0) * -1 + 41;
            next = state;
        }
        /// <summary>
        /// Wraps the observer so it only sees entities accepted by the Milan filter before
        /// registering it.
        /// </summary>
        private static void RegisterFilteredObserverStep(ref int next, ref int exit, ref int branch, ref ControllerObserver registered, bool filtered, ControllerObserver observer, LaAvdeccEntitiesController controller)
        {
            // The filter delegate is created once and cached in a static field; a concurrent first
            // call may build it twice, which is harmless since both instances behave the same.
            ControllerObserver filteredObserver = new FilterControllerObserver(observer, CachedLambdas.MilanFilter ?? (CachedLambdas.MilanFilter = (entity, _) => entity.getMilanInfo() is { } milanInfo && la.avdecc.avdeccEntityModel.isGreaterOrEqual(milanInfo.specificationVersion, new MilanVersion((byte)1, (byte)3))));
            // registered receives the wrapper, so the object passed to the controller and stored
            // in _observers is the filtering wrapper rather than the caller's observer. The
            // wrapped observer is reached only through the wrapper.
            registered = filteredObserver;
            // Registration with the controller comes before adding to the local list, so the list
            // only holds observers the controller already knows.
            controller._controller.RegisterObserver(registered);
            // The local list is what the refresh logic walks to make each observer forget an
            // entity, so every registered observer must be added here.
            controller._observers.Add(registered);
            exit = 0;
        }
        /// <summary>
        /// Branches on the unsolicited notification state: 25 when the entity is registered, 19
        /// otherwise.
        /// </summary>
        private static void CheckUnsolicitedRegisterStateStep(ref int next, ref int exit, ref int branch, ref EntityUpdatedContext context, ref object sync, ref int delaySeconds, ref DateTime discoveryTime, ref TimeSpan remaining, LaAvdeccEntitiesController controller, EntityUpdatedEventArgs args)
        {
            int state = ((context.e.Entity.UnsolicitedRegisterState == UnsolicitedRegisterState.Registered) ? 1 : 0) * 6 + 19;
            next = state;
        }
        /// <summary>
        /// Forwards a batch virtual-entity load; the result type carries the outcome rather than a
        /// single flag.
        /// </summary>
        private static VirtualEntityLoadResult LoadVirtualEntitiesStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller, string path, bool option)
        {
            VirtualEntityLoadResult result = controller._controller.LoadVirtualEntities(path, option);
            exit = 0;
            return result;
        }
        /// <summary>
        /// Standard dispose pattern: release managed resources, then suppress finalization so the
        /// finalizer does not run a second cleanup.
        /// </summary>
        private static void DisposeStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller)
        {
            controller.Dispose(true);
            GC.SuppressFinalize(controller);
            exit = 0;
        }
        /// <summary>
        /// Returns the controller's success flag unchanged; path and option go straight through,
        /// and no event is raised here for the loaded entity.
        /// </summary>
        private static bool LoadVirtualEntityStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller, string path, bool option)
        {
            bool result = controller._controller.LoadVirtualEntity(path, option);
            exit = 0;
            return result;
        }
        /// <summary>
        /// Retry pass of the lock-free subscribe for RemoteControllerOnline; it starts from the
        /// delegate returned by the last failed exchange and combines the new handler onto it.
        /// </summary>
        private static void AddRemoteControllerOnlineRetryStep(ref int next, ref int exit, ref int branch, ref EventHandler<AvdeccControllerEventArgs> current, ref EventHandler<AvdeccControllerEventArgs>? original, ref EventHandler<AvdeccControllerEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<AvdeccControllerEventArgs> value)
        {
            EventHandler<AvdeccControllerEventArgs> handler = current;
            original = handler;
            EventHandler<AvdeccControllerEventArgs> combined = (EventHandler<AvdeccControllerEventArgs>)Delegate.Combine(original, value);
            updated = combined;
            EventHandler<AvdeccControllerEventArgs> exchanged = Interlocked.CompareExchange<EventHandler<AvdeccControllerEventArgs>>(ref controller._remoteControllerOnline, updated, original);
            current = exchanged;
            // Worked: after a lost race current != original gives 1 * -1 + 53 = 52 to run the
            // retry again; after a successful publish it gives 0 * -1 + 53 = 53.
            int state = (((object)current != original) ? 1 : 0) * -1 + 53;
            next = state;
        }
        /// <summary>
        /// Schedules a second look at the entity five seconds later; the continuation runs whether
        /// the delay completes or faults.
        /// </summary>
        private static void ScheduleDelayedRefreshStep(ref int next, ref int exit, ref int branch, ref EntityUpdatedContext context, ref object sync, ref int delaySeconds, ref DateTime discoveryTime, ref TimeSpan remaining, LaAvdeccEntitiesController controller, EntityUpdatedEventArgs args)
        {
            // Copied into a local because a lambda cannot capture a ref parameter; the
            // continuation keeps this context object alive until the delay has passed.
            var updated = context;
            // The delay task is neither awaited nor stored, so this step returns before the
            // refresh runs and nothing can cancel the pending refresh. Because ContinueWith runs
            // on completion in any state, the refresh runs even if the delay task faults.
            Task.Delay(5000).ContinueWith(_ => RefreshIfUnchanged(updated.owner, updated.e.Entity));
            exit = 0;
        }
        private static bool GetIsOnlineStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller)
        {
            bool isOnline = controller._controller.IsOnline;
            exit = 0;
            return isOnline;
        }
        private static void EndEntityDiscoveredHandlerChangeStep(ref int next, ref int exit, ref int branch, ref EventHandler<IAvdeccEntity> current, ref EventHandler<IAvdeccEntity>? original, ref EventHandler<IAvdeccEntity> updated, LaAvdeccEntitiesController controller, EventHandler<IAvdeccEntity> value)
        {
            exit = 0;
        }
        /// <summary>
        /// Builds the context for a simulated upgrade: 20 s of uploading, 10 s of storing,
        /// reporting once per second.
        /// </summary>
        private static Task StartMockedFirmwareUpdateStep(ref int next, ref int exit, ref int branch, ref MockedFirmwareUpdateContext context, IProgress<FirmwareUpgradeProgressData> progress, CancellationToken cancellationToken)
        {
            // A new context per call, so two simulated upgrades running at once each keep their
            // own progress sink, token and timings.
            MockedFirmwareUpdateContext created = new MockedFirmwareUpdateContext();
            context = created;
            context.progressHandle = progress;
            context.cancellationToken = cancellationToken;
            // With a 1 s step, the 20 s uploading phase yields upload reports for steps 0 to 20
            // and the 10 s storing phase steps 0 to 10, since each loop runs while the step is at
            // most the phase length in seconds.
            context.uploadingTime = TimeSpan.FromSeconds(20.0);
            context.storingTime = TimeSpan.FromSeconds(10.0);
            context.stepDelay = TimeSpan.FromSeconds(1.0);
            // The token passed to Task.Run only prevents the start; cancellation during the run is
            // honoured by the explicit checks in the state machine.
            var update = context;
            Task task = Task.Run(() => RunMockedFirmwareUpdate(update.progressHandle, update.cancellationToken), context.cancellationToken);
            exit = 0;
            return task;
        }
        /// <summary>
        /// Virtual entities cannot run a real upgrade, so they get the simulated sequence instead
        /// of the controller call.
        /// </summary>
        private static Task RunMockedFirmwareUpdateStep(ref int next, ref int exit, ref int branch, ref bool? isVirtual, ref bool? isVirtualResult, LaAvdeccEntitiesController controller, ulong entityId, FirmwareUpgradeMemoryObject memoryObject, byte[] firmware, IProgress<FirmwareUpgradeProgressData> progress, CancellationToken cancellationToken)
        {
            Task task = RunMockedFirmwareUpdate(progress, cancellationToken);
            exit = 0;
            return task;
        }
        private static IChannelMappingsDataStore GetChannelMappingsDataStoreStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller)
        {
            LaAvdeccChannelMappingsDataStore dataStore = controller._channelMappingsDataStore;
            exit = 0;
            return dataStore;
        }
        /// <summary>
        /// First pass of the lock-free unsubscribe for EntityOffline: reads the field, removes the
        /// handler and tries to publish the result.
        /// </summary>
        private static void RemoveEntityOfflineStep(ref int next, ref int exit, ref int branch, ref EventHandler<EntityOfflineEventArgs> current, ref EventHandler<EntityOfflineEventArgs>? original, ref EventHandler<EntityOfflineEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<EntityOfflineEventArgs> value)
        {
            // The live field is read once here; the retry pass reuses what the exchange returned
            // instead of reading the field again.
            EventHandler<EntityOfflineEventArgs> handler = controller._entityOffline;
            current = handler;
            EventHandler<EntityOfflineEventArgs> previous = current;
            original = previous;
            // Delegate.Remove returns the original list when the handler is absent and null when
            // it was the last one, so unsubscribing twice is harmless.
            EventHandler<EntityOfflineEventArgs> removed = (EventHandler<EntityOfflineEventArgs>)Delegate.Remove(original, value);
            updated = removed;
            handler = Interlocked.CompareExchange<EventHandler<EntityOfflineEventArgs>>(ref controller._entityOffline, updated, original);
            current = handler;
            // 44 on success, 43 to retry.
            int state = (((object)current != original) ? 1 : 0) * -1 + 44;
            next = state;
        }
        /// <summary>
        /// Retry pass of the lock-free unsubscribe for RemoteControllerOnline.
        /// </summary>
        private static void RemoveRemoteControllerOnlineRetryStep(ref int next, ref int exit, ref int branch, ref EventHandler<AvdeccControllerEventArgs> current, ref EventHandler<AvdeccControllerEventArgs>? original, ref EventHandler<AvdeccControllerEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<AvdeccControllerEventArgs> value)
        {
            EventHandler<AvdeccControllerEventArgs> handler = current;
            original = handler;
            // Delegate.Remove takes out the last occurrence of value only, so a handler that was
            // subscribed twice needs two unsubscribes before it stops being called.
            EventHandler<AvdeccControllerEventArgs> removed = (EventHandler<AvdeccControllerEventArgs>)Delegate.Remove(original, value);
            updated = removed;
            EventHandler<AvdeccControllerEventArgs> exchanged = Interlocked.CompareExchange<EventHandler<AvdeccControllerEventArgs>>(ref controller._remoteControllerOnline, updated, original);
            current = exchanged;
            // 56 on success, 55 to retry.
            int state = (((object)current != original) ? 1 : 0) * -1 + 56;
            next = state;
        }
        private static IAvdeccEntitiesDataStore GetEntitiesDataStoreStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller)
        {
            LaAvdeccEntitiesDataStore dataStore = controller._entitiesDataStore;
            exit = 0;
            return dataStore;
        }
        private static Controller GetRawControllerStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller)
        {
            Controller rawController = controller._controller.RawController;
            exit = 0;
            return rawController;
        }
        private static void EndEntityOfflineHandlerChangeStep(ref int next, ref int exit, ref int branch, ref EventHandler<EntityOfflineEventArgs> current, ref EventHandler<EntityOfflineEventArgs>? original, ref EventHandler<EntityOfflineEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<EntityOfflineEventArgs> value)
        {
            exit = 0;
        }
        private static void UnloadVirtualEntityStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller, ulong entityId)
        {
            controller._controller.UnloadVirtualEntity(entityId);
            exit = 0;
        }
        /// <summary>
        /// First pass of the lock-free subscribe for OnlineStatusChanged; on a lost race control
        /// moves to the retry step, which starts from the value the exchange returned.
        /// </summary>
        private static void AddOnlineStatusChangedStep(ref int next, ref int exit, ref int branch, ref EventHandler<OnlineStatusChangedEventArgs> current, ref EventHandler<OnlineStatusChangedEventArgs>? original, ref EventHandler<OnlineStatusChangedEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<OnlineStatusChangedEventArgs> value)
        {
            EventHandler<OnlineStatusChangedEventArgs> handler = controller._onlineStatusChanged;
            current = handler;
            EventHandler<OnlineStatusChangedEventArgs> previous = current;
            original = previous;
            EventHandler<OnlineStatusChangedEventArgs> combined = (EventHandler<OnlineStatusChangedEventArgs>)Delegate.Combine(original, value);
            updated = combined;
            handler = Interlocked.CompareExchange<EventHandler<OnlineStatusChangedEventArgs>>(ref controller._onlineStatusChanged, updated, original);
            current = handler;
            // Same selector as the retry pass: current != original gives 1 * -1 + 65 = 64 after a
            // lost race, while a successful publish leaves them equal and gives 65.
            int state = (((object)current != original) ? 1 : 0) * -1 + 65;
            next = state;
        }
        private static bool ExportFullNetworkStateStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller, string path, bool option)
        {
            bool result = controller._controller.ExportFullNetworkState(path, option);
            exit = 0;
            return result;
        }
        private static void EndEntityUpdatedHandlerChangeStep(ref int next, ref int exit, ref int branch, ref EventHandler<EntityUpdatedEventArgs> current, ref EventHandler<EntityUpdatedEventArgs>? original, ref EventHandler<EntityUpdatedEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<EntityUpdatedEventArgs> value)
        {
            exit = 0;
        }
        /// <summary>
        /// Detaches in the reverse direction of construction: first the event forwarding from the
        /// entity store, then every observer, and only then disposes the controller so no callback
        /// reaches a store after teardown.
        /// </summary>
        private static void ReleaseManagedResourcesStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller, bool disposing)
        {
            // A new delegate built from the same instance and method compares equal to the
            // subscribed one, so these removals detach the original handlers.
            controller._entitiesDataStore.EntityDiscovered -= new EventHandler<IAvdeccEntity>(controller.OnEntityDiscovered);
            controller._entitiesDataStore.EntityOffline -= new EventHandler<EntityOfflineEventArgs>(controller.OnEntityOffline);
            controller._entitiesDataStore.EntityUpdated -= new EventHandler<EntityUpdatedEventArgs>(controller.OnEntityUpdated);
            controller._entitiesDataStore.RemoteControllerOnline -= new EventHandler<AvdeccControllerEventArgs>(controller.OnRemoteControllerOnline);
            controller._entitiesDataStore.RemoteControllerOffline -= new EventHandler<AvdeccControllerEventArgs>(controller.OnRemoteControllerOffline);
            // Seven stores and providers are removed from the controller one by one, the entity
            // store first, right after its five event subscriptions above were detached.
            controller._controller.UnregisterObserver(controller._entitiesDataStore);
            controller._controller.UnregisterObserver(controller._connectionsProvider);
            controller._controller.UnregisterObserver(controller._channelMappingsDataStore);
            controller._controller.UnregisterObserver(controller._streamInfoProvider);
            controller._controller.UnregisterObserver(controller._audioClusterDataStore);
            controller._controller.UnregisterObserver(controller._countersDataStore);
            controller._controller.UnregisterObserver(controller._avbInterfaceInfoProvider);
            // Disposing the controller last ensures no observer is still registered when it shuts
            // down.
            controller._controller.Dispose();
            // Set after cleanup so a second Dispose call skips the teardown.
            controller._disposedValue = true;
            exit = 0;
        }
        private static IAvdeccStreamInfoProvider GetStreamInfoProviderStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller)
        {
            LaAvdeccStreamInfoProvider provider = controller._streamInfoProvider;
            exit = 0;
            return provider;
        }
        /// <summary>
        /// Copies the field into a local before the null check so a concurrent unsubscribe cannot
        /// null it between the check and the call.
        /// </summary>
        private static void RaiseRemoteControllerOfflineStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller, AvdeccControllerEventArgs args)
        {
            EventHandler<AvdeccControllerEventArgs>? handler = controller._remoteControllerOffline;
            if (handler is null)
            {
                exit = 0;
                return;
            }
            // Handlers run synchronously on the raising thread, with this controller as sender and
            // the arguments passed through unchanged.
            handler(controller, args);
            exit = 0;
        }
        /// <summary>
        /// Retry pass of the lock-free subscribe for RemoteControllerOffline.
        /// </summary>
        private static void AddRemoteControllerOfflineRetryStep(ref int next, ref int exit, ref int branch, ref EventHandler<AvdeccControllerEventArgs> current, ref EventHandler<AvdeccControllerEventArgs>? original, ref EventHandler<AvdeccControllerEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<AvdeccControllerEventArgs> value)
        {
            EventHandler<AvdeccControllerEventArgs> handler = current;
            original = handler;
            // The retry combines onto the latest list, so a handler added by a concurrent
            // subscriber in between is kept rather than overwritten.
            EventHandler<AvdeccControllerEventArgs> combined = (EventHandler<AvdeccControllerEventArgs>)Delegate.Combine(original, value);
            updated = combined;
            EventHandler<AvdeccControllerEventArgs> exchanged = Interlocked.CompareExchange<EventHandler<AvdeccControllerEventArgs>>(ref controller._remoteControllerOffline, updated, original);
            current = exchanged;
            // 59 on success, 58 to retry.
            int state = (((object)current != original) ? 1 : 0) * -1 + 59;
            next = state;
        }
        /// <summary>
        /// First pass of the lock-free subscribe for EntityDiscovered.
        /// </summary>
        private static void AddEntityDiscoveredStep(ref int next, ref int exit, ref int branch, ref EventHandler<IAvdeccEntity> current, ref EventHandler<IAvdeccEntity>? original, ref EventHandler<IAvdeccEntity> updated, LaAvdeccEntitiesController controller, EventHandler<IAvdeccEntity> value)
        {
            EventHandler<IAvdeccEntity> handler = controller._entityDiscovered;
            current = handler;
            EventHandler<IAvdeccEntity> previous = current;
            original = previous;
            EventHandler<IAvdeccEntity> combined = (EventHandler<IAvdeccEntity>)Delegate.Combine(original, value);
            updated = combined;
            handler = Interlocked.CompareExchange<EventHandler<IAvdeccEntity>>(ref controller._entityDiscovered, updated, original);
            current = handler;
            // Worked: current != original gives 1 * -1 + 35 = 34, the retry; an exchange that
            // found the field unchanged gives 35.
            int state = (((object)current != original) ? 1 : 0) * -1 + 35;
            next = state;
        }
        private static ulong GetControllerEntityIdStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller)
        {
            ulong entityId = controller._controller.ControllerEntityId;
            exit = 0;
            return entityId;
        }
        /// <summary>
        /// First pass of the lock-free unsubscribe for EntityUpdated; 50 on success, 49 to retry.
        /// </summary>
        private static void RemoveEntityUpdatedStep(ref int next, ref int exit, ref int branch, ref EventHandler<EntityUpdatedEventArgs> current, ref EventHandler<EntityUpdatedEventArgs>? original, ref EventHandler<EntityUpdatedEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<EntityUpdatedEventArgs> value)
        {
            EventHandler<EntityUpdatedEventArgs> handler = controller._entityUpdated;
            current = handler;
            EventHandler<EntityUpdatedEventArgs> previous = current;
            original = previous;
            // Removing a handler that was never subscribed returns original itself; the exchange
            // then writes back the same reference and the step counts it as a success.
            EventHandler<EntityUpdatedEventArgs> removed = (EventHandler<EntityUpdatedEventArgs>)Delegate.Remove(original, value);
            updated = removed;
            handler = Interlocked.CompareExchange<EventHandler<EntityUpdatedEventArgs>>(ref controller._entityUpdated, updated, original);
            current = handler;
            int state = (((object)current != original) ? 1 : 0) * -1 + 50;
            next = state;
        }
        /// <summary>
        /// First pass of the lock-free subscribe for RemoteControllerOffline.
        /// </summary>
        private static void AddRemoteControllerOfflineStep(ref int next, ref int exit, ref int branch, ref EventHandler<AvdeccControllerEventArgs> current, ref EventHandler<AvdeccControllerEventArgs>? original, ref EventHandler<AvdeccControllerEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<AvdeccControllerEventArgs> value)
        {
            EventHandler<AvdeccControllerEventArgs> handler = controller._remoteControllerOffline;
            current = handler;
            EventHandler<AvdeccControllerEventArgs> previous = current;
            original = previous;
            EventHandler<AvdeccControllerEventArgs> combined = (EventHandler<AvdeccControllerEventArgs>)Delegate.Combine(original, value);
            updated = combined;
            handler = Interlocked.CompareExchange<EventHandler<AvdeccControllerEventArgs>>(ref controller._remoteControllerOffline, updated, original);
            current = handler;
            // After a lost race the selector gives 58 for the retry pass; a successful publish
            // gives 59.
            int state = (((object)current != original) ? 1 : 0) * -1 + 59;
            next = state;
        }
        /// <summary>
        /// First pass of the lock-free unsubscribe for RemoteControllerOnline.
        /// </summary>
        private static void RemoveRemoteControllerOnlineStep(ref int next, ref int exit, ref int branch, ref EventHandler<AvdeccControllerEventArgs> current, ref EventHandler<AvdeccControllerEventArgs>? original, ref EventHandler<AvdeccControllerEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<AvdeccControllerEventArgs> value)
        {
            EventHandler<AvdeccControllerEventArgs> handler = controller._remoteControllerOnline;
            current = handler;
            EventHandler<AvdeccControllerEventArgs> previous = current;
            original = previous;
            EventHandler<AvdeccControllerEventArgs> removed = (EventHandler<AvdeccControllerEventArgs>)Delegate.Remove(original, value);
            updated = removed;
            handler = Interlocked.CompareExchange<EventHandler<AvdeccControllerEventArgs>>(ref controller._remoteControllerOnline, updated, original);
            current = handler;
            // Worked: a lost race gives 1 * -1 + 56 = 55, the retry pass; a successful exchange
            // gives 56. The retry pass uses the identical selector.
            int state = (((object)current != original) ? 1 : 0) * -1 + 56;
            next = state;
        }
        private static void EndEntityUpdatedHandlerChangeStep2(ref int next, ref int exit, ref int branch, ref EventHandler<EntityUpdatedEventArgs> current, ref EventHandler<EntityUpdatedEventArgs>? original, ref EventHandler<EntityUpdatedEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<EntityUpdatedEventArgs> value)
        {
            exit = 0;
        }
        private static void RebootStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller, ulong entityId)
        {
            controller._controller.Reboot(entityId);
            exit = 0;
        }
        /// <summary>
        /// Throws EntityNotFoundException for an unknown id; otherwise picks 101 when the entity
        /// supports a system id, 100 when it does not.
        /// </summary>
        private static void CheckSystemIdSupportedStep(ref int next, ref int exit, ref int branch, ref object sync, LaAvdeccEntitiesController controller, ulong entityId, ulong systemId, string label)
        {
            // Worked: a supported system id gives 1 * 1 + 100 = 101, an unsupported one 100. For
            // an unknown id the exception is thrown before next is written, so no branch is chosen
            // at all.
            int state = ((controller._entitiesDataStore.GetEntity(entityId) ?? throw new EntityNotFoundException(entityId)).SystemId.IsSupported ? 1 : 0) * 1 + 100;
            next = state;
        }
        /// <summary>
        /// Retry pass of the lock-free unsubscribe for EntityUpdated.
        /// </summary>
        private static void RemoveEntityUpdatedRetryStep(ref int next, ref int exit, ref int branch, ref EventHandler<EntityUpdatedEventArgs> current, ref EventHandler<EntityUpdatedEventArgs>? original, ref EventHandler<EntityUpdatedEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<EntityUpdatedEventArgs> value)
        {
            EventHandler<EntityUpdatedEventArgs> handler = current;
            original = handler;
            EventHandler<EntityUpdatedEventArgs> removed = (EventHandler<EntityUpdatedEventArgs>)Delegate.Remove(original, value);
            updated = removed;
            EventHandler<EntityUpdatedEventArgs> exchanged = Interlocked.CompareExchange<EventHandler<EntityUpdatedEventArgs>>(ref controller._entityUpdated, updated, original);
            current = exchanged;
            // Worked: another lost race gives 49 so the retry runs again; once the shortened list
            // is stored the selector gives 50.
            int state = (((object)current != original) ? 1 : 0) * -1 + 50;
            next = state;
        }
        private static System.Collections.ObjectModel.ReadOnlyDictionary<ulong, AvdeccController> GetRemoteControllersStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller)
        {
            // A read-only dictionary from the entity store, keyed by ulong; callers cannot add or
            // remove remote controllers through it.
            System.Collections.ObjectModel.ReadOnlyDictionary<ulong, AvdeccController> remoteControllers = controller._entitiesDataStore.GetRemoteControllers();
            exit = 0;
            return remoteControllers;
        }
        private static void EndRemoteControllerHandlerChangeStep3(ref int next, ref int exit, ref int branch, ref EventHandler<AvdeccControllerEventArgs> current, ref EventHandler<AvdeccControllerEventArgs>? original, ref EventHandler<AvdeccControllerEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<AvdeccControllerEventArgs> value)
        {
            exit = 0;
        }
        /// <summary>
        /// Re-enumerates the entity right away, used when it was discovered long enough ago.
        /// </summary>
        private static void RefreshUpdatedEntityStep(ref int next, ref int exit, ref int branch, ref EntityUpdatedContext context, ref object sync, ref int delaySeconds, ref DateTime discoveryTime, ref TimeSpan remaining, LaAvdeccEntitiesController controller, EntityUpdatedEventArgs args)
        {
            // Goes through this class's RefreshEntity rather than calling _controller directly, so
            // the refresh takes the same path as any other refresh request on this controller.
            controller.RefreshEntity(context.e.Entity);
            exit = 0;
        }
        private static ushort GetProgIdStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller)
        {
            ushort progId = controller._controller.ProgId;
            exit = 0;
            return progId;
        }
        private static void EndOnlineStatusHandlerChangeStep(ref int next, ref int exit, ref int branch, ref EventHandler<OnlineStatusChangedEventArgs> current, ref EventHandler<OnlineStatusChangedEventArgs>? original, ref EventHandler<OnlineStatusChangedEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<OnlineStatusChangedEventArgs> value)
        {
            exit = 0;
        }
        /// <summary>
        /// Entity passes the filter; reached when it is not in the middle of an enumeration.
        /// </summary>
        private static bool AcceptEntityStep(ref int next, ref int exit, ref int branch, ref object sync, ref bool? enumerating, ref bool? enumeratingResult, string name, LaAvdeccEntitiesController controller, ControlledEntity entity)
        {
            bool accepted = true;
            exit = 0;
            return accepted;
        }
        private static void SetOnlineStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller, string interfaceName)
        {
            controller._controller.SetOnline(interfaceName);
            exit = 0;
        }
        /// <summary>
        /// Entity is filtered out; reached while its enumeration is in progress.
        /// </summary>
        private static bool RejectEntityStep(ref int next, ref int exit, ref int branch, ref object sync, ref bool? enumerating, ref bool? enumeratingResult, string name, LaAvdeccEntitiesController controller, ControlledEntity entity)
        {
            bool accepted = false;
            exit = 0;
            return accepted;
        }
        private static IAvdeccEntity GetEntityStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller, ulong entityId)
        {
            // Returns the store's result unchecked. CheckSystemIdSupportedStep turns a null from
            // the store into EntityNotFoundException, while the context classes compare the
            // owner's GetEntity result with null and skip the command quietly.
            IAvdeccEntity entity = controller._entitiesDataStore.GetEntity(entityId);
            exit = 0;
            return entity;
        }
        private static IAudioClusterDataStore GetAudioClusterDataStoreStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller)
        {
            LaAudioClusterDataStore dataStore = controller._audioClusterDataStore;
            exit = 0;
            return dataStore;
        }
        private static void SetOfflineStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller)
        {
            controller._controller.SetOffline();
            exit = 0;
        }
        /// <summary>
        /// First pass of the lock-free subscribe for EntityOffline.
        /// </summary>
        private static void AddEntityOfflineStep(ref int next, ref int exit, ref int branch, ref EventHandler<EntityOfflineEventArgs> current, ref EventHandler<EntityOfflineEventArgs>? original, ref EventHandler<EntityOfflineEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<EntityOfflineEventArgs> value)
        {
            EventHandler<EntityOfflineEventArgs> handler = controller._entityOffline;
            current = handler;
            EventHandler<EntityOfflineEventArgs> previous = current;
            original = previous;
            EventHandler<EntityOfflineEventArgs> combined = (EventHandler<EntityOfflineEventArgs>)Delegate.Combine(original, value);
            updated = combined;
            handler = Interlocked.CompareExchange<EventHandler<EntityOfflineEventArgs>>(ref controller._entityOffline, updated, original);
            current = handler;
            // Worked: a lost race gives 1 * -1 + 41 = 40 for the retry pass; success gives 41.
            int state = (((object)current != original) ? 1 : 0) * -1 + 41;
            next = state;
        }
        private static System.Collections.ObjectModel.ReadOnlyCollection<IAvdeccEntity> GetDiscoveredEntitiesStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller)
        {
            // A read-only collection from the entity store; it cannot be changed through this
            // reference.
            System.Collections.ObjectModel.ReadOnlyCollection<IAvdeccEntity> entities = controller._entitiesDataStore.GetDiscoveredAvdeccEntities();
            exit = 0;
            return entities;
        }
        private static IAvdeccConnectionsProvider GetConnectionsProviderStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller)
        {
            LaAvdeccConnectionsProvider provider = controller._connectionsProvider;
            exit = 0;
            return provider;
        }
        /// <summary>
        /// 24 for a real entity, 23 for a virtual one.
        /// </summary>
        private static void CheckNotVirtualStep(ref int next, ref int exit, ref int branch, ref EntityUpdatedContext context, ref object sync, ref int delaySeconds, ref DateTime discoveryTime, ref TimeSpan remaining, LaAvdeccEntitiesController controller, EntityUpdatedEventArgs args)
        {
            int state = (context.e.Entity.IsVirtual ? 0 : 1) * 1 + 23;
            next = state;
        }
        /// <summary>
        /// Real devices go through the controller's upgrade, which receives the same progress sink
        /// and token as the simulated path.
        /// </summary>
        private static Task PerformFirmwareUpgradeStep(ref int next, ref int exit, ref int branch, ref bool? isVirtual, ref bool? isVirtualResult, LaAvdeccEntitiesController controller, ulong entityId, FirmwareUpgradeMemoryObject memoryObject, byte[] firmware, IProgress<FirmwareUpgradeProgressData> progress, CancellationToken cancellationToken)
        {
            Task task = controller._controller.PerformFirmwareUpgrade(entityId, memoryObject, firmware, progress, cancellationToken);
            exit = 0;
            return task;
        }
        /// <summary>
        /// First pass of the lock-free unsubscribe for OnlineStatusChanged; 68 on success, 67 to
        /// retry.
        /// </summary>
        private static void RemoveOnlineStatusChangedStep(ref int next, ref int exit, ref int branch, ref EventHandler<OnlineStatusChangedEventArgs> current, ref EventHandler<OnlineStatusChangedEventArgs>? original, ref EventHandler<OnlineStatusChangedEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<OnlineStatusChangedEventArgs> value)
        {
            EventHandler<OnlineStatusChangedEventArgs> handler = controller._onlineStatusChanged;
            current = handler;
            EventHandler<OnlineStatusChangedEventArgs> previous = current;
            original = previous;
            EventHandler<OnlineStatusChangedEventArgs> removed = (EventHandler<OnlineStatusChangedEventArgs>)Delegate.Remove(original, value);
            updated = removed;
            handler = Interlocked.CompareExchange<EventHandler<OnlineStatusChangedEventArgs>>(ref controller._onlineStatusChanged, updated, original);
            current = handler;
            int state = (((object)current != original) ? 1 : 0) * -1 + 68;
            next = state;
        }
        private static void EndEntityDiscoveredHandlerChangeStep2(ref int next, ref int exit, ref int branch, ref EventHandler<IAvdeccEntity> current, ref EventHandler<IAvdeccEntity>? original, ref EventHandler<IAvdeccEntity> updated, LaAvdeccEntitiesController controller, EventHandler<IAvdeccEntity> value)
        {
            exit = 0;
        }
        /// <summary>
        /// 4 registers the Milan-filtered wrapper, 3 registers the observer as given.
        /// </summary>
        private static void CheckObserverFilterStep(ref int next, ref int exit, ref int branch, ref ControllerObserver registered, bool filtered, ControllerObserver observer, LaAvdeccEntitiesController controller)
        {
            int state = (filtered ? 1 : 0) * 1 + 3;
            next = state;
        }
        private static ControllerInterface GetControllerInterfaceStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller)
        {
            ControllerInterface controllerInterface = controller._controllerInterface;
            exit = 0;
            return controllerInterface;
        }
        /// <summary>
        /// An unknown entity leaves the nullable empty, and GetValueOrDefault then treats it as not
        /// virtual: 95 runs the simulated upgrade, 94 the real one.
        /// </summary>
        private static Task CheckVirtualFirmwareTargetStep(ref int next, ref int exit, ref int branch, ref bool? isVirtual, ref bool? isVirtualResult, LaAvdeccEntitiesController controller, ulong entityId, FirmwareUpgradeMemoryObject memoryObject, byte[] firmware, IProgress<FirmwareUpgradeProgressData> progress, CancellationToken cancellationToken)
        {
            int state = (isVirtualResult.GetValueOrDefault() ? 1 : 0) * 1 + 94;
            next = state;
            // No task exists yet at this point: the default null is returned and the decision
            // travels only in next.
            Task task = default;
            return task;
        }
        private static void RegisterObserverStep(ref int next, ref int exit, ref int branch, ref ControllerObserver registered, bool filtered, ControllerObserver observer, LaAvdeccEntitiesController controller)
        {
            ControllerObserver plainObserver = observer;
            registered = plainObserver;
            // Same order as the filtered variant: the controller learns of the observer first,
            // then it joins _observers, which the watchdog walks to make each observer forget an
            // entity.
            controller._controller.RegisterObserver(registered);
            controller._observers.Add(registered);
            exit = 0;
        }
        /// <summary>
        /// Plain refresh used when the entity is not an AvdeccEntity, so no enumeration bookkeeping
        /// is possible.
        /// </summary>
        private static void RefreshEntityStep(ref int next, ref int exit, ref int branch, ref EntityRefreshContext context, LaAvdeccEntitiesController controller, IAvdeccEntity entity)
        {
            controller._controller.RefreshEntity(context.entity);
            exit = 0;
        }
        /// <summary>
        /// 114 while the entity is being enumerated, 115 when it is not; a missing value counts as
        /// not enumerating.
        /// </summary>
        private static bool CheckEnumerationInProgressStep(ref int next, ref int exit, ref int branch, ref object sync, ref bool? enumerating, ref bool? enumeratingResult, string name, LaAvdeccEntitiesController controller, ControlledEntity entity)
        {
            // Worked: enumerating true gives 0 * 1 + 114 = 114; false, or a nullable without a
            // value, gives 115.
            int state = (enumeratingResult.GetValueOrDefault() ? 0 : 1) * 1 + 114;
            next = state;
            // The bool returned here is not the filter result; only next carries the outcome, and
            // the accept or reject steps return the actual answer.
            bool accepted = default;
            return accepted;
        }
        /// <summary>
        /// Retry pass of the lock-free unsubscribe for RemoteControllerOffline; 62 on success, 61
        /// to retry.
        /// </summary>
        private static void RemoveRemoteControllerOfflineRetryStep(ref int next, ref int exit, ref int branch, ref EventHandler<AvdeccControllerEventArgs> current, ref EventHandler<AvdeccControllerEventArgs>? original, ref EventHandler<AvdeccControllerEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<AvdeccControllerEventArgs> value)
        {
            EventHandler<AvdeccControllerEventArgs> handler = current;
            original = handler;
            // If value is absent from the latest list, Remove returns that list unchanged and the
            // exchange succeeds without altering it.
            EventHandler<AvdeccControllerEventArgs> removed = (EventHandler<AvdeccControllerEventArgs>)Delegate.Remove(original, value);
            updated = removed;
            EventHandler<AvdeccControllerEventArgs> exchanged = Interlocked.CompareExchange<EventHandler<AvdeccControllerEventArgs>>(ref controller._remoteControllerOffline, updated, original);
            current = exchanged;
            int state = (((object)current != original) ? 1 : 0) * -1 + 62;
            next = state;
        }
        /// <summary>
        /// Local copy guards against a concurrent unsubscribe between the null check and the
        /// invocation.
        /// </summary>
        private static void RaiseEntityOfflineStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller, EntityOfflineEventArgs args)
        {
            EventHandler<EntityOfflineEventArgs>? handler = controller._entityOffline;
            if (handler is null)
            {
                exit = 0;
                return;
            }
            // A handler that throws stops the remaining handlers in the invocation list, and the
            // exception propagates to whoever raised the event.
            handler(controller, args);
            exit = 0;
        }
        /// <summary>
        /// First pass of the lock-free unsubscribe for EntityDiscovered; 38 on success, 37 to
        /// retry.
        /// </summary>
        private static void RemoveEntityDiscoveredStep(ref int next, ref int exit, ref int branch, ref EventHandler<IAvdeccEntity> current, ref EventHandler<IAvdeccEntity>? original, ref EventHandler<IAvdeccEntity> updated, LaAvdeccEntitiesController controller, EventHandler<IAvdeccEntity> value)
        {
            EventHandler<IAvdeccEntity> handler = controller._entityDiscovered;
            current = handler;
            EventHandler<IAvdeccEntity> previous = current;
            original = previous;
            EventHandler<IAvdeccEntity> removed = (EventHandler<IAvdeccEntity>)Delegate.Remove(original, value);
            updated = removed;
            handler = Interlocked.CompareExchange<EventHandler<IAvdeccEntity>>(ref controller._entityDiscovered, updated, original);
            current = handler;
            // Worked: a lost race gives 1 * -1 + 38 = 37 for the retry; success gives 38.
            int state = (((object)current != original) ? 1 : 0) * -1 + 38;
            next = state;
        }
        /// <summary>
        /// Path taken when finalizing without disposing: only marks the instance, touching no
        /// managed objects that may already be collected.
        /// </summary>
        private static void MarkDisposedStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller, bool disposing)
        {
            controller._disposedValue = true;
            exit = 0;
        }
        /// <summary>
        /// Retry pass of the lock-free unsubscribe for EntityOffline.
        /// </summary>
        private static void RemoveEntityOfflineRetryStep(ref int next, ref int exit, ref int branch, ref EventHandler<EntityOfflineEventArgs> current, ref EventHandler<EntityOfflineEventArgs>? original, ref EventHandler<EntityOfflineEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<EntityOfflineEventArgs> value)
        {
            EventHandler<EntityOfflineEventArgs> handler = current;
            original = handler;
            EventHandler<EntityOfflineEventArgs> removed = (EventHandler<EntityOfflineEventArgs>)Delegate.Remove(original, value);
            updated = removed;
            EventHandler<EntityOfflineEventArgs> exchanged = Interlocked.CompareExchange<EventHandler<EntityOfflineEventArgs>>(ref controller._entityOffline, updated, original);
            current = exchanged;
            // Worked: another lost race gives 43 again; once the shortened list is stored the
            // selector gives 44.
            int state = (((object)current != original) ? 1 : 0) * -1 + 44;
            next = state;
        }
        private static IPendingOperationProvider GetPendingOperationProviderStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller)
        {
            PendingOperationProviderAgregator provider = controller._pendingOperationProvider;
            exit = 0;
            return provider;
        }
        /// <summary>
        /// Waits out the rest of the 15 s window from discovery before refreshing. Example:
        /// discovered 6 s ago gives about 9 s remaining and a 9000 ms delay.
        /// </summary>
        private static void ScheduleRefreshAfterDiscoveryStep(ref int next, ref int exit, ref int branch, ref EntityUpdatedContext context, ref object sync, ref int delaySeconds, ref DateTime discoveryTime, ref TimeSpan remaining, LaAvdeccEntitiesController controller, EntityUpdatedEventArgs args)
        {
            // Rereads the discovery time instead of relying on the value CheckRecentDiscoveryStep
            // stored, so the wait is measured from the entity's current TimeOfDiscovery.
            DateTime discovered = context.e.Entity.TimeOfDiscovery;
            discoveryTime = discovered;
            // delaySeconds holds the window length written by CheckRecentDiscoveryStep, so both
            // steps use the same window for the decision and the wait.
            TimeSpan left = discoveryTime.AddSeconds((double)delaySeconds) - DateTime.Now;
            // Worked: 8.7 s left gives remaining.Seconds = 8 and an 8000 ms delay, the fraction
            // being dropped.
            remaining = left;
            // TimeSpan.Seconds is the seconds component (0 to 59), not the total, and a negative
            // remainder gives a negative component.
            var updated = context;
            Task.Delay(remaining.Seconds * 1000).ContinueWith(_ => RefreshIfUnchanged(updated.owner, updated.e.Entity));
            exit = 0;
        }
        /// <summary>
        /// 22 for a virtual entity, 21 for a real one.
        /// </summary>
        private static void CheckVirtualStep(ref int next, ref int exit, ref int branch, ref EntityUpdatedContext context, ref object sync, ref int delaySeconds, ref DateTime discoveryTime, ref TimeSpan remaining, LaAvdeccEntitiesController controller, EntityUpdatedEventArgs args)
        {
            int state = (context.e.Entity.IsVirtual ? 1 : 0) * 1 + 21;
            next = state;
        }
        /// <summary>
        /// Marks the entity as enumerating and resets its clock domain state so stale leader status
        /// is not shown while data is reloaded.
        /// </summary>
        private static void StartEnumerationStep(ref int next, ref int exit, ref int branch, ref EntityRefreshContext context, LaAvdeccEntitiesController controller, IAvdeccEntity entity)
        {
            // Set before the library refresh so that, while enumeration runs, the observer filter
            // finds EnumerationInProgress true for this entity and CheckEnumerationInProgressStep
            // selects 114.
            context.avdeccEntity.EnumerationInProgress = true;
            context.avdeccEntity.ClockDomainState = new ControllerServiceModel.Datastore.Model.ClockDomainState(string.Empty, ClockDomainLeaderState.Unknown, false);
            // The discovery time is remembered so the watchdog can tell whether the entity was
            // rediscovered meanwhile.
            context.lastDiscovery = context.avdeccEntity.TimeOfDiscovery;
            // Arms a 25 s watchdog before starting the refresh, so it runs even if the refresh
            // never completes.
            var refresh = context;
            // The watchdog task is neither awaited nor cancelled; when it fires it compares the
            // entity's discovery time with lastDiscovery to decide whether to act.
            Task.Delay(25000).ContinueWith(_ => refresh.owner.RefreshIfNotRediscovered(refresh.entity, refresh.avdeccEntity, refresh.lastDiscovery));
            // Refresh is requested after the flag is set, so updates arriving during enumeration
            // already see it.
            controller._controller.RefreshEntity(context.entity);
            exit = 0;
        }
        private static IAvbInterfaceInfoProvider GetAvbInterfaceInfoProviderStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller)
        {
            LaAvbInterfaceInfoProvider provider = controller._avbInterfaceInfoProvider;
            exit = 0;
            return provider;
        }
        private static void EndDisposeStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller, bool disposing)
        {
            exit = 0;
        }
        /// <summary>
        /// 108 when already disposed (nothing to do), 105 to continue with the disposing check.
        /// </summary>
        private static void CheckDisposedStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller, bool disposing)
        {
            int state = (controller._disposedValue ? 1 : 0) * 3 + 105;
            next = state;
        }
        /// <summary>
        /// Captures the entity and its AvdeccEntity view for the refresh and its delayed watchdog.
        /// </summary>
        private static void PrepareEntityRefreshStep(ref int next, ref int exit, ref int branch, ref EntityRefreshContext context, LaAvdeccEntitiesController controller, IAvdeccEntity entity)
        {
            EntityRefreshContext created = new EntityRefreshContext();
            context = created;
            context.owner = controller;
            context.entity = entity;
            // The as cast yields null for any other IAvdeccEntity implementation instead of
            // throwing, and that null drives the branch below.
            context.avdeccEntity = context.entity as AvdeccEntity;
            // 27 when the entity is an AvdeccEntity and gets enumeration tracking, 28 when it
            // falls back to a plain refresh.
            int state = ((context.avdeccEntity != null) ? 0 : 1) * 1 + 27;
            next = state;
        }
        /// <summary>
        /// Entities discovered within the last 15 s are still settling, so their refresh is
        /// deferred rather than run at once.
        /// </summary>
        private static void CheckRecentDiscoveryStep(ref int next, ref int exit, ref int branch, ref EntityUpdatedContext context, ref object sync, ref int delaySeconds, ref DateTime discoveryTime, ref TimeSpan remaining, LaAvdeccEntitiesController controller, EntityUpdatedEventArgs args)
        {
            // The 15 s window is stored in delaySeconds so the scheduling step computes the
            // remaining wait from the same value.
            int seconds = 15;
            delaySeconds = seconds;
            DateTime discovered = context.e.Entity.TimeOfDiscovery;
            discoveryTime = discovered;
            // Example: discovered at 10:00:00 and now 10:00:20, 10:00:15 is earlier than now, so
            // recent is 0 and state is 20; at 10:00:05 recent is 1 and state is 22.
            int recent = (discoveryTime.AddSeconds((double)delaySeconds) < DateTime.Now) ? 0 : 1;
            int state = recent * 2 + 20;
            next = state;
        }
        private static void SetSystemIdStep(ref int next, ref int exit, ref int branch, ref object sync, LaAvdeccEntitiesController controller, ulong entityId, ulong systemId, string label)
        {
            controller._controller.SetSystemId(entityId, systemId, label);
            exit = 0;
        }
        private static void AddRemoteControllerOnlineStep(ref int next, ref int exit, ref int branch, ref EventHandler<AvdeccControllerEventArgs> current, ref EventHandler<AvdeccControllerEventArgs>? original, ref EventHandler<AvdeccControllerEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<AvdeccControllerEventArgs> value)
        {
            // First pass of the lock-free subscribe for RemoteControllerOnline: reads the field
            // once, appends the handler and tries to publish the new list.
            EventHandler<AvdeccControllerEventArgs> handler = controller._remoteControllerOnline;
            current = handler;
            EventHandler<AvdeccControllerEventArgs> previous = current;
            original = previous;
            EventHandler<AvdeccControllerEventArgs> combined = (EventHandler<AvdeccControllerEventArgs>)Delegate.Combine(original, value);
            updated = combined;
            handler = Interlocked.CompareExchange<EventHandler<AvdeccControllerEventArgs>>(ref controller._remoteControllerOnline, updated, original);
            current = handler;
            // Worked: a lost race gives 1 * -1 + 53 = 52, the retry pass; a successful publish
            // gives 53.
            int state = (((object)current != original) ? 1 : 0) * -1 + 53;
            next = state;
        }
        private static void EndEntityOfflineHandlerChangeStep2(ref int next, ref int exit, ref int branch, ref EventHandler<EntityOfflineEventArgs> current, ref EventHandler<EntityOfflineEventArgs>? original, ref EventHandler<EntityOfflineEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<EntityOfflineEventArgs> value)
        {
            exit = 0;
        }
        /// <summary>
        /// Local copy guards against a concurrent unsubscribe between the null check and the
        /// invocation.
        /// </summary>
        private static void RaiseRemoteControllerOnlineStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller, AvdeccControllerEventArgs args)
        {
            EventHandler<AvdeccControllerEventArgs>? handler = controller._remoteControllerOnline;
            if (handler is null)
            {
                exit = 0;
                return;
            }
            // sender is this controller and the arguments pass through unchanged, so subscribers
            // see one source for all remote controller events.
            handler(controller, args);
            exit = 0;
        }
        /// <summary>
        /// Local copy guards against a concurrent unsubscribe between the null check and the
        /// invocation.
        /// </summary>
        private static void RaiseOnlineStatusChangedStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller, OnlineStatusChangedEventArgs args)
        {
            EventHandler<OnlineStatusChangedEventArgs>? handler = controller._onlineStatusChanged;
            if (handler is null)
            {
                exit = 0;
                return;
            }
            // Invoked with this controller as sender; handlers run one after another in
            // subscription order on the raising thread.
            handler(controller, args);
            exit = 0;
        }
        /// <summary>
        /// Looks up the entity by the id reported by the library; an unknown id yields an empty
        /// nullable.
        /// </summary>
        private static bool CheckEnumerationStateStep(ref int next, ref int exit, ref int branch, ref object sync, ref bool? enumerating, ref bool? enumeratingResult, string name, LaAvdeccEntitiesController controller, ControlledEntity entity)
        {
            // The library entity's id is converted to the store's ulong key with
            // getEntity().getEntityID().getValue() before the lookup.
            IAvdeccEntity avdeccEntity = controller._entitiesDataStore.GetEntity(entity.getEntity().getEntityID().getValue());
            bool? value;
            if (avdeccEntity is null)
            {
                enumerating = default(bool?);
                value = enumerating;
            }
            else
            {
                value = new bool?(avdeccEntity.EnumerationInProgress);
            }
            enumeratingResult = value;
            // 113 when a value was found, 115 when the entity is unknown, which lets it pass the
            // filter.
            int state = (enumeratingResult.HasValue ? 0 : 1) * 2 + 113;
            // Worked: a found entity gives 0 * 2 + 113 = 113, where its flag is examined; an
            // unknown entity gives 1 * 2 + 113 = 115.
            next = state;
            bool accepted = default;
            return accepted;
        }
        private static void EndRemoteControllerHandlerChangeStep4(ref int next, ref int exit, ref int branch, ref EventHandler<AvdeccControllerEventArgs> current, ref EventHandler<AvdeccControllerEventArgs>? original, ref EventHandler<AvdeccControllerEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<AvdeccControllerEventArgs> value)
        {
            exit = 0;
        }
        /// <summary>
        /// Local copy guards against a concurrent unsubscribe between the null check and the
        /// invocation.
        /// </summary>
        private static void RaiseEntityDiscoveredStep(ref int next, ref int exit, ref int branch, LaAvdeccEntitiesController controller, IAvdeccEntity entity)
        {
            EventHandler<IAvdeccEntity>? handler = controller._entityDiscovered;
            if (handler is null)
            {
                exit = 0;
                return;
            }
            // The entity itself is the event argument; no EventArgs wrapper is built.
            handler(controller, entity);
            exit = 0;
        }
        private static void EndOnlineStatusHandlerChangeStep2(ref int next, ref int exit, ref int branch, ref EventHandler<OnlineStatusChangedEventArgs> current, ref EventHandler<OnlineStatusChangedEventArgs>? original, ref EventHandler<OnlineStatusChangedEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<OnlineStatusChangedEventArgs> value)
        {
            exit = 0;
        }
        /// <summary>
        /// First pass of the lock-free unsubscribe for RemoteControllerOffline: reads the field
        /// once, removes the handler and tries to publish the shorter list.
        /// </summary>
        private static void RemoveRemoteControllerOfflineStep(ref int next, ref int exit, ref int branch, ref EventHandler<AvdeccControllerEventArgs> current, ref EventHandler<AvdeccControllerEventArgs>? original, ref EventHandler<AvdeccControllerEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<AvdeccControllerEventArgs> value)
        {
            EventHandler<AvdeccControllerEventArgs> handler = controller._remoteControllerOffline;
            current = handler;
            EventHandler<AvdeccControllerEventArgs> previous = current;
            original = previous;
            EventHandler<AvdeccControllerEventArgs> removed = (EventHandler<AvdeccControllerEventArgs>)Delegate.Remove(original, value);
            updated = removed;
            handler = Interlocked.CompareExchange<EventHandler<AvdeccControllerEventArgs>>(ref controller._remoteControllerOffline, updated, original);
            current = handler;
            // Worked: a lost race gives 1 * -1 + 62 = 61, the retry pass; a successful exchange
            // gives 62.
            int state = (((object)current != original) ? 1 : 0) * -1 + 62;
            next = state;
        }
        /// <summary>
        /// First pass of the lock-free subscribe for EntityUpdated.
        /// </summary>
        private static void AddEntityUpdatedStep(ref int next, ref int exit, ref int branch, ref EventHandler<EntityUpdatedEventArgs> current, ref EventHandler<EntityUpdatedEventArgs>? original, ref EventHandler<EntityUpdatedEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<EntityUpdatedEventArgs> value)
        {
            EventHandler<EntityUpdatedEventArgs> handler = controller._entityUpdated;
            current = handler;
            EventHandler<EntityUpdatedEventArgs> previous = current;
            original = previous;
            EventHandler<EntityUpdatedEventArgs> combined = (EventHandler<EntityUpdatedEventArgs>)Delegate.Combine(original, value);
            updated = combined;
            handler = Interlocked.CompareExchange<EventHandler<EntityUpdatedEventArgs>>(ref controller._entityUpdated, updated, original);
            current = handler;
            // Worked: a lost race gives 46 for the retry pass, a successful publish 47.
            int state = (((object)current != original) ? 1 : 0) * -1 + 47;
            next = state;
        }
        /// <summary>
        /// Retry pass of the lock-free unsubscribe for EntityDiscovered, working from the delegate
        /// returned by the last failed exchange.
        /// </summary>
        private static void RemoveEntityDiscoveredRetryStep(ref int next, ref int exit, ref int branch, ref EventHandler<IAvdeccEntity> current, ref EventHandler<IAvdeccEntity>? original, ref EventHandler<IAvdeccEntity> updated, LaAvdeccEntitiesController controller, EventHandler<IAvdeccEntity> value)
        {
            EventHandler<IAvdeccEntity> handler = current;
            original = handler;
            EventHandler<IAvdeccEntity> removed = (EventHandler<IAvdeccEntity>)Delegate.Remove(original, value);
            updated = removed;
            EventHandler<IAvdeccEntity> exchanged = Interlocked.CompareExchange<EventHandler<IAvdeccEntity>>(ref controller._entityDiscovered, updated, original);
            current = exchanged;
            // Worked: yet another lost race gives 37 again; once the change is stored the selector
            // gives 38.
            int state = (((object)current != original) ? 1 : 0) * -1 + 38;
            next = state;
        }
        /// <summary>
        /// Percentage of a phase. Example: step 5 of a 20 s phase gives 5 * 100 / 20 = 25.
        /// </summary>
        private static float ComputeProgressStep(ref int next, ref int exit, ref int branch, int step, ref TimeSpan duration)
        {
            // Uses the seconds component of the duration, which matches the total only for
            // durations under one minute, as in the simulated upgrade.
            float percent = ((float)step * 100) / (float)duration.Seconds;
            // A zero-second duration makes this float division yield infinity for a nonzero step,
            // or NaN for step 0, rather than throwing.
            exit = 0;
            return percent;
        }
        /// <summary>
        /// Resolves whether the target is virtual; null when the entity is unknown.
        /// </summary>
        private static Task CheckFirmwareTargetStep(ref int next, ref int exit, ref int branch, ref bool? isVirtual, ref bool? isVirtualResult, LaAvdeccEntitiesController controller, ulong entityId, FirmwareUpgradeMemoryObject memoryObject, byte[] firmware, IProgress<FirmwareUpgradeProgressData> progress, CancellationToken cancellationToken)
        {
            // Uses this class's GetEntity rather than the store directly, and the entity's
            // IsVirtual flag decides between the simulated and the real upgrade.
            IAvdeccEntity entity = controller.GetEntity(entityId);
            bool? value;
            if (entity is null)
            {
                isVirtual = default(bool?);
                value = isVirtual;
            }
            else
            {
                value = new bool?(entity.IsVirtual);
            }
            isVirtualResult = value;
            // 93 when the entity was found, 94 when not, which leads to the real upgrade path.
            int state = (isVirtualResult.HasValue ? 0 : 1) * 1 + 93;
            // Worked: a found entity gives 0 * 1 + 93 = 93, where its flag is examined; an unknown
            // one gives 94 without further checks.
            next = state;
            Task task = default;
            return task;
        }
        /// <summary>
        /// Retry pass of the lock-free unsubscribe for OnlineStatusChanged.
        /// </summary>
        private static void RemoveOnlineStatusChangedRetryStep(ref int next, ref int exit, ref int branch, ref EventHandler<OnlineStatusChangedEventArgs> current, ref EventHandler<OnlineStatusChangedEventArgs>? original, ref EventHandler<OnlineStatusChangedEventArgs> updated, LaAvdeccEntitiesController controller, EventHandler<OnlineStatusChangedEventArgs> value)
        {
            EventHandler<OnlineStatusChangedEventArgs> handler = current;
            original = handler;
            EventHandler<OnlineStatusChangedEventArgs> removed = (EventHandler<OnlineStatusChangedEventArgs>)Delegate.Remove(original, value);
            updated = removed;
            EventHandler<OnlineStatusChangedEventArgs> exchanged = Interlocked.CompareExchange<EventHandler<OnlineStatusChangedEventArgs>>(ref controller._onlineStatusChanged, updated, original);
            current = exchanged;
            // Worked: a lost race gives 1 * -1 + 68 = 67 for the retry; success gives 68.
            int state = (((object)current != original) ? 1 : 0) * -1 + 68;
            next = state;
        }

        [Serializable]
        private sealed partial class CachedLambdas
        {
            /// <summary>
            /// Set by InitializeStep. Every other field of this class is static, so the instance
            /// carries no state of its own.
            /// </summary>
            public static CachedLambdas Instance;

            /// <summary>
            /// Null until the first filtered registration builds it; RegisterFilteredObserverStep
            /// reuses it from then on. The string argument is ignored by the lambda stored there.
            /// </summary>
            public static Func<ControlledEntity, string, bool>? MilanFilter;

            private static nint[] _callTargets;

            /// <summary>
            /// Entities without Milan info are rejected: 4 when info is missing, 3 to go on to the
            /// version check.
            /// </summary>
            private static bool CheckMilanInfoStep(ref int next, ref int exit, ref int branch, ref MilanInfo milanInfo, ControlledEntity entity)
            {
                MilanInfo info = entity.getMilanInfo();
                milanInfo = info;
                int state = ((milanInfo != null) ? 0 : 1) * 1 + 3;
                next = state;
                // The returned false is not the filter result; the decision travels in next, and
                // the reject or version-check step supplies the answer.
                bool accepted = default;
                return accepted;
            }
            private static bool RejectMilanStep(ref int next, ref int exit, ref int branch, ref MilanInfo milanInfo, ControlledEntity entity)
            {
                bool accepted = false;
                exit = 0;
                return accepted;
            }
            private static void InitializeStep(ref int next, ref int exit, ref int branch)
            {
                Instance = new CachedLambdas();
                exit = 2;
            }
            private static bool CheckMilanVersionStep(ref int next, ref int exit, ref int branch, ref MilanInfo milanInfo, ControlledEntity entity)
            {
                // Only entities implementing at least Milan 1.3 pass the filter.
                bool accepted = la.avdecc.avdeccEntityModel.isGreaterOrEqual(milanInfo.specificationVersion, new MilanVersion((byte)1, (byte)3));
                exit = 0;
                return accepted;
            }
        }

        private sealed partial class EntityUpdatedContext
        {
            /// <summary>
            /// The controller whose entity store is rechecked and whose RefreshEntity runs when the
            /// entity is unchanged.
            /// </summary>
            public LaAvdeccEntitiesController owner;
            /// <summary>
            /// Arguments of the update; only e.Entity is read: its id, virtual flag, registration
            /// state and discovery time.
            /// </summary>
            public EntityUpdatedEventArgs e;
            private static nint[] _callTargets;
            private static void CheckEntityUnchangedStep(ref int next, ref int exit, ref int branch, EntityUpdatedContext context)
            {
                // Refreshes only if the store still holds this same object for the id; 2
                // refreshes, 3 skips when it went offline or was replaced meanwhile.
                int state = ((ReferenceEquals(context.owner._entitiesDataStore.GetEntity(context.e.Entity.EntityId), context.e.Entity) ? 1 : 0) - 1) * -1 + 2;
                next = state;
            }
            private static void EndStep(ref int next, ref int exit, ref int branch, EntityUpdatedContext context)
            {
                exit = 0;
            }
            private static void RefreshStep(ref int next, ref int exit, ref int branch, EntityUpdatedContext context)
            {
                // Goes through the owner's RefreshEntity rather than the library controller, so
                // this delayed refresh takes the same path as a direct one.
                context.owner.RefreshEntity(context.e.Entity);
                exit = 0;
            }
        }

        private sealed partial class EntityRefreshContext
        {
            public LaAvdeccEntitiesController owner;
            public IAvdeccEntity entity;
            /// <summary>
            /// Null when the entity is some other IAvdeccEntity; in that case
            /// PrepareEntityRefreshStep selects 28 and the plain refresh.
            /// </summary>
            public AvdeccEntity avdeccEntity;
            /// <summary>
            /// Discovery time captured when enumeration started; CheckRediscoveredStep compares the
            /// entity's current TimeOfDiscovery against it.
            /// </summary>
            public DateTime lastDiscovery;
            private static nint[] _callTargets;
            private static void MoveNextObserverStep(ref int next, ref int exit, ref int branch, Exception exception, ref List<ControllerObserver>.Enumerator observers, EntityRefreshContext context)
            {
                // Loop head over observers: 4 visits the next one, 6 leaves the loop.
                int state = (observers.MoveNext() ? 1 : 0) * -2 + 6;
                // Worked: MoveNext true gives 1 * -2 + 6 = 4, which visits that observer; false
                // gives 6 and leaves the loop.
                next = state;
            }
            private static void ForgetEntityStep(ref int next, ref int exit, ref int branch, Exception exception, ref List<ControllerObserver>.Enumerator observers, EntityRefreshContext context)
            {
                // Each observer drops its cached state for the entity before it is re-enumerated.
                observers.Current.ForgetEntity(context.avdeccEntity.EntityId, context.avdeccEntity);
                // Advancing in the same step means each observer is visited once, and the loop
                // ends as soon as MoveNext returns false.
                int state = (observers.MoveNext() ? 1 : 0) * -2 + 6;
                next = state;
            }
            private static void RefreshAvdeccEntityStep(ref int next, ref int exit, ref int branch, Exception exception, ref List<ControllerObserver>.Enumerator observers, EntityRefreshContext context)
            {
                // Second refresh issued after all observers forgot the entity, so they rebuild
                // from fresh data.
                context.owner._controller.RefreshEntity(context.avdeccEntity);
                exit = 0;
            }
            private static void EndStep(ref int next, ref int exit, ref int branch, Exception exception, ref List<ControllerObserver>.Enumerator observers, EntityRefreshContext context)
            {
                exit = 0;
            }
            /// <summary>
            /// The list enumerator is disposed on every exit path of the loop, including exceptions
            /// from ForgetEntity.
            /// </summary>
            private static void DisposeEnumeratorStep(ref int next, ref int exit, ref int branch, Exception exception, ref List<ControllerObserver>.Enumerator observers, EntityRefreshContext context)
            {
                observers.Dispose();
                exit = 10;
            }
            /// <summary>
            /// The watchdog clears the flag even if enumeration never finished, so the entity does
            /// not stay filtered out.
            /// </summary>
            private static void ResetEnumerationStep(ref int next, ref int exit, ref int branch, Exception exception, ref List<ControllerObserver>.Enumerator observers, EntityRefreshContext context)
            {
                context.avdeccEntity.EnumerationInProgress = false;
                // Observers are registered at setup; adding one while this loop runs would make
                // the enumerator throw.
                List<ControllerObserver>.Enumerator enumerator = context.owner._observers.GetEnumerator();
                observers = enumerator;
                next = 3;
            }
            private static void ContinueStep(ref int next, ref int exit, ref int branch, Exception exception, ref List<ControllerObserver>.Enumerator observers, EntityRefreshContext context)
            {
                next = 5;
            }
            /// <summary>
            /// When the entity vanished or has not been rediscovered since the refresh began (9 is
            /// skipped, 2 resets and refreshes); a newer discovery time means a fresh enumeration
            /// already took over.
            /// </summary>
            private static void CheckRediscoveredStep(ref int next, ref int exit, ref int branch, Exception exception, ref List<ControllerObserver>.Enumerator observers, EntityRefreshContext context)
            {
                IAvdeccEntity current = context.owner.GetEntity(context.entity.EntityId);
                bool notRediscovered;
                if (current is null)
                {
                    notRediscovered = false;
                }
                else
                {
                    // The comparison includes equality, so an unchanged discovery time counts as
                    // not rediscovered.
                    notRediscovered = current.TimeOfDiscovery <= context.lastDiscovery;
                }
                // Worked: an entity not rediscovered gives 0 * 7 + 2 = 2. An entity that is gone
                // counts like a rediscovered one: both give 1 * 7 + 2 = 9.
                int state = (notRediscovered ? 0 : 1) * 7 + 2;
                next = state;
            }
            private static void SetExitStep(ref int next, ref int exit, ref int branch, Exception exception, ref List<ControllerObserver>.Enumerator observers, EntityRefreshContext context)
            {
                exit = 13;
                branch = 8;
            }
        }

        private sealed partial class SetNameContext
        {
            public LaAvdeccEntitiesController owner;
            public ulong entityId;
            public string name;
            private static nint[] _callTargets;
            private static void SetNameStep(ref int next, ref int exit, ref int branch, SetNameContext context)
            {
                context.owner._controller.SetName(context.entityId, context.name);
                exit = 0;
            }
            private static void EndStep(ref int next, ref int exit, ref int branch, SetNameContext context)
            {
                exit = 0;
            }
            /// <summary>
            /// 2 sets the name when the entity is known, 3 ends without calling the controller.
            /// </summary>
            private static void CheckEntityExistsStep(ref int next, ref int exit, ref int branch, SetNameContext context)
            {
                // Worked: a known entity gives 0 * 1 + 2 = 2, an unknown one 3. No exception is
                // raised for a missing entity, unlike the system id path.
                int missing = (context.owner.GetEntity(context.entityId) != null) ? 0 : 1;
                int state = missing * 1 + 2;
                next = state;
            }
        }

        private sealed partial class IdentifyContext
        {
            public LaAvdeccEntitiesController owner;
            public ulong entityId;
            /// <summary>
            /// Passed unchanged to both the controller identify and the simulated one, so both run
            /// for the same length.
            /// </summary>
            public long durationMS;
            private static nint[] _callTargets;
            private static void EndStep(ref int next, ref int exit, ref int branch, ref IAvdeccEntity entity, ref AvdeccEntity avdeccEntity, IdentifyContext context)
            {
                exit = 0;
            }
            /// <summary>
            /// 2 goes on to identify a known entity, 5 ends for an unknown id.
            /// </summary>
            private static void GetEntityStep(ref int next, ref int exit, ref int branch, ref IAvdeccEntity entity, ref AvdeccEntity avdeccEntity, IdentifyContext context)
            {
                IAvdeccEntity found = context.owner.GetEntity(context.entityId);
                entity = found;
                // Worked: a found entity gives 0 * 3 + 2 = 2, a missing one 1 * 3 + 2 = 5.
                int state = ((entity != null) ? 0 : 1) * 3 + 2;
                next = state;
            }
            /// <summary>
            /// Virtual entities have no hardware to blink, so the store simulates the identify for
            /// the given duration.
            /// </summary>
            private static void TriggerMockIdentifyStep(ref int next, ref int exit, ref int branch, ref IAvdeccEntity entity, ref AvdeccEntity avdeccEntity, IdentifyContext context)
            {
                context.owner._entitiesDataStore.TriggerMockIdentify(avdeccEntity, context.durationMS);
                exit = 0;
            }
            private static void CastEntityStep(ref int next, ref int exit, ref int branch, ref IAvdeccEntity entity, ref AvdeccEntity avdeccEntity, IdentifyContext context)
            {
                AvdeccEntity cast = entity as AvdeccEntity;
                avdeccEntity = cast;
                // 4 triggers the simulated identify, 5 ends when the entity is not an
                // AvdeccEntity.
                int state = ((avdeccEntity != null) ? 0 : 1) * 1 + 4;
                next = state;
            }
            /// <summary>
            /// The controller identify is always sent first; only virtual entities then also get
            /// the simulated one (3), real ones end (5).
            /// </summary>
            private static void IdentifyStep(ref int next, ref int exit, ref int branch, ref IAvdeccEntity entity, ref AvdeccEntity avdeccEntity, IdentifyContext context)
            {
                context.owner._controller.Identify(context.entityId, context.durationMS);
                // Worked: a virtual entity gives 0 * 2 + 3 = 3, a real one 1 * 2 + 3 = 5.
                int state = (entity.IsVirtual ? 0 : 1) * 2 + 3;
                next = state;
            }
        }

        private sealed partial class SetClockSourceContext
        {
            public LaAvdeccEntitiesController owner;
            public ulong entityId;
            public ushort clockDomainIndex;
            public ushort clockSourceIndex;
            private static nint[] _callTargets;
            /// <summary>
            /// 2 applies the clock source for a known entity, 3 ends.
            /// </summary>
            private static void CheckEntityExistsStep(ref int next, ref int exit, ref int branch, SetClockSourceContext context)
            {
                int missing = (context.owner.GetEntity(context.entityId) != null) ? 0 : 1;
                int state = missing * 1 + 2;
                next = state;
            }
            private static void SetClockSourceStep(ref int next, ref int exit, ref int branch, SetClockSourceContext context)
            {
                // Only the entity's existence was checked before this step; the domain and source
                // indices go to the controller as given.
                context.owner._controller.SetClockSource(context.entityId, context.clockDomainIndex, context.clockSourceIndex);
                exit = 0;
            }
            private static void EndStep(ref int next, ref int exit, ref int branch, SetClockSourceContext context)
            {
                exit = 0;
            }
        }

        private sealed partial class SetConfigurationContext
        {
            public LaAvdeccEntitiesController owner;
            public ulong entityId;
            public ushort configurationIndex;
            private static nint[] _callTargets;
            private static void EndStep(ref int next, ref int exit, ref int branch, ref IAvdeccEntity entity, ref DefaultInterpolatedStringHandler message, ref object sync, SetConfigurationContext context)
            {
                exit = 0;
            }
            private static void SetConfigurationStep(ref int next, ref int exit, ref int branch, ref IAvdeccEntity entity, ref DefaultInterpolatedStringHandler message, ref object sync, SetConfigurationContext context)
            {
                context.owner._controller.SetConfiguration(context.entityId, context.configurationIndex);
                exit = 0;
            }
            /// <summary>
            /// 2 checks the configuration for a known entity, 5 ends for an unknown id.
            /// </summary>
            private static void GetEntityStep(ref int next, ref int exit, ref int branch, ref IAvdeccEntity entity, ref DefaultInterpolatedStringHandler message, ref object sync, SetConfigurationContext context)
            {
                IAvdeccEntity found = context.owner.GetEntity(context.entityId);
                entity = found;
                int state = ((entity != null) ? 0 : 1) * 3 + 2;
                next = state;
            }
            /// <summary>
            /// 4 applies the index only when the entity lists it; 3 leads to the rejection path.
            /// </summary>
            private static void CheckConfigurationExistsStep(ref int next, ref int exit, ref int branch, ref IAvdeccEntity entity, ref DefaultInterpolatedStringHandler message, ref object sync, SetConfigurationContext context)
            {
                // Configurations is keyed by configuration index, so an index the entity does not
                // list gives 0 * 1 + 3 = 3 and never reaches the controller call.
                int state = (entity.Configurations.ContainsKey(context.configurationIndex) ? 1 : 0) * 1 + 3;
                next = state;
            }
        }

        private sealed partial class LockContext
        {
            public LaAvdeccEntitiesController owner;
            public ulong entityId;
            private static nint[] _callTargets;
            private static bool LockStep(ref int next, ref int exit, ref int branch, LockContext context)
            {
                // Returns the controller's result directly; false is not turned into an exception
                // here.
                bool locked = context.owner._controller.Lock(context.entityId);
                exit = 0;
                return locked;
            }
        }

        private sealed partial class UnlockContext
        {
            public LaAvdeccEntitiesController owner;
            public ulong entityId;
            private static nint[] _callTargets;
            private static bool UnlockStep(ref int next, ref int exit, ref int branch, UnlockContext context)
            {
                // The controller's answer is returned as it is; the entity is not looked up first.
                bool unlocked = context.owner._controller.Unlock(context.entityId);
                exit = 0;
                return unlocked;
            }
        }

        private sealed partial class SetInputStreamNameContext
        {
            public LaAvdeccEntitiesController owner;
            public ulong entityId;
            public ushort streamIndex;
            public string name;
            private static nint[] _callTargets;
            private static void SetInputStreamNameStep(ref int next, ref int exit, ref int branch, SetInputStreamNameContext context)
            {
                // Forwards entity id, stream index and name without first looking up the entity.
                context.owner._controller.SetInputStreamName(context.entityId, context.streamIndex, context.name);
                exit = 0;
            }
        }

        private sealed partial class SetOutputStreamNameContext
        {
            public LaAvdeccEntitiesController owner;
            public ulong entityId;
            public ushort streamIndex;
            public string name;
            private static nint[] _callTargets;
            private static void SetOutputStreamNameStep(ref int next, ref int exit, ref int branch, SetOutputStreamNameContext context)
            {
                // Mirror of the input stream rename for output streams; all three values go
                // through unchanged.
                context.owner._controller.SetOutputStreamName(context.entityId, context.streamIndex, context.name);
                exit = 0;
            }
        }

        /// <summary>
        /// Sets the cluster name.
        /// </summary>
        private sealed partial class SetInputClusterNameContext
        {
            public LaAvdeccEntitiesController owner;
            public ulong entityId;
            public ushort clusterIndex;
            public string newName;
            /// <summary>
            /// Cached predicate for FindClusterStep; it is built from clusterIndex on first use and
            /// reused afterwards.
            /// </summary>
            public Predicate<AudioClusterDynamic>? clusterMatch;
            private static nint[] _callTargets;
            private static void SetClusterNameStep(ref int next, ref int exit, ref int branch, ref Predicate<AudioClusterDynamic>? predicate, ref AudioClusterDynamic cluster, SetInputClusterNameContext context)
            {
                // The controller addresses clusters by AVB index, not the global index used by the
                // caller.
                context.owner._controller.SetAudioClusterName(context.entityId, ((AudioCluster)cluster).AvbIndex, context.newName);
                exit = 0;
            }
            private static void EndStep(ref int next, ref int exit, ref int branch, ref Predicate<AudioClusterDynamic>? predicate, ref AudioClusterDynamic cluster, SetInputClusterNameContext context)
            {
                exit = 0;
            }
            private static void FindClusterStep(ref int next, ref int exit, ref int branch, ref Predicate<AudioClusterDynamic>? predicate, ref AudioClusterDynamic cluster, SetInputClusterNameContext context)
            {
                List<AudioClusterDynamic> inputAudioClusterNames = context.owner._audioClusterDataStore.GetInputAudioClusterNames(context.entityId);
                // The match predicate is built once per context and cached for later lookups.
                Predicate<AudioClusterDynamic>? findMatch = context.clusterMatch;
                if (findMatch is null)
                {
                    var clusterIndex = context.clusterIndex;
                    // Captures a copy of clusterIndex, so a later change to the context field does
                    // not alter this predicate.
                    Predicate<AudioClusterDynamic> created = c => ((AudioCluster)c).GlobalIndex == clusterIndex;
                    predicate = created;
                    context.clusterMatch = created;
                    findMatch = predicate;
                }
                // Find returns the first cluster with that global index in list order, or null
                // when none matches.
                AudioClusterDynamic found = inputAudioClusterNames.Find(findMatch);
                cluster = found;
                // 2 renames a found cluster, 3 ends when no cluster has that global index.
                int state = ((cluster != null) ? 0 : 1) * 1 + 2;
                next = state;
            }
            private static bool MatchClusterStep(ref int next, ref int exit, ref int branch, AudioClusterDynamic cluster, SetInputClusterNameContext context)
            {
                // Same test as the cached predicate: the requested index is compared with
                // GlobalIndex, not AvbIndex.
                bool matches = ((AudioCluster)cluster).GlobalIndex == context.clusterIndex;
                exit = 0;
                return matches;
            }
        }

        private sealed partial class SetOutputClusterNameContext
        {
            public LaAvdeccEntitiesController owner;
            public ulong entityId;
            public ushort clusterIndex;
            public string newName;
            public Predicate<AudioClusterDynamic>? clusterMatch;
            private static nint[] _callTargets;
            private static bool MatchClusterStep(ref int next, ref int exit, ref int branch, AudioClusterDynamic cluster, SetOutputClusterNameContext context)
            {
                bool matches = ((AudioCluster)cluster).GlobalIndex == context.clusterIndex;
                exit = 0;
                return matches;
            }
            private static void SetClusterNameStep(ref int next, ref int exit, ref int branch, ref Predicate<AudioClusterDynamic>? predicate, ref AudioClusterDynamic cluster, SetOutputClusterNameContext context)
            {
                // Renames by AvbIndex, as the input variant does, although the cluster was found
                // by its global index.
                context.owner._controller.SetAudioClusterName(context.entityId, ((AudioCluster)cluster).AvbIndex, context.newName);
                exit = 0;
            }
            private static void FindClusterStep(ref int next, ref int exit, ref int branch, ref Predicate<AudioClusterDynamic>? predicate, ref AudioClusterDynamic cluster, SetOutputClusterNameContext context)
            {
                // Searches output clusters only, so a global index that belongs to an input
                // cluster never matches here.
                List<AudioClusterDynamic> outputAudioClusterNames = context.owner._audioClusterDataStore.GetOutputAudioClusterNames(context.entityId);
                Predicate<AudioClusterDynamic>? findMatch = context.clusterMatch;
                if (findMatch is null)
                {
                    var clusterIndex = context.clusterIndex;
                    Predicate<AudioClusterDynamic> created = c => ((AudioCluster)c).GlobalIndex == clusterIndex;
                    predicate = created;
                    context.clusterMatch = created;
                    findMatch = predicate;
                }
                AudioClusterDynamic found = outputAudioClusterNames.Find(findMatch);
                cluster = found;
                // 2 renames a found cluster, 3 ends when no cluster matches.
                int state = ((cluster != null) ? 0 : 1) * 1 + 2;
                next = state;
            }
            private static void EndStep(ref int next, ref int exit, ref int branch, ref Predicate<AudioClusterDynamic>? predicate, ref AudioClusterDynamic cluster, SetOutputClusterNameContext context)
            {
                exit = 0;
            }
        }

        private sealed partial class LoadEntityModelContext
        {
            public LaAvdeccEntitiesController owner;
            public string fileName;
            public ushort numberOfEntities;
            public string entityName;
            public uint configurationIndex;
            /// <summary>
            /// Nullable; passed as is, so a null reaches the controller unchanged.
            /// </summary>
            public uint? startIndex;
            private static nint[] _callTargets;
            private static void LoadEntityFromEntityModelFileStep(ref int next, ref int exit, ref int branch, LoadEntityModelContext context)
            {
                // All five values go to the controller in one call; numberOfEntities, entityName,
                // configurationIndex and startIndex are not checked here.
                context.owner._controller.LoadEntityFromEntityModelFile(context.fileName, context.numberOfEntities, context.entityName, context.configurationIndex, context.startIndex);
                exit = 0;
            }
        }

        private sealed partial class UnbindAllStreamsContext
        {
            public LaAvdeccEntitiesController owner;
            public ulong entityId;
            public bool waitForUnbind;
            private static nint[] _callTargets;
            private static IEnumerable<IAvdeccConnection> UnbindAllStreamsStep(ref int next, ref int exit, ref int branch, UnbindAllStreamsContext context)
            {
                // Returns the connections the controller reports; waitForUnbind is passed through
                // unchanged.
                IEnumerable<IAvdeccConnection> connections = context.owner._controller.UnbindAllStreams(context.entityId, context.waitForUnbind);
                exit = 0;
                return connections;
            }
        }

        private sealed partial class SetSamplingRateContext
        {
            public LaAvdeccEntitiesController owner;
            public ulong entityId;
            public ushort audioUnitIndex;
            public uint samplingRate;
            private static nint[] _callTargets;
            private static void SetAudioUnitSamplingRateStep(ref int next, ref int exit, ref int branch, SetSamplingRateContext context)
            {
                // The audio unit is addressed by index within the entity, and the rate is
                // forwarded as given.
                context.owner._controller.SetAudioUnitSamplingRate(context.entityId, context.audioUnitIndex, context.samplingRate);
                exit = 0;
            }
        }

        private sealed partial class SetOutputStreamFormatContext
        {
            public LaAvdeccEntitiesController owner;
            public ulong entityId;
            public ushort index;
            /// <summary>
            /// Stream format as a 64-bit value, passed to the controller without being decoded
            /// here.
            /// </summary>
            public ulong streamFormat;
            private static nint[] _callTargets;
            private static void SetOutputStreamFormatStep(ref int next, ref int exit, ref int branch, SetOutputStreamFormatContext context)
            {
                context.owner._controller.SetOutputStreamFormat(context.entityId, context.index, context.streamFormat);
                exit = 0;
            }
        }

        private sealed partial class SetInputStreamFormatContext
        {
            public LaAvdeccEntitiesController owner;
            public ulong entityId;
            public ushort index;
            public ulong streamFormat;
            private static nint[] _callTargets;
            private static void SetInputStreamFormatStep(ref int next, ref int exit, ref int branch, SetInputStreamFormatContext context)
            {
                context.owner._controller.SetInputStreamFormat(context.entityId, context.index, context.streamFormat);
                exit = 0;
            }
        }

        private sealed partial class MockedFirmwareUpdateContext
        {
            public IProgress<FirmwareUpgradeProgressData> progressHandle;
            public CancellationToken cancellationToken;
            /// <summary>
            /// Pause between progress reports; with 1 s the 20 s uploading phase takes about twenty
            /// such delays.
            /// </summary>
            public TimeSpan stepDelay;
            public TimeSpan uploadingTime;
            public TimeSpan storingTime;
            private static nint[] _callTargets;
            private static Task StartStateMachineStep(ref int next, ref int exit, ref int branch, ref MockedFirmwareUpdateStateMachine machine, MockedFirmwareUpdateContext context)
            {
                machine.builder = AsyncTaskMethodBuilder.Create();
                machine.context = context;
                // -1 means running; the builder starts the machine synchronously until its first
                // incomplete await.
                machine.state = -1;
                machine.builder.Start(ref machine);
                // This task completes when the machine calls SetResult or SetException on the
                // builder.
                Task task = machine.builder.Task;
                exit = 0;
                return task;
            }

            [StructLayout(LayoutKind.Auto)]
            internal partial struct MockedFirmwareUpdateStateMachine : IAsyncStateMachine
            {
                /// <summary>
                /// -1 while running, -2 once finished, and 0 to 5 for the await point to resume at;
                /// DispatchStateStep maps these values to resume steps.
                /// </summary>
                public int state;

                /// <summary>
                /// Builder behind the returned task; the step methods complete it with SetResult or
                /// SetException.
                /// </summary>
                public AsyncTaskMethodBuilder builder;

                /// <summary>
                /// Supplies the progress sink, cancellation token and timings that the steps read.
                /// </summary>
                public MockedFirmwareUpdateContext context;

                /// <summary>Runs the simulated upgrade that the steps below spell out, and completes the builder with its end.</summary>
                public void MoveNext()
                {
                    // The builder and token are copied into locals because a lambda inside a
                    // struct's instance method cannot capture this.
                    var machineBuilder = builder;
                    var cancellationToken = context.cancellationToken;
                    // Marks the machine as finished before the work is handed off, so it is not
                    // resumed through its await points.
                    state = -2;
                    RunMockedFirmwareUpdate(context.progressHandle, cancellationToken).ContinueWith(task =>
                    {
                        // A fault completes the builder with the first inner exception, dropping
                        // the AggregateException wrapper; a cancelled task becomes an
                        // OperationCanceledException carrying the token.
                        if (task.Exception != null)
                            machineBuilder.SetException(task.Exception.InnerException!);
                        else if (task.IsCanceled)
                            machineBuilder.SetException(new OperationCanceledException(cancellationToken));
                        else
                            machineBuilder.SetResult();
                    });
                }

                /// <summary>
                /// Forwards to the builder, which uses it to keep the boxed machine when it
                /// suspends.
                /// </summary>
                public void SetStateMachine(IAsyncStateMachine stateMachine) => builder.SetStateMachine(stateMachine);

                /// <summary>
                /// Chosen at the start of storing; when true the run turns to the failure path at
                /// storing step 1.
                /// </summary>
                private bool simulateFailure;

                /// <summary>
                /// Counter for the current phase, reset to 0 before uploading and again before
                /// storing.
                /// </summary>
                private int step;

                /// <summary>
                /// Holds the pending delay awaiter across a suspension; the resume steps copy it
                /// out and reset the field to default.
                /// </summary>
                private TaskAwaiter awaiter;

                private static nint[] _callTargets;

                private static void ReportStartedStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    // Reports a zero-percent start before any delay so the caller sees activity
                    // immediately.
                    context.progressHandle.Report(new FirmwareUpgradeProgressData(FirmwareUpgradeProgressState.Starting, 0f));
                    machine.step = 0;
                    next = 7;
                }
                private static void ResumeStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    // Takes the saved awaiter and clears the field so the machine no longer holds
                    // the finished delay.
                    awaiter = machine.awaiter;
                    machine.awaiter = default(TaskAwaiter);
                    currentState = -1;
                    machine.state = -1;
                    // GetResult rethrows a fault of the awaited delay on this thread.
                    awaiter.GetResult();
                    exit = 45;
                    branch = 30;
                }
                private static void LoadStateStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    // Copies state and context into the ref locals that the other steps read, so
                    // each run starts from the saved position.
                    int savedState = machine.state;
                    currentState = savedState;
                    MockedFirmwareUpdateContext savedContext = machine.context;
                    context = savedContext;
                    next = 1;
                }
                private static void ResumeUploadStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    awaiter = machine.awaiter;
                    machine.awaiter = default(TaskAwaiter);
                    currentState = -1;
                    machine.state = -1;
                    awaiter.GetResult();
                    // Progress uses the step before incrementing: step 0 reports 0 and step 20 of
                    // 20 s reports 100.
                    context.progressHandle.Report(new FirmwareUpgradeProgressData(FirmwareUpgradeProgressState.Uploading, Percent(machine.step, context.uploadingTime)));
                    int completed = machine.step;
                    step = completed;
                    machine.step = step + 1;
                    // Loops while step is at most the phase length: 20 s gives 21 reports (steps 0
                    // to 20).
                    int nextState = (((machine.step > context.uploadingTime.TotalSeconds) ? 1 : 0) - 1) * 5 + 8;
                    // Worked: step 21 after the increment exceeds 20, giving (1 - 1) * 5 + 8 = 8;
                    // step 5 gives (0 - 1) * 5 + 8 = 3.
                    next = nextState;
                }
                private static void ReportVerifyingStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    awaiter.GetResult();
                    // Reported with the Storing state even though the step is named for verifying.
                    context.progressHandle.Report(new FirmwareUpgradeProgressData(FirmwareUpgradeProgressState.Storing, Percent(machine.step, context.storingTime)));
                    TaskAwaiter delayAwaiter = Task.Delay(context.stepDelay).GetAwaiter();
                    awaiter = delayAwaiter;
                    // Worked: an already finished delay gives 1 * 2 + 17 = 19 and continues
                    // without suspending; a pending one gives 17.
                    int nextState = (awaiter.IsCompleted ? 1 : 0) * 2 + 17;
                    next = nextState;
                }
                private static void ExitStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    exit = 40;
                }
                private static void ReportCompleteStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    awaiter.GetResult();
                    // Complete is reported with a fixed 100 percent, whatever the storing step
                    // reached.
                    context.progressHandle.Report(new FirmwareUpgradeProgressData(FirmwareUpgradeProgressState.Complete, 100f));
                    TaskAwaiter delayAwaiter = Task.Delay(context.stepDelay).GetAwaiter();
                    awaiter = delayAwaiter;
                    // Worked: a finished delay gives 28, a pending one 26.
                    int nextState = (awaiter.IsCompleted ? 1 : 0) * 2 + 26;
                    next = nextState;
                }
                private static void DelayAfterUploadStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    TaskAwaiter delayAwaiter = Task.Delay(context.stepDelay).GetAwaiter();
                    awaiter = delayAwaiter;
                    // No cancellation check precedes this delay. Worked: a finished delay gives
                    // 16, a pending one 14.
                    int nextState = (awaiter.IsCompleted ? 1 : 0) * 2 + 14;
                    next = nextState;
                }
                private static void ResumeReportCompleteStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    awaiter = machine.awaiter;
                    machine.awaiter = default(TaskAwaiter);
                    currentState = -1;
                    machine.state = -1;
                    awaiter.GetResult();
                    context.progressHandle.Report(new FirmwareUpgradeProgressData(FirmwareUpgradeProgressState.Complete, 100f));
                    awaiter = Task.Delay(context.stepDelay).GetAwaiter();
                    // Same selector as ReportCompleteStep: 28 when the delay already finished, 26
                    // when the machine must suspend.
                    int nextState = (awaiter.IsCompleted ? 1 : 0) * 2 + 26;
                    next = nextState;
                }
                private static void ReportUploadProgressStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    awaiter.GetResult();
                    context.progressHandle.Report(new FirmwareUpgradeProgressData(FirmwareUpgradeProgressState.Uploading, Percent(machine.step, context.uploadingTime)));
                    int completed = machine.step;
                    step = completed;
                    machine.step = step + 1;
                    int nextState = (((machine.step > context.uploadingTime.TotalSeconds) ? 1 : 0) - 1) * 5 + 8;
                    next = nextState;
                }
                private static void SetResultStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    // -2 marks completion so the machine is never resumed again.
                    machine.state = -2;
                    machine.builder.SetResult();
                    exit = 40;
                }
                private static void GetResultStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    // Used when the delay was already complete, so the machine goes on without
                    // suspending.
                    awaiter.GetResult();
                    exit = 45;
                    branch = 30;
                }
                private static void SetExceptionStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    Exception thrown = exception;
                    caught = thrown;
                    // Cancellation and the simulated failure both end here, faulting the returned
                    // task.
                    machine.state = -2;
                    machine.builder.SetException(caught);
                    exit = 45;
                    branch = 31;
                }
                private static void AwaitState4Step(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    // On resume, DispatchStateStep turns state 4 into 4 + 32 = 36.
                    currentState = 4;
                    machine.state = 4;
                    machine.awaiter = awaiter;
                    // Saves the awaiter and state before suspending so the resume step can pick up
                    // at the right point.
                    machine.builder.AwaitUnsafeOnCompleted(ref awaiter, ref machine);
                    exit = 45;
                    branch = 31;
                }
                private static void AwaitState0Step(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    // On resume this state maps to 0 + 32 = 32.
                    currentState = 0;
                    machine.state = 0;
                    machine.awaiter = awaiter;
                    machine.builder.AwaitUnsafeOnCompleted(ref awaiter, ref machine);
                    exit = 45;
                    branch = 31;
                }
                private static void GetResultAndCheckCancellationStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    // GetResult surfaces any fault of the delay before the token is checked.
                    awaiter.GetResult();
                    // Checked after each delay, so a cancel takes effect within about one
                    // stepDelay and ends in SetExceptionStep.
                    context.cancellationToken.ThrowIfCancellationRequested();
                    exit = 45;
                    branch = 30;
                }
                private static void AdvanceStoringStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    int completed = machine.step;
                    step = completed;
                    machine.step = step + 1;
                    // Worked: step 11 after the 10 s storing phase gives (1 - 1) * 13 + 22 = 22;
                    // step 4 gives (0 - 1) * 13 + 22 = 9.
                    int nextState = (((machine.step > context.storingTime.TotalSeconds) ? 1 : 0) - 1) * 13 + 22;
                    next = nextState;
                }
                private static void DelayUploadStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    // Checking before the delay means a token cancelled during the previous report
                    // stops the run before another delay starts.
                    context.cancellationToken.ThrowIfCancellationRequested();
                    TaskAwaiter delayAwaiter = Task.Delay(context.stepDelay).GetAwaiter();
                    awaiter = delayAwaiter;
                    // Worked: a finished delay gives 6, a pending one 4.
                    int nextState = (awaiter.IsCompleted ? 1 : 0) * 2 + 4;
                    next = nextState;
                }
                private static void ReportStoringStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    awaiter.GetResult();
                    // The failure check comes after this report, so the caller sees the storing
                    // progress for step 1 before a failing run ends.
                    context.progressHandle.Report(new FirmwareUpgradeProgressData(FirmwareUpgradeProgressState.Storing, Percent(machine.step, context.storingTime)));
                    // A failing run stops at the first storing step: 13 takes the failure path, 20
                    // continues storing.
                    int failing = (machine.step == 1 & machine.simulateFailure) ? 0 : 1;
                    int nextState = failing * 7 + 13;
                    next = nextState;
                }
                private static void DelayStoringStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    context.cancellationToken.ThrowIfCancellationRequested();
                    TaskAwaiter delayAwaiter = Task.Delay(context.stepDelay).GetAwaiter();
                    awaiter = delayAwaiter;
                    // Worked: a finished delay gives 12, a pending one 10.
                    int nextState = (awaiter.IsCompleted ? 1 : 0) * 2 + 10;
                    next = nextState;
                }
                private static void CheckUploadDoneStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    // Same test as the upload resume: step above the uploading seconds gives 8,
                    // otherwise 3.
                    int nextState = (((machine.step > context.uploadingTime.TotalSeconds) ? 1 : 0) - 1) * 5 + 8;
                    next = nextState;
                }
                private static void DispatchStateStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    int nextState = currentState;
                    // Resume dispatch: states 0 to 5 map to steps 32 to 37; -1 (a huge value as
                    // unsigned) and anything above 5 map to 38, the fresh start.
                    nextState = nextState - (nextState - 6) * (((uint)nextState > 5u) ? 1 : 0) + 32;
                    // Worked: state 3 gives 3 - 0 + 32 = 35; state -1 gives -1 - (-7) + 32 = 38.
                    next = nextState;
                }
                private static void AwaitState2Step(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    // On resume this state maps to 2 + 32 = 34.
                    currentState = 2;
                    machine.state = 2;
                    machine.awaiter = awaiter;
                    machine.builder.AwaitUnsafeOnCompleted(ref awaiter, ref machine);
                    exit = 45;
                    branch = 31;
                }
                private static void DelayAfterStoringStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    TaskAwaiter delayAwaiter = Task.Delay(context.stepDelay).GetAwaiter();
                    awaiter = delayAwaiter;
                    // Worked: a finished delay gives 25, a pending one 23.
                    int nextState = (awaiter.IsCompleted ? 1 : 0) * 2 + 23;
                    next = nextState;
                }
                private static void SetStateMachineStep(ref int next, ref int exit, ref int branch, ref MockedFirmwareUpdateStateMachine machine, IAsyncStateMachine stateMachine)
                {
                    // Hands the boxed machine to the builder; nothing else is stored.
                    machine.builder.SetStateMachine(stateMachine);
                    exit = 0;
                }
                private static void ResumeVerifyingStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    // Resumes after a storing delay, then reports Storing progress and starts the
                    // next delay with the same 19 or 17 selector as ReportVerifyingStep.
                    awaiter = machine.awaiter;
                    machine.awaiter = default(TaskAwaiter);
                    currentState = -1;
                    machine.state = -1;
                    awaiter.GetResult();
                    context.progressHandle.Report(new FirmwareUpgradeProgressData(FirmwareUpgradeProgressState.Storing, Percent(machine.step, context.storingTime)));
                    awaiter = Task.Delay(context.stepDelay).GetAwaiter();
                    int nextState = (awaiter.IsCompleted ? 1 : 0) * 2 + 17;
                    next = nextState;
                }
                private static void AwaitState1Step(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    // On resume this state maps to 1 + 32 = 33.
                    currentState = 1;
                    machine.state = 1;
                    machine.awaiter = awaiter;
                    machine.builder.AwaitUnsafeOnCompleted(ref awaiter, ref machine);
                    exit = 45;
                    branch = 31;
                }
                private static void AwaitState5Step(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    // On resume this state maps to 5 + 32 = 37.
                    currentState = 5;
                    machine.state = 5;
                    machine.awaiter = awaiter;
                    machine.builder.AwaitUnsafeOnCompleted(ref awaiter, ref machine);
                    exit = 45;
                    branch = 31;
                }
                private static void ResumeAndCheckCancellationStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    // Resumes a suspended delay, clearing the saved awaiter before using it.
                    awaiter = machine.awaiter;
                    machine.awaiter = default(TaskAwaiter);
                    currentState = -1;
                    machine.state = -1;
                    awaiter.GetResult();
                    // The token is checked only after the awaited delay finished, so a cancel
                    // during the delay is seen here.
                    context.cancellationToken.ThrowIfCancellationRequested();
                    exit = 45;
                    branch = 30;
                }
                private static void AwaitState3Step(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    currentState = 3;
                    // On resume this state maps to 3 + 32 = 35.
                    machine.state = 3;
                    machine.awaiter = awaiter;
                    machine.builder.AwaitUnsafeOnCompleted(ref awaiter, ref machine);
                    exit = 45;
                    branch = 31;
                }
                private static void ResumeStoringStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    awaiter = machine.awaiter;
                    machine.awaiter = default(TaskAwaiter);
                    currentState = -1;
                    machine.state = -1;
                    awaiter.GetResult();
                    context.progressHandle.Report(new FirmwareUpgradeProgressData(FirmwareUpgradeProgressState.Storing, Percent(machine.step, context.storingTime)));
                    // Same test as ReportStoringStep: failure at step 1 gives 13, otherwise 20.
                    int failing = (machine.step == 1 & machine.simulateFailure) ? 0 : 1;
                    int nextState = failing * 7 + 13;
                    next = nextState;
                }
                private static void StartStoringStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    // About one run in three simulates a storing failure.
                    machine.simulateFailure = Random.Shared.Next() % 3 == 0;
                    // Storing restarts counting from zero; 10 s gives steps 0 to 10.
                    machine.step = 0;
                    // Random.Shared is thread-safe, so simulated runs on different threads can
                    // draw their failure flag without locking.
                    next = 21;
                }
                private static void CheckStoringDoneStep(ref int next, ref int exit, ref int branch, Exception exception, ref int currentState, ref MockedFirmwareUpdateContext context, ref TaskAwaiter awaiter, ref int step, ref Exception caught, ref MockedFirmwareUpdateStateMachine machine)
                {
                    // 22 while steps remain, 9 once step exceeds the storing time.
                    int nextState = (((machine.step > context.storingTime.TotalSeconds) ? 1 : 0) - 1) * 13 + 22;
                    // Worked: step 11 over a 10 s phase gives (1 - 1) * 13 + 22 = 22; step 3 gives
                    // (0 - 1) * 13 + 22 = 9.
                    next = nextState;
                }
            }
        }
    }
}
