/*
 * Serves audio cluster names over gRPC: the two setter calls forward renames to the redundant
 * AVDECC entities controller, and the two streaming calls let clients watch input or output name
 * changes. The constructor attaches handlers to the datastore's name-changed events, and each
 * handler pushes an update into its direction's publisher. Each publisher gets two delegates: one
 * asks the entities controller to discover remote entities, the other detaches that direction's
 * datastore handler. A streaming call registers its observer, queues a snapshot of the current
 * names to it, then awaits the observer's task.
 */
#pragma warning disable IDE0063 // Use simple 'using' statement

using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;

using Grpc.Core;

using System;
using System.Threading.Tasks;
using System.Linq;

using ElleLio.GRPC;

namespace ControllerGrpc.grpc;

internal class AudioClustersService : ElleLio.GRPC.AudioClusters.AudioClustersBase, IGrpcService
{
    private readonly IControllerAgregator _controllerManager;
    /// <summary>
    /// Input and output use separate publishers, so a subscriber to one direction never receives
    /// the other direction's updates.
    /// </summary>
    private readonly Publisher<AudioClusterNameUpdated> _inputNamePublisher;
    private readonly Publisher<AudioClusterNameUpdated> _outputNamePublisher;

    public AudioClustersService(IControllerAgregator controllerManager)
    {
        _controllerManager = controllerManager;

        // The controller is read once here, so both discovery delegates use the instance returned
        // at construction.
        var entitiesController = _controllerManager.RedundantAvdeccEntitiesController;
        _inputNamePublisher = new(() =>
                                 {
                                    entitiesController.DiscoverRemoteEntities();
                                    return Task.CompletedTask;
                                 },
                                 () =>
                                 {
                                    // Only the input handler is detached here; nothing in this
                                    // class attaches it again.
                                    AudioClusterDataStore.InputAudioChannelNameChanged -= OnInputAudioChannelNameChanged;
                                    return Task.CompletedTask;
                                 });

        _outputNamePublisher = new(() =>
                                  {
                                     entitiesController.DiscoverRemoteEntities();
                                     return Task.CompletedTask;
                                  },
                                  () =>
                                  {
                                     AudioClusterDataStore.OutputAudioChannelNameChanged -= OnOutputAudioChannelNameChanged;
                                     return Task.CompletedTask;
                                  });


        // Handlers are attached only after both publishers are assigned, so an early event cannot
        // reach a null publisher field.
        AudioClusterDataStore.OutputAudioChannelNameChanged += OnOutputAudioChannelNameChanged;
        AudioClusterDataStore.InputAudioChannelNameChanged += OnInputAudioChannelNameChanged;
    }

    public ServerServiceDefinition ServerServiceDefinition => ElleLio.GRPC.AudioClusters.BindService(this);

    /// <summary>
    /// The datastore is read through the aggregator on every access, so attaching and detaching
    /// handlers both use whatever instance it returns at that moment.
    /// </summary>
    private IAudioClusterDataStore AudioClusterDataStore => _controllerManager.AudioClusterDataStore;

    /// <summary>
    /// True if either direction has at least one observer: 0 input and 2 output gives 2 &gt; 0, so
    /// true.
    /// </summary>
    private bool HasObservers => _inputNamePublisher.NumberOfObservers + _outputNamePublisher.NumberOfObservers > 0;

    public bool HasAnyObserver() => HasObservers;

    /// <summary>
    /// Both publishers are stopped together, whether or not either one currently has observers.
    /// </summary>
    public void Stop()
    {
        _inputNamePublisher.Stop();
        _outputNamePublisher.Stop();
    }

    private void OnOutputAudioChannelNameChanged(object? sender, AudioChannelNameChangedEvent e)
    {
        // Maps the datastore event onto the wire message, with the event's GlobalIndex sent as
        // AudioClusterIndex.
        _outputNamePublisher.NotifyObservers(new() { EntityId = e.EntityId, AudioClusterIndex = e.GlobalIndex, Name = e.Name });
    }

