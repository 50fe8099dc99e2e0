using System;
using System.Collections.Generic;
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
}
