using System.Collections.Generic;
using Avalonia;
using Avalonia.Media;
using Model.Controller;
using Model.StreamConnections;
using Model.StreamInfo;
using TelbeVo.Controls.Common;
using ViewModels.CommonObservables;
using ViewModels.Overview;

namespace TelbeVo.Controls.Overview.Matrix;

/// <summary>
/// One crosspoint of a <see cref="DevicePair"/>: a listener stream (column) against a talker stream (row), or the
/// whole device along an axis that is collapsed.
/// </summary>
public sealed partial class ConnectionSquare
{
    public ConnectionSquare(DevicePair devicePair, ConnectionsMap connectionsMap, int localHorizontalIndex,
        int localVerticalIndex, OverviewMatrixStyleData styleData, PointerData pointerData)
    {
        _devicePair = devicePair;
        _listener = devicePair.Listener;
        _talker = devicePair.Talker;
        _styleData = styleData;
        _localHorizontalIndex = localHorizontalIndex;
        _localVerticalIndex = localVerticalIndex;
        _isExpandedHorizonatally = devicePair.IsExpandedHorizontally;
        _isExpandedVertically = devicePair.IsExpandedVertically;
        _isLastHorizonatally = localHorizontalIndex == (_isExpandedHorizonatally ? _listener.ViewStreams.Count : 1) - 1;
        _isLastVertically = localVerticalIndex == (_isExpandedVertically ? _talker.ViewStreams.Count : 1) - 1;

        // The pair's bounds start at the listener's left edge and the talker's top edge; the header of each
        // device comes first, then one stream item after the other.
        Rect origin = devicePair.TalkerBounds;
        _bounds = new Rect(
            origin.X + OverviewMatrixDimensions.ListenerHeaderItemSpacing + OverviewMatrixDimensions.ListenerHeaderItemWidth
            + localHorizontalIndex * (OverviewMatrixDimensions.ListenerStreamItemWidth + OverviewMatrixDimensions.ListenerStreamItemSpacing)
            + OverviewMatrixDimensions.ListenerOffset,
            origin.Y + OverviewMatrixDimensions.TalkerHeaderItemSpacing + OverviewMatrixDimensions.TalkerHeaderItemHeight
            + localVerticalIndex * (OverviewMatrixDimensions.TalkerStreamItemHeight + OverviewMatrixDimensions.TalkerStreamItemSpacing)
            + OverviewMatrixDimensions.TalkerOffset,
            OverviewMatrixDimensions.CrosspointSize,
            OverviewMatrixDimensions.CrosspointSize);
        _triangle = new PolylineGeometry(
            [_bounds.TopRight, _bounds.BottomRight, _bounds.BottomLeft], true);

        _connection = RetrieveConnection(connectionsMap);
        // Only a square without a connection compares formats: a connection that stands is drawn with its state.
        _comparison = _connection.HasValue ? FormatComparisonResult.Equal : CompareFormats();
        _isFormatMismatch = _comparison != FormatComparisonResult.Equal;
        _isUnavailable = devicePair.IsSelf || !_talker.IsOnlineMilanForCurrentSystem || !_listener.IsOnline || !_listener.IsControllable;
        // A device that another edit holds (exclusive access) takes no connection change now.
        _isBusy = _talker.IsLocked || _listener.IsLocked;
        _isPointerOver = pointerData.IsInRect(_bounds.Inflate(OverviewMatrixDimensions.CrosspointMargin));
    }

    public Rect Bounds => _bounds;
    public DevicePair DevicePair => _devicePair;
    public ViewListener Listener => _listener;
    public ViewTalker Talker => _talker;
    public RedundantConnectionState? Connection => _connection;
    public FormatComparisonResult Comparison => _comparison;
    public bool IsBusy => _isBusy;
    public bool IsUnavailable => _isUnavailable;
    public bool IsFormatMismatch => _isFormatMismatch;
    public bool IsExpandedHorizontally => _isExpandedHorizonatally;
    public bool IsExpandedVertically => _isExpandedVertically;
    public bool IsFullyExpanded => IsExpandedHorizontally && IsExpandedVertically;
    public bool IsLastHorizontally => _isLastHorizonatally;
    public bool IsLastVertically => _isLastVertically;
    public bool IsPointerOver => _isPointerOver;
    public bool IsGroupPointerOver => _isGroupPointerOver;
    public int LocalHorizontalIndex => _localHorizontalIndex;
    public int LocalVerticalIndex => _localVerticalIndex;

    /// <summary>
    /// Whether a click may change this square's connection: one listener stream against one talker stream that
    /// are free to connect.
    /// </summary>
    public bool IsSelectable => IsFullyExpanded && !IsBusy && !IsUnavailable && !IsFormatMismatch;

    /// <summary>
    /// The stream connection that this square stands for, with its state (null when not connected).
    /// </summary>
    public KeyValuePair<StreamConnectionId, RedundantConnectionState?> StreamConnection =>
        new(new StreamConnectionId(
                new ListenerStreamId(_listener.EntityId, _listener.ViewStreams[_localHorizontalIndex].Index),
                new TalkerStreamId(_talker.EntityId, _talker.ViewStreams[_localVerticalIndex].Index)),
            _connection);

    public void SetIsGroupPointerOver() => _isGroupPointerOver = true;

