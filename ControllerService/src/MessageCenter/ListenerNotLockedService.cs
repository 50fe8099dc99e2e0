/*
 * Reports when a fast-connected listener input stream that has received enough frames shows equal
 * media-locked and media-unlocked counts, and reports when that condition clears. Connection
 * events set and drop a per-stream FramesRx baseline, counter-change events decide between marking
 * and clearing, and marks live in a map keyed by entity and stream index. A clear is not announced
 * at once: it runs through a delayed task whose cancellation source is kept per key, so a new mark
 * in the meantime suppresses it, while a disconnect clears with no delay. Both transitions are
 * raised through MessageCenterLogChanged.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using NLog;
using ControllerServiceModel.MessageCenter;

namespace ControllerService.MessageCenter
{
    public class ListenerNotLockedService
    {
        /// <summary>
        /// Wait before a clear is announced, in milliseconds as passed to Task.Delay.
        /// </summary>
        private static readonly int _clearDelayTime = 5000;
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        public event EventHandler<MessageCenterLogWithStreamIndex> MessageCenterLogChanged;

        /// <summary>
        /// Cancellation source of the pending delayed clear for each stream key, present only while
        /// a clearListenerStreamNotLockedAfterDelay wait is running.
        /// </summary>
        private readonly ConcurrentDictionary<string, CancellationTokenSource> _notLockedClearedDelayedTaskCtx = new();
        /// <summary>
        /// Stream keys currently marked not locked. The inner map only ever receives the stream
        /// index already in its key; the key outlives an emptied inner map until the delayed clear
        /// removes it, and its presence is what keeps repeat set logs from being raised.
        /// </summary>
        private readonly ConcurrentDictionary<string, ConcurrentDictionary<ushort, bool>> _listenerStreamsNotLocked = new();
        /// <summary>
        /// FramesRx value taken at connect time per stream key, lowered if the counter later reads
        /// smaller, and dropped on disconnect; a missing key counts as 0.
        /// </summary>
        private readonly ConcurrentDictionary<string, uint> _lastDisconnectedFrameRx = new();
        /// <summary>
        /// Frames that must arrive after the baseline before lock counts are judged, e.g. a
        /// baseline of 1,000 needs FramesRx above 81,000.
        /// </summary>
        private static readonly uint _frameRxThreshold = 80_000;

        private readonly IAvdeccEntitiesDataStore _entitiesDatastore;
        private readonly IAvdeccConnectionsDataStore _connectionsDatastore;
        private readonly IAvdeccCountersDataStore _countersDatastore;

        public ListenerNotLockedService(IAvdeccEntitiesDataStore entitiesDataStore, IAvdeccConnectionsDataStore connectionsDatastore, IAvdeccCountersDataStore countersDatastore)
        {
            _entitiesDatastore = entitiesDataStore;

            _connectionsDatastore = connectionsDatastore;
            _connectionsDatastore.AvdeccConnected += OnAvdeccConnected;
            _connectionsDatastore.AvdeccDisconnected += OnAvdeccConnectionDisconnected;

            _countersDatastore = countersDatastore;
            _countersDatastore.InputStreamCountersChanged += OnInputStreamCountersChanged;
        }

        private async Task clearListenerStreamNotLockedAfterDelay(ulong entityId, ushort streamIndex, string streamKey, int delay)
        {
            using var cts = new CancellationTokenSource();

            try
            {
                // Registering the source lets TriggerCancelWithDelay and
                // SetListenerStreamNotLocked end the wait early; a cancelled wait falls through to
                // the same check as a completed one.
                _notLockedClearedDelayedTaskCtx.TryAdd(streamKey, cts);
                await Task.Delay(delay, cts.Token);
            }
            catch (TaskCanceledException)
            { }
            catch(Exception ex)
            {
                // Any other failure returns here without running the clear check.
                _logger.Error($"Exception {ex.Message} thrown from within clearListenerStreamNotLockedAfterDelay for EID:0x{entityId:X16} stream index {streamIndex}.");
                return;
            }

            // The wait has ended, run out or cut short by a later clear request. Unless the stream
            // was marked not locked again meanwhile, the key leaves the map, so the next lock loss
            // is reported again, and the clear is announced.
            if (_listenerStreamsNotLocked.TryGetValue(streamKey, out var notLockedStreams) && notLockedStreams.IsEmpty
                && _listenerStreamsNotLocked.TryRemove(streamKey, out _))
            {
                MessageCenterLogChanged?.Invoke(this, new StreamInputNotLockedClearedLog(entityId, streamIndex, streamKey));
            }

            // Unregistering lets the next clear request start a fresh delayed task instead of
            // cancelling this finished one.
            _notLockedClearedDelayedTaskCtx.Remove(streamKey, out _);

            cts.Dispose();
        }

        /// <summary>
        /// With a wait already pending, cancelling it makes the clear check run now rather than
        /// after a second delay; otherwise a new delayed task is started and not awaited, so the
        /// calling event handler returns at once.
        /// </summary>
        private void TriggerCancelWithDelay(ulong entityId, ushort streamIndex, string streamKey, int delay)
        {
            if (_notLockedClearedDelayedTaskCtx.TryGetValue(streamKey, out var cts))
            {
                cts.Cancel();
            }
            else
            {
                _ = Task.Run(() => clearListenerStreamNotLockedAfterDelay(entityId, streamIndex, streamKey, delay));
            }
        }

        private void OnInputStreamCountersChanged(object? sender, InputStreamCountersChangedEventArgs e)
        {
            var listenerKey = GetListenerStreamKey(e.EntityId, e.StreamIndex);
            // An interruption on a fast connection counts as a clear request and ends handling of
            // this event.
            if (e.ChangedCounters.Contains(StreamInputCountersType.StreamInterrupted))
            {
                var connection = _connectionsDatastore.GetConnection(e.EntityId, e.StreamIndex);
                if (connection is not null && connection.ConnectionType == AvdeccConnectionType.Fast)
                {
                    ClearListenerStreamNotLockedIfNeeded(e.EntityId, e.StreamIndex, false);
                    return;
                }
            }

            // A FramesRx below the baseline moves the baseline down to it, so the unsigned
            // subtraction below cannot wrap; e.g. baseline 1,000 and FramesRx 200 give a baseline
            // of 200 and a difference of 0.
            if (e.Counters.TryGetValue(StreamInputCountersType.FramesRx, out var framesRx) && _lastDisconnectedFrameRx.GetValueOrDefault(listenerKey) > framesRx)
            {
                _lastDisconnectedFrameRx[listenerKey] = framesRx;
            }

            if (e.Counters.TryGetValue(StreamInputCountersType.FramesRx, out var currentFramesRx)
                && currentFramesRx - _lastDisconnectedFrameRx.GetValueOrDefault(listenerKey) > _frameRxThreshold
                && e.Counters.TryGetValue(StreamInputCountersType.MediaLocked, out var lockedCount)
                && e.Counters.TryGetValue(StreamInputCountersType.MediaUnlocked, out var unlockedCount))
            {
                // Equal lock and unlock counts are treated as the stream being not locked; it is
                // marked only while its connection is fast and connected.
                if (lockedCount == unlockedCount)
                {
                    var connection = _connectionsDatastore.GetConnection(e.EntityId, e.StreamIndex);
                    if (connection is not null && connection.ConnectionType == AvdeccConnectionType.Fast)
                    {
                        var currentConnection = _connectionsDatastore.GetConnection(e.EntityId, e.StreamIndex);
                        if (currentConnection is not null && currentConnection.Status == IAvdeccConnection.AvdeccConnectionStatus.CONNECTED)
                        {
                            SetListenerStreamNotLocked(e.EntityId, e.StreamIndex);
                        }
                    }
                }

                // Unequal counts request a delayed clear, which does nothing for a stream whose
                // key is not in the map.
                if (lockedCount != unlockedCount)
                {
                    ClearListenerStreamNotLockedIfNeeded(e.EntityId, e.StreamIndex, false);
                }
            }
        }

        /// <summary>
        /// Removes the stream from its key's inner map and, once that map is empty, requests the
        /// clear; isImmediate picks a zero delay instead of _clearDelayTime.
        /// </summary>
        private void ClearListenerStreamNotLockedIfNeeded(ulong entityId, ushort streamIndex, bool isImmediate)
        {
            var listenerKey = GetListenerStreamKey(entityId, streamIndex);
            if (_listenerStreamsNotLocked.TryGetValue(listenerKey, out var notLockedStreams))
            {
                notLockedStreams.TryRemove(streamIndex, out _);
                if (notLockedStreams.Count == 0)
                {
                    TriggerCancelWithDelay(entityId, streamIndex, listenerKey, isImmediate ? 0 : _clearDelayTime);
                }
            }
        }

        private void OnAvdeccConnected(object? sender, IAvdeccConnection connection)
        {
            // Counters missing for the entity or stream give a baseline of 0.
            var consumerCounters = _countersDatastore.GetInputStreamCountersForEntity(connection.ListenerEntityId).GetValueOrDefault(connection.ListenerStreamIndex);

            _lastDisconnectedFrameRx[GetListenerStreamKey(connection.ListenerEntityId, connection.ListenerStreamIndex)] = consumerCounters?.GetValueOrDefault(StreamInputCountersType.FramesRx) ?? 0;
        }

        private void OnAvdeccConnectionDisconnected(object? sender, IAvdeccConnection connection)
        {
            // Dropping the baseline means a reconnect starts from a fresh one; the zero delay lets
            // a marked stream be announced as cleared straight away.
            _lastDisconnectedFrameRx.Remove(GetListenerStreamKey(connection.ListenerEntityId, connection.ListenerStreamIndex), out _);
            ClearListenerStreamNotLockedIfNeeded(connection.ListenerEntityId, connection.ListenerStreamIndex, true);
        }

        private string GetListenerStreamKey(ulong entityId, ushort streamIndex)
        {
            // Entity ID as 16 lower-case hex digits, then the index, e.g. entity 0x1A stream 3
            // gives 000000000000001a_3.
            return $"{entityId:x016}_{streamIndex}";
        }

        private void SetListenerStreamNotLocked(ulong entityId, ushort streamIndex)
        {
            var added = false;
            var streamKey = GetListenerStreamKey(entityId, streamIndex);

            // The set log is raised only when the key is newly created here, so repeated marks
            // while the key exists stay silent.
            if (!_listenerStreamsNotLocked.TryGetValue(streamKey, out var notLockedStreams))
            {
                notLockedStreams = new ConcurrentDictionary<ushort, bool>();
                _listenerStreamsNotLocked.TryAdd(streamKey, notLockedStreams);
                added = true;
            }

            notLockedStreams.TryAdd(streamIndex, true);

            // A not-locked report cancels any pending delayed clear for the same key. The stream is
            // marked first, so the cancelled wait finds it marked and does not clear it.
            if (_notLockedClearedDelayedTaskCtx.TryGetValue(streamKey, out var cts))
            {
                cts.Cancel();
            }

            if (added)
            {
                MessageCenterLogChanged?.Invoke(this, new StreamInputNotLockedSetLog(entityId, streamIndex, streamKey));
            }
        }

        /// <summary>
        /// Builds the text for a not-locked message; when the entity and stream are found, the
        /// stream's redundant indexes are listed after the given one, e.g. "2, 5".
        /// </summary>
        public string GetStreamInfoTraceNotLocked(ulong entityId, ushort streamIndex)
        {
            var entity = _entitiesDatastore.GetEntity(entityId);
            var stream = entity?.InputStreams.FirstOrDefault(x => x.Index == streamIndex);

            if (stream is null)
            {
                return $"Input Stream Index {streamIndex} on EID: 0x{entityId:x016} has been reported as not locked.";
            }

            List<ushort> streamIndexes = [streamIndex, .. stream.RedundantStreamIndexes];

            return $"Input Stream Index {string.Join(", ", streamIndexes)} on EID: 0x{entityId:x016} has been reported as not locked.";
        }
    }
}
