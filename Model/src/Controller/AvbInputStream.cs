/*
 * Models one AVB input stream of a device and keeps its name, current format, dynamic info and
 * channel-to-cluster mappings in step with two services. The constructor seeds the name and format
 * and subscribes to the services' update events. Each event handler ignores events for other
 * devices or streams, stores the new value and raises a property change. Mappings are rebuilt from
 * each mapping update and replace the previous map. Dispose removes all four subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Communication.Dto.Controller;

using Model.DynamicMappings;
using Model.StreamInfo;
using Model.Utils;

using IntDictOfClusters = System.Collections.Generic.IReadOnlyDictionary<uint, System.Collections.Generic.IReadOnlySet<Model.Controller.IAudioInputCluster>>;

namespace Model.Controller {
    public class AvbInputStream : AvbStream, IAvbInputStream, IDisposable {

        /// <summary>
        /// One static comparer shared by all instances, used to compare a new mapping dictionary
        /// with the stored one entry by entry.
        /// </summary>
        private static readonly IEqualityComparer<KeyValuePair<uint, IReadOnlySet<IAudioInputCluster>>> _mappingsEqualityComparer = EqualityComparers.DictonaryOfSetsComparer<uint, IAudioInputCluster>();

        private readonly IDynamicMappingsService _dynamicMappingsService;

        private string _name;
        private StreamingFormat _currentFormat;
        private InputStreamDynamicInfo _dynamicInfo;
        /// <summary>
        /// Stays null until the first mapping update for this device arrives, so Mappings returns
        /// null before then.
        /// </summary>
        private IReadOnlyDictionary<uint, IReadOnlySet<IAudioInputCluster>> _mappings;

        public AvbInputStream(
            IDevice parentDevice,
            uint index,
            uint avbInterface,
            ICollection<uint> redundantStreamIndexes,
            ICollection<ulong> supportedFormats,
            string defaultName,
            IStreamInfoService streamInfoService,
            IDynamicMappingsService dynamicMappingsService
        ) : base(parentDevice, index, avbInterface, redundantStreamIndexes, supportedFormats, defaultName, streamInfoService) {
            _dynamicMappingsService = dynamicMappingsService ?? throw new ArgumentNullException(nameof(dynamicMappingsService));
            _dynamicMappingsService.InputMappingsUpdated += DynamicMappingsService_InputMappingsUpdated;
            // The index is narrowed to ushort for the service calls, and the name falls back to
            // defaultName when the service returns null.
            _name = streamInfoService.GetInputStreamName(parentDevice.EntityId, (ushort)index) ?? defaultName;
            // Takes the first supported format, or the type's default if there are none, until a
            // format update arrives.
            _currentFormat = SupportedFormats.FirstOrDefault();
            _streamInfoService.InputStreamFormatUpdated += StreamInfoService_InputStreamFormatUpdated;
            _streamInfoService.InputStreamNameUpdated += StreamInfoService_InputStreamNameUpdated;
            _streamInfoService.InputStreamDynamicInfoUpdated += StreamInfoService_InputStreamDynamicInfoUpdated;
        }

        /// <summary>
        /// Maps the DTO's fields one-to-one onto the constructor parameters.
        /// </summary>
        public static AvbInputStream FromDto(
            IDevice parentDevice,
            AvbStreamDto avbStreamDto,
            IStreamInfoService streamInfoService,
            IDynamicMappingsService dynamicMappingsService
        ) => new AvbInputStream(
            parentDevice,
            avbStreamDto.Index,
            avbStreamDto.AvbInterface,
            avbStreamDto.RedundantStreamIndexes,
            avbStreamDto.SupportedFormats,
            avbStreamDto.DefaultName,
            streamInfoService,
            dynamicMappingsService);

        /// <summary>
        /// Keeps only entries for this stream whose cluster exists on the parent device, then
        /// groups them by stream channel. For example, entries (channel 0, cluster 3) and (channel
        /// 0, cluster 5) for this stream, plus one for another stream, give {0: {cluster 3, cluster
        /// 5}}. Entries with an unknown cluster index are dropped, channels with no entries are
        /// absent, and empty input gives an empty dictionary.
        /// </summary>
        private IntDictOfClusters BuildMappings(IReadOnlySet<ChannelMapping> change)
            => change
                .Where(x => x.StreamIndex == Index && ParentDevice.InputClusters.ContainsKey(x.ClusterIndex))
                .GroupBy(x => x.StreamChannel)
                .Select(x => KeyValuePair.Create(
                    x.Key,
                    (IReadOnlySet<IAudioInputCluster>)x.Select(x => ParentDevice.InputClusters[x.ClusterIndex]).ToHashSet()
                )).ToDictionary().AsReadOnly();

        public override string Name => _name;

        public override StreamingFormat CurrentFormat => _currentFormat;
        public InputStreamDynamicInfo DynamicInfo => _dynamicInfo;
        public IReadOnlyDictionary<uint, IReadOnlySet<IAudioInputCluster>> Mappings => _mappings;

        /// <summary>
        /// Finds the first input stream on the same device whose AvbInterface is below 2 and whose
        /// redundant indexes contain this stream's index. The result is null if no such stream
        /// exists or if it is not an AvbInputStream.
        /// </summary>
        public AvbInputStream PrimaryStream
            => ParentDevice.InputAudioStreams
                .Where(x => x.AvbInterface < 2)
                .FirstOrDefault(x => x.RedundantStreamIndexes.Contains(Index)) as AvbInputStream;

        public override IAvbStream GetRedundantStream() => PrimaryStream;

        public override Task ChangeName(string name) => _streamInfoService.SetInputStreamName(ParentDevice.EntityId, (ushort)Index, name);

        #region Event handlers
        private void DynamicMappingsService_InputMappingsUpdated(object? sender, DynamicMappingsUpdatedEventArgs e) {
            // Only the device is checked here, because BuildMappings already filters by stream
            // index.
            if (e.EntityId != ParentDevice.EntityId) return;

            IReadOnlyDictionary<uint, IReadOnlySet<IAudioInputCluster>>? mappings = BuildMappings(e.ChangedMappings);
            // SequenceEqual compares dictionary enumeration order, so equal contents listed in
            // another order still count as a change and raise a notification. The first update
            // always applies.
            if (_mappings == null || !mappings.SequenceEqual(_mappings, _mappingsEqualityComparer)) {
                // The whole map is replaced rather than merged, so channels missing from the
                // change set disappear.
                _mappings = mappings;
                OnPropertyChanged(new(nameof(Mappings)));
            }
        }

        private void StreamInfoService_InputStreamFormatUpdated(object? sender, InputStreamFormatUpdatedEventArgs e) {
            // Each of these handlers stores the value and notifies even when the value is the same
            // as the stored one.
            if (e.EntityId != ParentDevice.EntityId || e.StreamIndex != Index) return;

            _currentFormat = e.Format;
            OnPropertyChanged(new(nameof(CurrentFormat)));
        }

        private void StreamInfoService_InputStreamNameUpdated(object? sender, InputStreamNameUpdatedEventArgs e) {
            if (e.EntityId != ParentDevice.EntityId || e.StreamIndex != Index) return;

            _name = e.Name;
            OnPropertyChanged(new(nameof(Name)));
        }

        private void StreamInfoService_InputStreamDynamicInfoUpdated(object? sender, InputStreamDynamicInfoUpdatedEventArgs e) {
            if (e.EntityId != ParentDevice.EntityId || e.StreamIndex != Index) return;

            _dynamicInfo = e.DynamicInfo;
            OnPropertyChanged(new(nameof(DynamicInfo)));
        }
        #endregion

        /// <summary>
        /// Detaching the handlers stops the services from keeping this stream reachable and from
        /// calling it after disposal.
        /// </summary>
        public void Dispose() {
            GC.SuppressFinalize(this);
            _streamInfoService.InputStreamFormatUpdated -= StreamInfoService_InputStreamFormatUpdated;
            _streamInfoService.InputStreamNameUpdated -= StreamInfoService_InputStreamNameUpdated;
            _streamInfoService.InputStreamDynamicInfoUpdated -= StreamInfoService_InputStreamDynamicInfoUpdated;
            _dynamicMappingsService.InputMappingsUpdated -= DynamicMappingsService_InputMappingsUpdated;
        }
    }
}
