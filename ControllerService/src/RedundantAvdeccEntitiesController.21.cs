/*
 * Changes AVDECC entities through several synced controllers: names, clock source, configuration,
 * stream formats, identify, and stream connections. Most setters record a PendingOperationInfo
 * first, run their work through PerformActionForDiscoveredEntity or
 * PerformActionOnDiscoveredEntity (which pass a controller and the entity to a callback), and then
 * finish the record with UpdateOperationResult, using null on success and an error text on
 * failure. SetStreamConnection pairs whole redundant stream groups with GetOrderedStreams and
 * GetTalkerListenerStreamMap, then calls SetConnection for each pair. SetConnection checks the
 * redundant group, tears down any existing connection, and reconnects. It takes one path when
 * talker and listener share a controller and another when they do not.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;
using NLog;
using Sentry;

namespace ControllerService
{
    public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController
    {
        #region IAvdeccEntitiesDataStore

        /// <summary>
        /// Adds a SetEntityName pending operation before forwarding the rename, so the record
        /// exists while the controller call runs. The record is completed with a null message only
        /// after the callback returns normally.
        /// </summary>
        public void SetName(ulong entityId, string name)
        {
            var pendingInfo = new PendingOperationInfo
            {
                Type = PendingOperationType.SetEntityName,
                EntityId = entityId,
                StartedAt = DateTime.Now,
                SetOperationType = PendingOperationInfo.OperationType.EntityName
            };
            AddPendingOperationInfo(pendingInfo);

            // The callback ignores the entity argument and uses the supplied controller with the
            // caller's entityId.
            PerformActionForDiscoveredEntity(entityId, (controller, entity) =>
            {
                controller.SetName(entityId, name);
            });

            UpdateOperationResult(pendingInfo, null);
        }

        /// <summary>
        /// Follows the same record, act, complete order as SetName, tagged as a SelectedClockSource
        /// operation. The domain and source indexes are passed through unchecked.
        /// </summary>
        public void SetClockSource(ulong entityId, ushort clockDomainIndex, ushort clockSourceIndex)
        {
            var pendingInfo = new PendingOperationInfo
            {
                Type = PendingOperationType.SetSelectedClockSource,
                EntityId = entityId,
                StartedAt = DateTime.Now,
                SetOperationType = PendingOperationInfo.OperationType.SelectedClockSource
            };
            AddPendingOperationInfo(pendingInfo);

            PerformActionForDiscoveredEntity(entityId, (controller, entity) =>
            {
                controller.SetClockSource(entityId, clockDomainIndex, clockSourceIndex);
            });

            UpdateOperationResult(pendingInfo, null);
        }

        /// <summary>
        /// Renames an input stream and, when updateRedundant is set, its redundant partners too. An
        /// unknown stream index throws StreamNotFoundException before any rename is sent. This
        /// method keeps no pending-operation record.
        /// </summary>
        public void SetInputStreamName(ulong entityId, ushort streamIndex, bool updateRedundant, string name)
        {
            PerformActionOnDiscoveredEntity(entityId, (controller, entity) =>
            {
                // Validate stream index
                var stream = entity.InputStreams.FirstOrDefault(s => s.Index == streamIndex) ?? throw new StreamNotFoundException();

                // The requested index always comes first, and the partners follow in the order of
                // RedundantStreamIndexes.
                var streamIndexesList = new List<ushort> { streamIndex };
                if (updateRedundant)
                {
                    streamIndexesList.AddRange(stream.RedundantStreamIndexes);
                }

                foreach (var streamIndexToUpdate in streamIndexesList)
                {
                    // An empty name is sent unchanged to every stream and is never suffixed.
                    // Example: with four input streams, updateRedundant set, and name "Main", a
                    // stream at collection position 0 gets "Main (Red1)" and one at position 1
                    // gets "Main (Red2)".
                    controller.SetInputStreamName(entityId, streamIndexToUpdate,
                        name != string.Empty ? $"{name}{GetStreamNameSuffix(updateRedundant, entity.InputStreams, streamIndexToUpdate)}" : string.Empty);
                }
            });
        }

        /// <summary>
        /// Mirrors SetInputStreamName for output streams, with the same validation, partner
        /// expansion and suffix rules.
        /// </summary>
        public void SetOutputStreamName(ulong entityId, ushort streamIndex, bool updateRedundant, string name)
        {
            PerformActionOnDiscoveredEntity(entityId, (controller, entity) =>
            {
                // Validate stream index
                var stream = entity.OutputStreams.FirstOrDefault(s => s.Index == streamIndex) ?? throw new StreamNotFoundException();

                var streamIndexesList = new List<ushort> { streamIndex };
                if (updateRedundant)
                {
                    streamIndexesList.AddRange(stream.RedundantStreamIndexes);
                }

                foreach (var streamIndexToUpdate in streamIndexesList)
                {
                    controller.SetOutputStreamName(entityId, streamIndexToUpdate,
                        name != string.Empty ? $"{name}{GetStreamNameSuffix(updateRedundant, entity.OutputStreams, streamIndexToUpdate)}" : string.Empty);
                }
            });
        }

        /// <summary>
        /// Records a StreamFormat pending operation keyed by the requested stream index. It then
        /// sends the same format to that stream and, if asked, to its redundant partners.
        /// </summary>
        public void SetOutputStreamFormat(ulong entityId, ushort streamIndex, bool updateRedundant, ulong streamFormat)
        {
            var pendingInfo = new PendingOperationInfo
            {
                Type = PendingOperationType.SetStreamOutputFormat,
                EntityId = entityId,
                StreamInfo = new PendingOperationInfoStreamInfo
                {
                    Index = streamIndex
                },
                StartedAt = DateTime.Now,
                SetOperationType = PendingOperationInfo.OperationType.StreamFormat
            };
            AddPendingOperationInfo(pendingInfo);

            PerformActionOnDiscoveredEntity(entityId, (controller, entity) =>
            {
                var streamIndexesList = new List<ushort> { streamIndex };
                if (updateRedundant)
                {
                    // Unlike the name setters, a missing stream is not an error here. The list
                    // then holds only the requested index, and the format is still sent for it.
                    var stream = entity.OutputStreams.FirstOrDefault(s => s.Index == streamIndex);
                    if (stream != null)
                    {
                        streamIndexesList.AddRange(stream.RedundantStreamIndexes);
                    }
                }

                foreach (var streamIndexToUpdate in streamIndexesList)
                {
                    controller.SetOutputStreamFormat(entityId, streamIndexToUpdate, streamFormat);
                }
            });

            UpdateOperationResult(pendingInfo, null);
        }

        /// <summary>
        /// Not tracked as a pending operation. The cluster index is passed through unchecked, and
        /// the entity id comes from the snapshot handed to the callback.
        /// </summary>
        public void SetInputAudioClusterName(ulong entityId, ushort clusterIndex, string newName)
        {
            PerformActionOnDiscoveredEntity(entityId, (controller, entity) =>
            {
                controller.SetInputAudioClusterName(entity.EntityId, clusterIndex, newName);
            });
        }

        public void SetOutputAudioClusterName(ulong entityId, ushort clusterIndex, string newName)
        {
            PerformActionOnDiscoveredEntity(entityId, (controller, entity) =>
            {
                controller.SetOutputAudioClusterName(entity.EntityId, clusterIndex, newName);
            });
        }

        /// <summary>
        /// Uses the same record, act, complete sequence as SetName, tagged as a Configuration
        /// operation.
        /// </summary>
        public void SetConfiguration(ulong entityId, ushort configurationIndex)
        {
            var pendingInfo = new PendingOperationInfo
            {
                Type = PendingOperationType.SetConfiguration,
                EntityId = entityId,
                StartedAt = DateTime.Now,
                SetOperationType = PendingOperationInfo.OperationType.Configuration
            };
            AddPendingOperationInfo(pendingInfo);

            PerformActionForDiscoveredEntity(entityId, (controller, entity) =>
            {
                controller.SetConfiguration(entityId, configurationIndex);
            });

            UpdateOperationResult(pendingInfo, null);
        }

        /// <summary>
        /// Resolves the entity first so that an unknown id throws EntityNotFoundException before
        /// any controller is involved. durationMS is passed on as given.
        /// </summary>
        public void Identify(ulong entityId, long durationMS)
        {
            var entity = GetEntity(entityId);
            if (entity == null)
            {
                throw new EntityNotFoundException(entityId);
            }

            // The lambda's entity parameter shadows the local, so the id sent is the one from the
            // snapshot the callback receives.
            PerformActionForDiscoveredEntity(entityId, (controller, entity) =>
            {
                controller.Identify(entity.EntityId, durationMS);
            });
        }

        /// <summary>
        /// Reads IsOnline from the locally held entity without contacting a controller. Unknown ids
        /// throw rather than returning false.
        /// </summary>
        public bool GetEntityOnline(ulong entityId)
        {
            var entity = GetEntity(entityId);

            if (entity == null)
            {
                throw new EntityNotFoundException(entityId);
            }

            return entity.IsOnline;
        }

        public bool GetLockedByMyController(ulong entityId)
        {
            var entity = GetEntity(entityId);

            if (entity == null)
            {
                throw new EntityNotFoundException(entityId);
            }

            // Asks the entity's current controller for its own entity id and compares it with the
            // entity's LockingControllerEntityId. The result is true only when that controller
            // holds the lock.
            return GetSyncedAvdeccController(entity.CurrentAvdeccControllerId, avdeccController =>
            {
                return avdeccController.ControllerEntityId == entity.LockingControllerEntityId;
            });
        }

        #endregion   // IAvdeccEntitiesDataStore

        /// <summary>
        /// Connects one talker output stream to one listener input stream and tracks the work as a
        /// StreamConnection pending operation. Expected failures throw after the record is updated
        /// with the exception message. Redundant-group conflicts return quietly and leave only an
        /// error message in the record.
        /// </summary>
        public void SetConnection(ulong listenerEntityId, ushort listenerStreamIndex,
            ulong talkerEntityId, ushort talkerStreamIndex)
        {
            _logger.Info("Setting connection: listenerEntityId={0} listenerStreamIndex={1} talkerEntityId={2} talkerStreamIndex={3}",
                listenerEntityId.EntityIdToHex(), listenerStreamIndex, talkerEntityId.EntityIdToHex(), talkerStreamIndex);

            // Keyed by the listener entity and stream. The talker is stored as the target, so the
            // record describes both ends.
            var pendingInfo = new PendingOperationInfo
            {
                Type = PendingOperationType.SetStreamConnection,
                EntityId = listenerEntityId,
                StreamInfo = new PendingOperationInfoStreamInfo
                {
                    Index = listenerStreamIndex,
                },
                TargetEntityId = talkerEntityId,
                TargetStreamInfo = new PendingOperationInfoStreamInfo
                {
                    Index = talkerStreamIndex
                },
                StartedAt = DateTime.Now,
                SetOperationType = PendingOperationInfo.OperationType.StreamConnection
            };
            AddPendingOperationInfo(pendingInfo);

            // Listener lookup wraps talker lookup, so both entities must be discovered and both
            // stream indexes valid before anything else is checked.
            PerformActionOnDiscoveredEntity(listenerEntityId, (controller, listener) =>
            {
                // Validate listener stream index
                _ = listener.InputStreams.FirstOrDefault(s => s.Index == listenerStreamIndex) ?? throw new StreamNotFoundException();

                PerformActionOnDiscoveredEntity(talkerEntityId, (controller, talker) =>
                {
                    // Validate talker stream index
                    _ = talker.OutputStreams.FirstOrDefault(s => s.Index == talkerStreamIndex) ?? throw new StreamNotFoundException();

                    // Stays 0 when no existing connection is torn down. It is then passed as the
                    // interface index to the probe and connect calls below.
                    var avbInterfaceIndex = 0;
                    string errorMessage = null;

                    // Every failure inside this block is written into the pending operation and
                    // rethrown, so callers see the exception too.
                    try
                    {
                        // Check if the talker stream is already connected to a different listener stream in the redundant group. IEEE 1722.1-2021 Clause 7.2.11
                        // The Talker and the Listener are redundantly connected according to their StreamID values.
                        var talkerStream = talker.OutputStreams.First(s => s.Index == talkerStreamIndex);
                        // Walks the talker stream's redundant partners and rejects the request if
                        // any partner already feeds a different listener entity or a different
                        // listener stream index.
                        foreach (var streamIndex in talkerStream.RedundantStreamIndexes)
                        {
                            var otherTalkerStream = talker.OutputStreams.First(s => s.Index == streamIndex);
                            foreach (var otherTalkerConnection in otherTalkerStream.Connections)
                            {
                                if (otherTalkerConnection.ListenerEntityId != listenerEntityId)
                                {
                                    SentrySdk.CaptureMessage($"Unable to connect redundant streams! A talker stream is already connected to a different listener entity. {talkerEntityId.EntityIdToHex()}:{talkerStreamIndex} {listenerEntityId.EntityIdToHex()}:{listenerStreamIndex}");

                                    errorMessage = "A talker stream is already connected to a different listener entity.";
                                    _logger.Error($"Unable to connect redundant streams! {errorMessage} {talkerEntityId.EntityIdToHex()}:{talkerStreamIndex} {listenerEntityId.EntityIdToHex()}:{listenerStreamIndex}");
                                    UpdateOperationResult(pendingInfo, errorMessage);

                                    // This return leaves only the innermost callback.
                                    // SetConnection then returns normally, and the failure is
                                    // visible only through the pending operation result.
                                    return;
                                }

                                if (otherTalkerConnection.ListenerStreamIndex != listenerStreamIndex)
                                {
                                    errorMessage = "A talker stream is already connected to a different listener stream.";
                                    _logger.Error($"Unable to connect redundant streams! {errorMessage} {talkerEntityId.EntityIdToHex()}:{talkerStreamIndex} {listenerEntityId.EntityIdToHex()}:{listenerStreamIndex}");
                                    UpdateOperationResult(pendingInfo, errorMessage);
                                    return;
                                }
                            }
                        }

                        // Check if the listener stream is already connected to a different talker stream in the redundant group. IEEE 1722.1-2021 Clause 7.2.11
                        var listenerStream = listener.InputStreams.First(s => s.Index == listenerStreamIndex);
                        // Only the first connection of each listener partner is compared. One
                        // mismatch in talker entity or talker stream index rejects the request the
                        // same way, without throwing.
                        foreach (var streamIndex in listenerStream.RedundantStreamIndexes)
                        {
                            var otherListenerStream = listener.InputStreams.First(s => s.Index == streamIndex);
                            if (otherListenerStream.Connections.Any() &&
                                (otherListenerStream.Connections[0].TalkerEntityId != talkerEntityId ||
                                 otherListenerStream.Connections[0].TalkerStreamIndex != talkerStreamIndex))
                            {
                                errorMessage = "Another stream in the redundant group is already connected to a different talker.";
                                _logger.Error($"Unable to connect redundant streams! {errorMessage} {talkerEntityId.EntityIdToHex()}:{talkerStreamIndex} {listenerEntityId.EntityIdToHex()}:{listenerStreamIndex}");
                                UpdateOperationResult(pendingInfo, errorMessage);

                                return;
                            }
                        }

                        // Holds the listener disconnect status so the same-controller connect path
                        // can choose between retain retries and the alternate interface.
                        var pendingDisconnectResult = new PendingOperationResult();

                        // Talker and Listener are connected
                        if (listenerStream.Connections.Any() || talkerStream.Connections.Any())
                        {
                            // The listener side is preferred. The talker's first connection is
                            // used only when the listener stream has none.
                            var connection = listenerStream.Connections.Any() ? listenerStream.Connections[0] : talkerStream.Connections[0];

                            // A null controller id on the talker never counts as shared, so that
                            // case always takes the two-controller branch.
                            if (talker.CurrentAvdeccControllerId != null && talker.CurrentAvdeccControllerId == listener.CurrentAvdeccControllerId)
                            {
                                avbInterfaceIndex = GetSyncedAvdeccController(talker.CurrentAvdeccControllerId, controller =>
                                {
                                    // Reset stream error timestamp
                                    controller.ResetStreamErrorTimestamp(connection.ListenerEntityId, connection.ListenerStreamIndex);
                                    return controller.GetAvbInterfaceIndex(connection.ListenerEntityId);
                                });
                                // Uses the controller supplied for the talker entity. Its
                                // DisconnectRx status is stored unfiltered and is not checked
                                // here.
                                pendingDisconnectResult.Result = controller.DisconnectRx(connection.ListenerEntityId, connection.ListenerStreamIndex);
                            }
                            else
                            {
                                // 2 different controllers

                                // Reset stream error timestamp
                                var myAvdeccController = GetSyncedAvdeccController(listener.CurrentAvdeccControllerId);
                                myAvdeccController.ResetStreamErrorTimestamp(connection.ListenerEntityId, connection.ListenerStreamIndex);

                                // The interface index for the connect is taken from the talker's
                                // controller, while the error timestamp above is reset on the
                                // listener's controller.
                                GetSyncedAvdeccController(talker.CurrentAvdeccControllerId, talkerController =>
                                {
                                    avbInterfaceIndex = talkerController.GetAvbInterfaceIndex(connection.ListenerEntityId);
                                });

                                // The talker disconnect gets one retry. The sleep sits inside the
                                // retried action, so it follows every attempt that does not throw.
                                WithRetries(retryCount: 1, () =>
                                {
                                    GetSyncedAvdeccController(talker.CurrentAvdeccControllerId, talkerController =>
                                    {
                                        // Besides success, this accepts not-ready, bad-arguments,
                                        // misbehaving, destination-MAC and stream-running
                                        // statuses. Any other status throws and triggers the
                                        // retry.
                                        var result = talkerController.DisconnectTx(connection.TalkerEntityId, connection.TalkerStreamIndex);

                                        // Filter some error results, as the disconnection has been going fine in the end!
                                        if (result != AecpCommandResult.AecpStatusSuccess && result != AecpCommandResult.AecpStatusEntityNotReady &&
                                            result != AecpCommandResult.AecpStatusBadArguments && result != AecpCommandResult.AecpStatusEntityMisbehaving &&
                                            result != AecpCommandResult.AecpStatusTalkerDestMacFail && result != AecpCommandResult.AecpStatusStreamIsRunning)
                                        {
                                            throw new AecpCommandResultException(result, "Unable to disconnect talker stream.");
                                        }
                                    });

                                    // Workaround for #195: Wait for the talker to be enumerated before sending another command
                                    Thread.Sleep(250); // 0.25s
                                });

                                // The listener disconnect accepts the same statuses as the talker
                                // disconnect except stream-running, which throws here and aborts
                                // the connection.
                                GetSyncedAvdeccController(listener.CurrentAvdeccControllerId, myController =>
                                {
                                    var result = myController.DisconnectRx(connection.ListenerEntityId, connection.ListenerStreamIndex);
                                    // The listener disconnect result is stored so
                                    // ConnectStreamWithStatusRetainRetries can decide whether to
                                    // use the retain-retry path. The same-controller branch
                                    // stores its disconnect result as well.
                                    pendingDisconnectResult.Result = result;

                                    // Filter some error results, as the disconnection has been going fine in the end!
                                    if (result != AecpCommandResult.AecpStatusSuccess && result != AecpCommandResult.AecpStatusEntityNotReady &&
                                        result != AecpCommandResult.AecpStatusBadArguments && result != AecpCommandResult.AecpStatusEntityMisbehaving &&
                                        result != AecpCommandResult.AecpStatusTalkerDestMacFail)
                                    {
                                        throw new AecpCommandResultException(result, "Unable to disconnect listener stream.");
                                    }
                                });
                            }
                        }

                        // Check for retain binding errors
                        if (talker.CurrentAvdeccControllerId != null && talker.CurrentAvdeccControllerId == listener.CurrentAvdeccControllerId)
                        {
                            // In the shared-controller case, the listener disconnect status and
                            // interface index decide which connect strategy is used.
                            ConnectStreamWithStatusRetainRetries(talkerEntityId, talkerStreamIndex, listenerEntityId, listenerStreamIndex, pendingDisconnectResult.Result, avbInterfaceIndex);
                        }
                        else
                        {
                            // The default budget is 8000 ms. Three specific talker entity models
                            // raise it to 15000 or 20000 ms. The value bounds both the probe and,
                            // doubled, the initialization wait.
                            int timeoutMs = 8000;
                            if (talker.EntityModelId == Enums.Utils.GetModelId(Enums.EntityModelId.BrivafenDeviceMediaUnit8))
                            {
                                timeoutMs = 15000;
                            }
                            else if (talker.EntityModelId == Enums.Utils.GetModelId(Enums.EntityModelId.BrivafenDeviceMediaUnit16))
                            {
                                timeoutMs = 20000;
                            }
                            else if (talker.EntityModelId == Enums.Utils.GetModelId(Enums.EntityModelId.BrivafenDeviceCad))
                            {
                                timeoutMs = 15000;
                            }

                            _logger.Info("ProbingStatus called with timeoutMs:{0} listenerAvbInterfaceIndex:{1}", timeoutMs, avbInterfaceIndex);

                            // Probes the listener stream with one retry. Any non-success status is
                            // turned into an AecpCommandResultException by OldResult, which makes
                            // the retry happen.
                            WithRetries(retryCount: 1, () =>
                            {
                                GetSyncedAvdeccController(listener.CurrentAvdeccControllerId, controller =>
                                {
                                    var result = controller.ProbingStatus(listener.EntityId, listenerStreamIndex, avbInterfaceIndex, timeoutMs);
                                    if (result != AecpCommandResult.AecpStatusSuccess)
                                    {
                                        OldResult(result);
                                    }
                                });
                            });

                            // => Fix for #81: force a GET_AVDECC_INITIALIZED on Listener
                            pendingInfo.State = PendingOperationState.Running;
                            // Polls every 250 ms until the listener reports Milan AVDECC
                            // initialized. For example, an 8000 ms budget gives a 16000 ms
                            // deadline, or about 64 polls, before a TimeoutException is thrown.
                            PerformActionForDiscoveredEntity(listenerEntityId, (controller, listener) =>
                            {
                                if (!controller.GetMilanAvdeccInitialized(listener.EntityId))
                                {
                                    var timeout = DateTime.Now.AddMilliseconds(timeoutMs * 2);
                                    while (!controller.GetMilanAvdeccInitialized(listener.EntityId))
                                    {
                                        Task.Delay(250).Wait();
                                        if (DateTime.Now > timeout)
                                        {
                                            throw new TimeoutException($"Timeout when forcing a GET_AVDECC_INITIALIZED on Listener {listenerEntityId.EntityIdToHex()}");
                                        }
                                    }
                                }
                            });

                            _logger.Info("ConnectStreamWithStatus called with listenerAvbInterfaceIndex:{0}", avbInterfaceIndex);

                            // In order to prevent issue #224 when trying to connect concurrently to a Talker
                            // from 2 redundant controllers, temporarly disable one controller to let the other one retry.
                            // The timing between primary and secondary might be partly random, so try 2 times in order
                            // to mitigate the issue (temporary hotfix).
                            var retryCount = 0;
                            // Up to three connect attempts, 100 ms apart. retryCount lives outside
                            // the lambda, so it counts attempts across all of them.
                            Retry.WhileException(() =>
                            {
                                retryCount++;
                                // With maxAttemptCount 3, only the third attempt takes this
                                // branch. ESR is disabled before the connect and is enabled again
                                // once that connect returns or throws.
                                if (retryCount > 2)
                                {
                                    OnlineStateManager.FeatureFlagsService.DisableFeature(FeatureFlags.ESR);
                                    _logger.Error($"ConnectStreamWithStatus failed twice - disabling ESR. {talkerEntityId.EntityIdToHex()}:{talkerStreamIndex} {listenerEntityId.EntityIdToHex()}:{listenerStreamIndex}");
                                }

                                try
                                {
                                    GetSyncedAvdeccController(listener.CurrentAvdeccControllerId, controller =>
                                    {
                                        // Unlike the retain path, this connect passes 0 as its
                                        // final argument.
                                        var result = controller.ConnectStreamWithStatus(talkerEntityId, talkerStreamIndex, listenerEntityId, listenerStreamIndex, avbInterfaceIndex, 0);
                                        if (result != AecpCommandResult.AecpStatusSuccess)
                                        {
                                            OldResult(result);
                                        }
                                    });
                                }
                                catch
                                {
                                    // Restores ESR before rethrowing so a failed third attempt
                                    // does not leave the feature disabled.
                                    if (retryCount > 2)
                                    {
                                        OnlineStateManager.FeatureFlagsService.EnableFeature(FeatureFlags.ESR);
                                    }
                                    throw;
                                }

                                if (retryCount > 2)
                                {
                                    _logger.Error($"ConnectStreamWithStatus succeeded - enabling ESR! {talkerEntityId.EntityIdToHex()}:{talkerStreamIndex} {listenerEntityId.EntityIdToHex()}:{listenerStreamIndex}");
                                    OnlineStateManager.FeatureFlagsService.EnableFeature(FeatureFlags.ESR);
                                }

                            }, retryInterval: 100, maxAttemptCount: 3);
                        }

                        // Reached only when every step above completed without throwing.
                        UpdateOperationResult(pendingInfo, null);
                    }
                    catch (Exception e)
                    {
                        UpdateOperationResult(pendingInfo, e.Message);
                        throw;
                    }
                });
            });
        }

        /// <summary>
        /// Connects a listener stream to a talker stream. When updateRedundant is set, the streams
        /// are ordered so that redundant groups line up. Both entities are validated before any
        /// connection is made.
        /// </summary>
        public void SetStreamConnection(ulong listenerEntityId, ushort listenerStreamIndex, bool updateRedundant,
            ulong talkerEntityId, ushort talkerStreamIndex)
        {
            PerformActionOnDiscoveredEntity(listenerEntityId, (controller, listener) =>
            {
                // Validate listener stream index
                _ = listener.InputStreams.FirstOrDefault(s => s.Index == listenerStreamIndex) ?? throw new StreamNotFoundException();

                // Update all streams
                var orderedListenerStreams = updateRedundant ? GetOrderedStreams(listener.InputStreams) : listener.InputStreams.ToList();
                // Maps each listener stream index to the first index of its redundant group. An
                // index missing from the map is rejected with an explicit message.
                var listenerStreamMap = GetTalkerListenerStreamMap(orderedListenerStreams);
                if (!listenerStreamMap.ContainsKey(listenerStreamIndex))
                {
                    throw new StreamNotFoundException("Invalid input stream index");
                }

                PerformActionOnDiscoveredEntity(talkerEntityId, (controller, talker) =>
                {
                    // Validate talker stream index
                    _ = talker.OutputStreams.FirstOrDefault(s => s.Index == talkerStreamIndex) ?? throw new StreamNotFoundException();

                    // Update all streams
                    var orderedTalkerStreams = updateRedundant ? GetOrderedStreams(talker.OutputStreams) : talker.OutputStreams.ToList();
                    var talkerStreamMap = GetTalkerListenerStreamMap(orderedTalkerStreams);
                    if (!talkerStreamMap.ContainsKey(talkerStreamIndex))
                    {
                        throw new StreamNotFoundException("Invalid output stream index");
                    }

                    // The two group-leader indexes must be equal. For example, listener stream 1
                    // (leader 0) with talker stream 2 (leader 2) throws, while listener 1 with
                    // talker 1 (leader 0) passes.
                    if (listenerStreamMap[listenerStreamIndex] != talkerStreamMap[talkerStreamIndex])
                    {
                        throw new StreamNotFoundException("Input stream and output stream are not redundant");
                    }

                    // Pairs listener position i with talker position i for every listener stream
                    // in the ordered list. It then calls SetConnection for each pair, which tracks
                    // and checks each pair on its own.
                    for (var i = 0; i < orderedListenerStreams.Count; i++)
                    {
                        SetConnection(listener.EntityId, orderedListenerStreams[i].Index, talker.EntityId, orderedTalkerStreams[i].Index);
                    }
                });
            });
        }

        /// <summary>
        /// Disconnects a listener stream and, if asked, its redundant partners, all under one
        /// StreamConnection pending operation. The target stream info is left empty.
        /// </summary>
        public void ClearStreamConnection(ulong listenerEntityId, ushort listenerStreamIndex, bool updateRedundant)
        {
            _logger.Info("Clearing connection: listenerEntityId={0} listenerStreamIndex={1} updateRedundant={2}",
                listenerEntityId.EntityIdToHex(), listenerStreamIndex, updateRedundant);

            var pendingInfo = new PendingOperationInfo
            {
                Type = PendingOperationType.SetStreamConnection,
                EntityId = listenerEntityId,
                StreamInfo = new PendingOperationInfoStreamInfo
                {
                    Index = listenerStreamIndex,
                },
                TargetStreamInfo = new PendingOperationInfoStreamInfo
                {
                },
                StartedAt = DateTime.Now,
                SetOperationType = PendingOperationInfo.OperationType.StreamConnection
            };
            AddPendingOperationInfo(pendingInfo);

            PerformActionForDiscoveredEntity(listenerEntityId, (controller, listener) =>
            {
                var streamIndexesList = new List<ushort> { listenerStreamIndex };
                if (updateRedundant)
                {
                    // With updateRedundant set, First requires the listener stream to exist. This
                    // lookup runs before the try block.
                    streamIndexesList.AddRange(listener.InputStreams.First(s => s.Index == listenerStreamIndex).RedundantStreamIndexes);
                }

                try
                {
                    foreach (var streamIndex in streamIndexesList)
                    {
                        // Reset stream error timestamp
                        controller.ResetStreamErrorTimestamp(listenerEntityId, streamIndex);
                        // Each stream's error timestamp is reset just before its DisconnectRx. The
                        // first stream that throws stops the loop and marks the operation failed.
                        controller.DisconnectRx(listener.EntityId, streamIndex);
                    }

                    UpdateOperationResult(pendingInfo, null);
                }
                catch (Exception e)
                {
                    UpdateOperationResult(pendingInfo, e.Message);
                    throw;
                }
            });
        }

        /// <summary>
        /// For every output stream, follows its redundant partners and clears each connection from
        /// the listener side, with updateRedundant set.
        /// </summary>
        public void ClearStreamConnectionForAllRedundantOutputStreams(ulong talkerEntityId)
        {
            PerformActionOnDiscoveredEntity(talkerEntityId, (controller, talker) =>
            {
                foreach (var talkerStream in talker.OutputStreams)
                {
                    foreach (var talkerRedundantStreamIndex in talkerStream.RedundantStreamIndexes)
                    {
                        var talkerRedundantStream = talker.OutputStreams.First(s => s.Index == talkerRedundantStreamIndex);
                        foreach (var connection in talkerRedundantStream.Connections)
                        {
                            // Each call creates its own pending operation keyed by the connected
                            // listener.
                            ClearStreamConnection(connection.ListenerEntityId, connection.ListenerStreamIndex, true);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Works on a snapshot of the entities that are online when the loop starts. Each entity is
        /// handled in turn through its controller.
        /// </summary>
        public void UpdateStreamFormatsAfterConnect()
        {
            foreach (var entity in GetEntities().Where(e => e.IsOnline))
            {
                PerformActionOnDiscoveredEntity(entity.EntityId, (controller, entity) =>
                {
                    controller.UpdateStreamFormatsAfterConnect(entity.EntityId);
                });
            }
        }

        /// <summary>
        /// Same iteration as UpdateStreamFormatsAfterConnect, but calls the controller's delayed
        /// variant.
        /// </summary>
        public void UpdateStreamFormatsDelayed()
        {
            foreach (var entity in GetEntities().Where(e => e.IsOnline))
            {
                PerformActionOnDiscoveredEntity(entity.EntityId, (controller, entity) =>
                {
                    controller.UpdateStreamFormatsDelayed(entity.EntityId);
                });
            }
        }

        #region IPendingOperationDataStore

        /// <summary>
        /// A settable delegate property, not an event, so assigning it replaces any handler set
        /// earlier.
        /// </summary>
        public EventHandler<PendingOperationStateChangeEvent> OnPendingOperationStateChanged { get; set; }

        #endregion

        #region Private

        /// <summary>
        /// Formats logPattern with the entity id in hex as {0}, then runs the action entity by
        /// entity. An exception stops the remaining entities.
        /// </summary>
        private void PerformActionForDiscoveredEntities(List<ulong> entityIdList, string logPattern, Action<IAvdeccEntitiesController, IAvdeccEntity> action)
        {
            foreach (var entityId in entityIdList)
            {
                _logger.Info(string.Format(logPattern, entityId.EntityIdToHex()));
                PerformActionForDiscoveredEntity(entityId, (controller, entity) => action(controller, entity));
            }
        }

        /// <summary>
        /// The suffix depends on the stream's position in the collection, not on its Index. It
        /// applies only with update set and more than two streams.
        /// </summary>
        private string GetStreamNameSuffix(bool update, ICollection<IAvdeccStream> streams, ushort streamIndex)
        {
            if (!update || (update && streams.Count <= 2))
            {
                return string.Empty;
            }

            // Position 0 gives " (Red1)", 1 gives " (Red2)" and 2 gives " (Red3)". Position 3 and
            // beyond, or a stream not found (-1), gets no suffix.
            switch (streams.ToList().FindIndex(s => s.Index == streamIndex))
            {
                case 0:
                    return " (Red1)";
                case 1:
                    return " (Red2)";
                case 2:
                    return " (Red3)";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Order the streams to prepare setting the connections accordingly.
        /// </summary>
        /// <param name="streams"></param>
        /// <returns></returns>
        private static List<IAvdeccStream> GetOrderedStreams(ICollection<IAvdeccStream> streams)
        {
            // Remove streams already in RedundantStreamIndexes
            var tmp = new List<ushort>();
            // Collects every index that appears as some stream's redundant partner. Those streams
            // are dropped from the first pass, so only group leaders remain.
            foreach (var stream in streams)
            {
                tmp.AddRange(stream.RedundantStreamIndexes);
            }

            // Example: streams 0,1,2,3 where 0 lists [1] and 2 lists [3] give partners [1,3],
            // leaders [0,2], and after the fill [0,2,1,3].
            var orderedStreams = streams.Where(s => !tmp.Contains(s.Index)).ToList();

            // Fill the rest
            foreach (var stream in orderedStreams.ToList())
            {
                // Iterates over a copy, so appending partners does not disturb the loop. First
                // throws if a listed partner index is not in the collection.
                orderedStreams.AddRange(stream.RedundantStreamIndexes.Select(streamIndex => streams.First(s => s.Index == streamIndex)));
            }

            return orderedStreams;
        }

        /// <summary>
        /// Builds a map from stream index to the index of the first stream of its group in list
        /// order. Streams already reached as partners are skipped.
        /// </summary>
        private static Dictionary<int, int> GetTalkerListenerStreamMap(List<IAvdeccStream> streams)
        {
            var result = new Dictionary<int, int>();

            var streamIndexesList = new List<ushort>();
            foreach (var stream in streams)
            {
                // A stream already added as a partner is skipped, so its own partner list never
                // overrides the group leader.
                if (streamIndexesList.Contains(stream.Index))
                {
                    continue;
                }
                streamIndexesList.Add(stream.Index);
                streamIndexesList.AddRange(stream.RedundantStreamIndexes);

                // With [0,2,1,3] and pairs 0–1 and 2–3, the result is 0→0, 1→0, 2→2 and 3→2.
                result[stream.Index] = stream.Index;
                foreach (var streamIndex in stream.RedundantStreamIndexes)
                {
                    result[streamIndex] = stream.Index;
                }
            }

            return result;
        }

        /// <summary>
        /// Chooses a connect strategy from the earlier listener disconnect status. A
        /// locked-by-other or destination-MAC failure retries on the same interface. Any other
        /// status connects once more through a different AVB interface.
        /// </summary>
        private void ConnectStreamWithStatusRetainRetries(ulong talkerEntityId, ushort talkerStreamIndex, ulong listenerEntityId, ushort listenerStreamIndex, AecpCommandResult pendingDisconnectResult, int listenerAvbInterfaceIndex)
        {
            _logger.Info("ConnectStreamWithStatusRetainRetries called with listenerAvbInterfaceIndex:{0}", listenerAvbInterfaceIndex);

            ControllerNetworkInterface anInterface = null;

            // Shared by every retry attempt below. Each locked-by-other answer uses up one unit of
            // it.
            var retainCount = RetainableAecpLockableMessage.AemRetainGetRetryCount;

            // Do we really need to incorporate AecpStatusTalkerDestMacFail here?
            var checkRetry = pendingDisconnectResult is AecpCommandResult.AecpStatusLockedByOther
                or AecpCommandResult.AecpStatusTalkerDestMacFail;

            if (checkRetry)
            {
                // The connect is repeated by WithRetriesThrow. retainCount is captured, so once it
                // reaches zero a SetConnectionException ends the attempts.
                _ = WithRetriesThrow<SetConnectionException>(() =>
                {
                    var result = GetSyncedAvdeccController(listenerEntityId, controller =>
                    {
                        var connectStatus = controller.ConnectStreamWithStatus(
                            talkerEntityId,
                            talkerStreamIndex,
                            listenerEntityId,
                            listenerStreamIndex,
                            listenerAvbInterfaceIndex,
                            4000);

                        // Only LockedByOther keeps shouldRetry set. Every other status, including
                        // success, goes through default and is not retried.
                        var shouldRetry = true;
                        // Handle listener retry status codes
                        switch (connectStatus)
                        {
                            // These three connect-RX failures first report the conflict to the
                            // controller, then jump to default and are not retried.
                            case AecpCommandResult.AecpStatusConnectRxDestMacFail:
                            case AecpCommandResult.AecpStatusConnectRxTalkerFail:
                            case AecpCommandResult.AecpStatusConnectRxFail:
                                // Enable maintenance sniffing capture & do NOT wait before checking status code again (from clause 7.5.9)
                                controller.UpdateConflictingStreamInfo(talkerEntityId, connectStatus);
                                // Fall through..
                                goto default;
                            case AecpCommandResult.AecpStatusLockedByOther:
                                _logger.Error($"Unable to connect talker.{talkerStreamIndex} {talkerEntityId.EntityIdToHex()} to listener.{listenerStreamIndex} {listenerEntityId.EntityIdToHex()}: {connectStatus}. Repeating in 1s...");
                                break;
                            default:
                                _logger.Error($"Unable to connect talker.{talkerStreamIndex} {talkerEntityId.EntityIdToHex()} to listener.{listenerStreamIndex} {listenerEntityId.EntityIdToHex()}: {connectStatus}.");
                                shouldRetry = false;
                                break;
                        }

                        if (shouldRetry)
                        {
                            // If the count started at 3, the third locked-by-other answer throws
                            // instead of waiting AemRetainDelay again.
                            retainCount--;
                            if (retainCount == 0)
                            {
                                throw new SetConnectionException();
                            }

                            Task.Delay(RetainableAecpLockableMessage.AemRetainDelay).Wait();
                        }

                        // A non-success status returned here is converted by OldResult into an
                        // exception, which the enclosing retry helper receives.
                        return connectStatus;
                    });

                    if (result != AecpCommandResult.AecpStatusSuccess)
                    {
                        OldResult(result);
                    }
                });
            }
            else
            {
                // 2 different controllers => May use the other avbInterfaceIndex
                _logger.Warn("2 different controllers - May use the other avbInterfaceIndex");
                // Takes the first local network interface whose AVB interface index differs from
                // the listener's.
                anInterface = OnlineStateManager.NetworkInterfacesDataStore.GetNetworkInterfaces().FirstOrDefault(m => m.AvbInterfaceIndex != listenerAvbInterfaceIndex);

                if (anInterface != null)
                {
                    var otherAvbInterface = anInterface.AvbInterfaceIndex;

                    // Connects through that other interface using WithRetriesShortEx. A
                    // non-success status becomes an exception through OldResult.
                    WithRetriesShortEx(
                        true,
                        () =>
                        {
                            GetSyncedAvdeccController(listenerEntityId, controller =>
                            {
                                var biscoResult = controller.ConnectStreamWithStatus(talkerEntityId, talkerStreamIndex, listenerEntityId, listenerStreamIndex, otherAvbInterface, 4000);
                                if (biscoResult != AecpCommandResult.AecpStatusSuccess)
                                {
                                    OldResult(biscoResult);
                                }
                            });
                        });
                }
                else
                {
                    // Without another interface, no connect is attempted, and the method returns
                    // after only logging.
                    _logger.Error("No other avbInterface found");
                }
            }
        }

        // ReSharper disable once InconsistentNaming
        public void OldResult(AecpCommandResult result)
        {
            // LockedByOther and TalkerDestMacFail throw with the "Failed with retain" text. Any
            // other non-success status throws with "Unable to connect stream.", and success
            // returns silently.
            if (result is AecpCommandResult.AecpStatusLockedByOther or AecpCommandResult.AecpStatusTalkerDestMacFail)
            {
                throw new AecpCommandResultException(result, "Failed with retain");
            }
            else if (result != AecpCommandResult.AecpStatusSuccess)
            {
                throw new AecpCommandResultException(result, "Unable to connect stream.");
            }
        }

        #endregion
    }
}
