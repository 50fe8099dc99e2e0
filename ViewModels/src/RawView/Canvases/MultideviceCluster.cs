/*
 * An abstract observable routing item that groups clusters from several devices at one index. The
 * constructor keeps the given lists themselves, not copies, and exposes them only as read-only
 * lists. The ObservableProperty fields become properties that raise change notifications for
 * hover, drag and drop state. Subclasses supply cluster lookup per device and may override the
 * connection status and Dispose.
 */
using ViewModels.ChannelBasedRouting;
using System;
using System.Collections.Generic;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;
using CommunityToolkit.Mvvm.ComponentModel;
using ViewModels.Controls;

namespace ViewModels.RawView.Canvases;

public abstract partial class MultideviceCluster : ObservableObject, IRoutingItem
{
    private readonly List<ObservableCluster> _clusters;
    private readonly int _index;

    private readonly List<ObservableDevice> _devices;

    [ObservableProperty] private bool _isConnectedToHovered = false;

    [ObservableProperty] private List<ChannelConnection>? _connectionsToNotSelected = null;

    [ObservableProperty] private bool _isDragOver = false;

    [ObservableProperty] private bool _isDropInvalid = false;

    [ObservableProperty] private string? _name;

    /// <summary>
    /// Name is resolved last, after the devices, clusters and index are stored.
    /// </summary>
    protected MultideviceCluster(List<ObservableDevice> devices, List<ObservableCluster> clusters, int index)
    {
        _devices = devices;
        _clusters = clusters;
        _index = index;
        Name = ResolveCommonName();
    }

    /// <summary>
    /// Each subclass returns a device's clusters keyed by a uint value.
    /// </summary>
    protected abstract IReadOnlyDictionary<uint, ObservableCluster> GetClusters(ObservableDevice device);

    /// <summary>
    /// Each subclass returns the cluster of the given device at the given index.
    /// </summary>
    protected abstract ObservableCluster GetCluster(ObservableDevice device, int index);

    /// <summary>
    /// The per-channel connection status; only listener clusters have one.
    /// </summary>
    public virtual IConnectionsStatusViewModel? ConnectionStatusVM => null;

    /// <summary>
    /// Does nothing here; subclasses override it to release their own resources.
    /// </summary>
    public virtual void Dispose()
    {
    }

    /// <summary>
    /// A caller holding the original list can still change what this returns.
    /// </summary>
    public IReadOnlyList<ObservableDevice> Devices => _devices;
    public IReadOnlyList<ObservableCluster> Clusters => _clusters;

    public int Index => _index;
}
