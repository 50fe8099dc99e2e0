using System.Collections.Immutable;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Styling;
using ViewModels.Routing;

namespace TelbeVo.Controls.Routing.Matrix;

/// <summary>
/// Zeichnet ein viereckiges Feld im RoutingMatrix-Control.
/// </summary>
public sealed class DrawingSquare
{
    private readonly RoutingMatrixDimensions _dimensions;
    private readonly double _mappingsOverviewSquareLength;
    private readonly double _mappingsOverviewSquareSpacing;

    /// <summary>
    /// Das Ungleich-Zeichen, das in einem Viereck dargestellt wird.
    /// </summary>
    private static readonly FormattedText _unequalSign;

    private readonly ChannelMappingMultiSet _mappings;
    private readonly RoutingMatrixStyleData _styleData;

    /// <summary>
    /// Gibt an, ob das Viereck bearbeitet werden kann.
    /// </summary>
    private readonly bool _isEditable;

    /// <summary>
    /// Gibt an, ob sich die Mappings der ausgewählten Geräte in diesem Viereck unterscheiden.
    /// </summary>
    private bool _isShared;

    /// <summary>
    /// Der aktuelle Zustand des Vierecks.
    /// </summary>
    private SquareState _state;

    private bool _isGroupPointerOver;

    public DrawingSquare(
        ChannelMappingMultiSet mappings,
        RoutingMatrixStyleData styleData,
        RoutingMatrixDimensions dimensions,
        DrawingPair pair,
        int column,
        int row,
        int streamIndex,
        int streamChannelIndex,
        int streamChannelsCount,
        int clusterIndex,
        int clusterStartIndex,
        int clusterCount,
        int gruppingValue,
        bool isExpandedHorizontally,
        bool isExpandedVertically,
        bool isPointerOver,
        bool isEditable,
        double mappingsOverviewSquareLength)
    {
        _mappings = mappings;
        _styleData = styleData;
        _dimensions = dimensions;

        this.Parent = pair;
        this.LocalHorizontalIndex = column;
        this.LocalVerticalIndex = row;
        this.StreamIndex = streamIndex;
        this.StreamChannelIndex = streamChannelIndex;
        this.StreamChannelsCount = streamChannelsCount;
        this.ClusterIndex = clusterIndex;
        this.ClusterStartIndex = clusterStartIndex;
        this.ClusterCount = clusterCount;
        this.GruppingValue = gruppingValue;
        this.IsExpandedHorizontally = isExpandedHorizontally;
        this.IsExpandedVertically = isExpandedVertically;
        this.IsPointerOver = isPointerOver;
        this._isEditable = isEditable;

        _mappingsOverviewSquareLength = mappingsOverviewSquareLength;
        _mappingsOverviewSquareSpacing = _dimensions.MappingOverviewSquareSpacing;

        this.Bounds = CalculateBounds(pair, column, row);
    }

    static DrawingSquare()
    {
        // Runs once on first use of the type, so App.Current and the "UnequalSign" resource must
        // already exist; if either is missing, the exception surfaces as a
        // TypeInitializationException and every later use of this type fails.
        string signString = App.Current!.FindResource("UnequalSign")!.ToString()!;
        // Falls back to white when the brush resource is missing or is not an IBrush.
        IBrush arrowBrush = App.Current.FindResource("Gray0Brush") as IBrush ??
                                   Brushes.White;
        _unequalSign = new FormattedText(signString,
            System.Globalization.CultureInfo.InvariantCulture,
            FlowDirection.LeftToRight,
            new Typeface("Courier New", FontStyle.Normal, FontWeight.ExtraLight, FontStretch.Normal),
            22,
            arrowBrush);
    }

    /// <summary>
    /// Das DrawingPair, zu dem dieses Viereck gehört.
    /// </summary>
    public DrawingPair Parent { get; }

    /// <summary>
    /// Die Bounds für dieses Element.
    /// </summary>
    public Rect Bounds { get; }

    /// <summary>
    /// The column and row of this square within its pair.
    /// </summary>
    public int LocalHorizontalIndex { get; }

    public int LocalVerticalIndex { get; }

    public int StreamIndex { get; }

    public int StreamChannelIndex { get; }

    public int StreamChannelsCount { get; }

    public int ClusterIndex { get; }

    public int ClusterStartIndex { get; }

    public int ClusterCount { get; }

    public int GruppingValue { get; }

    public bool IsExpandedHorizontally { get; }

    public bool IsExpandedVertically { get; }

    public bool IsPointerOver { get; }

    /// <summary>
    /// Gibt an, ob das Viereck horizontal und vertikal aufgeklappt ist.
    /// </summary>
    public bool IsExpanded => IsExpandedHorizontally && IsExpandedVertically;

