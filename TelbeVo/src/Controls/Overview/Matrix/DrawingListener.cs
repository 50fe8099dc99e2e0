/*
 * Holds one listener together with its left and right bounds, height and vertical-edge flag, and
 * exposes them through read-only properties.
 */
using Avalonia;
using Avalonia.Media;
using ViewModels.Overview;

namespace TelbeVo.Controls.Overview.Matrix;

public sealed class DrawingListener {
    private readonly ViewListener _listener;
    private readonly double _boundsLeft;
    private readonly double _boundsRight;
    private readonly double _boundsHeight;
    private readonly bool _isVerticalEdge;

    public ViewListener Listener => _listener;
    public double BoundsLeft => _boundsLeft;
    public double BoundsRight => _boundsRight;
    public double BoundsHeight => _boundsHeight;
    public bool IsVerticalEdge => _isVerticalEdge;
}
