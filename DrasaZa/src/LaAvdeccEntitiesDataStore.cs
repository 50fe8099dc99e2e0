/*
 * Keeps an in-memory store of discovered AVDECC talker and listener entities and of remote
 * controllers, fills it from the ControllerObserver hooks it overrides, and republishes changes as
 * events. Entity-online hooks build AvdeccEntity or AvdeccController records and put them in two
 * concurrent dictionaries keyed by entity id. Offline hooks and controller state changes remove
 * those records and raise EntityOffline or RemoteControllerOffline. Most other hooks look the
 * entity up by id, apply the change to the stored model through its Update or Set methods, and
 * raise EntityUpdated when the entity is known, many of them only when that call reports a change.
 * Subscribers live in private delegate fields updated by compare-exchange loops, and the query
 * methods hand out copies or read-only views of the dictionaries.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using la.avdecc;
using la.avdecc.controller;
using la.avdecc.entity.model;
using NLog;
using Sentry;
using ControlledEntity = la.avdecc.controller.ControlledEntity;
using StreamInfo = la.avdecc.entity.model.StreamInfo;

namespace DrasaZa
{
    /// <summary>
    /// Derives from ControllerObserver so library notifications arrive through the protected
    /// overrides below, and implements IAvdeccEntitiesDataStore for its consumers.
    /// </summary>
    public class LaAvdeccEntitiesDataStore : ControllerObserver, IAvdeccEntitiesDataStore
    {
        /// <summary>
        /// One NLog logger shared by every instance, named after this class.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Backing delegate for EntityDiscovered; the names differ, so raise sites use entityAdded
        /// while subscribers see EntityDiscovered. Raising through ?.Invoke reads the field once,
        /// so a list swapped concurrently is seen either wholly before or wholly after the swap.
        /// </summary>
        private event EventHandler<IAvdeccEntity>? entityAdded;

        /// <summary>
        /// Custom accessors update entityAdded with an explicit compare-exchange loop, so
        /// concurrent subscribers cannot lose each other's changes.
        /// </summary>
        public event EventHandler<IAvdeccEntity>? EntityDiscovered
        {
            add
            {
                // Start from the list as currently read; another thread may replace it before the
                // exchange below.
                var current = entityAdded;
                EventHandler<IAvdeccEntity>? combined;
                do
                {
                    // Delegate.Combine builds a new delegate and leaves current untouched;
                    // combining with a null current yields value alone, so the first subscriber
                    // needs no special case.
                    combined = (EventHandler<IAvdeccEntity>?)Delegate.Combine(current, value);
                    // Stores combined only if the field still holds current, and returns whatever
                    // the field held at that moment.
                    var original = Interlocked.CompareExchange(ref entityAdded, combined, current);

                    // Equal means no other thread intervened and the new list has been published.
                    if (original == current)
                        break;

                    // Another add or remove won the race, so retry against the list it published
                    // instead of overwriting it. Example: two threads both read list A; one stores
                    // A+h1, the other's exchange then fails, returns A+h1, and the retry stores
                    // A+h1+h2.
                    current = original;

                } while (true);
            }

            remove
            {
                var current = entityAdded;
                EventHandler<IAvdeccEntity>? combined;
                do
                {
                    // Delegate.Remove drops the last occurrence of value; if value is not
                    // subscribed the list comes back unchanged and the exchange simply republishes
                    // it, and removing the sole handler yields null.
                    combined = (EventHandler<IAvdeccEntity>?)Delegate.Remove(current, value);
                    var original = Interlocked.CompareExchange(ref entityAdded, combined, current);

                    if (original == current)
                        break;

                    // Retry with the concurrently published list, as in the add accessor.
                    current = original;

                } while (true);
            }
        }

        /// <summary>
        /// Backing delegate for EntityOffline, managed with the same compare-exchange pattern as
        /// EntityDiscovered.
        /// </summary>
        private event EventHandler<EntityOfflineEventArgs>? entityOffline;
        public event EventHandler<EntityOfflineEventArgs>? EntityOffline
        {
            add
            {
                var current = entityOffline;
                EventHandler<EntityOfflineEventArgs>? combined;
                do
                {
                    combined = (EventHandler<EntityOfflineEventArgs>?)Delegate.Combine(current, value);
                    var original = Interlocked.CompareExchange(ref entityOffline, combined, current);

                    if (original == current)
                        break;

                    current = original;

                } while (true);
            }

            remove
            {
                var current = entityOffline;
                EventHandler<EntityOfflineEventArgs>? combined;
                do
                {
                    combined = (EventHandler<EntityOfflineEventArgs>?)Delegate.Remove(current, value);
                    var original = Interlocked.CompareExchange(ref entityOffline, combined, current);

                    if (original == current)
                        break;

                    current = original;

                } while (true);
            }
        }

        /// <summary>
        /// Backing delegate for EntityUpdated; raised by most change hooks below, and by
        /// OnNameChanged with a null entity for unknown ids.
        /// </summary>
        private event EventHandler<EntityUpdatedEventArgs>? entityUpdated;
        public event EventHandler<EntityUpdatedEventArgs>? EntityUpdated
        {
            add
            {
                var current = entityUpdated;
                EventHandler<EntityUpdatedEventArgs>? combined;
                do
                {
                    combined = (EventHandler<EntityUpdatedEventArgs>?)Delegate.Combine(current, value);
                    var original = Interlocked.CompareExchange(ref entityUpdated, combined, current);

                    if (original == current)
                        break;

                    current = original;

                } while (true);
            }

            remove
            {
                var current = entityUpdated;
                EventHandler<EntityUpdatedEventArgs>? combined;
                do
                {
                    combined = (EventHandler<EntityUpdatedEventArgs>?)Delegate.Remove(current, value);
                    var original = Interlocked.CompareExchange(ref entityUpdated, combined, current);

                    if (original == current)
                        break;

                    current = original;

                } while (true);
            }
        }

        /// <summary>
        /// Backing delegate for RemoteControllerOnline; its event args carry the controller and the
        /// controller count read after it was added.
        /// </summary>
        private event EventHandler<AvdeccControllerEventArgs>? controllerAdded;
        public event EventHandler<AvdeccControllerEventArgs>? RemoteControllerOnline
        {
            add
            {
                var current = controllerAdded;
                EventHandler<AvdeccControllerEventArgs>? combined;
                do
                {
                    combined = (EventHandler<AvdeccControllerEventArgs>?)Delegate.Combine(current, value);
                    var original = Interlocked.CompareExchange(ref controllerAdded, combined, current);

                    if (original == current)
                        break;

                    current = original;

                } while (true);
            }

            remove
            {
                var current = controllerAdded;
                EventHandler<AvdeccControllerEventArgs>? combined;
                do
                {
                    combined = (EventHandler<AvdeccControllerEventArgs>?)Delegate.Remove(current, value);
                    var original = Interlocked.CompareExchange(ref controllerAdded, combined, current);

                    if (original == current)
                        break;

                    current = original;

                } while (true);
            }
        }

        /// <summary>
        /// Talker and listener entities keyed by entity id; written in OnEntityOnline and removed
        /// on entity offline, on ForgetRemoteEntity and when the controller state is changing.
        /// </summary>
        private readonly ConcurrentDictionary<UInt64, AvdeccEntity> _entitiesList;
        /// <summary>
        /// Remote controllers keyed by entity id, filled by the controller branch of OnEntityOnline
        /// and emptied by OnEntityOffline.
        /// </summary>
        private readonly ConcurrentDictionary<UInt64, AvdeccController> _remoteControllers;
        /// <summary>
        /// Passed to AvdeccEntity.CreateAvdeccEntity each time a talker or listener comes online.
        /// </summary>
        private readonly IFeatureFlagsService _featureFlagsService;

        public LaAvdeccEntitiesDataStore(IFeatureFlagsService featureFlagsService)
        {
            _entitiesList = new ConcurrentDictionary<UInt64, AvdeccEntity>();
            _remoteControllers = new ConcurrentDictionary<UInt64, AvdeccController>();
            _featureFlagsService = featureFlagsService;
        }

        /// <summary>
        /// Drops the entity from the store without raising EntityOffline; an id that is not stored
        /// is ignored.
        /// </summary>
        public async Task ForgetRemoteEntity(ulong entityId)
        {
            _entitiesList.TryRemove(entityId, out _);
        }

        /// <summary>
        /// Returns null when the id is not stored.
        /// </summary>
        public IAvdeccEntity? GetEntity(ulong entityId)
        {
            if (_entitiesList.TryGetValue(entityId, out var entity))
            {
                return entity;
            }

            return null;
        }

        public IAvdeccEntity? RetrieveEntity(ulong entityId)
        {
            return null;
        }

        public IEnumerable<IAvdeccEntity> GetEntities()
        {
            // ConcurrentDictionary.Values returns a snapshot copy, so callers can enumerate it
            // while entities come and go.
            return _entitiesList.Values;
        }

        public IReadOnlyCollection<IAvdeccEntity> GetControllerCapableAecpEntities()
        {
            // Reads the entities listed by each remote controller rather than _entitiesList,
            // keeping those with AECP support that are not virtual; the list copy keeps later
            // controller changes out of the result, and with no remote controllers it is empty.
            return _remoteControllers.Values
                .SelectMany(x => x.Entities)
                .Where(entity => entity.IsAecpSupported && !entity.IsVirtual)
                .ToList()
                .AsReadOnly();
        }

        public IReadOnlyDictionary<ulong, AvdeccController> GetControllers()
        {
            // AsReadOnly wraps the live dictionary instead of copying it, so controllers added or
            // removed later show through the returned view.
            return _remoteControllers.AsReadOnly();
        }

        /// <summary>
        /// Backing delegate for RemoteControllerOffline, using the same compare-exchange accessors
        /// as the other events.
        /// </summary>
        private event EventHandler<AvdeccControllerEventArgs>? controllerRemoved;
        public event EventHandler<AvdeccControllerEventArgs>? RemoteControllerOffline
        {
            add
            {
                var current = controllerRemoved;
                EventHandler<AvdeccControllerEventArgs>? combined;
                do
                {
                    combined = (EventHandler<AvdeccControllerEventArgs>?)Delegate.Combine(current, value);
                    var original = Interlocked.CompareExchange(ref controllerRemoved, combined, current);

                    if (original == current)
                        break;

                    current = original;

                } while (true);
            }

            remove
            {
                var current = controllerRemoved;
                EventHandler<AvdeccControllerEventArgs>? combined;
                do
                {
                    combined = (EventHandler<AvdeccControllerEventArgs>?)Delegate.Remove(current, value);
                    var original = Interlocked.CompareExchange(ref controllerRemoved, combined, current);

                    if (original == current)
                        break;

                    current = original;

                } while (true);
            }
        }

        /// <summary>
        /// When the controller state is changing, every stored entity is reported offline. Ids and
        /// virtual flags are copied and the dictionary cleared before any event is raised, so
        /// handlers that query the store already find it empty. Remote controllers are left in
        /// place here.
        /// </summary>
        protected override void ControllerStateChanging(Controller oldController, Controller newController)
        {
            var knownEntities = _entitiesList.ToDictionary(x => x.Key, x => x.Value.IsVirtual);
            _entitiesList.Clear();

            foreach (var (entityId, isVirtual) in knownEntities)
            {
                entityOffline?.Invoke(this, new EntityOfflineEventArgs(entityId, isVirtual));
            }
        }

        protected override void ControllerStateChanged(Controller oldController, Controller newController)
        {
        }

        /// <summary>
        /// Splits by role: talkers and listeners become AvdeccEntity records, controllers become
        /// AvdeccController records, and any other entity is only logged. Any exception inside is
        /// logged and reported to Sentry instead of reaching the caller.
        /// </summary>
        protected override void OnEntityOnline(Controller controller, ControlledEntity entity)
        {
            var entityId = GetEntityId(entity);

            try
            {
                Logger.Info($"Entity online {entityId}");

                if (ControllerObserver.IsTalker(entity) || ControllerObserver.IsListener(entity))
                {
                    if (entity.isVirtual())
                    {
                        // Virtual entities get their lock and stream start and stop counters reset
                        // on the controller before the AvdeccEntity is built from them.
                        ResetStateOfVirtualEntity(controller, entity);
                    }

                    var newDevice = AvdeccEntity.CreateAvdeccEntity(entityId, entity, _featureFlagsService);

                    // An entity still being enumerated is compared by entity model checksum with
                    // the new build: the same checksum is reported as an update carrying the new
                    // build, a different one as the old entity going offline followed by the new
                    // one being discovered.
                    if (_entitiesList.TryGetValue(entityId, out var existingEntityData) && existingEntityData.EnumerationInProgress)
                    {
                        if (existingEntityData.EntityModelChecksum == newDevice.EntityModelChecksum)
                        {
                            entityUpdated?.Invoke(this, new EntityUpdatedEventArgs(newDevice, string.Empty));
                        }
                        else
                        {
                            entityOffline?.Invoke(this, new EntityOfflineEventArgs(existingEntityData.EntityId, existingEntityData.IsVirtual));
                            entityAdded?.Invoke(this, newDevice);
                        }
                    }
                    else
                    {
                        // Otherwise the new build is stored and announced as discovered.
                        _entitiesList.TryAdd(entityId, newDevice);
                        entityAdded?.Invoke(this, newDevice);
                    }
                }
                else if (ControllerObserver.IsController(entity))
                {
                    la.avdecc.controller.model.EntityNode? entityNode = null;
                    try
                    {
                        // getEntityNode can throw ControlledEntityException; it is swallowed so
                        // the controller is still recorded, with null Name and Group.
                        entityNode = entity.getEntityNode();
                    }
                    catch (ControlledEntityException)
                    {
                    }

                    var name = entityNode?.dynamicModel.entityName.toString();
                    var groupName = entityNode?.dynamicModel.groupName.toString();
                    var avdeccController = new AvdeccController(entityId)
                    {
                        Name = name, Group = groupName
                    };

                    _remoteControllers.TryAdd(entityId, avdeccController);

                    // The count is read after TryAdd, so the first controller is reported with
                    // count 1.
                    controllerAdded?.Invoke(this, new(avdeccController, _remoteControllers.Count));
                }
            }
            catch (Exception e)
            {
                // Catching here keeps one failing entity from escaping the hook; the error goes to
                // both NLog and Sentry.
                Logger.Error(e);
                SentrySdk.CaptureException(e);
            }
        }

        protected override void OnEntityOffline(Controller controller, UInt64 entityId)
        {
            // The id is checked in both dictionaries separately, so an id present in both raises
            // both offline events and an unknown id raises none; the controller count is read
            // after removal.
            if (_entitiesList.TryRemove(entityId, out var removedEntity))
            {
                entityOffline?.Invoke(this, new EntityOfflineEventArgs(entityId, removedEntity.IsVirtual));
            }

            if (_remoteControllers.TryRemove(entityId, out var removedController))
            {
                controllerRemoved?.Invoke(this, new(removedController, _remoteControllers.Count));
            }
        }
        
        protected override void OnEntityCapabilitiesChanged(Controller controller, UInt64 entityId)
        {
            // Capability changes are only logged; the stored model is not touched.
            Logger.Info("Entity capabilities changed: " + entityId);
        }

        protected override void OnIdentificationStarted(Controller controller, ControlledEntity entity)
        {
            // Both identification hooks funnel into OnIdentificationChanged with the new flag.
            OnIdentificationChanged(entity, true);
        }

        protected override void OnIdentificationStopped(Controller controller, ControlledEntity entity)
        {
            OnIdentificationChanged(entity, false);
        }

        /// <summary>Shows a virtual entity as identifying for the duration.</summary>
        public void TriggerMockIdentify(AvdeccEntity entity, long durationMS)
        {
            // Sets the flag now and schedules its reset; the delay task is not awaited, so the
            // method returns at once.
            SetIdentifying(entity, true);
            // Math.Max clamps negative durations to zero, so -50 gives an immediate reset instead
            // of an exception from Task.Delay.
            Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, durationMS))).ContinueWith(_ => SetIdentifying(entity, false));
        }

        private void SetIdentifying(AvdeccEntity entity, bool isIdentifying)
        {
            // Changes and reports only if the flag differs and the very same object is still
            // stored under its id; if the entity was forgotten or replaced during the delay, the
            // late reset touches nothing and raises no event.
            if (entity.IsIdentifying != isIdentifying && ReferenceEquals(GetEntity(entity.EntityId), entity))
            {
                entity.IsIdentifying = isIdentifying;
                entityUpdated?.Invoke(this, new EntityUpdatedEventArgs(entity, string.Empty));
            }
        }

        private void OnIdentificationChanged(ControlledEntity entity, bool isIdentifying)
        {
            // Unknown ids and unchanged flags are ignored, so a repeated start notification raises
            // no second update.
            if (_entitiesList.TryGetValue(GetEntityId(entity), out var existingEntityData) && existingEntityData.IsIdentifying != isIdentifying)
            {
                existingEntityData.IsIdentifying = isIdentifying;
                entityUpdated?.Invoke(this, new EntityUpdatedEventArgs(existingEntityData, string.Empty));
            }
        }

        protected override void OnCompatibilityFlagsChanged(Controller controller, ControlledEntity entity, ControlledEntity.CompatibilityFlags compatibilityFlags)
        {
            var entityId = GetEntityId(entity);

            // The pattern match both skips unknown ids and gives access to the AvdeccEntity update
            // method.
            if (GetEntity(entityId) is AvdeccEntity existingEntityData)
            {
                // The Milan compatibility of the entity may have changed
                if (existingEntityData.UpdateMilanVersionIfNeeded(entity))
                {
                    // The Milan version was updated, notify
                    entityUpdated?.Invoke(this, new EntityUpdatedEventArgs(existingEntityData, string.Empty));
                }
            }
        }

        protected override void OnLockStateChanged(Controller controller, ControlledEntity entity, la.avdecc.controller.model.LockState lockState, UniqueIdentifier lockingControllerId)
        {
            var entityId = GetEntityId(entity);

            // Only process for Milan entities
            if (!ControllerObserver.IsMilanTalkerOrListener(entity)) { return; }

            if (_entitiesList.TryGetValue(entityId, out var existingEntityData))
            {
                // The library lock state is cast numerically to the model LockState, so the two
                // enums must keep matching values; an update is raised only when UpdateLockState
                // returns true.
                if (existingEntityData.UpdateLockState((ControllerServiceModel.Datastore.Model.LockState)lockState, lockingControllerId.ToString()))
                {
                    entityUpdated?.Invoke(this, new EntityUpdatedEventArgs(existingEntityData, string.Empty));
                }
            }
        }

        protected override void OnClockDomainNameChanged(Controller controller, ControlledEntity entity, ushort clockDomainIndex, AvdeccFixedString name)
        {
            var entityId = GetEntityId(entity);
            // Logged before the Milan check, so the change is logged for every entity.
            Logger.Info(
                $"Clock domain name changed: {entityId} {clockDomainIndex} {name.toString()}");

            if (!ControllerObserver.IsMilanTalkerOrListener(entity)) { return; }

            // Null when the entity is unknown or has no clock domain with this index.
            var clockDomain = ((AvdeccEntity?)GetEntity(entityId))?.ClockDomains.FirstOrDefault(cd => cd.Index == clockDomainIndex);

            if (clockDomain != null)
            {
                // The new name is not stored; the domain's current clock source index is read from
                // the library node of the current configuration.
                var clockDomainNode = entity.getClockDomainNode(entity.getCurrentConfigurationIndex(), clockDomainIndex);
                var clockSource =
                    (ClockSource?)clockDomain.ClockSources.Find(t =>
                        t.Index == clockDomainNode.dynamicModel.clockSourceIndex);

                if (clockSource != null)
                {
                    // Only a clock source present in the stored domain leads to
                    // SetIsItselfActiveClockDomain, and the owning device is reported when that
                    // call returns true.
                    if (clockDomain.SetIsItselfActiveClockDomain())
                    {
                        entityUpdated?.Invoke(this, new EntityUpdatedEventArgs(clockDomain.Device, string.Empty));
                    }
                }
            }
        }


        /// <summary>
        /// Unlike the other hooks, this one receives the id and the model descriptor type directly.
        /// An unknown id still raises EntityUpdated with a null entity, so handlers must allow for
        /// that.
        /// </summary>
        protected override void OnNameChanged(UInt64 entityID, ControllerServiceModel.Datastore.Model.ControlledEntityDescriptorField descriptorType, ushort descriptorIndex, AvdeccFixedString name)
        {
            var entityId = entityID;

            if (_entitiesList.TryGetValue(entityId, out var existingEntityData))
            {
                var updateResult =
                    existingEntityData.UpdateDescriptorName(descriptorType, descriptorIndex, name.toString());

                if (updateResult)
                {
                    entityUpdated?.Invoke(this, new EntityUpdatedEventArgs(existingEntityData, string.Empty));
                }
            }
            else
            {
                entityUpdated?.Invoke(this, new EntityUpdatedEventArgs(null, string.Empty));
            }
        }

        protected override void OnStreamNameChanged(Controller controller, ControlledEntity entity, StreamType streamType, ushort streamIndex, AvdeccFixedString name)
        {
            var entityId = GetEntityId(entity);
            Logger.Info($"Stream name changed {entityId} {streamType} {streamIndex} {name.toString()}");

            if (_entitiesList.TryGetValue(entityId, out var existingEntityData)
                && existingEntityData.UpdateStreamName(streamType, streamIndex, name.toString()))
            {
                entityUpdated?.Invoke(this, new EntityUpdatedEventArgs(existingEntityData, string.Empty));
            }
        }

        protected override void OnConfigurationNameChanged(Controller controller, ControlledEntity entity, ushort configurationIndex, AvdeccFixedString configurationName)
        {
            var entityId = GetEntityId(entity);

            Logger.Info(
                $"Configuration name changed {entityId} {configurationIndex}");

            // updateResult is a nullable bool: null for an unknown entity, which the == true test
            // treats like false.
            var updateResult = ((AvdeccEntity?)GetEntity(entityId))?.UpdateConfigurationName(entity, configurationIndex, configurationName.toString());

            if (updateResult == true)
            {
                // The entity is looked up again for the event argument.
                entityUpdated?.Invoke(this, new EntityUpdatedEventArgs((AvdeccEntity?)GetEntity(entityId), string.Empty));
            }
        }

        protected override void OnStreamFormatChanged(Controller controller, ControlledEntity entity, StreamType streamType, ushort sfIndex, StreamFormat sfvalue)
        {
            var entityId = GetEntityId(entity);
            Logger.Info($"Stream format changed {entityId} {streamType} {sfIndex} {sfvalue}");

            // The new format is not written to the model; a known entity is only reported as
            // updated.
            if (_entitiesList.TryGetValue(entityId, out var existingEntityData))
            {
                entityUpdated?.Invoke(this, new EntityUpdatedEventArgs(existingEntityData, string.Empty));
            }
        }

        protected override void OnAudioUnitSamplingRateChanged(Controller controller, ControlledEntity entity, ushort audioUnitIndex, SamplingRate samplingRate)
        {
            var entityId = GetEntityId(entity);
            Logger.Info($"Sampling rate changed {entityId} {audioUnitIndex} {samplingRate.getValue()}");

            // All three conditions must hold: a known entity, a known audio unit index and a
            // differing frequency. Example: stored 48000 and reported 48000 raise nothing;
            // reported 96000 stores 96000 and raises one update.
            if (_entitiesList.TryGetValue(entityId, out var existingEntityData)
                && existingEntityData.AudioUnits.TryGetValue(audioUnitIndex, out var audioUnit)
                && audioUnit.CurrentFrequency != samplingRate.getValue())
            {
                audioUnit.CurrentFrequency = samplingRate.getValue();
                entityUpdated?.Invoke(this, new EntityUpdatedEventArgs(existingEntityData, string.Empty));
            }
        }

        protected override void OnClockSourceChanged(Controller controller, ControlledEntity entity, ushort clockDomainIndex, ushort clockSourceIndex)
        {
            var entityId = GetEntityId(entity);
            Logger.Info($"Clock source changed {entityId} {clockDomainIndex} {clockSourceIndex}");

            var clockDomain = ((AvdeccEntity?)GetEntity(entityId))?.ClockDomains.FirstOrDefault(cd => cd.Index == clockDomainIndex);
            var clockSource = clockDomain?.ClockSources.Find(t => t.Index == clockSourceIndex);

            // Both the domain and the source must exist in the stored model, and the update is
            // raised only when the selection differs from SelectedClockSource.
            if (clockDomain != null && clockSource != null && clockDomain.SelectedClockSource != clockSource)
            {
                clockDomain.SelectedClockSource = clockSource;
                entityUpdated?.Invoke(this, new EntityUpdatedEventArgs(clockDomain.Device, string.Empty));
            }
        }

        /// <summary>
        /// The entity joined another device system.
        /// </summary>
        protected override void OnSystemUniqueIDChanged(Controller controller, ControlledEntity entity, UniqueIdentifier systemUniqueID, AvdeccFixedString systemName)
        {
            if (GetEntity(GetEntityId(entity)) is AvdeccEntity avdeccEntity)
            {
                // An uninitialized system unique identifier is stored as a null id, and the system
                // name as given; the update is raised whenever the entity is known, changed or
                // not.
                avdeccEntity.DeviceSystemId = new ControllerService.Datastore.Model.DeviceSystemId(true,
                    systemUniqueID != UniqueIdentifier.getUninitializedUniqueIdentifier() ? systemUniqueID.getValue() : null, systemName.toString());
                entityUpdated?.Invoke(this, new EntityUpdatedEventArgs(avdeccEntity, string.Empty));
            }
        }

        /// <summary>
        /// The entity that now ends the domain's media clock chain is its clock reference.
        /// </summary>
        protected override void OnMediaClockChainChanged(Controller controller, ControlledEntity entity, ushort clockDomainIndex, la.avdecc.controller.model.MediaClockChainDeque mediaClockChain)
        {
            // The && short-circuits, so UpdateMediaClockReference runs only for a known entity,
            // and the update is raised only when it reports a change.
            if (GetEntity(GetEntityId(entity)) is AvdeccEntity avdeccEntity && avdeccEntity.UpdateMediaClockReference(clockDomainIndex, mediaClockChain, entity))
            {
                entityUpdated?.Invoke(this, new EntityUpdatedEventArgs(avdeccEntity, string.Empty));
            }
        }

        protected override void OnStreamIdentificationChanged(Controller controller, ControlledEntity entity, StreamType streamType, ushort streamIndex, AvdeccFixedString sid)
        {
            var entityId = GetEntityId(entity);
            Logger.Info($"Stream identification changed {entityId} {streamType} {streamIndex} {sid.toString()}");

            // The identification value itself is only logged; a known entity is reported as
            // updated.
            if (_entitiesList.TryGetValue(entityId, out var existingEntityData))
            {
                entityUpdated?.Invoke(this, new EntityUpdatedEventArgs(existingEntityData, string.Empty));
            }
        }

        protected override void OnAvbInterfaceLinkUp(Controller controller, ControlledEntity entity, ushort avbInterfaceIndex)
        {
            IAvbInterface? iAvbInterface = null;
            // The chain yields false when the entity is unknown, when the interface index is
            // absent, or when SetIsLinkUp(true) does not return true; comparing the ?. results
            // with == true makes null count as false.
            var wasLinkUpModified = ((AvdeccEntity?)GetEntity(entity.getEntity().getEntityID()))?.AvbInterfaces
                                        .TryGetValue(avbInterfaceIndex, out iAvbInterface) == true
                                    && ((AvbInterface?) iAvbInterface)?.SetIsLinkUp(true) == true;

            if (wasLinkUpModified)
            {
                // The entity was found above, hence the null-forgiving operator; the interpolated
                // message is an empty string like the other raise sites.
                entityUpdated?.Invoke(this, new EntityUpdatedEventArgs(GetEntity(GetEntityId(entity))!, $"{string.Empty}"));
            }
        }

        protected override void OnAvbInterfaceLinkDown(Controller controller, ControlledEntity entity, ushort avbInterfaceIndex)
        {
            IAvbInterface? iAvbInterface = null;
            // Same chain as for link up, with SetIsLinkUp(false).
            var wasLinkUpModified = ((AvdeccEntity?)GetEntity(entity.getEntity().getEntityID()))?.AvbInterfaces.TryGetValue(avbInterfaceIndex, out iAvbInterface) == true &&
                                    ((AvbInterface?) iAvbInterface)?.SetIsLinkUp(false) == true;

            if (wasLinkUpModified)
            {
                entityUpdated?.Invoke(this, new EntityUpdatedEventArgs(GetEntity(GetEntityId(entity))!, string.Empty));
            }
        }

        protected override void OnAvbInterfaceInfoChanged(Controller controller, ControlledEntity entity, ushort avbInterfaceIndex, AvbInterfaceInfo info)
        {
            var entityId = GetEntityId(entity);

            if (!ControllerObserver.IsMilanTalkerOrListener(entity)) { return; }

            var avdeccEntity = GetEntity(entityId);

            // GetEntity returns the interface type, which already exposes AvbInterfaces; a null
            // result ends the hook.
            if (avdeccEntity == null) { return; }

            // The interface must be the concrete AvbInterface to carry PropagationDeley.
            if (avdeccEntity.AvbInterfaces.TryGetValue(avbInterfaceIndex, out var avbInterface) && avbInterface is AvbInterface avbInt)
            {
                // Small changes in the reported delay are filtered out before the model is
                // touched.
                if (ShouldUpdatePropagationDelay(avbInt.PropagationDeley, info.propagationDelay))
                {
                    avbInt.PropagationDeley = info.propagationDelay;
                    entityUpdated?.Invoke(this, new EntityUpdatedEventArgs(avdeccEntity, $"{string.Empty}"));
                }
            }
        }

        /// <summary>
        /// Decides whether a new propagation delay is worth storing. Equal values never are; when
        /// both are nonzero the difference must exceed 5, and a change to or from zero always
        /// counts. Examples: 100 to 104 gives 4 and is skipped, 100 to 106 gives 6 and is stored, 0
        /// to 3 and 100 to 0 are stored.
        /// </summary>
        private bool ShouldUpdatePropagationDelay(uint currentPropagationDelay, uint newPropagationDelay)
        {
            if (currentPropagationDelay == newPropagationDelay)
            {
                return false;
            }

            if (currentPropagationDelay != 0u && newPropagationDelay != 0u)
            {
                // Widening to long before subtracting keeps the difference signed; in uint
                // arithmetic 3 - 10 would wrap to 4294967289 instead of giving -7.
                return Math.Abs((long)currentPropagationDelay - (long)newPropagationDelay) > 5L;
            }

            return true;
        }

        /// <summary>
        /// For a Milan entity's CRF input stream, looks for the clock domain whose media clock
        /// chain ends at the talker this input is connected to, and refreshes that domain's media
        /// clock reference.
        /// </summary>
        protected override void OnStreamInputInfoChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamInfo info)
        {
            if (!ControllerObserver.IsMilanTalkerOrListener(entity)) { return; }

            var avdeccEntity = GetEntity(GetEntityId(entity)) as AvdeccEntity;

            if (avdeccEntity == null) { return; }

            var stream = avdeccEntity.InputStreams.FirstOrDefault(input => input.Index == streamIndex);

            // Unknown stream indexes and non-CRF streams end the hook.
            if (stream == null || !ControllerServiceModel.StreamFormatHelper.IsCRFStream(stream)) { return; }

            // Go through the clock domains to find the one whose media clock chain ends at the talker of this stream input
            foreach (var (clockDomainIndex, clockDomainNode) in entity.getCurrentConfigurationNode().clockDomains)
            {
                // This node is the same for every domain; it is read again from the current
                // configuration on each pass.
                var streamInputNode =
                    entity.getStreamInputNode(entity.getCurrentConfigurationIndex(), streamIndex);
                var mediaClockChain = clockDomainNode.mediaClockChain;

                // If the mediaClockChain StreamInput is the same as streamInputNode, it means that this clock domain is correct
                if (streamInputNode.dynamicModel.connectionInfo.talkerStream.entityID.Equals(
                        mediaClockChain.back().entityID))
                {
                    // The hook stops after the first domain whose update reports a change; a match
                    // that changes nothing lets the loop go on to the next domain.
                    if (avdeccEntity.UpdateMediaClockReference(clockDomainIndex, mediaClockChain, entity))
                    {
                        entityUpdated?.Invoke(this, new EntityUpdatedEventArgs(avdeccEntity, string.Empty));
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a virtual entity to a neutral state through the controller: clears its lock with
        /// the null identifier and, for each stream output that has counters, zeroes StreamStart
        /// and StreamStop and writes the counters back.
        /// </summary>
        private static void ResetStateOfVirtualEntity(Controller controller, ControlledEntity entity)
        {
            controller.setEntityLockedState(entity.getEntity().getEntityID(), la.avdecc.controller.model.LockState.NotLocked, UniqueIdentifier.getNullUniqueIdentifier());

            foreach (var (streamIndex, streamOutputNode) in entity.getCurrentConfigurationNode().streamOutputs)
            {
                var counters = streamOutputNode.dynamicModel.counters;

                // Outputs without counters are skipped.
                if (counters == null)
                {
                    continue;
                }

                // A new StreamOutputCounters is built from the current type, valid flags and base
                // counters; the edits go into it, and it is sent with setStreamOutputCounters
                // after the switch.
                var outputCounters = new la.avdecc.entity.model.StreamOutputCounters(counters.getCounterType(), counters.getBaseValidFlags(), counters.getBaseCounters());

                switch (outputCounters.getCounterType())
                {
                    case la.avdecc.entity.model.StreamOutputCounters.CounterType.Legacy17221:
                        // Each counter type has its own accessor pair, so the two counters are
                        // zeroed in the matching map and that map is set back on outputCounters.
                        var legacy17221 = outputCounters.getCounters_17221();
                        legacy17221[la.avdecc.entity.StreamOutputCounterValidFlag17221.StreamStart] = 0u;
                        legacy17221[la.avdecc.entity.StreamOutputCounterValidFlag17221.StreamStop] = 0u;
                        outputCounters.setCounters_17221(legacy17221);
                        break;
                    case la.avdecc.entity.model.StreamOutputCounters.CounterType.Milan12:
                        var milan12 = outputCounters.getCounters_Milan12();
                        milan12[la.avdecc.entity.StreamOutputCounterValidFlagMilan12.StreamStart] = 0u;
                        milan12[la.avdecc.entity.StreamOutputCounterValidFlagMilan12.StreamStop] = 0u;
                        outputCounters.setCounters_Milan12(milan12);
                        break;
                    case la.avdecc.entity.model.StreamOutputCounters.CounterType.MilanSignalPresence:
                        var milanSignalPresence = outputCounters.getCounters_MilanSignalPresence();
                        milanSignalPresence[la.avdecc.entity.StreamOutputCounterValidFlagMilanSignalPresence.StreamStart] = 0u;
                        milanSignalPresence[la.avdecc.entity.StreamOutputCounterValidFlagMilanSignalPresence.StreamStop] = 0u;
                        outputCounters.setCounters_MilanSignalPresence(milanSignalPresence);
                        break;
                    // Any other counter type is written back with its values unchanged.
                    default:
                        break;
                }

                controller.setStreamOutputCounters(entity.getEntity().getEntityID(), streamIndex, outputCounters);
            }
        }

        protected override void OnStreamOutputInfoChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamInfo info)
        {
            if (!ControllerObserver.IsMilanTalkerOrListener(entity)) { return; }

            // A known Milan entity is reported as updated without any change to the stored model.
            if (_entitiesList.TryGetValue(GetEntityId(entity), out var existingEntityData))
            {
                entityUpdated?.Invoke(this, new EntityUpdatedEventArgs(existingEntityData, string.Empty));
            }
        }

        protected override void OnStreamOutputStarted(Controller controller, ControlledEntity entity, ushort streamIndex)
        {
            OnStreamOutputRunningChanged(entity, streamIndex, true);
        }

        protected override void OnStreamOutputStopped(Controller controller, ControlledEntity entity, ushort streamIndex)
        {
            OnStreamOutputRunningChanged(entity, streamIndex, false);
        }

        private void OnStreamOutputRunningChanged(ControlledEntity entity, ushort streamIndex, bool isRunning)
        {
            var entityId = GetEntityId(entity);
            // Start and stop share this path; isRunning changes only the log text, and a known
            // entity is reported as updated.
            Logger.Info($"Stream output {(isRunning ? "started" : "stopped")} {entityId} {streamIndex}");

            if (_entitiesList.TryGetValue(entityId, out var existingEntityData))
            {
                entityUpdated?.Invoke(this, new EntityUpdatedEventArgs(existingEntityData, string.Empty));
            }
        }

        
        protected override void OnAvbInterfaceCountersRefreshed(la.avdecc.controller.Controller controller, string entityId, ushort index, la.avdecc.entity.model.AvbInterfaceCounters counters)
        {
            // The counter refresh hooks receive the entity id as a string and only log; the
            // counters are not stored.
            Logger.Info($"OnAvbInterfaceCountersRefreshed {entityId} {index}");
        }
        
        protected override void OnClockDomainCountersRefreshed(Controller controller, string entityId, ushort index, la.avdecc.entity.model.ClockDomainCounters counters)
        {
            Logger.Info($"OnClockDomainCountersRefreshed {entityId} [{index}]");
        }

        protected override void OnStreamInputCountersRefreshed(la.avdecc.controller.Controller controller, string entityId, ushort index, la.avdecc.entity.model.StreamInputCounters counters)
        {
            Logger.Info($"OnStreamInputCountersRefreshed {entityId} [{index}]");
        }
        
        protected override void OnStreamOutputCountersRefreshed(Controller controller, string entityId, ushort index, la.avdecc.entity.model.StreamOutputCounters counters)
        {
            Logger.Info($"OnStreamOutputCountersRefreshed {entityId} [{index}]");
        }


        /// <summary>
        /// Same live read-only view as ControllerList, typed as ReadOnlyDictionary.
        /// </summary>
        public ReadOnlyDictionary<ulong, AvdeccController> GetRemoteControllers() => ControllerList;

        public ReadOnlyDictionary<ulong, AvdeccController> ControllerList
        {
            // Each read builds a new wrapper over the live dictionary, not a copy.
            get { return _remoteControllers.AsReadOnly(); }
        }

        public ReadOnlyCollection<IAvdeccEntity> GetDiscoveredAvdeccEntities()
        {
            // Enumerates the dictionary and copies the values into a list, so the result no longer
            // changes once returned; Cast converts each AvdeccEntity to IAvdeccEntity.
            return _entitiesList.Select(s => s.Value).Cast<IAvdeccEntity>().ToList().AsReadOnly();
        }
    }
}
