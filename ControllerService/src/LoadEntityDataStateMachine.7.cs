/*
 * Tracks, per AVDECC entity id, how far loading and applying a stored configuration has got, and
 * exposes that progress read-only through IPendingOperationDataStore. Controller events drive it:
 * an available entity starts ProcessConfiguration on a worker task, which reconciles the stored
 * EntityConfiguration with what the device reports (stream counts, audio maps, formats, stream
 * names, redundant connections). The result is either written back as out-of-pool configuration
 * or, for an acquired entity, kept in _configurations and moved on to pending or applied.
 * MakeApplied and MakeFailed close an entity's cycle and cancel its timeout source in
 * _setConfigurationTimeoutCTS; failures and offline entities reach subscribers through
 * PendingOperationStateChanged. All shared maps are concurrent dictionaries because handlers run
 * on controller and thread-pool threads.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;
using NLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace ControllerService
{
    public partial class LoadEntityDataStateMachine : IPendingOperationDataStore
    {
        /// <summary>
        /// Ends an entity's cycle successfully: the state becomes ConfigurationApplied, any running
        /// timeout from StartSetConfigurationTimeout is cancelled and removed so its delayed
        /// MakeFailed never fires, and then other entities are offered another processing pass.
        /// </summary>
        public void MakeApplied(UInt64 entityId)
        {
            SetState(entityId, LoadEntityState.ConfigurationApplied);

            // Nothing is registered when the entity was marked applied straight from
            // ProcessConfiguration, so the remove fails and no cancel happens.
            if (_setConfigurationTimeoutCTS.Remove(entityId, out var timeoutCTS) == true)
            {
                timeoutCTS.Cancel();
            }

            // TryProcessOthers acts only when every other tracked entity is in Applied, Pending or
            // EntityOffline; an entity in ConfigurationApplied, None, ApplyingConfiguration or
            // Failed stops the pass.
            TryProcessOthers(entityId);
        }

        /// <summary>
        /// Reached from the controller's failure event and from the timeout task in
        /// StartSetConfigurationTimeout.
        /// </summary>
        public async Task MakeFailed(UInt64 entityId, string reason)
        {
            // The device's configuration is removed first, which is what lets
            // ProcessConfiguration run again for this device.
            _configurations.TryRemove(entityId, out var pendingConfiguration);
            // The state is set after the configuration is removed, so a reader that sees Failed
            // also finds no stored configuration for this entity.
            SetState(entityId, LoadEntityState.Failed);

            // When MakeFailed comes from the timeout task itself, the source removed here is the
            // one whose delay has already elapsed.
            if (_setConfigurationTimeoutCTS.Remove(entityId, out var timeoutCTS) == true)
            {
                timeoutCTS.Cancel();
            }
            // This query is lazy, so it is evaluated by whoever enumerates the event, not at this
            // point. The event carries only the device that failed.
            var pendingOperations = Enumerable.Repeat(entityId, 1).Select(k => { var o = new PendingOperation(); o.SetEntityIdWithoutValidation(k); o.State = OperationState.Failed("Failed to apply configuration", new Exception(reason)); return o; });
            // Subscribers get exactly one failed PendingOperation, whose entity id is set without
            // validation and whose inner exception carries the given reason.
            PendingOperationStateChanged?.Invoke(this, new PendingOperationStateChangeEvent(pendingOperations));

            // Release is attempted only if a configuration was actually removed above and its
            // preview says Acquired; configurations are only stored in the Acquired branch of
            // ProcessConfiguration.
            if (pendingConfiguration is not null && pendingConfiguration.Preview.AcquireState == AvdeccEntityAcquireState.Acquired){
                try
                {
                    await _controller.ReleaseAsync(entityId);
                }
                catch (Exception ex)
                {
                    // A failed release is logged as a warning and swallowed, so callers of
                    // MakeFailed, including the async void handler, never see it.
                    Log.LogApplication(LogLevel.Warn, null, $"Tried release '{pendingConfiguration.Preview.GetNamedEntityId()}' (Configuration {pendingConfiguration.Preview.CurrentConfigurationIndex}) but failed,it may remain acquired", ex);
                }
            }
        }


        /// <summary>
        /// Per-entity progress values. The data store view maps Pending, Applied, EntityOffline and
        /// ConfigurationApplied to flags on PendingOperation; every other value is reported as a
        /// failed operation named after the state.
        /// </summary>
        private enum LoadEntityState
        {
            None,
            Pending,
            EntityOffline,
            Applied,
            ApplyingConfiguration,
            ConfigurationApplied,
            Failed
        }


        /// <summary>
        /// All dictionaries are created before the event subscriptions, because a controller event
        /// may be raised on another thread as soon as a handler is attached.
        /// </summary>
        public LoadEntityDataStateMachine(IRedundantAvdeccEntitiesController controller)
        {
            _controller = controller;
            _state = new ConcurrentDictionary<UInt64, LoadEntityState>();
            _configurations = new ConcurrentDictionary<UInt64, PreloadedEntityData>();
            _setConfigurationTimeoutCTS = new ConcurrentDictionary<UInt64, CancellationTokenSource>();

            _controller.EntityAvailable += OnEntityAvailable;
            _controller.EntityOffline += OnEntityOffline;
            _controller.EntityPending += OnEntityPending;
            _controller.EntityToBeDeleted += Controller_EntityToBeDeleted;
            _controller.ConfigurationApplied += Controller_ConfigurationApplied;
            _controller.ConfigurationApplicationFailed += Controller_ConfigurationApplicationFailed;
        }

        /// <summary>
        /// Raised with failed operations from MakeFailed and OnEntityOffline; subscribers run on
        /// whichever thread raised the failure.
        /// </summary>
        public event EventHandler<PendingOperationStateChangeEvent>? PendingOperationStateChanged;

        /// <summary>
        /// Only stored configurations and states are cleared; timeout sources stay registered, so a
        /// timeout still running can later call MakeFailed and put a Failed state back.
        /// </summary>
        public void Clear()
        {
            _configurations.Clear();
            _state.Clear();
        }

        /// <summary>
        /// Overwrites any earlier state unconditionally, as every SetState call does.
        /// </summary>
        private void OnEntityPending(object? sender, EntityPendingEventArgs e)
        {
            SetState(e.EntityId, LoadEntityState.Pending);
        }

        /// <summary>
        /// Marks the entity offline and reports it to subscribers as a failed operation; the stored
        /// configuration and any running timeout are left as they are.
        /// </summary>
        private void OnEntityOffline(object? sender, EntityOfflineEventArgs e)
        {
            SetState(e.EntityId, LoadEntityState.EntityOffline);
            var op = new PendingOperation();
            op.SetEntityIdWithoutValidation(e.EntityId);
            op.State = OperationState.Failed("Entity went offline while waiting for configuration to be applied", new Exception("Entity went offline while waiting for configuration to be applied"));
            // The operation carries only the entity id and the failure, with the same text for
            // message and inner exception.
            PendingOperationStateChanged?.Invoke(this, new PendingOperationStateChangeEvent(Enumerable.Repeat(op, 1)));
        }

        private void OnEntityAvailable(object? sender, EntityAvailableEventArgs e)
        {
            // Processing is moved to the thread pool so the controller's event thread is not held
            // up by reconciliation and logging; the task is not awaited, and ProcessConfiguration
            // catches its own errors inside its try block.
            _ = Task.Run(() => { ProcessConfiguration(e.Entity.EntityId); });
        }

        private void Controller_EntityToBeDeleted(object? sender, EntityToBeDeletedEventArgs e)
        {
            SetState(e.EntityId, LoadEntityState.EntityOffline); //EntityToBeDeleted, assume it is now offline
        }

        private void Controller_ConfigurationApplied(object? sender, ControllerServiceModel.Controller.ConfigurationAppliedEventArgs e)
        {
            MakeApplied(e.EntityId);
        }

        /// <summary>
        /// async void is required by the event signature; MakeFailed already catches the release
        /// error it can produce.
        /// </summary>
        private async void Controller_ConfigurationApplicationFailed(object? sender, ControllerServiceModel.Controller.ConfigurationApplicationFailedEventArgs e)
        {
            await MakeFailed(e.EntityId, e.Reason);
        }

        /// <summary>
        /// Records a state without checking the previous one, so the last writer wins, and logs the
        /// change at Trace with the id in hex.
        /// </summary>
        private void SetState(UInt64 entityId, LoadEntityState state)
        {
            // The same value is used for insert and update, so the call behaves as an upsert.
            _state.AddOrUpdate(entityId, state, (_, _) => { return state; });
            Log.LogApplication(LogLevel.Trace, $"Entity 0x{entityId.ToString("X")} state is {state}");
        }

        /// <summary>
        /// Reconciles one entity's stored configuration with the device's current view, then
        /// decides ownership by acquire state. Talker and listener sides are patched in place on
        /// entityData.EntityConfiguration, and exceptions inside the try mark the entity Failed
        /// without raising PendingOperationStateChanged or releasing it.
        /// </summary>
        private void ProcessConfiguration(UInt64 entityId)
        {
            // An entity with a stored configuration is already owned and being applied or ignored;
            // MakeFailed removes the entry so a later EntityAvailable can process it again.
            if (_configurations.ContainsKey(entityId))
            {
                return;
            }

            // The boolean result is ignored; a null entityData alone decides whether anything was
            // loaded.
            ControllerService.TryLoadEntityConfiguration(_controller, entityId, out var entityData);
            if (entityData is null)
            {
                return;
            }

            try
            {
                // These come from the device's preview, i.e. what the entity reports now, and
                // serve as the actual side of every comparison below.
                var actualTalkerConfiguration = entityData.Preview.CurrentConfiguration.TalkerConfiguration;
                var actualListenerConfiguration = entityData.Preview.CurrentConfiguration.ListenerConfiguration;

                // With no stored configuration there is nothing to diff, so the preview is written
                // back as out-of-pool data and processing stops before any ownership decision.
                if (entityData.EntityConfiguration is null)
                {
                    ControllerService.SetOutOfPoolEntityConfiguration(entityData);
                    // EntityConfiguration is null, so nothing to apply/diff
                    Log.LogApplication(LogLevel.Trace, $"No EntityConfiguration for Entity 0x{entityData.Preview.EntityId.ToString("X")}, ignore configuration.");
                    return;
                }

                (var talkerNotPresent, var listenerNotPresent) = ControllerService.GetMissingConfiguration(entityData.EntityConfiguration, entityData.Preview.CurrentConfigurationIndex);

                // This block only builds log entries, two for each missing side, and writes them
                // in a single batched call.
                if(talkerNotPresent == true || listenerNotPresent == true)
                {
                    var queuedMessages = new List<ControllerServiceModel.StructuredLogEntry>();
                    if(talkerNotPresent == true)
                    {
                        queuedMessages.Add(new ControllerServiceModel.StructuredLogEntry{
                            JournalTime = DateTimeOffset.UtcNow,
                            Level = LogLevel.Debug,
                            ThreadId = Environment.CurrentManagedThreadId,
                            Stage = $"Post Checks for Entity 0x{entityId.ToString("X")}",
                            CallerMemberName = "ProcessConfiguration",
                            CallerFilePath = "Unknown",
                            CallerLineNumber = 0,
                            Message = "Merged Talker confiuration from out of pool entity (talker not included in EntityConfiguration)",
                            Success = true,
                            Error = null
                        });
                        queuedMessages.Add(new ControllerServiceModel.StructuredLogEntry{
                            JournalTime = DateTimeOffset.UtcNow,
                            Level = LogLevel.Debug,
                            ThreadId = Environment.CurrentManagedThreadId,
                            Stage = $"Post Checks for Entity 0x{entityId.ToString("X")}",
                            CallerMemberName = "ProcessConfiguration",
                            CallerFilePath = "Unknown",
                            CallerLineNumber = 0,
                            Message = "Updated EntityConfiguration.TalkerConfiguration, because EntityConfiguration was missing Talker configuration",
                            Success = true,
                            Error = null
                        });
                    }
                    if(listenerNotPresent == true)
                    {
                        queuedMessages.Add(new ControllerServiceModel.StructuredLogEntry{
                            JournalTime = DateTimeOffset.UtcNow,
                            Level = LogLevel.Debug,
                            ThreadId = Environment.CurrentManagedThreadId,
                            Stage = $"Post Checks for Entity 0x{entityId.ToString("X")}",
                            CallerMemberName = "ProcessConfiguration",
                            CallerFilePath = "Unknown",
                            CallerLineNumber = 0,
                            Message = "Merged Listener confiuration from out of pool entity (listener not included in EntityConfiguration)",
                            Success = true,
                            Error = null
                        });
                        queuedMessages.Add(new ControllerServiceModel.StructuredLogEntry{
                            JournalTime = DateTimeOffset.UtcNow,
                            Level = LogLevel.Debug,
                            ThreadId = Environment.CurrentManagedThreadId,
                            Stage = $"Post Checks for Entity 0x{entityId.ToString("X")}",
                            CallerMemberName = "ProcessConfiguration",
                            CallerFilePath = "Unknown",
                            CallerLineNumber = 0,
                            Message = "Updated EntityConfiguration.ListenerConfiguration, because EntityConfiguration was missing Listener configuration",
                            Success = true,
                            Error = null
                        });
                    }
					// The whole queued list is handed to the logger in one call.
					Log.LogApplication(queuedMessages, 0, 0);
                }



                // Consider update talker stream count config if different
                if (entityData.EntityConfiguration.EntityId == entityData.Preview.EntityId
                    && entityData.EntityConfiguration.CurrentConfigurationIndex == entityData.Preview.CurrentConfigurationIndex
                    && actualTalkerConfiguration.StreamOutputCount != entityData.EntityConfiguration.TalkerConfiguration.StreamOutputCount)
                {

                    // The device's output count wins. For example, stored 4 and device 2 gives a
                    // count of 2, names reset, and mappings rebuilt for streams 0 and 1 from the
                    // device.
                    entityData.EntityConfiguration.TalkerConfiguration.StreamOutputCount = actualTalkerConfiguration.StreamOutputCount;
                    // Update Stream infos
                    if (entityData.EntityConfiguration.TalkerConfiguration.StreamNames is null)
                        // Should not be null if actual device stream output count is not 0, but could be on a very special device that does not report strings.
                        entityData.EntityConfiguration.TalkerConfiguration.StreamNames = new Dictionary<UInt16, string>();
                    else
                    {
                        // Keeps only mappings whose stream index still has a stored name and whose
                        // ClusterOffset is 0. With names for streams {0,1} and entries (stream 0,
                        // offset 0), (stream 2, offset 0), (stream 0, offset 1), only the first
                        // survives.
                        var audioMapWithObsoleteRemoved = entityData.EntityConfiguration.TalkerConfiguration.AudioMap
                        .Where(o => 
                            entityData.EntityConfiguration.TalkerConfiguration.StreamNames.Keys.Contains(o.StreamIndex) 
                            && o.ClusterOffset == 0).ToList();

                        // Counted before the list is replaced, so it is the number of dropped
                        // entries.
                        var removedCount = entityData.EntityConfiguration.TalkerConfiguration.AudioMap.Count - audioMapWithObsoleteRemoved.Count;
                        entityData.EntityConfiguration.TalkerConfiguration.AudioMap = audioMapWithObsoleteRemoved;

						Log.LogApplication(LogLevel.Debug, $"Removed {removedCount} audio mapping(s) being attached to entity being deleted");

						// Names are cleared only after the filter above has read their keys; the
						// stream-name pass further down fills them in again.
						entityData.EntityConfiguration.TalkerConfiguration.StreamNames.Clear();
                    }

                    var talkerEntity = entityData.Preview;
                    var talkerConfiguration = entityData.EntityConfiguration;
                    // Stream information is used only when it belongs to the device's current
                    // configuration index; streams without it keep whatever mapping survived the
                    // filter.
                    for (UInt16 i = 0; i < entityData.EntityConfiguration.TalkerConfiguration.StreamOutputCount; i++)
                    {
                        if (actualTalkerConfiguration.TryGetOutputStreamInformation(i, out var streamInfo)
                            && streamInfo.ConfigurationIndex == entityData.Preview.CurrentConfigurationIndex)  // GetOutputStreamInformation returns information for the currently active configuration, we have to check if the returned information corresponds to the curent configuration
                        {
                            var comparer = TalkerConfigurationDiffs.MappingComparer;
                            // Both sides are filtered the same way and sorted with the same
                            // comparer, so SequenceEqual compares contents and ignores order.
                            var actualAudioMap = actualTalkerConfiguration.AudioMap
                                .Where(x => x.StreamIndex == i)
                                .Where(y => y.ClusterOffset >= 0)
                                .ToList();
                            actualAudioMap.Sort(comparer);
                            var theirAudioMap = talkerConfiguration.AudioMap
                                .Where(x => x.StreamIndex == i)
                                .Where(y => y.ClusterOffset >= 0)
                                .ToList();
                            theirAudioMap.Sort(comparer);

                            // On a mismatch, the stored entries for this stream are dropped and
                            // replaced by the device's, making the device's mapping authoritative.
                            if (theirAudioMap.SequenceEqual(actualAudioMap, comparer) == false)
                            {
                                Log.LogApplication(LogLevel.Warn, $"Setting talker stream mapping to what's currently set for {talkerEntity.GetNamedEntityId()}:StreamOutput#{i} ");
                                // To be safe here,
                                // We have to remove the old stream mapping we configure, and add the new stream mapping
                                // because audioMap contains Cluster with clusterOffset value
                                talkerConfiguration.AudioMap.RemoveAll(x => x.StreamIndex == i && x.ClusterOffset >= 0);
                                talkerConfiguration.AudioMap.AddRange(actualAudioMap);
                            }
                            else
                            {
                                Log.LogApplication(LogLevel.Trace, $"Talker stream mapping are the same to what's currently set for {talkerEntity.GetNamedEntityId()}:StreamOutput#{i} ");
                            }

                            // The device's format is always written when it reports one; the
                            // comparison only picks the log level.
                            if (streamInfo.StreamFormat is not null)
                            {
                                var actualFormat = streamInfo.StreamFormat;
                                // When no stored format exists, theirFormat is null, so any
                                // reported format is logged as a change.
                                var theirFormat = talkerConfiguration.TryGetOutputFormat(streamInfo.ConfigurationIndex, i, out var theirFormatValue) ? theirFormatValue : null;
                                if (actualFormat != theirFormat)
                                {
                                    Log.LogApplication(LogLevel.Warn, $"Setting talker stream format to what's currently set for {talkerEntity.GetNamedEntityId()}:StreamOutput#{i} (configuration #{streamInfo.ConfigurationIndex})");
                                }
                                else
                                {
                                    Log.LogApplication(LogLevel.Trace, $"Talker stream format are the same to what's currently set for {talkerEntity.GetNamedEntityId()}:StreamOutput#{i} (configuration #{streamInfo.ConfigurationIndex})");
                                }
                                // Update stream format in new configuration
                                talkerConfiguration.SetOutputFormat(streamInfo.ConfigurationIndex, i, streamInfo.StreamFormat.Value);
                            }
                        }
                    }
                }

                if (entityData.EntityConfiguration.EntityId == entityData.Preview.EntityId
                    && entityData.EntityConfiguration.CurrentConfigurationIndex == entityData.Preview.CurrentConfigurationIndex
                    && actualListenerConfiguration.StreamInputCount != entityData.EntityConfiguration.ListenerConfiguration.StreamInputCount)
                {
                    // Only the input count is aligned and the names reset; stored connections are
                    // left untouched here.
                    entityData.EntityConfiguration.ListenerConfiguration.StreamInputCount = actualListenerConfiguration.StreamInputCount;

                    if (entityData.EntityConfiguration.ListenerConfiguration.StreamNames is null)
                        // Should not be null if actual device stream output count is not 0, but could be on a very special device that does not report strings.
                        entityData.EntityConfiguration.ListenerConfiguration.StreamNames = new Dictionary<UInt16, string>();
                    else
                        entityData.EntityConfiguration.ListenerConfiguration.StreamNames.Clear();
                }

                // Applies to devices that can still be acquired and report no identify control in
                // their current configuration.
                if (entityData.EntityConfiguration is not null
                    && entityData.Preview.AcquireState == AvdeccEntityAcquireState.AvailableForAcquire
                    && entityData.Preview.CurrentConfiguration.IdentifyControlIndex == AvdeccFixedStrings.InvaildDescriptorIndex)
                {
                    //For those devices, they don't have an IDENTIFY CONTROL in their configuration, remove it.
                    entityData.EntityConfiguration.CurrentConfiguration.Controls.Remove(ControlDescriptor.IdentifyControlIndex);
                    // The stored configuration index is aligned to the device's before the
                    // identify control index is marked invalid.
                    entityData.EntityConfiguration.CurrentConfigurationIndex = entityData.Preview.CurrentConfigurationIndex;
                    entityData.EntityConfiguration.CurrentConfiguration.IdentifyControlIndex = ControlDescriptor.InvaildDescriptorIndex;
                }

                // Consider update stream names if different
                if (entityData.EntityConfiguration?.TalkerConfiguration?.StreamNames is not null)
                {
                    // Each output stream's name is resolved here and written into the stored
                    // StreamNames; streams whose information belongs to another configuration
                    // index are skipped and get no entry.
                    foreach (var stream in actualTalkerConfiguration.Streams)
                    {
                        var eachStreamInfo = actualTalkerConfiguration.TryGetOutputStreamInformation(stream.Index, out var info)
                         && info.ConfigurationIndex == entityData.Preview.CurrentConfigurationIndex
                         ? info : default;
                        if (eachStreamInfo is null)
                            continue;
                        // Empty, null and placeholder names count as unnamed. The stored
                        // configuration is searched first, and otherwise a generated id is used:
                        // SingleUniqueId when the device has exactly one output stream,
                        // GetUniqueId otherwise.
                        if (eachStreamInfo.StreamName is null ||
                            eachStreamInfo.StreamName == "" ||
                            eachStreamInfo.StreamName == "<Unnamed Stream>" ||
                            eachStreamInfo.StreamName == ControlDescriptor.InvaildDescriptorName)
                        {
                            if (FindStreamName(eachStreamInfo.StreamIndex, entityData.EntityConfiguration.TalkerConfiguration, out var streamName))
                            {
                                eachStreamInfo.StreamName = streamName;
                                Log.LogApplication(LogLevel.Warn, $"{entityData.Preview.GetNamedEntityId()} StreamOutput#{eachStreamInfo.StreamIndex}(Resolved {eachStreamInfo.StreamName}): Unnamed output stream, configure to use {streamName}");
                            }
                            else
                            {
                                eachStreamInfo.StreamName = actualTalkerConfiguration.Streams.Count() == 1 ? SingleUniqueId : GetUniqueId();
                            }
                        }

                        if (eachStreamInfo.StreamFormat is null)
                        {
                            Log.LogApplication(LogLevel.Warn, $"{entityData.Preview.GetNamedEntityId()} StreamOutput#{eachStreamInfo.StreamIndex}(Resolved {eachStreamInfo.StreamName}): Failed to get StreamFormat, use the first Audio Format instead");
                            // First throws when no audio format is listed, which lands in the
                            // general catch and marks the entity Failed.
                            eachStreamInfo.StreamFormat = eachStreamInfo.StreamFormats.Where(x => x.IsAudioFormat).First();
                        }

                        // With a group number, the name becomes the common name plus a trailing
                        // space, and only the first stream seen for that group stays cached,
                        // because the update delegate keeps the existing value.
                        var commonName = GetCommonName(eachStreamInfo.StreamName, out var groupNumber, out var to_remove);
                        if (groupNumber is not null)
                        {
                            eachStreamInfo.StreamName = commonName! + " ";
                            _cachedGroupNumberStreamNames.AddOrUpdate(groupNumber!.Value, (eachStreamInfo.StreamName, stream.Index), (_, existing) => existing);
                        }
                        else if (to_remove is not null)
                        {
                            eachStreamInfo.StreamName = commonName! + " ";
                            Log.LogApplication(LogLevel.Warn, $"{entityData.Preview.GetNamedEntityId()} StreamOutput#{eachStreamInfo.StreamIndex}(Resolved {eachStreamInfo.StreamName}): {to_remove}, configure to use {commonName}");
                        }

                        // The resolved name overwrites any stored name at the same stream index.
                        entityData.EntityConfiguration.TalkerConfiguration.StreamNames[eachStreamInfo.StreamIndex] = eachStreamInfo.StreamName;
                    }
                }

                // Consider update stream names if different
                var actualInputStreamInfo = new Dictionary<UInt16, PreloadEntityInputStreamInfo>();

                // Only streams whose information belongs to the current configuration index are
                // collected; TryAdd keeps the first entry if two share a stream index.
                foreach (var stream in actualListenerConfiguration.Streams) // do not filter on validity now
                {
                    var eachStreamInfo = actualListenerConfiguration.TryGetStreamInformation(stream.Index, out var info) && info.ConfigurationIndex == entityData.Preview.CurrentConfigurationIndex ? info : null;
                    if (eachStreamInfo is null) continue;
                    var _value = new PreloadEntityInputStreamInfo();
                    _value.Set(stream, eachStreamInfo);
                    actualInputStreamInfo.TryAdd(eachStreamInfo.StreamIndex, _value);
                }

                // Same naming rules as the talker pass, but there is no format fallback, and the
                // single-stream check counts only the collected inputs.
                if (entityData.EntityConfiguration?.ListenerConfiguration?.StreamNames is not null)
                {
                    foreach (var element in actualInputStreamInfo)
                    {
                        var eachStreamInfo = element.Value!;
                        if (eachStreamInfo.StreamName is null ||
                            eachStreamInfo.StreamName == "" ||
                            eachStreamInfo.StreamName == "<Unnamed Stream>" ||
                            eachStreamInfo.StreamName == ControlDescriptor.InvaildDescriptorName)
                        {
                            if (FindStreamName(eachStreamInfo.StreamIndex, entityData.EntityConfiguration.ListenerConfiguration, out var streamName))
                            {
                                eachStreamInfo.StreamName = streamName;
                                Log.LogApplication(LogLevel.Warn, $"{entityData.Preview.GetNamedEntityId()} StreamInput#{eachStreamInfo.StreamIndex}(Resolved {eachStreamInfo.StreamName}): Unnamed Input stream, configure to use {streamName}");
                            }
                            else
                            {
                                eachStreamInfo.StreamName = actualInputStreamInfo.Count() == 1 ? SingleUniqueId : GetUniqueId();
                            }
                        }

                        var commonName = GetCommonName(eachStreamInfo.StreamName, out var groupNumber, out var to_remove);
                        if (groupNumber is not null)
                        {
                            eachStreamInfo.StreamName = commonName! + " ";
                            // Same first-wins caching by group number as on the talker side, keyed
                            // to the input's stream index.
                            _cachedGroupNumberStreamNames.AddOrUpdate(groupNumber!.Value, (eachStreamInfo.StreamName, eachStreamInfo.StreamIndex), (_, existing) => existing);
                        }
                        else if (to_remove is not null)
                        {
                            eachStreamInfo.StreamName = commonName! + " ";

                            Log.LogApplication(LogLevel.Warn, $"{entityData.Preview.GetNamedEntityId()} StreamInput#{eachStreamInfo.StreamIndex}(Resolved {eachStreamInfo.StreamName}): {to_remove}, configure to use {commonName}");
                        }

                        // The resolved name overwrites any stored listener name at the same stream
                        // index.
                        entityData.EntityConfiguration.ListenerConfiguration.StreamNames[eachStreamInfo.StreamIndex] = eachStreamInfo.StreamName;
                    }
                }

                // Consider update redundant info
                if (entityData.Preview.IsRedundant)
                {
                    // The connections are edited on a copy, and the copy is assigned back at the
                    // end. Connections found inside the loop are therefore added to this copy.
                    var connectionListing = entityData.EntityConfiguration.ListenerConfiguration.Connections.ToList(); // copy it
                    // A redundant index that differs from the talker stream index means the entity
                    // is listening on its secondary path, so the stored connection and talker
                    // mappings for that index are dropped.
                    if(entityData.Preview.RedundantStreamIndex.HasValue)
                    {
                        // We have a redundant Stream Index
                        if(entityData.Preview.RedundantStreamIndex != entityData.Preview.TalkerStreamIndex)
                        {
                            // When no stored connection matches, null is passed on and List.Remove
                            // finds nothing to remove.
                            var conn = entityData.EntityConfiguration.ListenerConfiguration.Connections.FirstOrDefault(o => o.ListenerEntityId == entityData.Preview.EntityId && o.ListenerIndex == entityData.Preview.RedundantStreamIndex);
                            connectionListing.Remove(conn!);
                            // Talker audio map entries for the redundant stream index are removed
                            // from the stored configuration.
                            entityData.EntityConfiguration.TalkerConfiguration.AudioMap = entityData.EntityConfiguration.TalkerConfiguration.AudioMap.Where(x => x.StreamIndex != entityData.Preview.RedundantStreamIndex).ToList();
                            // We are currently listening the one flagged as redundant, so it seems a talker is gone, remove it

                        }
                    }
                    // Peers unknown to the controller are skipped, but the trailing removal below
                    // still runs once per listed id.
                    foreach(var rEntityId in entityData.Preview.RedundantEntityIds)
                    {
                        if (_controller.TryGetEntity(rEntityId, out var rEntity))
                        {
                            Debug.Assert(rEntity is not null);
                            foreach (var listenerStream in rEntity.Streams.Where(s => s.IsListenerStream))
                            {
                                // True when the peer has no redundant index (the default is the
                                // stream's own index) or when it equals this stream's index. For
                                // example, a peer with no redundant index and stream 3 compares 3
                                // with 3 and takes the stream.
                                if (rEntity.RedundantStreamIndex.GetValueOrDefault(listenerStream.Index) == listenerStream.Index)
                                {
                                    //Not redundant, add it
                                    var aConnections = listenerStream.Connections.ToArray();
                                    // Snapshots are taken so the peer's live collections are not
                                    // enumerated while they may change.
                                    foreach(var conn in aConnections)
                                    {
                                        // The talker must be among the entities the peer reports
                                        // as connected to.
                                        var connectee = Array.Find(rEntity.ConnectedTo.ToArray(), entity => entity.EntityId == conn.TalkerEntityId);
                                        // Established connections to a known talker are added only
                                        // if no device connection shares the name of the stored
                                        // connection at that listener index; any other connection
                                        // is added with its original talker id.
                                        if (conn.State == AvdeccConnectionState.Established && connectee is not null)
                                        {
                                            // The saved connection is the one with the same listener index
                                            // (the list's position is not the listener index).
                                            if (true == actualListenerConfiguration.Connections.Where(oc => oc.Name == entityData.EntityConfiguration.ListenerConfiguration.Connections.FirstOrDefault(c => c.ListenerIndex == conn.ListenerIndex)?.Name).Any())
                                            {
                                                //This primary connection is going to be used, no
                                            }
                                            else
                                            {
                                                // Try match the current connection robustly (error counter, established state)
                                                connectionListing.Add(new AvdeccConnection(conn.ListenerEntityId, conn.ListenerIndex, connectee.EntityId, conn.TalkerIndex, conn.ConnectionType));
                                            }
                                        }
                                        else
                                        {
                                            // We could not find from the original connected entity.
                                            connectionListing.Add(new AvdeccConnection(conn.ListenerEntityId, conn.ListenerIndex, conn.TalkerEntityId, conn.TalkerIndex, conn.ConnectionType));
                                        }
                                    }
                                }
                            }
                        }
                        //Now Redundant info might not be provided in EntityConfigurations (Bug of sepc and implementations)
                        if(entityData.Preview.RedundantStreamIndex.HasValue)
                        {
                            // We have a redundant Stream Index
                            if(entityData.Preview.RedundantStreamIndex != entityData.Preview.TalkerStreamIndex)
                            {
                                // Repeated for each redundant entity id; List.Remove drops only
                                // the first equal entry, so a later pass removes something only if
                                // the copy still holds one.
                                var conn = entityData.EntityConfiguration.ListenerConfiguration.Connections.FirstOrDefault(o => o.ListenerEntityId == entityData.Preview.EntityId && o.ListenerIndex == entityData.Preview.RedundantStreamIndex);
                                connectionListing.Remove(conn!);
                                // We are currently listening the one flagged as redundant, so it seems a talker is gone, remove it
                            }
                        }
                    }
                    // The edited copy replaces the stored list only after all peers have been
                    // walked.
                    entityData.EntityConfiguration.ListenerConfiguration.Connections = connectionListing; // remove of the connection for in used connection for the redundant state
                }

                // Only Acquired entities are stored and given a state. Available and released
                // entities just get their reconciled data written back, and other states are
                // logged as unsupported.
                switch (entityData.Preview.AcquireState)
                {
                    case AvdeccEntityAcquireState.AvailableForAcquire:
                    case AvdeccEntityAcquireState.Released:
                        ControllerService.SetOutOfPoolEntityConfiguration(entityData); // Sync back, in case talker mapping updated, sample rate / clock source format / stream format changes
                        break;
                    case AvdeccEntityAcquireState.Acquired:
                        // ContainsKey at the top and this TryAdd are separate steps, so two
                        // concurrent runs can both get here; the one whose add succeeds proceeds,
                        // and the other logs at Debug.
                        if (_configurations.TryAdd(entityId, entityData))
                        {
                            // TryAdd keeps a state already set by a controller event, such as
                            // Pending, instead of resetting it to None.
                            _state.TryAdd(entityId, LoadEntityState.None);
                            // An invalid user configuration index means there is nothing to apply,
                            // so the entity is marked applied at once.
                            if ((int?)AvdeccFixedStrings.InvaildDescriptorIndex == entityData.Preview.UserConfigurationIndex)
                            {
                                MakeApplied(entityData.Preview.EntityId);
                                break;
                            }
                            else if (entityData.Preview.IsPrimary && entityData.Preview.LocalCandidate)
                            {
                                // The primary, local candidate takes ownership and goes on to
                                // MakePending.
                                Log.LogApplication(LogLevel.Info, $"Took ownership for {entityData.Preview.GetNamedEntityId()}.");
                                MakePending(entityData.Preview.EntityId);
                            }
                            else
                            {
                                // Any other entity is marked applied, which also runs
                                // TryProcessOthers from this thread.
                                Log.LogApplication(LogLevel.Info, $"Passing ownership for {entityData.Preview.GetNamedEntityId()}.");
                                MakeApplied(entityData.Preview.EntityId);
                                break;
                            }
                        }
                        else
                        {
                            Log.LogApplication(LogLevel.Debug, $"Entity 0x{entityId.ToString("X")} is already hold ownership, and being configured or ignored.");
                            break;
                        }
                        // Reached only after the MakePending path.
                        break;
                    default:
                        Log.LogApplication(LogLevel.Warn, $"This switch does not support the state {entityData.Preview.AcquireState}.");
                        break;
                }
				// Logged for every path through the switch, but not after the early returns above.
				Log.LogApplication(LogLevel.Info, $"Processed & Writen Configuration: {entityData.EntityConfiguration.JsonSerialize()}");
            }
            catch (ProcessingConfigurationException ex)
            {
                // The configuration already added to _configurations, if any, stays, so later
                // EntityAvailable events return early for this id.
                Log.LogApplication(LogLevel.Error, null, $"Failed to process configuration for entity {entityId}.", ex);
                SetState(entityId, LoadEntityState.Failed);
            }
            catch (Exception ex)
            {
                Log.LogApplication(LogLevel.Error, null, $"Unexpected exception {entityId}.", ex);
                // Any other exception, such as First failing on a stream with no audio format,
                // ends the same way as a processing error.
                SetState(entityId, LoadEntityState.Failed);
            }
        }

        /// <summary>
        /// Returns true as soon as one entity other than thatEntityId is in a state outside the
        /// list; with no other entities it returns false. For example, {A: Applied, B: Failed} with
        /// A excluded returns true because of B.
        /// </summary>
        private bool AnyOtherNotInState(List<LoadEntityState> states, UInt64 thatEntityId)
        {
            foreach (var state in _state)
            {
                if (state.Key == thatEntityId)
                {
                    continue;
                }
                else if (states.Contains(state.Value))
                {
                    continue;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        private void TryProcessOthers(UInt64 thatEntityId)
        {
            // ConfigurationApplied and Failed are absent from this list, so an entity in either
            // state counts as unfinished.
            List<LoadEntityState> processed =
            [
                LoadEntityState.Applied,
                LoadEntityState.Pending,
                LoadEntityState.EntityOffline,
            ];

            // Any other entity outside the listed states stops this call before any processing.
            if (AnyOtherNotInState(processed, thatEntityId))
                return;
            // Calls ProcessConfiguration synchronously on this thread for each other id in
            // _configurations, reading the live key set.
            foreach (var otherEntityId in _configurations.Keys)
            {
                if (otherEntityId == thatEntityId)
                    continue;

                ProcessConfiguration(otherEntityId);
            }
        }

        /// <summary>
        /// Arms a per-entity timer: after ConfigurationSetOperationTimeoutMs it calls MakeFailed,
        /// unless MakeApplied or MakeFailed cancels the registered source first.
        /// </summary>
        private void StartSetConfigurationTimeout(UInt64 entityId)
        {
            //Use TimeoutCTS to reduce async timer stacks
            var testCTS = new CancellationTokenSource();

            _ = Task.Run(async () =>
            {
                try
                {
                    // A cancelled delay throws OperationCanceledException, which is logged at
                    // Trace and ends the task without failing the entity.
                    await Task.Delay(ControllerService.ConfigurationSetOperationTimeoutMs, testCTS.Token);
                    await MakeFailed(entityId, "Timeout while applying configuration to entitiy");
                }
                catch (OperationCanceledException)
                {
                    Log.LogApplication(LogLevel.Trace, $"SetConfigurationTimeout canceled for entity 0x{entityId.ToString("X")}");
                }
            })
            .ContinueWith(async t =>
            {
                if (t.IsFaulted == true)
                {
                    Log.LogApplication(LogLevel.Warn, $"SetConfigurationTimeout aborted for entity 0x{entityId.ToString("X")}, {t.Exception?.Message}");
                    await MakeFailed(entityId, "Failed to set configuration to entitiy");
                }
            }, TaskContinuationOptions.ExecuteSynchronously);

            // Add or Update CancellationTokenSource for that entity
            // If another thread try to add a new CancellationTokenSource while one is already added for entityId, 
            // ex: Fast Walk throgh, the CancellationTokenSource will not be added and a new one will be cancelled immediately
            if (_setConfigurationTimeoutCTS.TryAdd(entityId, testCTS) == false)
            {
                // Only the first registered source per entity can be cancelled by MakeApplied or
                // MakeFailed, so the duplicate is stopped here and only one timer remains per
                // entity until its entry is removed.
                testCTS.Cancel();
            }

        }

        #region IPendingOperationDataStore Members

        /// <summary>
        /// A missing id throws KeyNotFoundException. None, ApplyingConfiguration and Failed map to
        /// a failed operation named after the state, and each call builds a new PendingOperation
        /// without an entity id.
        /// </summary>
        PendingOperation IPendingOperationDataStore.this[UInt64 entityId] => _state.TryGetValue(entityId, out var state) switch
        {
            false => throw new KeyNotFoundException(),
            _ => state switch
            {
                LoadEntityState.Pending => new PendingOperation { IsPending = true },
                LoadEntityState.Applied => new PendingOperation { IsApplied = true },
                LoadEntityState.EntityOffline => new PendingOperation { IsEntityOffline = true },
                LoadEntityState.ConfigurationApplied => new PendingOperation { ConfigurationApplied = true },
                _ => new PendingOperation() { State = OperationState.Failed(state.ToString(), new Exception("Unexpected operation state")) }
            }
        };

        /// <summary>
        /// Based on _state, so ids marked only by controller events count as present even if never
        /// processed.
        /// </summary>
        bool IPendingOperationDataStore.ContainsKey(UInt64 entityId)
        {
            return _state.ContainsKey(entityId);
        }

        /// <summary>
        /// Same mapping as the indexer; on a miss, value is default (null) and the result is false.
        /// </summary>
        bool IPendingOperationDataStore.TryGetValue(UInt64 entityId, out PendingOperation value)
        {
            if (_state.TryGetValue(entityId, out var state))
            {
                value = state switch
                {
                    LoadEntityState.Pending => new PendingOperation { IsPending = true },
                    LoadEntityState.Applied => new PendingOperation { IsApplied = true },
                    LoadEntityState.EntityOffline => new PendingOperation { IsEntityOffline = true },
                    LoadEntityState.ConfigurationApplied => new PendingOperation { ConfigurationApplied = true },
                    _ => new PendingOperation() { State = OperationState.Failed(state.ToString(), new Exception("Unexpected operation state")) }
                };
                return true;
            }
            else
            {
                value = default;
                return false;
            }
        }

        /// <summary>
        /// Enumerates the live ConcurrentDictionary, which does not throw on concurrent changes and
        /// may or may not reflect them, mapping each state as the indexer does.
        /// </summary>
        IEnumerator<KeyValuePair<UInt64, PendingOperation>> IEnumerable<KeyValuePair<UInt64, PendingOperation>>.GetEnumerator()
        {
            foreach (var kvp in _state)
            {
                var pendingOperation = kvp.Value switch
                {
                    LoadEntityState.Pending => new PendingOperation { IsPending = true },
                    LoadEntityState.Applied => new PendingOperation { IsApplied = true },
                    LoadEntityState.EntityOffline => new PendingOperation { IsEntityOffline = true },
                    LoadEntityState.ConfigurationApplied => new PendingOperation { ConfigurationApplied = true },
                    _ => new PendingOperation() { State = OperationState.Failed(kvp.Value.ToString(), new Exception("Unexpected operation state")) }
                };

                yield return new KeyValuePair<ulong, PendingOperation>(kvp.Key, pendingOperation);
            }
        }

        #endregion
    }
}
