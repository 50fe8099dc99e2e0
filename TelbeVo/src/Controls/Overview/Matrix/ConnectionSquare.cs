/*
 * Decides what one crosspoint cell of a listener-by-talker matrix shows and draws it: which
 * connection state applies, how the talker and listener formats compare, where the square sits,
 * and which pens and brushes paint it. The work is split into small static steps that share their
 * working values through ref parameters. Each step either sets state to choose the next step,
 * usually with the arithmetic flag * step + base, or sets exit to 0 and returns a result. The
 * connection lookup, format comparison, pen and brush choice, grid lines and cell rendering each
 * have their own set of steps and shared locals. Instance fields are read through getter steps of
 * the same shape, and SetGroupPointerOver is the only step that writes to an instance.
 */
using Avalonia;
using Avalonia.Media;
using Model.StreamInfo;
using ViewModels.CommonObservables;
using ViewModels.Overview;

namespace TelbeVo.Controls.Overview.Matrix;

public sealed partial class ConnectionSquare
{
    /// <summary>
    /// Every field except the group hover flag is fixed at construction, so a change of layout or
    /// state means building a new square.
    /// </summary>
    private readonly Rect _bounds;
    /// <summary>
    /// Only GetDevicePair reads this field, and it returns it as stored. The lookup and drawing
    /// steps work from listener and talker instead.
    /// </summary>
    private readonly DevicePair _devicePair;
    /// <summary>
    /// Returned by GetListener. The lookup and comparison steps receive a listener as a parameter
    /// rather than reading this field.
    /// </summary>
    private readonly ViewListener _listener;
    /// <summary>
    /// Returned by GetTalker. The talker the comparison steps use comes in as a parameter, not from
    /// this field.
    /// </summary>
    private readonly ViewTalker _talker;
    /// <summary>
    /// Null when the cell has no connection to show. The render and hover steps branch on HasValue.
    /// DrawConnectedCrosspoint reads Value, which throws for null.
    /// </summary>
    private readonly RedundantConnectionState? _connection;
    /// <summary>
    /// A busy cell lands on 34 in CheckBusy and 58 in CheckBusyForPen. In SkipHoverIfBusy it takes
    /// the jump to 48, so no hover square is drawn.
    /// </summary>
    private readonly bool _isBusy;
    /// <summary>
    /// An unavailable cell reaches 34 in CheckUnavailable, 58 in CheckUnavailableForPen and 48 in
    /// SkipHoverIfUnavailable.
    /// </summary>
    private readonly bool _isUnavailable;
    /// <summary>
    /// Several checks invert this flag, so false takes the larger target. In
    /// CheckExpandedHorizontallyForPen, for example, false gives 51 and true gives 50.
    /// </summary>
    private readonly bool _isExpandedHorizonatally;
    /// <summary>
    /// Set when the formats do not match. It sends rendering to 34, the pen chain to 58 and the
    /// hover chain to 48, the same targets a busy cell reaches.
    /// </summary>
    private readonly bool _isFormatMismatch;
    /// <summary>
    /// True for the cell in the last column. It moves the line drawing from 23 to 24.
    /// </summary>
    private readonly bool _isLastHorizonatally;
    /// <summary>
    /// True for the cell in the last row. It moves the line drawing from 26 to 27.
    /// </summary>
    private readonly bool _isLastVertically;
    /// <summary>
    /// Without it, no hover square is drawn even when this cell itself is hovered, because
    /// SkipHoverUnlessGroupPointerOver routes false to 48.
    /// </summary>
    private bool _isGroupPointerOver;
    /// <summary>
    /// Only GetComparison returns this field. The comparison steps build their
    /// FormatComparisonResult in a shared local, not in this field.
    /// </summary>
    private readonly FormatComparisonResult _comparison;
    /// <summary>
    /// True sends CheckExpandedVerticallyForPen to 54 and CheckExpandedVerticallyForComparison to
    /// 85. In the hover chain, a false value skips the hover square.
    /// </summary>
    private readonly bool _isExpandedVertically;
    /// <summary>
    /// Chooses between the plain and hovered line pens, between 37 and 38 after the border, and
    /// between 24 and 25 or 27 and 28 in the grid lines.
    /// </summary>
    private readonly bool _isPointerOver;
    /// <summary>
    /// Column of the cell within its listener. ComputeCrosspointBounds multiplies the column pitch
    /// by it, and the stream comparisons use it as an index into the listener's ViewStreams.
    /// </summary>
    private readonly int _localHorizontalIndex;
    /// <summary>
    /// Row of the cell within its talker. ComputeCrosspointBounds multiplies the row pitch by it,
    /// and SelectTalkerOutputStream uses it to index the talker's ViewOutputStreams.
    /// </summary>
    private readonly int _localVerticalIndex;
    /// <summary>
    /// Built by CreateTriangle from Bounds and filled with the secondary state brush. Because the
    /// bounds are fixed, the triangle stays aligned with the square.
    /// </summary>
    private readonly PolylineGeometry _triangle;
    /// <summary>
    /// Source of every pen and brush these steps use: background, borders, line pens, state pens
    /// and brushes, and the hover square brushes and pens.
    /// </summary>
    private readonly OverviewMatrixStyleData _styleData;

    /// <summary>
    /// ReturnNoConnection1 to ReturnNoConnection4 have identical bodies. Each writes null into the
    /// shared result and returns it, so the caller gets no connection.
    /// </summary>
    private static RedundantConnectionState? ReturnNoConnection1(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState devicePairConnection, ref RedundantConnectionState? result, ref RedundantConnectionState listenerHeaderConnection, ref RedundantConnectionState talkerHeaderConnection, ref RedundantConnectionState crosspointConnection, ViewListener listener, ViewTalker talker, ConnectionsMap connectionsMap, int localHorizontalIndex, int localVerticalIndex)
    {
        // A null result means the cell has no connection to draw. Setting exit to 0 ends the run.
        result = null;
        exit = 0;
        return result;
    }

    /// <summary>
    /// Same body as ReturnNoConnection1: a null result with exit 0.
    /// </summary>
    private static RedundantConnectionState? ReturnNoConnection2(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState devicePairConnection, ref RedundantConnectionState? result, ref RedundantConnectionState listenerHeaderConnection, ref RedundantConnectionState talkerHeaderConnection, ref RedundantConnectionState crosspointConnection, ViewListener listener, ViewTalker talker, ConnectionsMap connectionsMap, int localHorizontalIndex, int localVerticalIndex)
    {
        result = null;
        exit = 0;
        return result;
    }

    /// <summary>
    /// Same body as ReturnNoConnection1: a null result with exit 0.
    /// </summary>
    private static RedundantConnectionState? ReturnNoConnection3(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState devicePairConnection, ref RedundantConnectionState? result, ref RedundantConnectionState listenerHeaderConnection, ref RedundantConnectionState talkerHeaderConnection, ref RedundantConnectionState crosspointConnection, ViewListener listener, ViewTalker talker, ConnectionsMap connectionsMap, int localHorizontalIndex, int localVerticalIndex)
    {
        result = null;
        exit = 0;
        return result;
    }

    /// <summary>
    /// Same body as ReturnNoConnection1: a null result with exit 0.
    /// </summary>
    private static RedundantConnectionState? ReturnNoConnection4(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState devicePairConnection, ref RedundantConnectionState? result, ref RedundantConnectionState listenerHeaderConnection, ref RedundantConnectionState talkerHeaderConnection, ref RedundantConnectionState crosspointConnection, ViewListener listener, ViewTalker talker, ConnectionsMap connectionsMap, int localHorizontalIndex, int localVerticalIndex)
    {
        result = null;
        exit = 0;
        return result;
    }

