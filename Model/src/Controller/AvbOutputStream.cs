/*
 * Models one output stream of a device and keeps its name, format, dynamic info, signaling info
 * and channel-to-cluster mappings in step with service events. The constructor seeds this state
 * from the stream info service and the first supported format, then subscribes to five update
 * events. Each handler first checks the entity id, and the stream index where the event carries
 * one, then replaces one field and raises a property change for it. ChangeName and
 * SetPresentationTime only send requests; local state changes only when the matching update event
 * arrives. Dispose detaches every handler the constructor attached.
 */
namespace Model.Controller;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Communication.Dto.Controller;
using StreamInfo;
using DynamicMappings;
public class AvbOutputStream : AvbStream, IAvbOutputStream, IDisposable
{
    private readonly IDynamicMappingsService _dynamicMappingsService;

    private string _name;

    private StreamingFormat _currentFormat;
    private OutputStreamDynamicInfo _dynamicInfo;

    /// <summary>
    /// Null until the first signaling event for this stream arrives; readers treat null as having
    /// no information.
    /// </summary>
    private IReadOnlyDictionary<ushort, bool> _signalingInfo;

    /// <summary>
    /// Null until the first mappings event for this device arrives.
    /// </summary>
    private IReadOnlyDictionary<UInt32, IAudioOutputCluster> _mappings;
    public override string Name => _name;
    public override StreamingFormat CurrentFormat => _currentFormat;

    public OutputStreamDynamicInfo DynamicInfo => _dynamicInfo;

    public IReadOnlyDictionary<UInt32, IAudioOutputCluster> Mappings => _mappings;

    public override Task ChangeName(string name)
    {
        // Only sends the request; Name changes when OutputStreamNameUpdated later reports this
        // stream.
        return _streamInfoService.SetOutputStreamName(ParentDevice.EntityId, (ushort) Index, name);
    }

    public Task SetPresentationTime(PresentationTime presentationTime)
    {
        return _streamInfoService.SetPresentationTime(ParentDevice.EntityId, (ushort) Index, presentationTime);
    }

    public bool GetSignalingValue(ushort capturePoint)
    {
        if (_signalingInfo == null)
        {
            return false;
        }
        // Capture points missing from the map read as false, the same as when no signaling info
        // has arrived yet.
        return _signalingInfo.GetValueOrDefault(capturePoint);
    }

    public IReadOnlyDictionary<ushort, bool> SignalingInfo => GetReservedSignalingCapturePointInfo();

    public IReadOnlyDictionary<ushort, bool> GetReservedSignalingCapturePointInfo()
    {
        // Returns a copy, so each read of SignalingInfo gives a new snapshot that a later
        // signaling event does not alter; it stays null until one arrives.
        return _signalingInfo == null ? null : new Dictionary<ushort, bool>(_signalingInfo).AsReadOnly();
    }

    public override IAvbStream GetRedundantStream()
    {
        // Looks only at output streams on interfaces 0 and 1 and picks the first whose redundant
        // list contains this stream's index; gives null if none matches or the match is not an
        // AvbOutputStream.
        return ParentDevice.OutputAudioStreams.Where(s => s.AvbInterface < 2).FirstOrDefault(s => s.RedundantStreamIndexes.Contains(Index)) as AvbOutputStream;
    }

    private readonly bool _signalingSupported;

    public bool SignalingSupported
    {
        get => _signalingSupported;
        init => _signalingSupported = value;
    }

    public AvbOutputStream(IDevice device, UInt32 index, UInt32 avbInterface, ICollection<UInt32> redundantStreamIndexes, ICollection<ulong> supportedFormats,
        string currentName, IStreamInfoService streamInfoService, IDynamicMappingsService dynamicMappingsService) : base(device, index, avbInterface, redundantStreamIndexes, supportedFormats, currentName, streamInfoService)
    {
        _dynamicMappingsService = dynamicMappingsService;
        // Falls back to the name passed in when the service returns null.
        _name = streamInfoService.GetOutputStreamName(device.EntityId, (ushort)index) ?? currentName;
        // The device may have reported its presentation time before this stream was built.
        _dynamicInfo = streamInfoService.GetOutputStreamDynamicInfo(device.EntityId, (ushort)index);

        // supportedFormats must not be empty, or First() throws; the first entry counts as the
        // current format until a format event replaces it.
        _currentFormat = new StreamingFormat(supportedFormats.First());

        // These subscriptions keep this stream reachable from the services until Dispose removes
        // them.
        _streamInfoService.OutputStreamFormatUpdated += StreamInfoService_OutputStreamFormatUpdated;
        _streamInfoService.OutputStreamNameUpdated += StreamInfoService_OutputStreamNameUpdated;
        _streamInfoService.OutputStreamSignalingInfoUpdated += StreamInfoService_OutputStreamSignalingInfoUpdated;
        _streamInfoService.OutputStreamDynamicInfoUpdated += StreamInfoService_OutputStreamDynamicInfoUpdated;
        _dynamicMappingsService.OutputMappingsUpdated += DynamicMappingsService_OutputMappingsUpdated;
    }

