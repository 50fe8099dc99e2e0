/*
 * Presents a list of AVDECC entity controllers, held in _controllers, to callers as if they were
 * one controller. Most commands go to every controller in list order, and each call is awaited
 * before the next one starts. Connection commands instead go once through
 * connectionCommandHandler. Read queries ask only controllers whose IsOfflineDevice is false and
 * merge what they return: GenericEntityId keeps one entity instance, and sets hold listeners,
 * talkers and connections. Clock-domain queries use a single controller from GetOnlineController,
 * which polls under the static _lockObject that AddController, RemoveController and Dispose also
 * take. Listener configuration, channel mappings and address-region calls use shared data stores
 * instead of the controllers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using ControllerService.Internal;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;
using NLog;
using TaskCreationOptions = System.Threading.Tasks.TaskCreationOptions;

namespace ControllerService
{
    public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController, IRedundantControllerOnlineStateManager, IAvdeccEntitiesDataStore, IPendingOperationDataStore
    {
        /// <summary>
        /// Because of "new", this Reset runs only when called through this class or an interface it
        /// maps to, not through a base-class reference. It resets every controller, offline ones
        /// included, and does not call base.Reset.
        /// </summary>
        public new void Reset()
        {
            // With no ExtLogger set, the null-conditional call skips logging and the reset still
            // runs.
            this.ExtLogger?.RecordFunctionInformation();
            // The loop is synchronous, so an exception from one controller's Reset leaves the
            // later controllers in the list unreset.
            foreach (var controller in this._controllers)
            {
                controller.Reset();
            }
        }

        /// <summary>
        /// This coordinator always reports itself as the datastore owner.
        /// </summary>
        public bool IsDatastoreOwner => true;

        /// <summary>
        /// Redundancy means more than one controller is registered, whether or not those
        /// controllers are online.
        /// </summary>
        public bool IsRedundancyEnabled => this._controllers.Count > 1;

        /// <summary>
        /// Commands are sent to each controller in turn, awaiting each one. If one controller
        /// throws, the later ones in the list do not receive the command.
        /// </summary>
        public async Task ResetNetworkInterface(ulong entityId)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId);
            foreach (var controller in this._controllers)
            {
                await controller.ResetNetworkInterface(entityId);
            }
        }

        /// <summary>
        /// The returned Task carries no value, so any Milan info a controller obtains is not
        /// returned through this method.
        /// </summary>
        public async Task GetMilanInfo(ulong entityId)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId);
            foreach (var controller in this._controllers)
            {
                await controller.GetMilanInfo(entityId);
            }
        }

        /// <summary>
        /// Each controller is asked in turn to lock the same entityId. With two controllers, two
        /// lock requests are made for one entity.
        /// </summary>
        public async Task LockEntity(ulong entityId)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId);
            foreach (var controller in this._controllers)
            {
                await controller.LockEntity(entityId);
            }
        }

        /// <summary>
        /// Unlock follows the same list order as LockEntity, one controller after another.
        /// </summary>
        public async Task UnlockEntity(ulong entityId)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId);
            foreach (var controller in this._controllers)
            {
                await controller.UnlockEntity(entityId);
            }
        }

        /// <summary>
        /// Like Reset, this hides a base member with "new". The streamId and val go to every
        /// controller unchanged, and nothing here checks their range.
        /// </summary>
        public new void SetAAFDelayMeasurementIntervalIEEE1722_2016_6_5_3_2_1(ulong streamId, uint val)
        {
            this.ExtLogger?.RecordFunctionInformation(streamId, val);
            foreach (var controller in this._controllers)
            {
                controller.SetAAFDelayMeasurementIntervalIEEE1722_2016_6_5_3_2_1(streamId, val);
            }
        }

        /// <summary>
        /// The interval has no entity or stream argument, so each controller receives the same
        /// global value. The loop is synchronous and stops at the first exception.
        /// </summary>
        public new void SetAVTPFlowPollingIntervalIEEE1722_2016_6_5_3_3_1(uint val)
        {
            this.ExtLogger?.RecordFunctionInformation(val);
            foreach (var controller in this._controllers)
            {
                controller.SetAVTPFlowPollingIntervalIEEE1722_2016_6_5_3_3_1(val);
            }
        }

        /// <summary>
        /// The same clockDomainIndex goes to each controller, and no ushort.MaxValue expansion is
        /// done here.
        /// </summary>
        public async Task GetMediaClockReferenceInfo(ulong entityId, ushort clockDomainIndex)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId, clockDomainIndex);
            foreach (var controller in this._controllers)
            {
                await controller.GetMediaClockReferenceInfo(entityId, clockDomainIndex);
            }
        }

        /// <summary>
        /// Connection commands go through connectionCommandHandler once, instead of looping over
        /// the controllers here.
        /// </summary>
        public async Task StopConnectionTXCommand(ulong talkerEntityId, ushort talkerStreamIndex)
        {
            this.ExtLogger?.RecordFunctionInformation(talkerEntityId, talkerStreamIndex);
            // The handler is awaited once, so it decides which controllers take part in the
            // connection command.
            await this.connectionCommandHandler.StopConnectionTXCommand(talkerEntityId, talkerStreamIndex);
        }

        public async Task StartConnectionTXCommand(ulong talkerEntityId, ushort talkerStreamIndex)
        {
            this.ExtLogger?.RecordFunctionInformation(talkerEntityId, talkerStreamIndex);
            // Same single delegation as StopConnectionTXCommand. A failure from the handler
            // reaches the caller through the awaited Task.
            await this.connectionCommandHandler.StartConnectionTXCommand(talkerEntityId, talkerStreamIndex);
        }

        /// <summary>
        /// Unlike GetTalkerStreamState, there is no ushort.MaxValue expansion here: the index
        /// reaches the controllers exactly as given, MaxValue included.
        /// </summary>
        public async Task GetTalkerStreamStateEntity(ulong entityId, ushort streamIndex)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId, streamIndex);
            foreach (var controller in this._controllers)
            {
                await controller.GetTalkerStreamState(entityId, streamIndex);
            }
        }

        /// <summary>
        /// Listener counterpart of GetTalkerStreamStateEntity, also without the all-streams
        /// expansion.
        /// </summary>
        public async Task GetListenerStreamStateEntity(ulong entityId, ushort streamIndex)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId, streamIndex);
            foreach (var controller in this._controllers)
            {
                await controller.GetListenerStreamState(entityId, streamIndex);
            }
        }

        public async Task ConnectStreamCommand(ulong talkerEntityId, ushort talkerStreamIndex, ulong listenerEntityId, ushort listenerStreamIndex)
        {
            this.ExtLogger?.RecordFunctionInformation(talkerEntityId, talkerStreamIndex, listenerEntityId, listenerStreamIndex);
            // All four ids are passed to the handler unchanged. No controller loop runs in this
            // class for connect.
            await this.connectionCommandHandler.ConnectStreamCommand(talkerEntityId, talkerStreamIndex, listenerEntityId, listenerStreamIndex);
        }

        public async Task DisconnectStreamCommand(ulong talkerEntityId, ushort talkerStreamIndex, ulong listenerEntityId, ushort listenerStreamIndex)
        {
            this.ExtLogger?.RecordFunctionInformation(talkerEntityId, talkerStreamIndex, listenerEntityId, listenerStreamIndex);
            // Disconnect takes the same single path through connectionCommandHandler as
            // ConnectStreamCommand.
            await this.connectionCommandHandler.DisconnectStreamCommand(talkerEntityId, talkerStreamIndex, listenerEntityId, listenerStreamIndex);
        }

        public async Task GetTalkerConnectionInfo(ulong talkerEntityId, ushort talkerStreamIndex)
        {
            this.ExtLogger?.RecordFunctionInformation(talkerEntityId, talkerStreamIndex);
            // Connection info queries are also left to the handler, not sent to each controller
            // here.
            await this.connectionCommandHandler.GetTalkerConnectionInfo(talkerEntityId, talkerStreamIndex);
        }

        public async Task GetListenerConnectionInfo(ulong listenerEntityId, ushort listenerStreamIndex)
        {
            this.ExtLogger?.RecordFunctionInformation(listenerEntityId, listenerStreamIndex);
            // Listener-side counterpart of GetTalkerConnectionInfo, delegated once.
            await this.connectionCommandHandler.GetListenerConnectionInfo(listenerEntityId, listenerStreamIndex);
        }

        /// <summary>
        /// ushort.MaxValue for the stream index means every talker stream the entity knows; each
        /// stream index is then sent to every controller. In that case GetEntity throws when no
        /// controller is online.
        /// </summary>
        public async Task GetTalkerStreamInfo(ulong talkerEntityId, ushort talkerStreamIndex)
        {
            // Example: with an entity whose TalkerStreamIds keys are 0 and 1 and two controllers
            // c1 and c2, the calls run in the order (0,c1), (0,c2), (1,c1), (1,c2). The stream
            // loop is the outer one.
            if (ushort.MaxValue == talkerStreamIndex)
            {
                // The index list comes from the single entity instance GetEntity picks, not from a
                // union over controllers, and only the dictionary keys are used.
                foreach (var talkerStreamId in this.GetEntity(talkerEntityId).TalkerStreamIds)
                {
                    // Logging is done once per expanded index, so the log shows each concrete
                    // index instead of ushort.MaxValue.
                    this.ExtLogger?.RecordFunctionInformation(talkerEntityId, talkerStreamId.Key);

                    foreach (var controller in this._controllers)
                    {
                        await controller.GetTalkerStreamInfo(talkerEntityId, talkerStreamId.Key);
                    }
                }
            }
            else
            {
                // A specific index is logged and sent to every controller without checking whether
                // the entity has such a stream.
                this.ExtLogger?.RecordFunctionInformation(talkerEntityId, talkerStreamIndex);

                foreach (var controller in this._controllers)
                {
                    await controller.GetTalkerStreamInfo(talkerEntityId, talkerStreamIndex);
                }
            }
        }

        /// <summary>
        /// ushort.MaxValue selects all listener streams of the entity, resolved through the merged
        /// GetEntity.
        /// </summary>
        public async Task GetListenerStreamInfo(ulong listenerEntityId, ushort listenerStreamIndex)
        {
            // The ushort.MaxValue check comes before any logging, so the all-streams request is
            // logged per stream and not as one call.
            if (ushort.MaxValue == listenerStreamIndex)
            {
                // ListenerStreamIds is read from the entity GetEntity picks. A stream index that
                // only another controller's copy knows is not included.
                foreach (var listenerStreamId in this.GetEntity(listenerEntityId).ListenerStreamIds)
                {
                    this.ExtLogger?.RecordFunctionInformation(listenerEntityId, listenerStreamId.Key);

                    foreach (var controller in this._controllers)
                    {
                        await controller.GetListenerStreamInfo(listenerEntityId, listenerStreamId.Key);
                    }
                }
            }
            else
            {
                // Single-index path: one log entry, then one awaited call per controller in list
                // order.
                this.ExtLogger?.RecordFunctionInformation(listenerEntityId, listenerStreamIndex);

                foreach (var controller in this._controllers)
                {
                    await controller.GetListenerStreamInfo(listenerEntityId, listenerStreamIndex);
                }
            }
        }

        /// <summary>
        /// ushort.MaxValue expands to every listener stream index of the entity, as in
        /// GetListenerStreamInfo.
        /// </summary>
        public async Task GetListenerStreamState(ulong entityId, ushort streamIndex)
        {
            // Same expansion rule as GetListenerStreamInfo, but each controller is asked for
            // stream state rather than stream info.
            if (ushort.MaxValue == streamIndex)
            {
                // GetEntity throws when no controller is online, so the all-streams form fails
                // before any controller call is made.
                foreach (var listenerStreamId in this.GetEntity(entityId).ListenerStreamIds)
                {
                    this.ExtLogger?.RecordFunctionInformation(entityId, listenerStreamId.Key);

                    foreach (var controller in this._controllers)
                    {
                        await controller.GetListenerStreamState(entityId, listenerStreamId.Key);
                    }
                }
            }
            else
            {
                // Explicit index path: the index goes to every controller as given.
                this.ExtLogger?.RecordFunctionInformation(entityId, streamIndex);

                foreach (var controller in this._controllers)
                {
                    await controller.GetListenerStreamState(entityId, streamIndex);
                }
            }
        }

        /// <summary>
        /// ushort.MaxValue expands to every talker stream index of the entity.
        /// </summary>
        public async Task GetTalkerStreamState(ulong entityId, ushort streamIndex)
        {
            // With an entity that has no talker streams, the expansion loop runs zero times and no
            // controller is called.
            if(ushort.MaxValue == streamIndex)
            {
                foreach (var talkerStreamId in this.GetEntity(entityId).TalkerStreamIds)
                {
                    this.ExtLogger?.RecordFunctionInformation(entityId, talkerStreamId.Key);

                    foreach (var controller in this._controllers)
                    {
                        // Awaited per controller inside the per-stream loop, so one stream
                        // finishes on all controllers before the next stream starts.
                        await controller.GetTalkerStreamState(entityId, talkerStreamId.Key);
                    }
                }
            }
            else
            {
                // Explicit index path, mirroring the listener version.
                this.ExtLogger?.RecordFunctionInformation(entityId, streamIndex);

                foreach (var controller in this._controllers)
                {
                    await controller.GetTalkerStreamState(entityId, streamIndex);
                }
            }
        }

        /// <summary>
        /// The same Guid goes to every controller. This method does not check whether each
        /// controller knows that output port.
        /// </summary>
        public async Task SetMediaClockMappingInfo(ulong entityId, ushort clockDomainIndex, Guid shallowCopiedMediaClockOutputPortGuid)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId, clockDomainIndex, shallowCopiedMediaClockOutputPortGuid);
            foreach (var controller in this._controllers)
            {
                await controller.SetMediaClockMappingInfo(entityId, clockDomainIndex, shallowCopiedMediaClockOutputPortGuid);
            }
        }

        /// <summary>
        /// This overload passes the abbreviation flag through. The two-argument overload below
        /// omits it and calls the controllers' matching overload.
        /// </summary>
        public async Task GetMediaClockMappingInfo(ulong entityId, ushort clockDomainIndex, bool abbreviation)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId, clockDomainIndex, abbreviation);
            foreach (var controller in this._controllers)
            {
                await controller.GetMediaClockMappingInfo(entityId, clockDomainIndex, abbreviation);
            }
        }

        /// <summary>
        /// This overload has no abbreviation argument. Each controller's own two-argument overload
        /// decides the behaviour.
        /// </summary>
        public async Task GetMediaClockMappingInfo(ulong entityId, ushort clockDomainIndex)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId, clockDomainIndex);
            foreach (var controller in this._controllers)
            {
                await controller.GetMediaClockMappingInfo(entityId, clockDomainIndex);
            }
        }

        /// <summary>
        /// The same byte array reference goes to every controller in turn.
        /// </summary>
        public async Task SetControlValues(ulong entityId, byte[] values)
        {
            // Only entityId is logged here; the control values themselves are not recorded.
            this.ExtLogger?.RecordFunctionInformation(entityId);
            foreach (var controller in this._controllers)
            {
                await controller.SetControlValues(entityId, values);
            }
        }

        /// <summary>
        /// Values are not returned to the caller; the Task completes once every controller's call
        /// has completed.
        /// </summary>
        public async Task GetControlValues(ulong entityId)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId);
            foreach (var controller in this._controllers)
            {
                await controller.GetControlValues(entityId);
            }
        }

        /// <summary>
        /// Same per-controller, awaited-in-order pattern as GetControlValues.
        /// </summary>
        public async Task GetSensorValues(ulong entityId)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId);
            foreach (var controller in this._controllers)
            {
                await controller.GetSensorValues(entityId);
            }
        }

        /// <summary>
        /// Each controller is asked for the control values of the entity's current configuration,
        /// one controller after another.
        /// </summary>
        public async Task GetControlValuesCurrentConfiguration(ulong entityId)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId);
            foreach (var controller in this._controllers)
            {
                await controller.GetControlValuesCurrentConfiguration(entityId);
            }
        }

        /// <summary>
        /// The payload and addressLength are passed unchanged. Unlike SetControlValues, the payload
        /// is included in the log call.
        /// </summary>
        public async Task StartOperationSetControl(ulong entityId, byte[] setControlCommandPayload, uint addressLength)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId, setControlCommandPayload, addressLength);
            foreach (var controller in this._controllers)
            {
                await controller.StartOperationSetControl(entityId, setControlCommandPayload, addressLength);
            }
        }

        public async Task ClearAllTalkerRegisteredStations(ulong talkerEntityId, ushort talkerStreamIndex)
        {
            this.ExtLogger?.RecordFunctionInformation(talkerEntityId, talkerStreamIndex);
            // Clearing registered stations counts as a connection command, so it goes through the
            // handler once rather than through each controller.
            await this.connectionCommandHandler.ClearAllTalkerRegisteredStations(talkerEntityId, talkerStreamIndex);
        }

        /// <summary>
        /// Counterpart of StartOperationSetControl with a get payload. Each controller starts its
        /// own operation.
        /// </summary>
        public async Task StartOperationGetControl(ulong entityId, byte[] getControlCommandPayload, uint addressLength)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId, getControlCommandPayload, addressLength);
            foreach (var controller in this._controllers)
            {
                await controller.StartOperationGetControl(entityId, getControlCommandPayload, addressLength);
            }
        }

        /// <summary>
        /// type and index are plain ints forwarded as received. Any range checking is left to the
        /// controllers.
        /// </summary>
        public async Task GetSignalInfo(ulong entityId, int type, int index)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId, type, index);
            foreach (var controller in this._controllers)
            {
                await controller.GetSignalInfo(entityId, type, index);
            }
        }

        /// <summary>
        /// This takes no entity argument, so each controller chooses which entities it applies the
        /// clock source to.
        /// </summary>
        public async Task SetClockSourceFromClockGeneratorEntity()
        {
            this.ExtLogger?.RecordFunctionInformation();
            foreach (var controller in this._controllers)
            {
                await controller.SetClockSourceFromClockGeneratorEntity();
            }
        }

        /// <summary>
        /// Same argument-free form as SetClockSourceFromClockGeneratorEntity, with the stream input
        /// port as the source.
        /// </summary>
        public async Task SetClockSourceFromStreamInputPort()
        {
            this.ExtLogger?.RecordFunctionInformation();
            foreach (var controller in this._controllers)
            {
                await controller.SetClockSourceFromStreamInputPort();
            }
        }

        /// <summary>
        /// Same form again, with the external input port as the source.
        /// </summary>
        public async Task SetClockSourceFromExternalInputPort()
        {
            this.ExtLogger?.RecordFunctionInformation();
            foreach (var controller in this._controllers)
            {
                await controller.SetClockSourceFromExternalInputPort();
            }
        }

        /// <summary>
        /// desc_type and desc_index are forwarded as ints without conversion.
        /// </summary>
        public async Task SetClockSource(ulong entityId, int desc_type, int desc_index)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId, desc_type, desc_index);
            foreach (var controller in this._controllers)
            {
                await controller.SetClockSource(entityId, desc_type, desc_index);
            }
        }

        /// <summary>
        /// stream_format is passed as a raw ulong to every controller.
        /// </summary>
        public async Task SetStreamInputFormat(ulong entityId, int desc_type, int desc_index, ulong stream_format)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId, desc_type, desc_index, stream_format);
            foreach (var controller in this._controllers)
            {
                await controller.SetStreamInputFormat(entityId, desc_type, desc_index, stream_format);
            }
        }

        /// <summary>
        /// Counters are requested from each controller, but none are returned through this method.
        /// </summary>
        public async Task GetEntityCounters(ulong entityId)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId);
            foreach (var controller in this._controllers)
            {
                await controller.GetEntityCounters(entityId);
            }
        }

        /// <summary>
        /// The same responsePayload object and removeFromQueue flag go to every controller in
        /// order.
        /// </summary>
        public async Task DequeueAecpResponse(ulong entityId, ResponsePayloadDto responsePayload, bool removeFromQueue)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId, responsePayload, removeFromQueue);
            foreach (var controller in this._controllers)
            {
                await controller.DequeueAecpResponse(entityId, responsePayload, removeFromQueue);
            }
        }

        /// <summary>
        /// Same per-controller pattern as GetMilanInfo, for the features flags.
        /// </summary>
        public async Task GetMilanInfoFeaturesFlags(ulong entityId)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId);
            foreach (var controller in this._controllers)
            {
                await controller.GetMilanInfoFeaturesFlags(entityId);
            }
        }

        /// <summary>
        /// Each controller is asked in turn to update the same entity with the same image bytes,
        /// one after another.
        /// </summary>
        public async Task UpdateFirmware(ulong entityId, byte[] data, FirmwareOptions options)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId, data, options);
            foreach (var controller in this._controllers)
            {
                await controller.UpdateFirmware(entityId, data, options);
            }
        }

        /// <summary>
        /// Overload taking a file path. The path string is handed to each controller, which reads
        /// the image itself.
        /// </summary>
        public async Task UpdateFirmware(ulong entityId, string firmwareImageFilePath, FirmwareOptions options)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId, firmwareImageFilePath, options);
            foreach (var controller in this._controllers)
            {
                await controller.UpdateFirmware(entityId, firmwareImageFilePath, options);
            }
        }

        /// <summary>
        /// Dynamic info is requested through every controller, awaited in list order.
        /// </summary>
        public async Task GetDeviceDynamicInfo(ulong entityId)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId);
            foreach (var controller in this._controllers)
            {
                await controller.GetDeviceDynamicInfo(entityId);
            }
        }

        /// <summary>
        /// Returns the statistics from the first entity, in any online controller, that has an
        /// entry for controlledEntityId. Returns 0 when none has one, so 0 also means not found.
        /// </summary>
        public async Task<uint> GetRedundancyPartnerDeviceDynamicInfoGeneralStatistics(ulong controlledEntityId)
        {
            this.ExtLogger?.RecordFunctionInformation(controlledEntityId);
            foreach (var controller in this._controllers)
            {
                // Offline controllers are skipped entirely, so their stored statistics are never
                // consulted.
                if (!controller.IsOfflineDevice)
                {
                    // Entities are scanned in the order GetAllEntities returns them, and the first
                    // match ends the search.
                    foreach (var entity in controller.GetAllEntities())
                    {
                        // The lookup uses controlledEntityId as a key into each entity's
                        // DeviceDynamicInfoStatistics, not the entity's own id. This lets another
                        // entity's stored statistics answer for it.
                        if (!entity.DeviceDynamicInfoStatistics.ContainsKey(controlledEntityId))
                        {
                            continue;
                        }

                        // controlledEntityId is passed again to GetGeneralStatistics. The method
                        // contains no await, so it runs synchronously and its Task is already
                        // complete when it returns.
                        return entity.DeviceDynamicInfoStatistics[controlledEntityId].GetGeneralStatistics(controlledEntityId);
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// The ClockSource value is passed to each controller unchanged.
        /// </summary>
        public async Task SetClockSourceFromClockDomain(ulong entityId, ClockSource clockSource)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId, clockSource);
            foreach (var controller in this._controllers)
            {
                await controller.SetClockSourceFromClockDomain(entityId, clockSource);
            }
        }

        /// <summary>
        /// Aggregate without a seed throws when _controllers is empty; with one controller that
        /// controller's text is returned unchanged.
        /// </summary>
        public string GetRedundancyControllerInformation()
        {
            this.ExtLogger?.RecordFunctionInformation();
            // Example: two controllers returning "A" and "B" give "A\nB". ToList runs every
            // controller call before the join starts.
            return this._controllers.Select(x => x.GetRedundancyControllerInformation()).ToList().Aggregate((a, b) => a + "\n" + b);
        }

        /// <summary>
        /// The shared connection and static stores are cleared before each controller clears its
        /// own configuration.
        /// </summary>
        public void ClearConfiguration()
        {
            this.ExtLogger?.RecordFunctionInformation();
            // The connection store is cleared first and the static store second, and both are
            // cleared before any controller.
            this.connectionsInternalDataStore.ClearConnections();
            this.staticDataStore.ClearConfiguration();
            foreach (var controller in this._controllers)
            {
                // The loop is synchronous, so an exception from one controller leaves the later
                // controllers' configuration in place.
                controller.ClearConfiguration();
            }
        }
        /// <summary>
        /// Mutations take the static _lockObject, which is shared across all instances of this
        /// class, not held per instance.
        /// </summary>
        public void AddController(IAvdeccEntitiesController controller)
        {
            this.ExtLogger?.RecordFunctionInformation();
            lock (RedundantAvdeccEntitiesController._lockObject)
            {
                // The add happens inside the lock, so GetOnlineController never sees the list
                // while it is being changed.
                this._controllers.Add(controller);

                // The count is logged while the lock is still held, so it reflects this add.
                this.ExtLogger?.RecordFunctionInformation($"Count of controllers = {this._controllers.Count}");
            }
        }

        public void RemoveController(IAvdeccEntitiesController controller)
        {
            this.ExtLogger?.RecordFunctionInformation();
            lock (RedundantAvdeccEntitiesController._lockObject)
            {
                // Removing inside the lock keeps GetOnlineController and Dispose from iterating
                // the list while it changes.
                this._controllers.Remove(controller);

                this.ExtLogger?.RecordFunctionInformation($"Count of controllers = {this._controllers.Count}");
            }
        }

        /// <summary>
        /// Asks every online controller for the entity and keeps one instance per GenericEntityId;
        /// when several controllers return the entity, the first one added wins, which follows the
        /// order of _controllers.
        /// </summary>
        public new IAvdeccEntity GetEntity(ulong key)
        {
            // The dictionary is keyed by GenericEntityId, not by the key argument, so copies from
            // different controllers collapse only when they report the same GenericEntityId.
            var entities = new Dictionary<ulong, IAvdeccEntity>();

            foreach (var controller in this._controllers)
            {
                if (!controller.IsOfflineDevice)
                {
                    // Unlike GetEntityOrNull, the result is used without a null check, so this
                    // relies on controller.GetEntity returning an entity or throwing.
                    var avdeccEntity = controller.GetEntity(key);
                    
                    // TryAdd leaves an existing entry in place, which is why the earliest
                    // controller's instance is kept.
                    entities.TryAdd(avdeccEntity.GenericEntityId, avdeccEntity);
                }
            }

            // Empty when no controller is online, including when the list holds only offline
            // controllers. Callers see the exception rather than null.
            if (!entities.Any())
            {
                this.ExtLogger?.RecordFunctionInformation($"No available controllers to get the entity {key}");
                
                // The status code is attached so callers can tell this case apart from other
                // failures.
                throw new AvdeccControllerServiceFailedForComplexNonRecoverableReasonException($"Can't get the entity {key} because no controller managing it is available",
                    (int)Status.ControllerServicePostMaxRetryGetEntity);
            }
            else
            {
                // Returns one instance; no fields are combined from the different controllers'
                // copies.
                return entities.Values.First();
            }
        }

        /// <summary>
        /// Same merge as GetEntity, but controllers that do not know the key are skipped, and null
        /// is returned when no online controller has the entity.
        /// </summary>
        public IAvdeccEntity? GetEntityOrNull(ulong key)
        {
            // Same keying as GetEntity, so copies sharing a GenericEntityId count once.
            var entities = new Dictionary<ulong, IAvdeccEntity>();

            foreach (var controller in this._controllers)
            {
                if (!controller.IsOfflineDevice)
                {
                    // Logs this object's hash, the controller's hash and its IsAvailable value for
                    // each online controller queried. IsOfflineDevice, not IsAvailable, decides
                    // whether it is queried.
                    this.ExtLogger?.RecordFunctionInformation($"{GetHashCode()} : {controller.GetHashCode()} : {controller.IsAvailable}");

                    var avdeccEntity = controller.GetEntityOrNull(key);

                    // A null from one controller is skipped, and the loop goes on to the next
                    // controller.
                    if (avdeccEntity is not null)
                    {
                        entities.TryAdd(avdeccEntity.GenericEntityId, avdeccEntity);
                    }
                }
            }


            // Unlike GetEntity, an empty result is logged and returned as null instead of
            // throwing.
            if (entities.Any())
            {
                return entities.Values.First();
            }
            else
            {
                this.ExtLogger?.RecordFunctionInformation($"No available controllers to get the entity {key}");

                return null;
            }

        }

        /// <summary>
        /// True if at least one online controller reports the entity. Offline controllers are
        /// ignored, so the result is false when all controllers are offline.
        /// </summary>
        public bool ContainsEntity(ulong key)
        {
            // ret starts false, so an empty controller list or an all-offline list gives false.
            bool ret = false;
            foreach (var controller in this._controllers)
            {
                if (!controller.IsOfflineDevice)
                {
                    // The controller call comes before "|| ret", so every online controller is
                    // still asked after an earlier one has already answered true.
                    ret = controller.ContainsEntity(key) || ret;
                }
            }

            // Only the negative result is logged.
            if (ret == false)
            {
                this.ExtLogger?.RecordFunctionInformation($"No available controllers to check the entity{key}");
            }
            return ret;
        }

        /// <summary>
        /// Listener ids are merged into a set, so a listener reported by several online controllers
        /// appears once.
        /// </summary>
        public ICollection<ulong> GetConnectingListeners(ulong talkerEntityId)
        {
            // A HashSet is used so the result has no repeated ids even with several controllers.
            var connectingListeners = new HashSet<ulong>();
            foreach (var controller in this._controllers)
            {
                if (!controller.IsOfflineDevice)
                {
                    var connectingListenersFromSingleController = controller.GetConnectingListeners(talkerEntityId);

                    foreach (var c in connectingListenersFromSingleController)
                    {
                        // Add ignores an id already in the set, for example when two controllers
                        // report the same listener.
                        connectingListeners.Add(c);
                    }
                }
            }

            return connectingListeners;
        }

        /// <summary>
        /// Tuples compare by value, so the same talker and stream index from several controllers
        /// collapse into one entry.
        /// </summary>
        public ICollection<(ulong TalkerEntityId, ushort TalkerStreamIndex)> GetConnectedTalkers(ulong listenerEntityId, ushort listenerStreamId)
        {
            // Named tuple elements do not affect equality; only the two values are compared.
            var connectedTalkers = new HashSet<(ulong TalkerEntityId, ushort TalkerStreamIndex)>();
            foreach (var controller in this._controllers)
            {
                if (!controller.IsOfflineDevice)
                {
                    var connectedTalkersFromSingleController = controller.GetConnectedTalkers(listenerEntityId, listenerStreamId);

                    foreach (var c in connectedTalkersFromSingleController)
                    {
                        connectedTalkers.Add(c);
                    }
                }
            }

            return connectedTalkers;
        }

        /// <summary>
        /// The region removal goes straight to the shared staticDataStore. No controller is
        /// involved.
        /// </summary>
        public void RmAddressRegion(ulong entityId, ulong address, ulong length, ControllerServiceModel.Responses.AvdeccMessaging.AemCommandStatus status)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId, address, length, status);

            this.staticDataStore.RmAddressRegion(entityId, address, length, status);
        }

        /// <summary>
        /// Also served only by staticDataStore, with every argument passed through.
        /// </summary>
        public void GetMemoryObjectLocation(ulong entityId, ulong address, ulong length, ushort operationId, ControllerServiceModel.Responses.AvdeccMessaging.AemCommandStatus status, ControllerServiceModel.Datastore.Model.IOperation operation)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId, address, length, operationId, status, operation);

            this.staticDataStore.GetMemoryObjectLocation(entityId, address, length, operationId, status, operation);
        }

        #region IConnectionsDataStore ---------------------------------------------

        /// <summary>
        /// The set removes duplicates only as far as IAvdeccConnection equality allows; controllers
        /// returning separate but equal-looking instances may still produce duplicates.
        /// </summary>
        public ICollection<IAvdeccConnection> GetTalkerConnections(ulong talkerEntityId)
        {
            // The merged set is built from online controllers only, so connections known only to
            // offline controllers are left out.
            var talkerConnections = new HashSet<IAvdeccConnection>();
            foreach (var controller in this._controllers)
            {
                if (!controller.IsOfflineDevice)
                {
                    // Logs this object's hash, the controller's hash and IsAvailable for each
                    // controller whose connections are read.
                    this.ExtLogger?.RecordFunctionInformation(GetHashCode(), controller.GetHashCode(), controller.IsAvailable);

                    var talkerConnectionsOfSingleController = controller.GetTalkerConnections(talkerEntityId);

                    foreach (var connection in talkerConnectionsOfSingleController)
                    {
                        talkerConnections.Add(connection);
                    }
                }
            }

            return talkerConnections;
        }

        public ControllerServiceModel.Datastore.Model.TalkerConfiguration GetTalkerConfiguration(ulong entityId)
        {
            // Defaults to no caller detail and callerDetailForced false. Apart from those two
            // values, the result is built the same way as by the three-argument overload.
            return this.GetTalkerConfiguration(entityId, null, false);
        }

        /// <summary>
        /// Connections are merged from online controllers, while channel mappings come from the
        /// single _channelMappingsDataStore.
        /// </summary>
        public ControllerServiceModel.Datastore.Model.TalkerConfiguration GetTalkerConfiguration(ulong entityId, CallerDetail? callerDetail, bool callerDetailForced)
        {
            this.ExtLogger?.RecordFunctionInformation(GetHashCode(), entityId, callerDetail, callerDetailForced);

            // The merged GetTalkerConnections is used, so the same offline filtering and set
            // merging apply here.
            var connections = this.GetTalkerConnections(entityId);

            // Builds a log line like "Number of connections = 2; A:0 -> B:1C:0 -> D:3"; no
            // separator is added between entries.
            string logString = connections.Aggregate("Number of connections = " + connections.Count() + "; ", (current, avdeccConnection) => current + $"{avdeccConnection.TalkerStreamId.EntityIdStr}:{avdeccConnection.TalkerStreamId.StreamIndex} " +
                                                                                                                                                                                                      $"-> {avdeccConnection.ListenerStreamId.EntityIdStr}:{avdeccConnection.ListenerStreamId.StreamIndex}");

            // The summary string is built in full even when ExtLogger is null.
            this.ExtLogger?.RecordFunctionInformation(this.GetHashCode(), logString);

            // Output mappings are read for the talker side; the listener overloads read input
            // mappings instead.
            var channelMappings = this._channelMappingsDataStore.GetOutputMappingsForEntity(entityId);

            // Copying into a HashSet collapses mappings that compare equal under ChannelMapping's
            // own equality.
            return new ControllerServiceModel.Datastore.Model.TalkerConfiguration(connections, new HashSet<ChannelMapping>(channelMappings));
        }

        /// <summary>
        /// Listener connections come from _connectionsDataStore, not from the controllers, which
        /// differs from the talker side.
        /// </summary>
        public ListenerConfiguration GetListenerConfiguration(ulong entityId)
        {
            // This overload copies the connections into a new List and writes no log entry, unlike
            // the overload with callerDetail.
            var connections = new List<IAvdeccConnection>(this._connectionsDataStore.GetListenerConnections(entityId));

            var channelMappings = this._channelMappingsDataStore.GetInputMappingsForEntity(entityId);

            return new ListenerConfiguration(connections, new HashSet<ChannelMapping>(channelMappings));
        }

        public ListenerConfiguration GetListenerConfiguration(ulong entityId, CallerDetail? callerDetail)
        {
            this.ExtLogger?.RecordFunctionInformation(GetHashCode(), entityId, callerDetail);

            // Here the store's collection is passed on directly, without the List copy the other
            // overload makes.
            var connections = this._connectionsDataStore.GetListenerConnections(entityId);

            // Same log format as the talker configuration, but the count comes from the Count
            // property instead of LINQ Count().
            string logString = connections.Aggregate("Number of connections = " + connections.Count + "; ", (current, avdeccConnection) => current + $"{avdeccConnection.TalkerStreamId.EntityIdStr}:{avdeccConnection.TalkerStreamId.StreamIndex} " +
                                                                                                                                                                                                                              $"-> {avdeccConnection.ListenerStreamId.EntityIdStr}:{avdeccConnection.ListenerStreamId.StreamIndex}");

            this.ExtLogger?.RecordFunctionInformation(this.GetHashCode(), logString);

            // Input mappings for the entity come from the shared channel mapping store, as in the
            // other overload.
            var channelMappings = this._channelMappingsDataStore.GetInputMappingsForEntity(entityId);

            return new ListenerConfiguration(connections, new HashSet<ChannelMapping>(channelMappings));
        }

        #endregion IConnectionsDataStore

        #region IClockDomainDataStore
        /// <summary>
        /// Clock queries are answered by a single online controller rather than merged, and they
        /// may block while GetOnlineController waits for one to come online.
        /// </summary>
        public ulong GetClockSourceIndexForDomain(ulong entityId, ushort clockDomainIndex)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId, clockDomainIndex);
            // GetOnlineController is called on each query, so successive queries may be answered
            // by different controllers if online states change.
            return this.GetOnlineController().GetClockSourceIndexForDomain(entityId, clockDomainIndex);
        }

        public ushort GetClockDomainIndex(ulong entityId)
        {
            this.ExtLogger?.RecordFunctionInformation(entityId);
            // Same single-controller path as GetClockSourceIndexForDomain, including the possible
            // wait of about 110 s.
            return this.GetOnlineController().GetClockDomainIndex(entityId);
        }
        #endregion IClockDomainDataStore


        #region IPendingOperationDataStore ---------------------------------------------
        /// <summary>
        /// Subscribers receive controller events re-raised through
        /// PropagatePendingOperationStateChangeEvent. The sender is the controller, not this
        /// object.
        /// </summary>
        public event EventHandler<PendingOperationStateChangeEvent>? PendingOperation;


        /// <summary>
        /// Re-raises a controller's pending operation event to subscribers of this object, keeping
        /// the original sender.
        /// </summary>
        private void PropagatePendingOperationStateChangeEvent(object? sender, PendingOperationStateChangeEvent e)
        {
            // With no subscribers the null-conditional invoke does nothing, and the event is
            // dropped.
            PendingOperation?.Invoke(sender, e);
        }

        #endregion IPendingOperationDataStore


        /// <summary>
        /// Controllers are flushed before their PendingOperation handlers are detached. The
        /// controllers stay in the list and are not disposed here.
        /// </summary>
        public override void Dispose()
        {
            // Flushing while the handlers are still attached means events raised during Flush can
            // still reach PendingOperation subscribers.
            this.Flush();

            // The same lock as AddController and RemoveController, so the list cannot change while
            // handlers are being detached.
            lock (RedundantAvdeccEntitiesController._lockObject)
            {
                foreach (var controller in this._controllers)
                {
                    controller.PendingOperation -= this.PropagatePendingOperationStateChangeEvent;
                }
            }
            
            // The flag is set last, after flushing and detaching have finished.
            this._disposed = true;
        }


        /// <summary>
        /// Flushes every controller, offline ones included, and does no locking.
        /// </summary>
        public void Flush()
        {
            // The loop is synchronous; an exception from one controller's Flush skips the rest and
            // also stops Dispose before its handlers are detached.
            foreach (var controller in this._controllers)
            {
                controller.Flush();
            }
        }

        /// <summary>
        /// Returns the first controller whose IsOfflineDevice is false, polling up to 1000 times
        /// with a 110 ms sleep between passes, so a caller can block for roughly 110 seconds before
        /// the exception is thrown. The sleep happens while _lockObject is held, so AddController
        /// and RemoveController cannot change the list during a pass.
        /// </summary>
        IAvdeccEntitiesController GetOnlineController()
        {
            // The counter only counts completed wait passes. It starts at zero, so the loop allows
            // passes 0 to 999.
            ulong counter = 0;

            // Bounded wait: 1000 attempts times 110 ms gives about 110 s at most before giving up.
            while (1000 > counter)
            {
                // Logged outside the lock at the start of each pass, with the pass number.
                this.ExtLogger?.RecordValueInformation("Trying to get online controller", counter);

                lock (RedundantAvdeccEntitiesController._lockObject)
                {
                    foreach (var avdeccEntitiesController in this._controllers)
                    {
                        // Only IsOfflineDevice is checked here, not IsAvailable, so a controller
                        // counts as online as soon as that flag is false.
                        if (avdeccEntitiesController.IsOfflineDevice == false)
                        {
                            this.ExtLogger?.RecordValueAndRelatedInformation("Found available controller", counter, (ulong)avdeccEntitiesController.GetHashCode());

                            // Returning from inside the lock statement releases _lockObject before
                            // the caller uses the controller.
                            return avdeccEntitiesController;
                        }
                    }

                    this.ExtLogger?.RecordValueInformation("Waiting for available controller", counter);

                    // Sleeping inside the lock means a controller cannot be added through
                    // AddController until the current wait step ends; each step holds the lock for
                    // about 110 ms.
                    Thread.Sleep(110);
                    // The counter is increased inside the lock after the sleep, so each pass
                    // counts one full 110 ms wait.
                    counter++; 
                }
            }

            // Reached after the final pass. The logged text mentions an entity even when the
            // caller is a clock-domain query.
            this.ExtLogger?.RecordFunctionInformation("No available controller to get the entity");

            // Reached only after every attempt found no online controller; callers of the clock
            // domain queries get this exception instead of a value.
            throw new AvdeccControllerServiceIntermediateReturnValueWasNotSetAttributeException("No available controller to get the entity");
        }

    }
}