    /// <summary>
    /// Looks up the header-level state for one listener stream, keyed by listener, talker and the
    /// column index. The value found is written into the shared listenerHeaderConnection that
    /// ReturnListenerHeaderConnection later reads.
    /// </summary>
    private static RedundantConnectionState? RetrieveCollapsedListenerHeaderConnection(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState devicePairConnection, ref RedundantConnectionState? result, ref RedundantConnectionState listenerHeaderConnection, ref RedundantConnectionState talkerHeaderConnection, ref RedundantConnectionState crosspointConnection, ViewListener listener, ViewTalker talker, ConnectionsMap connectionsMap, int localHorizontalIndex, int localVerticalIndex)
    {
        // The branch convention used throughout is flag * step + base, so false goes to the base
        // state and true to base + step. Here a found listener header connection gives 70, and
        // none gives 69.
        state = (connectionsMap.TryGetHeaderStateForListenerStream(listener, talker, localHorizontalIndex, out listenerHeaderConnection) ? 1 : 0) * 1 + 69;
        // The null return is not the lookup result. The branch decision is carried in state.
        return null;
    }

    /// <summary>
    /// Mirrors the listener header lookup on the talker side, keyed by the row index and writing
    /// talkerHeaderConnection.
    /// </summary>
    private static RedundantConnectionState? RetrieveCollapsedTalkerHeaderConnection(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState devicePairConnection, ref RedundantConnectionState? result, ref RedundantConnectionState listenerHeaderConnection, ref RedundantConnectionState talkerHeaderConnection, ref RedundantConnectionState crosspointConnection, ViewListener listener, ViewTalker talker, ConnectionsMap connectionsMap, int localHorizontalIndex, int localVerticalIndex)
    {
        // A found talker header connection gives 74, otherwise 73.
        state = (connectionsMap.TryGetHeaderStateForTalkerStream(listener, talker, localVerticalIndex, out talkerHeaderConnection) ? 1 : 0) * 1 + 73;
        return null;
    }

    /// <summary>
    /// Takes no stream index, because it asks for the state of the whole listener and talker pair.
    /// The result goes into devicePairConnection.
    /// </summary>
    private static RedundantConnectionState? RetrieveCollapsedDevicePairConnection(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState devicePairConnection, ref RedundantConnectionState? result, ref RedundantConnectionState listenerHeaderConnection, ref RedundantConnectionState talkerHeaderConnection, ref RedundantConnectionState crosspointConnection, ViewListener listener, ViewTalker talker, ConnectionsMap connectionsMap, int localHorizontalIndex, int localVerticalIndex)
    {
        // A found device-pair connection gives 66, otherwise 65.
        state = (connectionsMap.TryGetHeaderState(listener, talker, out devicePairConnection) ? 1 : 0) * 1 + 65;
        return null;
    }

    /// <summary>
    /// The only lookup that uses both indices, so it addresses a single stream-to-stream
    /// crosspoint. The result goes into crosspointConnection.
    /// </summary>
    private static RedundantConnectionState? RetrieveCrosspointConnection(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState devicePairConnection, ref RedundantConnectionState? result, ref RedundantConnectionState listenerHeaderConnection, ref RedundantConnectionState talkerHeaderConnection, ref RedundantConnectionState crosspointConnection, ViewListener listener, ViewTalker talker, ConnectionsMap connectionsMap, int localHorizontalIndex, int localVerticalIndex)
    {
        // A found crosspoint connection gives 77, otherwise 76.
        state = (connectionsMap.RetrieveConnection(listener, talker, localHorizontalIndex, localVerticalIndex, out crosspointConnection) ? 1 : 0) * 1 + 76;
        return null;
    }

    /// <summary>
    /// Listener and talker are read as ViewDevice to reach IsExpanded. With the listener expanded
    /// this gives 67, the same target CheckTalkerExpanded gives an expanded talker.
    /// </summary>
    private static RedundantConnectionState? CheckListenerExpanded(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState devicePairConnection, ref RedundantConnectionState? result, ref RedundantConnectionState listenerHeaderConnection, ref RedundantConnectionState talkerHeaderConnection, ref RedundantConnectionState crosspointConnection, ViewListener listener, ViewTalker talker, ConnectionsMap connectionsMap, int localHorizontalIndex, int localVerticalIndex)
    {
        // An expanded listener jumps by 4, to 67, and a collapsed one goes to 63.
        state = (((ViewDevice)listener).IsExpanded ? 1 : 0) * 4 + 63;
        return null;
    }

    /// <summary>
    /// Has different targets from CheckListenerExpanded (68 and 71 rather than 63 and 67), so it
    /// belongs to a separate path through the lookup.
    /// </summary>
    private static RedundantConnectionState? CheckListenerExpandedAgain(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState devicePairConnection, ref RedundantConnectionState? result, ref RedundantConnectionState listenerHeaderConnection, ref RedundantConnectionState talkerHeaderConnection, ref RedundantConnectionState crosspointConnection, ViewListener listener, ViewTalker talker, ConnectionsMap connectionsMap, int localHorizontalIndex, int localVerticalIndex)
    {
        // An expanded listener gives 71, otherwise 68.
        state = (((ViewDevice)listener).IsExpanded ? 1 : 0) * 3 + 68;
        return null;
    }

    /// <summary>
    /// An expanded talker lands on 67, the same state an expanded listener reaches in
    /// CheckListenerExpanded.
    /// </summary>
    private static RedundantConnectionState? CheckTalkerExpanded(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState devicePairConnection, ref RedundantConnectionState? result, ref RedundantConnectionState listenerHeaderConnection, ref RedundantConnectionState talkerHeaderConnection, ref RedundantConnectionState crosspointConnection, ViewListener listener, ViewTalker talker, ConnectionsMap connectionsMap, int localHorizontalIndex, int localVerticalIndex)
    {
        // An expanded talker gives 67, otherwise 64.
        state = (((ViewDevice)talker).IsExpanded ? 1 : 0) * 3 + 64;
        return null;
    }

    /// <summary>
    /// Its targets, 72 and 75, sit beside the talker header lookup bases 73 and 74 and the
    /// crosspoint lookup bases 76 and 77.
    /// </summary>
    private static RedundantConnectionState? CheckTalkerExpandedAgain(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState devicePairConnection, ref RedundantConnectionState? result, ref RedundantConnectionState listenerHeaderConnection, ref RedundantConnectionState talkerHeaderConnection, ref RedundantConnectionState crosspointConnection, ViewListener listener, ViewTalker talker, ConnectionsMap connectionsMap, int localHorizontalIndex, int localVerticalIndex)
    {
        // An expanded talker gives 75, otherwise 72.
        state = (((ViewDevice)talker).IsExpanded ? 1 : 0) * 3 + 72;
        return null;
    }

    private static RedundantConnectionState? ReturnListenerHeaderConnection(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState devicePairConnection, ref RedundantConnectionState? result, ref RedundantConnectionState listenerHeaderConnection, ref RedundantConnectionState talkerHeaderConnection, ref RedundantConnectionState crosspointConnection, ViewListener listener, ViewTalker talker, ConnectionsMap connectionsMap, int localHorizontalIndex, int localVerticalIndex)
    {
        // The header connection is returned as filled in by the retrieve step. It is only
        // meaningful if that retrieve reported success.
        RedundantConnectionState? connection = listenerHeaderConnection;
        // Copying the struct into a nullable always gives HasValue true, so the caller gets a
        // present value even when the retrieve step filled in a default.
        exit = 0;
        return connection;
    }

    /// <summary>
    /// Hands back the talker header state written by RetrieveCollapsedTalkerHeaderConnection.
    /// </summary>
    private static RedundantConnectionState? ReturnTalkerHeaderConnection(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState devicePairConnection, ref RedundantConnectionState? result, ref RedundantConnectionState listenerHeaderConnection, ref RedundantConnectionState talkerHeaderConnection, ref RedundantConnectionState crosspointConnection, ViewListener listener, ViewTalker talker, ConnectionsMap connectionsMap, int localHorizontalIndex, int localVerticalIndex)
    {
        // Wrapping the struct in a nullable makes this a present value, never null.
        RedundantConnectionState? connection = talkerHeaderConnection;
        exit = 0;
        return connection;
    }

    /// <summary>
    /// Hands back the state of the whole device pair written by
    /// RetrieveCollapsedDevicePairConnection.
    /// </summary>
    private static RedundantConnectionState? ReturnDevicePairConnection(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState devicePairConnection, ref RedundantConnectionState? result, ref RedundantConnectionState listenerHeaderConnection, ref RedundantConnectionState talkerHeaderConnection, ref RedundantConnectionState crosspointConnection, ViewListener listener, ViewTalker talker, ConnectionsMap connectionsMap, int localHorizontalIndex, int localVerticalIndex)
    {
        // As in the other return steps, the nullable copy here always has a value.
        RedundantConnectionState? connection = devicePairConnection;
        exit = 0;
        return connection;
    }

