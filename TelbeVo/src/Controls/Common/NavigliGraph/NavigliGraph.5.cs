/*
 * Each static method here performs one step of a larger operation on the graph control and its
 * port store, such as a pointer press, move or release, a key press, a property change, building a
 * connection line, or validating a dragged connection. Values that later steps need are carried in
 * the ref parameters. Each step either writes next to pick the following step or writes exit,
 * sometimes together with resume, to leave the sequence. Branching steps turn one condition into a
 * step number with the pattern (condition ? 0 : 1) * k + base. The true case therefore lands on
 * base and the false case on base + k. RegisterProperties creates every static property field that
 * the accessor steps read, so it must run before any of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;

namespace TelbeVo.Controls.Common.NavigliGraph
{
    public partial class NavigliGraph : ContentControl
    {
        /// <summary>
        /// Stores ports data.
        /// </summary>
        private partial class PortDataSet
        {
            /// <summary>
            /// Input port entries keyed by object; EnumerateInputPorts walks only the values, so
            /// the keys matter only for lookups made elsewhere.
            /// </summary>
            private readonly Dictionary<object, PortData> _inputPortDataDictionary = new();
            /// <summary>
            /// Output port entries with the same key-to-PortData shape;
            /// EnumerateMatchingOutputPorts filters these pairs by both key and value through the
            /// match predicate.
            /// </summary>
            private readonly Dictionary<object, PortData> _outputPortDataDictionary = new();
            private bool _portPositionChangedPending;
            private static nint[] _jumpTable;

            /// <summary>
            /// Leaves the lookup through exit rather than next, and sets resume to 86 so the
            /// sequence can pick up at that step afterwards; nothing else is touched.
            /// </summary>
            private static void ContinueAfterOutputLookup(ref int next, ref int exit, ref int resume, Exception exception, ref OutputPortMatch match, ref bool? firstFlag, ref bool? secondFlag, ref Func<KeyValuePair<object, PortData>, bool> predicate, ref IEnumerator<KeyValuePair<object, PortData>> enumerator, ref KeyValuePair<object, PortData> current, ref object currentKey, ref PortData currentPortData, ref object firstContext, ref object secondContext, PortData portData, object firstContextArg, object secondContextArg, PortDataSet set)
            {
                exit = 4;
                resume = 86;
            }

            /// <summary>
            /// Clears both flags in one chained assignment, so temp is always null here and the
            /// computed step is always 1 * 2 + 75 = 77; the non-null branch (75) cannot be reached
            /// from this step.
            /// </summary>
            private static void ResetLookupFlags(ref int next, ref int exit, ref int resume, Exception exception, ref OutputPortMatch match, ref bool? firstFlag, ref bool? secondFlag, ref Func<KeyValuePair<object, PortData>, bool> predicate, ref IEnumerator<KeyValuePair<object, PortData>> enumerator, ref KeyValuePair<object, PortData> current, ref object currentKey, ref PortData currentPortData, ref object firstContext, ref object secondContext, PortData portData, object firstContextArg, object secondContextArg, PortDataSet set)
            {
                bool? temp = secondFlag = firstFlag = null;
                next = (temp != null ? 0 : 1) * 2 + 75;
            }

            /// <summary>
            /// Builds a lazy filter over the output port pairs; no pair is tested until the
            /// enumerator is advanced by a later step, which also owns disposing it.
            /// </summary>
            private static void EnumerateMatchingOutputPorts(ref int next, ref int exit, ref int resume, Exception exception, ref OutputPortMatch match, ref bool? firstFlag, ref bool? secondFlag, ref Func<KeyValuePair<object, PortData>, bool> predicate, ref IEnumerator<KeyValuePair<object, PortData>> enumerator, ref KeyValuePair<object, PortData> current, ref object currentKey, ref PortData currentPortData, ref object firstContext, ref object secondContext, PortData portData, object firstContextArg, object secondContextArg, PortDataSet set)
            {
                var outputPorts = set._outputPortDataDictionary;
                var cachedPredicate = match.CachedPredicate;

                // Creates the method-group delegate over match.IsMatch once and stores it on the
                // match, so later lookups with the same match object reuse one delegate instead of
                // allocating a new one each time.
                if (cachedPredicate == null)
                {
                    predicate = match.IsMatch;
                    match.CachedPredicate = predicate;
                    cachedPredicate = predicate;
                }

                // Where returns a deferred sequence, so output ports added or removed before the
                // enumeration starts are still seen; changing the dictionary during enumeration
                // would make MoveNext throw.
                enumerator = outputPorts.Where(cachedPredicate).GetEnumerator();
                next = 90;
            }

            private static void CheckControlDataContext(ref int next, ref int exit, ref int resume, ref object? dataContext, ref NavigliGraph graph, ref PortData portData, Control control)
            {
                // The control's DataContext is copied into the ref slot so later steps can use it
                // without reading the property again.
                dataContext = control.DataContext;
                // A non-null DataContext goes to step 17 and a null one to step 21, because the
                // multiplier is 4.
                next = (dataContext != null ? 0 : 1) * 4 + 17;
            }

            private static void ContinueGeometryUpdate(ref int next, ref int exit, ref int resume, Exception exception, ref IEnumerator<PortData> enumerator, PortDataSet set, bool value)
            {
                // Does nothing except move to step 46; the exception and value arguments are
                // ignored.
                next = 46;
            }

            private static void CheckFirstContext(ref int next, ref int exit, ref int resume, Exception exception, ref OutputPortMatch match, ref bool? firstFlag, ref bool? secondFlag, ref Func<KeyValuePair<object, PortData>, bool> predicate, ref IEnumerator<KeyValuePair<object, PortData>> enumerator, ref KeyValuePair<object, PortData> current, ref object currentKey, ref PortData currentPortData, ref object firstContext, ref object secondContext, PortData portData, object firstContextArg, object secondContextArg, PortDataSet set)
            {
                // Only tests the incoming first context argument, not the ref copy: non-null goes
                // to 87 and null goes to 88.
                next = (firstContextArg != null ? 0 : 1) * 1 + 87;
            }
        }

        /// <summary>
        /// Gives the static step methods a way to call the ContentControl base handler, which they
        /// cannot reach with base themselves.
        /// </summary>
        private void OnPointerMovedBase(PointerEventArgs args)
        {
            base.OnPointerMoved(args);
        }

        /// <summary>
        /// Assigns every static property field the other steps read and write, so no accessor such
        /// as GetIsInputPortCore or SetIsOutputPortEnabledCore can run before this completes.
        /// </summary>
        private static void RegisterProperties(ref int next, ref int exit, ref int resume, ref bool? notifyDefault)
        {
            // The two enabled flags default to true, so a control is treated as an enabled port
            // until this is explicitly set to false.
            IsOutputPortEnabledProperty =
                AvaloniaProperty.RegisterAttached<NavigliGraph, Control, bool>("IsOutputPortEnabled", true);
            IsInputPortEnabledProperty =
                AvaloniaProperty.RegisterAttached<NavigliGraph, Control, bool>("IsInputPortEnabled", true);
            // The port role flags default to false, so a control becomes an input or output port
            // only once the attached value is set to true.
            IsOutputPortProperty =
                AvaloniaProperty.RegisterAttached<NavigliGraph, Control, bool>("IsOutputPort", false);
            IsInputPortProperty =
                AvaloniaProperty.RegisterAttached<NavigliGraph, Control, bool>("IsInputPort", false);
            DisableGraphInteractionProperty =
                AvaloniaProperty.Register<NavigliGraph, bool>(nameof(DisableGraphInteraction), false);
            ContentZIndexProperty =
                AvaloniaProperty.Register<NavigliGraph, int>(nameof(ContentZIndex), defaultValue: 0);
            HideConnectionsProperty =
                AvaloniaProperty.Register<NavigliGraph, bool>(nameof(HideConnections), false);
            // Direct properties keep their value in the graph's own CLR members through these
            // getter and setter lambdas rather than in the Avalonia value store.
            UseManualValidationForConnectionInputsProperty =
                AvaloniaProperty.RegisterDirect<NavigliGraph, bool>(
                    nameof(UseManualValidationForConnectionInputs),
                    o => o.UseManualValidationForConnectionInputs,
                    (o, v) => o.UseManualValidationForConnectionInputs = v);
            PreventSubmitForInvalidConnectionsProperty =
                AvaloniaProperty.RegisterDirect<NavigliGraph, bool>(
                    nameof(PreventSubmitForInvalidConnections),
                    o => o.PreventSubmitForInvalidConnections,
                    (o, v) => o.PreventSubmitForInvalidConnections = v,
                    false);
            ValidConnectionPredicateProperty =
                AvaloniaProperty.RegisterDirect<NavigliGraph, Func<object, object, bool>?>(
                    nameof(ValidConnectionPredicate),
                    o => o.ValidConnectionPredicate,
                    (o, v) => o.ValidConnectionPredicate = v);
            // Registered OneWayToSource, so a binding only pushes the graph's current dragged
            // context out to the bound source and never writes back into it.
            DraggedSourceContextProperty =
                AvaloniaProperty.RegisterDirect<NavigliGraph, object?>(
                    nameof(DraggedSourceContext),
                    o => o.DraggedSourceContext,
                    (o, v) => o.DraggedSourceContext = v,
                    null,
                    BindingMode.OneWayToSource);
            // A dragged port starts on the left mouse button unless DraggingButton is changed.
            DraggingButtonProperty =
                AvaloniaProperty.RegisterDirect<NavigliGraph, DraggingButton>(
                    nameof(DraggingButton),
                    o => o.DraggingButton,
                    (o, v) => o.DraggingButton = v,
                    DraggingButton.LeftMouseButton);
            // The strategy starts as Relaxed; CheckMixedStrategyOnRelease branches on whether it
            // is Mixed.
            DraggingStrategyProperty =
                AvaloniaProperty.RegisterDirect<NavigliGraph, DraggingStrategy>(
                    nameof(DraggingStrategy),
                    o => o.DraggingStrategy,
                    (o, v) => o.DraggingStrategy = v,
                    DraggingStrategy.Relaxed);
            DragSubmittedCommandProperty =
                AvaloniaProperty.RegisterDirect<NavigliGraph, ICommand?>(
                    nameof(DragSubmittedCommand),
                    o => o.DragSubmittedCommand,
                    (o, v) => o.DragSubmittedCommand = v);
            DragStartedCommandProperty =
                AvaloniaProperty.RegisterDirect<NavigliGraph, ICommand?>(
                    nameof(DragStartedCommand),
                    o => o.DragStartedCommand,
                    (o, v) => o.DragStartedCommand = v);
            ConnectionTemplateProperty =
                AvaloniaProperty.RegisterDirect<NavigliGraph, IDataTemplate?>(
                    nameof(ConnectionTemplate),
                    o => o.ConnectionTemplate,
                    (o, v) => o.ConnectionTemplate = v);
            PendingLineTemplateProperty =
                AvaloniaProperty.RegisterDirect<NavigliGraph, IDataTemplate?>(
                    nameof(PendingLineTemplate),
                    o => o.PendingLineTemplate,
                    (o, v) => o.PendingLineTemplate = v);
            // The default is an empty sequence rather than null, so code that reads Connections
            // before any value is set can enumerate it without a null check.
            ConnectionsProperty =
                AvaloniaProperty.RegisterDirect<NavigliGraph, IEnumerable>(
                    nameof(Connections),
                    o => o.Connections,
                    (o, v) => o.Connections = v,
                    Enumerable.Empty<object>());
            // The ref slot is set to null before each registration and passed as the default, so
            // both notify properties start unset (null) rather than true or false.
            notifyDefault = null;
            NotifyIsSelectedProperty =
                AvaloniaProperty.RegisterAttached<NavigliGraph, Control, bool?>("NotifyIsSelected", notifyDefault);
            notifyDefault = null;
            NotifyIsPointerOverProperty =
                AvaloniaProperty.RegisterAttached<NavigliGraph, Control, bool?>("NotifyIsPointerOver", notifyDefault);
            // No default is given, so a control reports a null parent graph until the value is
            // assigned.
            ParentGraphProperty = AvaloniaProperty.RegisterAttached<NavigliGraph, Control, NavigliGraph?>("ParentGraph");
            exit = 0;
        }

        private static ConnectionLine? BuildConnectionFromTemplate(ref int next, ref int exit, ref int resume, ref ConnectionLine? line, NavigliGraph graph, object? item)
        {
            // ConnectionTemplate may be null or may build something that is not a ConnectionLine;
            // both cases leave null because of the ?. call and the as cast.
            ConnectionLine? createdLine = graph.ConnectionTemplate?.Build(item) as ConnectionLine;
            line = createdLine;
            // The built line is handed back through the ref parameter, and the return value is
            // always default: a line goes to step 279 and null to step 280.
            next = (line != null ? 0 : 1) * 1 + 279;
            return default;
        }

        private static void CheckPerformingClickArgs(ref int next, ref int exit, ref int resume, ref PortData portData, ref bool? firstFlag, ref bool? secondFlag, NavigliGraph graph, PointerEventArgs args)
        {
            // A click argument already in progress goes to step 105; none goes to step 112.
            next = (graph._performingClickArgs != null ? 0 : 1) * 7 + 105;
        }

        private static void CheckCanvasOnPropertyChanged(ref int next, ref int exit, ref int resume, ref ConnectionsSubscription subscription, ref INotifyCollectionChanged? oldCollection, ref INotifyCollectionChanged? newCollection, AvaloniaPropertyChangedEventArgs e, NavigliGraph graph)
        {
            // A present canvas goes to step 71 and a missing one to step 72.
            next = (graph._canvas != null ? 0 : 1) * 1 + 71;
        }

        private static void CheckPendingLineOnKey(ref int next, ref int exit, ref int resume, NavigliGraph graph, KeyEventArgs e)
        {
            // While a pending line exists the key step goes to 116, and otherwise it goes to 117.
            next = (graph._pendingLine != null ? 0 : 1) * 1 + 116;
        }

        private static void SetIsInputPortEnabledCore(ref int next, ref int exit, ref int resume, Control control, bool value)
        {
            control.SetValue(IsInputPortEnabledProperty, value);
            exit = 0;
        }

        /// <summary>
        /// Ends the sequence with no line; callers get null through the return value, not through
        /// the ref line.
        /// </summary>
        private static ConnectionLine? CreateConnectionWithoutResult(ref int next, ref int exit, ref int resume, ref ConnectionLine? line, ref PortData? startPortData, ref PortData? endPortData, ref Point? startPoint, ref Point? endPoint, ref ContentPresenter? presenter, ref Control? container, NavigliGraph graph, object item, bool useContainers)
        {
            exit = 0;
            return null;
        }

        /// <summary>
        /// Adds the pending line before checking the command, so the line exists even when no
        /// command is bound. If DragStartedCommand is null, the step jumps to 112 and skips the
        /// pressed/hovered marking and the end-point update below.
        /// </summary>
        private static void BeginDragFromPort(ref int next, ref int exit, ref int resume, ref PortData portData, ref bool? firstFlag, ref bool? secondFlag, NavigliGraph graph, PointerEventArgs args)
        {
            graph.AddOrReplacePendingLine(portData);
            if (graph.DragStartedCommand != null)
            {
                // The command parameter is the DataContext of the port's control, not the PortData
                // itself.
                graph.DragStartedCommand.Execute(portData.PortControl.DataContext);
            }
            else
            {
                next = 112;
                return;
            }

            // Looks up the port under the pointer again from the event args and marks it pressed
            // and hovered.
            graph.SetPressedHoveredStateOnPort(graph._portDataSet.FindInvokedPortData(graph, args), true);
            if (graph._pendingLine != null)
            {
                // The end point is taken relative to _canvas, so the line's geometry and the
                // pointer share the canvas coordinate space.
                graph._pendingLine.UpdateGeometryEndPoint(args.GetPosition(graph._canvas));
            }

            exit = 0;
        }

        /// <summary>
        /// Removes the pending line and ends the sequence; the enumerator, disposable and
        /// pressedOnly arguments are not used here.
        /// </summary>
        private static void RemovePendingLineOnCancel(ref int next, ref int exit, ref int resume, Exception exception, ref IEnumerator enumerator, ref object? current, ref IDisposable? disposable, NavigliGraph graph, bool pressedOnly)
        {
            graph.RemovePendingLine();
            exit = 0;
        }

        private static void SkipNextUpdate(ref int next, ref int exit, ref int resume, Exception exception, ref List<ConnectionLine> connectionsToSubmit, ref List<object> sourceContexts, ref IEnumerable<ConnectionLine> lines, ref IEnumerator<ConnectionLine> linesEnumerator, ref ConnectionLine? line, ref List<object>.Enumerator contextEnumerator, ref object? context, ref HashSet<ConnectionLine>.Enumerator lineSetEnumerator, ref ConnectionLine currentLine, NavigliGraph graph, bool pressedOnly)
        {
            // Sets the flag on the graph and ends the sequence without submitting anything from
            // the collected lists.
            graph._skipNextUpdate = true;
            exit = 0;
        }

        private static void FinishSubmit(ref int next, ref int exit, ref int resume, Exception exception, ref List<ConnectionLine> connectionsToSubmit, ref List<object> sourceContexts, ref IEnumerable<ConnectionLine> lines, ref IEnumerator<ConnectionLine> linesEnumerator, ref ConnectionLine? line, ref List<object>.Enumerator contextEnumerator, ref object? context, ref HashSet<ConnectionLine>.Enumerator lineSetEnumerator, ref ConnectionLine currentLine, NavigliGraph graph, bool pressedOnly)
        {
            exit = 0;
        }

        /// <summary>
        /// Ends with no pending line created; the ref line is left unchanged.
        /// </summary>
        private static ConnectionLine? CreatePendingLineWithoutResult(ref int next, ref int exit, ref int resume, ref Point? position, ref ConnectionLine? line, PortData portData, NavigliGraph graph)
        {
            exit = 0;
            return null;
        }

        private static void DisposeSourceEnumerator(ref int next, ref int exit, ref int resume, Exception exception, ref HashSet<object> visitedSources, ref IEnumerator<object> sourceEnumerator, ref object source, ref HashSet<object> visitedTargets, ref IEnumerator<ConnectionLine> targetEnumerator, ref ConnectionLine target, ref List<ConnectionLine> lines, ref List<object> contexts, IEnumerable sources, IEnumerable<ConnectionLine> targets)
        {
            // The null-forgiving operator means this step relies on an earlier step having
            // assigned the source enumerator.
            sourceEnumerator!.Dispose();
            // Leaves through exit 4 with resume unchanged, after the enumerator has been disposed.
            exit = 4;
        }

        private static void ContinueAfterSourceEnumeration(ref int next, ref int exit, ref int resume, Exception exception, ref HashSet<object> visitedSources, ref IEnumerator<object> sourceEnumerator, ref object source, ref HashSet<object> visitedTargets, ref IEnumerator<ConnectionLine> targetEnumerator, ref ConnectionLine target, ref List<ConnectionLine> lines, ref List<object> contexts, IEnumerable sources, IEnumerable<ConnectionLine> targets)
        {
            // Leaves through exit 5 and sets resume to 302 for the step that continues after the
            // source walk.
            exit = 5;
            resume = 302;
        }

        private static bool GetIsInputPortCore(ref int next, ref int exit, ref int resume, Control context)
        {
            // Reads the attached input-port flag from the given control, which falls back to false
            // when it is unset.
            bool temp = context.GetValue(IsInputPortProperty);
            exit = 0;
            return temp;
        }

        private static void CheckPendingLineForLayout(ref int next, ref int exit, ref int resume, ref int? oldIndex, ref int? newIndex, ref int index, ref bool firstFlag, ref bool secondFlag, NavigliGraph graph)
        {
            // With a pending line this goes to step 126, and without one to step 128.
            next = (graph._pendingLine != null ? 0 : 1) * 2 + 126;
        }

        private static bool CheckDraggedSourceContextForValidation(ref int next, ref int exit, ref int resume, NavigliGraph graph, PortData? inputPortData)
        {
            // A non-null dragged source context continues at step 246 and a null one at step 247.
            // The bool returned here is always default, so the real answer comes from a later step
            // such as ReturnValid.
            next = (graph.DraggedSourceContext != null ? 0 : 1) * 1 + 246;
            return default;
        }

        private static void ReadOutputPortEnabledOnPress(ref int next, ref int exit, ref int resume, ref PointerPointProperties properties, ref PortData portData, ref bool? isInputPortEnabled, ref bool? isOutputPortEnabled, NavigliGraph graph, PointerPressedEventArgs args)
        {
            // PortData's value is copied into the ref slot before testing it: non-null goes to
            // step 86 and null goes to step 88.
            bool? enabled = isOutputPortEnabled = portData.IsOutputPortEnabled;
            next = (enabled != null ? 0 : 1) * 2 + 86;
        }

        private static void ContinueAfterSubmit(ref int next, ref int exit, ref int resume, Exception exception, ref List<ConnectionLine> connectionsToSubmit, ref List<object> sourceContexts, ref IEnumerable<ConnectionLine> lines, ref IEnumerator<ConnectionLine> linesEnumerator, ref ConnectionLine? line, ref List<object>.Enumerator contextEnumerator, ref object? context, ref HashSet<ConnectionLine>.Enumerator lineSetEnumerator, ref ConnectionLine currentLine, NavigliGraph graph, bool pressedOnly)
        {
            // Leaves through exit 4 without touching resume or the collected lines.
            exit = 4;
        }

        private static void FinishPropertyChanged(ref int next, ref int exit, ref int resume, ref ConnectionsSubscription subscription, ref INotifyCollectionChanged? oldCollection, ref INotifyCollectionChanged? newCollection, AvaloniaPropertyChangedEventArgs e, NavigliGraph sender)
        {
            exit = 0;
        }

        private static ConnectionLine? CreateConnectionWithoutPorts(ref int next, ref int exit, ref int resume, ref ConnectionLine? line, ref PortData? startPortData, ref PortData? endPortData, ref Point? startPoint, ref Point? endPoint, ref ContentPresenter? presenter, ref Control? container, NavigliGraph graph, object item, bool useContainers)
        {
            exit = 0;
            return null;
        }

        private static ConnectionLine? ReturnCreatedConnection(ref int next, ref int exit, ref int resume, ref ConnectionLine? createdLine, ref PortData? startPortData, ref PortData? endPortData, ref Point? startPoint, ref Point? endPoint, ref ContentPresenter? presenter, ref Control? container, NavigliGraph graph, object item, bool useContainers)
        {
            // Passes the line built in an earlier step out as the final return value; if that step
            // produced nothing, null is returned.
            ConnectionLine? line = createdLine;
            exit = 0;
            return line;
        }

        private static void HandlePointerMovedBase(ref int next, ref int exit, ref int resume, ref PortData portData, ref bool? firstFlag, ref bool? secondFlag, NavigliGraph graph, PointerEventArgs args)
        {
            // The base handler runs before the click check, so base pointer handling happens
            // whether or not a click is in progress. A click in progress then goes to 101 and
            // otherwise to 102.
            graph.OnPointerMovedBase(args);
            next = (graph._isPerfomingClick ? 0 : 1) * 1 + 101;
        }

        private static void CheckHoldingClickOnRelease(ref int next, ref int exit, ref int resume, NavigliGraph graph, PointerReleasedEventArgs e)
        {
            // Holding a click goes to step 97 and otherwise to step 98.
            next = (graph._isHoldingClick ? 0 : 1) * 1 + 97;
        }

        private static void CheckMixedStrategyOnRelease(ref int next, ref int exit, ref int resume, NavigliGraph graph, PointerReleasedEventArgs e)
        {
            // Mixed gives (1 - 1) * -1 * 3 + 96 = 96; any other strategy gives (0 - 1) * -1 * 3 +
            // 96 = 99.
            next = ((graph.DraggingStrategy == DraggingStrategy.Mixed ? 1 : 0) + -1) * -1 * 3 + 96;
        }

        private static bool? GetNotifyIsPointerOverCore(ref int next, ref int exit, ref int resume, Control control)
        {
            // The property is nullable, so null means the notification was never set on this
            // control, which differs from an explicit false.
            bool? retVal = control.GetValue(NotifyIsPointerOverProperty);
            exit = 0;
            return retVal;
        }

        private static bool ReturnValid(ref int next, ref int exit, ref int resume, NavigliGraph graph, PortData? inputPortData)
        {
            // Reached when no rule rejected the connection, and always reports it as valid.
            bool isValid = true;
            exit = 0;
            return isValid;
        }

        private static bool CheckPreventSubmit(ref int next, ref int exit, ref int resume, NavigliGraph graph, PortData? inputPortData)
        {
            // When invalid connections are blocked the sequence goes to step 249, and otherwise to
            // step 250.
            next = (graph.PreventSubmitForInvalidConnections ? 0 : 1) * 1 + 249;
            return default;
        }

        private static bool GetHideConnectionsCore(ref int next, ref int exit, ref int resume, NavigliGraph graph)
        {
            // Read from the Avalonia value store because HideConnections is a styled property and
            // not a direct one.
            bool temp = graph.GetValue(HideConnectionsProperty);
            exit = 0;
            return temp;
        }

        private static bool CheckCanvasMissing(ref int next, ref int exit, ref int resume, NavigliGraph graph)
        {
            // This branch is inverted relative to the others: a missing canvas goes to step 221
            // and a present one to step 222.
            next = (graph._canvas == null ? 0 : 1) * 1 + 221;
            return default;
        }

        private static bool GetPreventSubmitForInvalidConnectionsCore(ref int next, ref int exit, ref int resume, NavigliGraph graph)
        {
            // Reads the backing field directly, matching the getter that the direct property
            // registration uses.
            bool temp = graph._preventSubmitForInvalidConnections;
            exit = 0;
            return temp;
        }

        private static DraggingButton GetDraggingButtonCore(ref int next, ref int exit, ref int resume, NavigliGraph graph)
        {
            DraggingButton temp = graph._draggingButton;
            exit = 0;
            return temp;
        }

        private static void EnumerateInputPorts(ref int next, ref int exit, ref int resume, Exception exception, ref IEnumerator<PortData> inputPortEnumerator, ref PortData? inputPortData, ref bool? isValid, NavigliGraph graph)
        {
            // Walks only the PortData values of the input dictionary; a later step starting at 49
            // advances and must dispose this enumerator.
            var enumerator = graph._portDataSet.InputPortDataDictionary.Values.GetEnumerator();
            inputPortEnumerator = enumerator;
            next = 49;
        }

        private static void FinishReleaseOnPort(ref int next, ref int exit, ref int resume, ref PortData portData, NavigliGraph graph, PointerReleasedEventArgs args)
        {
            exit = 0;
        }

        private static void FinishRelease(ref int next, ref int exit, ref int resume, NavigliGraph graph, PointerReleasedEventArgs e)
        {
            exit = 0;
        }

        private static void SetIsOutputPortEnabledCore(ref int next, ref int exit, ref int resume, Control control, bool value)
        {
            control.SetValue(IsOutputPortEnabledProperty, value);
            exit = 0;
        }

        private static ConnectionLine? CheckAttachedPortsForLine(ref int next, ref int exit, ref int resume, ref ConnectionLine? line, ref PortData? startPortData, ref PortData? endPortData, ref Point? startPoint, ref Point? endPoint, ref ContentPresenter? presenter, ref Control? container, NavigliGraph graph, object item, bool useContainers)
        {
            // The lookup fills both ends through out parameters, and the mapping is inverted: when
            // both ports are found the step is 255, and otherwise it is 254.
            next = (graph._portDataSet.TryGetAttachedPortsForLine(line, out startPortData, out endPortData) ? 1 : 0) * 1 + 254;
            return default;
        }

        private static bool CheckInputPortDataMissing(ref int next, ref int exit, ref int resume, NavigliGraph graph, PortData? inputPortData)
        {
            // A missing input port goes to step 247 and a present one to step 248.
            next = (inputPortData == null ? 0 : 1) * 1 + 247;
            return default;
        }

        private static void ResetPortFlags(ref int next, ref int exit, ref int resume, ref PortData portData, ref bool? firstFlag, ref bool? secondFlag, NavigliGraph graph, PointerEventArgs args)
        {
            // Both flags are cleared, so temp is always null and the next step is always 3 + 109 =
            // 112.
            bool? temp = secondFlag = firstFlag = null;
            next = (temp != null ? 0 : 1) * 3 + 109;
        }

        private static void CheckReleasedOnOutputPort(ref int next, ref int exit, ref int resume, ref PortData portData, NavigliGraph graph, PointerReleasedEventArgs args)
        {
            // Releasing on an output port goes to step 142; on any other port the step becomes 7 +
            // 142 = 149.
            next = (!portData.IsOutputPort ? 1 : 0) * 7 + 142;
        }

        private static void CheckDraggedSourceContextOnMove(ref int next, ref int exit, ref int resume, ref PortData portData, ref bool? firstFlag, ref bool? secondFlag, NavigliGraph graph, PointerEventArgs args)
        {
            // This branch is also inverted: a non-null dragged context gives 6 + 106 = 112 and a
            // null one gives 106.
            next = (graph.DraggedSourceContext != null ? 1 : 0) * 6 + 106;
        }
    }
}