    private void OnInputAudioChannelNameChanged(object? sender, AudioChannelNameChangedEvent e)
    {
        _inputNamePublisher.NotifyObservers(new() { EntityId = e.EntityId, AudioClusterIndex = e.GlobalIndex, Name = e.Name });
    }

    public override Task<SetAudioClusterNameResponse> SetAudioInputClusterName(SetAudioClusterNameRequest request, ServerCallContext context)
    {
        return RequestHandlerHelper.HandleRequestSafe(() =>
        {
            // The repeated entity id field is copied into a list, and the index is narrowed to
            // ushort by an explicit cast. An empty response is returned once the controller call
            // comes back.
            _controllerManager.RedundantAvdeccEntitiesController.SetInputAudioClusterName(request.EntityIdList.ToList(), (ushort)request.AudioClusterIndex, request.Name);
            return Task.FromResult(new SetAudioClusterNameResponse());
        });
    }

    public override Task<SetAudioClusterNameResponse> SetAudioOutputClusterName(SetAudioClusterNameRequest request, ServerCallContext context)
    {
        return RequestHandlerHelper.HandleRequestSafe(() =>
        {
            // Mirrors the input setter but calls the output rename on the controller.
            _controllerManager.RedundantAvdeccEntitiesController.SetOutputAudioClusterName(request.EntityIdList.ToList(), (ushort)request.AudioClusterIndex, request.Name);
            return Task.FromResult(new SetAudioClusterNameResponse());
        });
    }

    /// <summary>
    /// The snapshot is queued once the observer is registered; later updates go through the
    /// publisher, and the call stays open as long as the observer.
    /// </summary>
    public override async Task ObserveAudioInputClusterNames(AudioClusterNameSubscription request, IServerStreamWriter<AudioClusterNameUpdated> responseStream, ServerCallContext context)
    {
        var observerContext = new ObserverContext<AudioClusterNameUpdated>(responseStream, context);
        // The observer is registered before the snapshot is posted, so the targeted events below
        // have a known recipient. Its task is awaited only after posting.
        var observerTask = _inputNamePublisher.AddObserver(observerContext);

        PostInitialInputNameEvents(observerContext);
        await observerTask;
    }

    public override async Task ObserveAudioOutputClusterNames(AudioClusterNameSubscription request, IServerStreamWriter<AudioClusterNameUpdated> responseStream, ServerCallContext context)
    {
        var observerContext = new ObserverContext<AudioClusterNameUpdated>(responseStream, context);
        var observerTask = _outputNamePublisher.AddObserver(observerContext);

        PostInitialOutputNameEvents(observerContext);
        await observerTask;
    }

    /// <summary>
    /// Sends one event per input cluster of every entity, addressed only to this observer rather
    /// than broadcast. For example, 2 entities with 3 input clusters each give 6 events.
    /// </summary>
    private void PostInitialInputNameEvents(ObserverContext<AudioClusterNameUpdated> observer)
    {
        foreach (var entityId in AudioClusterDataStore.GetEntityIds())
        {
            foreach (var audioClusterStatic in AudioClusterDataStore.GetInputAudioClusterNames(entityId))
            {
                _inputNamePublisher.Publish(new PublishEvent<AudioClusterNameUpdated>(observer, new() { EntityId = entityId, AudioClusterIndex = audioClusterStatic.GlobalIndex, Name = audioClusterStatic.Name}));
            }
        }
    }

    /// <summary>
    /// Same as the input snapshot, but reads the output cluster names and publishes through the
    /// output publisher.
    /// </summary>
    private void PostInitialOutputNameEvents(ObserverContext<AudioClusterNameUpdated> observer)
    {
        foreach (var entityId in AudioClusterDataStore.GetEntityIds())
        {
            foreach (var audioClusterStatic in AudioClusterDataStore.GetOutputAudioClusterNames(entityId))
            {
                _outputNamePublisher.Publish(new PublishEvent<AudioClusterNameUpdated>(observer, new() { EntityId = entityId, AudioClusterIndex = audioClusterStatic.GlobalIndex, Name = audioClusterStatic.Name}));
            }
        }
    }
}
