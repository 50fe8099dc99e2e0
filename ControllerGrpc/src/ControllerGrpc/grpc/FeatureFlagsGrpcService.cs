/*
 * Exposes the controller's feature flags over gRPC: one unary call to set flags and one
 * server-streaming call to observe them. Set requests are translated from the wire enum into the
 * model enum and handed to the flag service. The flag service's change event is subscribed in the
 * constructor and fanned out to every stream through a shared publisher. Each new stream gets the
 * current full flag set as its first event. Stop detaches the event handler and stops the
 * publisher.
 */
using ControllerServiceModel;
using Grpc.Core;
using ElleLio.GRPC;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
namespace ControllerGrpc.grpc;

public partial class FeatureFlagsGrpcService : ElleLio.GRPC.FeatureFlagsGrpcService.FeatureFlagsGrpcServiceBase, IGrpcService
{
    /// <summary>
    /// Shared by all observe streams; registered observers receive change events and the per-stream
    /// initial snapshot.
    /// </summary>
    private readonly Publisher<ObserveFeatureFlagsEvent> _featureFlagsPublisher;
    private readonly IFeatureFlagsService _featureFlagsService;
    public FeatureFlagsGrpcService(IFeatureFlagsService featureFlagsService)
    {
        _featureFlagsService = featureFlagsService;
        _featureFlagsPublisher = new Publisher<ObserveFeatureFlagsEvent>();
        // This subscription is the only link from flag changes to streams, and Stop is the only
        // place it is removed.
        _featureFlagsService.FeatureFlagChanged += FeatureFlagsChanged;
    }
    public ServerServiceDefinition BindService()
    {
        return ElleLio.GRPC.FeatureFlagsGrpcService.BindService(this);
    }
    /// <summary>
    /// Calls BindService on every read, so each access builds a new definition bound to this same
    /// instance.
    /// </summary>
    public ServerServiceDefinition ServerServiceDefinition => BindService();
    public override Task<SetFeatureFlagsResponse> SetFeatureFlags(SetFeatureFlagsRequest request, ServerCallContext context)
    {
        return RequestHandlerHelper.HandleRequestSafe(() =>
        {
            // ToDictionary throws ArgumentException if the request names the same flag twice, and
            // MapFlag throws for an unknown kind, so in either case UpdateFlags is never called.
            _featureFlagsService.UpdateFlags(request.FlagStates.ToDictionary(x => MapFlag(x.Flag), x => x.State));
            return Task.FromResult(new SetFeatureFlagsResponse());
        });
    }
    public override Task ObserveFeatureFlags(ObserveFeatureFlagsRequest request, IServerStreamWriter<ObserveFeatureFlagsEvent> responseStream, ServerCallContext context)
    {
        try
        {
            var observerContext = new ObserverContext<ObserveFeatureFlagsEvent>(responseStream, context);
            // Registering before the snapshot is read means a change raised after this point is
            // delivered as a change event instead of being lost between snapshot and registration.
            var observerTask = _featureFlagsPublisher.AddObserver(observerContext);
            PostInitialObserveFeatureFlags(observerContext);
            // gRPC keeps the stream open until this returned task completes.
            return observerTask;
        }
        catch (Exception)
        {
            // A completed task ends the stream normally with an OK status and no events.
            return Task.CompletedTask;
        }
    }
    public void Stop()
    {
        _featureFlagsService.FeatureFlagChanged -= FeatureFlagsChanged;
        _featureFlagsPublisher?.Stop();
    }
    private void FeatureFlagsChanged(object? sender, FeatureFlagChangedEventArgs e)
    {
        // The event carries only the flags in e.FeatureFlags, unlike the initial snapshot, which
        // carries every flag from GetFlags.
        _featureFlagsPublisher.NotifyObservers(CreateFlagEvent(e.FeatureFlags));
    }
    public bool HasAnyObserver() => _featureFlagsPublisher.NumberOfObservers > 0;
    private void PostInitialObserveFeatureFlags(ObserverContext<ObserveFeatureFlagsEvent> observerContext)
    {
        // Sent only to this one observer, not broadcast to the other streams.
        _featureFlagsPublisher.Publish(new PublishEvent<ObserveFeatureFlagsEvent>(observerContext, CreateFlagEvent(_featureFlagsService.GetFlags())));
    }
    /// <summary>
    /// Produces one entry per dictionary pair, in enumeration order; an empty dictionary gives an
    /// event with no entries.
    /// </summary>
    private ObserveFeatureFlagsEvent CreateFlagEvent(IReadOnlyDictionary<ControllerServiceModel.FeatureFlag, bool> changedFlags)
    {
        var flagEvent = new ObserveFeatureFlagsEvent();
        flagEvent.FlagStates.AddRange(changedFlags.Select(x => new FeatureFlagStateEntry
        {
            Flag = MapFlag(x.Key),
            State = x.Value
        }));
        return flagEvent;
    }
    /// <summary>
    /// Wire-to-model mapping, the inverse of the overload below; for example
    /// FeatureFlagKind.Signaling becomes FeatureFlag.SignalingFeature. Any other value, including
    /// the enum's default, throws.
    /// </summary>
    private static ControllerServiceModel.FeatureFlag MapFlag(ElleLio.GRPC.FeatureFlagKind flag)
    {
        return flag switch
        {
            ElleLio.GRPC.FeatureFlagKind.RedundantController => ControllerServiceModel.FeatureFlag.RedundantController,
            ElleLio.GRPC.FeatureFlagKind.AemCache => ControllerServiceModel.FeatureFlag.AemCacheFeature,
            ElleLio.GRPC.FeatureFlagKind.Signaling => ControllerServiceModel.FeatureFlag.SignalingFeature,
            ElleLio.GRPC.FeatureFlagKind.FastEnumeration => ControllerServiceModel.FeatureFlag.FastEnumerationFeature,
            ElleLio.GRPC.FeatureFlagKind.SystemId => ControllerServiceModel.FeatureFlag.SystemIdFeature,
            _ => throw new ArgumentOutOfRangeException(nameof(flag), flag, "Unknown feature flag kind.")
        };
    }
    /// <summary>
    /// Model-to-wire mapping used when building events; an unmapped model flag throws while the
    /// event is being built.
    /// </summary>
    private static ElleLio.GRPC.FeatureFlagKind MapFlag(ControllerServiceModel.FeatureFlag flag)
    {
        return flag switch
        {
            ControllerServiceModel.FeatureFlag.RedundantController => ElleLio.GRPC.FeatureFlagKind.RedundantController,
            ControllerServiceModel.FeatureFlag.AemCacheFeature => ElleLio.GRPC.FeatureFlagKind.AemCache,
            ControllerServiceModel.FeatureFlag.SignalingFeature => ElleLio.GRPC.FeatureFlagKind.Signaling,
            ControllerServiceModel.FeatureFlag.FastEnumerationFeature => ElleLio.GRPC.FeatureFlagKind.FastEnumeration,
            ControllerServiceModel.FeatureFlag.SystemIdFeature => ElleLio.GRPC.FeatureFlagKind.SystemId,
            _ => throw new ArgumentOutOfRangeException(nameof(flag), flag, "Unknown feature flag.")
        };
    }
}
