/*
 * Keeps the live set of controller-discovered devices and remote controllers, and announces every
 * change to subscribers and analytics. Start attaches to both adapters. Device discovery events
 * are buffered by an EventAggregator, and each batch arrives in Aggregated. There, under the lock,
 * the events are grouped per entity id and folded into one diff of removals, additions and
 * updates, which is applied to _devices and raised as DeviceCollectionChanged and DevicesUpdated.
 * Remote controller events skip the aggregator and the lock. Stop detaches, disposes the
 * aggregator and clears and disposes every device, and FlushAggregatedEvents needs Start to have
 * run first.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Communication.Dto;
using Communication.Dto.Controller;
using Communication.Interfaces.Controller;
using Model.AudioClusters;
using Model.Analytics;
using Model.DynamicMappings;
using Model.StreamInfo;
using Model.SystemId;
using Model.Utils;

namespace Model.Controller
{
    public class DevicesService : IDevicesService, IStartableService, IDevicesServiceTestHelper
    {
        /// <summary>
        /// Built fresh for each batch by CalculateCollectionDiff and consumed once by
        /// ApplyAndEmitCollectionDiff; a replaced device has its old instance in the remove list
        /// and its new instance in the add list.
        /// </summary>
        private record CollectionUpdateDiff(
            List<Device> DevicesToRemove,
            List<Device> DevicesToAdd,
            List<DeviceUpdatedEventArgs> UpdatedDevicesEvents);

        /// <summary>
        /// Collapses all events for one entity within a single batch into its last online or
        /// offline state plus the payloads that still apply to that state.
        /// </summary>
        private class AggregatedEntityDiscoveryEvents
        {
            private EntityOnlineEventDto? _onlineEvent;
            private EntityOfflineEventDto? _offlineEvent;
            private EntityUpdatedEventDto? _updatedEvent;
            /// <summary>
            /// Stays null when the batch held neither an online nor an offline event for this
            /// entity, which is what IsUpdate relies on.
            /// </summary>
            private EntityDiscoveryEventType? _lastOnlineStateEventType;

            public void Push(EntityDiscoveryEventReceivedEventArgs eventData)
            {
                switch (eventData.ProvidedEntityDiscoveryEventType)
                {
                    // An online event discards earlier offline and update payloads, so only events
                    // after the latest online event combine with it; for example, Update, Offline,
                    // Online leaves just the online payload.
                    case EntityDiscoveryEventType.EntityOnline:
                        _lastOnlineStateEventType = EntityDiscoveryEventType.EntityOnline;
                        _onlineEvent = eventData.ProvidedEntityOnlineUpdate;
                        _offlineEvent = null;
                        _updatedEvent = null;
                        break;
                    // Changes no state, and a later update overwrites an earlier one, so only the
                    // last update in a batch is applied.
                    case EntityDiscoveryEventType.EntityUpdated:
                        _updatedEvent = eventData.ProvidedEntityUpdated;
                        break;
                    // Keeps the online and update payloads, so Online, Update, Offline ends as
                    // offline but with OnlineEvent set, which routes it to
                    // HandleDeviceComesOnlineAndGoesOffline.
                    case EntityDiscoveryEventType.EntityOffline:
                        _lastOnlineStateEventType = EntityDiscoveryEventType.EntityOffline;
                        _offlineEvent = eventData.ProvidedEntityOfflineUpdate;
                        break;
                }
            }

            public bool IsComingOnline()
            {
                return _lastOnlineStateEventType == EntityDiscoveryEventType.EntityOnline;
            }

            /// <summary>
            /// Returns true only when the batch held updates and no online or offline event;
            /// otherwise the update payload is handled by those paths.
            /// </summary>
            public bool IsUpdate()
            {
                return !_lastOnlineStateEventType.HasValue && _updatedEvent != null;
            }

            public bool IsGoingOffline()
            {
                return _lastOnlineStateEventType == EntityDiscoveryEventType.EntityOffline;
            }

            public EntityOnlineEventDto? OnlineEvent => _onlineEvent;
            public EntityOfflineEventDto? OfflineEvent => _offlineEvent;
            public EntityUpdatedEventDto? UpdatedEvent => _updatedEvent;
        }

        private readonly IControllerAdapter _controllerAdapter;
        private readonly IRemoteControllersAdapter _remoteControllersAdapter;
        private readonly IStreamInfoService _streamInfoService;
        private readonly IAudioClustersService _audioClustersService;
        private readonly IDynamicMappingsService _dynamicMappingsService;
        private readonly IAnalyticsService _countlyInfoService;
        private readonly IControllerService _controllerService;
        private readonly IFilteredDevicesServicesProvider _filteredDevicesServiceProvider;

        /// <summary>
        /// Written only under _deviceCollectionUpdateLock, from Aggregated and Stop, but read
        /// without the lock by the getters and UnloadAllVirtualEntities, hence a concurrent
        /// dictionary.
        /// </summary>
        private readonly ConcurrentDictionary<EntityId, Device> _devices = new();
        /// <summary>
        /// Changed directly from the remote controller adapter's handler, outside
        /// _deviceCollectionUpdateLock.
        /// </summary>
        private readonly ConcurrentDictionary<EntityId, RemoteController> _remoteControllers = new();

        // lock that makes sure that only one event is processed at a time and that devices are not added or removed in between
        private readonly object _deviceCollectionUpdateLock = new();

        public event EventHandler<DeviceCollectionChangedEventArgs>? DeviceCollectionChanged;

        /// <summary>
        /// Created in Start and disposed and nulled in Stop; while it is null, incoming device
        /// events are dropped.
        /// </summary>
        private EventAggregator<EntityDiscoveryEventReceivedEventArgs>? _eventAggregator;
        /// <summary>
        /// Read and written under the lock; it makes repeated Start or Stop calls do nothing and
        /// lets Aggregated ignore batches that arrive after Stop.
        /// </summary>
        private bool _isListening;

        public IReadOnlyList<IDevice> GetDevices()
        {
            // Returns a new array, so callers keep a snapshot that later collection changes do not
            // alter.
            return [.. _devices.Values];
        }

        public IReadOnlyList<RemoteController> GetRemoteControllers()
        {
            return _remoteControllers.Values.ToArray();
        }

        public IDevice? GetDevice(EntityId deviceId)
        {
            return _devices.TryGetValue(deviceId, out var device) ? device : null;
        }

        public DevicesService(
            IControllerAdapter controllerAdapter,
            IRemoteControllersAdapter remoteControllersAdapter,
            IStreamInfoService streamInfoService,
            IAudioClustersService audioClustersService,
            IDynamicMappingsService dynamicMappingsService,
            IAnalyticsService countlyInfoService,
            IControllerService controllerService,
            IFilteredDevicesServicesProvider filteredDevicesServiceProvider)
        {
            _controllerAdapter = controllerAdapter;
            _remoteControllersAdapter = remoteControllersAdapter;
            _streamInfoService = streamInfoService;
            _audioClustersService = audioClustersService;
            _dynamicMappingsService = dynamicMappingsService;
            _countlyInfoService = countlyInfoService;
            _controllerService = controllerService;
            _filteredDevicesServiceProvider = filteredDevicesServiceProvider;
        }

        public void Start()
        {
            lock (_deviceCollectionUpdateLock)
                if (!_isListening)
                {
                    _isListening = true;
                    // The aggregator and its handler are set up before the adapter handler is
                    // attached and listening begins, so the first discovery events already have
                    // somewhere to go.
                    _eventAggregator = new EventAggregator<EntityDiscoveryEventReceivedEventArgs>();
                    _eventAggregator.Aggregated += Aggregated;
                    _controllerAdapter.EventReceived += DeviceDiscoveryEventReceived;
                    SafeAdapterStarter.StartListeningAndReportException(_controllerAdapter);

                    _remoteControllersAdapter.EventReceived += RemoteControllerDiscoveryEventReceived;
                    SafeAdapterStarter.StartListeningAndReportException(_remoteControllersAdapter);
                }
        }

        /// <summary>
        /// Needs Start to have run and Stop not to have run since; otherwise _eventAggregator is
        /// null and this throws NullReferenceException.
        /// </summary>
        public Task FlushAggregatedEvents()
        {
            return _eventAggregator!.FlushAsync();
        }

        /// <summary>
        /// Handles remote controller events as they come, without batching: discovery adds an entry
        /// only if the id is absent and reports the whole current set to analytics, while loss
        /// removes it with no report.
        /// </summary>
        private void RemoteControllerDiscoveryEventReceived(object? sender, RemoteControllerDiscoveryEventReceivedEventArgs e)
        {
            var entityId = new EntityId(e.Id);

            switch (e.EventType)
            {
                case RemoteControllerDiscoveryEventType.DiscoveredOrUpdated:
                    {
                        _remoteControllers.TryAdd(entityId, new RemoteController(entityId));
                        _countlyInfoService.CollectRemoteControllers(_remoteControllers.Values);
                        break;
                    }
                case RemoteControllerDiscoveryEventType.Lost:
                    _remoteControllers.TryRemove(entityId, out _);
                    break;
            }
        }

        private void Aggregated(object? sender, AggregatedEventArgs<EntityDiscoveryEventReceivedEventArgs> e)
        {
            lock (_deviceCollectionUpdateLock)
            {
                // A batch delivered after Stop is ignored, so a stopped service does not fill
                // _devices again.
                if (!_isListening)
                    return;

                var collectionUpdateDiff = CalculateCollectionDiff(e.AggregatedEvents);
                ApplyAndEmitCollectionDiff(collectionUpdateDiff);
            }

            // Runs after the lock is released, on the collection as it stands once this batch has
            // been applied.
            ReportAnalyticsDevicesCount();
        }

        private CollectionUpdateDiff CalculateCollectionDiff(
            IEnumerable<EntityDiscoveryEventReceivedEventArgs> eventBatch)
        {
            var deviceDiscoveryEvents = new Dictionary<EntityId, AggregatedEntityDiscoveryEvents>();
            foreach (var @event in eventBatch)
            {
                // Takes the id from the first payload present; events carrying no payload resolve
                // to 0 and are skipped.
                var id = @event.ProvidedEntityUpdated?.Id
                         ?? @event.ProvidedEntityOnlineUpdate?.Id
                         ?? @event.ProvidedEntityOfflineUpdate?.Id
                         ?? 0;
                if (id == 0)
                    continue;

                deviceDiscoveryEvents.GetOrCreate(new EntityId(id)).Push(@event);
            }

            // Folds each entity's aggregated events into one shared diff through the overload
            // below, in dictionary enumeration order.
            return deviceDiscoveryEvents.Aggregate(
                new CollectionUpdateDiff(new List<Device>(), new List<Device>(), new List<DeviceUpdatedEventArgs>()),
                CalculateCollectionDiff);
        }

        /// <summary>
        /// Picks one outcome per entity: coming online wins first; otherwise offline splits on
        /// whether an online payload was seen earlier in the batch; otherwise a pure update
        /// applies. For example, Offline alone goes to HandleDeviceGoesOffline, and Online then
        /// Offline goes to HandleDeviceComesOnlineAndGoesOffline.
        /// </summary>
        private CollectionUpdateDiff CalculateCollectionDiff(CollectionUpdateDiff collectionUpdateDiff,
            KeyValuePair<EntityId, AggregatedEntityDiscoveryEvents> deviceAggregatedLatestDeviceDiscovery)
        {
            var (deviceId, deviceEvents) = deviceAggregatedLatestDeviceDiscovery;

            if (deviceEvents.IsComingOnline())
            {
                HandleDeviceComesOnline(deviceId, deviceEvents.OnlineEvent!, deviceEvents.UpdatedEvent,
                    collectionUpdateDiff);
            }
            else
            {
                if (deviceEvents.IsGoingOffline())
                {
                    if (deviceEvents.OnlineEvent == null)
                    {
                        HandleDeviceGoesOffline(deviceId, deviceEvents.UpdatedEvent, deviceEvents.OfflineEvent,
                            collectionUpdateDiff);
                    }
                    else
                    {
                        HandleDeviceComesOnlineAndGoesOffline(deviceId, deviceEvents.OnlineEvent,
                            deviceEvents.UpdatedEvent, deviceEvents.OfflineEvent, collectionUpdateDiff);
                    }
                }
                else
                {
                    if (deviceEvents.IsUpdate())
                    {
                        HandleDeviceUpdated(deviceId, deviceEvents.UpdatedEvent!, collectionUpdateDiff);
                    }
                }
            }

            return collectionUpdateDiff;
        }

        private void HandleDeviceComesOnline(EntityId id, EntityOnlineEventDto onlineEvent,
            EntityUpdatedEventDto? updatedEvent,
            CollectionUpdateDiff collectionUpdateDiff)
        {
            // An online event for a known id replaces the Device object instead of updating it in
            // place; the old instance is marked offline and queued for removal.
            if (_devices.TryGetValue(id, out var device))
            {
                // The offline change event is discarded because this instance is leaving the
                // collection, not being reported as updated.
                device.MarkAsOffline(out _);
                collectionUpdateDiff.DevicesToRemove.Add(device);
                collectionUpdateDiff.DevicesToAdd.Add(CreateNewDevice(onlineEvent, updatedEvent));
            }
            else
            {
                collectionUpdateDiff.DevicesToAdd.Add(CreateNewDevice(onlineEvent, updatedEvent));
            }
        }

        /// <summary>
        /// Removes any current instance first. A virtual entity that came and went within one batch
        /// then disappears entirely, while a non-virtual one is re-added as a new instance already
        /// marked offline.
        /// </summary>
        private void HandleDeviceComesOnlineAndGoesOffline(EntityId id, EntityOnlineEventDto onlineEvent,
            EntityUpdatedEventDto? updatedEvent, EntityOfflineEventDto? offlineEvent,
            CollectionUpdateDiff collectionUpdateDiff)
        {
            if (_devices.TryGetValue(id, out var device))
            {
                device.MarkAsOffline(out _);
                collectionUpdateDiff.DevicesToRemove.Add(device);
            }

            if (onlineEvent.IsVirtual)
                return;

            var newDevice = CreateNewDevice(onlineEvent, updatedEvent);
            newDevice.MarkAsOffline(out _);
            collectionUpdateDiff.DevicesToAdd.Add(newDevice);
        }

        private void HandleDeviceGoesOffline(EntityId entityId, EntityUpdatedEventDto? updatedEvent,
            EntityOfflineEventDto? offlineEvent,
            CollectionUpdateDiff collectionUpdateDiff)
        {
            UpdateExistingDevice(entityId, updatedEvent, offlineEvent, collectionUpdateDiff);
        }

        private void HandleDeviceUpdated(EntityId entityId, EntityUpdatedEventDto updatedEvent,
            CollectionUpdateDiff collectionUpdateDiff)
        {
            UpdateExistingDevice(entityId, updatedEvent, null, collectionUpdateDiff);
        }

        private void UpdateExistingDevice(EntityId entityId, EntityUpdatedEventDto? updatedEvent,
            EntityOfflineEventDto? offlineEvent, CollectionUpdateDiff collectionUpdateDiff)
        {
            // Updates or offline events for ids not in the collection are ignored.
            if (!_devices.TryGetValue(entityId, out var device))
                return;

            // Virtual devices that go offline are removed from the collection instead of being
            // kept as offline entries.
            if (offlineEvent != null && device.IsVirtual)
            {
                device.MarkAsOffline(out _);
                collectionUpdateDiff.DevicesToRemove.Add(device);
                return;
            }

            var deviceUpdatedEvents = new List<DeviceUpdatedEventArgs>();

            // The update payload is applied before the offline mark, and each step adds an event
            // only when Device reports a change through its out parameter.
            if (updatedEvent != null)
            {
                device.Update(updatedEvent, out var deviceUpdatedEvent);
                if (deviceUpdatedEvent != null)
                {
                    deviceUpdatedEvents.Add(deviceUpdatedEvent);
                }
            }

            if (offlineEvent != null)
            {
                device.MarkAsOffline(out var deviceOfflineEvent);
                if (deviceOfflineEvent != null)
                {
                    deviceUpdatedEvents.Add(deviceOfflineEvent);
                }
            }

            collectionUpdateDiff.UpdatedDevicesEvents.AddRange(deviceUpdatedEvents);
        }

        /// <summary>
        /// Applies removals, then additions, then updates, raising a separate event for each
        /// non-empty part; the removal event's device list is taken after removal but before
        /// additions.
        /// </summary>
        private void ApplyAndEmitCollectionDiff(CollectionUpdateDiff collectionUpdateDiff)
        {
            if (collectionUpdateDiff.DevicesToRemove.Count > 0)
            {
                foreach (var device in collectionUpdateDiff.DevicesToRemove)
                {
                    _devices.Remove(device.EntityId, out _);
                }

                DeviceCollectionChanged?.Invoke(this, new DeviceCollectionChangedEventArgs(null,
                    GetDevices(), Array.Empty<IDevice>(), collectionUpdateDiff.DevicesToRemove));

                // Removed devices are disposed only after subscribers have been told, and any that
                // Except's default equality matches in the add list are left undisposed.
                foreach (var device in collectionUpdateDiff.DevicesToRemove.Except(collectionUpdateDiff.DevicesToAdd))
                {
                    device.Dispose();
                }
            }

            if (collectionUpdateDiff.DevicesToAdd.Count > 0)
            {
                foreach (var device in collectionUpdateDiff.DevicesToAdd)
                {
                    // The indexer overwrites any existing entry with the same id.
                    _devices[device.EntityId] = device;
                }

                DeviceCollectionChanged?.Invoke(this, new DeviceCollectionChangedEventArgs(null,
                    GetDevices(), collectionUpdateDiff.DevicesToAdd, Array.Empty<IDevice>()));
            }

            if (collectionUpdateDiff.UpdatedDevicesEvents.Count > 0)
            {
                RaiseDevicesUpdated(new DevicesUpdatedEventArgs(collectionUpdateDiff.UpdatedDevicesEvents));
            }
        }

        private void DeviceDiscoveryEventReceived(object? sender, EntityDiscoveryEventReceivedEventArgs e)
        {
            // Events that arrive while no aggregator exists, before Start or after Stop, are
            // dropped.
            _eventAggregator?.Consume(e);
        }

        /// <summary>
        /// Counts only devices passing DevicesFilter.OnlineMilan; the system count is the number of
        /// distinct SystemInfo.Id values among them, so three devices with two sharing an id give
        /// 2.
        /// </summary>
        private void ReportAnalyticsDevicesCount()
        {
            var devices = CreateFilteredDevicesService(DevicesFilter.OnlineMilan).GetDevices();
            _countlyInfoService.CollectDevices(devices);
            _countlyInfoService.CollectSystemIds(devices.DistinctBy(device => device.SystemInfo.Id).Count());
        }

        /// <summary>
        /// The update payload is applied right after construction; its change event goes only to
        /// analytics, not to DevicesUpdated, since subscribers learn of the new device through the
        /// collection change.
        /// </summary>
        private Device CreateNewDevice(EntityOnlineEventDto eventData, EntityUpdatedEventDto? updateEventData)
        {
            var newDevice = new Device(eventData, _controllerService, _streamInfoService, _audioClustersService,
                _dynamicMappingsService);
            if (updateEventData != null)
            {
                newDevice.Update(updateEventData, out var deviceUpdatedEvent);
                if (deviceUpdatedEvent != null)
                {
                    ReportAnalyticsDeviceUpdated(deviceUpdatedEvent);
                }
            }

            return newDevice;
        }

        private void ReportAnalyticsDeviceUpdated(DeviceUpdatedEventArgs eventData)
        {
            // A loss is reported only on a change from Registered to any other state, and the flag
            // says whether the new state is UnregisteredByController.
            if (eventData.UnsolicitedRegistrationStateChanged is { } unsolicitedRegistrationChange
                && unsolicitedRegistrationChange.OldValue == UnsolicitedRegistrationState.Registered
                && unsolicitedRegistrationChange.NewValue != UnsolicitedRegistrationState.Registered)
                _countlyInfoService.ReportLossUnsol(unsolicitedRegistrationChange.NewValue ==
                                                    UnsolicitedRegistrationState.UnregisteredByController);

            // Name characters are reported on every update event where the device has a non-null
            // name.
            if (eventData.UpdatedDevice.Name != null)
            {
                _countlyInfoService.ReportDeviceNameCharactersDetails(new[] { eventData.UpdatedDevice.Name });
            }
        }

        private void RaiseDevicesUpdated(DevicesUpdatedEventArgs eventData)
        {
            DevicesUpdated?.Invoke(this, eventData);
        }

        public IFilteredDevicesService CreateFilteredDevicesService(DevicesFilter filter)
        {
            return _filteredDevicesServiceProvider.CreateFilteredDevicesService(filter);
        }

        public event EventHandler<DevicesUpdatedEventArgs>? DevicesUpdated;

        public void Stop()
        {
            // Holds the collection lock for the whole teardown, so no batch can be applied midway.
            lock (_deviceCollectionUpdateLock)
            {
                if (_isListening)
                {
                    _isListening = false;
                    _controllerAdapter.StopListening();
                    _controllerAdapter.EventReceived -= DeviceDiscoveryEventReceived;

                    _eventAggregator!.Dispose();
                    _eventAggregator = null;

                    _remoteControllersAdapter.StopListening();
                    _remoteControllersAdapter.EventReceived -= RemoteControllerDiscoveryEventReceived;

                    // The snapshot is taken before clearing so the removal event can list every
                    // device, and the devices are disposed only after subscribers have seen that
                    // event.
                    IReadOnlyList<Device> oldDevices = [.. _devices.Values];
                    _devices.Clear();

                    DeviceCollectionChanged?.Invoke(this, new DeviceCollectionChangedEventArgs(null,
                        Array.Empty<IDevice>(), Array.Empty<IDevice>(), oldDevices));

                    foreach (var device in oldDevices)
                    {
                        device.Dispose();
                    }

                    // Remote controllers are cleared without raising any event.
                    _remoteControllers.Clear();
                }
            }
        }

        public Task LoadVirtualEntityModel(string filePath, string name, uint numberOfEntities = 1,
            uint configurationIndex = 0, uint? startIndex = null)
        {
            // The method is not async, so file read errors from File.ReadAllBytes are thrown to
            // the caller directly rather than through the returned task.
            return _controllerAdapter.LoadVirtualEntityModel(File.ReadAllBytes(filePath), numberOfEntities,
                configurationIndex, startIndex, name);
        }

        public Task LoadVirtualEntities(string filePath)
        {
            return _controllerAdapter.LoadVirtualEntities(File.ReadAllBytes(filePath));
        }

        public Task UnloadVirtualEntities(IEnumerable<EntityId> virtualEntityIds, bool unloadRegisteredDevices)
        {
            return _controllerAdapter.UnloadVirtualEntities(unloadRegisteredDevices, virtualEntityIds.AsUlongs());
        }

        public async Task UnloadAllVirtualEntities()
        {
            // A deferred query over _devices: the unload call enumerates it once, and the polling
            // loop enumerates it again on each pass.
            var virtualEntityIds = _devices
                .Where(x => x.Value.IsVirtual).Select(x => x.Key);

            await _controllerAdapter.UnloadVirtualEntities(false, virtualEntityIds.AsUlongs());

            // Polls every 100 ms with no time limit until no virtual device remains in _devices,
            // including any added after the unload request was sent.
            await Task.Run(async () =>
            {
                while (virtualEntityIds.Any(entityId => GetDevice(entityId) != null))
                {
                    await Task.Delay(100);
                }
            });
        }
    }
}
