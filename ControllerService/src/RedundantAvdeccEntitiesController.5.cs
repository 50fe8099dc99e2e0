/*
 * Fans AVDECC entity commands, events and queries out over the inner entity controllers held in
 * _controllers, so callers can treat them as one controller. Reads merge the inner controllers'
 * results into fresh dictionaries or collections. Writes take the instance monitor with lock
 * (this) and then go one of three ways: to every inner controller, to the first inner controller
 * only, or through PerformActionForDiscoveredEntity with a delegate that receives an inner
 * controller and its entity. Pending operations live in _pendingOperations and leave only as
 * immutable snapshots taken under the same lock. Multi-image firmware updates run asynchronously
 * outside the lock, one image after another, and then set the active image and the startup
 * configuration.
 */
namespace ControllerService
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Immutable;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using ControllerServiceModel;
    using ControllerServiceModel.Datastore;
    using ControllerServiceModel.Datastore.Model;
    using NLog;

    public partial class RedundantAvdeccEntitiesController :
        RedundantControllerOnlineStateManager,
        IRedundantAvdeccEntitiesController,
        IRedundantControllerOnlineStateManager,
        IAvdeccEntitiesDataStore,
        IPendingOperationDataStore
    {
        /// <summary>
        /// Builds one map from the controllers reported by every inner controller, keyed by their
        /// ulong id, without taking the lock. Dictionary.Add throws ArgumentException if two inner
        /// controllers report the same key, so ids must be unique across all of them. With no inner
        /// controllers the result is an empty read-only map.
        /// </summary>
        public ReadOnlyDictionary<ulong, AvdeccController> GetControllers()
        {
            Dictionary<ulong, AvdeccController> ret = [];
            foreach (var c in _controllers)
            {
                var entities = c.GetControllers();
                foreach (var (k, controller) in entities)
                {
                    ret.Add(k, controller);
                }
            }

            // The read-only wrapper sits over a dictionary built only for this call, so adding or
            // removing inner controllers later does not change a map that was already returned.
            return new(ret);
        }

        /// <summary>
        /// Merges every inner controller's entities, keyed by the string form of NodeInformation.
        /// Add throws if two inner controllers return entities whose NodeInformation prints the
        /// same, so that text must be unique across all of them.
        /// </summary>
        public ReadOnlyCollection<IAvdeccEntity> GetEntities()
        {
            Dictionary<string, IAvdeccEntity> ret = [];
            foreach (var c in _controllers)
            {
                var entities = c.GetEntities();
                foreach (var entity in entities)
                {
                    ret.Add(entity.NodeInformation.ToString(), entity);
                }
            }

            // ToArray copies the values out of the local dictionary. Their order follows
            // Dictionary enumeration, which the framework does not promise to be stable.
            return new(ret.Values.ToArray());
        }

        /// <summary>
        /// Swaps _online under the lock and keeps the previous value, then pushes the new state to
        /// every inner controller outside the lock. Inner controllers are told even when the state
        /// is unchanged.
        /// </summary>
        public override void SetControllerOnlineState(bool state)
        {
            bool old;
            lock (this)
            {
                old = _online;
                _online = state;
            }

            foreach (var c in _controllers)
            {
                c.SetControllerOnlineState(state);
            }

            // Only a real transition, such as false to true, reaches the next step. A second call
            // with the same value ends after forwarding.
            if (old != state)
            {
                Interlocked.CompareExchange(ref rt!, OnAttachedChanged, rt);
            }
        }

        /// <summary>
        /// Returns a snapshot built under the lock, so callers can enumerate it while other threads
        /// add operations. ToImmutableHashSet also collapses any entries that compare equal.
        /// </summary>
        public ImmutableHashSet<EntityPendingOperation> GetPendingOperationStates()
        {
            lock (this)
            {
                return _pendingOperations.ToImmutableHashSet();
            }
        }

        /// <summary>
        /// Sends the removal to every inner controller in list order while holding the lock, so no
        /// other locked call on this instance can run in the middle of the sequence.
        /// </summary>
        public override void DestroyVirtualController(ulong entityId)
        {
            lock (this)
            {
                foreach (var c in _controllers)
                {
                    c.DestroyVirtualController(entityId);
                }
            }
        }

        /// <summary>
        /// Uses the same all-controllers pattern as destruction: each inner controller receives the
        /// same AvdeccController argument, one after another.
        /// </summary>
        public override void CreateVirtualController(AvdeccController controller)
        {
            lock (this)
            {
                foreach (var c in _controllers)
                {
                    c.CreateVirtualController(controller);
                }
            }
        }

        /// <summary>
        /// Per-entity writes like this one do not loop over _controllers themselves. They give
        /// PerformActionForDiscoveredEntity the entity id and a delegate that takes an inner
        /// controller and an entity and replays the call with the original arguments. The delegate
        /// ignores its entity argument, and every parameter, including invocator, is captured
        /// unchanged.
        /// </summary>
        public override void UpdatePortConfiguration(
            ulong entityId,
            ushort configurationIndex,
            ushort subIndex,
            ushort portIndex,
            bool state,
            ulong invocator
           )
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(
                    entityId, 
                    (IAvdeccEntitiesController controller, 
                    IAvdeccEntity entity)
                    => controller.UpdatePortConfiguration(
                        entityId,
                        configurationIndex,
                        subIndex,
                        portIndex,
                        state,
                        invocator)
                );
            }
        }

        /// <summary>
        /// This method does not copy the inputNames dictionary; the delegate passes on the caller's
        /// instance.
        /// </summary>
        public override void UpdateInputNames(ulong entityId, Dictionary<ushort, string> inputNames)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateInputNames(entityId, inputNames));
            }
        }

        /// <summary>
        /// Output-side counterpart of UpdateInputNames, with the same locking and routing.
        /// </summary>
        public override void UpdateOutputNames(ulong entityId, Dictionary<ushort, string> outputNames)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateOutputNames(entityId, outputNames));
            }
        }

        /// <summary>
        /// Formats arrive as raw ulong values per index, and this layer neither converts nor
        /// validates them.
        /// </summary>
        public override void UpdateInputFormats(ulong entityId, Dictionary<ushort, ulong> inputFormats)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateInputFormats(entityId, inputFormats));
            }
        }

        /// <summary>
        /// Output-side counterpart of UpdateInputFormats.
        /// </summary>
        public override void UpdateOutputFormats(ulong entityId, Dictionary<ushort, ulong> outputFormats)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateOutputFormats(entityId, outputFormats));
            }
        }
        
        /// <summary>
        /// channelCount is passed through as given, so a zero count reaches the inner controller
        /// unchanged.
        /// </summary>
        public override void UpdateInputModesMapping(ulong entityId, uint channelCount)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateInputModesMapping(entityId, channelCount));
            }
        }

        /// <summary>
        /// Output-side counterpart of UpdateInputModesMapping.
        /// </summary>
        public override void UpdateOutputModesMapping(ulong entityId, uint channelCount)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateOutputModesMapping(entityId, channelCount));
            }
        }

        /// <summary>
        /// The clock domain id and the source index travel in one delegate call, so the inner
        /// controller receives both together.
        /// </summary>
        public override void UpdateClockSource(ulong entityId, ulong clockDomainId, ushort clockSourceIndex)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateClockSource(entityId, clockDomainId, clockSourceIndex));
            }
        }

        /// <summary>
        /// The ClockSourceFreq value is forwarded without conversion.
        /// </summary>
        public override void UpdateClockSourceFrequency(ulong entityId, ClockSourceFreq frequency)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateClockSourceFrequency(entityId, frequency));
            }
        }

        /// <summary>
        /// bindings, descriptorType and descriptorIndex are forwarded together. This layer does not
        /// check that the index exists for that descriptor type.
        /// </summary>
        public override void UpdateBinding(
                    ulong entityId,
                    Dictionary<ushort, ulong> bindings,
                    DescriptorTypes descriptorType,
                    ushort descriptorIndex
                   )
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(
                    entityId,
                    (IAvdeccEntitiesController controller, IAvdeccEntity entity)
                    => controller.UpdateBinding(
                        entityId,
                        bindings,
                        descriptorType,
                        descriptorIndex)
                );
            }
        }

        /// <summary>
        /// acceleration is passed through as a uint with no range check here.
        /// </summary>
        public override void UpdateAcceleration(ulong entityId, uint acceleration)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateAcceleration(entityId, acceleration));
            }
        }

        /// <summary>
        /// castedValue is a raw byte array handed on without parsing; its layout is interpreted
        /// only beyond this method.
        /// </summary>
        public override void UpdateClockReferenceInfo(ulong entityId, ulong clockDomainId, ulong userData, uint type, byte[] castedValue)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateClockReferenceInfo(entityId, clockDomainId, userData, type, castedValue));
            }
        }

        /// <summary>
        /// The name is forwarded for the descriptor selected by descriptorType and descriptorIndex.
        /// Empty or null names are not filtered here.
        /// </summary>
        public override void UpdateName(
            ulong entityId,
            string name,
            DescriptorTypes descriptorType,
            ushort descriptorIndex
            )
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(
                    entityId, 
                    (IAvdeccEntitiesController controller, 
                    IAvdeccEntity entity)
                    => controller.UpdateName(
                        entityId,
                        name,
                        descriptorType,
                        descriptorIndex)
                );
            }
        }

        /// <summary>
        /// Unlike UpdateName, this call carries no descriptor type or index, only the entity id and
        /// the name.
        /// </summary>
        public override void UpdatePreferredName(ulong entityId, string name)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdatePreferredName(entityId, name));
            }
        }

        /// <summary>
        /// The url string is forwarded as given; it is not parsed or checked for format here.
        /// </summary>
        public override void UpdatePreferredImage(ulong entityId, string url)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdatePreferredImage(entityId, url));
            }
        }

        /// <summary>
        /// audioMappings is not materialized here. If it is a deferred query, it runs only when the
        /// receiving controller enumerates it.
        /// </summary>
        public override void UpdateAudioMappings(
            ulong entityId,
            IEnumerable<AudioMapping> audioMappings,
            ushort streamPortIndex
           )
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(
                    entityId,
                    (IAvdeccEntitiesController controller,
                    IAvdeccEntity entity)
                    => controller.UpdateAudioMappings(
                        entityId,
                        audioMappings,
                        streamPortIndex)
                );
            }
        }

        /// <summary>
        /// The delegate carries nothing but the entity id.
        /// </summary>
        public override void UpdateRedundancyPrimary(ulong entityId)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(
                    entityId, 
                    (IAvdeccEntitiesController controller, 
                    IAvdeccEntity entity)
                    => controller.UpdateRedundancyPrimary(entityId));
            }
        }

        /// <summary>
        /// The caller's List of floats is passed on as the same instance, not copied by this
        /// method.
        /// </summary>
        public override void UpdateRangeValues(ulong entityId, List<float> values)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateRangeValues(entityId, values));
            }
        }


        /// <summary>
        /// Routed exactly like UpdateSamplingRate below; any difference between the two comes from
        /// the inner controllers' own handling.
        /// </summary>
        public override void UpdateActiveSamplingRate(ulong entityId, uint samplingRate)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateActiveSamplingRate(entityId, samplingRate));
            }
        }

        /// <summary>
        /// Sets the online state of one entity. SetControllerOnlineState, by contrast, covers this
        /// controller and all its inner controllers.
        /// </summary>
        public override void UpdateEntityOnlineState(ulong entityId, bool online)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateEntityOnlineState(entityId, online));
            }
        }

        /// <summary>
        /// The owning entity id travels with the acquire state, so the two are applied in the same
        /// call.
        /// </summary>
        public override void UpdateAcquireState(ulong entityId, AcquireState state, ulong owningEntity)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(
                    entityId,
                    (IAvdeccEntitiesController controller, IAvdeccEntity entity)
                    => controller.UpdateAcquireState(entityId, state, owningEntity)
                );
            }
        }

        /// <summary>
        /// Same shape as UpdateAcquireState, pairing the lock state with the id of the locking
        /// entity.
        /// </summary>
        public override void UpdateLockState(ulong entityId, LockState state, ulong lockingEntity)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(
                    entityId,
                    (IAvdeccEntitiesController controller, IAvdeccEntity entity)
                    => controller.UpdateLockState(entityId, state, lockingEntity)
                );
            }
        }

        /// <summary>
        /// Connection lists bypass per-entity routing and go only to the first inner controller.
        /// With an empty _controllers nothing happens, and a null first slot is skipped.
        /// </summary>
        public override void UpdateStreamConnections(ulong entityId, List<IAvdeccConnection> connectionStates)
        {
            lock (this)
            {
                int count = _controllers.Count;
                if (count > 0)
                {
                    IAvdeccEntitiesController controller = _controllers[0];
                    if (controller != null)
                    {
                        controller.UpdateStreamConnections(entityId, connectionStates);
                    }
                }
            }
        }

        /// <summary>
        /// The sampling rate is forwarded unchanged; a zero rate is not rejected at this layer.
        /// </summary>
        public override void UpdateSamplingRate(ulong entityId, uint samplingRate)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateSamplingRate(entityId, samplingRate));
            }
        }

        /// <summary>
        /// One of two UpdateControlValue overloads. This one takes plain uint values, and overload
        /// resolution picks it for a List&lt;uint&gt; argument.
        /// </summary>
        public override void UpdateControlValue(ulong entityId, ushort controlIndex, List<uint> controlValues)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateControlValue(entityId, controlIndex, controlValues));
            }
        }

        /// <summary>
        /// descriptorIndex is a uint here, unlike the ushort indexes elsewhere, and is passed on
        /// without narrowing.
        /// </summary>
        public override void UpdateDescriptorAttribute(ulong entityId, uint[] currentValue, uint descriptorIndex)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(
                    entityId, 
                    (IAvdeccEntitiesController controller, 
                    IAvdeccEntity entity)
                    => controller.UpdateDescriptorAttribute(
                        entityId, 
                        currentValue, 
                        descriptorIndex)
                );
            }
        }

        /// <summary>
        /// The whole clock-domain dictionary goes to every inner controller rather than through
        /// per-entity routing, because the call carries no entity id to route by.
        /// </summary>
        public override void UpdateClockDomains(Dictionary<ulong, ClockDomain> controller)
        {
            lock (this)
            {
                foreach (var c in _controllers)
                {
                    c.UpdateClockDomains(controller);
                }
            }
        }

        /// <summary>
        /// The discovered-entity record is broadcast to every inner controller, in list order,
        /// under the lock.
        /// </summary>
        public void UpdateDiscoveredEntity(AvdeccDiscoveredEntity newEntity)
        {
            lock (this)
            {
                foreach (var c in _controllers)
                {
                    c.UpdateDiscoveredEntity(newEntity);
                }
            }
        }

        /// <summary>
        /// The AddressAccessCapabilities value is forwarded unchanged to the controller chosen by
        /// per-entity routing.
        /// </summary>
        public override void UpdateEntityCapabilities(ulong entityId, AddressAccessCapabilities capabilities)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateEntityCapabilities(entityId, capabilities));
            }
        }

        /// <summary>
        /// Uses first-controller-only routing like UpdateStreamConnections. A null
        /// entityConfiguration is passed through as is.
        /// </summary>
        public override void UpdateEntityConfiguration(ulong entityId, EntityConfiguration? entityConfiguration)
        {
            lock (this)
            {
                int count = _controllers.Count;
                if (count > 0)
                {
                    IAvdeccEntitiesController controller = _controllers[0];
                    if (controller != null)
                    {
                        controller.UpdateEntityConfiguration(entityId, entityConfiguration);
                    }
                }
            }
        }

        /// <summary>
        /// The new grandmaster id is forwarded alongside the entity id without comparison to any
        /// previous value.
        /// </summary>
        public override void UpdateGrandMasterId(ulong entityId, ulong newGrandMasterId)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateGrandMasterId(entityId, newGrandMasterId));
            }
        }

        /// <summary>
        /// Entity-available events are handled by the first inner controller only, and a null first
        /// entry is skipped.
        /// </summary>
        public override void ReceivedEntityEvent(ushort eventId, EntityAvailableEventArgs eventArgs)
        {
            lock (this)
            {
                IAvdeccEntitiesController controller = _controllers[0];
                if (controller != null)
                {
                    controller.ReceivedEntityEvent(eventId, eventArgs);
                }
            }
        }

        /// <summary>
        /// Offline events also go only to the first inner controller, after checking that the list
        /// is not empty.
        /// </summary>
        public override void ReceivedEntityEvent(ushort eventId, EntityOfflineEventArgs eventArgs)
        {
            lock (this)
            {
                var count = _controllers.Count;
                if (count > 0)
                {
                    IAvdeccEntitiesController controller = _controllers[0];
                    if (controller != null)
                    {
                        controller.ReceivedEntityEvent(eventId, eventArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Link availability changes follow the same first-controller-only rule, and nothing
        /// happens when _controllers is empty.
        /// </summary>
        public override void ReceivedLinkEvent(ulong entityId, bool available)
        {
            lock (this)
            {
                int count = _controllers.Count;
                if (count > 0)
                {
                    IAvdeccEntitiesController controller = _controllers[0];
                    if (controller != null)
                    {
                        controller.ReceivedLinkEvent(entityId, available);
                    }
                }
            }
        }

        /// <summary>
        /// Media events, unlike the other received events here, go to every inner controller.
        /// </summary>
        public void ReceivedMediaEvent(ulong entityId)
        {
            lock (this)
            {
                foreach (var c in _controllers)
                {
                    c.ReceivedMediaEvent(entityId);
                }
            }
        }

        /// <summary>
        /// MSRP events go to the first inner controller only, with the same empty-list and null
        /// checks.
        /// </summary>
        public override void ReceivedMsrpEvent(ulong entityId)
        {
            lock (this)
            {
                var count = _controllers.Count;
                if (count > 0)
                {
                    IAvdeccEntitiesController controller = _controllers[0];
                    if (controller != null)
                    {
                        controller.ReceivedMsrpEvent(entityId);
                    }
                }
            }
        }

        /// <summary>
        /// streamId, state, direction and index are forwarded unchanged in a single call.
        /// </summary>
        public override void UpdateStreamState(ulong entityId, ulong streamId, bool state, InterfaceDirections direction, ushort index)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(
                    entityId,
                    (IAvdeccEntitiesController controller,
                    IAvdeccEntity entity)
                    => controller.UpdateStreamState(
                        entityId,
                        streamId, state, direction, index)
                );
            }
        }

        /// <summary>
        /// Unlike UpdateStreamState, this carries no stream id, only the running flag, the
        /// direction and the index.
        /// </summary>
        public override void UpdateStreamRunningState(ulong entityId, bool state, InterfaceDirections direction, ushort index)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(
                    entityId,
                    (IAvdeccEntitiesController controller,
                    IAvdeccEntity entity)
                    => controller.UpdateStreamRunningState(
                        entityId,
                        state, direction, index)
                );
            }
        }

        /// <summary>
        /// The lock value is forwarded as a raw uint.
        /// </summary>
        public override void UpdateClockSourceLock(ulong entityId, uint newValue)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateClockSourceLock(entityId, newValue));
            }
        }

        /// <summary>
        /// The AvdeccMessages value and the invocator id are forwarded together to the per-entity
        /// route.
        /// </summary>
        public override void UpdateInformation(
            ulong entityId,
            AvdeccMessages information,
            ulong invocator
           )
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(
                    entityId, 
                    (IAvdeccEntitiesController controller, 
                    IAvdeccEntity entity)
                    => controller.UpdateInformation(
                        entityId,
                        information,
                        invocator)
                );
            }
        }

        /// <summary>
        /// The stream format is a raw ulong, selected by direction and streamIndex, and is not
        /// decoded here.
        /// </summary>
        public override void UpdateStreamFormat(ulong entityId, InterfaceDirections direction, ushort streamIndex, ulong format)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(
                    entityId,
                    (IAvdeccEntitiesController controller,
                    IAvdeccEntity entity)
                    => controller.UpdateStreamFormat(
                        entityId,
                        direction,
                        streamIndex,
                        format)
                );
            }
        }

        /// <summary>
        /// Carries only the stream's direction and index; the per-entity route receives no further
        /// data.
        /// </summary>
        public override void UpdateStreamInformation(ulong entityId, InterfaceDirections direction, ushort streamIndex)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(
                    entityId,
                    (IAvdeccEntitiesController controller,
                    IAvdeccEntity entity)
                    => controller.UpdateStreamInformation(
                        entityId,
                        direction,
                        streamIndex)
                );
            }
        }

        /// <summary>
        /// The current media clock rate arrives as raw bytes and is passed on unparsed.
        /// </summary>
        public override void UpdateMediaClockCurrentRate(ulong entityId, byte[] castedValue)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateMediaClockCurrentRate(entityId, castedValue));
            }
        }

        /// <summary>
        /// The second UpdateControlValue overload, chosen when the values are a dictionary of
        /// ValueData keyed by string rather than a list of uint.
        /// </summary>
        public override void UpdateControlValue(ulong entityId, ushort controlIndex, Dictionary<string, Instances.ValueData> values)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(
                    entityId,
                    (IAvdeccEntitiesController controller,
                    IAvdeccEntity entity)
                    => controller.UpdateControlValue(
                        entityId,
                        controlIndex,
                        values)
                );
            }
        }

        /// <summary>
        /// Routed like UpdateSinkLatencyStatus below; both pass a uint value unchanged.
        /// </summary>
        public override void UpdateSinkLatency(ulong entityId, uint castedValue)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateSinkLatency(entityId, castedValue));
            }
        }

        /// <summary>
        /// The StreamPresentationTime describing the faulty stream is forwarded as given.
        /// </summary>
        public override void UpdateFaultyStream(ulong entityId, StreamPresentationTime faultyStreamPresentationTime)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateFaultyStream(entityId, faultyStreamPresentationTime));
            }
        }

        /// <summary>
        /// Status counterpart of UpdateSinkLatency, using identical routing.
        /// </summary>
        public override void UpdateSinkLatencyStatus(ulong entityId, uint castedValue)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateSinkLatencyStatus(entityId, castedValue));
            }
        }

        /// <summary>
        /// This and the following three counter updates each pass a ushort counter to their own
        /// inner method through the same per-entity route.
        /// </summary>
        public override void UpdateConnectionCountError(ulong entityId, ushort counter)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateConnectionCountError(entityId, counter));
            }
        }

        /// <summary>
        /// Redundant connection counter; the value is not compared with earlier counts here.
        /// </summary>
        public override void UpdateConnectionRedundantCounter(ulong entityId, ushort counter)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateConnectionRedundantCounter(entityId, counter));
            }
        }

        /// <summary>
        /// Clock source error counter, forwarded as received.
        /// </summary>
        public override void UpdateClockSourceError(ulong entityId, ushort counter)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateClockSourceError(entityId, counter));
            }
        }

        /// <summary>
        /// Redundant clock source counter, forwarded as received.
        /// </summary>
        public override void UpdateClockSourceRedundantCounter(ulong entityId, ushort counter)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateClockSourceRedundantCounter(entityId, counter));
            }
        }

        /// <summary>
        /// currentValue is a nullable byte, and a null value is forwarded as null.
        /// </summary>
        public override void UpdateIdentifying(ulong entityId, byte? currentValue)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateIdentifying(entityId, currentValue));
            }
        }

        /// <summary>
        /// The carryData flag travels with the mappings. SortedDictionary keeps the ushort keys in
        /// ascending order for whoever reads them.
        /// </summary>
        public override void UpdateDynamicInputMappings(ulong entityId, SortedDictionary<ushort, HashSet<DynamicStreamMapping>> castedValue, bool carryData)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateDynamicInputMappings(entityId, castedValue, carryData));
            }
        }

        /// <summary>
        /// Output-side counterpart of UpdateDynamicInputMappings.
        /// </summary>
        public override void UpdateDynamicOutputMappings(ulong entityId, SortedDictionary<ushort, HashSet<DynamicStreamMapping>> castedValue, bool carryData)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateDynamicOutputMappings(entityId, castedValue, carryData));
            }
        }

        /// <summary>
        /// Channel names are keyed by RelativeChannelMapping and are forwarded without copying.
        /// </summary>
        public override void UpdateInputChannelNames(ulong entityId, Dictionary<RelativeChannelMapping, string> castedValue)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateInputChannelNames(entityId, castedValue));
            }
        }

        /// <summary>
        /// Output-side counterpart of UpdateInputChannelNames.
        /// </summary>
        public override void UpdateOutputChannelNames(ulong entityId, Dictionary<RelativeChannelMapping, string> castedValue)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId, (IAvdeccEntitiesController controller, IAvdeccEntity entity) => controller.UpdateOutputChannelNames(entityId, castedValue));
            }
        }

        /// <summary>
        /// Walks the inner controllers in order and passes the finished upgrade to the first one
        /// whose GetEntity returns non-null, then stops. If no inner controller knows the entity,
        /// the call has no effect.
        /// </summary>
        public override void ReceivedFirmwareUpgradeFinished(ulong entityId, byte[] newFirmwareImageData, IProgress<FirmwareUpgradeProgressData> progress, CancellationToken token)
        {
            lock (this)
            {
                foreach (var c in _controllers)
                {
                    var entity = c.GetEntity(entityId);
                    if (entity != null)
                    {
                        c.ReceivedFirmwareUpgradeFinished(entityId, newFirmwareImageData, progress, token);
                        break;
                    }
                }
            }
        }

        public override void ReceivedFirmwareMaxScanFinished(ulong entityId, uint form, byte[] newFirmwareImageData, uint scanned)
        {
            lock (this)
            {
                var entity = GetEntity(entityId);
                if (entity != null)
                {
                }
            }
        }

        public override void ReceivedFirmwareAllScansFinished(ulong entityId)
        {
            lock (this)
            {
            }
        }

        public override void ReceivedFirmwareAllFilesScanned(ulong entityId)
        {
            lock (this)
            {
            }
        }

        public override void ReceivedFirmwareSelfDrivingFinished(ulong entityId)
        {
            lock (this)
            {
            }
        }

        public override void ReceivedFirmwareSelfDrivingFailed(ulong entityId)
        {
            lock (this)
            {
            }
        }

        public override void ReceivedFirmwareUpgradeFinished(ulong entityId, ApplicationConstants.FirmwareUpgradeResult result, ushort finishedImageIndex, ushort imageSize)
        {
            lock (this)
            {

            }
        }

        /// <summary>
        /// newState is forwarded as a raw ushort through the per-entity route.
        /// </summary>
        public override void ReceivedScaleRedundancyStateChange(
            ulong entityId,
            ushort newState
           )
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(
                    entityId, 
                    (IAvdeccEntitiesController controller, 
                    IAvdeccEntity entity)
                    => controller.ReceivedScaleRedundancyStateChange(
                        entityId,
                        newState)
                );
            }
        }

        /// <summary>
        /// Filters the merged map from GetControllers down to entries whose Online flag is set. For
        /// example, ids 1 (online) and 2 (offline) yield a map holding only 1. The same
        /// duplicate-key rule as GetControllers applies.
        /// </summary>
        private ReadOnlyDictionary<ulong, AvdeccController> GetOnlineVirtualControllers()
        {
            var list = GetControllers();
            Dictionary<ulong, AvdeccController> ret = [];
            foreach (var (key, value) in list)
            {
                if (value.Online)
                {
                    ret.Add(key, value);
                }
            }

            return new(ret);
        }

        /// <summary>
        /// Asks the given controller for its pending operations and adds to the caller's set each
        /// one whose CommandName equals column exactly; string == is ordinal. HashSet.Add ignores
        /// entries already present.
        /// </summary>
        private void CollectUncompletedDiscoveries(string column, ref HashSet<EntityPendingOperation> uncompletedDiscoveries, ulong entityId, IAvdeccEntitiesController controller)
        {
            var uncompleted = controller.GetPendingOperationStates();

            foreach (var u in uncompleted)
            {
                if (u.CommandName == column)
                {
                    uncompletedDiscoveries.Add(u);
                }
            }
        }

        /// <summary>
        /// Adds the (entityId, column) pair and builds the outgoing snapshot within one lock hold.
        /// The snapshot therefore already contains the new pair, which is reported with
        /// PendingOperationState.New.
        /// </summary>
        public override void AddPendingOperation(ulong entityId, string column)
        {
            lock (this)
            {
                _pendingOperations.Add(new(entityId, column));
                // GetPendingOperationStates takes lock (this) again on the same thread. Monitor
                // locks are reentrant, so this does not deadlock.
                rr?.Invoke(this, new(GetPendingOperationStates(), new(entityId, column, PendingOperationState.New)));
            }
        }

        /// <summary>
        /// Uploads one image: finds the first inner controller that knows the entity, awaits its
        /// upload and stops. If none knows the entity, it completes without doing anything. No lock
        /// is taken because C# does not allow await inside a lock statement.
        /// </summary>
        private async Task UpdateFirmwareAsync(
            ulong entityId,
            byte[] newFirmwareImageData,
            IProgress<FirmwareUpgradeProgressData> progress,
            CancellationToken token)
        {
            foreach (var c in _controllers)
            {
                var entity = c.GetEntity(entityId);
                if (entity != null)
                {
                    await c.UpdateFirmwareAsync(entityId, newFirmwareImageData, progress, token);
                    break;
                }
            }
        }

        /// <summary>
        /// Uploads the images strictly in list order, awaiting each one before starting the next,
        /// so only one transfer runs at a time. The same progress and token serve every image. An
        /// empty list skips the uploads and the active-image step but still applies the startup
        /// configuration.
        /// </summary>
        public async override Task UpdateFirmwareAsync(
            ulong entityId,
            List<byte[]> newFirmwareImageData,
            List<StartupType> startup,
            IProgress<FirmwareUpgradeProgressData> progress,
            CancellationToken token)
        {
            var count = newFirmwareImageData.Count;
            for (int i = 0; i < count; i++)
            {
                await UpdateFirmwareAsync(entityId, newFirmwareImageData[i], progress, token);
                if (i != 0 || i != (count - 1))
                {
                    // Every inner controller is told to mark slot i + 1 inactive; for example,
                    // slot 1 after the first image.
                    foreach (var c in _controllers)
                    {
                        c.SetImageInactive(entityId, (ushort)(i + 1));
                    }
                }
            }
            // The last image becomes active: three images give index 2. The count > 0 guard
            // matters because (ushort)(0 - 1) would wrap to 65535.
            if (count > 0)
            {
                UpdateActiveImage(entityId, (ushort)(count - 1));
            }
            // The startup list is passed on as given; its length is not compared with the image
            // count here.
            SetStartupConfig(entityId, startup);
        }

        /// <summary>
        /// Acts only on online events and ignores offline events. It finds the first merged
        /// controller whose entity's NodeInformation text matches the event's, then branches on
        /// that controller's own Online flag.
        /// </summary>
        private void OnAttachedChanged(object? sender, AvdeccControllerEventArgs ev)
        {
            if (ev.Online)
            {
                foreach (var d in GetControllers().Values)
                {
                    if (string.Compare(d.Entity.NodeInformation.ToString(), ev.NodeInformation.ToString()) == 0)
                    {
                        if (d.Online)
                        {
                            // ToList copies the buffered connections before Clear empties
                            // Connections. Reversing the two steps would lose them.
                            var list = d.Connections.Values.ToList();
                            d.Connections.Clear();
                            d.Entity.StreamConnections = list;

                            // Peeks the head of the self-driving queue before enumeration; TryPeek
                            // leaves the item in the queue.
                            var peeked = d.Entity.DeviceConfiguration.SelfDrivingRequestQueue.TryPeek(out var lastRequest);
                            PerformActionForDiscoveredEntity(ev.NodeInformation.EntityId,
                                (IAvdeccEntitiesController controller, IAvdeccEntity entity)
                                => controller.EnumerateOnlineEntity(entity));
                            // After enumeration the head is peeked again. If it now has no Form,
                            // it takes the Form of the head seen earlier: head A with Form F
                            // before and head B with a null Form after gives B.Form = F. This step
                            // is skipped when the queue was empty beforehand.
                            if (peeked)
                            {
                                var peeked2 = d.Entity.DeviceConfiguration.SelfDrivingRequestQueue.TryPeek(out var lastRequest2);
                                if (lastRequest != null && lastRequest2 != null && lastRequest2.Form == null)
                                {
                                    lastRequest2.Form = lastRequest.Form;
                                }
                            }
                        }
                        else
                        {
                            // When the matched controller is offline, the entity is enumerated as
                            // offline instead.
                            PerformActionForDiscoveredEntity(ev.NodeInformation.EntityId,
                                (IAvdeccEntitiesController controller, IAvdeccEntity entity)
                                => controller.EnumerateOfflineEntity(entity));
                        }
                        // Only the first match is handled, even if more controllers share the same
                        // NodeInformation text.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first merged controller whose entity id matches entityConfiguration.EntityId,
        /// comparing their decimal string forms. It then adds each key and value of that
        /// controller's Connections to the configuration with Add.
        /// </summary>
        private void CopyTo(
            ulong entityId,
            ControllerServiceModel.Datastore.Model.IEntityConfiguration entityConfiguration
           )
        {
            foreach (var d in GetControllers().Values)
            {
                if (string.Compare((d.Entity.EntityId + ""),
                    (entityConfiguration.EntityId + "")) == 0)
                {
                    foreach (var (key, value) in d.Connections)
                    {
                        entityConfiguration.Connections.Add(key, value);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Inner controllers are disposed in list order before base.Dispose runs. An exception from
        /// one of them stops the loop and skips the rest, including base.Dispose.
        /// </summary>
        public override void Dispose()
        {
            foreach (var c in _controllers)
            {
                c.Dispose();
            }

            base.Dispose();
        }

        /// <summary>
        /// Returns the largest virtual entity id any inner controller suggests for deviceIndex,
        /// starting from 0. For example, suggestions 0x10 and 0x20 give 0x20, and an empty list
        /// gives 0, so the result is never below any inner suggestion.
        /// </summary>
        public override ulong GetVirtualEntityId(int deviceIndex)
        {
            ulong startingValue = 0;
            foreach (var c in _controllers)
            {
                startingValue = Math.Max(c.GetVirtualEntityId(deviceIndex), startingValue);
            }

            return startingValue;
        }

        /// <summary>
        /// The counter code and the raw bytes are forwarded unparsed through the per-entity route.
        /// </summary>
        public override void ReceivedGetCounters(ulong entityId, uint code, byte[] raw)
        {
            lock (this)
            {
                PerformActionForDiscoveredEntity(entityId,
                    (IAvdeccEntitiesController controller, IAvdeccEntity entity)
                    => controller.ReceivedGetCounters(entityId,
                    code,
                    raw)
                );
            }
        }
    }
}
