/*
 * Wraps a device output stream model as a bindable view-model that mirrors its signaling info,
 * channel-to-cluster mappings and presentation time. The constructor takes initial values from the
 * model and subscribes to its PropertyChanged, so every model change re-syncs all three
 * properties. GetNextOwner builds each new stream and, when an already-known stream matches its
 * redundant index, links the two in both directions. A linked partner's changes also trigger a
 * mapping rebuild.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Model.Controller;
using Model.StreamInfo;
using ViewModels.Routing;

namespace ViewModels.CommonObservables
{
    public partial class ObservableOutputStream : ObservableStream
    {
        /// <summary>
        /// Raising FormattedPresentationTime here keeps the millisecond text in step with the raw
        /// value.
        /// </summary>
        [ObservableProperty] [NotifyPropertyChangedFor(nameof(FormattedPresentationTime))]
        private PresentationTime? _presentationTime;

        [ObservableProperty]
        private IReadOnlyDictionary<ushort, bool> _signalingInfo;

        [ObservableProperty]
        private IReadOnlyDictionary<uint, ObservableOutputCluster> _mappings;

        /// <summary>
        /// Null until GetNextOwner or a later partner's creation links this stream; once linked,
        /// both streams point at each other.
        /// </summary>
        private ObservableOutputStream _redundantStream;

        /// <summary>
        /// The cast holds because the constructor hands an IAvbOutputStream to the base.
        /// </summary>
        public new IAvbOutputStream CoreStream => (IAvbOutputStream)base.CoreStream;

        public ObservableOutputStream RedundantStream => _redundantStream;

        protected override ObservableStream? GetRedundantStream() => _redundantStream;

        public ObservableOutputStream(ObservableDevice parentDevice, InterfaceType avbInterface, int streamIndex, int? redundantStreamIndex,
            int? effectiveOutputsIndex, ICollection<StreamingFormat> supportedFormats, string name, StreamingFormat streamFormat, IAvbOutputStream coreStream)
            : base(parentDevice, avbInterface, streamIndex, redundantStreamIndex, effectiveOutputsIndex, coreStream)
        {
            _signalingInfo = coreStream.SignalingInfo ?? new Dictionary<ushort, bool>();
            // The model holds no mappings until the device first reports them.
            _mappings = coreStream.Mappings is null ? ImmutableDictionary<uint, ObservableOutputCluster>.Empty : BuildMappings();
            _presentationTime = coreStream.DynamicInfo?.PresentationTime;
            // From here on, every model property change re-runs UpdateMappings,
            // UpdateSignalingInfo and the presentation time copy.
            coreStream.PropertyChanged += CurrentStreamPropertyChanged;
        }

        /// <summary>
        /// The presentation time in milliseconds, e.g. "2.000 ms"; empty while it is unknown.
        /// </summary>
        public string FormattedPresentationTime => PresentationTime is { } time ? $"{time.Nanoseconds / 1_000_000d:0.000} ms" : string.Empty;

        public bool SignalingSupported => CoreStream.SignalingSupported;

        public static ObservableOutputStream GetNextOwner(ObservableDevice parentDevice, IAvbOutputStream newStream,
            List<ObservableOutputStream> existingStreams)
        {
            var (avbInterface, streamIndex) = (newStream.AvbInterface, newStream.Index);
            // Only the first listed redundant index is used; an empty list means no redundant
            // partner.
            var redundantIndex = newStream.RedundantStreamIndexes.Count == 0
                ? default(int?)
                : (int)newStream.RedundantStreamIndexes.First();
            // Set only for streams on interface 0 or without a redundant index; it is one past the
            // count of bindable existing streams, e.g. three bindable streams give 4. Otherwise it
            // stays null.
            var redundantCount = newStream.AvbInterface == 0 || newStream.RedundantStreamIndexes.Count == 0
                ? existingStreams.Where(stream => stream.IsBindable).Count() + 1
                : default(int?);
                
            var observableStream = new ObservableOutputStream(parentDevice, (InterfaceType)avbInterface, (int)streamIndex,
                redundantIndex, redundantCount, newStream.SupportedFormats, newStream.Name, newStream.CurrentFormat, newStream);

            if (observableStream.RedundantIndex is null)
                return observableStream;

            // If the partner is not created yet, it will find this stream when it is itself
            // created.
            var redundantStream =
                existingStreams.Find(
                    stream => stream.Index == observableStream.RedundantIndex);

            if (redundantStream is null)
                return observableStream;

            // Linking both sides lets either stream react to the other's changes and refresh its
            // CommonName.
            observableStream.SetRedundantStream(redundantStream);
            redundantStream.SetRedundantStream(observableStream);

            return observableStream;
        }

        private void SetRedundantStream(ObservableOutputStream redundantStream)
        {
            // Detaching from the previous partner stops its events from still rebuilding this
            // stream's mappings.
            if (_redundantStream != null)
                _redundantStream.PropertyChanged -= RedundantStreamPropertyChanged;

            _redundantStream = redundantStream;

            if (_redundantStream != null)
                _redundantStream.PropertyChanged += RedundantStreamPropertyChanged;

            // Recomputed because the common name depends on which partner is linked.
            CommonName = GetCommonName();
        }

        public TalkerStreamId GetTalkerStreamId()
            => new(ParentDevice.EntityId, Index);

        private void RedundantStreamPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateMappings();
        }

        private void CurrentStreamPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateMappings();
            UpdateSignalingInfo();
            PresentationTime = CoreStream.DynamicInfo?.PresentationTime;
        }

        /// <summary>
        /// Unsupported signaling wins over any stored value; otherwise only a stored true entry for
        /// the channel counts as present. The ushort cast wraps, so channel 65536 reads entry 0.
        /// </summary>
        public SignalingValue SetSignalingProperty(int channel)
            => CoreStream.SignalingSupported switch
            {
                true when SignalingInfo.TryGetValue((ushort)channel, out var current) && current => SignalingValue
                    .SignalPresent,
                true => SignalingValue.SignalNotPresent,
                _ => SignalingValue.NotSupported
            };

        public Task SetPresentationTimeInternal(PresentationTime presentationTime)
            => CoreStream.SetPresentationTime(presentationTime);

        public bool Found(ObservableInputStream observableInputStream)
            => observableInputStream.SupportedFormats.Contains(CurrentFormat);

        private void UpdateSignalingInfo()
        {
            // Returning on an equal sequence avoids a needless change notification.
            if (CoreStream.SignalingInfo == null || SignalingInfo.SequenceEqual(CoreStream.SignalingInfo))
                return;

            SignalingInfo = CoreStream.SignalingInfo
                ?? new Dictionary<ushort, bool>().AsReadOnly();
        }

        private void UpdateMappings()
        {
            var clusters = BuildMappings();

            // Skipping the assignment when nothing changed stops the linked streams from
            // re-triggering each other, since each Mappings change fires the partner's handler.
            if (Mappings.SequenceEqual(clusters))
            {
                return;
            }

            Mappings = clusters;
        }

        /// <summary>
        /// Keys at or beyond the current format's channel count are dropped, e.g. with 8 channels,
        /// entries 8 and 9 vanish. Each kept entry is resolved to the parent device's cluster with
        /// the same index.
        /// </summary>
        private ImmutableDictionary<uint, ObservableOutputCluster> BuildMappings()
            => (CoreStream.Mappings ?? ImmutableDictionary<uint, IAudioOutputCluster>.Empty)
                .Where(kvp => kvp.Key < CurrentFormat.ChannelsCount)
                .ToDictionary(kvp => kvp.Key, kvp => ParentDevice.OutputClusters[kvp.Value.Index])
                .ToImmutableDictionary();
    }
}
