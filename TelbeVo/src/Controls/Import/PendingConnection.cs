using Avalonia;

namespace TelbeVo.Controls.Import;

/// <summary>
/// A line that the user draws from a map item towards the pointer; it becomes a mapping when it
/// is released over an item of the other column.
/// </summary>
public class PendingConnection
{
    public PendingConnection(double bezierOffset, bool portOnLeft)
    {
        PortOnLeft = portOnLeft;
        NewValue = new MappingLine();
        NewValue.Classes.Add("PendingLine");
        NewValue.SetPath(default, default, portOnLeft, bezierOffset);
    }

    public NavigliMapItem? Origin { get; set; }

    public NavigliMapItem? Target { get; set; }

    /// <summary>
    /// Where the line starts while no origin item holds it.
    /// </summary>
    public Point RelativeStartPoint { get; set; }

    /// <summary>
    /// True when the line was started from the origin column.
    /// </summary>
    public bool PortOnLeft { get; }

    public MappingLine NewValue { get; }

    public Avalonia.Controls.Shapes.Path DrawingPath => NewValue;
}
