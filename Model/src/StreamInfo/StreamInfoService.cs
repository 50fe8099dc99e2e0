/*
 * Keeps an in-memory cache of stream names, stream formats, stream dynamic info and output
 * signaling for each device, all pushed in by seven adapters as events, and passes each change on
 * through its own public event. Each cache is a two-level dictionary keyed first by EntityId and
 * then by a 16-bit stream index. Start subscribes the handlers and then starts the adapters. Stop
 * stops the adapters, unsubscribes and empties every cache. Getters only read the cache, and
 * setters only forward to an adapter, so a cached value changes only when an adapter event
 * arrives. The dynamic-info handlers drop repeated values, while the name, format and signaling
 * handlers raise an event on every update.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Communication.Interfaces;
using Communication.Interfaces.StreamDynamicInfo;
using Communication.Interfaces.StreamFormat;
using Communication.Interfaces.StreamName;
using Communication.Interfaces.StreamSignaling;
using Model.Analytics;
using Model.Controller;
using Model.Utils;
using NLog;

namespace Model.StreamInfo
{
    /// <summary>
    /// Takes part in service start-up through IStartableService, which calls Start and Stop and
    /// reads Order.
    /// </summary>
    public class StreamInfoService : IStreamInfoService, IStartableService
    {
        /// <summary>
        /// Names sent by the name adapters for each device, stored exactly as received.
        /// </summary>
        private readonly Dictionary<EntityId, Dictionary<ushort, string>> _streamInputNames = new Dictionary<EntityId, Dictionary<ushort, string>>();
        private readonly Dictionary<EntityId, Dictionary<ushort, string>> _streamOutputNames = new Dictionary<EntityId, Dictionary<ushort, string>>();
        /// <summary>
        /// Formats are cached as the raw ulong hash from the event, and each getter wraps the hash
        /// in a new StreamingFormat on every call.
        /// </summary>
        private readonly Dictionary<EntityId, Dictionary<ushort, ulong>> _streamInputFormats = new Dictionary<EntityId, Dictionary<ushort, ulong>>();
        private readonly Dictionary<EntityId, Dictionary<ushort, ulong>> _streamOutputFormats = new Dictionary<EntityId, Dictionary<ushort, ulong>>();
        /// <summary>
        /// Being a record, two StreamId values with equal fields compare equal, so a HashSet of
        /// them holds each device and stream pair at most once.
        /// </summary>
        private record StreamId(EntityId EntityId, ushort StreamIndex);
        /// <summary>
        /// Last dynamic info kept for each device and stream. The handlers compare each update
        /// against this entry to skip repeats.
        /// </summary>
        private readonly Dictionary<EntityId, Dictionary<ushort, InputStreamDynamicInfo>> _inputStreamDynamicInfos = new Dictionary<EntityId, Dictionary<ushort, InputStreamDynamicInfo>>();
        private readonly Dictionary<EntityId, Dictionary<ushort, OutputStreamDynamicInfo>> _outputStreamDynamicInfos = new Dictionary<EntityId, Dictionary<ushort, OutputStreamDynamicInfo>>();
        private readonly Dictionary<EntityId, Dictionary<ushort, HashSet<StreamId>>> _latencyErroredStreams = new Dictionary<EntityId, Dictionary<ushort, HashSet<StreamId>>>();
        /// <summary>
        /// For each device and stream, the signaling map from the event is stored as the same
        /// reference, not copied into a new dictionary.
        /// </summary>
        private readonly Dictionary<EntityId, Dictionary<ushort, IReadOnlyDictionary<ushort, bool>>> _streamOutputSignalings = new Dictionary<EntityId, Dictionary<ushort, IReadOnlyDictionary<ushort, bool>>>();
        private readonly IStreamInputNameAdapter _streamInputNamesAdapter;
        private readonly IStreamOutputNameAdapter _streamOutputNamesAdapter;
        private readonly IStreamInputFormatAdapter _streamInputFormatAdapter;
        private readonly IStreamOutputFormatAdapter _streamOutputFormatAdapter;
        private readonly IStreamInputDynamicInfoAdapter _streamInputDynamicInfoAdapter;
        private readonly IStreamOutputDynamicInfoAdapter _streamOutputDynamicInfoAdapter;
        private readonly IOutputStreamSignalingAdapter _streamOutputSignalingsAdapter;
        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// Only stores the dependencies. No handler is attached until Start, so adapter events
        /// raised before then never reach the caches.
        /// </summary>
        public StreamInfoService(IStreamInputNameAdapter streamInputNamesAdapter, IStreamOutputNameAdapter streamOutputNamesAdapter,
            IStreamInputFormatAdapter streamInputFormatAdapter, IStreamOutputFormatAdapter streamOutputFormatAdapter,
            IStreamInputDynamicInfoAdapter streamInputDynamicInfoAdapter, IStreamOutputDynamicInfoAdapter streamOutputDynamicInfoAdapter,
            IOutputStreamSignalingAdapter streamOutputSignalingsAdapter, IAnalyticsService analyticsService)
        {
            _streamInputNamesAdapter = streamInputNamesAdapter;
            _streamOutputNamesAdapter = streamOutputNamesAdapter;
            _streamInputFormatAdapter = streamInputFormatAdapter;
            _streamOutputFormatAdapter = streamOutputFormatAdapter;
            _streamInputDynamicInfoAdapter = streamInputDynamicInfoAdapter;
            _streamOutputDynamicInfoAdapter = streamOutputDynamicInfoAdapter;
            _streamOutputSignalingsAdapter = streamOutputSignalingsAdapter;
            _analyticsService = analyticsService;
        }

        /// <summary>
        /// Raised from inside the adapter handlers, after the matching cache entry is written, on
        /// whatever thread the adapter raises its own event.
        /// </summary>
        public event EventHandler<InputStreamNameUpdatedEventArgs>? InputStreamNameUpdated;
        public event EventHandler<OutputStreamNameUpdatedEventArgs>? OutputStreamNameUpdated;
        public event EventHandler<InputStreamFormatUpdatedEventArgs>? InputStreamFormatUpdated;
        public event EventHandler<OutputStreamFormatUpdatedEventArgs>? OutputStreamFormatUpdated;
        public event EventHandler<InputStreamDynamicInfoUpdatedEventArgs>? InputStreamDynamicInfoUpdated;
        public event EventHandler<OutputStreamDynamicInfoUpdatedEventArgs>? OutputStreamDynamicInfoUpdated;
        public event EventHandler<OutputStreamSignalingInfoUpdatedEventArgs>? OutputStreamSignalingInfoUpdated;

        /// <summary>
        /// MasterKey becomes the device key. The analytics report runs after subscribers have
        /// handled the event.
        /// </summary>
        private void InputStreamNameEventReceived(object? sender, StreamNameReceivedEventArgs streamInputNameReceivedEventArgs)
        {
            var mainChassisId = new EntityId(streamInputNameReceivedEventArgs.MasterKey);
            var streamName = streamInputNameReceivedEventArgs.StreamName;
            // The cache is written before the event is raised, so handlers reading
            // GetInputStreamName see the new name.
            _streamInputNames.GetOrCreate(mainChassisId)[streamInputNameReceivedEventArgs.StreamId] = streamName;
            InputStreamNameUpdated?.Invoke(this, new InputStreamNameUpdatedEventArgs(mainChassisId, streamInputNameReceivedEventArgs.StreamId, streamInputNameReceivedEventArgs.StreamName));
            _analyticsService.ReportStreamNameCharactersDetails(streamName);
        }
        /// <summary>
        /// Same steps as the input-name handler, but it writes the output-name cache and raises
        /// OutputStreamNameUpdated.
        /// </summary>
        private void OutputStreamNameEventReceived(object? sender, StreamNameReceivedEventArgs streamOutputNameReceived)
        {
            var mainChassisId = new EntityId(streamOutputNameReceived.MasterKey);
            var streamName = streamOutputNameReceived.StreamName;
            _streamOutputNames.GetOrCreate(mainChassisId)[streamOutputNameReceived.StreamId] = streamName;
            OutputStreamNameUpdated?.Invoke(this, new OutputStreamNameUpdatedEventArgs(mainChassisId, streamOutputNameReceived.StreamId, streamOutputNameReceived.StreamName));
            _analyticsService.ReportStreamNameCharactersDetails(streamName);
        }

        /// <summary>
        /// Raises InputStreamFormatUpdated even when the hash is unchanged. The StreamingFormat in
        /// the event is built from the same hash that GetInputStreamFormat wraps later.
        /// </summary>
        private void InputStreamFormatEventReceived(object? sender, StreamFormatUpdateReceivedEventArgs inputStreamFormatReceivedEventArgs)
        {
            var mainChassisId = new EntityId(inputStreamFormatReceivedEventArgs.MasterKey);
            var streamingFormat = new StreamingFormat(inputStreamFormatReceivedEventArgs.Hash);
            _streamInputFormats.GetOrCreate(mainChassisId)[inputStreamFormatReceivedEventArgs.StreamId] = inputStreamFormatReceivedEventArgs.Hash;
            InputStreamFormatUpdated?.Invoke(this, new InputStreamFormatUpdatedEventArgs(mainChassisId, inputStreamFormatReceivedEventArgs.StreamId, streamingFormat));
        }

        private void OutputStreamFormatEventReceived(object? sender, StreamFormatUpdateReceivedEventArgs outputStreamFormatReceivedEventArgs)
        {
            var mainChassisId = new EntityId(outputStreamFormatReceivedEventArgs.MasterKey);
            var streamingFormat = new StreamingFormat(outputStreamFormatReceivedEventArgs.Hash);
            _streamOutputFormats.GetOrCreate(mainChassisId)[outputStreamFormatReceivedEventArgs.StreamId] = outputStreamFormatReceivedEventArgs.Hash;
            OutputStreamFormatUpdated?.Invoke(this, new OutputStreamFormatUpdatedEventArgs(mainChassisId, outputStreamFormatReceivedEventArgs.StreamId, streamingFormat));
        }

        /// <summary>
        /// Builds the per-device dictionary inline when it is missing, which has the same effect as
        /// the GetOrCreate calls in the other handlers.
        /// </summary>
        private void InputStreamDynamicInfoEventReceived(object? sender, InputStreamDynamicInfoUpdateReceivedEventArgs inputStreamDynamicInfoUpdateReceivedEventArgs)
        {
            var mainChassisId = new EntityId(inputStreamDynamicInfoUpdateReceivedEventArgs.MasterKey);
            if (!_inputStreamDynamicInfos.TryGetValue(mainChassisId, out var streamDynamicInfos))
            {
                streamDynamicInfos = new Dictionary<ushort, InputStreamDynamicInfo>();
                _inputStreamDynamicInfos.Add(mainChassisId, streamDynamicInfos);
            }
            // A repeat of the cached latency and over-latency flag for this stream ends here with no
            // event. A missing or null entry always counts as a change.
            if (streamDynamicInfos.TryGetValue(inputStreamDynamicInfoUpdateReceivedEventArgs.StreamId, out var lastInfo) && lastInfo != null)
            {
                var lastValue = lastInfo.MsrpAccumulatedLatency;
                // Example: the cache holds a latency built from 5 with the flag false. A new
                // update with 5 and false returns here. An update with 5 and true fails the flag
                // check, so it replaces the entry and raises the event.
                if (lastValue.Equals(new MsrpLatency(inputStreamDynamicInfoUpdateReceivedEventArgs.SecondsSinceLastUpdate))
                    && lastInfo.HasMrspOverLatency == inputStreamDynamicInfoUpdateReceivedEventArgs.SelfDestructive)
                {
                    return;
                }
            }
            // The new entry is stored before the event is raised, so a subscriber that calls
            // GetInputStreamDynamicInfo sees this value.
            var inputStreamDynamicInfo = new InputStreamDynamicInfo(new MsrpLatency(inputStreamDynamicInfoUpdateReceivedEventArgs.SecondsSinceLastUpdate), inputStreamDynamicInfoUpdateReceivedEventArgs.SelfDestructive);
            streamDynamicInfos[inputStreamDynamicInfoUpdateReceivedEventArgs.StreamId] = inputStreamDynamicInfo;
            InputStreamDynamicInfoUpdated?.Invoke(this, new InputStreamDynamicInfoUpdatedEventArgs(mainChassisId, inputStreamDynamicInfoUpdateReceivedEventArgs.StreamId, inputStreamDynamicInfo));
        }

        /// <summary>
        /// Same dedupe pattern as the input handler, except that only the PresentationTime built
        /// from Clients is compared.
        /// </summary>
        private void OutputStreamDynamicInfoEventReceived(object? sender, OutputStreamDynamicInfoUpdateReceivedEventArgs outputStreamDynamicInfoUpdateReceivedEventArgs)
        {
            var mainChassisId = new EntityId(outputStreamDynamicInfoUpdateReceivedEventArgs.MasterKey);
            if (!_outputStreamDynamicInfos.TryGetValue(mainChassisId, out var streamDynamicInfos))
            {
                streamDynamicInfos = new Dictionary<ushort, OutputStreamDynamicInfo>();
                _outputStreamDynamicInfos.Add(mainChassisId, streamDynamicInfos);
            }
            if (streamDynamicInfos.TryGetValue(outputStreamDynamicInfoUpdateReceivedEventArgs.StreamId, out var lastInfo) && lastInfo != null)
            {
                var lastValue = lastInfo.PresentationTime;
                // PresentationTime equality is the only test for a repeat. An equal value leaves
                // the cached entry and subscribers untouched.
                if (lastValue.Equals(new PresentationTime(outputStreamDynamicInfoUpdateReceivedEventArgs.Clients)))
                {
                    return;
                }
            }
            var outputStreamDynamicInfo = new OutputStreamDynamicInfo(new PresentationTime(outputStreamDynamicInfoUpdateReceivedEventArgs.Clients));
            streamDynamicInfos[outputStreamDynamicInfoUpdateReceivedEventArgs.StreamId] = outputStreamDynamicInfo;
            OutputStreamDynamicInfoUpdated?.Invoke(this, new OutputStreamDynamicInfoUpdatedEventArgs(mainChassisId, outputStreamDynamicInfoUpdateReceivedEventArgs.StreamId, outputStreamDynamicInfo));
        }

        /// <summary>
        /// DynamicMappingsHash gives the device key and InputStreamId the stream key. The same keys
        /// are used later by GetOutputStreamSignalingInfo. No repeat check is made, so every update
        /// overwrites the entry and raises the event.
        /// </summary>
        private void OutputStreamSignalingInfoEventReceived(object? sender, StreamSignalingUpdateReceivedEventArgs streamSignalingUpdateReceivedEventArgs)
        {
            var mainChassisId = new EntityId(streamSignalingUpdateReceivedEventArgs.DynamicMappingsHash);
            _streamOutputSignalings.GetOrCreate(mainChassisId)[streamSignalingUpdateReceivedEventArgs.InputStreamId] = streamSignalingUpdateReceivedEventArgs.InputStates;

            OutputStreamSignalingInfoUpdated?.Invoke(this, new OutputStreamSignalingInfoUpdatedEventArgs(mainChassisId, streamSignalingUpdateReceivedEventArgs.InputStreamId, streamSignalingUpdateReceivedEventArgs.InputStates));
        }

        /// <summary>
        /// Fixed value that this class reports to IStartableService.
        /// </summary>
        public uint Order => 15;

        /// <summary>
        /// Every handler is attached before any adapter starts listening, so events raised as soon
        /// as listening begins are not lost. The adapters are started one after another in the same
        /// order through SafeAdapterStarter.
        /// </summary>
        public void Start()
        {
            _streamInputNamesAdapter.EventReceived += InputStreamNameEventReceived;
            _streamOutputNamesAdapter.EventReceived += OutputStreamNameEventReceived;
            _streamInputFormatAdapter.EventReceived += InputStreamFormatEventReceived;
            _streamOutputFormatAdapter.EventReceived += OutputStreamFormatEventReceived;
            _streamInputDynamicInfoAdapter.EventReceived += InputStreamDynamicInfoEventReceived;
            _streamOutputDynamicInfoAdapter.EventReceived += OutputStreamDynamicInfoEventReceived;
            _streamOutputSignalingsAdapter.EventReceived += OutputStreamSignalingInfoEventReceived;
            SafeAdapterStarter.StartListeningAndReportException(_streamInputNamesAdapter);
            SafeAdapterStarter.StartListeningAndReportException(_streamOutputNamesAdapter);
            SafeAdapterStarter.StartListeningAndReportException(_streamInputFormatAdapter);
            SafeAdapterStarter.StartListeningAndReportException(_streamOutputFormatAdapter);
            SafeAdapterStarter.StartListeningAndReportException(_streamInputDynamicInfoAdapter);
            SafeAdapterStarter.StartListeningAndReportException(_streamOutputDynamicInfoAdapter);
            SafeAdapterStarter.StartListeningAndReportException(_streamOutputSignalingsAdapter);
        }

        /// <summary>
        /// Listening stops before the handlers are removed. Then every cache is cleared, so after
        /// Stop the getters see no entries until Start runs again and new events arrive.
        /// </summary>
        public void Stop()
        {
            _streamInputNamesAdapter.StopListening();
            _streamOutputNamesAdapter.StopListening();
            _streamInputFormatAdapter.StopListening();
            _streamOutputFormatAdapter.StopListening();
            _streamInputDynamicInfoAdapter.StopListening();
            _streamOutputDynamicInfoAdapter.StopListening();
            _streamOutputSignalingsAdapter.StopListening();
            _streamInputNamesAdapter.EventReceived -= InputStreamNameEventReceived;
            _streamOutputNamesAdapter.EventReceived -= OutputStreamNameEventReceived;
            _streamInputFormatAdapter.EventReceived -= InputStreamFormatEventReceived;
            _streamOutputFormatAdapter.EventReceived -= OutputStreamFormatEventReceived;
            _streamInputDynamicInfoAdapter.EventReceived -= InputStreamDynamicInfoEventReceived;
            _streamOutputDynamicInfoAdapter.EventReceived -= OutputStreamDynamicInfoEventReceived;
            _streamOutputSignalingsAdapter.EventReceived -= OutputStreamSignalingInfoEventReceived;
            // This set is only ever cleared in the code shown. No handler adds to it.
            _latencyErroredStreams.Clear();
            _streamInputFormats.Clear();
            _streamInputNames.Clear();
            _streamOutputFormats.Clear();
            _streamOutputNames.Clear();
            _inputStreamDynamicInfos.Clear();
            _outputStreamDynamicInfos.Clear();
            _streamOutputSignalings.Clear();
        }

        #region InputStreamName

        /// <summary>
        /// Reads only the local cache and never queries the adapter, so a name shows up here only
        /// after the adapter has delivered an event for it.
        /// </summary>
        public string? GetInputStreamName(EntityId entityId, ushort streamIndex)
        {
            return _streamInputNames.GetNestedValue(entityId, streamIndex);
        }

        /// <summary>
        /// Forwards to the adapter with a fixed true flag and returns the adapter's Task. The cache
        /// is not written here, so GetInputStreamName keeps the old name until the adapter's name
        /// event comes back.
        /// </summary>
        public Task SetInputStreamName(EntityId entityId, ushort streamIndex, string name)
        {
            return _streamInputNamesAdapter.SetName(entityId.Value, streamIndex, name, true);
        }

        #endregion

        #region OutputStreamName

        public string? GetOutputStreamName(EntityId entityId, ushort streamIndex)
        {
            return _streamOutputNames.GetNestedValue(entityId, streamIndex);
        }

        /// <summary>
        /// Output counterpart of SetInputStreamName. It also leaves the cache to be updated by the
        /// adapter's event.
        /// </summary>
        public Task SetOutputStreamName(EntityId entityId, ushort streamIndex, string name)
        {
            return _streamOutputNamesAdapter.SetName(entityId.Value, streamIndex, name, true);
        }

        #endregion

        #region InputStreamFormat

        /// <summary>
        /// Each call builds a fresh StreamingFormat from the cached hash for this device and
        /// stream.
        /// </summary>
        public StreamingFormat GetInputStreamFormat(EntityId entityId, ushort streamIndex)
        {
            return new StreamingFormat(_streamInputFormats.GetNestedValue(entityId, streamIndex));
        }

        #endregion

        #region OutputStreamFormat

        public StreamingFormat GetOutputStreamFormat(EntityId entityId, ushort streamIndex)
        {
            return new StreamingFormat(_streamOutputFormats.GetNestedValue(entityId, streamIndex));
        }

        #endregion

        #region InputStreamDynamicInfos

        /// <summary>
        /// Returns the entry last stored by the dynamic-info handler. Repeated updates that were
        /// dropped leave this entry as it is.
        /// </summary>
        public InputStreamDynamicInfo? GetInputStreamDynamicInfo(EntityId entityId, ushort streamIndex)
        {
            return _inputStreamDynamicInfos.GetNestedValue(entityId, streamIndex);
        }

        #endregion

        #region OutputStreamDynamicInfos

        public OutputStreamDynamicInfo? GetOutputStreamDynamicInfo(EntityId entityId, ushort streamIndex)
        {
            return _outputStreamDynamicInfos.GetNestedValue(entityId, streamIndex);
        }

        /// <summary>
        /// Sends only the Nanoseconds of the value to the adapter. GetOutputStreamDynamicInfo
        /// changes only when the output dynamic-info event reports a different PresentationTime.
        /// </summary>
        public Task SetPresentationTime(EntityId entityId, ushort streamIndex, PresentationTime presentationTime)
        {
            return _streamOutputDynamicInfoAdapter.SetPresentationTime(entityId.Value, streamIndex, presentationTime.Nanoseconds);
        }

        #endregion

        #region Signaling

        /// <summary>
        /// The streamId parameter matches the InputStreamId key that the signaling handler used
        /// when storing the entry.
        /// </summary>
        public IReadOnlyDictionary<ushort, bool> GetOutputStreamSignalingInfo(EntityId entityId, ushort streamId)
        {
            // A device or stream with no cached signaling gives an empty dictionary, not null.
            return _streamOutputSignalings.GetNestedValue(entityId, streamId) ?? new Dictionary<ushort, bool>();
        }
        #endregion

        /// <summary>
        /// Merges two names by keeping the words that are equal at the same position. If either
        /// name is null, it returns the other one, and both null gives null.
        /// </summary>
        public static string? GetCommonName(string? first, string? second)
        {
            if (first == null || second == null)
            {
                return first ?? second;
            }
            // Splitting on a single space with StringSplitOptions.None keeps empty entries. For
            // example, "A  B" and "A  C" split to A, empty, B and A, empty, C. The matching empty
            // word appends one space, so the result is "A " with a trailing space.
            var firstWords = first.Split(' ', StringSplitOptions.None);
            var secondWords = second.Split(' ', StringSplitOptions.None);
            var builder = new StringBuilder();
            // Words are only compared when both names have the same word count. Example: "Mic 1"
            // and "Mic 1 Left" differ in length, so the builder stays empty and "Mic 1" is
            // returned.
            if (firstWords.Length == secondWords.Length)
            {
                for (var index = 0; index < firstWords.Length; index++)
                {
                    // The string != test is ordinal and case-sensitive, so "mic" and "Mic" count
                    // as different words.
                    if (firstWords[index] != secondWords[index])
                    {
                        continue;
                    }
                    // A separator goes only before the second and later kept words. Example: "Mic
                    // 1 Left" and "Mic 2 Left" keep the words at positions 0 and 2 and give "Mic
                    // Left".
                    if (builder.Length > 0)
                    {
                        builder.Append(' ');
                    }
                    builder.Append(firstWords[index]);
                }
            }
            // No shared word, or unequal word counts, gives back the first name unchanged.
            // Example: "A B" and "C D" return "A B".
            if (builder.Length == 0)
            {
                return first;
            }
            return builder.ToString();
        }
    }
}
