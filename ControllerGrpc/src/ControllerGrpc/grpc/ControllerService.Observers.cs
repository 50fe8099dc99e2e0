/*
 * Bridges the controller's data stores to gRPC streams. The constructor hooks the entity, remote
 * controller and pending operation events, and each handler turns its event into a protobuf
 * message that its publisher sends to all observers. A new observer is first brought up to date by
 * a PostInitial method, which replays current entities, remote controllers or pending operations
 * to that observer. BuildEntityDetails and the static Build and Map helpers convert the datastore
 * model into protobuf types, replacing nulls with empty strings or zero. Stop detaches the
 * handlers and stops the three publishers.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using ElleLio.GRPC;
using Model = ControllerServiceModel.Datastore.Model;

namespace ControllerGrpc.grpc
{
    /// <summary>
    /// Construction, teardown and the observers of the controller service: entity discovery,
    /// remote controllers and pending operations.
    /// </summary>
    internal partial class ControllerService : ElleLio.GRPC.Controller.ControllerBase, IGrpcService
    {
        /// <summary>
        /// The publishers are created before any handler is attached, because an event raised right
        /// after subscribing would otherwise reach a null publisher.
        /// </summary>
        public ControllerService(IControllerAgregator controllerManager)
        {
            _controllerManager = controllerManager;
            _entityDiscoverPublisher = new Publisher<EntityDiscoverEvent>();
            _pendingOperationStatePublisher = new Publisher<PendingOperationStateEvent>();
            _remoteControllerDiscoverPublisher = new Publisher<RemoteControllerDiscoverEvent>();

            // All five entity and controller events come from EntitiesDataStore, which is the
            // redundant controller the manager returns.
            EntitiesDataStore.EntityDiscovered += OnEntityDiscovered;
            EntitiesDataStore.EntityUpdated += OnEntityUpdated;
            EntitiesDataStore.EntityOffline += OnEntityOffline;
            EntitiesDataStore.RemoteControllerOnline += OnRemoteControllerOnline;
            EntitiesDataStore.RemoteControllerOffline += OnRemoteControllerOffline;
            PendingOperationDataStore.PendingOperationStateChanged += OnPendingOperationStateChanged;
        }

        /// <summary>
        /// Read again from the manager on every access; Stop must get the same instance the
        /// constructor subscribed to, or the handlers stay attached.
        /// </summary>
        private IRedundantAvdeccEntitiesController EntitiesController => _controllerManager.RedundantAvdeccEntitiesController;

        /// <summary>
        /// The redundant controller is also the data store that raises the entity events.
        /// </summary>
        private IAvdeccEntitiesDataStore EntitiesDataStore => EntitiesController;

        private IPendingOperationDataStore PendingOperationDataStore => _controllerManager.PendingOperationsDataStore;

        public ServerServiceDefinition ServerServiceDefinition => ElleLio.GRPC.Controller.BindService(this);

        /// <summary>
        /// True when any publisher has at least one observer, e.g. 0 + 1 + 0 gives true.
        /// </summary>
        public bool HasAnyObserver() =>
            _entityDiscoverPublisher.NumberOfObservers + _pendingOperationStatePublisher.NumberOfObservers + _remoteControllerDiscoverPublisher.NumberOfObservers > 0;

        /// <summary>
        /// Each group is unsubscribed before its publisher stops, so later events no longer reach
        /// the publisher being stopped.
        /// </summary>
        public void Stop()
        {
            EntitiesDataStore.EntityDiscovered -= OnEntityDiscovered;
            EntitiesDataStore.EntityUpdated -= OnEntityUpdated;
            EntitiesDataStore.EntityOffline -= OnEntityOffline;
            _entityDiscoverPublisher.Stop();

            PendingOperationDataStore.PendingOperationStateChanged -= OnPendingOperationStateChanged;
            _pendingOperationStatePublisher.Stop();

            EntitiesDataStore.RemoteControllerOnline -= OnRemoteControllerOnline;
            EntitiesDataStore.RemoteControllerOffline -= OnRemoteControllerOffline;
            _remoteControllerDiscoverPublisher.Stop();
        }

        private void OnEntityDiscovered(object? sender, IAvdeccEntity entity)
        {
            // Online and updated events both carry the full entity details, built from the entity
            // at the time of the event.
            _entityDiscoverPublisher.NotifyObservers(CreateEntityOnlineEvent(entity));
        }

        /// <summary>
        /// Changes of properties that only the controller itself keeps are not published.
        /// </summary>
        private void OnEntityUpdated(object? sender, EntityUpdatedEventArgs e)
        {
            // A match returns before any details are built, so ignored properties cost no
            // conversion.
            if (_ignoredUpdateProperties.Contains(e.PropertyName))
            {
                return;
            }
            _entityDiscoverPublisher.NotifyObservers(CreateEntityUpdatedEvent(e.Entity));
        }

        private void OnEntityOffline(object? sender, EntityOfflineEventArgs e)
        {
            // The offline event carries only the entity id; no details are built for an entity
            // that has gone.
            _entityDiscoverPublisher.NotifyObservers(CreateEntityOfflineEvent(e.EntityId));
        }

        private void OnRemoteControllerOnline(object? sender, AvdeccControllerEventArgs e)
        {
            _remoteControllerDiscoverPublisher.NotifyObservers(CreateRemoteControllerDiscoverEvent(e.Controller));
        }

        private void OnRemoteControllerOffline(object? sender, AvdeccControllerEventArgs e)
        {
            // Only the controller's entity id is sent, marked offline by
            // CreateRemoteControllerDiscoverOfflineEvent.
            _remoteControllerDiscoverPublisher.NotifyObservers(CreateRemoteControllerDiscoverOfflineEvent(e.Controller.EntityId));
        }

        private void OnPendingOperationStateChanged(object? sender, PendingOperationStateChangeEvent e)
        {
            // Every operation id in the current state is reported each time, not only the changed
            // one, so observers always receive the full map.
            _pendingOperationStatePublisher.NotifyObservers(GetPendingOperationStateEvent(e.CurrentState.Keys));
        }

        /// <summary>
        /// A new observer first gets one online event per entity already discovered.
        /// </summary>
        private void PostInitialObserveEntityDiscoveryEvents(ObserverContext<EntityDiscoverEvent> observer)
        {
            // Each discovered entity is wrapped in a PublishEvent that names this observer, so the
            // replay is addressed to the new observer rather than broadcast with NotifyObservers.
            foreach (IAvdeccEntity entity in EntitiesDataStore.GetDiscoveredAvdeccEntities())
            {
                _entityDiscoverPublisher.Publish(new PublishEvent<EntityDiscoverEvent>(observer, CreateEntityOnlineEvent(entity)));
            }
        }

        private void PostInitialPendingOperationsEvents(ObserverContext<PendingOperationStateEvent> observer)
        {
            // Hands the observer to PublishPendingOperationStates for its initial
            // pending-operation state.
            PublishPendingOperationStates(observer);
        }

        private void PostInitialObserveRemoteControllersEvents(ObserverContext<RemoteControllerDiscoverEvent> observer)
        {
            // Only the values of the remote controller map are used, and each becomes an online
            // discover event for this observer.
            foreach (AvdeccController controller in EntitiesDataStore.GetRemoteControllers().Values)
            {
                _remoteControllerDiscoverPublisher.Publish(new PublishEvent<RemoteControllerDiscoverEvent>(observer, CreateRemoteControllerDiscoverEvent(controller)));
            }
        }

        private RemoteControllerDiscoverEvent CreateRemoteControllerDiscoverOfflineEvent(ulong entityId)
        {
            // Only the entity id and IsOnline false are filled in.
            return new RemoteControllerDiscoverEvent { EntityId = entityId, IsOnline = false };
        }

        /// <summary>
        /// Each operation id maps to whether that operation is still processing.
        /// </summary>
        private PendingOperationStateEvent GetPendingOperationStateEvent(IEnumerable<ulong> operationIds)
        {
            var stateEvent = new PendingOperationStateEvent();
            foreach (ulong operationId in operationIds)
            {
                // True only for Processing; any other state maps to false, and a repeated id
                // overwrites its earlier entry.
                stateEvent.PendingOperationsMap[operationId] = PendingOperationDataStore.GetPendingOperationState(operationId) == PendingOperationState.Processing;
            }
            return stateEvent;
        }

        /// <summary>
        /// Only a pending-operation store that can be driven by hand takes the simulated state.
        /// </summary>
        public override Task<SimulatePendingOperationsResponse> SimulatePendingOperations(SimulatePendingOperationsRequest request, ServerCallContext context)
        {
            // The store is matched by type; with any other store the request is ignored and an
            // empty response is still returned.
            if (_controllerManager.PendingOperationsDataStore is IManualPendigOperationDataStore manualDataStore)
            {
                manualDataStore.IsPending = request.IsPending;
            }
            return Task.FromResult(new SimulatePendingOperationsResponse());
        }

        private EntityDiscoverEvent CreateEntityOnlineEvent(IAvdeccEntity entity)
        {
            return new EntityDiscoverEvent
            {
                Type = EntityDiscoverEventType.EntityOnline,
                Event = Any.Pack(new EntityOnlineEvent { EntityId = entity.EntityId, Details = BuildEntityDetails(entity) })
            };
        }

        private EntityDiscoverEvent CreateEntityUpdatedEvent(IAvdeccEntity entity)
        {
            return new EntityDiscoverEvent
            {
                Type = EntityDiscoverEventType.EntityUpdated,
                Event = Any.Pack(new EntityUpdatedEvent { EntityId = entity.EntityId, Details = BuildEntityDetails(entity) })
            };
        }

        /// <summary>
        /// Streams whose formats carry the CRF subtype are the entity's clock streams, the others its
        /// audio streams.
        /// </summary>
        private EntityDetails BuildEntityDetails(IAvdeccEntity entity)
        {
            // Protobuf string fields reject null, so each nullable string is replaced with an
            // empty string before it is assigned.
            var details = new EntityDetails
            {
                Name = entity.Name ?? string.Empty,
                Vendor = entity.Vendor ?? string.Empty,
                Firmware = entity.Firmware ?? string.Empty,
                ModelType = entity.ModelType ?? string.Empty,
                InputClusterCount = (uint)entity.InputAudioClusters.Count,
                OutputClusterCount = (uint)entity.OutputAudioClusters.Count,
                DynamicInputMappingSupported = entity.DynamicInputMappingSupported,
                DynamicOutputMappingSupported = entity.DynamicOutputMappingSupported,
                MilanCompliance = MapMilanCompliance(entity.Milan),
                LockingControllerEntityId = entity.LockingControllerEntityId,
                IsIdentifying = entity.IsIdentifying,
                IsVirtual = entity.IsVirtual,
                FirmwareUpgradeMaxLength = entity.FirmwareUpgrade?.Length ?? 0,
                EntityModelId = entity.EntityModelId,
                IsSubscribedToUnsolicited = entity.UnsolicitedRegisterState == Model.UnsolicitedRegisterState.Registered,
                SystemId = BuildDeviceSystemId(entity.SystemId),
                ClockDomainState = new ElleLio.GRPC.ClockDomainState
                {
                    Name = entity.ClockDomainState.Name ?? string.Empty,
                    LeaderState = MapClockDomainLeaderState(entity.ClockDomainState.LeaderState),
                    IsLockedToMediaStream = entity.ClockDomainState.IsLockedToMediaStream
                },
                SupportedMilanVersion = entity.SupportedMilanVersion ?? string.Empty,
                AdvertisedMilanVersion = entity.AdvertisedMilanVersion ?? string.Empty,
                UnsolicitedRegisterState = MapUnsolicitedRegisterState(entity.UnsolicitedRegisterState),
            };
            // A stream that passes IsCRFStream goes to ClockInputStreams and every other input
            // stream to AudioInputStreams; output streams are split the same way below.
            foreach (IAvdeccStream stream in entity.InputStreams)
            {
                (StreamFormatHelper.IsCRFStream(stream) ? details.ClockInputStreams : details.AudioInputStreams).Add(BuildGrpcStream(stream));
            }
            foreach (IAvdeccStream stream in entity.OutputStreams)
            {
                (StreamFormatHelper.IsCRFStream(stream) ? details.ClockOutputStreams : details.AudioOutputStreams).Add(BuildGrpcStream(stream));
            }
            // Clusters and clock domains are copied in their source order through the static
            // builders.
            details.InputAudioClusters.AddRange(entity.InputAudioClusters.Select(BuildGrpcAudioCluster));
            details.OutputAudioClusters.AddRange(entity.OutputAudioClusters.Select(BuildGrpcAudioCluster));
            details.ClockDomains.AddRange(entity.ClockDomains.Select(BuildGrpcClockDomain));
            // AVB interfaces go into a map keyed by the same ushort index the model uses.
            foreach ((ushort index, IAvbInterface avbInterface) in entity.AvbInterfaces)
            {
                var grpcAvbInterface = new ElleLio.GRPC.AvbInterface
                {
                    MacAddress = avbInterface.MacAddress,
                    PropagationDelay = avbInterface.PropagationDeley,
                    ClockIdentity = avbInterface.ClockIdentity,
                    GptpGrandLeader = avbInterface.GPTPGrandLeader,
                    ReportsIncorrectInformation = avbInterface.IncorrectGPTPInformation
                };
                // AsPath is a repeated field with no setter, so it is filled with AddRange after
                // construction.
                grpcAvbInterface.AsPath.AddRange(avbInterface.AsPath);
                details.AvbInterfaces[index] = grpcAvbInterface;
            }
            foreach ((ushort index, IConfiguration configuration) in entity.Configurations)
            {
                // Each configuration keeps its model index as the map key.
                details.Configurations[index] = BuildGrpcConfiguration(configuration);
            }
            foreach ((ushort index, IAudioUnit audioUnit) in entity.AudioUnits)
            {
                var grpcAudioUnit = new ElleLio.GRPC.AudioUnit
                {
                    CurrentSamplingRate = audioUnit.CurrentFrequency,
                    SupportsSamplingRateConverterForInput = audioUnit.SupportsSamplingRateConverterForInput,
                    SupportsSamplingRateConverterForOutput = audioUnit.SupportsSamplingRateConverterForOutput
                };
                // Supported rates are appended as given, with no sorting and no removal of
                // duplicates.
                grpcAudioUnit.SupportedSamplingRates.AddRange(audioUnit.SampleRates);
                details.AudioUnits[index] = grpcAudioUnit;
            }
            // ConnectedInterfaces is created only when the entity has it, so otherwise the field
            // stays unset rather than empty.
            if (entity.ConnectedInterfaces != null)
            {
                details.ConnectedInterfaces = new EntityConnectedInterfaces();
                // Either controller list may be null on its own; the empty collection keeps
                // AddRange from receiving null.
                details.ConnectedInterfaces.PrimaryController.AddRange(entity.ConnectedInterfaces.PrimaryController ?? []);
                details.ConnectedInterfaces.SecondaryController.AddRange(entity.ConnectedInterfaces.SecondaryController ?? []);
            }
            return details;
        }

        private static ElleLio.GRPC.Stream BuildGrpcStream(IAvdeccStream stream)
        {
            var grpcStream = new ElleLio.GRPC.Stream
            {
                Index = stream.Index,
                AvbInterface = stream.AvbInterfaceIndex,
                DefaultName = stream.DefaultName ?? string.Empty,
                SignalingSupported = stream.SignalingSupported
            };
            // Redundant stream indexes are widened to uint for the repeated field.
            grpcStream.RedundantStreams.AddRange(stream.RedundantStreamIndexes.Select(index => (uint)index));
            grpcStream.StreamFormats.AddRange(stream.Formats);
            return grpcStream;
        }

        private static ElleLio.GRPC.AudioCluster BuildGrpcAudioCluster(AudioClusterStatic cluster)
        {
            // The cluster's GlobalIndex becomes Index.
            return new ElleLio.GRPC.AudioCluster
            {
                Index = cluster.GlobalIndex,
                DefaultName = cluster.Name ?? string.Empty,
                AvbDescriptorIndex = cluster.AvbIndex,
                StreamPortIndex = cluster.StreamPortIndex
            };
        }

        private static ElleLio.GRPC.ClockDomain BuildGrpcClockDomain(Model.ClockDomain clockDomain)
        {
            var grpcClockDomain = new ElleLio.GRPC.ClockDomain
            {
                Index = clockDomain.Index,
                MediaClockReference = clockDomain.MediaClockReference,
                SelectedClockSourceIndex = clockDomain.SelectedClockSource?.Index ?? 0
            };
            // Clock sources are converted in order; SelectedClockSourceIndex above is 0 when no
            // source is selected.
            grpcClockDomain.ClockSources.AddRange(clockDomain.ClockSources.Select(BuildGrpcClockSource));
            return grpcClockDomain;
        }

        /// <summary>
        /// A clock stream source reports its stream index, an audio stream source counts as an audio
        /// input stream, and any other source is internal or external.
        /// </summary>
        private static ElleLio.GRPC.ClockSource BuildGrpcClockSource(IClockSource clockSource)
        {
            var grpcClockSource = new ElleLio.GRPC.ClockSource { Index = clockSource.Index, Name = clockSource.Name ?? string.Empty };
            // Only StreamClockSource sets StreamIndex; the other cases leave it at its default.
            switch (clockSource)
            {
                case StreamClockSource streamClockSource:
                    grpcClockSource.Type = ClockSourceType.ClockInputStream;
                    grpcClockSource.StreamIndex = streamClockSource.StreamIndex;
                    break;
                case StreamAudioSource:
                    grpcClockSource.Type = ClockSourceType.AudioInputStream;
                    break;
                case ExternalClockSource:
                    grpcClockSource.Type = ClockSourceType.External;
                    break;
                // Any clock source type not matched above is reported as Internal.
                default:
                    grpcClockSource.Type = ClockSourceType.Internal;
                    break;
            }
            return grpcClockSource;
        }

        private static DeviceSystemID BuildDeviceSystemId(IDeviceSystemId? systemId)
        {
            // A null systemId gives IsSupported false, with Id and Name left unset.
            var grpcSystemId = new DeviceSystemID { IsSupported = systemId?.IsSupported ?? false };
            // Id is assigned only when the model has a value, so an absent id stays at the
            // protobuf default.
            if (systemId?.SystemId is ulong id)
            {
                grpcSystemId.Id = id;
            }
            if (systemId?.Name is string name)
            {
                grpcSystemId.Name = name;
            }
            return grpcSystemId;
        }

        private static MilanCompliance MapMilanCompliance(MilanConformance milan)
        {
            // Supported maps to NotCertified; any value other than Certified and Supported maps to
            // NotMilan.
            return milan switch
            {
                MilanConformance.Certified => MilanCompliance.Certified,
                MilanConformance.Supported => MilanCompliance.NotCertified,
                _ => MilanCompliance.NotMilan
            };
        }

        private static ElleLio.GRPC.ClockDomainLeaderState MapClockDomainLeaderState(Model.ClockDomainLeaderState leaderState)
        {
            // Leader states not listed fall back to UnknownLeaderState.
            return leaderState switch
            {
                Model.ClockDomainLeaderState.IsGlobalLeader => ElleLio.GRPC.ClockDomainLeaderState.IsGlobalLeader,
                Model.ClockDomainLeaderState.IsOneOfALeader => ElleLio.GRPC.ClockDomainLeaderState.IsOneOfAleader,
                Model.ClockDomainLeaderState.CanBeALeader => ElleLio.GRPC.ClockDomainLeaderState.CanBeAleader,
                Model.ClockDomainLeaderState.CannotBeALeader => ElleLio.GRPC.ClockDomainLeaderState.CannotBeAleader,
                _ => ElleLio.GRPC.ClockDomainLeaderState.UnknownLeaderState
            };
        }

        private static ElleLio.GRPC.UnsolicitedRegisterState MapUnsolicitedRegisterState(Model.UnsolicitedRegisterState state)
        {
            // Any value other than the three listed maps to NeverRegistered.
            return state switch
            {
                Model.UnsolicitedRegisterState.Registered => ElleLio.GRPC.UnsolicitedRegisterState.Registered,
                Model.UnsolicitedRegisterState.UnregisteredByController => ElleLio.GRPC.UnsolicitedRegisterState.UnregisteredByController,
                Model.UnsolicitedRegisterState.UnregisteredByEntity => ElleLio.GRPC.UnsolicitedRegisterState.UnregisteredByEntity,
                _ => ElleLio.GRPC.UnsolicitedRegisterState.NeverRegistered
            };
        }

        /// <summary>
        /// The file-read errors 0 to 13 carry the same values as the load error types; anything else
        /// is reported as another error.
        /// </summary>
        private static EntityLoadErrorType MapErrorType(AnsFileReadError error)
        {
            // Worked cases: error 7 becomes load error 7 and 20 becomes OtherError; if the value
            // is negative, e.g. -1, the uint cast reads it as 4294967295, which also gives
            // OtherError.
            return (uint)error <= 13u ? (EntityLoadErrorType)(int)error : EntityLoadErrorType.OtherError;
        }

        private static FirmwareUpgradeState MapProgressState(FirmwareUpgradeProgressState state)
        {
            // Any state not listed, including unknown values, reports Complete.
            return state switch
            {
                FirmwareUpgradeProgressState.Starting => FirmwareUpgradeState.Starting,
                FirmwareUpgradeProgressState.StartError => FirmwareUpgradeState.StartError,
                FirmwareUpgradeProgressState.Uploading => FirmwareUpgradeState.Uploading,
                FirmwareUpgradeProgressState.UploadError => FirmwareUpgradeState.UploadError,
                FirmwareUpgradeProgressState.Storing => FirmwareUpgradeState.Storing,
                FirmwareUpgradeProgressState.StoreError => FirmwareUpgradeState.StoreError,
                _ => FirmwareUpgradeState.Complete
            };
        }
    }
}
