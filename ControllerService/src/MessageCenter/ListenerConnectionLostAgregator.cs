/*
 * Collects the listener stream indexes whose talker went offline and reports them in batches. Each
 * change updates the lost set, cancels the pending timer task and starts a new one, so a burst of
 * changes gives a single callback. The callback gets the current lost indexes and the set sent in
 * the previous report. Only streams that have been seen CONNECTED take part; changes for other
 * indexes are dropped. The lost set is also the lock shared by the timer task and the add and
 * remove paths.
 */
using ControllerServiceModel.Datastore.Model;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ControllerService.MessageCenter {
    /// <summary>
    /// Сервис, накапливающий информацию о потере соединения.
    /// Придуман, чтобы отправлять клиенту в рамках одного сообщения сразу все потеряные и обретенные соединения.
    /// </summary>
    class ListenerConnectionLostAgregator {
        private static readonly Logger                       _logger                     = LogManager.GetCurrentClassLogger();
        private                 CancellationTokenSource      _tokenSource;
        /// <summary>
        /// Copy of the lost set as of the last successful callback; if the callback throws, this
        /// set stays unchanged, so the next report is compared against the older set.
        /// </summary>
        private                 HashSet<uint>                _lastTriggered;
        readonly                HashSet<uint>                _streamIndexesWithLostConnection;
        /// <summary>
        /// Gates AddStreamLost and RemoveStreamLost: indexes missing here are ignored.
        /// </summary>
        readonly                HashSet<uint>                _streamIndexEverConnected;
        private readonly        Action<ReadOnlyCollection<uint>, ReadOnlyCollection<uint>> _callback;

        private void StopTask() {
            this._tokenSource.Cancel();
            this._tokenSource.Dispose();
        }
        private void StartTask() {
            this._tokenSource = new CancellationTokenSource();
            var token =this._tokenSource.Token;
            Task.Run(async () => {
                while (!token.IsCancellationRequested)
                {
                    token.ThrowIfCancellationRequested();
                    // The callback fires once, 100 ms after the last change; each add or
                    // remove restarts the 100 ms wait from zero.
                    await Task.Delay(100, token).ContinueWith(t => token.ThrowIfCancellationRequested());
                    // Reached only when the delay ran out. On cancellation the continuation throws
                    // OperationCanceledException and the task ends before the callback.
                    lock (_streamIndexesWithLostConnection)
                    {
                        try
                        { 
                            // Passes the current lost streams and the set from the previous report,
                            // so the client can find regained streams as those in the second list
                            // but not the first.
                            _callback(_streamIndexesWithLostConnection.ToList().AsReadOnly(), _lastTriggered.ToList().AsReadOnly());
                            // Example: streams 3 and 5 go offline 40 ms apart, so one report sends
                            // [3,5] with []; when 3 reconnects, the next sends [5] with [3,5].
                            _lastTriggered = new HashSet<uint>(_streamIndexesWithLostConnection);
                        }
                        catch (Exception e)
                        {
                            _logger.Error(e);
                        }
                        // The loop body runs once; every change starts a fresh task rather than
                        // reusing this one.
                        break;
                    }
                }
            }, token);
        }
        public void OnConnectionStatusChanged(IAvdeccConnection connection) {
            // The stream is marked as connected before removal, because RemoveStreamLost ignores
            // unmarked indexes and would skip the report.
            if (connection.Status == IAvdeccConnection.AvdeccConnectionStatus.CONNECTED)
            {
                this.SetStreamWasEverConnected(connection);
                this.RemoveStreamLost(connection.ListenerStreamIndex);
            }
            else if (connection.Status == IAvdeccConnection.AvdeccConnectionStatus.TALKER_OFFLINE)
            {
                this.AddStreamLost(connection.ListenerStreamIndex);
            }
            else
            {
                // Removal must come before clearing the mark; in the other order RemoveStreamLost
                // would return early and leave the index in the lost set.
                this.RemoveStreamLost(connection.ListenerStreamIndex);
                this.ClearStreamWasEverConnected(connection.ListenerStreamIndex);
            }
        }
        public void AddStreamLost(uint streamIndex) {
            if (!_streamIndexEverConnected.Contains(streamIndex))
                return;
            // The pending report is cancelled first; the add and restart happen under the lock, so
            // the timer task never reads the set halfway through a change.
            this.StopTask();
            lock (_streamIndexesWithLostConnection)
            {
                _streamIndexesWithLostConnection.Add(streamIndex);
                this.StartTask();
            }
        }
        public void RemoveStreamLost(uint streamIndex) {
            if (!_streamIndexEverConnected.Contains(streamIndex))
                return;
            this.StopTask();
            lock (_streamIndexesWithLostConnection)
            {
                _streamIndexesWithLostConnection.Remove(streamIndex);
                this.StartTask();
            }
        }
        public void SetStreamWasEverConnected(IAvdeccConnection e) {
            this._streamIndexEverConnected.Add(e.ListenerStreamIndex);
        }
        public void ClearStreamWasEverConnected(ushort streamIndex) {
            this._streamIndexEverConnected.Remove(streamIndex);
        }
    }
}
