using System.Collections.Immutable;
using Avalonia;
using Avalonia.Media;
using ViewModels.Routing;

namespace TelbeVo.Controls.Routing.Matrix;

/// <summary>
/// Holds one channel group's matrix position and cell size for drawing.
/// </summary>
public class DrawingChannelGroup
{
    private readonly LogicalClusterGroup group;
    private readonly double left;
    private readonly double top;
    private readonly double cellSize;
}
