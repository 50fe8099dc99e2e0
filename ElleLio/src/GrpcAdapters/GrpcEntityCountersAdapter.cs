/*
 * Relays per-entity counter readings from a gRPC server stream to subscribers of the base adapter.
 * SetChannel must run first to build the client that CreateEventStream uses to subscribe.
 * HandleEvent then turns one streamed message into event args by pairing each counter's
 * EntityCountersType with its reading.
 */
namespace GrpcAdapters
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    using Communication.Dto.Counters;
    using Communication.Interfaces;
    using Communication.Interfaces.Counters;

    using Grpc.Core;
    using Grpc.Net.Client;

    using ElleLio.GRPC;
    using static ElleLio.GRPC.Counters;

    /// <summary>
    /// The entity counters adapter.
    /// </summary>
    public class GrpcEntityCountersAdapter :
        GrpcBaseAdapter<EntityCountersChangedEvent, EntityCountersReceivedEventArgs>, IEntityCountersAdapter,
        IChannelChangableAdapter
    {
        /// <summary>
        /// Stays null until SetChannel runs, so CreateEventStream must not be reached before a
        /// channel is set.
        /// </summary>
        private CountersClient _client = null!;

        /// <inheritdoc />
        public void SetChannel(GrpcChannel channel)
        {
            // The check comes before the assignment, so if it throws, the previous client stays in
            // place.
            this.AssertNotRunning();
            this._client = new CountersClient(channel);
        }

        /// <inheritdoc />
        protected override AsyncServerStreamingCall<EntityCountersChangedEvent> CreateEventStream(
            CancellationToken cancellationToken)
        {
            // The token is passed as the call's cancellation token so cancelling it ends the
            // stream, and the subscription message is sent with no fields set.
            return this._client.ObserveEntityCounters(new EntityCountersSubscription(), null, null, cancellationToken);
        }

        /// <inheritdoc />
        protected override void HandleEvent(EntityCountersChangedEvent grpcEvent)
        {
            this.OnEventReceived(new EntityCountersReceivedEventArgs(grpcEvent.EntityId,
                this.MapCounters(grpcEvent.CounterValues)));
        }

        private Dictionary<EntityCountersType, ulong> MapCounters(IEnumerable<EntityCounterValue> counterValues)
        {
            var counters = new Dictionary<EntityCountersType, ulong>();

            // A repeated key overwrites the earlier entry, so the last value wins, and an empty
            // input yields an empty dictionary.
            foreach (var counterValue in counterValues)
            {
                counters[this.MapType(counterValue.Key)] = counterValue.Value;
            }

            return counters;
        }

        private EntityCountersType MapType(EntityCounterKey counterKey)
        {
            // Starting from zero and OR-ing in one flag makes the result exactly that flag, so
            // AecpRetry maps to EntityCountersType.AecpRetry alone.
            EntityCountersType counter = 0;
            switch (counterKey)
            {
                case EntityCounterKey.AecpTimeout:
                    counter |= EntityCountersType.AecpTimeout;
                    break;

                case EntityCounterKey.AecpRetry:
                    counter |= EntityCountersType.AecpRetry;
                    break;

                // Any other key throws here, and the exception passes out through MapCounters and
                // HandleEvent for that message.
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return counter;
        }
    }
}
