using Avalonia.Controls;

namespace TelbeVo.Controls.Common.NavigliGraph;

/// <summary>
/// The canvas of a <see cref="NavigliGraph"/> template (PART_Canvas) that holds its connection lines.
/// </summary>
public class NavigliGraphCanvas : Canvas
{
}