    /// <summary>
    /// A square of a collapsed device stands for all its streams: selecting it by hand expands the collapsed
    /// devices, so that one stream can be picked.
    /// </summary>
    public void ManualSelectConnection()
    {
        if (!IsExpandedHorizontally)
            _listener.IsExpanded = true;
        if (!IsExpandedVertically)
            _talker.IsExpanded = true;
    }

    public void Render(DrawingContext context)
    {
        context.FillRectangle(_styleData.Background, Bounds.Inflate(OverviewMatrixDimensions.CrosspointMargin));

        if (Connection is { } connection)
        {
            // The primary state fills the upper-left half, the secondary the lower-right triangle.
            context.DrawRectangle(SelectBrushForInterfaceState(connection.Primary), SelectPenForInterfaceState(connection.Primary), Bounds);
            context.DrawGeometry(SelectBrushForInterfaceState(connection.Secondary), SelectPenForInterfaceState(connection.Secondary), _triangle);
            context.DrawLine(_styleData.SplitLinePen, Bounds.TopRight + new Point(1d, -1d), Bounds.BottomLeft + new Point(-1d, 1d));
        }
        else if (IsBusy || IsUnavailable || IsFormatMismatch)
        {
            context.DrawRectangle(_styleData.DisabledCrosspointBrush, _styleData.DisabledCrosspointBorderPen, Bounds);
        }
        else
        {
            context.DrawRectangle(_styleData.CrosspointBorderPen, Bounds);
        }

        if ((IsPointerOver || IsGroupPointerOver) && IsSelectable)
        {
            Rect square = Bounds.Deflate(OverviewMatrixDimensions.StandardSymbolThickness);
            if (Connection.HasValue)
                context.DrawRectangle(_styleData.PointerOverSelectionSquareBrush, _styleData.PointerOverSelectionSquarePen, square);
            else
                context.DrawRectangle(_styleData.PointerOverEmptySelectionSquareBrush, _styleData.PointerOverEmptySelectionSquarePen, square);
        }
    }

    /// <summary>
    /// The lines that join this square to the next one on its right and below it, inside the pair.
    /// </summary>
    public void RenderConnectionLines(DrawingContext context)
    {
        IPen pen = ResolveConnectionLinesPen();
        double margin = OverviewMatrixDimensions.ConnectionLineMargin;
        if (!IsLastHorizontally)
        {
            double gap = OverviewMatrixDimensions.ListenerStreamItemWidth + OverviewMatrixDimensions.ListenerStreamItemSpacing - Bounds.Width;
            context.DrawLine(pen, new Point(Bounds.Right + margin, Bounds.Center.Y), new Point(Bounds.Right + gap - margin, Bounds.Center.Y));
        }
        if (!IsLastVertically)
        {
            double gap = OverviewMatrixDimensions.TalkerStreamItemHeight + OverviewMatrixDimensions.TalkerStreamItemSpacing - Bounds.Height;
            context.DrawLine(pen, new Point(Bounds.Center.X, Bounds.Bottom + margin), new Point(Bounds.Center.X, Bounds.Bottom + gap - margin));
        }
    }

    private IPen ResolveConnectionLinesPen() =>
        IsPointerOver && IsSelectable ? _styleData.HoveredConnectionLinePen : _styleData.ConnectionLinePen;

    private IBrush SelectBrushForInterfaceState(ConnectionState state) => state switch
    {
        ConnectionState.Connected => _styleData.ConnectedStateBrush,
        ConnectionState.Disconnected => _styleData.DisconnectedStateBrush,
        ConnectionState.Unavailable => _styleData.UnavailableStateBrush,
        _ => _styleData.ErrorStateBrush
    };

    private IPen SelectPenForInterfaceState(ConnectionState state) => state switch
    {
        ConnectionState.Connected => _styleData.ConnectedStatePen,
        ConnectionState.Disconnected => _styleData.DisconnectedStatePen,
        ConnectionState.Unavailable => _styleData.UnavailableStatePen,
        _ => _styleData.ErrorStatePen
    };

    private RedundantConnectionState? RetrieveConnection(ConnectionsMap connectionsMap)
    {
        RedundantConnectionState state;
        bool found = (IsExpandedHorizontally, IsExpandedVertically) switch
        {
            (true, true) => connectionsMap.RetrieveConnection(_listener, _talker, _localHorizontalIndex, _localVerticalIndex, out state),
            (true, false) => connectionsMap.TryGetHeaderStateForListenerStream(_listener, _talker, _localHorizontalIndex, out state),
            (false, true) => connectionsMap.TryGetHeaderStateForTalkerStream(_listener, _talker, _localVerticalIndex, out state),
            _ => connectionsMap.TryGetHeaderState(_listener, _talker, out state)
        };
        return found ? state : null;
    }

    private FormatComparisonResult CompareFormats()
    {
        if (IsExpandedVertically)
        {
            ViewOutputStream outputStream = _talker.ViewOutputStreams[_localVerticalIndex];
            return IsExpandedHorizontally
                ? outputStream.CompareTo(_listener.ViewStreams[_localHorizontalIndex])
                : outputStream.CompareTo(_listener);
        }

        return IsExpandedHorizontally
            ? _talker.CompareStreamingFormats(_listener.ViewStreams[_localHorizontalIndex])
            : _talker.CompareStreamingFormats(_listener);
    }
}
