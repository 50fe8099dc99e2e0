using Communication.Interfaces;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Communication.Dto.Counters;
using Communication.Interfaces.Counters;
using Google.Protobuf.Collections;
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

        private void AssertNotRunning()
        {
            // A non-null Pipe means a pipe already exists, so starting again would run two
            // subscriptions at once.
            if (Pipe != null)
            {
                throw new InvalidOperationException($"Can't run {nameof(StartWorkingAsync)} because this instance is already initializing");
            }
        }

        private static InputStreamCountersType MapType(InputStreamCounterKey key)
        {
            switch (key)
            {
                case InputStreamCounterKey.AesKey: return InputStreamCountersType.AES;
                case InputStreamCounterKey.AudioKey: return InputStreamCountersType.AUDIO;
                case InputStreamCounterKey.AncillaryKey: return InputStreamCountersType.ANCILLARY;
                case InputStreamCounterKey.VideoKey: return InputStreamCountersType.VIDEO;
                case InputStreamCounterKey.MediaKey: return InputStreamCountersType.MEDIA;
                // An unknown counter key throws here, which aborts the whole message being mapped.
                default: throw new ArgumentOutOfRangeException($"Failed to map {key}");
            }
        }

        private Dictionary<InputStreamCountersType,uint> MapCounters(RepeatedField<InputStreamCounterValue> eventCounterValues)
        {
            var result = new Dictionary<InputStreamCountersType,uint> ();

            foreach (InputStreamCounterValue eventCounterValue in eventCounterValues)
            {
                // Each key maps to one counter type, and a repeated key overwrites the earlier
                // value, so the last one in the message wins.
                result[MapType(eventCounterValue.Key)] = eventCounterValue.Value;
            }

            return result;
        }

        #endregion
        #region public

        public override async Task StartWorkingAsync(string address, TimeSpan? timeout = null, CancellationToken stopToken = default)
        {
            AssertNotRunning();
            Version version = await GetServerVersionAsync(address,timeout,stopToken);
            string bestVersion = ResolveBestVersion(version, nameof(Counters));
            // The last argument is true only when the server's own version differs from the
            // version chosen for Counters.
            GrpcChannel channel = CreateChannel(address,bestVersion,timeout, bestVersion != version.ToString());
            _client = new CountersClient(channel);

            // StartAsync receives the update channel together with the stop task, which is
            // produced by the same call through its out parameter.
            await StartAsync(GetUpdateChannel(stopToken, out var stopTask), stopTask);
            
            AfterStart(); // Set Running Immediately
        }

        protected override async Task RunGrpcPipeAsync(CancellationToken stopToken)
        {
            // The subscription message is empty, and the stream ends when the server completes it
            // or stopToken is cancelled.
            var call = _client.ObserveInputStreamCounters(new InputStreamCountersSubscription(), cancellationToken:stopToken);
            while (await call.ResponseStream.MoveNext(stopToken))
            {
                InputStreamCountersChangedEvent currentMessage = call.ResponseStream.Current;
                // StreamIndex is narrowed to ushort with an unchecked cast, so a value above 65535
                // wraps instead of throwing.
                OnEventReceived(new InputStreamCountersReceivedEventArgs(currentMessage.EntityId,(ushort)currentMessage.StreamIndex,MapCounters(currentMessage.CounterValues)));
            }
        }

        protected override bool CloseChannelOnCancelation => true;

        public void ChangeChannel(string address)
        {
            OnEventReceived(null); // Avoids Sending these from the old channel
            GrpcChannel channel = CreateChannel(address);
            // This check runs after OnEventReceived(null) and channel creation, so a throw here
            // comes after both have already happened.
            AssertNotRunning();
            _client = new CountersClient(channel);
        }

        #endregion
    }
}