    private IReadOnlyDictionary<UInt32, IAudioOutputCluster> BuildMappings(IReadOnlySet<ChannelMapping> channelMappings)
    {
        // Keeps entries for this stream whose cluster exists on the device, keyed by stream
        // channel; for Index 1, entries (stream 1, channel 0, cluster 3) and (stream 2, channel 0,
        // cluster 3) give {0: cluster 3}. Two entries with the same channel make ToDictionary
        // throw.
        return channelMappings
            .Where(m => m.StreamIndex == Index && ParentDevice.OutputClusters.ContainsKey(m.ClusterIndex))
            .ToDictionary(m => m.StreamChannel, m => ParentDevice.OutputClusters[m.ClusterIndex])
            .AsReadOnly();
    }

    private void DynamicMappingsService_OutputMappingsUpdated(object sender, DynamicMappingsUpdatedEventArgs e)
    {
        // Only the device is checked here; BuildMappings drops other streams' entries.
        if (e.EntityId == ParentDevice.EntityId)
        {
            // The map is rebuilt from the event's set alone and replaces the old one instead of
            // merging with it.
            var mappings = BuildMappings(e.ChangedMappings);
            // Raises a change only when the rebuilt mappings differ in content and order; the
            // first notification always applies.
            if (_mappings == null || !_mappings.SequenceEqual(mappings))
            {
                _mappings = mappings;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Mappings)));
            }
        }
    }

    private void StreamInfoService_OutputStreamDynamicInfoUpdated(object sender, OutputStreamDynamicInfoUpdatedEventArgs e)
    {
        if(e.EntityId == ParentDevice.EntityId && e.StreamIndex == Index)
        {
            _dynamicInfo = e.DynamicInfo;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(DynamicInfo)));
        }
    }

    private void StreamInfoService_OutputStreamFormatUpdated(object sender, OutputStreamFormatUpdatedEventArgs e)
    {
        if(e.EntityId == ParentDevice.EntityId && e.StreamIndex == Index)
        {
            _currentFormat = e.Format;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(CurrentFormat)));
        }
    }

    private void StreamInfoService_OutputStreamSignalingInfoUpdated(object sender, OutputStreamSignalingInfoUpdatedEventArgs e)
    {
        if (e.EntityId == ParentDevice.EntityId && e.StreamIndex == Index)
        {
            _signalingInfo = e.SignalingInfo;
            // Listeners that read SignalingInfo get a fresh copy of the new map.
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(SignalingInfo)));
        }
    }

    private void StreamInfoService_OutputStreamNameUpdated(object sender, OutputStreamNameUpdatedEventArgs e)
    {
        if(e.EntityId == ParentDevice.EntityId && e.StreamIndex == Index)
        {
            _name = e.Name;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
        }
    }

    /// <summary>
    /// Must remove the same handlers the constructor added, or the services keep calling into a
    /// disposed stream.
    /// </summary>
    public void Dispose()
    {
        _streamInfoService.OutputStreamFormatUpdated -= StreamInfoService_OutputStreamFormatUpdated;
        _streamInfoService.OutputStreamNameUpdated -= StreamInfoService_OutputStreamNameUpdated;
        _streamInfoService.OutputStreamSignalingInfoUpdated -= StreamInfoService_OutputStreamSignalingInfoUpdated;
        _streamInfoService.OutputStreamDynamicInfoUpdated -= StreamInfoService_OutputStreamDynamicInfoUpdated;
        _dynamicMappingsService.OutputMappingsUpdated -= DynamicMappingsService_OutputMappingsUpdated;
    }

    //Helpers

    public static AvbOutputStream FromDto(IDevice device, AvbStreamDto dto, IStreamInfoService streamInfoService, IDynamicMappingsService dynamicMappingsService)
    {
        // SignalingSupported has only an init accessor over a readonly field, so it can only be
        // set here in the object initializer.
        var stream = new AvbOutputStream(device, dto.Index, dto.AvbInterface, dto.RedundantStreamIndexes, dto.SupportedFormats, dto.DefaultName, streamInfoService, dynamicMappingsService)
        {
            SignalingSupported = dto.SignalingSupported
        };
        return stream;
    }
}
