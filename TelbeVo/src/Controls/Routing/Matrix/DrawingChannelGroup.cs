/*
 * Pairs a logical cluster group with the horizontal span it covers in the routing matrix, exposing
 * that span as minimum and maximum x.
 */
using System.Collections.Immutable;
using Avalonia;
using Avalonia.Media;
using ViewModels.Routing;

namespace TelbeVo.Controls.Routing.Matrix;

public class DrawingChannelGroup
{
    private readonly LogicalClusterGroup group;
    private readonly double left;
    private readonly double top;
    private readonly double cellSize;
    private readonly double right;

    /// <param name="left">Where the group starts on the matrix's x axis.</param>
    /// <param name="right">Where it ends.</param>
    public DrawingChannelGroup(LogicalClusterGroup group, double left, double right)
    {
        this.group = group;
        this.left = left;
        this.right = right;
    }

    public LogicalClusterGroup CoreGroup => group;
    /// <summary>
    /// Read from the group on every access rather than stored, so it reflects later expansion
    /// changes.
    /// </summary>
    public bool IsExpanded => group.IsExpanded;
    public double MinimumX => left;
    public double MaximumX => right;
}
