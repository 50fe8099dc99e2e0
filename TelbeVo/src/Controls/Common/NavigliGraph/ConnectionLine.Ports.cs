using System;
using Avalonia;
using Avalonia.Controls;

namespace TelbeVo.Controls.Common.NavigliGraph;

// The line's graph and model, its two ports, and the end points that follow the ports on each
// layout pass.
public partial class ConnectionLine
{
    private NavigliGraph.PortData? _inputData;
    private NavigliGraph.PortData? _outputData;
    private Point? _pointerEndPoint;

    public ConnectionLine()
    {
        LayoutUpdated += (_, _) => UpdateEndPoints();
    }

    /// <summary>
    /// The graph that draws this line.
    /// </summary>
    public NavigliGraph? NavigliGraph { get; set; }

    /// <summary>
    /// The connection this line stands for: it is the line's data context.
    /// </summary>
    public object? Model
    {
        get => DataContext;
        set => DataContext = value;
    }

    public object? ConnectionModel { get; set; }

    /// <summary>
    /// Where a line with no target port ends: the pointer, while a pending line is dragged.
    /// </summary>
    public Point? PointerEndPoint
    {
        get => _pointerEndPoint;
        set
        {
            _pointerEndPoint = value;
            UpdateEndPoints();
        }
    }

    /// <summary>
    /// The port the line ends on (its target).
    /// </summary>
    internal NavigliGraph.PortData? InputData
    {
        get => _inputData;
        set
        {
            _inputData = value;
            ConnectPorts();
        }
    }

    /// <summary>
    /// The port the line starts from (its origin).
    /// </summary>
    internal NavigliGraph.PortData? OutputData
    {
        get => _outputData;
        set
        {
            _outputData = value;
            ConnectPorts();
        }
    }

    public Control? InputPort => _inputData?.PortControl;

    public Control? OutputPort => _outputData?.PortControl;

    public double InputActualX => _endPoint?.X ?? 0;

    public double InputActualY => _endPoint?.Y ?? 0;

    public double OutputActualX => _startPoint?.X ?? 0;

    public double OutputActualY => _startPoint?.Y ?? 0;

    private void ConnectPorts()
    {
        _outputData?.AddConnectedLine(this, _inputData);
        _inputData?.AddConnectedLine(this, _outputData);
    }

    /// <summary>
    /// Finds the ports of the origin and target models in the graph (they come and go with the
    /// list items) and draws the line between their centres.
    /// </summary>
    private void UpdateEndPoints()
    {
        if (NavigliGraph is not { } graph)
        {
            return;
        }

        var output = graph.FindPort(OriginContext, false);
        var input = graph.FindPort(TargetContext, true);
        if (!ReferenceEquals(output, _outputData) || !ReferenceEquals(input, _inputData))
        {
            _outputData = output;
            _inputData = input;
            ConnectPorts();
        }

        if (output?.GetPortCenterOnCanvas() is not { } start || (input?.GetPortCenterOnCanvas() ?? PointerEndPoint) is not { } end)
        {
            Data = null;
            _startPoint = null;
            _endPoint = null;
            return;
        }

        if (start != _startPoint || end != _endPoint)
        {
            CreateGeometry(start, end);
        }
    }

    /// <summary>
    /// The arrowhead at the end point: the tip and the two corners that lie arrowLength back along
    /// the line, turned by arrowAngle to each side.
    /// </summary>
    private static void ResolveArrowheadPoints(Point startPoint, Point endPoint, double arrowLength, double arrowAngle, out Point[] arrowHeadPoints)
    {
        var lineAngle = Math.Atan2(startPoint.Y - endPoint.Y, startPoint.X - endPoint.X);
        arrowHeadPoints =
        [
            endPoint,
            new Point(endPoint.X + arrowLength * Math.Cos(lineAngle + arrowAngle), endPoint.Y + arrowLength * Math.Sin(lineAngle + arrowAngle)),
            new Point(endPoint.X + arrowLength * Math.Cos(lineAngle - arrowAngle), endPoint.Y + arrowLength * Math.Sin(lineAngle - arrowAngle)),
        ];
    }
}
