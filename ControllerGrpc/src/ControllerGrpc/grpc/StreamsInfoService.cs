/*
 * Serves AVDECC stream names, formats, dynamic info and output signaling to gRPC clients as
 * server-streaming subscriptions, and offers unary calls that set stream names and output
 * presentation time. The constructor hooks datastore change events, and each handler turns an
 * event into an update message that one Publisher per update kind pushes to its subscribed
 * clients. Each Observe call first adds the client as an observer, then sends that client a
 * snapshot read from the datastore, and stays open until the observer's task finishes. Input
 * dynamic info passes through a per-stream latency cache, so an event with unchanged latency is
 * not republished. Stop detaches the event handlers and stops every publisher.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using Grpc.Core;
using ElleLio.GRPC;
using NLog;

namespace ControllerGrpc.grpc;

/// <summary>
/// Instances subscribe to datastore events as soon as they are built, so each one stays attached to
/// the store until Stop is called.
/// </summary>
internal class StreamsInfoService : StreamsInfo.StreamsInfoBase, IGrpcService
{
    /// <summary>
    /// The datastore serves two roles: its events drive live updates, and its getters supply the
    /// snapshot each new subscriber receives.
    /// </summary>
    private readonly IAvdeccStreamInfoDataStore _dataStore;
    /// <summary>
    /// Only the Set calls use the controller, and those handlers publish nothing themselves.
    /// </summary>
    private readonly IRedundantAvdeccEntitiesController _entitiesController;

    public StreamsInfoService(
        IAvdeccStreamInfoDataStore dataStore,
        IRedundantAvdeccEntitiesController entitiesController)
    {
        _dataStore = dataStore;
        _entitiesController = entitiesController;
        // Subscribing in the constructor means events raised before any client connects are still
        // handled; they are published with no observers and are not replayed, because new clients
        // get the datastore snapshot instead.
        RegisterStreamsUpdatesService();
    }

    /// <summary>
    /// Input and output names share a message type but have separate publishers, so a client
    /// subscribed to input names never receives output name updates; the same split applies to
    /// formats.
    /// </summary>
    private readonly Publisher<StreamNameUpdate> _inputStreamNamePublisher = new Publisher<StreamNameUpdate>();
    private readonly Publisher<StreamNameUpdate> _outputStreamNamePublisher = new Publisher<StreamNameUpdate>();
    private readonly Publisher<StreamFormatUpdate> _inputStreamFormatPublisher = new Publisher<StreamFormatUpdate>();
    private readonly Publisher<StreamFormatUpdate> _outputStreamFormatPublisher = new Publisher<StreamFormatUpdate>();
    private readonly Publisher<StreamInputDynamicInfoUpdate> _inputStreamDynamicInfoPublisher = new Publisher<StreamInputDynamicInfoUpdate>();
    private readonly Publisher<StreamOutputDynamicInfoUpdate> _outputStreamDynamicInfoPublisher = new Publisher<StreamOutputDynamicInfoUpdate>();
    private readonly Publisher<StreamOutputSignalingInfoUpdate> _outputStreamSignalingInfoPublisher = new Publisher<StreamOutputSignalingInfoUpdate>();

    /// <summary>
    /// Maps a key of the form "entityId:streamIndex" (entity 5, stream 2 gives "5:2") to the last
    /// MSRP accumulated latency published for that input stream; the dynamic-info handler locks on
    /// it.
    /// </summary>
    private readonly Dictionary<string, uint> _inputStreamDynamicInfoCache = [];

    /// <summary>
    /// True when any of the seven publishers has at least one observer; for example, a single
    /// client watching output signaling gives a sum of 1, which is greater than 0.
    /// </summary>
    private bool Active =>
        _outputStreamNamePublisher.NumberOfObservers +
        _inputStreamNamePublisher.NumberOfObservers +
        _inputStreamFormatPublisher.NumberOfObservers +
        _outputStreamFormatPublisher.NumberOfObservers +
        _inputStreamDynamicInfoPublisher.NumberOfObservers +
        _outputStreamDynamicInfoPublisher.NumberOfObservers +
        _outputStreamSignalingInfoPublisher.NumberOfObservers > 0;

    public ServerServiceDefinition BindService() => StreamsInfo.BindService(this);

    /// <summary>
    /// Each read calls BindService again, so every access builds a fresh definition bound to this
    /// instance.
    /// </summary>
    public ServerServiceDefinition ServerServiceDefinition => BindService();

    public bool HasAnyObserver() => Active;

    /// <summary>
    /// Forwards the event's entity, stream index and new name unchanged to every output-name
    /// subscriber.
    /// </summary>
    private void OnOutputStreamNameChanged(
        object? sender,
        StreamNameChangedEvent e) =>
        _outputStreamNamePublisher.NotifyObservers(new StreamNameUpdate()
        {
            EntityId = e.EntityId,
            StreamIndex = e.StreamIndex,
            Name = e.Name
        });

    private void OnInputStreamNameChanged(
        object? sender,
        StreamNameChangedEvent e) =>
        _inputStreamNamePublisher.NotifyObservers(new StreamNameUpdate()
        {
            EntityId = e.EntityId,
            StreamIndex = e.StreamIndex,
            Name = e.Name
        });

    /// <summary>
    /// Copies the event's current format into the update; input and output format handlers differ
    /// only in the publisher used.
    /// </summary>
    private void OnInputStreamFormatChanged(
        object? sender,
        StreamCurrentFormatChangedEvent e) =>
        _inputStreamFormatPublisher.NotifyObservers(new StreamFormatUpdate()
        {
            EntityId = e.EntityId,
            StreamIndex = e.StreamIndex,
            Format = e.CurrentFormat
        });

    private void OnOutputStreamFormatChanged(
        object? sender,
        StreamCurrentFormatChangedEvent e) =>
        _outputStreamFormatPublisher.NotifyObservers(new StreamFormatUpdate()
        {
            EntityId = e.EntityId,
            StreamIndex = e.StreamIndex,
            Format = e.CurrentFormat
        });

    /// <summary>
    /// Drops events whose latency matches the last value published for that stream, so repeated
    /// dynamic-info events with unchanged latency do not reach clients.
    /// </summary>
    private void OnInputStreamDynamicInfoChanged(
        object? sender,
        StreamInputDynamicInfoChangedEvent e)
    {
        lock (_inputStreamDynamicInfoCache)
        {
            // With "5:2" cached at 100, an event carrying 100 returns here, while an event
            // carrying 120 falls through, overwrites the cache and is published; a stream seen for
            // the first time always falls through.
            if (_inputStreamDynamicInfoCache.TryGetValue($"{e.EntityId}:{e.StreamIndex}", out var cachedLatency)
                && cachedLatency == e.DynamicInfo.MsrpAccumulatedLatency)
            {
                return;
            }

            // The indexer inserts the key on first sight and overwrites it afterwards.
            _inputStreamDynamicInfoCache[$"{e.EntityId}:{e.StreamIndex}"] = e.DynamicInfo.MsrpAccumulatedLatency;
        }

        // Publishing happens outside the lock, so observers never run while the cache is held.
        // Updates from this path report the MSRP latency error currently held in the store.
        PublishStreamDynamicInfoChange(e.EntityId, e.StreamIndex, e.DynamicInfo,
            _dataStore.GetInputStreamMSRPErrors(e.EntityId).TryGetValue(e.StreamIndex, out var hasError) && hasError);
    }

    /// <summary>
    /// Drops every cached latency for the entity that went offline, so its streams publish their
    /// next latency even if it matches the value seen before.
    /// </summary>
    private void OnEntityOffline(
        object? sender,
        EntityOfflineEventArgs entityId)
    {
        // The trailing colon in the prefix keeps entity 12 from also matching keys of entity 123;
        // ToList copies the keys first because removing from the dictionary while enumerating its
        // Keys would throw.
        foreach (var key in _inputStreamDynamicInfoCache.Keys.Where(key => key.StartsWith($"{entityId.EntityId}:")).ToList())
        {
            _inputStreamDynamicInfoCache.Remove(key);
        }
    }

    /// <summary>
    /// Unlike the input path, output dynamic info has no cache, so every event is published even
    /// when the latency has not changed.
    /// </summary>
    private void OnOutputStreamDynamicInfoChanged(
        object? sender,
        StreamOutputDynamicInfoChangedEvent e) =>
        _outputStreamDynamicInfoPublisher.NotifyObservers(new StreamOutputDynamicInfoUpdate()
        {
            EntityId = e.EntityId,
            StreamIndex = e.StreamIndex,
            MsrpAccumulatedLatency = e.DynamicInfo.MsrpAccumulatedLatency
        });

    /// <summary>
    /// Republishes a stream's input dynamic info when its MSRP latency error flag changes, taking
    /// the latency from the datastore and the flag from the event; nothing is sent if the store
    /// holds no dynamic info for that stream.
    /// </summary>
    private void OnInputStreamMsrpLatencyErrorChanged(
        object? sender,
        StreamMsrpLatencyErrorChangedEvent e)
    {
        if (_dataStore.GetInputStreamDynamicInfo(e.EntityId).TryGetValue(e.StreamIndex, out var dynamicInfo))
        {
            PublishStreamDynamicInfoChange(e.EntityId, e.StreamIndex, dynamicInfo, e.HasError);
        }
    }

    /// <summary>
    /// Shared by the dynamic-info and latency-error handlers so both produce the same message,
    /// pairing a latency with the over-latency flag the caller supplies.
    /// </summary>
    private void PublishStreamDynamicInfoChange(
        ulong entityId,
        ushort streamIndex,
        StreamInputDynamicInfo dynamicInfo,
        bool hasError)
    {
        _inputStreamDynamicInfoPublisher.NotifyObservers(new StreamInputDynamicInfoUpdate()
        {
            EntityId = entityId,
            StreamIndex = streamIndex,
            MsrpAccumulatedLatency = dynamicInfo.MsrpAccumulatedLatency,
            IsMsrpOverLatency = hasError
        });
    }

    /// <summary>
    /// Copies each signal indicator pair into the message's indicator map before publishing.
    /// </summary>
    private void OnStreamOutputSignalingInfoChanged(
        object? sender, 
        StreamOutputSignalingInfoChangedEvent e)
    {
        var message = new StreamOutputSignalingInfoUpdate()
        {
            EntityId = e.EntityId,
            StreamIndex = e.StreamIndex
        };

        foreach ( var si in e.SignalIndicators )
        {
            message.SignalingIndicators.Add(si.Key, si.Value);
        }

        _outputStreamSignalingInfoPublisher.NotifyObservers(message);
    } 

    /// <summary>
    /// Every Observe method follows one pattern: wrap the response stream and call context in an
    /// observer, add it to the matching publisher, post the snapshot to that observer alone, then
    /// keep the call open by awaiting the add task.
    /// </summary>
    public override Task ObserveInputStreamsName(
        StreamInfoNameSubscription request, 
        IServerStreamWriter<StreamNameUpdate> responseStream,
        ServerCallContext context)
    {
        async Task writeToStream()
        {
            ObserverContext<StreamNameUpdate> observableResponseStream = new (responseStream, context);

            // Adding the observer before reading the snapshot means a change made while the
            // snapshot is being read still reaches this client as a live update instead of falling
            // between the two.
            Task addStreamTask = _inputStreamNamePublisher.AddObserver(observableResponseStream);

            PostInitialInputStreamNameEvents(observableResponseStream);

            // The gRPC call ends when this task completes, and only then is the exit trace
            // written.
            await addStreamTask;

            System.Diagnostics.Trace.WriteLine("Exiting Input stream name stream call.");
        }

        return writeToStream();
    }

    public override Task ObserveOutputStreamsName(
        StreamInfoNameSubscription request, 
        IServerStreamWriter<StreamNameUpdate> responseStream, 
        ServerCallContext context)
    {
        async Task writeToStream()
        {
            ObserverContext<StreamNameUpdate> observableResponseStream = new (responseStream, context);

            Task addStreamTask = _outputStreamNamePublisher.AddObserver(observableResponseStream);

            PostInitialOutputStreamNameEvents(observableResponseStream);

            await addStreamTask;

            System.Diagnostics.Trace.WriteLine("Exiting Output stream name stream call.");
        }

        return writeToStream();
    }

    /// <summary>
    /// Walks every entity in the datastore and posts one name update per input stream, addressed
    /// only to the new observer; entities with no input stream names add nothing.
    /// </summary>
    private void PostInitialInputStreamNameEvents(ObserverContext<StreamNameUpdate> observableResponseStream)
    {
        foreach (var entityId in _dataStore.GetEntityIds())
        {
            foreach (var nameItem in _dataStore.GetInputStreamNames(entityId))
            {
                _inputStreamNamePublisher.Publish(
                    new(
                        observableResponseStream, 
                        new StreamNameUpdate()
                        {
                            EntityId = entityId,
                            StreamIndex = nameItem.Key,
                            Name = nameItem.Value
                        }
                    )
                );
            }
        }
    }

    private void PostInitialOutputStreamNameEvents(ObserverContext<StreamNameUpdate> observableResponseStream)
    {
        foreach (var entityId in _dataStore.GetEntityIds())
        {
            foreach (var nameItem in _dataStore.GetOutputStreamNames(entityId))
            {
                _outputStreamNamePublisher.Publish(
                    new(
                        observableResponseStream, 
                        new StreamNameUpdate()
                        {
                            EntityId = entityId,
                            StreamIndex = nameItem.Key,
                            Name = nameItem.Value
                        }
                    )
                );
            }
        }
    }

    /// <summary>
    /// StreamIndex is cast to ushort, so values above 65535 wrap (65537 becomes 1). The redundant
    /// flag counts only when the optional field is present and true; if the field is absent,
    /// UpdateRedundant is false.
    /// </summary>
    public override Task<SetStreamNameResponse> SetInputStreamName(
        SetStreamNameRequest request, 
        ServerCallContext context)
    {
        _entitiesController.SetInputStreamName(
            request.EntityId,
            (ushort)request.StreamIndex,
            request.Name,
            request.HasUpdateRedundant && request.UpdateRedundant);

        // The empty response is returned once the controller call returns; any exception it throws
        // escapes before a response is built.
        return Task.FromResult(new SetStreamNameResponse());
    }

    /// <summary>
    /// Mirrors SetInputStreamName for output streams, with the same index cast and redundant-flag
    /// rule.
    /// </summary>
    public override Task<SetStreamNameResponse> SetOutputStreamName(
        SetStreamNameRequest request, 
        ServerCallContext context)
    {
        _entitiesController.SetOutputStreamName(
            request.EntityId,
            (ushort)request.StreamIndex,
            request.Name,
            request.HasUpdateRedundant && request.UpdateRedundant);

        return Task.FromResult(new SetStreamNameResponse());
    }

    public override Task ObserveInputStreamsFormat(
        StreamInfoFormatSubscription request, 
        IServerStreamWriter<StreamFormatUpdate> responseStream, 
        ServerCallContext context)
    {
        async Task writeToStream()
        {
            ObserverContext<StreamFormatUpdate> observableResponseStream = new(responseStream, context);

            // Adding the observer first follows the same ordering reason as the name
            // subscriptions.
            Task addStreamTask = _inputStreamFormatPublisher.AddObserver(observableResponseStream);

            PostInitialInputStreamFormatEvents(observableResponseStream);

            await addStreamTask;

            System.Diagnostics.Trace.WriteLine("Exiting Input stream format stream call.");
        }

        return writeToStream();
    }

    public override Task ObserveOutputStreamsFormat(
        StreamInfoFormatSubscription request, 
        IServerStreamWriter<StreamFormatUpdate> responseStream, 
        ServerCallContext context)
    {
        async Task writeToStream()
        {
            ObserverContext<StreamFormatUpdate> observableResponseStream = new(responseStream, context);

            Task addStreamTask = _outputStreamFormatPublisher.AddObserver(observableResponseStream);

            PostInitialOutputStreamFormatEvents(observableResponseStream);

            await addStreamTask;

            System.Diagnostics.Trace.WriteLine("Exiting Output stream format stream call.");
        }

        return writeToStream();
    }

    /// <summary>
    /// Posts one format update per input stream of each entity to the new observer only, using each
    /// stream's current format from the store.
    /// </summary>
    private void PostInitialInputStreamFormatEvents(ObserverContext<StreamFormatUpdate> observableResponseStream)
    {
        foreach (var entityId in _dataStore.GetEntityIds())
        {
            foreach (var formatItem in _dataStore.GetInputStreamFormats(entityId))
            {
                _inputStreamFormatPublisher.Publish(
                    new(
                        observableResponseStream,
                        new StreamFormatUpdate()
                        {
                            EntityId = entityId,
                            StreamIndex = formatItem.Key,
                            Format = formatItem.Value
                        }
                    )
                );
            }
        }
    }

    /// <summary>
    /// Output counterpart of the input format snapshot, reading formats from the output side of the
    /// store.
    /// </summary>
    private void PostInitialOutputStreamFormatEvents(ObserverContext<StreamFormatUpdate> observableResponseStream)
    {
        foreach (var entityId in _dataStore.GetEntityIds())
        {
            foreach (var formatItem in _dataStore.GetOutputStreamFormats(entityId))
            {
                _outputStreamFormatPublisher.Publish(
                    new(observableResponseStream, new StreamFormatUpdate()
                    {
                        EntityId = entityId,
                        StreamIndex = formatItem.Key,
                        Format = formatItem.Value
                    })
                );
            }
        }
    }

    /// <summary>
    /// Clients of this call receive both the snapshot and live updates that carry the over-latency
    /// flag along with the latency.
    /// </summary>
    public override Task ObserveInputStreamsDynamicInfo(
        StreamInputDynamicInfoSubscription request,
        IServerStreamWriter<StreamInputDynamicInfoUpdate> responseStream, 
        ServerCallContext context)
    {
        async Task writeToStream()
        {
            ObserverContext<StreamInputDynamicInfoUpdate> observableResponseStream = new(responseStream, context);

            Task addStreamTask = _inputStreamDynamicInfoPublisher.AddObserver(observableResponseStream);

            PostInitialInputStreamDynamicInfoEvents(observableResponseStream);

            await addStreamTask;

            System.Diagnostics.Trace.WriteLine("Exiting Input stream dynamic info stream call.");
        }

        return writeToStream();
    }

    public override Task ObserveOutputStreamsDynamicInfo(
        StreamOutputDynamicInfoSubscription request, 
        IServerStreamWriter<StreamOutputDynamicInfoUpdate> responseStream, 
        ServerCallContext context)
    {
        async Task writeToStream()
        {
            ObserverContext<StreamOutputDynamicInfoUpdate> observableResponseStream = new(responseStream, context);

            Task addStreamTask = _outputStreamDynamicInfoPublisher.AddObserver(observableResponseStream);

            PostInitialOutputStreamDynamicInfoEvents(observableResponseStream);

            await addStreamTask;

            System.Diagnostics.Trace.WriteLine("Exiting Output stream dynamic info stream call.");
        }

        return writeToStream();
    }

    /// <summary>
    /// Reads each entity's MSRP error map once and looks up every stream in it; a stream with no
    /// entry in the error map is reported as not over latency.
    /// </summary>
    private void PostInitialInputStreamDynamicInfoEvents(ObserverContext<StreamInputDynamicInfoUpdate> observableResponseStream)
    {
        foreach (var entityId in _dataStore.GetEntityIds())
        {
            var inputStreamMsrpErrors = _dataStore.GetInputStreamMSRPErrors(entityId);

            foreach (var streamInfoItem in _dataStore.GetInputStreamDynamicInfo(entityId))
            {
                _inputStreamDynamicInfoPublisher.Publish(
                    new(
                        observableResponseStream,
                        new StreamInputDynamicInfoUpdate()
                        {
                            EntityId = entityId,
                            StreamIndex = streamInfoItem.Key,
                            MsrpAccumulatedLatency = streamInfoItem.Value.MsrpAccumulatedLatency,
                            IsMsrpOverLatency = inputStreamMsrpErrors.TryGetValue(streamInfoItem.Key, out var v) && v
                        }
                    )
                );
            }
        }
    }

    /// <summary>
    /// Sends the latency of each output stream of each entity; output updates carry no error flag.
    /// </summary>
    private void PostInitialOutputStreamDynamicInfoEvents(ObserverContext<StreamOutputDynamicInfoUpdate> observableResponseStream)
    {
        foreach (var entityId in _dataStore.GetEntityIds())
        {
            foreach (var dynamicInfoItem in _dataStore.GetOutputStreamDynamicInfo(entityId))
            {
                _outputStreamDynamicInfoPublisher.Publish(
                    new(
                        observableResponseStream,
                        new StreamOutputDynamicInfoUpdate()
                        {
                            EntityId = entityId,
                            StreamIndex = dynamicInfoItem.Key,
                            MsrpAccumulatedLatency = dynamicInfoItem.Value.MsrpAccumulatedLatency
                        }
                    )
                );
            }
        }
    }

    /// <summary>
    /// Sets the presentation time on the output stream through the controller; StreamIndex is
    /// narrowed to ushort as in the name setters, and this request has no redundant option.
    /// </summary>
    public override Task<SetPresentationTimeResponse> SetStreamPresentationTime(
        SetPresentationTimeRequest request, 
        ServerCallContext context)
    {
        _entitiesController.SetOutputStreamPresentationTime(request.EntityId, (ushort)request.StreamIndex, request.PresentationTime);

        return Task.FromResult(new SetPresentationTimeResponse());
    }

    /// <summary>
    /// Hooks seven datastore events; Stop must detach the same seven handlers, or the store keeps
    /// calling into this instance.
    /// </summary>
    private void RegisterStreamsUpdatesService()
    {
        _dataStore.OutputStreamNameChanged += OnOutputStreamNameChanged;
        _dataStore.InputStreamNameChanged += OnInputStreamNameChanged;
        _dataStore.InputStreamFormatChanged += OnInputStreamFormatChanged;
        _dataStore.OutputStreamFormatChanged += OnOutputStreamFormatChanged;
        _dataStore.InputStreamDynamicInfoChanged += OnInputStreamDynamicInfoChanged;
        _dataStore.OutputStreamDynamicInfoChanged += OnOutputStreamDynamicInfoChanged;
        _dataStore.StreamOutputSignalingInfoChanged += OnStreamOutputSignalingInfoChanged;
    }

    /// <summary>
    /// Handlers are detached before the publishers stop, so no new store event is routed to a
    /// publisher once it is stopped. The latency cache is left as it is.
    /// </summary>
    public void Stop()
    {
        _dataStore.OutputStreamNameChanged -= OnOutputStreamNameChanged;
        _dataStore.InputStreamNameChanged -= OnInputStreamNameChanged;
        _dataStore.InputStreamFormatChanged -= OnInputStreamFormatChanged;
        _dataStore.OutputStreamFormatChanged -= OnOutputStreamFormatChanged;
        _dataStore.InputStreamDynamicInfoChanged -= OnInputStreamDynamicInfoChanged;
        _dataStore.OutputStreamDynamicInfoChanged -= OnOutputStreamDynamicInfoChanged;
        _dataStore.StreamOutputSignalingInfoChanged -= OnStreamOutputSignalingInfoChanged;

        _inputStreamNamePublisher.Stop();
        _outputStreamNamePublisher.Stop();
        _inputStreamFormatPublisher.Stop();
        _outputStreamFormatPublisher.Stop();
        _inputStreamDynamicInfoPublisher.Stop();
        _outputStreamDynamicInfoPublisher.Stop();
        _outputStreamSignalingInfoPublisher.Stop();
    }

    /// <summary>
    /// Builds one signaling message per output stream, copying that stream's indicator map into it,
    /// and posts it only to the new observer.
    /// </summary>
    private void PostInitialOutputStreamSignalingInfoEvents(ObserverContext<StreamOutputSignalingInfoUpdate> observableResponseStream)
    {
        foreach (var entityId in _dataStore.GetEntityIds())
        {
            foreach(var signalingInfo in _dataStore.GetOutputStreamSignaling(entityId))
            {
                var message = new StreamOutputSignalingInfoUpdate()
                {
                    EntityId = entityId,
                    StreamIndex = signalingInfo.Key
                };

                foreach(var indicator in signalingInfo.Value)
                {
                    message.SignalingIndicators.Add(indicator.Key, indicator.Value);
                }

                _outputStreamSignalingInfoPublisher.Publish(
                    new(
                        observableResponseStream,
                        message
                    )
                );
            }
        }
    }

    /// <summary>
    /// Same add-then-snapshot pattern as the other subscriptions, applied to output stream
    /// signaling indicators.
    /// </summary>
    public override Task ObserveOutputStreamsSignaling(
        StreamOutputSignalingSubscription request, 
        IServerStreamWriter<StreamOutputSignalingInfoUpdate> responseStream, 
        ServerCallContext context)
    {
        async Task writeToStream()
        {
            ObserverContext<StreamOutputSignalingInfoUpdate> observableResponseStream = new(responseStream, context);

            Task addStreamTask = _outputStreamSignalingInfoPublisher.AddObserver(observableResponseStream);

            PostInitialOutputStreamSignalingInfoEvents(observableResponseStream);

            await addStreamTask;

            System.Diagnostics.Trace.WriteLine("Exiting Output stream signaling stream call.");
        }

        return writeToStream();
    }
}