    /// <summary>
    /// Gibt den Zustand des Vierecks zurück.
    /// </summary>
    private SquareState State
    {
        get
        {
            // None doubles as the "not yet computed" marker, so the state is worked out lazily on
            // first read and then cached. The shown code never resets it, so a square reflects the
            // mappings as they were when it was first drawn.
            if (_state == SquareState.None)
            {
                InvalidateState();
            }

            return _state;
        }
        set
        {
            _state = value;
        }
    }

    /// <summary>
    /// Ruft einen Wert ab, der angibt, ob sich der Zeiger über der Gruppe befindet.
    /// </summary>
    public bool IsGroupPointerOver => _isGroupPointerOver;

    /// <summary>
    /// Markiert, dass sich der Zeiger über der Gruppe befindet.
    /// </summary>
    public void SetGroupPointerOver()
    {
        _isGroupPointerOver = true;
    }

    /// <summary>
    /// Zeichnet das Viereck.
    /// </summary>
    /// <param name="context">Der DrawingContext, der zum Zeichnen verwendet wird.</param>
    public void Draw(DrawingContext context)
    {
        // Hover on an editable square takes precedence over every state and returns early, so the
        // state (and _isShared) is not evaluated on this path.
        if ((IsPointerOver || IsGroupPointerOver) && _isEditable)
        {
            HandlePointerOver(context, _styleData.HoveredMappingBrush, true);
            return;
        }

        // Reading State here also fills _isShared as a side effect of InvalidateState; the cases
        // below rely on that, so _isShared must not be read before State.
        switch (State)
        {
            case SquareState.CollapsedEmpty:
                HandlePointerOver(context, _styleData.ExpandedItemBrush, false);
                RenderMappingOverview(context, _isShared);
                break;

            case SquareState.ExpandedEmpty:
                HandlePointerOver(context, _styleData.ExpandedItemBrush, false);
                break;

            case SquareState.CollapsedOverview:
                // A read-only collapsed square with mappings shows only the unequal sign instead
                // of the per-channel grid.
                if (_isEditable)
                {
                    DrawMappingsOverview(context);
                    DrawCuttingLines(context);
                }
                else
                {
                    DrawUnequalSign(context);
                }

                break;

            case SquareState.ExpandedMapped:
                IBrush markerBrush = IsPointerOver
                    ? _styleData.HoveredMappingMarkerBrush
                    : _styleData.MappingMarkerBrush;
                // The inset by the margin value leaves a gap between neighbouring markers.
                context.FillRectangle(markerBrush, Bounds.Deflate(_dimensions.ExpandedMappingMarginValue), 0);
                if (_isShared)
                {
                    DrawUnequalSign(context);
                }

                break;

            case SquareState.None:
            default:
                break;
        }
    }

    /// <summary>
    /// Zeichnet die Verbindungslinien vom Viereck zu den Köpfen der Matrix.
    /// </summary>
    /// <param name="context">Der DrawingContext, der zum Zeichnen verwendet wird.</param>
    public void DrawConnectionLines(DrawingContext context)
    {
        IPen pen = IsPointerOver ? _styleData.HoveredConnectionLinePen : _styleData.ConnectionLinePen;
        context.DrawLine(pen,
            new Point(Bounds.Left + _dimensions.ChannelGroupCollapsedWidth / 2d, _dimensions.ConnectionLineOffset),
            new Point(Bounds.Left + _dimensions.ChannelGroupCollapsedWidth / 2d,
                Bounds.Top - _dimensions.ConnectionLineOffset));

        // Listener matrices draw the horizontal guide from the left edge to the square; other
        // matrices draw it from the square to the right edge of the control.
        double startX = _dimensions is ListenersMatrixDimensions
            ? _dimensions.ConnectionLineOffset
            : Bounds.Left;
        double endX = _dimensions is ListenersMatrixDimensions
            ? Bounds.Right
            : _dimensions.ControlBounds.Width;
        context.DrawLine(pen,
            new Point(startX, Bounds.Top + _dimensions.StreamInputCollapsedItemHeight / 2d),
            new Point(endX, Bounds.Top + _dimensions.StreamInputCollapsedItemHeight / 2d));
    }

