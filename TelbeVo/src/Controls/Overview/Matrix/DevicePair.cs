/*
 * Builds and holds the grid of connection squares for one listener–talker pair in the overview
 * matrix, and passes activation and drawing on to those squares. The constructor stores the layout
 * flags first and then calls CreateSquares, which reads them. The squares and the hovered square
 * are worked out once, from the pointer data given at construction. Group hover for a modifier
 * multi-selection is also set during that build.
 */
using System.Collections.Generic;
using Avalonia;
using Avalonia.Media;
using TelbeVo.Controls.Common;
using ViewModels.Overview;

namespace TelbeVo.Controls.Overview.Matrix;

public sealed class DevicePair {
    private readonly OverviewMatrixStyleData _styleData;

    private readonly ViewListener _listener;
    private readonly ViewTalker _talker;
    private readonly Rect _talkerBounds;
    private readonly bool _isExpandedHorizontally;
    private readonly bool _isExpandedVertically;
    private readonly bool _isVerticalEdge;
    private readonly bool _isHorizontalEdge;
    private readonly bool _isSelfReferencing;
    private readonly bool _isHighlighted;

    private ConnectionSquare? _hoveredSquare;
    private readonly List<ConnectionSquare> _squares;

    public DevicePair(
        OverviewMatrixStyleData styleData,
        ViewListener listener,
        ViewTalker talker,
        Rect talkerBounds,
        bool isExpandedHorizontally,
        bool isExpandedVertically,
        bool isVerticalEdge,
        bool isHorizontalEdge,
        bool isSelfReferencing,
        bool isHighlighted,
        ConnectionsMap connectionsMap,
        PointerData pointerData) {
        _styleData = styleData;
        _listener = listener;
        _talker = talker;
        _talkerBounds = talkerBounds;
        _isExpandedHorizontally = isExpandedHorizontally;
        _isExpandedVertically = isExpandedVertically;
        _isVerticalEdge = isVerticalEdge;
        _isHorizontalEdge = isHorizontalEdge;
        _isSelfReferencing = isSelfReferencing;
        _isHighlighted = isHighlighted;
        // This must run after the fields above are assigned, because CreateSquares reads Listener,
        // Talker and both expansion flags.
        _squares = CreateSquares(connectionsMap, pointerData);
    }

    public ViewListener Listener => _listener;
    public ViewTalker Talker => _talker;
    public Rect TalkerBounds => _talkerBounds;
    public bool IsExpandedHorizontally => _isExpandedHorizontally;
    public bool IsExpandedVertically => _isExpandedVertically;
    public bool IsVerticalEdge => _isVerticalEdge;
    public bool IsHorizontalEdge => _isHorizontalEdge;
    public bool IsSelf => _isSelfReferencing;
    public bool IsHighlighted => _isHighlighted;
    public bool IsListenerExpanded => Listener.IsExpanded;
    public bool IsTalkerExpanded => Talker.IsExpanded;
    public bool IsFullyExpanded => IsExpandedHorizontally && IsExpandedVertically;
    public ConnectionSquare? HoveredSquare => _hoveredSquare;
    public List<ConnectionSquare> Squares => _squares;

    private List<ConnectionSquare> CreateSquares(ConnectionsMap connectionsMap, PointerData pointerData) {
        _hoveredSquare = null;
        // A collapsed axis contributes a single square. For example, 3 listener streams expanded
        // horizontally with the talker collapsed give 3 × 1 = 3 squares.
        int listenerCount = IsExpandedHorizontally ? Listener.ViewStreams.Count : 1;
        int talkerCount = IsExpandedVertically ? Talker.ViewStreams.Count : 1;
        int hoveredIndex = -1;
        var squares = new List<ConnectionSquare>();
        // The listener column x is the outer loop, so a square's list index is x * talkerCount +
        // y. For example, x = 1 and y = 2 with talkerCount 3 gives index 5; hoveredIndex and
        // CalculateMultiSelection rely on this order.
        for (int x = 0; x < listenerCount; ++x) {
            for (int y = 0; y < talkerCount; ++y) {
                var square = new ConnectionSquare(this, connectionsMap, x, y, _styleData, pointerData);
                squares.Add(square);
                // If several squares report the pointer, the last one built wins.
                if (square.IsPointerOver) {
                    _hoveredSquare = square;
                    hoveredIndex = squares.Count - 1;
                }
            }
        }

        // A null hovered square makes the condition false through ?? false, so group hover needs a
        // fully expanded hovered square and a supported modifier.
        if ((HoveredSquare?.IsFullyExpanded ?? false) && pointerData.HasAnySupportedModifier()) {
            foreach (int index in BaseMatrix.CalculateMultiSelection(listenerCount, talkerCount, hoveredIndex, false))
                squares[index].SetIsGroupPointerOver();
        }

        return squares;
    }

    /// <summary>
    /// Selects the connection of each square the pointer was over when this pair was built.
    /// </summary>
    public void ActivateConnections() {
        foreach (ConnectionSquare square in _squares)
            if (square.IsPointerOver)
                square.ManualSelectConnection();
    }

    public void RenderConnectionLines(DrawingContext context) {
        ConnectionSquare? hoveredSquare = null;
        foreach (ConnectionSquare square in Squares) {
            // On an edge pair, the hovered square's lines are drawn a second time after all the
            // others so they end up on top.
            if (square.IsPointerOver && (IsHorizontalEdge || IsVerticalEdge))
                hoveredSquare = square;
            square.RenderConnectionLines(context);
        }

        hoveredSquare?.RenderConnectionLines(context);
    }

    /// <summary>
    /// Draws the squares in creation order, column by column.
    /// </summary>
    public void Render(DrawingContext context) {
        foreach (ConnectionSquare square in Squares)
            square.Render(context);
    }
}