    /// <summary>
    /// Hands back the single crosspoint state written by RetrieveCrosspointConnection.
    /// </summary>
    private static RedundantConnectionState? ReturnCrosspointConnection(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState devicePairConnection, ref RedundantConnectionState? result, ref RedundantConnectionState listenerHeaderConnection, ref RedundantConnectionState talkerHeaderConnection, ref RedundantConnectionState crosspointConnection, ViewListener listener, ViewTalker talker, ConnectionsMap connectionsMap, int localHorizontalIndex, int localVerticalIndex)
    {
        // The nullable wrapper here is never null, so an empty cell can only come from a
        // ReturnNoConnection step.
        RedundantConnectionState? connection = crosspointConnection;
        exit = 0;
        return connection;
    }

    /// <summary>
    /// Returns whatever pen the earlier pen steps stored in the shared pen slot, with no further
    /// choice.
    /// </summary>
    private static IPen ReturnPen(ref int state, ref int exit, ref int reserved, ref IPen pen, ConnectionSquare connection)
    {
        IPen result = pen;
        exit = 0;
        return result;
    }

    /// <summary>
    /// Stores the plain line pen and finishes in the same step. SelectConnectionLinePen stores the
    /// same pen but routes on to 60.
    /// </summary>
    private static IPen UseConnectionLinePen(ref int state, ref int exit, ref int reserved, ref IPen pen, ConnectionSquare connection)
    {
        pen = connection._styleData.ConnectionLinePen;
        exit = 0;
        return pen;
    }

    /// <summary>
    /// Stores the hovered line pen and finishes at once, unlike SelectHoveredConnectionLinePen,
    /// which goes on to 60.
    /// </summary>
    private static IPen UseHoveredConnectionLinePen(ref int state, ref int exit, ref int reserved, ref IPen pen, ConnectionSquare connection)
    {
        pen = connection._styleData.HoveredConnectionLinePen;
        exit = 0;
        return pen;
    }

    private static IPen SelectConnectionLinePen(ref int state, ref int exit, ref int reserved, ref IPen pen, ConnectionSquare connection)
    {
        // Writing into the shared pen slot is what lets the later return step hand this pen back.
        pen = connection._styleData.ConnectionLinePen;
        // Both pen choices converge on state 60, which returns whichever pen was stored.
        state = 60;
        return default(IPen);
    }

    /// <summary>
    /// Same as SelectConnectionLinePen, but with the hovered line pen.
    /// </summary>
    private static IPen SelectHoveredConnectionLinePen(ref int state, ref int exit, ref int reserved, ref IPen pen, ConnectionSquare connection)
    {
        pen = connection._styleData.HoveredConnectionLinePen;
        state = 60;
        return default(IPen);
    }

    /// <summary>
    /// One of the flag checks that decide between the plain and hovered line pens. Each check only
    /// sets state.
    /// </summary>
    private static IPen CheckExpandedHorizontallyForPen(ref int state, ref int exit, ref int reserved, ref IPen pen, ConnectionSquare connection)
    {
        // The flag is inverted here: a cell not expanded horizontally goes to 51, and an expanded
        // one goes to 50.
        state = (connection.IsExpandedHorizontally ? 0 : 1) * 1 + 50;
        return default(IPen);
    }

    /// <summary>
    /// A vertically expanded cell skips ahead by 3 rather than going to the next state.
    /// </summary>
    private static IPen CheckExpandedVerticallyForPen(ref int state, ref int exit, ref int reserved, ref IPen pen, ConnectionSquare connection)
    {
        // Expanded vertically jumps by 3, to 54, otherwise 51.
        state = (connection.IsExpandedVertically ? 1 : 0) * 3 + 51;
        return default(IPen);
    }

    /// <summary>
    /// A hovered cell gives 53, otherwise 52.
    /// </summary>
    private static IPen CheckPointerOverForPen(ref int state, ref int exit, ref int reserved, ref IPen pen, ConnectionSquare connection)
    {
        state = (connection.IsPointerOver ? 1 : 0) * 1 + 52;
        return default(IPen);
    }

    /// <summary>
    /// The jump of 3 lands an unhovered cell on 58, which the busy, mismatch and unavailable checks
    /// also reach.
    /// </summary>
    private static IPen CheckNotPointerOverForPen(ref int state, ref int exit, ref int reserved, ref IPen pen, ConnectionSquare connection)
    {
        // Not hovered gives 58, hovered gives 55.
        state = (connection.IsPointerOver ? 0 : 1) * 3 + 55;
        return default(IPen);
    }

    /// <summary>
    /// Busy lands on 58, which four of the pen checks share as a target.
    /// </summary>
    private static IPen CheckBusyForPen(ref int state, ref int exit, ref int reserved, ref IPen pen, ConnectionSquare connection)
    {
        // Busy gives 58, otherwise 56.
        state = (connection.IsBusy ? 1 : 0) * 2 + 56;
        return default(IPen);
    }

    /// <summary>
    /// A mismatch gives 58 and a match gives 57. So 58 collects busy, mismatched, unavailable and
    /// unhovered cells.
    /// </summary>
    private static IPen CheckFormatMismatchForPen(ref int state, ref int exit, ref int reserved, ref IPen pen, ConnectionSquare connection)
    {
        state = (connection.IsFormatMismatch ? 1 : 0) * 1 + 57;
        return default(IPen);
    }

    /// <summary>
    /// Because the flag is inverted, an available cell moves on to 59 and an unavailable one stays
    /// on 58.
    /// </summary>
    private static IPen CheckUnavailableForPen(ref int state, ref int exit, ref int reserved, ref IPen pen, ConnectionSquare connection)
    {
        // Inverted again: available gives 59, unavailable gives 58.
        state = (connection.IsUnavailable ? 0 : 1) * 1 + 58;
        return default(IPen);
    }

    /// <summary>
    /// Turns one interface state of a redundant connection into a pen. The caller passes in the
    /// current pen, which is kept when the enum value is out of range.
    /// </summary>
    private static IPen DispatchPenForState(ref int state, ref int exit, ref int reserved, ref IPen pen, ConnectionState interfaceState, ConnectionSquare connection)
    {
        // Worked example: a value of 2 gives 2 + 112 = 114. A value of 7 gives 4 + 112 = 116. A
        // value of -1 becomes 4294967295 as uint, so it also gives 116.
        int index = (int)interfaceState;
        // Cast to uint so negative enum values also count as greater than 3. Values 0 to 3 pick
        // states 112 to 115, and anything else lands on 116, the skip step, leaving the pen
        // unchanged.
        state = ((uint)index > 3u ? 4 : index) + 112;
        return default(IPen);
    }

    /// <summary>
    /// Skip target of the dispatch for any enum value outside 0 to 3.
    /// </summary>
    private static IPen SkipStatePen(ref int state, ref int exit, ref int reserved, ref IPen pen, ConnectionState interfaceState, ConnectionSquare connection)
    {
        // Leaves the pen as it was before dispatch, then returns it through state 110.
        state = 110;
        return default(IPen);
    }

    /// <summary>
    /// Each of the four state pen steps writes one pen from the style data into the shared slot and
    /// then joins the others at 111.
    /// </summary>
    private static IPen SelectErrorStatePen(ref int state, ref int exit, ref int reserved, ref IPen pen, ConnectionState interfaceState, ConnectionSquare connection)
    {
        // All four state pens converge on 111 to return the chosen pen.
        pen = connection._styleData.ErrorStatePen;
        state = 111;
        return default(IPen);
    }

    /// <summary>
    /// Writes the disconnected state pen and joins at 111.
    /// </summary>
    private static IPen SelectDisconnectedStatePen(ref int state, ref int exit, ref int reserved, ref IPen pen, ConnectionState interfaceState, ConnectionSquare connection)
    {
        pen = connection._styleData.DisconnectedStatePen;
        state = 111;
        return default(IPen);
    }

