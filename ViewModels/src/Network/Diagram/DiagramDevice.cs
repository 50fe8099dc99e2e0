/*
 * View-model node for a network diagram device. It keeps a symmetric neighbor set and a per-target
 * map of bandwidth records. Adding or removing a stream connection updates the record for that
 * target and raises BandwidthChanged. For devices that act like switches, each such change also
 * recomputes MaxTalkerStreamsPerPort. Highlight and selection are applied to the device and its
 * direct neighbors together.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Model;
using Model.Controller;
using Model.Utils;

namespace ViewModels.Network.Diagram;

public abstract partial class DiagramDevice : DiagramItem
{
    #region private fields

    private readonly HashSet<DiagramDevice> _neighbors = new();
    private DiagramDevice? _peer;
    /// <summary>
    /// Keyed by the device that traffic is sent toward; each value accumulates the stream
    /// connections on that hop.
    /// </summary>
    private readonly Dictionary<DiagramDevice, BandwidthInfo> _uploadToDevice = new();

    #endregion

    #region Events

    public event EventHandler<DiagramDeviceBandwidthChangedEventArgs>? BandwidthChanged;

    #endregion

    [ObservableProperty]
    private string _name;
    private bool _isBestFitPathsTerminated;
    private bool _isDataSourceWrappingTerminated;
    [ObservableProperty]
    private bool _isHighlighted;
    [ObservableProperty]
    private bool _isSelected;
    [ObservableProperty]
    private bool _isDistinguished;
    [ObservableProperty]
    private bool _interconnected;
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasError))]
    private string _errorMessage;
    [ObservableProperty]
    private int _maxTalkerStreamsPerPort;

    public bool HasError => !string.IsNullOrEmpty(ErrorMessage);

    /// <summary>
    /// The device is the gPTP grandmaster of its network: its clock is the grandmaster clock.
    /// </summary>
    public bool IsGrandMaster => this switch
    {
        DiagramEntity entity => entity.ClockIdentity == entity.GrandmasterClockId,
        DiagramSwitch diagramSwitch => diagramSwitch.ClockIdentity == diagramSwitch.GrandmasterIdentity,
        _ => false
    };

    public abstract string Vendor { get; }
    public abstract ClockId ClockIdentity { get; }
    public abstract ClockId TopOfAsPathClockId { get; }

    public bool IsBestFitPathsTerminated
    {
        get => _isBestFitPathsTerminated;
        set => _isBestFitPathsTerminated = value;
    }

    public bool IsDataSourceWrappingTerminated
    {
        get => _isDataSourceWrappingTerminated;
        set => _isDataSourceWrappingTerminated = value;
    }

    public DiagramDevice? Peer
    {
        get => _peer;
        set => _peer = value;
    }

    /// <summary>
    /// Returns a fresh immutable snapshot, so callers cannot alter the adjacency and later
    /// AddNeighbor calls do not change a list they already hold.
    /// </summary>
    public IReadOnlyCollection<DiagramDevice> Neighbors => _neighbors.ToImmutableList();

    public bool IsActingLikeSwitch
    {
        get
        {
            if (this is DiagramSwitch)
                return true;
            // An end station with three or more links, for example, is treated like a switch; one
            // with two links, as in a daisy chain, is not.
            return Neighbors.Count >= 3;
        }
    }

    public bool IsLeaf
    {
        get
        {
            if (this is DiagramSwitch)
                return false;
            // A non-switch device with no neighbors is not a leaf; only exactly one link counts.
            return Neighbors.Count == 1;
        }
    }

    public void AddNeighbor(DiagramDevice device)
    {
        // Both sides are updated so adjacency stays symmetric; the HashSet makes a repeated call a
        // no-op.
        _neighbors.Add(device);
        device._neighbors.Add(this);
    }

    public IBandwidthInfo GetBandwidthTo(DiagramDevice device)
    {
        return _uploadToDevice.GetOrCreate(device);
    }

    public void AddConnection(DiagramDevice device, StreamConnection connection, DiagramEntity source, DiagramEntity destination, Model.StreamInfo.StreamingFormat format)
    {
        (GetBandwidthTo(device) as BandwidthInfo).Add(connection, source, destination, format);
        OnBandwidthChanged(device);
    }

    public void RemoveConnection(DiagramDevice device, StreamConnection connection)
    {
        // An unknown target is ignored and raises no event; a known entry stays in the map even
        // when its last connection is removed.
        if (_uploadToDevice.TryGetValue(device, out var bandwidthInfo))
        {
            bandwidthInfo.Remove(connection);
            OnBandwidthChanged(device);
        }
    }

    public void ClearBandwidth()
    {
        // Unlike the add and remove paths, this raises no BandwidthChanged event.
        foreach (var bandwidthInfo in _uploadToDevice.Values)
        {
            bandwidthInfo.Clear();
        }
        _uploadToDevice.Clear();
        MaxTalkerStreamsPerPort = 0;
    }

    public void Highlight() => ProcessHighlight(true);

    public void Unhighlight() => ProcessHighlight(false);

    public void Select() => ProcessSelection(true);

    public void Deselect() => ProcessSelection(false);

    private void ProcessHighlight(bool value)
    {
        IsHighlighted = value;
        // Only direct neighbors are touched: they get the property set, not a recursive Highlight,
        // so the effect does not spread further.
        foreach (var neighbor in _neighbors)
        {
            neighbor.IsHighlighted = value;
        }
    }

    private void ProcessSelection(bool value)
    {
        IsSelected = value;
        foreach (var neighbor in _neighbors)
        {
            neighbor.IsSelected = value;
        }
    }

    private void OnBandwidthChanged(DiagramDevice device)
    {
        var bandwidthInfo = GetBandwidthTo(device);
        BandwidthChanged?.Invoke(this, new DiagramDeviceBandwidthChangedEventArgs(device, bandwidthInfo));
        if (IsActingLikeSwitch)
        {
            // The empty check is required because Max throws on an empty sequence. Non-switch
            // devices keep their previous value. Example: targets carrying 2 and 5 streams give 5.
            if (_uploadToDevice.Count == 0)
                MaxTalkerStreamsPerPort = 0;
            else
                MaxTalkerStreamsPerPort = _uploadToDevice.Max(pair => pair.Value.GetStreamsSet().Count);
        }
    }
}
