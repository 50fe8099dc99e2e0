/*
 * Turns la.avdecc controller callbacks about entities and their streams into .NET events that
 * carry plain entity IDs, stream indexes and values. Entities that fail IsMilanTalkerOrListener
 * are filtered out by almost every callback; the output-signaling handler has no such check. When
 * an entity comes online, the class replays its current stream names, formats, timing and dynamic
 * info, and its diagnostics, through its own change handlers, so subscribers get a full snapshot
 * before any later updates. A set of entity IDs that are online is shared across the lifecycle
 * handlers, so that a transport error can report each of them as offline.
 */
using ControllerServiceModel.Datastore;
using la.avdecc.controller;
using la.avdecc.entity;
using la.avdecc.entity.model;
using NLog;
using std;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace DrasaZa
{
    internal class LaAvdeccStreamInfoProvider: ControllerObserver, IAvdeccStreamInfoProvider
    {
        protected static readonly Logger _logger;
        /// <summary>
        /// Holds the IDs added by onEntityOnline and not yet removed by either offline handler;
        /// being a set, a repeated online callback for the same ID adds no second entry.
        /// </summary>
        private readonly HashSet<UInt64> _knownEntityIds = new HashSet<UInt64>();

        /// <summary>
        /// Sets up the shared logger once for all instances, before any callback can log through
        /// it.
        /// </summary>
        static LaAvdeccStreamInfoProvider()
        {
            _logger = LogManager.GetCurrentClassLogger();
        }

        public event EventHandler<StreamInputDynamicInfoChangedEvent>? InputStreamDynamicInfoChanged;

        public event EventHandler<StreamOutputDynamicInfoChangedEvent>? OutputStreamDynamicInfoChanged;

        public event EventHandler<StreamNameChangedEvent>? InputStreamNameChanged;

        public event EventHandler<StreamNameChangedEvent>? OutputStreamNameChanged;

        public event EventHandler<StreamCurrentFormatChangedEvent>? InputStreamFormatChanged;

        public event EventHandler<StreamCurrentFormatChangedEvent>? OutputStreamFormatChanged;

        public event EventHandler<StreamMsrpLatencyErrorChangedEvent>? InputStreamMSRPErrorChanged;

        public event EventHandler<StreamOutputSignalingInfoChangedEvent>? StreamOutputSignalingInfoChanged;

        /// <summary>
        /// The payload is the entity ID alone, with no separate event-args type.
        /// </summary>
        public event EventHandler<UInt64>? EntityOnline;

        public event EventHandler<EntityOfflineEventArgs>? EntityOffline;

        /// <summary>
        /// Reports every tracked entity offline with the virtual flag set to false, because no
        /// entity object is at hand here, and then clears the set so the next online callbacks
        /// start from empty.
        /// </summary>
        public override void onTransportError(Controller controller)
        {
            foreach (var entityId in _knownEntityIds)
            {
                // Each raise copies the event into a local first, so a handler removed between the
                // null check and the call cannot cause a null dereference.
                var localOffline = EntityOffline;
                if (localOffline != null)
                {
                    localOffline(this, new EntityOfflineEventArgs(entityId, false));
                }
            }
            _knownEntityIds.Clear();
        }

        public override void onEntityOnline(Controller controller, ControlledEntity entity)
        {
            if (!IsMilanTalkerOrListener(entity))
            {
                return;
            }

            // The ID is recorded before any event is raised, so a transport error during a
            // subscriber's handler still covers this entity.
            _knownEntityIds.Add(GetEntityId(entity));

            var localOnline = EntityOnline;
            if (localOnline != null)
            {
                localOnline(this, GetEntityId(entity));
            }

            // The talker and listener branches are independent, so an entity that is both replays
            // both its outputs and its inputs.
            if (IsTalker(entity))
            {
                foreach (var output in entity.getCurrentConfigurationNode().streamOutputs)
                {
                    var name = output.Value.dynamicModel.objectName;
                    // Reuses the change handlers to push the stored dynamic model as if each value
                    // had just changed; for outputs, the presentation time offset is passed in as
                    // the max transit time.
                    onStreamOutputNameChanged(controller, entity, entity.getCurrentConfigurationIndex(), output.Key, name);
                    onStreamOutputFormatChanged(controller, entity, output.Key, output.Value.dynamicModel.streamFormat);
                    onMaxTransitTimeChanged(controller, entity, output.Key, output.Value.dynamicModel.presentationTimeOffset);
                }
            }

            if (IsListener(entity))
            {
                foreach (var input in entity.getCurrentConfigurationNode().streamInputs)
                {
                    var name = input.Value.dynamicModel.objectName;
                    onStreamInputNameChanged(controller, entity, entity.getCurrentConfigurationIndex(), input.Key, name);
                    onStreamInputFormatChanged(controller, entity, input.Key, input.Value.dynamicModel.streamFormat);
                    onStreamInputDynamicInfoChanged(controller, entity, input.Key, input.Value.dynamicModel.streamDynamicInfo);
                }
            }

            // Diagnostics are replayed last, after the stream events, so MSRP latency flags arrive
            // once the streams have been announced.
            onDiagnosticsChanged(controller, entity, entity.getDiagnostics());
        }

        public override void onEntityOffline(Controller controller, ControlledEntity entity)
        {
            // Removal happens before the filter, so an ID leaves the set even if the entity no
            // longer passes the check.
            _knownEntityIds.Remove(GetEntityId(entity));
            if (IsMilanTalkerOrListener(entity))
            {
                var localOffline = EntityOffline;
                if (localOffline != null)
                {
                    localOffline(this, new EntityOfflineEventArgs(GetEntityId(entity), entity.isVirtual()));
                }
            }
        }

        /// <summary>
        /// Variant for callers that hold only an ID and an optional entity; when the entity is null
        /// the offline event reports it as not virtual.
        /// </summary>
        public void OnEntityOffline(UInt64 entityId, AvdeccEntity? entity)
        {
            _knownEntityIds.Remove(entityId);
            if (IsMilanTalkerOrListener(entity))
            {
                var localOffline = EntityOffline;
                if (localOffline != null)
                {
                    localOffline(this, new EntityOfflineEventArgs(entityId, entity?.IsVirtual ?? false));
                }
            }
        }

        /// <summary>
        /// Raises one event for each input stream of the current configuration, not just for those
        /// in error. For example, with inputs 0, 1 and 2 and an over-latency set of {1}, three
        /// events fire and only stream 1 carries true.
        /// </summary>
        public override void onDiagnosticsChanged(Controller controller, ControlledEntity entity, ControlledEntity.Diagnostics diagnostics)
        {
            if (!IsMilanTalkerOrListener(entity))
            {
                return;
            }
            foreach (var streamIndex in entity.getCurrentConfigurationNode().streamInputs.Keys)
            {
                var localMsrpLatency = InputStreamMSRPErrorChanged;
                if (localMsrpLatency != null)
                {
                    localMsrpLatency(this, new StreamMsrpLatencyErrorChangedEvent(GetEntityId(entity), streamIndex, diagnostics.streamInputOverLatency.Contains(streamIndex)));
                }
            }
        }

        /// <summary>
        /// Expands the 64-bit signal mask into one flag per channel. For example, signals = 5
        /// (binary 101) yields channels 0 and 2 as true and channels 1 and 3 to 63 as false, so
        /// there are always 64 entries.
        /// </summary>
        public void onStreamOutputSignalingChanged(Controller controller, ControlledEntity entity, UInt16 streamIndex, UInt64 signals)
        {
            Dictionary<ushort, bool> sigDiag = new Dictionary<ushort, bool>();
            for (ushort channel = 0; channel < 64; channel++)
            {
                sigDiag[channel] = ((signals >> channel) & 1UL) == 1UL;
            }
            var lsigChan = StreamOutputSignalingInfoChanged;
            if (lsigChan != null)
            {
                lsigChan(this, new StreamOutputSignalingInfoChangedEvent(GetEntityId(entity), streamIndex, sigDiag.AsReadOnly()));
            }
        }

        /// <summary>
        /// Falls back to the localized description of the input node when the dynamic name is
        /// empty. If the description reference is not valid, the event is still raised with an
        /// empty name.
        /// </summary>
        public override void onStreamInputNameChanged(Controller controller, ControlledEntity entity, UInt16 configurationIndex, UInt16 streamIndex, AvdeccFixedString name)
        {
            if (IsMilanTalkerOrListener(entity))
            {
                var entityId = GetEntityId(entity);
                var streamName = name.toString();
                if (streamName.Length == 0)
                {
                    var localizedDescription = entity.getStreamInputNode(configurationIndex, streamIndex).staticModel.localizedDescription;
                    if (localizedDescription.isValid())
                    {
                        streamName = entity.getLocalizedString(configurationIndex, localizedDescription).toString();
                    }
                }
                var localNameChanged = InputStreamNameChanged;
                if (localNameChanged != null)
                {
                    localNameChanged(this, new StreamNameChangedEvent(entityId, streamIndex, streamName));
                }
            }
        }

        public override void onStreamInputFormatChanged(Controller controller, ControlledEntity entity, UInt16 streamIndex, StreamFormat streamFormat)
        {
            if (IsMilanTalkerOrListener(entity))
            {
                var localFormatChanged = InputStreamFormatChanged;
                if (localFormatChanged != null)
                {
                    localFormatChanged(this, new StreamCurrentFormatChangedEvent(GetEntityId(entity), streamIndex, streamFormat.value()));
                }
            }
        }

        public override void onStreamInputDynamicInfoChanged(Controller controller, ControlledEntity entity, UInt16 streamIndex, StreamDynamicInfo streamDynamicInfo)
        {
            if (IsMilanTalkerOrListener(entity))
            {
                // A null dynamic info raises nothing, while null optional fields inside it get
                // defaults: probing Disabled, MSRP failure code 0 and accumulated latency 0.
                if (streamDynamicInfo != null)
                {
                    var entityId = GetEntityId(entity);
                    // The stream ID counts as valid only when it is present and passes its own
                    // isValid check; either failure gives false.
                    var streamIdValid = streamDynamicInfo.streamID != null && streamDynamicInfo.streamID.isValid();
                    var localDynamicInfoChanged = InputStreamDynamicInfoChanged;
                    if (localDynamicInfoChanged != null)
                    {
                        // The ACMP status is always reported as Success here, whatever the
                        // entity's state, and the probing status is converted by casting between
                        // the library enum and the datastore enum.
                        localDynamicInfoChanged(this, new StreamInputDynamicInfoChangedEvent(entityId, streamIndex, new StreamInputDynamicInfo(streamIdValid, (ControllerServiceModel.Datastore.ProbingStatus)(streamDynamicInfo.probingStatus ?? la.avdecc.entity.model.ProbingStatus.Disabled), AcmpStatus.Success, (MsrpFailureCode)(streamDynamicInfo.msrpFailureCode ?? 0), streamDynamicInfo.msrpAccumulatedLatency ?? 0)));
                    }
                }
            }
        }

        /// <summary>
        /// Publishes the value as output dynamic info, using count(), which is the tick count in
        /// nanoseconds, cast to uint.
        /// </summary>
        public override void onMaxTransitTimeChanged(Controller controller, ControlledEntity entity, UInt16 streamIndex, std.chrono.nanoseconds maxTransitTime)
        {
            if (IsMilanTalkerOrListener(entity))
            {
                var entityId = GetEntityId(entity);
                _logger.Debug($"Max transit time changed for entity {entityId:X16}, stream output {streamIndex}: {maxTransitTime}");
                // The talker's max transit time is its stream's presentation time.
                if (maxTransitTime != null)
                    OutputStreamDynamicInfoChanged?.Invoke(this, new StreamOutputDynamicInfoChangedEvent(entityId, streamIndex, new StreamOutputDynamicInfo((uint)maxTransitTime.count())));
            }
        }

        /// <summary>
        /// Mirrors the input-name handler but reads the fallback description from the stream output
        /// node.
        /// </summary>
        public override void onStreamOutputNameChanged(Controller controller, ControlledEntity entity, UInt16 configurationIndex, UInt16 streamIndex, AvdeccFixedString name)
        {
            if (IsMilanTalkerOrListener(entity))
            {
                var entityId = GetEntityId(entity);
                var streamName = name.toString();
                if (streamName.Length == 0)
                {
                    var localizedDescription = entity.getStreamOutputNode(configurationIndex, streamIndex).staticModel.localizedDescription;
                    if (localizedDescription.isValid())
                    {
                        streamName = entity.getLocalizedString(configurationIndex, localizedDescription).toString();
                    }
                }
                var localNameChanged = OutputStreamNameChanged;
                if (localNameChanged != null)
                {
                    localNameChanged(this, new StreamNameChangedEvent(entityId, streamIndex, streamName));
                }
            }
        }

        /// <summary>
        /// Forwards the raw format value from value() unchanged; decoding it is left to
        /// subscribers.
        /// </summary>
        public override void onStreamOutputFormatChanged(Controller controller, ControlledEntity entity, UInt16 streamIndex, StreamFormat streamFormat)
        {
            if (IsMilanTalkerOrListener(entity))
            {
                var localFormatChanged = OutputStreamFormatChanged;
                if (localFormatChanged != null)
                {
                    localFormatChanged(this, new StreamCurrentFormatChangedEvent(GetEntityId(entity), streamIndex, streamFormat.value()));
                }
            }
        }
    }

}