    /// <summary>
    /// Writes the connected state pen and joins at 111.
    /// </summary>
    private static IPen SelectConnectedStatePen(ref int state, ref int exit, ref int reserved, ref IPen pen, ConnectionState interfaceState, ConnectionSquare connection)
    {
        pen = connection._styleData.ConnectedStatePen;
        state = 111;
        return default(IPen);
    }

    /// <summary>
    /// Writes the unavailable state pen and joins at 111.
    /// </summary>
    private static IPen SelectUnavailableStatePen(ref int state, ref int exit, ref int reserved, ref IPen pen, ConnectionState interfaceState, ConnectionSquare connection)
    {
        pen = connection._styleData.UnavailableStatePen;
        state = 111;
        return default(IPen);
    }

    /// <summary>
    /// Returns the shared pen, either chosen by a state step or left as passed in when the dispatch
    /// skipped.
    /// </summary>
    private static IPen ReturnStatePen(ref int state, ref int exit, ref int reserved, ref IPen pen, ConnectionState interfaceState, ConnectionSquare connection)
    {
        IPen result = pen;
        exit = 0;
        return result;
    }

    /// <summary>
    /// Brush counterpart of DispatchPenForState. With a value of 1, for example, the next state is
    /// 1 + 99 = 100.
    /// </summary>
    private static IBrush DispatchBrushForState(ref int state, ref int exit, ref int reserved, ref IBrush brush, ConnectionState interfaceState, ConnectionSquare connection)
    {
        int index = (int)interfaceState;
        // Same clamp as the pen dispatch, on base 99. States 99 to 102 map to the four interface
        // states, and any other value, negative included, goes to 103, the skip step.
        state = ((uint)index > 3u ? 4 : index) + 99;
        return default(IBrush);
    }

    /// <summary>
    /// Out-of-range interface states end here, so the brush the caller passed in comes back
    /// unchanged.
    /// </summary>
    private static IBrush SkipStateBrush(ref int state, ref int exit, ref int reserved, ref IBrush brush, ConnectionState interfaceState, ConnectionSquare connection)
    {
        // Leaves the brush unchanged for out-of-range states, then returns it through 97.
        state = 97;
        return default(IBrush);
    }

    /// <summary>
    /// Each state brush step writes its brush into the shared slot and ends on 98, one above the
    /// skip target 97.
    /// </summary>
    private static IBrush SelectUnavailableStateBrush(ref int state, ref int exit, ref int reserved, ref IBrush brush, ConnectionState interfaceState, ConnectionSquare connection)
    {
        brush = connection._styleData.UnavailableStateBrush;
        state = 98;
        return default(IBrush);
    }

    /// <summary>
    /// Writes the connected state brush and joins at 98.
    /// </summary>
    private static IBrush SelectConnectedStateBrush(ref int state, ref int exit, ref int reserved, ref IBrush brush, ConnectionState interfaceState, ConnectionSquare connection)
    {
        brush = connection._styleData.ConnectedStateBrush;
        state = 98;
        return default(IBrush);
    }

    /// <summary>
    /// Writes the disconnected state brush and joins at 98.
    /// </summary>
    private static IBrush SelectDisconnectedStateBrush(ref int state, ref int exit, ref int reserved, ref IBrush brush, ConnectionState interfaceState, ConnectionSquare connection)
    {
        brush = connection._styleData.DisconnectedStateBrush;
        state = 98;
        return default(IBrush);
    }

    /// <summary>
    /// Writes the error state brush and joins at 98.
    /// </summary>
    private static IBrush SelectErrorStateBrush(ref int state, ref int exit, ref int reserved, ref IBrush brush, ConnectionState interfaceState, ConnectionSquare connection)
    {
        brush = connection._styleData.ErrorStateBrush;
        state = 98;
        return default(IBrush);
    }

    /// <summary>
    /// Returns the shared brush, either chosen by a state step or kept from the caller.
    /// </summary>
    private static IBrush ReturnStateBrush(ref int state, ref int exit, ref int reserved, ref IBrush brush, ConnectionState interfaceState, ConnectionSquare connection)
    {
        IBrush result = brush;
        exit = 0;
        return result;
    }

    /// <summary>
    /// Opens the grid-line drawing. Its shared locals hold the lines pen plus the anchor, bounds,
    /// start and end points and their offsets that the line steps pass between them.
    /// </summary>
    private static void ResolveLinesPenAndCheckLastHorizontally(ref int state, ref int exit, ref int reserved, ref IPen linesPen, ref Point anchor, ref Rect bounds, ref Point start, ref Point end, ref Point startOffset, ref Point endOffset, ConnectionSquare connection, DrawingContext context)
    {
        linesPen = connection.ResolveConnectionLinesPen();
        // The lines pen is resolved once, before any line is drawn. Being the last column gives
        // 24, otherwise 23.
        state = (connection.IsLastHorizontally ? 1 : 0) * 1 + 23;
    }

    /// <summary>
    /// Hovered gives 24, the same state a cell in the last column reaches.
    /// </summary>
    private static void CheckPointerOverForHorizontalLine(ref int state, ref int exit, ref int reserved, ref IPen linesPen, ref Point anchor, ref Rect bounds, ref Point start, ref Point end, ref Point startOffset, ref Point endOffset, ConnectionSquare connection, DrawingContext context)
    {
        // Not hovered gives 25, hovered gives 24.
        state = (connection.IsPointerOver ? 0 : 1) * 1 + 24;
    }

    private static void CheckLastVerticallyForLines(ref int state, ref int exit, ref int reserved, ref IPen linesPen, ref Point anchor, ref Rect bounds, ref Point start, ref Point end, ref Point startOffset, ref Point endOffset, ConnectionSquare connection, DrawingContext context)
    {
        // Being the last row gives 27, otherwise 26.
        state = (connection.IsLastVertically ? 1 : 0) * 1 + 26;
    }

    /// <summary>
    /// Not hovered gives 28. Hovered gives 27, the same state a cell in the last row reaches.
    /// </summary>
    private static void CheckPointerOverForVerticalLine(ref int state, ref int exit, ref int reserved, ref IPen linesPen, ref Point anchor, ref Rect bounds, ref Point start, ref Point end, ref Point startOffset, ref Point endOffset, ConnectionSquare connection, DrawingContext context)
    {
        state = (connection.IsPointerOver ? 0 : 1) * 1 + 27;
    }

    /// <summary>
    /// Final line step. It only marks exit as 0.
    /// </summary>
    private static void EndLines(ref int state, ref int exit, ref int reserved, ref IPen linesPen, ref Point anchor, ref Rect bounds, ref Point start, ref Point end, ref Point startOffset, ref Point endOffset, ConnectionSquare connection, DrawingContext context)
    {
        exit = 0;
    }

    /// <summary>
    /// Starts the cell rendering. The steps that follow draw in the order background, border or
    /// state fill, then hover square.
    /// </summary>
    private static void FillBackgroundAndCheckConnection(ref int state, ref int exit, ref int reserved, ref Rect crosspointBounds, ref RedundantConnectionState? connectionState, ref RedundantConnectionState redundantConnection, ref IBrush primaryBrush, ref IPen primaryPen, ref IBrush secondaryBrush, ref IPen secondaryPen, ref BoxShadows boxShadows, ref IBrush selectionBrush, ref IPen selectionPen, DrawingContext context, ConnectionSquare connection)
    {
        // The background is filled over the inflated bounds first, so the border, state fill and
        // hover square drawn later sit on top of it.
        context.FillRectangle(connection._styleData.Background, (crosspointBounds = connection.Bounds).Inflate(OverviewMatrixDimensions.CrosspointMargin), 0f);
        // A present connection gives state 30 and a missing one gives 31. The fill keeps the same
        // margin either way.
        state = ((connectionState = connection.Connection).HasValue ? 0 : 1) * 1 + 30;
    }

    private static void CheckBusy(ref int state, ref int exit, ref int reserved, ref Rect crosspointBounds, ref RedundantConnectionState? connectionState, ref RedundantConnectionState redundantConnection, ref IBrush primaryBrush, ref IPen primaryPen, ref IBrush secondaryBrush, ref IPen secondaryPen, ref BoxShadows boxShadows, ref IBrush selectionBrush, ref IPen selectionPen, DrawingContext context, ConnectionSquare connection)
    {
        // Busy jumps by 2, to 34, otherwise 32.
        state = (connection.IsBusy ? 1 : 0) * 2 + 32;
    }

