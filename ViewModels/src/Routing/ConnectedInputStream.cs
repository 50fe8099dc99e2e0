/*
 * Builds one routing list entry for a listener stream index that groups one or more connections,
 * and keeps its display state in step with the devices involved. The constructor takes the talker,
 * talker stream and listener stream index from the first connection, derives the name, format text
 * and flags, and then subscribes to the listener streams, listener devices, talker, talker stream,
 * talker output clusters, mapping service and system service. Each handler recomputes only the
 * part that its source affects: the name and format, the media clock mismatch, system membership,
 * channel names or signaling values. Dispose detaches the handlers that the constructor attached.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.Controller;
using Model.DynamicMappings;
using Model.StreamConnections;
using Model.StreamInfo;
using Model.SystemId;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using ViewModels.CommonObservables;
using ViewModels.Controls;
using ViewModels.Controls.Factories;
using ViewModels.Services.Interfaces;

namespace ViewModels.Routing;

public sealed partial class ConnectedInputStream : ObservableObject, IStreamItem, IDisposable
{
    private IReadOnlyList<StreamChannel> _streamChannels;
    /// <summary>
    /// Immutable set of the grouped connections, so IsSameConnection can compare them with no
    /// regard to order or duplicates.
    /// </summary>
    private readonly ImmutableHashSet<ConnectionData> _connectionDatas;
    private readonly IDynamicMappingsService _mappingsService;
    private readonly IDeviceSystemService _deviceSystemService;
    /// <summary>
    /// Listener devices without repeats, so a device that appears in several connections is
    /// subscribed only once.
    /// </summary>
    private readonly HashSet<ObservableDevice> _listenerDevices;
    private readonly ILocalizationService _localizationService;
    private readonly IConnectionsStatusViewModelFactory _connectionsStatusVMFactory;
    /// <summary>
    /// Number of listener streams given to the constructor, which IsSameConnection checks before
    /// the costlier set comparison.
    /// </summary>
    private readonly int _devicesCount;
    private readonly int? channelCount;
    private readonly ObservableDevice? talker;
    private readonly ObservableOutputStream? talkerStream;

    [ObservableProperty]
    private string _listenerStreamName;

    [ObservableProperty]
    private bool _isFromDifferentSystem;

    [ObservableProperty]
    private bool _isDistincted;

    [ObservableProperty]
    private bool _isMediaClockDifferent;

    /// <summary>
    /// Plain backing field, because the IsExpanded setter must refuse some values before raising a
    /// change.
    /// </summary>
    private bool _isExpanded;
    [ObservableProperty]
    private bool _hasDifferentStreams;
    [ObservableProperty]
    private string _streamFormatDescription;
    private readonly IConnectionsStatusViewModel connectionStatusVM;
    private readonly int streamIndex;
    private readonly int talkerIndex;

    public ConnectedInputStream(
        IConnectionsStatusViewModelFactory connectionsStatusVMFactory,
        IDynamicMappingsService mappingsService,
        IDeviceSystemService deviceSystemService,
        ILocalizationService localizationService,
        ConnectionData[] connectionDatasArray,
        IReadOnlyList<ObservableInputStream> listenerStreams)
    {
        _connectionsStatusVMFactory = connectionsStatusVMFactory;
        _mappingsService = mappingsService;
        _deviceSystemService = deviceSystemService;
        _localizationService = localizationService;
        // Duplicate connections in the array collapse into one entry here.
        _connectionDatas = [.. connectionDatasArray];
        _listenerDevices = new HashSet<ObservableDevice>();
        // The array must not be empty; the first connection alone supplies the talker, the talker
        // stream and the stream index.
        talker = connectionDatasArray[0].Talker;
        talkerStream = connectionDatasArray[0].TalkerStream;
        streamIndex = connectionDatasArray[0].ListenerStream.Index;
        // Stays -1 when the first connection has no talker stream.
        talkerIndex = talkerStream?.Index ?? -1;
        _devicesCount = listenerStreams.Count;
        connectionStatusVM = connectionsStatusVMFactory.CreateForStreams(listenerStreams);

        for (int devIndex = 0; devIndex < connectionDatasArray.Length; devIndex++)
        {
            connectionDatasArray[devIndex].ListenerStream.PropertyChanged += ListenerStream_PropertyChanged;
        }

        ListenerStreamName = ResolveName(connectionDatasArray);

        // True when the connections name more than one talker stream; for example, two connections
        // from the same talker stream give one distinct id and leave this false.
        if (connectionDatasArray.DistinctBy(cd => cd.AsStreamConnectionId.Talker).Count() != 1)
            HasDifferentStreams = true;

        StreamFormatDescription = ResolveFormatDescription(connectionDatasArray[0].ListenerStream.CurrentFormat);

        // HandleListenersState collects the listener devices before it runs the media clock check
        // that depends on them, and HandleChannels runs last, where _streamChannels is first
        // assigned.
        HandleTalkerState();
        HandleListenersState(connectionDatasArray);
        HandleChannels(connectionDatasArray);
    }

    public IReadOnlyList<StreamChannel> StreamChannels => _streamChannels;

    public ICollection<ConnectionData> ConnectionDatas => _connectionDatas;

    public ObservableDevice? BoundTalker => talker;

    public ObservableOutputStream? BoundTalkerStream => talkerStream;

    public IConnectionsStatusViewModel ConnectionStatusVM => connectionStatusVM;

    public int StreamIndex => streamIndex;

    public int Index => streamIndex;

    /// <summary>
    /// Read from whichever connection the hash set enumerates first, not necessarily from the first
    /// entry of the array.
    /// </summary>
    public int? RedundantIndex => _connectionDatas.First().ListenerStream.RedundantIndex;

    public bool IsConnected => talker != null;

    public int TalkerIndex => talkerIndex;

    public int? ChannelCount => channelCount;

    public bool HasChannels => StreamChannels.Count > 0;

    /// <summary>
    /// True only if every listener in the group can be controlled.
    /// </summary>
    public bool IsControllable => ConnectionDatas.All(cd => cd.Listener.IsControllable);

    public bool CanExpand => HasDifferentStreams || IsMediaClockDifferent;

    public bool IsExpanded
    {
        get => _isExpanded;
        set
        {
            // A value equal to the current one raises no change notification.
            if (value == _isExpanded)
                return;
            // Expanding is refused when nothing would show, but collapsing is always allowed.
            if (!CanExpand && value)
                return;
            SetProperty(ref _isExpanded, value);
        }
    }

    /// <summary>
    /// Matches only when the device count equals the stored listener stream count and both sets
    /// hold the same connections.
    /// </summary>
    public bool IsSameConnection(IList<ObservableDevice> devices, IEnumerable<ConnectionData> connectionDatas)
    {
        if (devices.Count != _devicesCount)
            return false;

        return _connectionDatas.SetEquals(connectionDatas);
    }

    /// <summary>
    /// Marks the whole stream and clears every channel, because channel indices start at 0 and so
    /// never equal -1.
    /// </summary>
    public void SetDistinction()
    {
        SetDistinction(true, -1);
    }

    public void ClearDistinction()
    {
        SetDistinction(false, -1);
    }

    /// <summary>
    /// Clears the stream-level mark and marks only the channel whose Index matches.
    /// </summary>
    public void SetDistinction(int channelIndex)
    {
        SetDistinction(false, channelIndex);
    }

    public void RefreshChannelsNames()
    {
        UpdateOutputChannelsNames(StreamChannels);
    }

    public void Dispose()
    {
        ConnectionStatusVM.Dispose();

        foreach (var connectionData in ConnectionDatas)
        {
            connectionData.ListenerStream.PropertyChanged -= ListenerStream_PropertyChanged;
        }

        _mappingsService.OutputMappingsUpdated -= OutputMappingsUpdated;
        _deviceSystemService.SelectedSystemChanged -= DeviceSystemChanged;
        BoundTalker.PropertyChanged -= TalkerPropertyChanged;
        BoundTalkerStream.PropertyChanged -= TalkerStreamPropertyChanged;

        foreach (var listener in _listenerDevices)
        {
            listener.PropertyChanged -= ListenerPropertyChanged;
        }

        // Walks the talker's current output clusters, the same collection that HandleChannels
        // subscribed to.
        foreach (var streamCluster in BoundTalker.CoreDevice.OutputClusters.Values)
        {
            streamCluster.PropertyChanged -= ClusterPropertyChanged;
        }
    }

    private void HandleTalkerState()
    {
        BoundTalker.PropertyChanged += TalkerPropertyChanged;
        BoundTalkerStream.PropertyChanged += TalkerStreamPropertyChanged;
        // True when the talker's system is not part of the currently selected system.
        IsFromDifferentSystem = !_deviceSystemService.IsSelectedSystemContainsSystem(BoundTalker.SystemInfo);
        _deviceSystemService.SelectedSystemChanged += DeviceSystemChanged;
    }

    private void HandleListenersState(ConnectionData[] connectionDatasArray)
    {
        foreach (var cd in connectionDatasArray)
        {
            // HashSet.Add returns false for a device already seen, which skips a second
            // subscription.
            if (_listenerDevices.Add(cd.Listener))
                cd.Listener.PropertyChanged += ListenerPropertyChanged;
        }

        InvalidateIsMediaClockDifferent();
    }

    /// <summary>
    /// The listener streams' common name; listeners whose streams are named differently show all
    /// names, comma separated.
    /// </summary>
    private static string ResolveName(IEnumerable<ConnectionData> connectionDatas)
    {
        // For example, listener stream names "In 1", "In 1" and "In 2" give "In 1, In 2".
        return string.Join(", ", connectionDatas.Select(cd => cd.ListenerStream.CommonName).Distinct());
    }

    private static ChannelType ResolveChannelTypeBasedOnTalker(ObservableDevice talker)
    {
        if (!talker.IsOnline)
            return ChannelType.Offline;

        // Any non-default Milan compliance value counts as Milan.
        return talker.MilanCompliance != default ? ChannelType.OnlineMilan : ChannelType.NonMilan;
    }

    private void ListenerStream_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Any property change on any listener stream recomputes both the name and the format text.
        ListenerStreamName = ResolveName(ConnectionDatas);
        StreamFormatDescription = ResolveFormatDescription(ConnectionDatas.First().ListenerStream.CurrentFormat);
    }

    private void TalkerPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        InvalidateIsMediaClockDifferent();
    }

    private void TalkerStreamPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        UpdateOutputChannelsSignal(StreamChannels);
    }

    private void ListenerPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        InvalidateIsMediaClockDifferent();
    }

    private void ClusterPropertyChanged(object? sender, EventArgs e)
    {
        UpdateOutputChannelsNames(StreamChannels);
    }

    private void DeviceSystemChanged(object? sender, SelectedDeviceSystemChangedEventArgs e)
    {
        IsFromDifferentSystem = !_deviceSystemService.IsSelectedSystemContainsSystem(BoundTalker.SystemInfo);
    }

    private void OutputMappingsUpdated(object? sender, DynamicMappingsUpdatedEventArgs e)
    {
        // Ignores mapping updates for every entity other than this talker.
        if (e.EntityId == BoundTalker.EntityId)
            UpdateOutputChannelsNames(StreamChannels);
    }

    private void SetDistinction(bool isDistincted, int channelIndex)
    {
        IsDistincted = isDistincted;

        foreach (var streamChannel in StreamChannels)
        {
            streamChannel.IsDistincted = streamChannel.Index == channelIndex;
        }
    }

    /// <summary>
    /// False while the talker is offline. Otherwise, listeners are grouped by master clock domain.
    /// For example, two listeners on domain X with a talker on X give false, and with a talker on Y
    /// give true; listeners on X and on Z give true whatever the talker uses.
    /// </summary>
    private void InvalidateIsMediaClockDifferent()
    {
        if (!BoundTalker.IsOnline)
        {
            IsMediaClockDifferent = false;
            return;
        }

        var talkerClockDomain = BoundTalker.DefaultClockDomain;
        var listenersClockDomains = _listenerDevices
            .Select(device => device.DefaultClockDomain)
            .DistinctBy(clockDomain => clockDomain?.MasterClockDomain);

        IsMediaClockDifferent = listenersClockDomains.Count() != 1
            || talkerClockDomain?.MasterClockDomain != listenersClockDomains.First()?.MasterClockDomain;
    }

    private string ResolveFormatDescription(StreamingFormat streamingFormat)
    {
        // Milan formats show their common name, and all other formats show the format name.
        return streamingFormat.IsMilanSupported ? streamingFormat.CommonName : $"{streamingFormat.FormatName}";
    }

    private void HandleChannels(ConnectionData[] connectionDatasArray)
    {
        var streamChannelList = new List<StreamChannel>();

        var streamingFormat = connectionDatasArray[0].ListenerStream.CurrentFormat;

        // A non-Milan format yields no channels, so HasChannels is false and the name and signal
        // updates find nothing to set.
        if (streamingFormat.IsMilanSupported)
        {
            int index = 0;

            while (index < streamingFormat.ChannelsCount)
            {
                // For example, ChannelsCount 8 makes channels 0 to 7, each with an empty name. The
                // channel type comes from the talker's state at this moment, and no handler here
                // recomputes it.
                streamChannelList.Add(new StreamChannel(string.Empty, index, ResolveChannelTypeBasedOnTalker(connectionDatasArray[0].Talker)));
                index++;
            }
        }

        _streamChannels = streamChannelList;

        foreach (var streamCluster in BoundTalker.CoreDevice.OutputClusters.Values)
        {
            streamCluster.PropertyChanged += ClusterPropertyChanged;
        }

        _mappingsService.OutputMappingsUpdated += OutputMappingsUpdated;

        UpdateOutputChannelsNames(streamChannelList);
        UpdateOutputChannelsSignal(streamChannelList);
    }

    private void UpdateOutputChannelsNames(IReadOnlyList<StreamChannel> streamChannels)
    {
        // Names come from the dynamic mappings of the talker stream bound at construction.
        var channelNames = GetOutputChannelNames(BoundTalker.EntityId, BoundTalkerStream.Index);

        foreach (var streamChannel in streamChannels)
        {
            // A channel with no mapping gets an empty name.
            streamChannel.Name = channelNames.GetValueOrDefault(streamChannel.Index, string.Empty);
        }
    }

    /// <summary>
    /// Keys each mapping on this talker stream by its stream channel and maps it to the name of its
    /// output cluster, or to an empty string when the talker has no cluster at that index.
    /// </summary>
    private Dictionary<int, string> GetOutputChannelNames(EntityId entityId, int talkerStreamIndex)
    {
        return _mappingsService.GetDynamicOutputMappings(entityId)
            .Where(mapping => mapping.StreamIndex == talkerStreamIndex)
            .ToDictionary(
                mapping => (int)mapping.StreamChannel,
                mapping => BoundTalker.OutputClusters.TryGetValue(mapping.ClusterIndex, out var cluster) ? cluster.Name : string.Empty);
    }

    private void UpdateOutputChannelsSignal(IReadOnlyList<StreamChannel> streamChannels)
    {
        var boundTalkerStream = BoundTalkerStream;
        var talkerEntityId = BoundTalker.EntityId;

        // When the talker stream does not support signaling, every channel is set to NotSupported
        // without looking at the mappings.
        if (!boundTalkerStream.SignalingSupported)
        {
            foreach (var streamChannel in streamChannels)
            {
                streamChannel.SignalingValue = SignalingValue.NotSupported;
            }

            return;
        }

        // Each channel mapped on this talker stream gets the value returned by
        // SetSignalingProperty for that channel number.
        var signalingValues = _mappingsService.GetDynamicOutputMappings(talkerEntityId)
            .Where(mapping => mapping.StreamIndex == boundTalkerStream.Index)
            .ToDictionary(
                mapping => (int)mapping.StreamChannel,
                mapping => boundTalkerStream.SetSignalingProperty((ushort)mapping.StreamChannel));

        foreach (var streamChannel in streamChannels)
        {
            // Channels with no mapping on this talker stream fall back to NotSupported.
            streamChannel.SignalingValue = signalingValues.GetValueOrDefault(streamChannel.Index, SignalingValue.NotSupported);
        }
    }
}