    /// <summary>
    /// Zeichnet die Trennlinien zwischen den Feldern der Mapping-Übersicht.
    /// </summary>
    /// <param name="context"></param>
    private void DrawCuttingLines(DrawingContext context)
    {
        // Starts at 1 because there is no separator above the first row or left of the first
        // column. With a square length of 10 and spacing of 2, j = 1 gives a 2-pixel strip from
        // Top + 10 to Top + 12, exactly covering the gap between rows 0 and 1.
        for (int j = 1; j < (IsExpandedVertically ? 1 : StreamChannelsCount); j++)
        {
            context.DrawRectangle(_styleData.MappingsOverviewCuttingLineBrush, null, new
                RoundedRect(new Rect(new Point(Bounds.Left, Bounds.Top +
                                                            j *
                                                            (_mappingsOverviewSquareLength +
                                                             _mappingsOverviewSquareSpacing) -
                                                            _dimensions.MappingOverviewSquareSpacing),
                    new Point(Bounds.Right, Bounds.Top +
                                            j * (_mappingsOverviewSquareLength +
                                                 _mappingsOverviewSquareSpacing)))));
        }

        for (int i = 1; i < (IsExpandedHorizontally ? 1 : ClusterCount); i++)
        {
            context.DrawRectangle(_styleData.MappingsOverviewCuttingLineBrush, null, new
                RoundedRect(new Rect(new Point(
                        Bounds.Left + i * (_mappingsOverviewSquareLength +
                                           _mappingsOverviewSquareSpacing) -
                        _dimensions.MappingOverviewSquareSpacing,
                        Bounds.Top),
                    new Point(Bounds.Left +
                              i * (_mappingsOverviewSquareLength +
                                   _mappingsOverviewSquareSpacing),
                        Bounds.Bottom))));
        }
    }

    /// <summary>
    /// Zeichnet das Ungleich-Zeichen in die Mitte des Vierecks.
    /// </summary>
    /// <param name="context">Der DrawingContext, der den Text zeichnet.</param>
    private void DrawUnequalSign(DrawingContext context)
    {
        // Shifts the text origin up and to the left so the 22-point glyph lands roughly on the
        // centre of the square.
        context.DrawText(_unequalSign,
            Bounds.Center - new Point(7d, 12d));
    }

    /// <summary>
    /// Zeichnet die Mapping-Übersicht eines zugeklappten Vierecks.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="isTransparent"></param>
    private void RenderMappingOverview(DrawingContext context, bool isTransparent)
    {
        if (isTransparent == true)
        {
            // A shared mapping gets a circle with the unequal sign instead of the channel grid, so
            // per-channel detail is not shown for it.
            context.DrawEllipse(_styleData.MappingMarkerBrush, null, Bounds.Center, 14d, 14d);
            DrawUnequalSign(context);
        }
        else
        {
            DrawMappingsOverview(context);
            DrawCuttingLines(context);
        }
    }

