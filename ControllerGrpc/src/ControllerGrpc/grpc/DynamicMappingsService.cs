/*
 * Streams channel mapping changes to gRPC clients and applies mapping edits they request. The
 * constructor subscribes to the controller's channel mappings data store, and each store event is
 * converted to a wire event and pushed through one of two publishers, one for input mappings and
 * one for output mappings. An observe call registers the caller with the matching publisher,
 * queues the store's current mappings to that caller, and then awaits the task the publisher
 * returned. Edit requests turn wire mappings into relative mappings and pass them to the redundant
 * entities controller. Stop detaches the store handlers and stops both publishers.
 */
using Grpc.Core;

using ElleLio.GRPC;

using NLog;

using System.Linq;

namespace ControllerGrpc.grpc;

/// <summary>
/// Service in charge of setting up the mappings on request 
/// </summary>
internal class DynamicMappingsService : DynamicMappings.DynamicMappingsBase, IGrpcService
{
    private readonly ControllerServiceModel.IControllerAgregator _controllerManager;
    /// <summary>
    /// Carries input mapping events to callers registered by ObserveDynamicInputMappings, kept
    /// apart from the output publisher so each stream only receives its own direction.
    /// </summary>
    private readonly Publisher<ElleLio.GRPC.DynamicMappingsChangedEvent> _inputPublisher;
    private readonly Publisher<ElleLio.GRPC.DynamicMappingsChangedEvent> _outputPublisher;

    public DynamicMappingsService(ControllerServiceModel.IControllerAgregator controllerManager)
    {
        _controllerManager = controllerManager;
        _inputPublisher = new Publisher<ElleLio.GRPC.DynamicMappingsChangedEvent>();
        _outputPublisher = new Publisher<ElleLio.GRPC.DynamicMappingsChangedEvent>();
        // These subscriptions stay in place until Stop removes them, so Stop must be called when
        // the service is retired or the store keeps invoking these handlers.
        ChannelMappingsDataStore.OutputMappingsChanged += OnOutputMappingsChanged;
        ChannelMappingsDataStore.InputMappingsChanged += OnInputMappignsChanged;
    }

    public ServerServiceDefinition BindService()
    {
        return DynamicMappings.BindService(this);
    }

    /// <summary>
    /// Calls BindService on every read, so each access builds a new definition.
    /// </summary>
    public ServerServiceDefinition ServerServiceDefinition => BindService();

    public void Stop()
    {
        ChannelMappingsDataStore.OutputMappingsChanged -= OnOutputMappingsChanged;
        ChannelMappingsDataStore.InputMappingsChanged -= OnInputMappignsChanged;
        // Handlers are detached before the publishers stop, so no store event is forwarded to a
        // publisher that has already stopped.
        _inputPublisher.Stop();
        _outputPublisher.Stop();
    }

    private void OnInputMappignsChanged(object? sender, ControllerServiceModel.Datastore.IChannelMappingsDataStore.ChannelMappingsChangedEvent e)
    {
        // Both handlers convert the store event with CreateEvent and notify through their own
        // publisher, not through a single shared one.
        _inputPublisher.NotifyObservers(CreateEvent(e.EntityId, e.Mappings));
    }

    private void OnOutputMappingsChanged(object? sender, ControllerServiceModel.Datastore.IChannelMappingsDataStore.ChannelMappingsChangedEvent e)
    {
        _outputPublisher.NotifyObservers(CreateEvent(e.EntityId, e.Mappings));
    }

    public override async Task ObserveDynamicInputMappings(DynamicMappingsSubscription request, IServerStreamWriter<ElleLio.GRPC.DynamicMappingsChangedEvent> responseStream, ServerCallContext context)
    {
        var observer = new ObserverContext<ElleLio.GRPC.DynamicMappingsChangedEvent>(responseStream, context);

        // Registering before the snapshot is posted means a change made while the snapshot is
        // being sent still reaches this caller; an entity may then arrive twice.
        var observerTask = _inputPublisher.AddObserver(observer);

        PostInitialInputMappingsEvents(observer);

        // Awaiting the publisher's task keeps the call open; returning earlier would end the
        // response stream.
        await observerTask;
    }

