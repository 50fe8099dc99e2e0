/*
 * Holds one contiguous, inclusive range of cluster indices as a group of channel rows that can be
 * expanded in a routing table. The constructor fixes the range and then builds one channel item
 * per index. Output items wrap the first device's output cluster. Input items bundle that index's
 * input cluster from every device. Distinction marks either the whole group or a single channel
 * item, and clears the flag on all the others.
 */
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using Model.AudioClusters;
using ViewModels.CommonObservables;

namespace ViewModels.Routing;

public partial class LogicalClusterGroup : ObservableObject
{
    private readonly List<ObservableAudioClusterItem> _channelItems;

    public IReadOnlyList<ObservableAudioClusterItem> ChannelItems => _channelItems;

    [ObservableProperty]
    private bool _isExpanded;

    private readonly bool _isTransmitter;
    private readonly int _mergeCountPerSource;
    private readonly int _outputAudioGroupsPerSource;

    [ObservableProperty]
    private bool _isDistincted;
    private readonly int _trackGainGroupsPerSource;
    private readonly bool _isAkar = false;

    public bool IsTransmitter => _isTransmitter;

    public int MergeCountPerSource => _mergeCountPerSource;

    public int OutputAudioGroupsPerSource => _outputAudioGroupsPerSource;

    public int TrackGainGroupsPerSource => _trackGainGroupsPerSource;

    public bool IsAkar => _isAkar;

    public int StartIndex { get; }

    public int EndIndex { get; }

    /// <summary>
    /// A group of one cluster: its header shows one number instead of a range.
    /// </summary>
    public bool IsSingleChannel => StartIndex == EndIndex;

    /// <summary>
    /// A group of count clusters from startIndex on, cut from the devices' clusters in groups of
    /// grouping; its channel items are made at once.
    /// </summary>
    public LogicalClusterGroup(IAudioClustersService clustersService, IList<ObservableDevice> devices, int startIndex, int count, int grouping, bool isOutput)
    {
        _channelItems = new List<ObservableAudioClusterItem>();
        _isTransmitter = isOutput;
        StartIndex = startIndex;
        // The end is inclusive. For example, startIndex 8 and count 4 give the range 8..11, and
        // count 1 gives StartIndex == EndIndex.
        EndIndex = startIndex + count - 1;
        // Must run after StartIndex and EndIndex are set, because CreateChannels sizes its loop
        // from these properties.
        CreateChannels(isOutput, StartIndex, EndIndex, clustersService, devices);
    }

    /// <summary>
    /// Both ends are included, so a group 8..11 contains 8 and 11 but not 12.
    /// </summary>
    public bool ContainsIndex(uint clusterIndex)
    {
        if (StartIndex > clusterIndex)
        {
            return false;
        }

        return clusterIndex <= EndIndex;
    }

    public void ClearDistinction()
    {
        SetDistinction(false, -1);
    }

    public void DistinctGroup()
    {
        SetDistinction(true, -1);
    }

    public void DistinctChannel(int index)
    {
        SetDistinction(false, index);
    }

    /// <summary>
    /// Passing -1 leaves no channel item flagged, provided no item has index -1.
    /// </summary>
    public void SetDistinction(bool isDistincted, int index)
    {
        IsDistincted = isDistincted;

        foreach (var channelItem in ChannelItems)
        {
            channelItem.IsDistincted = channelItem.Index == index;
        }
    }

    /// <summary>
    /// Erzeugt neue Elemente einer Input- oder Outputtabelle
    /// </summary>
    public void CreateChannels(bool isOutput, int startIndex, int endIndex, IAudioClustersService clustersService, IList<ObservableDevice> devices)
    {
        // The count comes from the StartIndex and EndIndex properties, not from the startIndex and
        // endIndex parameters.
        var elementCount = EndIndex - StartIndex + 1;

        for (var i = 0; i < elementCount; i++)

        {
            ObservableAudioClusterItem audioClusterItem;

            if (isOutput)

            {
                // Only the first device's output clusters are read, so devices must not be empty.
                audioClusterItem = new ObservableAudioOutputClusterItem(StartIndex + i, devices[0].OutputClusters[(uint)(StartIndex + i)]);
            }

            else
            {
                var inputCluster = new List<ObservableInputCluster>();
                // Picks one input cluster per device at the same index, keeping the order of
                // devices.
                inputCluster.AddRange(devices.Select(d => d
                    .InputClusters[(uint)(StartIndex + i)])
                    );

                audioClusterItem = new ObservableAudioInputClusterItem(StartIndex + i, clustersService, inputCluster);
            }

            _channelItems.Add(audioClusterItem);
        }
    }
}