    /// <summary>
    /// Zeichnet die Übersicht der gemappten Kanäle in das Viereck.
    /// </summary>
    /// <param name="context"></param>
    private void DrawMappingsOverview(DrawingContext context)
    {
        // A horizontally expanded square stands for a single cluster, so only that cluster's
        // column is drawn, as the square's one column.
        if (IsExpandedHorizontally)
        {
            // GruppingValue must not be zero, or this throws DivideByZeroException. For example,
            // ClusterIndex 5 with GruppingValue 4 gives column 1.
            int clusterPosition = ClusterIndex % GruppingValue;
            for (int channel = 0; channel < StreamChannelsCount; channel++)
            {
                if (HasLocalMapping(clusterPosition, channel, out bool isShared))
                {
                    IBrush brush = isShared ? _styleData.DifferentMappingBrush : _styleData.MappingMarkerBrush;
                    context.DrawRectangle(brush, null, new
                        RoundedRect(new Rect(Bounds.Left,
                            Bounds.Top + channel * (_mappingsOverviewSquareLength +
                                                    _mappingsOverviewSquareSpacing),
                            _mappingsOverviewSquareLength,
                            _mappingsOverviewSquareLength)));
                }
            }
        }
        else if (IsExpandedVertically)
        {
            // A vertically expanded square stands for a single channel, so only that channel's row
            // is drawn, as the square's one row, across all clusters.
            for (int cluster = 0; cluster < ClusterCount; cluster++)
            {
                if (HasLocalMapping(cluster, StreamChannelIndex, out bool isShared))
                {
                    IBrush brush = isShared ? _styleData.DifferentMappingBrush : _styleData.MappingMarkerBrush;
                    context.FillRectangle(brush,
                        new Rect(Bounds.Left + cluster * (_mappingsOverviewSquareLength +
                                                          _mappingsOverviewSquareSpacing),
                            Bounds.Top,
                            _mappingsOverviewSquareLength,
                            _mappingsOverviewSquareLength), 0);
                }
            }
        }
        else
        {
            // Fully collapsed: one mini square per channel and cluster pair, with channels as rows
            // and clusters as columns.
            for (int channel = 0; channel < StreamChannelsCount; channel++)
            {
                for (int cluster = 0; cluster < ClusterCount; cluster++)
                {
                    if (HasLocalMapping(cluster, channel, out bool isShared))
                    {
                        IBrush brush = isShared ? _styleData.DifferentMappingBrush : _styleData.MappingMarkerBrush;
                        context.FillRectangle(brush,
                            new Rect(Bounds.Left + cluster * (_mappingsOverviewSquareLength +
                                                              _mappingsOverviewSquareSpacing),
                                Bounds.Top + channel * (_mappingsOverviewSquareLength +
                                                        _mappingsOverviewSquareSpacing),
                                _mappingsOverviewSquareLength,
                                _mappingsOverviewSquareLength), 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Füllt das Viereck mit dem angegebenen Pinsel.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="renderStyle"></param>
    /// <param name="isTransparent">Nur füllen, wenn sich der Zeiger über dem Viereck oder der Gruppe befindet.</param>
    private void HandlePointerOver(DrawingContext context, IBrush renderStyle, bool isTransparent)
    {
        // With isTransparent, nothing is painted unless the pointer is over the square or its
        // group; otherwise the whole bounds are filled without a margin.
        if (isTransparent)
        {
            if (IsPointerOver || IsGroupPointerOver)
            {
                var rect = Bounds.Deflate(_dimensions.ExpandedMappingMarginValue);
                context.FillRectangle(renderStyle, rect, 0);
            }
        }
        else
        {
            context.FillRectangle(renderStyle, Bounds, 0);
        }
    }

    /// <summary>
    /// Prüft, ob für den angegebenen Kanal ein Mapping besteht.
    /// </summary>
    private bool HasLocalMapping(int clusterOffset, int channelIndex, out bool isShared)
    {
        // The cluster offset is added to ClusterStartIndex to form an absolute cluster index.
        // A mapping that only some of the devices hold is the shared (different) one.
        bool hasMapping = _mappings.HasMapping(StreamIndex, channelIndex, ClusterStartIndex + clusterOffset, out bool allHaveMapping);
        isShared = !allHaveMapping;
        return hasMapping;
    }

    /// <summary>
    /// Berechnet die Bounds des Vierecks innerhalb des DrawingPairs.
    /// </summary>
    private Rect CalculateBounds(DrawingPair pair, int column, int row)
    {
        double width = IsExpandedHorizontally
            ? _dimensions.ChannelGroupItemWidth
            : _dimensions.ChannelGroupCollapsedWidth;
        double height = IsExpandedVertically
            ? _dimensions.StreamInputItemHeight
            : _dimensions.StreamInputCollapsedItemHeight;
        // Non-output groups shift expanded squares one extra pixel to the right.
        double offset = !Parent.DrawingGroup.CoreGroup.IsTransmitter ? 1 : 0;
        // Expanded squares add one item spacing per preceding column (and, below, per preceding
        // row), as the pair's dividers and the header items do. For example, with width 24,
        // spacing 2, column 2 and an input group: left = X + 48 + 4 + 1 = X + 53. Collapsed
        // squares are packed without gaps.
        double left = IsExpandedHorizontally
            ? pair.Bounds.X + width * column + column * _dimensions.ChannelGroupItemSpacing + offset
            : pair.Bounds.X + width * column;
        double top = IsExpandedVertically
            ? pair.Bounds.Y + height * row + row * _dimensions.StreamInputItemSpacing
            : pair.Bounds.Y + height * row;
        return new Rect(left, top, width, height);
    }

    /// <summary>
    /// Ermittelt den Zustand des Vierecks neu.
    /// </summary>
    private void InvalidateState()
    {
        // Only a square expanded in both directions represents exactly one channel and cluster
        // pair; every other combination summarizes a block.
        if (IsExpandedHorizontally && IsExpandedVertically)
        {
            bool hasMapping = _mappings.HasMapping(StreamIndex, StreamChannelIndex, ClusterIndex, out bool allHaveMapping);
            _isShared = !allHaveMapping;
            if (hasMapping)
            {
                State = SquareState.ExpandedMapped;
            }
            else
            {
                State = SquareState.ExpandedEmpty;
            }
        }
        else
        {
            // An expanded direction counts as 1 (this square's channel or cluster), a collapsed one
            // covers all channels or clusters of the pair, starting at this square's indices.
            int channelCount = IsExpandedVertically ? 1 : StreamChannelsCount;
            int clusterCount = IsExpandedHorizontally ? 1 : ClusterCount;
            bool hasMappings = _mappings.GetMappingsSet(StreamIndex, StreamChannelIndex, channelCount, ClusterIndex, clusterCount,
                out bool allShareSame);
            _isShared = !allShareSame;
            if (hasMappings)
            {
                State = SquareState.CollapsedOverview;
            }
            else
            {
                State = SquareState.CollapsedEmpty;
            }
        }
    }

    /// <summary>
    /// None must stay 0 so that the default field value means "not yet computed".
    /// </summary>
    public enum SquareState
    {
        None = 0,
        ExpandedMapped = 1,
        ExpandedEmpty = 2,
        CollapsedOverview = 3,
        CollapsedEmpty = 4,
    }
}