    public override async Task ObserveDynamicOutputMappings(DynamicMappingsSubscription request, IServerStreamWriter<ElleLio.GRPC.DynamicMappingsChangedEvent> responseStream, ServerCallContext context)
    {
        var observer = new ObserverContext<ElleLio.GRPC.DynamicMappingsChangedEvent>(responseStream, context);

        var observerTask = _outputPublisher.AddObserver(observer);

        PostInitialOutputMappingsEvents(observer);

        await observerTask;
    }

    private void PostInitialInputMappingsEvents(ObserverContext<ElleLio.GRPC.DynamicMappingsChangedEvent> observer)
    {
        // Each stored entry is published with a PublishEvent naming this observer, so the snapshot
        // is addressed to the new caller rather than broadcast through NotifyObservers.
        foreach (var entry in ChannelMappingsDataStore.GetInputMappings())
        {
            _inputPublisher.Publish(new PublishEvent<ElleLio.GRPC.DynamicMappingsChangedEvent>(observer, CreateEvent(entry.Key, entry.Value)));
        }
    }

    private void PostInitialOutputMappingsEvents(ObserverContext<ElleLio.GRPC.DynamicMappingsChangedEvent> observer)
    {
        foreach (var entry in ChannelMappingsDataStore.GetOutputMappings())
        {
            _outputPublisher.Publish(new PublishEvent<ElleLio.GRPC.DynamicMappingsChangedEvent>(observer, CreateEvent(entry.Key, entry.Value)));
        }
    }

    public override Task<ElleLio.GRPC.AddDynamicMappingResponse> AddDynamicInputMapping(ElleLio.GRPC.AddDynamicMappingRequest request, ServerCallContext context)
    {
        // The controller call runs inside the lambda given to HandleRequestSafe, and the task that
        // helper returns is the reply to the client.
        return RequestHandlerHelper.HandleRequestSafe(() =>
        {
            // The single mapping is wrapped in a one-element list so the same list-based
            // controller method serves both the single and the batch requests.
            _controllerManager.RedundantAvdeccEntitiesController.AddStreamPortInputAudioMappings(
                request.EntityIdList.ToList(),
                new[]
                {
                    new ControllerServiceModel.Datastore.Model.RelativeChannelMapping(
                        (ushort) request.Mapping.StreamIndex,
                        (ushort) request.Mapping.StreamChannel,
                        (ushort) request.Mapping.ClusterIndex)
                }.ToList());
            return Task.FromResult(new AddDynamicMappingResponse());
        });
    }

    public override Task<RemoveDynamicMappingResponse> RemoveDynamicInputMapping(RemoveDynamicMappingRequest request, ServerCallContext context)
    {
        return RequestHandlerHelper.HandleRequestSafe(() =>
        {
            _controllerManager.RedundantAvdeccEntitiesController.RemoveStreamPortInputAudioMappings(
                request.EntityIdList.ToList(),
                new[]
                {
                    new ControllerServiceModel.Datastore.Model.RelativeChannelMapping(
                        (ushort) request.Mapping.StreamIndex,
                        (ushort) request.Mapping.StreamChannel,
                        (ushort) request.Mapping.ClusterIndex)
                }.ToList());
            return Task.FromResult(new RemoveDynamicMappingResponse());
        });
    }