    /// <summary>
    /// Unavailable gives 34, otherwise 33. Busy, unavailable and mismatched cells all reach 34.
    /// </summary>
    private static void CheckUnavailable(ref int state, ref int exit, ref int reserved, ref Rect crosspointBounds, ref RedundantConnectionState? connectionState, ref RedundantConnectionState redundantConnection, ref IBrush primaryBrush, ref IPen primaryPen, ref IBrush secondaryBrush, ref IPen secondaryPen, ref BoxShadows boxShadows, ref IBrush selectionBrush, ref IPen selectionPen, DrawingContext context, ConnectionSquare connection)
    {
        state = (connection.IsUnavailable ? 1 : 0) * 1 + 33;
    }

    /// <summary>
    /// Because the flag is inverted, a matching format moves on and a mismatch falls back to 34.
    /// </summary>
    private static void CheckFormatMatch(ref int state, ref int exit, ref int reserved, ref Rect crosspointBounds, ref RedundantConnectionState? connectionState, ref RedundantConnectionState redundantConnection, ref IBrush primaryBrush, ref IPen primaryPen, ref IBrush secondaryBrush, ref IPen secondaryPen, ref BoxShadows boxShadows, ref IBrush selectionBrush, ref IPen selectionPen, DrawingContext context, ConnectionSquare connection)
    {
        // A matching format gives 35, a mismatch gives 34.
        state = (connection.IsFormatMismatch ? 0 : 1) * 1 + 34;
    }

    private static void DrawDisabledBorder(ref int state, ref int exit, ref int reserved, ref Rect crosspointBounds, ref RedundantConnectionState? connectionState, ref RedundantConnectionState redundantConnection, ref IBrush primaryBrush, ref IPen primaryPen, ref IBrush secondaryBrush, ref IPen secondaryPen, ref BoxShadows boxShadows, ref IBrush selectionBrush, ref IPen selectionPen, DrawingContext context, ConnectionSquare connection)
    {
        // The disabled border replaces the normal border; both then continue at 36.
        context.DrawRectangle(connection._styleData.DisabledCrosspointBorderPen, connection.Bounds, 0f);
        state = 36;
    }

    /// <summary>
    /// Draws the normal crosspoint border and then decides whether the hover chain starts.
    /// </summary>
    private static void DrawBorderAndCheckPointerOver(ref int state, ref int exit, ref int reserved, ref Rect crosspointBounds, ref RedundantConnectionState? connectionState, ref RedundantConnectionState redundantConnection, ref IBrush primaryBrush, ref IPen primaryPen, ref IBrush secondaryBrush, ref IPen secondaryPen, ref BoxShadows boxShadows, ref IBrush selectionBrush, ref IPen selectionPen, DrawingContext context, ConnectionSquare connection)
    {
        context.DrawRectangle(connection._styleData.CrosspointBorderPen, connection.Bounds, 0f);
        // Hovered gives 38, otherwise 37.
        state = (connection.IsPointerOver ? 1 : 0) * 1 + 37;
    }

    /// <summary>
    /// Draws a present connection as two halves: the primary interface state in the upper-left and
    /// the secondary in the lower-right, split by a diagonal line.
    /// </summary>
    private static void DrawConnectedCrosspoint(ref int state, ref int exit, ref int reserved, ref Rect crosspointBounds, ref RedundantConnectionState? connectionState, ref RedundantConnectionState redundantConnection, ref IBrush primaryBrush, ref IPen primaryPen, ref IBrush secondaryBrush, ref IPen secondaryPen, ref BoxShadows boxShadows, ref IBrush selectionBrush, ref IPen selectionPen, DrawingContext context, ConnectionSquare connection)
    {
        // Nullable Value throws InvalidOperationException when Connection is null, so this step
        // relies on the earlier HasValue check having routed here. Each re-read takes the same
        // stored field.
        redundantConnection = (connectionState = connection.Connection).Value;
        // The fill brush comes from the brush dispatch. An interface state outside the four known
        // values keeps the brush already in primaryBrush.
        primaryBrush = connection.SelectBrushForInterfaceState(redundantConnection.Primary);
        redundantConnection = (connectionState = connection.Connection).Value;
        // The pen dispatch keeps whatever pen is already in primaryPen when the state is out of
        // range.
        primaryPen = connection.SelectPenForInterfaceState(redundantConnection.Primary);
        redundantConnection = (connectionState = connection.Connection).Value;
        // The same brush dispatch, applied to the secondary interface state.
        secondaryBrush = connection.SelectBrushForInterfaceState(redundantConnection.Secondary);
        redundantConnection = (connectionState = connection.Connection).Value;
        // The same pen dispatch, applied to the secondary interface state.
        secondaryPen = connection.SelectPenForInterfaceState(redundantConnection.Secondary);
        boxShadows = default(BoxShadows);
        // The full square is painted with the primary state first. Drawing the triangle after it
        // leaves only the upper-left half in the primary style.
        context.DrawRectangle(primaryBrush, primaryPen, connection.Bounds, 0d, 0d, boxShadows);
        // The triangle covers the lower-right half of the square, so the primary state fills the
        // upper-left half and the secondary state overdraws the rest.
        context.DrawGeometry(secondaryBrush, secondaryPen, connection._triangle);
        // The split line is drawn last, so it sits on top of both halves.
        IPen splitLinePen = connection._styleData.SplitLinePen;
        crosspointBounds = connection.Bounds;
        // The split line runs from the top-right to the bottom-left corner, along the triangle's
        // long side. It is pushed one unit past each corner so the diagonal reaches over the
        // border stroke.
        Point start = crosspointBounds.TopRight + new Point(1d, -1d);
        // Worked example: bounds at 10, 20 with size 16 give a line from 27, 19 to 9, 37.
        crosspointBounds = connection.Bounds;
        context.DrawLine(splitLinePen, start, crosspointBounds.BottomLeft + new Point(-1d, 1d));
        // Joins the other border branches at 36, so a connected cell still reaches the hover
        // checks.
        state = 36;
    }

    /// <summary>
    /// Same test and targets as the end of DrawBorderAndCheckPointerOver, without drawing a border:
    /// hovered gives 38, otherwise 37.
    /// </summary>
    private static void CheckPointerOver(ref int state, ref int exit, ref int reserved, ref Rect crosspointBounds, ref RedundantConnectionState? connectionState, ref RedundantConnectionState redundantConnection, ref IBrush primaryBrush, ref IPen primaryPen, ref IBrush secondaryBrush, ref IPen secondaryPen, ref BoxShadows boxShadows, ref IBrush selectionBrush, ref IPen selectionPen, DrawingContext context, ConnectionSquare connection)
    {
        state = (connection.IsPointerOver ? 1 : 0) * 1 + 37;
    }

    /// <summary>
    /// First of six hover checks. When each one passes it gives 38, 39, 40, 41, 42 and 43 in turn,
    /// one higher each time.
    /// </summary>
    private static void SkipHoverUnlessGroupPointerOver(ref int state, ref int exit, ref int reserved, ref Rect crosspointBounds, ref RedundantConnectionState? connectionState, ref RedundantConnectionState redundantConnection, ref IBrush primaryBrush, ref IPen primaryPen, ref IBrush secondaryBrush, ref IPen secondaryPen, ref BoxShadows boxShadows, ref IBrush selectionBrush, ref IPen selectionPen, DrawingContext context, ConnectionSquare connection)
    {
        // Every hover precondition, here and in the next five steps, jumps to state 48 when it
        // fails. For example 10 + 38 = 48 and 5 + 43 = 48, so all of them share one exit that
        // draws no hover square.
        state = (connection.IsGroupPointerOver ? 0 : 1) * 10 + 38;
    }

