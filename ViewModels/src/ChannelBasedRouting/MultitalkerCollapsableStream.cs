/*
 * Builds the routing rows for one output stream spread over several devices, and labels each
 * channel row with the name of the output cluster mapped to that channel index. The first stream's
 * Mappings drive the labels. When Mappings is replaced, or when any mapped cluster raises
 * PropertyChanged, the labels are recomputed and MappedClustersNameChanged is raised with the
 * index-to-label dictionary. Dispose detaches these handlers and disposes the status row.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using CommunityToolkit.Mvvm.Input;
using Model.StreamInfo;
using NLog;
using ViewModels.CommonObservables;
using ViewModels.Controls.Factories;

namespace ViewModels.ChannelBasedRouting;
public class MultitalkerCollapsableStream : MultideviceCollapsableStream, IDisposable
{
    /// <summary>
    /// Connects single outputStream to multiple playout devices via channels.
    /// Different layouts are addressed via different IDs, stored in a mapping.
    /// </summary>
    ///
    private IReadOnlyDictionary<uint, ObservableOutputCluster> _lastMappings;

    public event EventHandler<MappedClustersNameChangedEventArgs> MappedClustersNameChanged;

    public override IReadOnlyList<ObservableOutputStream> Streams { get; }

    /// <summary>
    /// A status row with the presentation time, then one row a channel of the stream, labelled
    /// with the output cluster mapped onto it.
    /// </summary>
    public MultitalkerCollapsableStream(IList<IRoutingItem> sourceCollection, IReadOnlyList<ObservableOutputStream> streams, IPresentationTimeControlViewModelFactory presentationTimeFactory)
        : base(sourceCollection, streams.Select(stream => stream.ParentDevice).ToList())
    {
        Streams = streams;
        // The channel count comes from the first stream, so streams must not be empty; a
        // two-channel format yields the status row plus channel rows 0 and 1.
        _childItems = Enumerable.Range(0, streams[0].CurrentFormat.ChannelsCount)
            .Select(channel => (IRoutingItem)new MultitalkerStreamChannel(channel, this))
            .Prepend(new MultideviceStreamStatusItem(this, presentationTimeFactory))
            .ToList();
        // The stream is only watched when the first device is known; otherwise labels stay as set
        // below. Dispose checks the same condition so the unsubscription matches.
        if (Devices.First().IsKnown)
        {
            Streams[0].PropertyChanged += Stream_PropertyChanged;
        }

        // Applies the current mappings at once, so labels and IsMapped are set before any change
        // event arrives.
        SetMappings(Streams[0].Mappings);
    }

    public string CommonName => Streams.FirstOrDefault()?.CommonName ?? string.Empty;

    public bool DynamicOutputMappingSupported =>
        Streams.FirstOrDefault()?.ParentDevice.CoreDevice.DynamicOutputMappingSupported ?? false;

    /// <summary>
    /// Rebuilt on every read, keyed by channel index, holding each channel's current label.
    /// </summary>
    public IImmutableDictionary<int, string> MappedChannelNames =>
        _childItems.OfType<MultideviceStreamChannel>()
            .ToDictionary(channel => channel.Index, channel => channel.Label)
            .ToImmutableDictionary();

    public bool IsIndexOrRedundantIndex(int index)
    {
        return Streams[0].HasIndex(index);
    }

    private void Stream_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(ObservableOutputStream.Mappings))
        {
            SetMappings(Streams[0].Mappings);
        }
    }

    /// <summary>
    /// Relabels every channel whatever property changed, but leaves IsMapped alone because the set
    /// of mapped clusters is unchanged.
    /// </summary>
    private void ClusterPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        foreach (var channel in _childItems.OfType<MultideviceStreamChannel>())
        {
            // Channel indices are cast to uint to match the mapping keys.
            channel.Label = _lastMappings.GetValueOrDefault((uint)channel.Index)?.Name ?? string.Empty;
        }

        MappedClustersNameChanged?.Invoke(this, new MappedClustersNameChangedEventArgs(MappedChannelNames));
    }

    private void SetMappings(IReadOnlyDictionary<uint, ObservableOutputCluster> mappings)
    {
        // Old clusters are unsubscribed first, so a cluster present in both old and new mappings
        // is not subscribed twice.
        if (_lastMappings != null)
        {
            foreach (var cluster in _lastMappings.Values)
            {
                cluster.PropertyChanged -= ClusterPropertyChanged;
            }
        }

        _lastMappings = mappings;

        foreach (var cluster in _lastMappings.Values)
        {
            cluster.PropertyChanged += ClusterPropertyChanged;
        }

        foreach (var channel in _childItems.OfType<MultideviceStreamChannel>())
        {
            var cluster = _lastMappings.GetValueOrDefault((uint)channel.Index);
            channel.Label = cluster?.Name ?? string.Empty;
            // A channel index with no cluster gets an empty label and IsMapped false.
            channel.IsMapped = cluster != null;
        }

        MappedClustersNameChanged?.Invoke(this, new MappedClustersNameChangedEventArgs(MappedChannelNames));
    }

    public void Dispose()
    {
        if (Devices.First().IsKnown)
        {
            Streams[0].PropertyChanged -= Stream_PropertyChanged;
        }

        // Swapping in an empty mapping unsubscribes every cluster, clears all labels and raises
        // the event once more.
        SetMappings(ImmutableDictionary.Create<uint, ObservableOutputCluster>());
        _childItems.OfType<MultideviceStreamStatusItem>().ToList().ForEach(item => item.Dispose());
    }
}
