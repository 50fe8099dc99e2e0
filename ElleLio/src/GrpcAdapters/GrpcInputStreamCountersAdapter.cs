/*
 * Subscribes to a gRPC server stream of input stream counter changes and raises each message as
 * event args with the counters mapped to domain types. SetChannel must run before a stream is
 * opened, because CreateEventStream uses the client it builds and _client is null until then. Each
 * message's counter list becomes a dictionary keyed by the domain counter type.
 */
using Communication.Interfaces;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Communication.Dto.Counters;
using Communication.Interfaces.Counters;
using Google.Protobuf.Collections;
using Grpc.Core;
using Grpc.Net.Client;
using Version = System.Version;
using ElleLio.GRPC;
using static ElleLio.GRPC.Counters;

namespace GrpcAdapters
{
    public class GrpcInputStreamCountersAdapter : GrpcBaseAdapter<InputStreamCountersChangedEvent,InputStreamCountersReceivedEventArgs>, IInputStreamCountersAdapter, IChannelChangableAdapter
    {
        #region fields

        private CountersClient _client;

        #endregion

        #region private

        /// <summary>
        /// Maps the wire enum to the domain enum one to one. Any key without a case throws
        /// ArgumentOutOfRangeException, which stops mapping of the whole message.
        /// </summary>
        private static InputStreamCountersType MapType(InputStreamCounterKey key)
        {
            switch (key)
            {
                case InputStreamCounterKey.StreamInterrupted: return InputStreamCountersType.StreamInterrupted;
                case InputStreamCounterKey.SeqNumMismatch: return InputStreamCountersType.SeqNumMismatch;
                case InputStreamCounterKey.UnsupportedFormat: return InputStreamCountersType.UnsupportedFormat;
                case InputStreamCounterKey.LateTimestamp: return InputStreamCountersType.LateTimestamp;
                case InputStreamCounterKey.EarlyTimestamp: return InputStreamCountersType.EarlyTimestamp;
                default: throw new ArgumentOutOfRangeException($"Failed to map {key}");
            }
        }

        private Dictionary<InputStreamCountersType,uint> MapCounters(RepeatedField<InputStreamCounterValue> eventCounterValues)
        {
            var result = new Dictionary<InputStreamCountersType,uint> ();

            foreach (InputStreamCounterValue eventCounterValue in eventCounterValues)
            {
                // The indexer overwrites rather than throwing as Add would, so a repeated key
                // keeps its last value: LateTimestamp 3 then 5 gives 5. An empty list gives an
                // empty dictionary.
                result[MapType(eventCounterValue.Key)] = eventCounterValue.Value;
            }

            return result;
        }

        #endregion
        #region public

        public void SetChannel(GrpcChannel channel)
        {
            // The counters stream was opened on the current client, so the client is only
            // replaced while no stream runs.
            AssertNotRunning();
            _client = new CountersClient(channel);
        }

        protected override AsyncServerStreamingCall<InputStreamCountersChangedEvent> CreateEventStream(CancellationToken stopToken)
        {
            // The subscription carries no filter fields, and stopToken cancels the call.
            return _client.ObserveInputStreamCounters(new InputStreamCountersSubscription(), cancellationToken:stopToken);
        }

        protected override void HandleEvent(InputStreamCountersChangedEvent currentMessage)
        {
            // In an unchecked context the ushort cast keeps only the low 16 bits of StreamIndex,
            // so 65537 becomes 1.
            OnEventReceived(new InputStreamCountersReceivedEventArgs(currentMessage.EntityId,(ushort)currentMessage.StreamIndex,MapCounters(currentMessage.CounterValues)));
        }

        #endregion
    }
}