    /// <summary>
    /// Passing, with the cell expanded horizontally, gives 39.
    /// </summary>
    private static void SkipHoverUnlessExpandedHorizontally(ref int state, ref int exit, ref int reserved, ref Rect crosspointBounds, ref RedundantConnectionState? connectionState, ref RedundantConnectionState redundantConnection, ref IBrush primaryBrush, ref IPen primaryPen, ref IBrush secondaryBrush, ref IPen secondaryPen, ref BoxShadows boxShadows, ref IBrush selectionBrush, ref IPen selectionPen, DrawingContext context, ConnectionSquare connection)
    {
        // Not expanded horizontally gives 9 + 39 = 48, which skips the hover.
        state = (connection.IsExpandedHorizontally ? 0 : 1) * 9 + 39;
    }

    /// <summary>
    /// Passing, with the cell expanded vertically, gives 40.
    /// </summary>
    private static void SkipHoverUnlessExpandedVertically(ref int state, ref int exit, ref int reserved, ref Rect crosspointBounds, ref RedundantConnectionState? connectionState, ref RedundantConnectionState redundantConnection, ref IBrush primaryBrush, ref IPen primaryPen, ref IBrush secondaryBrush, ref IPen secondaryPen, ref BoxShadows boxShadows, ref IBrush selectionBrush, ref IPen selectionPen, DrawingContext context, ConnectionSquare connection)
    {
        // Not expanded vertically gives 8 + 40 = 48, which skips the hover.
        state = (connection.IsExpandedVertically ? 0 : 1) * 8 + 40;
    }

    /// <summary>
    /// Passing, with the cell not busy, gives 41.
    /// </summary>
    private static void SkipHoverIfBusy(ref int state, ref int exit, ref int reserved, ref Rect crosspointBounds, ref RedundantConnectionState? connectionState, ref RedundantConnectionState redundantConnection, ref IBrush primaryBrush, ref IPen primaryPen, ref IBrush secondaryBrush, ref IPen secondaryPen, ref BoxShadows boxShadows, ref IBrush selectionBrush, ref IPen selectionPen, DrawingContext context, ConnectionSquare connection)
    {
        // Busy gives 7 + 41 = 48, so no hover square is drawn while busy.
        state = (connection.IsBusy ? 1 : 0) * 7 + 41;
    }

    /// <summary>
    /// Passing, with the formats matching, gives 42.
    /// </summary>
    private static void SkipHoverIfFormatMismatch(ref int state, ref int exit, ref int reserved, ref Rect crosspointBounds, ref RedundantConnectionState? connectionState, ref RedundantConnectionState redundantConnection, ref IBrush primaryBrush, ref IPen primaryPen, ref IBrush secondaryBrush, ref IPen secondaryPen, ref BoxShadows boxShadows, ref IBrush selectionBrush, ref IPen selectionPen, DrawingContext context, ConnectionSquare connection)
    {
        // A format mismatch gives 6 + 42 = 48, which suppresses the hover square.
        state = (connection.IsFormatMismatch ? 1 : 0) * 6 + 42;
    }

    /// <summary>
    /// Last hover precondition. Only a cell that passed all six checks gets a selection square.
    /// </summary>
    private static void SkipHoverIfUnavailable(ref int state, ref int exit, ref int reserved, ref Rect crosspointBounds, ref RedundantConnectionState? connectionState, ref RedundantConnectionState redundantConnection, ref IBrush primaryBrush, ref IPen primaryPen, ref IBrush secondaryBrush, ref IPen secondaryPen, ref BoxShadows boxShadows, ref IBrush selectionBrush, ref IPen selectionPen, DrawingContext context, ConnectionSquare connection)
    {
        // Unavailable gives 5 + 43 = 48. Otherwise the next step is 43.
        state = (connection.IsUnavailable ? 1 : 0) * 5 + 43;
    }

    private static void CheckConnectionExists(ref int state, ref int exit, ref int reserved, ref Rect crosspointBounds, ref RedundantConnectionState? connectionState, ref RedundantConnectionState redundantConnection, ref IBrush primaryBrush, ref IPen primaryPen, ref IBrush secondaryBrush, ref IPen secondaryPen, ref BoxShadows boxShadows, ref IBrush selectionBrush, ref IPen selectionPen, DrawingContext context, ConnectionSquare connection)
    {
        // With a connection the next state is 45, otherwise 44. This decides which selection brush
        // is used.
        state = ((connectionState = connection.Connection).HasValue ? 1 : 0) * 1 + 44;
    }

    /// <summary>
    /// Picks the filled-cell hover brush. Its pen is chosen later by the draw step.
    /// </summary>
    private static void UseSelectionBrushAndCheckConnection(ref int state, ref int exit, ref int reserved, ref Rect crosspointBounds, ref RedundantConnectionState? connectionState, ref RedundantConnectionState redundantConnection, ref IBrush primaryBrush, ref IPen primaryPen, ref IBrush secondaryBrush, ref IPen secondaryPen, ref BoxShadows boxShadows, ref IBrush selectionBrush, ref IPen selectionPen, DrawingContext context, ConnectionSquare connection)
    {
        // The brush stays in the shared slot until DrawSelectionSquare or DrawEmptySelectionSquare
        // reads it.
        selectionBrush = connection._styleData.PointerOverSelectionSquareBrush;
        // Both brush steps converge on 46 or 47 depending on whether a connection exists. That
        // picks the matching pen in the draw step.
        state = ((connectionState = connection.Connection).HasValue ? 1 : 0) * 1 + 46;
    }

    /// <summary>
    /// Picks the hover brush for an empty cell. The connection check is repeated so the draw step
    /// can pick the matching pen.
    /// </summary>
    private static void UseEmptySelectionBrushAndCheckConnection(ref int state, ref int exit, ref int reserved, ref Rect crosspointBounds, ref RedundantConnectionState? connectionState, ref RedundantConnectionState redundantConnection, ref IBrush primaryBrush, ref IPen primaryPen, ref IBrush secondaryBrush, ref IPen secondaryPen, ref BoxShadows boxShadows, ref IBrush selectionBrush, ref IPen selectionPen, DrawingContext context, ConnectionSquare connection)
    {
        selectionBrush = connection._styleData.PointerOverEmptySelectionSquareBrush;
        state = ((connectionState = connection.Connection).HasValue ? 1 : 0) * 1 + 46;
    }

    /// <summary>
    /// Draws the hover square for an empty cell with the empty-selection pen and whichever brush
    /// the earlier step stored.
    /// </summary>
    private static void DrawEmptySelectionSquare(ref int state, ref int exit, ref int reserved, ref Rect crosspointBounds, ref RedundantConnectionState? connectionState, ref RedundantConnectionState redundantConnection, ref IBrush primaryBrush, ref IPen primaryPen, ref IBrush secondaryBrush, ref IPen secondaryPen, ref BoxShadows boxShadows, ref IBrush selectionBrush, ref IPen selectionPen, DrawingContext context, ConnectionSquare connection)
    {
        selectionPen = connection._styleData.PointerOverEmptySelectionSquarePen;
        // The hover square is deflated inside the crosspoint so the border drawn earlier stays
        // visible around it.
        Rect rect = (crosspointBounds = connection.Bounds).Deflate(OverviewMatrixDimensions.StandardSymbolThickness);
        boxShadows = default(BoxShadows);
        context.DrawRectangle(selectionBrush, selectionPen, rect, 0d, 0d, boxShadows);
        exit = 0;
    }

    /// <summary>
    /// Draws the hover square for a cell with a connection. It is deflated the same way as the
    /// empty-cell square, so only the pen differs.
    /// </summary>
    private static void DrawSelectionSquare(ref int state, ref int exit, ref int reserved, ref Rect crosspointBounds, ref RedundantConnectionState? connectionState, ref RedundantConnectionState redundantConnection, ref IBrush primaryBrush, ref IPen primaryPen, ref IBrush secondaryBrush, ref IPen secondaryPen, ref BoxShadows boxShadows, ref IBrush selectionBrush, ref IPen selectionPen, DrawingContext context, ConnectionSquare connection)
    {
        selectionPen = connection._styleData.PointerOverSelectionSquarePen;
        Rect rect = (crosspointBounds = connection.Bounds).Deflate(OverviewMatrixDimensions.StandardSymbolThickness);
        boxShadows = default(BoxShadows);
        context.DrawRectangle(selectionBrush, selectionPen, rect, 0d, 0d, boxShadows);
        exit = 0;
    }

