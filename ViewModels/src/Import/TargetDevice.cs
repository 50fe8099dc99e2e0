using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.Controller;

namespace ViewModels.Import;

public partial class TargetDevice : ImportDevice
{
    private IDevice _device;                                                          // The device that corresponds to this TargetDevice.
    private bool _isOnline;                                                           // Whether the device is currently online.
    [ObservableProperty] private bool _isIdentifying;                                 // Whether the device is currently identifying.

    /// <summary>
    /// Whether the device is part of a redundant pair, distinct from its online and identifying
    /// state.
    /// </summary>
    private bool _isRedundant;
   
    /// <summary>
    /// Sample rate that the device is trying to stream with.
    /// </summary>
    private readonly Model.SamplingRate.Freq? _samplingRate; 

    /// <summary>
    /// Current media clock reference info index.
    /// </summary>
    private ulong _currentMediaClockReferenceInfoIndex;

    /// <summary>
    /// Index of first AVB_INTERFACE_DESCRIPTOR.
    /// </summary>
    private readonly uint _avbInterfaceDescriptorIndex;

    /// <summary>
    /// Kept as a read-only set, so each MAC address appears at most once and membership checks stay
    /// cheap.
    /// </summary>
    private readonly IReadOnlySet<uint> _unqualifiedMacAddresses;

    /// <summary>
    /// Also a read-only set, held apart from the unqualified addresses so the two groups can be
    /// checked separately.
    /// </summary>
    private readonly IReadOnlySet<uint> _unusedMacAddresses; 

    public TargetDevice(EntityId entityId) : base(entityId)
    {
    }

    public TargetDevice(IDevice device) : base(device.EntityId)
    {
        _device = device;
        _isOnline = device.IsOnline;
        _isIdentifying = device.IsIdentifying;
        Name = device.Name;
        Vendor = device.Vendor;
        Type = device.Type;
        IsRedundant = device.IsRedundant;
        MacAddress = device.AvbInterfaces.OrderBy(pair => pair.Key).Select(pair => (MacAddress?)pair.Value.MacAddress).FirstOrDefault();
        EntityModelId = device.EntityModelId;
        // What HasSameCapabilities compares with a saved device: configuration, clusters, streams.
        ConfigurationIndex = device.Configurations.Values.FirstOrDefault(configuration => configuration.IsSelected)?.Index ?? 0u;
        InputClusterIndexes = device.InputClusters.Values.Select(cluster => cluster.AvbDescriptorIndex).ToHashSet();
        OutputClusterIndexes = device.OutputClusters.Values.Select(cluster => cluster.AvbDescriptorIndex).ToHashSet();
        InputStreamInfos = device.InputAudioStreams.Concat(device.InputClockStreams).ToDictionary(stream => stream.Index, StreamInfo);
        OutputStreamInfos = device.OutputAudioStreams.Concat(device.OutputClockStreams).ToDictionary(stream => stream.Index, StreamInfo);
        // The device's property events keep the online state and the name current.
        device.PropertyChanged += (_, _) =>
        {
            Name = device.Name;
            IsIdentifying = device.IsIdentifying;
            if (_isOnline != device.IsOnline)
            {
                _isOnline = device.IsOnline;
                OnPropertyChanged(nameof(IsOnline));
                OnPropertyChanged(nameof(CanIdentify));
                OnPropertyChanged(nameof(IsWarning));
            }
        };
    }

    private static ImportStreamInfo StreamInfo(IAvbStream stream) =>
        new(stream.CurrentFormat.Format, stream.SupportedFormats.Select(format => format.Format).ToList(),
            stream.AvbInterface, stream.RedundantStreamIndexes.ToList());

    public IDevice? Device => _device;

    public bool IsOnline => _isOnline;

    /// <summary>
    /// The device answers this controller; a saved-only device counts as controllable.
    /// </summary>
    public bool IsControllable => _device?.IsKnown ?? true;

    public bool CanIdentify => Device is not null && IsOnline;

    public ulong ConfigurationIndex { get; init; }

    public IReadOnlySet<uint> InputClusterIndexes { get; init; } = new HashSet<uint>();

    public IReadOnlySet<uint> OutputClusterIndexes { get; init; } = new HashSet<uint>();

    public HashSet<EntityId> BoundTalkersId { get; init; } = new();

    /// <summary>
    /// The matched saved device and this one disagree on redundancy.
    /// </summary>
    public bool IsRedundantModelMismatch => _matching is not null && _matching.SavedDevice.IsRedundant != IsRedundant;

    /// <summary>
    /// The matched saved device is of another vendor or type (as the saved device's own
    /// IsDeviceTypeMismatch tells).
    /// </summary>
    public bool IsDeviceTypeMismatch => _matching is not null && _matching.SavedDevice.VendorAndType != VendorAndType;

    public void NotifyConnectionChanged(ImportConnection? connection)
    {
        _matching = connection;
        OnPropertyChanged(nameof(IsRedundantModelMismatch));
        OnPropertyChanged(nameof(IsDeviceTypeMismatch));
        OnPropertyChanged(nameof(IsWarning));
    }
}
