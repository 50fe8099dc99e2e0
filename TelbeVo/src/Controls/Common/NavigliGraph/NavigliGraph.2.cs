/*
 * Holds the steps of NavigliGraph's pointer handling, connection-line bookkeeping and a few
 * property accessors, each taking its shared state by ref. Most steps are static, but
 * BasePointerPressedStep is an instance method so it can reach base.OnPointerPressed. A step
 * either writes next to pick the following step, usually from a single condition, or writes exit
 * to end the sequence, sometimes returning a value as well. Drag steps toggle the ":isDragging"
 * pseudo-class, notify every port, and clear _pendingLine and DraggedSourceContext when the drag
 * ends. Removal steps update _connectionLines and the ports' connected-line lists, and one of them
 * also updates the canvas. Enumeration steps keep their enumerators in ref variables so that one
 * loop can span several steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Avalonia.Controls.Presenters;

namespace TelbeVo.Controls.Common.NavigliGraph
{
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Input;
    using Avalonia.Threading;
    using System.Collections.Specialized;

    public partial class NavigliGraph : ContentControl
    {
        private static NavigliGraph? GetParentGraphStep(ref int next, ref int exit, ref int resume, Control control)
        {
            // Reads the attached ParentGraphProperty from the given control and returns it, ending
            // the sequence with exit 0.
            var parent = control.GetValue(ParentGraphProperty);
            exit = 0;
            return parent;
        }

        private static void SelectPressedButtonBranch(ref int next, ref int exit, ref int resume, ref PointerPointProperties properties, ref PortData? invoker,
            ref bool? isOutput, ref bool? isSelected, NavigliGraph graph, PointerPressedEventArgs e)
        {
            // Only RightMouseButton leads to step 80. Every other DraggingButton value, including
            // LeftMouseButton, falls through to step 82.
            next = graph.DraggingButton == DraggingButton.RightMouseButton ? 80 : 82;
        }

        private static ConnectionLine? ReturnLineStep(ref int next, ref int exit, ref int resume, ref ConnectionLine? line, NavigliGraph graph, object? context)
        {
            // Hands back whatever line the earlier steps left in the ref slot, unchanged, and ends
            // with exit 0.
            var value = line;
            exit = 0;
            return value;
        }

        private static void CompleteDispatchStep(ref int next, ref int exit, ref int resume, ref DispatchClosure closure, ref DispatcherPriority priority, NavigliGraph graph, bool isEnabled)
        {
            // Nothing is left to do for the dispatch, so it only ends the sequence.
            exit = 0;
        }

        private static void PropertyChangedRemovePendingLineStep(ref int next, ref int exit, ref int resume, ref PropertyChangedClosure closure,
            ref INotifyCollectionChanged? oldCollection, ref INotifyCollectionChanged? newCollection, AvaloniaPropertyChangedEventArgs change, NavigliGraph graph)
        {
            // The pending line is removed before branching, so an unfinished drag line never
            // outlives the property change. The branch reads the property from closure.change and
            // tests whether it is HideConnections.
            graph.RemovePendingLine();
            next = closure.change.Property == HideConnectionsProperty ? 70 : 72;
        }

        private static bool EndDraggingStep(ref int next, ref int exit, ref int resume, ref bool? isSelected, ref bool? result, NavigliGraph graph)
        {
            // Always returns false, whatever result holds. EndDraggingWithResultStep is the
            // variant that passes the result on.
            var handled = false;
            graph.PseudoClasses.Set(":isDragging", false);
            // ToList takes a snapshot of the ports before ForEach runs, so each port is told it is
            // no longer a drop target and loses its pointer-over state.
            graph._portDataSet.GetAllPorts().ToList().ForEach(x => x.NotifyIsNotDropTargetAndClearPointerOver());
            // This has to run before _pendingLine is cleared below, because the output port is
            // looked up through that line. The null-conditionals skip the call when no port or no
            // container is found.
            graph._portDataSet.FindOutputPortDataForPendingLine(graph._pendingLine)
                ?.PortContainer?.SetIsDraggingSource(false);
            graph._pendingLine = null;
            graph.DraggedSourceContext = null;
            // Runs after DraggedSourceContext is reset, so input validation sees a graph with no
            // drag in progress.
            graph.ValidateConnectionInputs();
            exit = 0;
            return handled;
        }

        private static void CheckObjectEnumeratorStep(ref int next, ref int exit, ref int resume, Exception? exception, ref HashSet<object>? existingIds, ref IEnumerator<object>? enumerator,
            ref object? current, ref HashSet<object> ids, ref IEnumerator<ConnectionLine> lineEnumerator, ref ConnectionLine? line, ref List<ConnectionLine?> lines, ref List<object> idList,
            IEnumerable source, IEnumerable<ConnectionLine> existingLines)
        {
            // Steps to 291 when an enumerator exists and to 292 when it is null.
            next = enumerator != null ? 291 : 292;
        }

        private static void CheckIsOutputFlagStep(ref int next, ref int exit, ref int resume, ref PortData? port, ref bool? isSelected, ref bool? isOutput, NavigliGraph graph, PointerEventArgs e)
        {
            // GetValueOrDefault turns a null isOutput into false, so both null and false take step
            // 112.
            next = isOutput.GetValueOrDefault() ? 110 : 112;
        }

        private static void CheckPendingLineStep(ref int next, ref int exit, ref int resume, Exception? exception, ref IEnumerator? enumerator, ref object? current,
            ref IDisposable? disposable, NavigliGraph graph, bool force)
        {
            // Steps to 216 when a pending line exists and to 219 when there is none.
            next = graph._pendingLine != null ? 216 : 219;
        }

        private static void LeavePortEnumerationStep(ref int next, ref int exit, ref int resume, Exception? exception, ref IEnumerator<PortData>? enumerator, ref PortData? port,
            ref bool? flag, NavigliGraph graph)
        {
            // Unlike most steps, this one leaves with exit 4 and writes 58 into resume instead of
            // choosing next.
            exit = 4;
            resume = 58;
        }

        private static ConnectionLine? BuildLineFromTemplateStep(ref int next, ref int exit, ref int resume, ref ConnectionLine? line, ref PortData outPortData, ref PortData inPortData,
            ref Point? outPoint, ref Point? inPoint, ref ContentPresenter? presenter, ref Control? content, NavigliGraph graph, object? context, bool center)
        {
            // content is cleared before the template is tried, so it holds no stale value. The
            // method returns default, and the built line comes back only through the ref
            // parameter.
            content = null;
            line = graph.BuildConnectionLineFromTemplate(context);
            // A null template result steps to 252, and a built line steps to 253.
            next = line == null ? 252 : 253;
            return default;
        }

        private static void CheckPressedStrategyStep(ref int next, ref int exit, ref int resume, NavigliGraph graph, PointerReleasedEventArgs e)
        {
            // Only DraggingStrategy.Pressed takes step 94. Every other strategy takes 95.
            next = graph.DraggingStrategy == DraggingStrategy.Pressed ? 94 : 95;
        }

        private static void SetNotifyIsSelectedStep(ref int next, ref int exit, ref int resume, Control control, bool? value)
        {
            // The attached value is a nullable bool, so null is stored as-is and does not count as
            // false.
            control.SetValue(NotifyIsSelectedProperty, value);
            exit = 0;
        }

        private static ConnectionLine InitializePendingLineGeometryStep(ref int next, ref int exit, ref int resume, ref Point? startPoint, ref ConnectionLine line, PortData outputPort, NavigliGraph graph)
        {
            // startPoint.Value throws InvalidOperationException when startPoint is null, so a
            // start point must exist. Start and end are set to the same point, giving a
            // zero-length line whose end is moved later as the pointer travels.
            line.CreateGeometry(startPoint.Value, startPoint.Value);
            var result = line;
            exit = 0;
            return result;
        }

        private static void CheckCanvasForRemovalStep(ref int next, ref int exit, ref int resume, ref ContentPresenter? presenter, NavigliGraph graph, ConnectionLine line)
        {
            // Branches on whether the graph has a canvas, which decides whether there is a
            // presenter to take off it.
            next = graph._canvas == null ? 232 : 233;
        }

        private static void FindPressedPortStep(ref int next, ref int exit, ref int resume, ref PointerPointProperties properties, ref PortData? invoker,
            ref bool? isOutput, ref bool? isSelected, NavigliGraph graph, PointerPressedEventArgs e)
        {
            // The port under the pointer is found from the press event itself. Steps to 84 when no
            // port is hit and to 85 when one is.
            invoker = graph._portDataSet.FindInvokedPortData(graph, e);
            next = invoker == null ? 84 : 85;
        }

        private static void EnqueueLineUpdateStep(ref int next, ref int exit, ref int resume, NavigliGraph graph)
        {
            // Passes false to EnqueueLineUpdate and ends the sequence.
            graph.EnqueueLineUpdate(false);
            exit = 0;
        }

        private static void CheckInputPointStep(ref int next, ref int exit, ref int resume, ref PortData output, ref PortData input, ref Point? outPoint, ref Point? inPoint,
            NavigliGraph graph, ConnectionLine line, bool center)
        {
            // Branches on whether the input port reported a center point.
            next = inPoint.HasValue ? 243 : 244;
        }

        private static void CheckHoldingClickStep(ref int next, ref int exit, ref int resume, ref PortData? port, ref bool? isSelected, ref bool? isOutput, NavigliGraph graph, PointerEventArgs e)
        {
            // Steps to 104 while a click is being held and to 113 otherwise.
            next = graph._isHoldingClick ? 104 : 113;
        }

        private static void EnumerateInputPortsStep(ref int next, ref int exit, ref int resume, Exception? exception, ref IEnumerator<PortData>? enumerator, NavigliGraph graph, PortData? port, bool flag)
        {
            // Enumerates only the input ports, through the values of InputPortDataDictionary, and
            // continues the loop at step 268.
            enumerator = graph._portDataSet.InputPortDataDictionary.Values.GetEnumerator();
            next = 268;
        }

        private static void AddExistingIdsStep(ref int next, ref int exit, ref int resume, Exception? exception, ref HashSet<object>? existingIds, ref IEnumerator<object>? enumerator,
            ref object? current, ref HashSet<object> ids, ref IEnumerator<ConnectionLine> lineEnumerator, ref ConnectionLine? line, ref List<ConnectionLine?> lines, ref List<object> idList,
            IEnumerable source, IEnumerable<ConnectionLine> existingLines)
        {
            // Copies every collected id into idList and ends the sequence.
            idList.AddRange(ids);
            exit = 0;
        }

        private static void SetDragSubmittedCommandStep(ref int next, ref int exit, ref int resume, NavigliGraph graph, ICommand? value)
        {
            // SetAndRaise writes the backing field and raises the property-changed notification
            // only when the new value differs from the stored one.
            graph.SetAndRaise(DragSubmittedCommandProperty, ref graph._dragSubmittedCommand, value);
            exit = 0;
        }

        private static bool IsValidConnectionTargetStep(ref int next, ref int exit, ref int resume, NavigliGraph graph, PortData port)
        {
            // With no predicate set, every port counts as a valid target. Otherwise the predicate
            // decides from the dragged source context and the port's own data context, for example
            // (sourceCtx, portCtx) gives predicate(sourceCtx, portCtx).
            var predicate = graph.ValidConnectionPredicate;
            if (predicate == null)
            {
                exit = 0;
                return true;
            }

            var result = predicate.Invoke(graph.DraggedSourceContext, port.PortDataContext);
            exit = 0;
            return result;
        }

        private static void CompleteConnectionEnumerationStep(ref int next, ref int exit, ref int resume, Exception? exception, ref IEnumerator? enumerator, ref object? current,
            ref IDisposable? disposable, NavigliGraph graph, bool force)
        {
            // Ends the connection enumeration sequence without doing anything more.
            exit = 0;
        }

        private static void ResetValidTargetStep(ref int next, ref int exit, ref int resume, Exception? exception, ref IEnumerator<PortData> enumerator, ref PortData port,
            ref bool? isValid, NavigliGraph graph)
        {
            // Clears the port's valid-target state by sending null, then advances the enumerator:
            // step 50 while ports remain, and step 54 when they run out.
            var current = port;
            isValid = null;
            current.NotifyIsValidTarget(isValid);
            next = enumerator.MoveNext() ? 50 : 54;
        }

        private static void FinishDrawLineStep(ref int next, ref int exit, ref int resume, ref PortData output, ref PortData input, ref Point? outPoint, ref Point? inPoint,
            NavigliGraph graph, ConnectionLine line, bool center)
        {
            exit = 0;
        }

        private static void CompareConnectionCountsStep(ref int next, ref int exit, ref int resume, ref int? noCount, ref int? sourceCount, ref int lineCount,
            ref bool isHidden, ref bool redraw, NavigliGraph graph)
        {
            // When Connections is not an IList, both counts become null. The lifted comparison
            // null > lineCount is then false, so the branch goes to 122. For example, a list of 5
            // items against 3 drawn lines goes to 121, while a plain enumerable always goes to
            // 122.
            var list = graph.Connections as IList;
            if (list == null)
            {
                noCount = null;
                sourceCount = noCount;
            }
            else
            {
                sourceCount = list.Count;
            }

            // _connectionLines.Count is the number of lines currently drawn, and it is compared
            // against the source count.
            lineCount = graph._connectionLines.Count;
            next = sourceCount > lineCount ? 121 : 122;
        }

        private static void RemoveLineWithPresenterStep(ref int next, ref int exit, ref int resume, ref ContentPresenter? presenter, NavigliGraph graph, ConnectionLine line)
        {
            // The null-forgiving operators need both the canvas and the presenter to be present.
            // Once the presenter is taken off the canvas, the line is also dropped from
            // _connectionLines.
            graph._canvas!.Children.Remove(presenter!);
            graph._connectionLines.Remove(line);
            var inputPort = graph._portDataSet.FindInputPortDataForLine(line);
            // If no input port owns the line, control jumps to step 236 and this step never
            // reaches the output port.
            if (inputPort == null)
            {
                next = 236;
                return;
            }

            // The line is detached from its input port first and then from its output port. A
            // missing output port simply ends the step.
            inputPort.RemoveConnectedLine(line);
            var outputPort = graph._portDataSet.FindOutputPortDataForLine(line);
            if (outputPort == null)
            {
                exit = 0;
                return;
            }

            outputPort.RemoveConnectedLine(line);
            exit = 0;
        }

        private static void SubscribeElementUnloadedStep(ref int next, ref int exit, ref int resume, ref ElementClosure closure, Control control, bool isEnabled)
        {
            // Subscribes the closure's OnUnloaded handler to the element's Unloaded event and
            // finishes.
            closure.element.Unloaded += closure.OnUnloaded;
            exit = 0;
        }

        private static void FinishDrawLineWithoutOutputStep(ref int next, ref int exit, ref int resume, ref PortData output, ref PortData input, ref Point? outPoint, ref Point? inPoint,
            NavigliGraph graph, ConnectionLine line, bool center)
        {
            // Ends the draw sequence on this branch without drawing anything more.
            exit = 0;
        }

        private static void DetachLineFromOutputPortStep(ref int next, ref int exit, ref int resume, ref ContentPresenter? presenter, NavigliGraph graph, ConnectionLine line)
        {
            // Detaches the line only from its output port. A missing port ends the step with
            // nothing changed.
            var outputPort = graph._portDataSet.FindOutputPortDataForLine(line);
            if (outputPort == null)
            {
                exit = 0;
                return;
            }

            outputPort.RemoveConnectedLine(line);
            exit = 0;
        }

        private static void ReadIsOutputPortStep(ref int next, ref int exit, ref int resume, ref PortData port, ref bool? isSelected, ref bool? isOutput, NavigliGraph graph, PointerEventArgs e)
        {
            // isOutput takes the port's IsOutputPort value. A null result goes to step 112, the
            // same target as false in CheckIsOutputFlagStep.
            isOutput = port.IsOutputPort;
            next = isOutput.HasValue ? 109 : 112;
        }

        private static void FinishDrawLineWithoutInputStep(ref int next, ref int exit, ref int resume, ref PortData output, ref PortData input, ref Point? outPoint, ref Point? inPoint,
            NavigliGraph graph, ConnectionLine line, bool center)
        {
            // Ends the draw sequence on this branch without drawing anything more.
            exit = 0;
        }

        private static void OnHideConnectionsChangedStep(ref int next, ref int exit, ref int resume, NavigliGraph graph, bool value)
        {
            // Redraws every line, passing the graph's current HideConnections value.
            graph.RedrawAllLines(graph.HideConnections);
            exit = 0;
        }

        private static void RestartConnectionEnumerationStep(ref int next, ref int exit, ref int resume, Exception? exception, ref IEnumerator? enumerator, ref object? current,
            ref IDisposable? disposable, NavigliGraph graph, bool force)
        {
            // Every existing line is removed before enumeration starts, so the lines are rebuilt
            // from the Connections source through its non-generic enumerator. The loop continues
            // at step 206.
            graph.RemoveAllLines();
            enumerator = graph.Connections.GetEnumerator();
            next = 206;
        }

        private static void CheckRedrawRequiredStep(ref int next, ref int exit, ref int resume, NavigliGraph graph, bool force)
        {
            // The non-short-circuit | evaluates both operands. A redraw is chosen (step 176) when
            // no lines exist yet or when force is set. Otherwise the step goes to 177.
            next = graph._connectionLines.Count == 0 | force ? 176 : 177;
        }

        private static void CheckReleasedOnInputPortStep(ref int next, ref int exit, ref int resume, ref PortData port, NavigliGraph graph, PointerReleasedEventArgs e)
        {
            // A release on an input port goes to step 145, and a release anywhere else goes to
            // 148.
            next = port.IsInputPort ? 145 : 148;
        }

        private static void OnLineAddedValidateStep(ref int next, ref int exit, ref int resume, NavigliGraph graph, ConnectionLine line)
        {
            // Re-validates connection inputs after a line is added, then ends the sequence.
            graph.ValidateConnectionInputs();
            exit = 0;
        }

        private static bool RejectConnectionTargetStep(ref int next, ref int exit, ref int resume, NavigliGraph graph, PortData port)
        {
            // This branch rejects the port outright and always returns false.
            var result = false;
            exit = 0;
            return result;
        }

        private static void AdvanceLineEnumerationStep(ref int next, ref int exit, ref int resume, Exception? exception, ref HashSet<object>? existingIds, ref IEnumerator<object>? enumerator,
            ref object? current, ref HashSet<object> ids, ref IEnumerator<ConnectionLine> lineEnumerator, ref ConnectionLine? line, ref List<ConnectionLine?> lines, ref List<object> idList,
            IEnumerable source, IEnumerable<ConnectionLine> existingLines)
        {
            // Steps to 295 while the line enumerator yields items and to 298 once it is exhausted.
            next = lineEnumerator.MoveNext() ? 295 : 298;
        }

        private static void AddPendingLineToCanvasStep(ref int next, ref int exit, ref int resume, Exception? exception, ref IEnumerator? enumerator, ref object? current,
            ref IDisposable? disposable, NavigliGraph graph, bool force)
        {
            // The null-forgiving operators need both a canvas and a pending line at this point.
            graph._canvas!.Children.Add(graph._pendingLine!);
            exit = 0;
        }

        private static void SetDraggingButtonStep(ref int next, ref int exit, ref int resume, NavigliGraph graph, DraggingButton value)
        {
            // Same SetAndRaise pattern as the command setter, so a change is raised only when
            // DraggingButton actually changes.
            graph.SetAndRaise(DraggingButtonProperty, ref graph._draggingButton, value);
            exit = 0;
        }

        private static void AdvanceConnectionEnumerationStep(ref int next, ref int exit, ref int resume, Exception? exception, ref IEnumerator enumerator, ref object? current,
            ref IDisposable? disposable, NavigliGraph graph, bool force)
        {
            // Steps to 207 for each further connection item and to 209 when the source is
            // exhausted.
            next = enumerator.MoveNext() ? 207 : 209;
        }

        private static void CheckIsSelectedFlagStep(ref int next, ref int exit, ref int resume, ref PortData? port, ref bool? isSelected, ref bool? isOutput, NavigliGraph graph, PointerEventArgs e)
        {
            // A null isSelected counts as false and takes step 157.
            next = isSelected.GetValueOrDefault() ? 155 : 157;
        }

        private static bool EndDraggingWithResultStep(ref int next, ref int exit, ref int resume, ref bool? isSelected, ref bool? result, NavigliGraph graph)
        {
            // Same clean-up as EndDraggingStep, but it returns the computed result, with null
            // treated as false.
            var handled = result.GetValueOrDefault();
            graph.PseudoClasses.Set(":isDragging", false);
            graph._portDataSet.GetAllPorts().ToList().ForEach(x => x.NotifyIsNotDropTargetAndClearPointerOver());
            graph._portDataSet.FindOutputPortDataForPendingLine(graph._pendingLine)
                ?.PortContainer?.SetIsDraggingSource(false);
            graph._pendingLine = null;
            graph.DraggedSourceContext = null;
            graph.ValidateConnectionInputs();
            exit = 0;
            return handled;
        }

        private static void RegisterLineStep(ref int next, ref int exit, ref int resume, ref Control? content, ref ConnectionLine connectionLine, NavigliGraph graph, object? context, bool create)
        {
            // The line is registered before branching, so it is tracked whether or not create is
            // set. create picks step 227 or 228.
            graph._connectionLines.Add(connectionLine);
            next = create ? 227 : 228;
        }

        private static void HandleRelaxedReleaseStep(ref int next, ref int exit, ref int resume, NavigliGraph graph, PointerReleasedEventArgs e)
        {
            // Hands the release to the relaxed-strategy handler and then always continues at step
            // 99.
            graph.HandlePointerReleasedForRelaxedStrategy(e);
            next = 99;
        }

        private static void RemoveLineStep(ref int next, ref int exit, ref int resume, ref ContentPresenter? presenter, NavigliGraph graph, ConnectionLine line)
        {
            // Same bookkeeping as RemoveLineWithPresenterStep, but the canvas is left untouched.
            // Input port is handled first, output port second, and a missing input port jumps to
            // step 236.
            graph._connectionLines.Remove(line);
            var inputPort = graph._portDataSet.FindInputPortDataForLine(line);
            if (inputPort == null)
            {
                next = 236;
                return;
            }

            inputPort.RemoveConnectedLine(line);
            var outputPort = graph._portDataSet.FindOutputPortDataForLine(line);
            if (outputPort == null)
            {
                exit = 0;
                return;
            }

            outputPort.RemoveConnectedLine(line);
            exit = 0;
        }

        private static void ClearPressedHoveredStep(ref int next, ref int exit, ref int resume, Exception? exception, ref IEnumerator<PortData> enumerator, NavigliGraph graph, PortData? port, bool flag)
        {
            // Clears the pressed-hovered flag on the current port. The enumerator must already sit
            // on a valid element when this runs. It then steps to 269 while ports remain and to
            // 271 otherwise.
            enumerator.Current.NotifyIsPressedHovered(false);
            next = enumerator.MoveNext() ? 269 : 271;
        }

        private static void DisposePortEnumeratorStep(ref int next, ref int exit, ref int resume, Exception? exception, ref IEnumerator<PortData> enumerator, ref PortData? port,
            ref bool? flag, NavigliGraph graph)
        {
            // Disposes the port enumerator and ends with exit 2.
            enumerator.Dispose();
            exit = 2;
        }

        private static void UpdatePendingLineEndStep(ref int next, ref int exit, ref int resume, ref PortData? port, ref bool? isSelected, ref bool? isOutput, NavigliGraph graph, PointerEventArgs e)
        {
            // Without a pending line, pointer movement changes nothing.
            var line = graph._pendingLine;
            if (line == null)
            {
                exit = 0;
                return;
            }

            // The end point follows the pointer, measured relative to the canvas, while the start
            // point stays where it is.
            line.UpdateGeometryEndPoint(e.GetPosition(graph._canvas));
            exit = 0;
        }

        private static void CheckLeftButtonReleaseStep(ref int next, ref int exit, ref int resume, ref PortData? port, NavigliGraph graph, PointerReleasedEventArgs e)
        {
            // Only LeftMouseButton takes step 134 on release. Every other value takes 135.
            next = graph.DraggingButton == DraggingButton.LeftMouseButton ? 134 : 135;
        }

        private static void CheckCanvasForRedrawStep(ref int next, ref int exit, ref int resume, Exception? exception, ref List<ConnectionLine?> lines, ref List<object> ids,
            ref IEnumerable<ConnectionLine?> query, ref IEnumerator<ConnectionLine?> enumerator, ref ConnectionLine? line, ref List<object>.Enumerator idEnumerator, ref object? id,
            ref HashSet<ConnectionLine>.Enumerator lineEnumerator, ref ConnectionLine? currentLine, NavigliGraph graph, bool force)
        {
            // Steps to 179 when no canvas exists and to 180 when one does.
            next = graph._canvas == null ? 179 : 180;
        }

        private static bool GetIsOutputPortEnabledStep(ref int next, ref int exit, ref int resume, Control control)
        {
            // Reads the attached IsOutputPortEnabledProperty from the control and returns it.
            var isOutputPortEnabled = control.GetValue(IsOutputPortEnabledProperty);
            exit = 0;
            return isOutputPortEnabled;
        }

        private static void FinishCountComparisonStep(ref int next, ref int exit, ref int resume, ref int? noCount, ref int? sourceCount, ref int lineCount,
            ref bool isHidden, ref bool redraw, NavigliGraph graph)
        {
            // Ends the count-comparison sequence without doing anything more.
            exit = 0;
        }

        private void BasePointerPressedStep(ref int next, ref int exit, ref int resume, ref PointerPointProperties properties, ref PortData? invoker,
            ref bool? isOutput, ref bool? isSelected, NavigliGraph graph, PointerPressedEventArgs e)
        {
            // This step has to be an instance method, because only an instance can call
            // base.OnPointerPressed. Afterwards it branches on HideConnections: 81 when hidden and
            // 77 when shown.
            base.OnPointerPressed(e);
            next = graph.HideConnections ? 81 : 77;
        }

        private static void BasePointerReleasedStep(ref int next, ref int exit, ref int resume, NavigliGraph graph, PointerReleasedEventArgs e)
        {
            // This calls the graph's own OnPointerReleased, not the base version, and then
            // branches on HideConnections: 90 when hidden and 91 when shown.
            graph.OnPointerReleased(e);
            next = graph.HideConnections ? 90 : 91;
        }

        private static void OnConnectionsChangedStep(ref int next, ref int exit, ref int resume, NavigliGraph graph, bool value)
        {
            // Refreshes the existing lines and draws new ones as needed, using the current
            // HideConnections value.
            graph.UpdateExistigLinesAndDrawNewIfRequired(graph.HideConnections);
            exit = 0;
        }

        private static void ContinueConnectionEnumerationStep(ref int next, ref int exit, ref int resume, Exception? exception, ref IEnumerator? enumerator, ref object? current,
            ref IDisposable? disposable, NavigliGraph graph, bool force)
        {
            // Always moves on to step 208, with no condition.
            next = 208;
        }

        private static void EnumerateExistingIdsStep(ref int next, ref int exit, ref int resume, Exception? exception, ref List<ConnectionLine?> lines, ref List<object> ids,
            ref IEnumerable<ConnectionLine?> query, ref IEnumerator<ConnectionLine?> enumerator, ref ConnectionLine? line, ref List<object>.Enumerator idEnumerator, ref object? id,
            ref HashSet<ConnectionLine>.Enumerator lineEnumerator, ref ConnectionLine? currentLine, NavigliGraph graph, bool force)
        {
            // List<T>.Enumerator is a struct, and keeping it in a ref variable lets later steps
            // advance this same copy instead of a fresh one. The loop continues at step 189.
            idEnumerator = ids.GetEnumerator();
            next = 189;
        }

        private static void FindClickedPortStep(ref int next, ref int exit, ref int resume, ref PortData? port, ref bool? isSelected, ref bool? isOutput, NavigliGraph graph, PointerEventArgs e)
        {
            // The port is found from the saved _performingClickArgs rather than the current event.
            // The null-forgiving operator needs those saved arguments to exist. Steps to 107 when
            // no port is found and to 108 when one is.
            port = graph._portDataSet.FindInvokedPortData(graph, graph._performingClickArgs!);
            next = port == null ? 107 : 108;
        }

        private static ConnectionLine? ReadPortCenterPointsStep(ref int next, ref int exit, ref int resume, ref ConnectionLine? line, ref PortData outPortData, ref PortData inPortData,
            ref Point? outPoint, ref Point? inPoint, ref ContentPresenter? presenter, ref Control? content, NavigliGraph graph, object? context, bool center)
        {
            // Reads the center point of both ports. The branch on outPoint decides whether an
            // output position is available.
            outPoint = outPortData.PortCenterPoint;
            inPoint = inPortData.PortCenterPoint;
            next = outPoint.HasValue ? 258 : 259;
            // Returns default; the points travel onward through the ref parameters.
            return default;
        }

        private static void EnumerateConnectionLinesStep(ref int next, ref int exit, ref int resume, Exception? exception, ref List<ConnectionLine?> lines, ref List<object> ids,
            ref IEnumerable<ConnectionLine?> query, ref IEnumerator<ConnectionLine?> enumerator, ref ConnectionLine? line, ref List<object>.Enumerator idEnumerator, ref object? id,
            ref HashSet<ConnectionLine>.Enumerator lineEnumerator, ref ConnectionLine? currentLine, NavigliGraph graph, bool force)
        {
            // The HashSet enumerator is also a struct, kept by ref so that its position survives
            // into step 195.
            lineEnumerator = graph._connectionLines.GetEnumerator();
            next = 195;
        }

        private static void BeginDraggingStep(ref int next, ref int exit, ref int resume, NavigliGraph navigliGraph, ConnectionLine connectionLine)
        {
            // DraggedSourceContext is set before any port is notified, so it is already in place
            // when the ports are notified and, on the success path, when inputs are validated.
            navigliGraph.DraggedSourceContext = connectionLine.DataContext;
            navigliGraph.PseudoClasses.Set(":isDragging", true);
            navigliGraph._portDataSet.GetAllPorts().ToList().ForEach(x => x.NotifyIsValidTarget());

            var outPortData = navigliGraph._portDataSet.FindOutputPortDataForPendingLine(connectionLine);
            // When no output port or no container is found, control jumps to step 165. The source
            // highlight and validation below are then skipped.
            if (outPortData == null)
            {
                next = 165;
                return;
            }
            var port = outPortData.PortContainer;
            if (port == null)
            {
                next = 165;
                return;
            }
            port.SetIsDraggingSource(true);
            navigliGraph.ValidateConnectionInputs();
            exit = 0;
        }

        private static IEnumerable? GetConnectionsStep(ref int next, ref int exit, ref int resume, NavigliGraph navigliGraph)
        {
            // Returns the backing field directly and ends with exit 2.
            var current = navigliGraph._connections;
            exit = 2;
            return current;
        }

        private static void FinishPortEnumerationStep(ref int next, ref int exit, ref int resume, Exception? exception, ref IEnumerator<PortData>? enumerator, NavigliGraph graph, PortData? port, bool flag)
        {
            // Ends the port enumeration sequence without doing anything more.
            exit = 0;
        }

        private static void ReadNewCollectionStep(ref int next, ref int exit, ref int resume, ref PropertyChangedClosure closure,
            ref INotifyCollectionChanged? oldCollection, ref INotifyCollectionChanged? newCollection, AvaloniaPropertyChangedEventArgs change, NavigliGraph navigliGraph)
        {
            // A new value that does not implement INotifyCollectionChanged is treated as null and
            // takes step 65. A collection that does implement it takes step 64.
            newCollection = closure.change.NewValue as INotifyCollectionChanged;
            next = newCollection != null ? 64 : 65;
        }

        private static void CreatePendingLineStep(ref int next, ref int exit, ref int resume, ref ConnectionLine? pendingLine, NavigliGraph graph, PortData outputPort)
        {
            // A null result from CreatePendingLine takes step 161. A created line takes step 162.
            pendingLine = graph.CreatePendingLine(outputPort);
            next = pendingLine == null ? 161 : 162;
        }

        private static void DisposeLineEnumeratorStep(ref int next, ref int exit, ref int resume, Exception? exception, ref List<ConnectionLine?> lines, ref List<object> ids,
            ref IEnumerable<ConnectionLine?> query, ref IEnumerator<ConnectionLine?> enumerator, ref ConnectionLine? line, ref List<object>.Enumerator idEnumerator, ref object? id,
            ref HashSet<ConnectionLine>.Enumerator lineEnumerator, ref ConnectionLine? currentLine, NavigliGraph graph, bool force)
        {
            // Disposes the line enumerator and ends with exit 4.
            enumerator.Dispose();
            exit = 4;
        }
    }
}
