/*
 * Supplies two helpers for channel routing: the current output stream formats of the first talker,
 * or an empty list when there is none, and a single channel mapping built from a chosen talker
 * channel and cluster.
 */
using Model;
using Model.Controller;
using Model.DynamicMappings;
using Model.StreamInfo;
using Model.StreamConnections;
using NLog;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;
using System.Data;

namespace ViewModels.ChannelBasedRouting
{
    public partial class ChannelConnectionsManager : IChannelConnectionsManager
    {
        /// <summary>
        /// Current formats of the output streams of the first talker device.
        /// </summary>
        private List<StreamingFormat> GetSourceFormatsList(
            IEnumerable<ObservableDevice>? talkers) =>
            talkers?.FirstOrDefault()?.BindableOutputAudioStreams?.Select(s => ((IAvbStream)s.CoreStream).CurrentFormat).ToList()
            ?? new();

        /// <summary>
        /// Returns a one-element list holding the channel's parent index, the channel index and the
        /// cluster index, in that order; for example, parent 2, channel 5 and cluster 1 give (2, 5,
        /// 1).
        /// </summary>
        private List<ChannelMapping> GetMappings(
            MultitalkerCluster selectedTalkerCluster,
            MultideviceStreamChannel selectedTalkerChannel) =>
            [new((uint)selectedTalkerChannel.Parent.Index, (uint)selectedTalkerChannel.Index, (uint)selectedTalkerCluster.Index)];
    }
}
