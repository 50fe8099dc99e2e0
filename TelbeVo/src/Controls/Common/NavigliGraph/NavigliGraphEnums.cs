namespace TelbeVo.Controls.Common.NavigliGraph;

/// <summary>
/// How a connection is drawn with the pointer: Mixed lets a press on a port start a pending line
/// that follows the pointer and is submitted on another port.
/// </summary>
public enum DraggingStrategy
{
    Relaxed,
    Pressed,
    Mixed,
}

/// <summary>
/// The mouse button that drags a connection.
/// </summary>
public enum DraggingButton
{
    Left,
}

/// <summary>
/// The shape of a <see cref="ConnectionLine"/> between its two ports.
/// </summary>
public enum ConnectionLineShapeType
{
    Straight,
    Bezier,
    Orto,
    Rounded,
}

/// <summary>
/// Which way a <see cref="ConnectionLine"/> leaves its origin.
/// </summary>
public enum ConnectionLineDrawingDirection
{
    Auto,
    HorizontalFirst,
    VerticalFirst,
}
