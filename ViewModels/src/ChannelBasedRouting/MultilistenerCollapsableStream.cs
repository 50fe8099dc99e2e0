/*
 * Presents a group of listener streams as one collapsible routing row, with one child channel for
 * each channel of the first stream's current format. It follows every stream's Mappings changes
 * but decides whether a channel is mapped from the first stream alone. UpdateConnection links the
 * row to a shared talker stream, listens for that talker's cluster-name changes and copies its
 * mapped channel names onto the child labels. Dispose disposes the connection status view model it
 * was given, detaches from the talker and stops listening to the streams.
 */
using ViewModels.RawView.Visualization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.StreamInfo;
using ViewModels.CommonObservables;
using ViewModels.Controls;
using ViewModels.Controls.Factories;

namespace ViewModels.ChannelBasedRouting
{
    public partial class MultilistenerCollapsableStream : MultideviceCollapsableStream, IDisposable
    {
        private MultitalkerCollapsableStream? _connectedStream;
        private readonly IReadOnlyList<ObservableInputStream> _streams;
        private readonly StreamsConnectionStatusViewModel _connectionStatusVM;

        public override IReadOnlyList<ObservableInputStream> Streams => _streams;

        /// <summary>
        /// One row a channel of the streams; a channel counts as mapped when a cluster of the first
        /// stream's device listens to it.
        /// </summary>
        public MultilistenerCollapsableStream(IList<IRoutingItem> sourceCollection, IReadOnlyList<ObservableInputStream> streams, StreamsConnectionStatusViewModel connectionStatusVM)
            : base(sourceCollection, streams.Select(stream => stream.ParentDevice).ToList())
        {
            _streams = streams;
            _connectionStatusVM = connectionStatusVM;
            // The channel count comes from streams[0], so streams must not be empty. For example,
            // an 8-channel format gives children with indices 0 to 7.
            _childItems = Enumerable.Range(0, streams[0].CurrentFormat.ChannelsCount)
                .Select(channel => (IRoutingItem)new MultilistenerStreamChannel(channel, this))
                .ToList();
            // The handler is attached before the first UpdateMappedChannels call, so later changes
            // to Mappings keep IsMapped current.
            foreach (var stream in Streams)
                stream.PropertyChanged += Stream_PropertyChanged;
            UpdateMappedChannels();
        }

        private void Stream_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ObservableInputStream.Mappings))
                UpdateMappedChannels();
        }

        private void UpdateMappedChannels()
        {
            // A channel is unmapped when its index has no key in the first stream's Mappings or
            // its cluster collection is empty.
            foreach (var channel in _childItems.OfType<MultideviceStreamChannel>())
                channel.IsMapped = Streams[0].Mappings.TryGetValue((uint)channel.Index, out var clusters) && clusters.Count > 0;
        }

        public StreamsConnectionStatusViewModel ConnectionStatusVM => _connectionStatusVM;

        /// <summary>
        /// With several streams, only the first stream's own Index qualifies. For example, if the
        /// first stream's Index is 3, index 3 gives true and any other index it has gives false.
        /// </summary>
        public bool IsIndexOrRedundantIndex(int index)
        {
            if (!Streams[0].HasIndex(index))
                return false;
            if (Streams.Count == 1 || Streams[0].Index == index)
                return true;
            return false;
        }

        public void UpdateConnection(MapChannelConnection? connection)
        {
            // Only shared connections whose talker is a MultitalkerCollapsableStream are followed.
            // Any other connection, or null, clears the link.
            if (connection != null && connection.IsShared && connection.TalkerItem is MultitalkerCollapsableStream talker)
            {
                SetConnectedStream(talker);
                return;
            }
            SetConnectedStream(null);
        }

        private void SetConnectedStream(MultitalkerCollapsableStream? stream)
        {
            // Returning for the same stream avoids subscribing twice and copying the labels again.
            if (_connectedStream == stream)
                return;

            // The old talker is unsubscribed first so that it can no longer rewrite these labels.
            if (_connectedStream != null)
                _connectedStream.MappedClustersNameChanged -= ConnectedStream_MappedClustersNameChanged;

            _connectedStream = stream;

            if (_connectedStream != null)
                _connectedStream.MappedClustersNameChanged += ConnectedStream_MappedClustersNameChanged;

            // This also runs when the link is cleared, so every label becomes empty.
            CopyClusterLabels();
        }

        private void ConnectedStream_MappedClustersNameChanged(object? sender, MappedClustersNameChangedEventArgs e) => CopyClusterLabels();

        private void CopyClusterLabels()
        {
            // The counter advances only for channel children, so it matches the talker's channel
            // positions even if other items lie between them.
            int channelIndex = 0;
            for (int i = 0; i < _childItems.Count; i++)
            {
                if (_childItems[i] is not MultideviceStreamChannel channel)
                    continue;
                // A channel with no mapped name, or no connected talker, gets an empty label;
                // child items that are not a MultideviceStreamChannel are skipped.
                channel.Label = _connectedStream?.MappedChannelNames.GetValueOrDefault(channelIndex, string.Empty) ?? string.Empty;
                channelIndex++;
            }
        }

        public void Dispose()
        {
            // The connection status view model is disposed here although it came from the
            // constructor, so callers must not use it afterwards.
            ConnectionStatusVM.Dispose();
            SetConnectedStream(null);
            foreach (var stream in Streams)
                stream.PropertyChanged -= Stream_PropertyChanged;
        }
    }
}