    /// <summary>
    /// Ends the rendering without drawing a hover square. Any border or state fill drawn earlier
    /// stays in place.
    /// </summary>
    private static void EndRender(ref int state, ref int exit, ref int reserved, ref Rect crosspointBounds, ref RedundantConnectionState? connectionState, ref RedundantConnectionState redundantConnection, ref IBrush primaryBrush, ref IPen primaryPen, ref IBrush secondaryBrush, ref IPen secondaryPen, ref BoxShadows boxShadows, ref IBrush selectionBrush, ref IPen selectionPen, DrawingContext context, ConnectionSquare connection)
    {
        exit = 0;
    }

    /// <summary>
    /// Compares the whole talker with the whole listener. It is used when neither side is narrowed
    /// to a single stream.
    /// </summary>
    private static FormatComparisonResult CompareTalkerWithListener(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState? connectionState, ref FormatComparisonResult comparison, ref ViewOutputStream outputStream, ConnectionSquare connection, ViewTalker talker, ViewListener listener)
    {
        // The result is kept in the shared comparison slot as well as returned.
        comparison = talker.CompareStreamingFormats(listener);
        exit = 0;
        return comparison;
    }

    /// <summary>
    /// Compares one talker output stream with the whole listener.
    /// </summary>
    private static FormatComparisonResult CompareOutputStreamWithListener(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState? connectionState, ref FormatComparisonResult comparison, ref ViewOutputStream outputStream, ConnectionSquare connection, ViewTalker talker, ViewListener listener)
    {
        // outputStream is the one picked by SelectTalkerOutputStream.
        comparison = outputStream.CompareTo(listener);
        exit = 0;
        return comparison;
    }

    private static FormatComparisonResult CompareOutputStreamWithListenerStream(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState? connectionState, ref FormatComparisonResult comparison, ref ViewOutputStream outputStream, ConnectionSquare connection, ViewTalker talker, ViewListener listener)
    {
        // LocalHorizontalIndex must be a valid index into the listener's ViewStreams.
        comparison = outputStream.CompareTo(((ViewDevice)listener).ViewStreams[connection.LocalHorizontalIndex]);
        state = 89;
        return default(FormatComparisonResult);
    }

    /// <summary>
    /// Compares the whole talker with one listener stream, then goes to 84 to return the result.
    /// </summary>
    private static FormatComparisonResult CompareTalkerWithListenerStream(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState? connectionState, ref FormatComparisonResult comparison, ref ViewOutputStream outputStream, ConnectionSquare connection, ViewTalker talker, ViewListener listener)
    {
        // LocalHorizontalIndex must be a valid index into the listener's ViewStreams.
        comparison = talker.CompareStreamingFormats(((ViewDevice)listener).ViewStreams[connection.LocalHorizontalIndex]);
        state = 84;
        return default(FormatComparisonResult);
    }

    /// <summary>
    /// Narrows the talker side to one output stream before any stream-level comparison.
    /// </summary>
    private static FormatComparisonResult SelectTalkerOutputStream(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState? connectionState, ref FormatComparisonResult comparison, ref ViewOutputStream outputStream, ConnectionSquare connection, ViewTalker talker, ViewListener listener)
    {
        // LocalVerticalIndex must be a valid index into the talker's ViewStreams.
        outputStream = talker.ViewOutputStreams[connection.LocalVerticalIndex];
        // A null output stream gives 90, otherwise 86.
        state = (outputStream != null ? 0 : 1) * 4 + 86;
        return default(FormatComparisonResult);
    }

    /// <summary>
    /// Entry of the comparison. A cell without a connection does not compare any formats.
    /// </summary>
    private static FormatComparisonResult CheckConnectionForComparison(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState? connectionState, ref FormatComparisonResult comparison, ref ViewOutputStream outputStream, ConnectionSquare connection, ViewTalker talker, ViewListener listener)
    {
        // The nullable is read once into the shared slot here.
        connectionState = connection.Connection;
        // Without a connection the state is 80, otherwise 79.
        state = (connectionState.HasValue ? 0 : 1) * 1 + 79;
        return default(FormatComparisonResult);
    }

    /// <summary>
    /// A vertically expanded cell compares at stream level on the talker side.
    /// </summary>
    private static FormatComparisonResult CheckExpandedVerticallyForComparison(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState? connectionState, ref FormatComparisonResult comparison, ref ViewOutputStream outputStream, ConnectionSquare connection, ViewTalker talker, ViewListener listener)
    {
        // Expanded vertically jumps by 4, to 85, otherwise 81.
        state = (connection.IsExpandedVertically ? 1 : 0) * 4 + 81;
        return default(FormatComparisonResult);
    }

    /// <summary>
    /// Not expanded horizontally gives 83, expanded gives 82.
    /// </summary>
    private static FormatComparisonResult CheckExpandedHorizontallyForComparison(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState? connectionState, ref FormatComparisonResult comparison, ref ViewOutputStream outputStream, ConnectionSquare connection, ViewTalker talker, ViewListener listener)
    {
        state = (connection.IsExpandedHorizontally ? 0 : 1) * 1 + 82;
        return default(FormatComparisonResult);
    }

    /// <summary>
    /// Not expanded horizontally gives 88, expanded gives 87. This picks between comparing the
    /// output stream with the whole listener or with one listener stream.
    /// </summary>
    private static FormatComparisonResult CheckExpandedHorizontallyForStreamComparison(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState? connectionState, ref FormatComparisonResult comparison, ref ViewOutputStream outputStream, ConnectionSquare connection, ViewTalker talker, ViewListener listener)
    {
        state = (connection.IsExpandedHorizontally ? 0 : 1) * 1 + 87;
        return default(FormatComparisonResult);
    }

    /// <summary>
    /// Returns the comparison stored by an earlier step.
    /// </summary>
    private static FormatComparisonResult ReturnComparison(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState? connectionState, ref FormatComparisonResult comparison, ref ViewOutputStream outputStream, ConnectionSquare connection, ViewTalker talker, ViewListener listener)
    {
        FormatComparisonResult result = comparison;
        exit = 0;
        return result;
    }

    /// <summary>
    /// Same body as ReturnComparison.
    /// </summary>
    private static FormatComparisonResult ReturnComparisonAgain(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState? connectionState, ref FormatComparisonResult comparison, ref ViewOutputStream outputStream, ConnectionSquare connection, ViewTalker talker, ViewListener listener)
    {
        FormatComparisonResult result = comparison;
        exit = 0;
        return result;
    }

    private static FormatComparisonResult ReturnNoComparison(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState? connectionState, ref FormatComparisonResult comparison, ref ViewOutputStream outputStream, ConnectionSquare connection, ViewTalker talker, ViewListener listener)
    {
        // The default comparison result stands for "nothing compared" when the cell has no
        // connection.
        FormatComparisonResult result = default(FormatComparisonResult);
        exit = 0;
        return result;
    }

    /// <summary>
    /// Same body as ReturnNoComparison, returning the default result.
    /// </summary>
    private static FormatComparisonResult ReturnNoComparisonAgain(ref int state, ref int exit, ref int reserved, ref RedundantConnectionState? connectionState, ref FormatComparisonResult comparison, ref ViewOutputStream outputStream, ConnectionSquare connection, ViewTalker talker, ViewListener listener)
    {
        FormatComparisonResult result = default(FormatComparisonResult);
        exit = 0;
        return result;
    }