    public override Task<AddDynamicMappingsResponse> AddDynamicInputMappings(AddDynamicMappingsRequest request, ServerCallContext context)
    {
        return RequestHandlerHelper.HandleRequestSafe(() =>
        {
            // The whole entity list and the whole mapping list go to the controller in one call,
            // instead of one call per mapping.
            _controllerManager.RedundantAvdeccEntitiesController.AddStreamPortInputAudioMappings(
                request.EntityIdList.ToList(),
                request.Mappings.Select(m => new ControllerServiceModel.Datastore.Model.RelativeChannelMapping((ushort) m.StreamIndex, (ushort) m.StreamChannel, (ushort) m.ClusterIndex)).ToList());
            return Task.FromResult(new AddDynamicMappingsResponse());
        });
    }

    public override Task<RemoveDynamicMappingsResponse> RemoveDynamicInputMappings(RemoveDynamicMappingsRequest request, ServerCallContext context)
    {
        return RequestHandlerHelper.HandleRequestSafe(() =>
        {
            _controllerManager.RedundantAvdeccEntitiesController.RemoveStreamPortInputAudioMappings(
                request.EntityIdList.ToList(),
                request.Mappings.Select(m => new ControllerServiceModel.Datastore.Model.RelativeChannelMapping((ushort) m.StreamIndex, (ushort) m.StreamChannel, (ushort) m.ClusterIndex)).ToList());
            return Task.FromResult(new RemoveDynamicMappingsResponse());
        });
    }

    public override Task<SetDynamicMappingResponse> SetDynamicOutputMapping(SetDynamicMappingRequest request, ServerCallContext context)
    {
        return RequestHandlerHelper.HandleRequestSafe(() =>
        {
            // Unlike the input requests, this targets one entity, and the Select is passed without
            // ToList, so the conversion runs whenever the controller enumerates it.
            _controllerManager.RedundantAvdeccEntitiesController.SetStreamPortOutputAudioMappings(
                request.EntityId,
                request.Mappings.Select(m => new ControllerServiceModel.Datastore.Model.RelativeChannelMapping((ushort) m.StreamIndex, (ushort) m.StreamChannel, (ushort) m.ClusterIndex)));
            return Task.FromResult(new SetDynamicMappingResponse());
        });
    }

    public bool HasAnyObserver()
    {
        // True when either publisher has at least one observer, for example zero input and one
        // output observer.
        return _inputPublisher.NumberOfObservers + _outputPublisher.NumberOfObservers > 0;
    }

    /// <summary>
    /// Each mapping is cast to RelativeChannelMapping to read its three indexes, so a
    /// ChannelMapping of any other type raises InvalidCastException; an empty collection yields an
    /// empty list.
    /// </summary>
    public static List<ElleLio.GRPC.ChannelMapping> ConvertMappings(IReadOnlyCollection<ControllerServiceModel.Datastore.Model.ChannelMapping> value)
    {
        return value.ToList().ConvertAll(new Converter<ControllerServiceModel.Datastore.Model.ChannelMapping, ElleLio.GRPC.ChannelMapping>((m) => new ElleLio.GRPC.ChannelMapping() { ClusterIndex = ((ControllerServiceModel.Datastore.Model.RelativeChannelMapping) m).ClusterIndex, StreamChannel = ((ControllerServiceModel.Datastore.Model.RelativeChannelMapping) m).StreamChannel, StreamIndex = ((ControllerServiceModel.Datastore.Model.RelativeChannelMapping) m).StreamIndex }));
    }

    private ElleLio.GRPC.DynamicMappingsChangedEvent CreateEvent(ulong entityId, IReadOnlyCollection<ControllerServiceModel.Datastore.Model.ChannelMapping> value)
    {
        var result = new DynamicMappingsChangedEvent
        {
            EntityId = entityId
        };
        // Mappings is a repeated field with no setter, so converted entries are appended rather
        // than assigned.
        result.Mappings.AddRange(ConvertMappings(value));
        return result;
    }

    /// <summary>
    /// Read through the aggregator on every use rather than cached in a field.
    /// </summary>
    private ControllerServiceModel.Datastore.IChannelMappingsDataStore ChannelMappingsDataStore => _controllerManager.ChannelMappingsDataStore;
}
