/*
 * Keeps per-stream subscribers to presentation-time state for AVB output streams and derives that
 * state from the redundant connections list. A caller subscribes with
 * ObservePresentationTimeStateForStream, which stores its handler and returns the current state.
 * Whenever the connections list changes, every handler registered for an affected stream is called
 * with a freshly resolved state. Unobserve removes a handler.
 */
using Model.Controller;
using Model.StreamInfo;
using Model.Utils;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services;

public class PresentationTimeService : IPresentationTimeService
{
    private readonly IRedundantConnectionsService _redundantConnectionsService;
    /// <summary>
    /// A single stream can hold several handlers in its list.
    /// </summary>
    private readonly Dictionary<IAvbOutputStream, List<EventHandler<StreamPresentationTimeStateUpdatedEventArgs>>> _handlers;

    public PresentationTimeService(IRedundantConnectionsService redundantConnectionsService)
    {
        _redundantConnectionsService = redundantConnectionsService;
        _handlers = new Dictionary<IAvbOutputStream, List<EventHandler<StreamPresentationTimeStateUpdatedEventArgs>>>();
        _redundantConnectionsService.ConnectionsChanged += RedundantConnectionsServiceOnConnectionsListChanged;
    }

    private void RedundantConnectionsServiceOnConnectionsListChanged(object? sender, RedundantConnectionsConnectionsListChangedEventArgs args)
    {
        // With no subscribers there is nothing to notify, so the changed-stream list is never
        // built.
        if (_handlers.Count == 0)
            return;

        // On Cleared, every observed stream counts as changed. Otherwise the primary and redundant
        // talker core streams of both added and removed connections are collected. OfType drops a
        // missing redundant stream, and Distinct ensures a stream is listed once.
        List<IAvbOutputStream> changedStreams = args.Cleared
                                 ? [.. _handlers.Keys]
                                 : [.. args.Added.Concat(args.Removed).SelectMany<ViewModels.CommonObservables.ConnectionData, IAvbOutputStream>(c => [
                                    c.TalkerStream.CoreStream,
                                    c.TalkerStream.RedundantStream?.CoreStream
                                 ]).OfType<IAvbOutputStream>().Distinct()];
        // ToList collects every matching stream and handler pair before any handler is invoked.
        _handlers.FlattenPairs(true)
                 .Where(t => changedStreams.Contains(t.Item1))
                 .ToList()
                 .ForEach(t => t.Item2.Invoke(t.Item1, new(ResolveStateForStream(t.Item1))));
    }

    public StreamPresentationTimeState ResolveStateForStream(IAvbOutputStream stream)
    {
        // A connection matches when its talker is the stream's device and its talker stream has
        // the stream's index.
        var latencies = _redundantConnectionsService.Connections
                                                    .Where(c => c.Talker.EntityId == stream.ParentDevice.EntityId
                                                                && c.TalkerStream.HasIndex((int)stream.Index))
                                                    .Select(c => c.ListenerStream.MaxRedundantAccumulatedLatency);
        // The largest latency decides the state, so listeners at 2 and 5 give 5, and IsStreaming
        // is true. With no match, default latency is used and IsStreaming is false.
        return latencies.Any()
                   ? new(PresentationTime.FromMsrpLatency(latencies.Max()), true)
                   : new(PresentationTime.FromMsrpLatency(default));
    }

    public StreamPresentationTimeState ObservePresentationTimeStateForStream(IAvbOutputStream stream, EventHandler<StreamPresentationTimeStateUpdatedEventArgs> handler)
    {
        _handlers.AddToList(stream, handler, false);
        // The returned state lets the caller start out before any change event arrives.
        return ResolveStateForStream(stream);
    }

    public void UnobservePresentationTimeStateForStream(IAvbOutputStream stream, EventHandler<StreamPresentationTimeStateUpdatedEventArgs> handler)
    {
        _handlers.RemoveFromList(stream, handler, false);
    }
}