    /// <summary>
    /// Places the crosspoint square inside the matrix from the origin rectangle and the two local
    /// indices. The header sizes, stream pitches and offsets come from OverviewMatrixDimensions.
    /// </summary>
    private static Rect ComputeCrosspointBounds(ref int state, ref int exit, ref int reserved, ref double y, ref double listenerWidth, ref double talkerHeight, ref double top, ref Rect origin, int localHorizontalIndex, int localVerticalIndex)
    {
        double x = origin.X;
        // y, listenerWidth, talkerHeight and top are written through refs, so the caller can read
        // these intermediate values after the call.
        y = origin.Y;
        listenerWidth = OverviewMatrixDimensions.ListenerHeaderItemSpacing + OverviewMatrixDimensions.ListenerHeaderItemWidth;
        talkerHeight = OverviewMatrixDimensions.TalkerHeaderItemSpacing + OverviewMatrixDimensions.TalkerHeaderItemHeight;
        // Worked example: with origin x 0, a listener header width plus spacing of 100, a stream
        // item width plus spacing of 24, index 2 and an offset of 4, the left edge is 0 + 100 + 48
        // + 4 = 152.
        double left = x + listenerWidth + localHorizontalIndex * (OverviewMatrixDimensions.ListenerStreamItemWidth + OverviewMatrixDimensions.ListenerStreamItemSpacing) + OverviewMatrixDimensions.ListenerOffset;
        // Rows follow the same rule on the talker axis: header height plus index times the stream
        // row pitch, plus the local offset.
        top = y + talkerHeight + localVerticalIndex * (OverviewMatrixDimensions.TalkerStreamItemHeight + OverviewMatrixDimensions.TalkerStreamItemSpacing) + OverviewMatrixDimensions.TalkerOffset;
        // The crosspoint is square, with CrosspointSize on both sides.
        Rect result = new Rect(left, top, OverviewMatrixDimensions.CrosspointSize, OverviewMatrixDimensions.CrosspointSize);
        exit = 0;
        return result;
    }

    /// <summary>
    /// Builds the triangle that DrawConnectedCrosspoint fills with the secondary state.
    /// </summary>
    private static PolylineGeometry CreateTriangle(ref int state, ref int exit, ref int reserved, ref Rect bounds, ConnectionSquare connection)
    {
        bounds = connection.Bounds;
        // The points are the top-right, bottom-right and bottom-left corners. Closing the polyline
        // gives the lower-right triangle.
        Point[] points =
        {
            new Point(bounds.X + OverviewMatrixDimensions.CrosspointSize, bounds.Y + 0d),
            new Point(bounds.X + OverviewMatrixDimensions.CrosspointSize, bounds.Y + OverviewMatrixDimensions.CrosspointSize),
            new Point(bounds.X, bounds.Y + OverviewMatrixDimensions.CrosspointSize),
        };
        // The true argument closes the polyline from the last point back to the first, which forms
        // the diagonal side.
        PolylineGeometry triangle = new PolylineGeometry(points, true);
        exit = 0;
        return triangle;
    }

    /// <summary>
    /// Marks the cell as belonging to the hovered group, which is one of the six conditions for the
    /// hover square.
    /// </summary>
    private static void SetGroupPointerOver(ref int state, ref int exit, ref int reserved, ConnectionSquare connection)
    {
        // Only ever set to true here. It is the one field of the class that is not readonly.
        connection._isGroupPointerOver = true;
        exit = 0;
    }

    /// <summary>
    /// Returns false and marks exit as 0.
    /// </summary>
    private static bool ReturnFalse(ref int state, ref int exit, ref int reserved, ConnectionSquare connection)
    {
        bool result = false;
        exit = 0;
        return result;
    }

    /// <summary>
    /// Only sets state. The returned default false is not the answer of the check.
    /// </summary>
    private static bool CheckExpandedHorizontally(ref int state, ref int exit, ref int reserved, ConnectionSquare connection)
    {
        // Not expanded horizontally gives 12, expanded gives 11.
        state = (connection.IsExpandedHorizontally ? 0 : 1) * 1 + 11;
        return default(bool);
    }

    /// <summary>
    /// Getter step for the fixed square bounds that every drawing step reads through Bounds.
    /// </summary>
    private static Rect GetBounds(ref int state, ref int exit, ref int reserved, ConnectionSquare connection)
    {
        exit = 0;
        return connection._bounds;
    }

    /// <summary>
    /// Getter step for _devicePair.
    /// </summary>
    private static DevicePair GetDevicePair(ref int state, ref int exit, ref int reserved, ConnectionSquare connection)
    {
        exit = 0;
        return connection._devicePair;
    }

    /// <summary>
    /// Getter step for _listener.
    /// </summary>
    private static ViewListener GetListener(ref int state, ref int exit, ref int reserved, ConnectionSquare connection)
    {
        exit = 0;
        return connection._listener;
    }

    /// <summary>
    /// Getter step for _talker.
    /// </summary>
    private static ViewTalker GetTalker(ref int state, ref int exit, ref int reserved, ConnectionSquare connection)
    {
        exit = 0;
        return connection._talker;
    }

    /// <summary>
    /// Getter step for the nullable connection state. Null here means an empty cell.
    /// </summary>
    private static RedundantConnectionState? GetConnection(ref int state, ref int exit, ref int reserved, ConnectionSquare connection)
    {
        exit = 0;
        return connection._connection;
    }

    /// <summary>
    /// Reads the flag through the field spelled _isExpandedHorizonatally.
    /// </summary>
    private static bool GetIsExpandedHorizontally(ref int state, ref int exit, ref int reserved, ConnectionSquare connection)
    {
        exit = 0;
        return connection._isExpandedHorizonatally;
    }

    /// <summary>
    /// Getter step for _isUnavailable.
    /// </summary>
    private static bool GetIsUnavailable(ref int state, ref int exit, ref int reserved, ConnectionSquare connection)
    {
        exit = 0;
        return connection._isUnavailable;
    }

    /// <summary>
    /// Getter step for _isLastVertically.
    /// </summary>
    private static bool GetIsLastVertically(ref int state, ref int exit, ref int reserved, ConnectionSquare connection)
    {
        exit = 0;
        return connection._isLastVertically;
    }

    /// <summary>
    /// Reads the field spelled _isLastHorizonatally.
    /// </summary>
    private static bool GetIsLastHorizontally(ref int state, ref int exit, ref int reserved, ConnectionSquare connection)
    {
        exit = 0;
        return connection._isLastHorizonatally;
    }

    /// <summary>
    /// Getter step for _isFormatMismatch.
    /// </summary>
    private static bool GetIsFormatMismatch(ref int state, ref int exit, ref int reserved, ConnectionSquare connection)
    {
        exit = 0;
        return connection._isFormatMismatch;
    }

    /// <summary>
    /// Getter step for the stored comparison result.
    /// </summary>
    private static FormatComparisonResult GetComparison(ref int state, ref int exit, ref int reserved, ConnectionSquare connection)
    {
        exit = 0;
        return connection._comparison;
    }

    /// <summary>
    /// Getter step for _isBusy.
    /// </summary>
    private static bool GetIsBusy(ref int state, ref int exit, ref int reserved, ConnectionSquare connection)
    {
        exit = 0;
        return connection._isBusy;
    }

    /// <summary>
    /// Reads the field directly.
    /// </summary>
    private static bool GetIsExpandedVertically(ref int state, ref int exit, ref int reserved, ConnectionSquare connection)
    {
        exit = 0;
        return connection._isExpandedVertically;
    }

    /// <summary>
    /// Unlike GetIsExpandedVertically, goes through the IsExpandedVertically property rather than
    /// the field.
    /// </summary>
    private static bool ReadIsExpandedVertically(ref int state, ref int exit, ref int reserved, ConnectionSquare connection)
    {
        bool result = connection.IsExpandedVertically;
        exit = 0;
        return result;
    }

    /// <summary>
    /// Getter step for the cell's own hover flag.
    /// </summary>
    private static bool GetIsPointerOver(ref int state, ref int exit, ref int reserved, ConnectionSquare connection)
    {
        exit = 0;
        return connection._isPointerOver;
    }

    /// <summary>
    /// Getter step for the group hover flag, the one field SetGroupPointerOver writes.
    /// </summary>
    private static bool GetIsGroupPointerOver(ref int state, ref int exit, ref int reserved, ConnectionSquare connection)
    {
        exit = 0;
        return connection._isGroupPointerOver;
    }

    /// <summary>
    /// Getter step for the row index used for layout and output stream lookup.
    /// </summary>
    private static int GetLocalVerticalIndex(ref int state, ref int exit, ref int reserved, ConnectionSquare connection)
    {
        exit = 0;
        return connection._localVerticalIndex;
    }

    /// <summary>
    /// Getter step for the column index used for layout and listener stream lookup.
    /// </summary>
    private static int GetLocalHorizontalIndex(ref int state, ref int exit, ref int reserved, ConnectionSquare connection)
    {
        exit = 0;
        return connection._localHorizontalIndex;
    }
}
