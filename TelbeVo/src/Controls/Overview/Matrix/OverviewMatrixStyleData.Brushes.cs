/*
 * Holds the immutable brushes and pens that the overview matrix draws with, all fixed once in the
 * constructor from up to thirteen optional brushes. Fill brushes fall back to a shared default
 * when null. Each line, border and state brush becomes a pen one unit wide, or a shared default
 * pen when null. The state brushes serve both roles, filling a square and also outlining it
 * through the pen of the same name.
 */
using Avalonia.Media;

namespace TelbeVo.Controls.Overview.Matrix;

/// <summary>
///     The brushes that <see cref="OverviewMatrix" /> takes from its properties, and the pens that the connection
///     squares draw with: a pen has the brush of the same name, one unit thick. A brush that is not set stays
///     transparent, so its pen leaves no mark.
/// </summary>
public partial class OverviewMatrixStyleData
{
    /// <summary>
    /// Passes null for every brush, so every property takes the shared defaults.
    /// </summary>
    public OverviewMatrixStyleData() : this(null, null, null, null, null, null, null, null, null, null, null, null, null)
    {
    }

    /// <summary>
    /// Arguments are positional and all of the same type, so a swapped order still compiles. The
    /// connection line, hovered line, split line, crosspoint border and disabled crosspoint border
    /// brushes are kept only as pens and have no brush property.
    /// </summary>
    public OverviewMatrixStyleData(IBrush? background, IBrush? connectionLineBrush, IBrush? hoveredConnectionLineBrush,
        IBrush? splitLineBrush, IBrush? crosspointBorderBrush, IBrush? disabledCrosspointBrush,
        IBrush? disabledCrosspointBorderBrush, IBrush? connectedStateBrush, IBrush? disconnectedStateBrush,
        IBrush? unavailableStateBrush, IBrush? errorStateBrush, IBrush? pointerOverSelectionSquareBrush,
        IBrush? pointerOverEmptySelectionSquareBrush)
    {
        Background = background ?? _defaultBrush;
        DisabledCrosspointBrush = disabledCrosspointBrush ?? _defaultBrush;
        ConnectedStateBrush = connectedStateBrush ?? _defaultBrush;
        DisconnectedStateBrush = disconnectedStateBrush ?? _defaultBrush;
        UnavailableStateBrush = unavailableStateBrush ?? _defaultBrush;
        ErrorStateBrush = errorStateBrush ?? _defaultBrush;
        PointerOverSelectionSquareBrush = pointerOverSelectionSquareBrush ?? _defaultBrush;
        PointerOverEmptySelectionSquareBrush = pointerOverEmptySelectionSquareBrush ?? _defaultBrush;

        // Pens are built from the raw arguments rather than from the defaulted brush properties. A
        // null brush therefore yields the shared default pen instead of a new pen wrapped around
        // the default brush.
        ConnectionLinePen = CreatePen(connectionLineBrush);
        HoveredConnectionLinePen = CreatePen(hoveredConnectionLineBrush);
        SplitLinePen = CreatePen(splitLineBrush);
        CrosspointBorderPen = CreatePen(crosspointBorderBrush);
        DisabledCrosspointBorderPen = CreatePen(disabledCrosspointBorderBrush);
        // State brushes get a pen as well, so a state square can be outlined with the same brush
        // that fills it.
        ConnectedStatePen = CreatePen(connectedStateBrush);
        DisconnectedStatePen = CreatePen(disconnectedStateBrush);
        UnavailableStatePen = CreatePen(unavailableStateBrush);
        ErrorStatePen = CreatePen(errorStateBrush);
        PointerOverSelectionSquarePen = CreatePen(pointerOverSelectionSquareBrush);
        PointerOverEmptySelectionSquarePen = CreatePen(pointerOverEmptySelectionSquareBrush);
    }

    public IBrush Background { get; }
    public IBrush DisabledCrosspointBrush { get; }
    public IBrush ConnectedStateBrush { get; }
    public IBrush DisconnectedStateBrush { get; }
    public IBrush UnavailableStateBrush { get; }
    public IBrush ErrorStateBrush { get; }
    public IBrush PointerOverSelectionSquareBrush { get; }
    public IBrush PointerOverEmptySelectionSquareBrush { get; }

    public IPen ConnectionLinePen { get; }
    public IPen HoveredConnectionLinePen { get; }
    public IPen SplitLinePen { get; }
    public IPen CrosspointBorderPen { get; }
    public IPen DisabledCrosspointBorderPen { get; }
    public IPen ConnectedStatePen { get; }
    public IPen DisconnectedStatePen { get; }
    public IPen UnavailableStatePen { get; }
    public IPen ErrorStatePen { get; }
    public IPen PointerOverSelectionSquarePen { get; }
    public IPen PointerOverEmptySelectionSquarePen { get; }

    /// <summary>
    /// Every call with a non-null brush allocates a new pen. The null case reuses one static
    /// instance that is shared by all style data objects.
    /// </summary>
    private static IPen CreatePen(IBrush? brush) => brush is null ? _defaultPen : new Pen(brush, 1);
}
