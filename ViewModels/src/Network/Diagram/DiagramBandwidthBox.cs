using JetBrains.Annotations;

namespace ViewModels.Network.Diagram;

public partial class DiagramBandwidthBox : DiagramItem
{
    private readonly DiagramDevice _downstreamDevice;
    private readonly object _label;
    private readonly DiagramDevice _upstreamDevice;

    public DiagramBandwidthBox(DiagramDevice downstreamDevice, DiagramDevice upstreamDevice, object label = null)
    {
        _downstreamDevice = downstreamDevice;
        _upstreamDevice = upstreamDevice;
        _label = label;
    }

    /// <summary>
    /// What the layout service built this box for.
    /// </summary>
    public object? ExtraData { get; init; }

    /// <summary>
    /// Reads the bandwidth of both directions again, so the box shows the devices' current
    /// connections.
    /// </summary>
    public void CalculateBandwidth()
    {
        OnPropertyChanged(nameof(BandwidthInfo));
        OnPropertyChanged(nameof(InverseBandwidthInfo));
    }

    public DiagramDevice DownstreamDevice => _downstreamDevice;

    public DiagramDevice UpstreamDevice => _upstreamDevice;

    public object Label => _label;

    /// <summary>
    /// Bandwidth from DownstreamDevice back to UpstreamDevice, the reverse of BandwidthInfo; the
    /// box shows both directions, so the argument order of GetBandwidthTo matters.
    /// </summary>
    [UsedImplicitly]
    public IBandwidthInfo InverseBandwidthInfo => DownstreamDevice.GetBandwidthTo(UpstreamDevice);

    /// <summary>
    /// Marked as used implicitly, so it is found by name rather than called in code; renaming it
    /// breaks that lookup.
    /// </summary>
    [UsedImplicitly]
    public IBandwidthInfo BandwidthInfo => UpstreamDevice.GetBandwidthTo(DownstreamDevice);
}
