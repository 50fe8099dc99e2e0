/*
 * Mirrors feature flag states between this client and a controller service over gRPC, using a
 * channel that the constructor opens. CreateEventStream subscribes to flag changes, and
 * HandleEvent turns one streamed message into a read-only map from FeatureFlag to its boolean
 * state. SetFeatureFlags goes the other way, sending a caller's map as a single request through
 * SafeClientCall. Two MapFlag overloads convert between FeatureFlag and the wire FeatureFlagKind,
 * and each throws on a value it has no case for.
 */
namespace GrpcAdapters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Communication.Dto.FeatureFlags;
    using Communication.Exceptions;
    using Communication.Interfaces;
    using Communication.Interfaces.FeatureFlags;

    using Grpc.Core;
    using Grpc.Net.Client;

    using ElleLio.GRPC;

    /// <summary>
    /// The feature flags adapter.
    /// </summary>
    public class GrpcFeatureFlagsAdapter :
        GrpcBaseAdapter<ObserveFeatureFlagsEvent, FeatureFlagsChangedEventArgs>,
        IFeatureFlagsAdapter
    {
        /// <summary>
        /// This field is readonly and set only in the constructor, so there is no separate channel
        /// step before streaming.
        /// </summary>
        private readonly FeatureFlagsGrpcService.FeatureFlagsGrpcServiceClient _client;

        /// <summary>
        /// The flags belong to the controller service at the given address, whichever endpoint the
        /// other adapters use, so this adapter keeps a channel of its own.
        /// </summary>
        public GrpcFeatureFlagsAdapter(string address)
        {
            this._client = new FeatureFlagsGrpcService.FeatureFlagsGrpcServiceClient(
                GrpcChannel.ForAddress(address, CommonGrpcChannelOptions));
        }

        /// <inheritdoc />
        protected override AsyncServerStreamingCall<ObserveFeatureFlagsEvent> CreateEventStream(
            CancellationToken cancellationToken)
        {
            return this._client.ObserveFeatureFlags(new ObserveFeatureFlagsRequest(), null, null, cancellationToken);
        }

        /// <inheritdoc />
        protected override void HandleEvent(ObserveFeatureFlagsEvent grpcEvent)
        {
            // ToDictionary throws on a repeated flag and MapFlag throws on an unknown kind, so
            // such a message raises an exception instead of producing partial args. An empty list
            // yields an empty map.
            this.OnEventReceived(
                new FeatureFlagsChangedEventArgs(
                    grpcEvent.FlagStates.ToDictionary(x => MapFlag(x.Flag), x => x.State).AsReadOnly()));
        }

        /// <inheritdoc />
        public Task SetFeatureFlags(IDictionary<FeatureFlag, bool> flags)
        {
            // Select is lazy, so flags are mapped only while the request is built inside the
            // delegate that SafeClientCall runs, and an unknown FeatureFlag throws there. An empty
            // dictionary sends a request with no entries.
            return this.SafeClientCall<SetFeatureFlagsResponse>(() =>
                this._client.SetFeatureFlagsAsync(
                    new SetFeatureFlagsRequest
                    {
                        FlagStates = { flags.Select(x => new FeatureFlagStateEntry
                                      {
                                          Flag = MapFlag(x.Key),
                                          State = x.Value
                                      })
                        }
                    })
                    .ResponseAsync);
        }

        /// <summary>
        /// The overload is chosen by argument type, and this one converts outgoing FeatureFlag
        /// values for requests.
        /// </summary>
        private static FeatureFlagKind MapFlag(FeatureFlag flag) => flag switch
        {
            FeatureFlag.AemCacheFeature => FeatureFlagKind.AemCache,
            FeatureFlag.RedundantController => FeatureFlagKind.RedundantController,
            FeatureFlag.SystemIdFeature => FeatureFlagKind.SystemId,
            FeatureFlag.FastEnumerationFeature => FeatureFlagKind.FastEnumeration,
            FeatureFlag.SignalingFeature => FeatureFlagKind.Signaling,
            _ => throw new ArgumentOutOfRangeException(nameof(flag), flag, "Unknown feature created.")
        };

        /// <summary>
        /// This overload converts incoming FeatureFlagKind values, so FastEnumeration becomes
        /// FastEnumerationFeature.
        /// </summary>
        private static FeatureFlag MapFlag(FeatureFlagKind kind) => kind switch
        {
            FeatureFlagKind.AemCache => FeatureFlag.AemCacheFeature,
            FeatureFlagKind.RedundantController => FeatureFlag.RedundantController,
            FeatureFlagKind.SystemId => FeatureFlag.SystemIdFeature,
            FeatureFlagKind.FastEnumeration => FeatureFlag.FastEnumerationFeature,
            FeatureFlagKind.Signaling => FeatureFlag.SignalingFeature,

            _ => throw new ArgumentOutOfRangeException(nameof(kind), kind, "A flag was sent that is unknown to this client.")
        };
    }
}
