using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.DataAccess.OperationManagement;
using ControllerServiceModel.Datastore.Model;

using ControllerDataStore;

using Grpc.Core;
using Google.Protobuf;

using Google.Protobuf.Collections;

using System.Linq;
using ElleLio.GRPC;
using KernelEvent;
using KernelEvent.Model;
using System.Collections.Immutable;
using Microsoft.Extensions.DependencyInjection;
using MilanController.Common.Entity;
using System;
using ControllerCommon.Datastore;

#pragma warning disable 1998


namespace ControllerGrpc.grpc
{
  /// <summary>
  /// <para>Manages gRPC service communication and retrieves the network entity data that is required for tasks like
  /// network entity reporting and configuration.
  ///
  /// Processes commands from the user application via gRPC and invokes the corresponding orders on remote network entities.
  /// Keeps track of entity state changes and forwards events.</para>
  /// </summary>
  internal partial class ControllerService(IConfigurationReader configuration) :
    Controller.ControllerBase, IGrpcService
  {
    /// <summary>
    /// Invokes upon orders from the user application via gRPC. It looks up the ADP Entity ID in the user order.
    /// </summary>
    /// <param name="EntityIdStr">yields the ADP Entity ID (uint64 in canonical form) of the user order.</param>
    /// <param name="request">That is the gRPC Protobuf request message consisting solely of user orders to issue to the audio end station.</param>
    /// <param name="streamer">specifies the asynchronous gRPC server stream writer for issuing response messages.</param>
    /// <param name="context">provides the communication constructs and asynchronous gRPC raw response writing.</param>
    /// <param name="operation">Delegate of the controller facility to invoke upon the entity which leverages AEM messages to request services.</param>
    /// <returns>The method will ultimately issue a response back to the user application.</returns>
    internal async Task OperationRequestHandler<TRequest, TResponse>(
                                                       Func<TRequest, ulong> EntityIdStr,
                                                       Action<TRequest, TResponse, AvdeccController, IAvdeccEntity> operation,
                                                       TRequest request,
                                                       IServerStreamWriter<TResponse> streamer,
                                                       ServerCallContext context)
    {
      await RequestHandlerHelper.HandleRequestSafe(async () =>
      {
        var entity = TryFindEntity(EntityIdStr(request));
        if (entity == null)
        {

          _Logger.Warn($"OperationRequestHandler cannot find matching entity {EntityIdStr(request)}");
          _Logger.Warn($"{request}");
          return;
        }

        var response = CreateContextualResponse<TResponse>(entity);
        SetResponseError(response, AecpStatus.Success);
        operation(request, response, MainController, entity);
        await TryWrite(streamer, context, response);
      }, context);
    }

    /// <summary>
    /// Invokes upon user orders for firmware uploads over gRPC. These messages aren't regular AEM command messages.
    /// </summary>
    /// <param name="request">The gRPC request &amp; frame transfer order from the user application.</param>
    /// <param name="responseStream">specifies the file transfer response messages destined for the user application.</param>
    /// <param name="context">Provisions the asynchronous gRPC communications coupling.</param>
    public override Task FirmwareUpgrade(
                                       FirmwareUpgradeRequest request,
                                       IServerStreamWriter<FirmwareUpgradeResponse> responseStream,
                                       ServerCallContext context)
    {
      return RequestHandlerHelper.HandleRequestSafe(async () =>
      {
        var entity = TryFindEntity(request.EntityId);
        if (entity == null)
          return;

        uint percent = 0;
        var memory = ImmutableArray<byte>.Empty;
        while ((percent != 100) && !context.CancellationToken.IsCancellationRequested)
        {
          memory = ImmutableArray.Create<byte>(request.Firmware.ToByteArray());
          var operationResult = await MainController.UploadFirmwareAsync(entity, memory, context.CancellationToken);
          if (operationResult.state == OperationState.Cancelled)
            return;
          else if (operationResult.state == OperationState.Aborted)
            return;
          else if (operationResult.state == OperationState.Completed)
            percent = 100;
          else if (operationResult.state == OperationState.InProgress)
            percent = operationResult.completionPercent ?? 0;
          
          var response = CreateContextualResponse<FirmwareUpgradeResponse>(entity);
          SetResponseError(response, AecpStatus.Success);
          response.Percent = percent;
          await context.WriteToResponseStream(responseStream, response, _Logger);
        }
      });
    }

    /// <summary>
    /// Invokes upon user orders for gPTP cluster reporting over gRPC.
    /// </summary>
    /// <param name="request">Yields user gPTP adapter cluster</param>
    /// <param name="responseStream">Is the gRPC response message stream to the user application.</param>
    /// <param name="context">Provisions the asynchronous gRPC communications coupling.</param>
    public override async Task GetGptpDomainCluster(GptpDomainClusterRequest request, IServerStreamWriter<GptpDomainClusterResponse> responseStream, ServerCallContext context)
    {
      await RequestHandlerHelper.HandleRequestSafe(async () =>
      {
        var entityId = (UniqueIdentifier)request.EntityId;

        var (errorStatus, entity) = await MainController.FetchAVDECCEntityAsync(entityId);
        if ((errorStatus != AecpStatus.Success) || (entity == null))
        {
          _Logger.Warn($"GetGptpDomainCluster unsuccessful retrieving entity - error: {errorStatus}");
          return;
        }

        var response = CreateContextualResponse<GptpDomainClusterResponse>(entity);
        response.Provider.Controller.AddRange(entity.ConnectedInterfaces.PrimaryController.Select(i => i));
        response.Provider.Redundant.AddRange(entity.ConnectedInterfaces.SecondaryController.Select(i => i));
        response.Listener.Controller.AddRange(entity.ConnectedInterfaces.PrimaryController.Select(i => i));
        response.Listener.Redundant.AddRange(entity.ConnectedInterfaces.SecondaryController.Select(i => i));
        await TryWrite(responseStream, context, response);
      }, context);
    }

    /// <summary>
    /// Invokes upon user orders for gPTP cluster reporting over gRPC.
    /// </summary>
    /// <param name="request">The gRPC request message that contains the ADP Entity ID in canonical form.</param>
    /// <param name="context">Provisions the asynchronous gRPC communications coupling.</param>
    public override async Task<GptpDomainClusterResponse> LoadGptpDomainCluster(GptpDomainClusterRequest request, ServerCallContext context)
    {
      return await RequestHandlerHelper.HandleRequestSafe(async () =>
      {
        var entityId = (UniqueIdentifier)request.EntityId;

        var (errorStatus, entity) = await MainController.FetchAVDECCEntityAsync(entityId);
        if ((errorStatus != AecpStatus.Success) || (entity == null))
        {
          _Logger.Warn($"LoadGptpDomainCluster unsuccessful retrieving entity - error: {errorStatus}");
          return null;
        }

        var response = CreateContextualResponse<GptpDomainClusterResponse>(entity);
        response.Provider.Controller.AddRange(entity.ConnectedInterfaces.PrimaryController.Select(i => i));
        response.Provider.Redundant.AddRange(entity.ConnectedInterfaces.SecondaryController.Select(i => i));
        response.Listener.Controller.AddRange(entity.ConnectedInterfaces.PrimaryController.Select(i => i));
        response.Listener.Redundant.AddRange(entity.ConnectedInterfaces.SecondaryController.Select(i => i));

        return response;
      }, context);
    }
    
    /// <summary>
    /// Invokes upon user orders for firmware upgrade. Starts the upgrade process and delivers its state back to the user application.
    /// </summary>
    /// <param name="request">The gRPC Protobuf request message with firmware loading instructions</param>
    /// <param name="context">Provisions the asynchronous gRPC communications coupling.</param>
    public override async Task<FirmwareUpgradeResponse> StartFirmwareUpgrade(FirmwareUpgradeRequest request, ServerCallContext context)
    {
      return await RequestHandlerHelper.HandleRequestSafe(async () =>
      {
        var entity = TryFindEntity(request.EntityId);
        if (entity == null)
          return null;

        var operationResult = await MainController.UploadFirmwareAsync(
          entity,
          [..request.Firmware.ToByteArray()],
          context.CancellationToken);
        if (operationResult.state is OperationState.Cancelled or OperationState.Aborted)
          return null;

        uint percent = operationResult.state switch
        {
          OperationState.Completed => 100,
          OperationState.InProgress => operationResult.completionPercent ?? 0,
          _ => 0
        };

        var response = CreateContextualResponse<FirmwareUpgradeResponse>(entity);
        SetResponseError(response, AecpStatus.Success);
        response.Percent = percent;
        return response;

      }, context);
    }

    /// <summary>
    /// Invokes upon user orders for the firmware upgrade state. Fetches the in-progress state and delivers it back to the user application.
    /// </summary>
    /// <param name="request">The gRPC Protobuf request message with the firmware upgrade order.</param>
    /// <param name="context">Provisions the asynchronous gRPC communications coupling.</param>
    public override async Task<FirmwareUpgradeResponse> GetFirmwareUpgradeStatus(FirmwareUpgradeRequest request, ServerCallContext context)
    {
      return await RequestHandlerHelper.HandleRequestSafe(async () =>
      {
        var entity = TryFindEntity(request.EntityId);
        if (entity == null)
          return null;

        var operationResult = await MainController.GetFirmwareUploadStatusAsync(
          entity,
          context.CancellationToken);
        if (operationResult.state is OperationState.Cancelled or OperationState.Aborted)
          return null;

        uint percent = operationResult.state switch
        {
          OperationState.Completed => 100,
          OperationState.InProgress => operationResult.completionPercent ?? 0,
          _ => 0
        };

        var response = CreateContextualResponse<FirmwareUpgradeResponse>(entity);
        SetResponseError(response, AecpStatus.Success);
        response.Percent = percent;

        return response;
      }, context);
    }
    
    /// <summary>
    /// Specifies a gRPC service that yields the clock source state of each clock domain of the entity.
    /// </summary>
    /// <param name="request">The gRPC Protobuf request message based on the ADP Entity ID in canonical format.</param>
    /// <param name="responseStream">the asynchronous gRPC response message stream writer</param>
    /// <param name="context">Provisions the asynchronous gRPC communications coupling.</param>
    public override async Task GetClockSource(ClockSourceRequest request, IServerStreamWriter<ClockSourceResponse> responseStream, ServerCallContext context)
    {
      await RequestHandlerHelper.HandleRequestSafe(async () =>
      {
        var entityId = (UniqueIdentifier)request.EntityId;
        
        var (errorStatus, entity) = await MainController.FetchAVDECCEntityAsync(entityId);
        if ((errorStatus != AecpStatus.Success) || (entity == null))
        {
          _Logger.Warn($"GetClockSource unsuccessful retrieving entity - error: {errorStatus}");
          return;
        }

        var response = CreateContextualResponse<ClockSourceResponse>(entity);
        response.ClockSources.AddRange(entity.ClockDomains.Select(BuildClockDomainSourceState));
        await TryWrite(responseStream, context, response);
      }, context);
    }

    /// <summary>
    /// Specifies a gRPC service that yields the clock source state of each clock domain of the entity.
    /// </summary>
    /// <param name="request">The gRPC Protobuf request message for obtaining the clock source state as based on ADP Entity ID in canonical format.</param>
    /// <param name="context">Provisions the asynchronous gRPC communications coupling.</param>
    public override async Task<ClockSourceResponse> LoadClockSource(ClockSourceRequest request, ServerCallContext context)
    {
      return await RequestHandlerHelper.HandleRequestSafe(async () =>
      {
        var entityId = (UniqueIdentifier)request.EntityId;

        var (errorStatus, entity) = await MainController.FetchAVDECCEntityAsync(entityId);
        if ((errorStatus != AecpStatus.Success) || (entity == null))
        {
          _Logger.Warn($"LoadClockSource unsuccessful retrieving entity - error: {errorStatus}");
          return null;
        }

        var response = CreateContextualResponse<ClockSourceResponse>(entity);
        response.ClockSources.AddRange(entity.ClockDomains.Select(BuildClockDomainSourceState));
        return response;
      }, context);
    }

    /// <summary>
    /// part of the gRPC service for invoking upon user orders to register an entity for ongoing <b>status report updates</b>.
    /// </summary>
    /// <param name="request">Is the user gRPC order for ADP Entity ID in canonical form.</param>
    /// <param name="responseStream">Yields the gRPC response message delivery stream to the user application.</param>
    /// <param name="context">Provisions the asynchronous gRPC communications coupling.</param>
    public override async Task SubscribeEntityStatus(SubscribeStatusRequest request, IServerStreamWriter<EntityStatusEvent> responseStream, ServerCallContext context)
    {
      try
      {
        _Logger.Info($"SubscribeEntityStatus - Entity {request.EntityId}");

        using var observer = _entityDiscoverPublisher.Subscribe<EntityOnlineEvent>(FilterByEntityId<EntityOnlineEvent>(request.EntityId),
          async (item, ct) => await context.WriteToResponseStream(responseStream, new EntityStatusEvent() { EntityOnline = new() { EntityId = request.EntityId } }, _Logger));

        observer.FaultHandler =
          async exception => await context.WriteErrorToResponseStream(responseStream, exception, _Logger, writeErrorMessage: true);

        // push states upon subscription
        if (TryFindEntity(request.EntityId) is { } entity)
        {
          await context.WriteToResponseStream(responseStream,
                                              new() { EntityOnline = CreateEntityOnlineEvent(entity) }, _Logger);
        }

        try
        {
          while (!context.CancellationToken.IsCancellationRequested)
            await Task.Delay(1000, context.CancellationToken);
        }
        catch (TaskCanceledException) { }
      }
      catch (Exception ex)
      {
        _Logger.Error(ex);
      }
    }

    /// <summary>
    /// Streams online and offline discovery events of network entities to the subscribed client.
    /// </summary>
    /// <param name="responseStream">the gRPC response message delivery stream to the user application.</param>
    /// <param name="context">Provisions the asynchronous gRPC communications coupling.</param>
    public override async Task TopicOnlineEntityDiscover(Empty request, IServerStreamWriter<EntityDiscoverEvent> responseStream, ServerCallContext context)
    {
      _Logger.Warn("TopicOnlineEntityDiscover");

      using var observer = _entityDiscoverPublisher.Subscribe<EntityOnlineEvent>(null, async (item, ct) =>
      {
        _Logger.Warn($"Publishing ONLINE Entity {item.EntityId}");
        await context.WriteToResponseStream(responseStream, new EntityDiscoverEvent { EntityOnline = CreateEntityOnlineEvent(item) }, _Logger);
      });

      using var offlineObserver = _entityDiscoverPublisher.Subscribe<EntityOfflineEvent>(null, async (item, ct) =>
      {
        _Logger.Warn($"Publishing OFFLINE Entity {item.EntityId}");
        await context.WriteToResponseStream(responseStream, new EntityDiscoverEvent { EntityOffline = new () { EntityId = CreateEntityOnlineEvent(item).EntityId } }, _Logger);
      });

      observer.FaultHandler =
        async exception => await context.WriteErrorToResponseStream(responseStream, exception, _Logger, writeErrorMessage: false);

      // push states upon subscription
      foreach (var entity in QueryExistingEntities())
      {
        await context.WriteToResponseStream(responseStream, new() { EntityOnline = CreateEntityOnlineEvent(entity) }, _Logger);
      }

      try
      {
        while (!context.CancellationToken.IsCancellationRequested)
          await Task.Delay(1000, context.CancellationToken);
      }
      catch (TaskCanceledException) { }
    }
    
    /// <summary>
    /// Invokes upon user orders to report the MILAN specification compliance of the entity.
    /// The report is conveyed back to the user application over gRPC.
    /// </summary>
    /// <param name="request">The gRPC Protobuf request message that identifies the entity to obtain its MILAN compliance from via ADP Entity ID in canonical form.</param>
    /// <param name="context">Provisions the asynchronous gRPC communications coupling.</param>
    public override async Task<MilanComplianceResponse> LoadMilanCompliance(MilanComplianceRequest request, ServerCallContext context)
    {
      return await RequestHandlerHelper.HandleRequestSafe(async () =>
      {
        var entityId = (UniqueIdentifier)request.EntityId;

        var (errorStatus, entity) = await MainController.FetchAVDECCEntityAsync(entityId);
        if ((errorStatus != AecpStatus.Success) || (entity == null))
        {
          _Logger.Warn($"LoadMilanCompliance unsuccessful retrieving entity - error: {errorStatus}");
          return null;
        }

        var response = CreateContextualResponse<MilanComplianceResponse>(entity);
        response.Compliance = new()
        {
          AdvertisedVersion = entity.AdvertisedMilanVersion ?? String.Empty,
          SupportedVersion = entity.SupportedMilanVersion ?? String.Empty,
          Compliance = MapMilanCompliance(entity.Milan)
        };
        response.Compliance.IncompatibilityReasons.AddRange(entity.CapabilityChangedEvents.Select(MapIncompatibilityReason));

        return response;
      },
      context);
    }

    private static IncompatibilityReason MapIncompatibilityReason(CapabilityChangedEvent evt) =>
      evt switch {
        CapabilityChangedEvent.AvdeccControllerAttached => IncompatibilityReason.AvdeccControllerAttached,
        CapabilityChangedEvent.AvdeccControllerDetached => IncompatibilityReason.AvdeccControllerDetached,
        CapabilityChangedEvent.AvdeccEntityRegMsgMissing => IncompatibilityReason.AvdeccEntityRegMsgMissing,
        CapabilityChangedEvent.AvdeccEntityCapabilitiesChanged => IncompatibilityReason.AvdeccEntityCapabilitiesChanged,
        CapabilityChangedEvent.GptpGrandmasterIdentityChanged => IncompatibilityReason.GptpGrandmasterIdentityChanged,
        _ => IncompatibilityReason.UnknownIncompatibilityReason
      };

    /// <summary>
    /// Invokes upon user orders to fetch network entity details over gRPC.
    /// </summary>
    /// <param name="request">The gRPC Protobuf request message that identifies the entity to fetch entity details from via ADP Entity ID in canonical form.</param>
    /// <param name="context">Provisions the asynchronous gRPC communications coupling.</param>
    public override async Task<EntityDetailsResponse> LoadEntityDetails(EntityDetailsRequest request, ServerCallContext context)
    {
      return await RequestHandlerHelper.HandleRequestSafe(async () =>
      {
        var entityId = (UniqueIdentifier)request.EntityId;
        var (errorStatus, entity) = await MainController.FetchAVDECCEntityAsync(entityId, runRefreshEndStation: request.Refresh);

        if ((errorStatus != AecpStatus.Success) || (entity == null))
        {
          _Logger.Warn($"LoadEntityDetails unsuccessful retrieving entity - error: {errorStatus}");
          return null;
        }

        var response = CreateContextualResponse<EntityDetailsResponse>(entity);
        response.Entity = new EntityDetails();

        var activeControllers = entity.Controllers.Where(c => c.IsActive);
        if (activeControllers.Any())
        {
          var entityBaseConfiguration = await QueryEntityBaseConfiguration(entity);
          if (entityBaseConfiguration.IsSuccess)
            ControllerStaticProcessor.UpdateEntityInfo(entityBaseConfiguration.Payload.EntityUpdateInfo);

          foreach (var controller in activeControllers)
          {
            var entityConfiguration = await QueryEntityConfiguration(entity, controller);
            if (entityConfiguration.IsSuccess)
              ControllerStaticProcessor.UpdateEntityInfo(entityConfiguration.Payload.EntityUpdateInfo);
          }
        }

        var details = response.Entity;

        details.Name = entity.Name ?? String.Empty;

        details.ModelType = entity.ModelType;
        details.Vendor = entity.Vendor;
        details.Firmware = entity.Firmware;

        foreach (var ((streamInputPort, streamInputIndex), audioUnit) in entity.AudioUnits)
        {
          details.AudioUnits.Add(new AudioUnit() {
            PortIndex = streamInputPort,
            AudioUnitIndex = streamInputIndex,
            CurrentSamplingRate = audioUnit.CurrentSamplingRate ?? 0
          });

          details.AudioUnits[details.AudioUnits.Count - 1].SupportedSamplingRates.AddRange(
            audioUnit.SupportedSamplingRates);
        }

        details.InputClusterCount = (uint)entity.InputAudioClusters.Count;
        details.OutputClusterCount = (uint)entity.OutputAudioClusters.Count;

        details.DynamicInputMappingSupported = entity.DynamicInputMappingSupported;
        details.DynamicOutputMappingSupported = entity.DynamicOutputMappingSupported;

        details.MilanCompliance = MapMilanCompliance(entity.Milan);
        details.SupportedMilanVersion = entity.SupportedMilanVersion ?? String.Empty;
        details.AdvertisedMilanVersion = entity.AdvertisedMilanVersion ?? String.Empty;

        details.LockingControllerEntityId = entity.LockingControllerEntityId;
        details.IsIdentifying = entity.IsIdentifying;

        details.IsVirtual = entity.IsVirtual;
        details.FirmwareUpgradeMaxLength = entity.FirmwareUpgrade?.MaxLength ?? 0;

        details.EntityModelId = entity.EntityModelId;

        details.IsSubscribedToUnsolicited = entity.UnsolicitedRegisterState == UnsolicitedRegisterState.Registered;
        details.UnsolicitedRegisterState = MapUnsolicitedRegisterState(entity.UnsolicitedRegisterState);

        details.SystemId = BuildSystemId(entity.SystemId);

        details.ClockDomainState = BuildClockDomainState(entity.ClockDomainState);
        details.ConnectedInterfaces = new EntityConnectedInterfaces();

        foreach (var (interfaceIndex, avbInterface) in entity.AvbInterfaces)
        {
          details.AvbInterfaces.Add(interfaceIndex, BuildGrpcAvbInterface(avbInterface));
        }

        details.AudioInputStreams.AddRange(
          entity.InputStreams
          .Where(StreamFormatHelper.IsAudioStream)
          .Select(BuildGrpcStream));
          
        details.AudioOutputStreams.AddRange(
          entity.OutputStreams
          .Where(StreamFormatHelper.IsAudioStream)
          .Select(BuildGrpcStream));

        details.ClockInputStreams.AddRange(
          entity.InputStreams
          .Where(StreamFormatHelper.IsCRFStream)
          .Select(BuildGrpcStream));
          
        details.ClockOutputStreams.AddRange(
          entity.OutputStreams
          .Where(StreamFormatHelper.IsCRFStream)
          .Select(BuildGrpcStream));

        details.ClockDomains.AddRange(entity.ClockDomains.Select(BuildGrpcClockDomain));
        details.InputAudioClusters.AddRange(entity.InputAudioClusters.Select(BuildGrpcAudioCluster));
        details.OutputAudioClusters.AddRange(entity.OutputAudioClusters.Select(BuildGrpcAudioCluster));

        details.IncompatibilityReasons.AddRange(entity.CapabilityChangedEvents.Select(MapIncompatibilityReason));
        details.ConnectedInterfaces.PrimaryController.AddRange(entity.ConnectedInterfaces.PrimaryController);
        details.ConnectedInterfaces.SecondaryController.AddRange(entity.ConnectedInterfaces.SecondaryController);

        return response;
      }, context);
    }

    private static AvbInterface BuildGrpcAvbInterface(IAvbInterface avbInterface)
    {
      var result = new AvbInterface()
      {
        MacAddress = avbInterface.MacAddress,
        PropagationDelay = avbInterface.PropagationDeley,
        ClockIdentity = avbInterface.ClockIdentity,
        GptpGrandLeader = avbInterface.GPTPGrandLeader,
        ReportsIncorrectInformation = avbInterface.IncorrectGPTPInformation
      };
      result.AsPath.AddRange(avbInterface.AsPath);
      return result;
    }

    /// <summary>
    /// part of the gRPC service for invoking upon user orders to deliver requested telemetry data of the designated entity.
    /// </summary>
    /// <param name="request">The gRPC request message that identifies the network entity and ADP Entity ID in canonical form.</param>
    /// <param name="context">Provisions the asynchronous gRPC communications coupling.</param>
    public override async Task<TelemetryData2> LoadTelemetryData(EntityDetailsRequest request, ServerCallContext context)
    {
      return await RequestHandlerHelper.HandleRequestSafe(async () =>
      {
        if (TryFindEntity(request.EntityId) is not {} entity)
          return null;

        var telemetryData = new TelemetryData2();

        var avbInterfaces = entity.AvbInterfaces.Select(kvp => kvp.Value);

        foreach (var avbInterface in avbInterfaces)
        {
          var qosResult = await QueryNetworkQosData(entity, avbInterface);
          if (qosResult.IsSuccess)
            telemetryData.Qos.Add(qosResult.Payload);
        }

        foreach (var avbInterface in avbInterfaces)
        {
          telemetryData.Interfaces.AvbInterface = avbInterface.Id.Index;
          telemetryData.Interfaces.Counters.Clear();

          var response = await QueryAvbInterfaceCounters(entity, avbInterface);

          if (response is not {IsSuccess: true})
            continue;

          var map = StreamFormatHelper.GenerateCounterRawMap(response.Payload.Counters);
          var counterToRawArray = new AvbInterfaceCounterToRaw();

          var aemQueryResponse = await ControllerStaticProcessor.GetAemResult(response.Payload);
          if (aemQueryResponse is { IsSuccess: true })
          {
            counterToRawArray.RawCounters.AddRange(
              StreamFormatHelper.GenerateCounterRawArray(aemQueryResponse.Payload as IDictionary<AvbInterfaceCounterValid, ulong>,
                                                          map));
            telemetryData.Interfaces.Counters.Add(counterToRawArray);
          }
          else if (response.Payload is not IAvbInterfaceCountersResponse)
            _Logger.Error($"Telemetry Data failure, source response not valid");
          else
            _Logger.Error($"Telemetry Data failure, AvbInterface:{avbInterface.Id.Index} failed with reason {aemQueryResponse?.Result}");
        }

        return telemetryData;
      }, context);
    }

    /// <summary>
    /// part of the gRPC service for invoking upon user orders to fetch entity status details from the designated entity.
    /// </summary>
    /// <param name="request">The gRPC request message that identifies the designated entity and ADP Entity ID in canonical form.</param>
    /// <param name="context">Provisions the asynchronous gRPC communications coupling.</param>
    public override async Task<EntityStatusResponse> LoadEntityStatus(EntityStatusRequest request, ServerCallContext context)
    {
      return await RequestHandlerHelper.HandleRequestSafe(async () =>
      {
        if (TryFindEntity(request.EntityId) is not {} entity)
          return null;

        var response = CreateContextualResponse<EntityStatusResponse>(entity);

        _Logger.Info($"LoadEntityStatus - Entity {request.EntityId}");

        await Task.Delay(100);

        response.Warnings.AddRange(entity == null || entity.IsOnline == false
          ? [EntityStatusResponse.Types.StatusMessage.EntityOffline]
          : Array.Empty<EntityStatusResponse.Types.StatusMessage>());

        return response;
      }, context);
    }

    /// <summary>
    /// Invokes upon user orders over gRPC to assign a requested entity to a gPTP domain cluster.
    /// </summary>
    /// <param name="request">Issued by the user application. The gRPC request message contains the eui-64 Entity ID in canonical format and the gPTP cluster to register under for time synchronization.</param>
    /// <param name="context">Provisions the asynchronous gRPC communications coupling.</param>
    public override async Task<GptpDomainClusterResponse> SetGptpDomainCluster(SetGptpDomainClusterRequest request, ServerCallContext context)
    {
      return await RequestHandlerHelper.HandleRequestSafe(async () =>
      {
        var entity = TryFindEntity(request.EntityId);
        var response = CreateContextualResponse<GptpDomainClusterResponse>(entity);

        ControllerProtocolAdapter? configurator = CreateConfiguratorWith(_ => entity);
        var result = await configurator!.AssignGptpDomain(MainController!, (byte)request.GptpClusterId, entity!);
        var issuedReply = result.ToNetworkReply();

        response.Status = issuedReply.IsSuccessful ? (uint)0 : (uint)1;
        if (!issuedReply.IsSuccessful)
          SetResponseError(response, MsgBucketHelpers.SerializationOutcome(issuedReply.ResponseTag));

        return response;
      }, context);
    }

    /// <summary>
    /// Part of gRPC service that streams entity discovery telemetry. Entity discovery diagnostic routine.
    /// </summary>
    /// <param name="request">That is the gRPC request message to show telemetry in response to.</param>
    /// <param name="responseStream">specifies the stream format for writing responses back to the user application.</param>
    /// <param name="context">comprises the asynchronous gRPC channel's message communications format.</param>
    public override async Task TopicOnlineEntityDiscoverTelemetryTest(EntityDiscoverEventTelemetryRequest request, IServerStreamWriter<EntityDiscoverEventTelemetry> responseStream, ServerCallContext context)
    {
      bool respond = false;
      using var observer = _entityDiscoverPublisher.Subscribe<EntityDiscoverEvent>(null, async (item, ct) =>
      {
        if (request.Cadence > 0 && respond == false)
        {
          int delay = (int)Math.Max(100U, request.Cadence*100U);
          respond = true;
          await Task.Delay(delay);
          respond = false;
          await context.WriteToResponseStream(responseStream, new EntityDiscoverEventTelemetry
          {
            TimeStamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            EntitiesCount = 2
          }, _Logger);
        }
        else
          respond = false;
      });

      observer.FaultHandler =
        async exception => await context.WriteErrorToResponseStream(responseStream, exception, _Logger, writeErrorMessage: false);

      try
      {
        while (!context.CancellationToken.IsCancellationRequested)
          await Task.Delay(1000, context.CancellationToken);
      }
      catch (TaskCanceledException) { }
    }

    /// <summary>
    /// Invokes upon requests to start the identification of the designated entity.
    /// </summary>
    /// <param name="request">The gRPC Protobuf request message of the entity's 64-bit Entity ID to identify.</param>
    /// <param name="context">Provisions the asynchronous gRPC communications coupling.</param>
    public override async Task<IdentifyEntityResponse> StartEntityIdentify(IdentifyEntityRequest request, ServerCallContext context)
    {
      return await RequestHandlerHelper.HandleRequestSafe(async () =>
      {
        var entity = TryFindEntity(request.EntityId);
        if (entity == null)
          return null;

        var response = CreateContextualResponse<IdentifyEntityResponse>(entity);
        SetResponseError(response, AecpStatus.Success);

        ControllerProtocolAdapter? configurator = CreateConfiguratorWith(_ => entity);
        var isIdentifyingReply = await configurator.Identify(MainController, true, entity);

        if (isIdentifyingReply.IsSuccessful)
          SetResponseError(response, AecpStatus.Success);
        else
          SetResponseError(response, MsgBucketHelpers.SerializationOutcome(isIdentifyingReply.ResponseTag));

        return response;
      }, context);
    }

    /// <summary>
    /// Invokes upon requests to stop the identification of the designated entity.
    /// </summary>
    /// <param name="request">The gRPC Protobuf request message of the entity's 64-bit Entity ID to identify.</param>
    /// <param name="context">Provisions the asynchronous gRPC communications coupling.</param>
    public override async Task<IdentifyEntityResponse> StopEntityIdentify(IdentifyEntityRequest request, ServerCallContext context)
    {
      return await RequestHandlerHelper.HandleRequestSafe(async () =>
      {
        var entity = TryFindEntity(request.EntityId);
        if (entity == null)
          return null;

        var response = CreateContextualResponse<IdentifyEntityResponse>(entity);
        SetResponseError(response, AecpStatus.Success);

        ControllerProtocolAdapter? configurator = CreateConfiguratorWith(_ => entity);
        var isIdentifyingReply = await configurator.StopIdentify(MainController, entity);

        if (isIdentifyingReply.IsSuccessful)
          SetResponseError(response, AecpStatus.Success);
        else
          SetResponseError(response, MsgBucketHelpers.SerializationOutcome(isIdentifyingReply.ResponseTag));

        return response;
      }, context);
    }

    /// <summary>
    /// Part of gRPC service that registers the requested remote controller.
    /// </summary>
    /// <param name="request">Is the user gRPC order to register a remote controller using remote controller entity ID in canonical ADP form. </param>
    /// <param name="context">Provisions the asynchronous gRPC communications coupling.</param>
    /// <returns>Issues a gRPC Protobuf response message back to the user application indicating operation success or not.</returns>
    public override async Task<RegisterRemoteControllerResponse> RegisterRemoteController(RegisterRemoteControllerRequest request, ServerCallContext context)
    {
      return await RequestHandlerHelper.HandleRequestSafe(async () =>
      {
        var controllerId = (UniqueIdentifier)request.EntityId;

        _Logger.Warn($"RegisterRemoteController {controllerId}");
        foreach (var avdeccController in MainController?.RemoteControllers!) {_Logger.Warn($"Registered controller {avdeccController.Entity?.EntityId}");}

        var controller = MainController?.RemoteControllers!.FirstOrDefault(e => e.EntityId == controllerId);
        var response = CreateContextualResponse<RegisterRemoteControllerResponse>(controller?.Entity);

        if (controller == null)
        {
          _Logger.Warn($"RegisterRemoteController not found requested controller {controllerId}");
          SetResponseError(response, AecpStatus.BadArguments);
        }
        else if (controller.IsRegistered == true)
        {
          _Logger.Warn($"RegisterRemoteController Remote already registered");
          SetResponseError(response, AecpStatus.Success);
        }
        else
        {
          ControllerProtocolAdapter? configurator = CreateConfiguratorWith(_ => controller.Entity);
          var netReply = await configurator.RemoteControl(MainController, controller);
          SetResponseError(response, netReply.IsSuccessful ? AecpStatus.Success: AecpStatus.Timeout);
        }

        return response;

      }, context);
    }

    /// <summary>
    /// Invokes upon a user order to unregister the requested remote controller.
    /// </summary>
    /// <param name="request">The gRPC Protobuf request message of the remote controller Entity ID to unregister</param>
    /// <param name="context">Provisions the asynchronous gRPC communications coupling.</param>
    /// <returns>Issues a gRPC Protobuf response message back to the user application indicating operation success or not.</returns>
    public override async Task<UnRegisterRemoteControllerResponse> UnRegisterRemoteController(UnRegisterRemoteControllerRequest request, ServerCallContext context)
    {
      return await RequestHandlerHelper.HandleRequestSafe(async () =>
      {
        var controllerId = (UniqueIdentifier)request.RemoteControllerEntityId;

        _Logger.Warn($"UnRegisterRemoteController {controllerId}");
        foreach (var avdeccController in MainController.RemoteControllers!) { _Logger.Warn($"Registered controller {avdeccController.Entity?.EntityId}"); }

        var controller = MainController.RemoteControllers!.FirstOrDefault(e => e.EntityId == controllerId);
        var response = CreateContextualResponse<UnRegisterRemoteControllerResponse>(controller?.Entity);

        if (controller == null)
        {
          _Logger.Warn($"UnRegisterRemoteController not found requested controller");
          SetResponseError(response, AecpStatus.BadArguments);
        }
        else if (controller.IsRegistered == false)
        {
          _Logger.Warn($"UnRegisterRemoteController Remote already unregistered");
          SetResponseError(response, AecpStatus.Success);
        }
        else
        {
          ControllerProtocolAdapter? configurator = CreateConfiguratorWith(_ => controller.Entity);
          var netReply = await configurator.RemoteControl(MainController, controller, false);
          SetResponseError(response, netReply.IsSuccessful ? AecpStatus.Success : AecpStatus.Timeout);
        }

        return response;
      }, context);
    }

    /// <summary>
    /// Invokes upon a user order to export the matrix description of the stream inputs and outputs for a requested entity.
    /// </summary>
    /// <param name="request">Is a gRPC request message that identifies a designated network entity using the entity's eui64 Entity ID in canonical form and specifies a file path.</param>
    /// <param name="context">Provisions the asynchronous gRPC communications coupling.</param>
    public override async Task<MatrixExportResponse> MatrixExport(MatrixExportRequest request, ServerCallContext context)
    {
      return await RequestHandlerHelper.HandleRequestSafe(async () =>
      {
        AvdeccController controller = MainController!;
        var entity = TryFindEntity(request.EntityId);
        var response = CreateContextualResponse<MatrixExportResponse>(entity);

        if (!request.ReportToFile)
        {
          response.Exported = false;
          SetResponseError(response, AecpStatus.BadArguments);
          _Logger.Warn($"AECP.SequenceClosed.MatrixExport file does not exist");
          return response;
        }

        response.FilePath = request.FilePath;

        if (controller.ConfigurationFile.JsonConfig != null)
        {
          var (streamInputWork, streamOutputWork) = (controller.ConfigurationFile.JsonConfig.GetStreamInputs(), controller.ConfigurationFile.JsonConfig.GetStreamOutputs());
          streamInputWork.Wait();
          streamOutputWork.Wait();

          if (!(string.IsNullOrEmpty(response.FilePath) ||
                string.IsNullOrWhiteSpace(response.FilePath)))
          {
            if (ExportMatrixToFile(response.FilePath, response.FileName,
                                   streamInputWork.Result, streamOutputWork.Result))
            {
              response.Exported = true;
              SetResponseError(response, AecpStatus.Success);
            }
            else
            {
              response.Exported = false;
              SetResponseError(response, AecpStatus.Busy);
              _Logger.Warn($"AECP.SequenceClosed.MatrixExport save file to {response.FilePath} failed");
            }
          }
          else
          {
            var matrix = configuration.ReadAs<MatrixConfiguration>(controller, ConfigurationNames.MatrixConfigFileName);
            if (matrix != null)
              UpdateMatrixConfiguration(matrix, streamInputWork.Result, streamOutputWork.Result);
            else
              _Logger.Warn($"AECP.SequenceClosed saving to existing {ConfigurationNames.MatrixConfigFileName} failed");
          }

          controller.ConfigurationFile.Reset();
        }
        else
        {
          response.Exported = false;
          SetResponseError(response, AecpStatus.Busy);
          _Logger.Warn($"AECP.SequenceClosed.MatrixExport configuration is missing");
        }

        return response;
      }, context);
    }
  }
}
