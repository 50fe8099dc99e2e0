/*
 * Holds the individual steps behind this map control's property-change handling, pointer press,
 * move and release handling, connection-line geometry, footer data-context wiring and item loops,
 * each as a static method that takes the control explicitly. The steps share state through ref
 * parameters: nextBlock names the step to run next, exitCode reports how a sequence ends, and
 * resumeBlock records where to continue after leaving a section. A branching step computes
 * nextBlock as branch times a stride plus a base, so a true condition (branch 0) selects the base
 * block and a false one selects base plus stride. Loop steps keep an enumerator in a ref variable,
 * advance it with MoveNext and jump back or out, and separate steps dispose it. The pointer steps
 * share the instance fields _isHoldingClick, _isPerfomingClick, _performingClickArgs and
 * _pendingConnection, and the move steps build a pending line only from press arguments that
 * BeginClickStep stored.
 */
#nullable enable

using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TelbeVo.Controls.Import
{
    /// <summary>
    ///     Map control that allows the user to interact with different
    ///     item showing them on a map with different relationships represented
    ///     by lines connecting the different items. The items are separated into
    ///     two category - origin and target. Values and custom data templates can
    ///     be set for both the origin and target items.
    /// </summary>
    public partial class NavigliMap : UserControl
    {
        /// <summary>
        /// Gives the static steps access to the UserControl implementation of OnPropertyChanged,
        /// which a static method cannot reach through base; HandlePropertyChangedStep calls it
        /// before any of this control's own property checks.
        /// </summary>
        private void CallBaseOnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
        }

        private static void EnqueueLinesUpdateStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map)
        {
            // Enqueue an update to all the bezier lines that represent the connections between the items on the map.
            map.EnqueueConnectionLinesUpdateIfNotAlreadyEnqueued();
            // exitCode 0 is the value most finishing steps in this file write; the dispose steps
            // use 3, the leave steps 4, and GetOriginItemsSelectionModeStep 2.
            exitCode = 0;
        }

        private static void ReadOldBoundsStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref object value, ref Rect newBounds, ref Rect oldBounds, NavigliMap map, AvaloniaPropertyChangedEventArgs change)
        {
            // The cast throws if value is not a boxed Rect, so value must already hold the new
            // Bounds when this step runs; it is unboxed into newBounds before value is reused for
            // the old value.
            Rect bounds = (Rect)value;
            newBounds = bounds;
            object? oldValue = change.OldValue;
            value = oldValue!;
            int branch;
            if (value is Rect) branch = 0; else
            {
                branch = 1;
            }
            // A Rect old value gives 0 * 3 + 66 = 66; anything else gives 69, the same block
            // CheckBoundsPropertyStep picks for properties other than Bounds, so both cases
            // continue on one path.
            int block = branch * 3 + 66;
            nextBlock = block;
        }

        private static Avalonia.Controls.Templates.IDataTemplate GetTargetItemTemplateStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map)
        {
            // Returns the TargetItemTemplateProperty value as stored; finishing with exitCode 0
            // ends the getter sequence at once.
            Avalonia.Controls.Templates.IDataTemplate template = map.GetValue<Avalonia.Controls.Templates.IDataTemplate>(TargetItemTemplateProperty);
            exitCode = 0;
            return template;
        }

        private static void ResetClickStateStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map, PointerReleasedEventArgs args)
        {
            // Runs on pointer release. Port hover is cleared with a null argument before the flags
            // are reset.
            map.ClearPortHoverWhileDragging(null);
            map._isHoldingClick = false;
            // Reset the '_isPerfomingClick' flag on this instance.
            map._isPerfomingClick = false;
            // Reset the '_performingClickArgs' arg on this instance.
            map._performingClickArgs = null;
            exitCode = 0;
        }

        private static void CheckPendingConnectionOnMoveStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref Point? pointerPosition, ref Point start, ref Point end, ref bool handled, NavigliMap map, PointerEventArgs args)
        {
            int branch;
            // A pending connection gives block 119, none gives 120 (stride 1); the position and
            // point ref parameters are left untouched here.
            if (map._pendingConnection != null) branch = 0; else branch = 1;
            int block = branch * 1 + 119;
            nextBlock = block;
        }

        private static Avalonia.Media.PathGeometry FinishArrowFigureStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref Avalonia.Media.PathGeometry geometry, ref Avalonia.Media.BezierSegment bezier, ref Point arrowStart, ref Avalonia.Media.PathFigures figures, ref Avalonia.Media.PathFigure arrowFigure, ref Avalonia.Media.PathFigure figure, ref Avalonia.Media.PathSegments segments, ref IEnumerator<Avalonia.Media.LineSegment> lineEnumerator, ref Avalonia.Media.LineSegment line, NavigliMap map, Point start, Point end, bool pointsLeft, double offset)
        {
            // figure and arrowFigure refer to the same object after the begin-arrow steps, so this
            // attaches the collected segments to the arrow figure.
            figure.Segments = segments;
            // figures was taken from geometry.Figures, so adding here changes the returned
            // geometry directly; the arrow figure joins whatever figures the geometry already had.
            figures.Add(arrowFigure);
            Avalonia.Media.PathGeometry result = geometry;
            exitCode = 0;
            return result;
        }

        private static Avalonia.Media.PathGeometry CreateStraightLineGeometryStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref Point delta, ref Point origin, Point end, Point start)
        {
            // Only the X part of this difference is used below; for start (10,5) and end (110,40),
            // delta is (100,35) and the segment ends at (100,0).
            Point difference = end - start;
            delta = difference;
            Avalonia.Media.PathGeometry geometry = new Avalonia.Media.PathGeometry();
            Avalonia.Media.PathGeometry sameGeometry = geometry;
            Avalonia.Media.PathFigures figures = new Avalonia.Media.PathFigures();
            Avalonia.Media.PathFigures sameFigures = figures;
            Avalonia.Media.PathFigure figure = new Avalonia.Media.PathFigure();
            // The figure starts at (0,0) in local coordinates, and origin is written back through
            // ref with that same value.
            origin = default(Point);
            figure.StartPoint = origin;
            // The single figure is open and unfilled, so the path draws only a stroke, with no
            // closing edge back to the start.
            figure.IsClosed = false;
            figure.IsFilled = false;
            Avalonia.Media.PathFigure sameFigure = figure;
            Avalonia.Media.PathSegments segments = new Avalonia.Media.PathSegments();
            // One horizontal segment from (0,0) to (delta.X, 0); the vertical difference between
            // start and end is dropped.
            segments.Add(new Avalonia.Media.LineSegment() { Point = new Point(delta.X, 0d) });
            sameFigure.Segments = segments;
            sameFigures.Add(figure);
            sameGeometry.Figures = figures;
            exitCode = 0;
            return geometry;
        }

        private static void SetAvailabilityPredicateStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map, Func<object, object, bool> predicate)
        {
            // LocalValue priority overrides style and template values but not animations, as in
            // the other setter steps here.
            map.SetValue<Func<object, object, bool>>(AvailabilityPredicateProperty, predicate, BindingPriority.LocalValue);
            exitCode = 0;
        }

        private static void EnqueueLinesUpdateAfterChangeStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map)
        {
            // Queue an update to all the bezier lines that represent the connections between the items on the map.
            map.EnqueueConnectionLinesUpdateIfNotAlreadyEnqueued();
            // Same request as EnqueueLinesUpdateStep, reached from a different branch; it finishes
            // the sequence with exitCode 0.
            exitCode = 0;
        }

        private static void ReadNewBoolValueStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref object value, ref Rect newBounds, ref Rect oldBounds, NavigliMap map, AvaloniaPropertyChangedEventArgs change)
        {
            // NewValue is stored into value without a null check; a null new value fails the bool
            // test and takes the second branch.
            object? newValue = change.NewValue;
            value = newValue!;
            int branch;
            if (value is bool) branch = 0; else
            {
                branch = 1;
            }
            // A bool new value gives 75, anything else 77 (stride 2).
            int block = branch * 2 + 75;
            nextBlock = block;
        }

        private static void CheckTargetEnumeratorStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref IEnumerator<NavigliTargetMapItem?> targetEnumerator, ref NavigliTargetMapItem? targetItem, ref IEnumerator<NavigliOriginMapItem?> originEnumerator, ref NavigliOriginMapItem? originItem, NavigliMapItem? mapItem, NavigliMap map)
        {
            int branch;
            // A live target enumerator goes to 227, a null one to 228, so disposal is reached only
            // on the non-null path's block.
            if (targetEnumerator != null) branch = 0; else branch = 1;
            int block = branch * 1 + 227;
            nextBlock = block;
        }

        private static void EndCompatibilityCheckStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref IEnumerator<NavigliMapItem?> itemEnumerator, NavigliMap map)
        {
            // Ends the compatibility-check sequence; exception and itemEnumerator are not used.
            exitCode = 0;
        }

        private static void ApplyItemTemplatesStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map)
        {
            // Only the origin list's single ItemTemplate is cleared, so its items resolve
            // templates from the DataTemplates collection filled below.
            map.xe_OriginItems.ItemTemplate = null;
            // AddRange appends, so running this step again adds each template a second time to the
            // existing collections.
            map.xe_TargetItems.DataTemplates.AddRange(map.TargetItemTemplates);
            map.xe_OriginItems.DataTemplates.AddRange(map.OriginItemTemplates);
            exitCode = 0;
        }

        private static void EndItemStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMapItem item, NavigliMap map)
        {
            // Ends the per-item sequence with exitCode 0; item is not used.
            exitCode = 0;
        }

        private static IEnumerable<NavigliMapItem> GetTargetNavigliMapItemsStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map)
        {
            // Get all the children map items of the target items.
            List<NavigliMapItem> items = new List<NavigliMapItem>();
            // GetVisualDescendants walks the whole subtree, not just direct children, so nested
            // NavigliMapItem instances are included; items not yet realized in the visual tree are
            // not found.
            items.AddRange(Avalonia.VisualTree.VisualExtensions.GetVisualDescendants(map.xe_TargetItems).OfType<NavigliMapItem>());
            // The read-only wrapper stops callers from changing the list, and the result reflects
            // the tree only at the moment of the call.
            IEnumerable<NavigliMapItem> result = items.AsReadOnly();
            exitCode = 0;
            return result;
        }

        private static void UpdatePendingLineStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map, PointerEventArgs args)
        {
            // Update the pending line and move it along with the pointer.
            map.UpdatePendingLine(args);
            // The pending line must already exist; StartPendingLineStep makes the same call right
            // after creating it.
            exitCode = 0;
        }

        private static bool CheckReleaseFlagStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref bool flag, ref NavigliMapItem item, ref object? firstValue, ref object secondValue, NavigliMap map, PointerReleasedEventArgs args, bool isButtonUp)
        {
            // A true flag gives 136, false gives 135; the returned bool is always false, so the
            // decision travels only through nextBlock.
            int block = (flag ? 1 : 0) * 1 + 135;
            nextBlock = block;
            bool result = default;
            return result;
        }

        private static Avalonia.Controls.Templates.IDataTemplate GetOriginItemTemplateStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map)
        {
            // Returns the OriginItemTemplateProperty value as stored.
            Avalonia.Controls.Templates.IDataTemplate template = map.GetValue<Avalonia.Controls.Templates.IDataTemplate>(OriginItemTemplateProperty);
            exitCode = 0;
            return template;
        }

        private static void DisposeTargetEnumeratorStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref IEnumerator<NavigliTargetMapItem?> targetEnumerator, ref NavigliTargetMapItem? targetItem, ref IEnumerator<NavigliOriginMapItem?> originEnumerator, ref NavigliOriginMapItem? originItem, NavigliMapItem? mapItem, NavigliMap map)
        {
            // Disposes the target enumerator and reports exitCode 3, the code each dispose step in
            // this file sets.
            targetEnumerator.Dispose();
            exitCode = 3;
        }

        private static void LeaveCompatibilityCheckStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref IEnumerator<NavigliMapItem?> itemEnumerator, NavigliMap map)
        {
            // exitCode 4 with resumeBlock 255 records where execution continues after leaving the
            // compatibility-check section.
            exitCode = 4;
            resumeBlock = 255;
        }

        private static void SetSelectedTargetItemsStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map, IList items)
        {
            // Set the selected target items.
            map.SetValue<IList>(SelectedTargetItemsProperty, items, BindingPriority.LocalValue);
            // The list is stored as given, not copied, so later changes to that list object are
            // seen through the property.
            exitCode = 0;
        }

        private static SelectionMode GetOriginItemsSelectionModeStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map)
        {
            SelectionMode mode = map.GetValue<SelectionMode>(OriginItemsSelectionModeProperty);
            // Unlike the other getters, this one finishes with exitCode 2 instead of 0.
            exitCode = 2;
            return mode;
        }

        private static void ReadOtherNewBoolValueStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref object value, ref Rect newBounds, ref Rect oldBounds, NavigliMap map, AvaloniaPropertyChangedEventArgs change)
        {
            object? newValue = change.NewValue;
            value = newValue!;
            int branch;
            if (value is bool) branch = 0; else
            {
                branch = 1;
            }
            // Same shape as ReadNewBoolValueStep with base 71: a bool new value gives 71, anything
            // else 73.
            int block = branch * 2 + 71;
            nextBlock = block;
        }

        private static bool FindItemUnderPointerStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref bool isTarget, ref NavigliMapItem item, ref Point? position, ref Point start, ref Point end, ref Avalonia.Controls.Shapes.Path line, NavigliMap map, PointerEventArgs args)
        {
            // FindItemFromPointEvent also reports through isTarget whether the hit item is on the
            // target side.
            NavigliMapItem found = map.FindItemFromPointEvent(args, out isTarget);
            item = found;
            int branch;
            if (item != null) branch = 0; else
            {
                branch = 1;
            }
            // A found item gives 114, none gives 117 (stride 3); the returned bool is always
            // false, and the real outcome is carried by item, isTarget and nextBlock.
            int block = branch * 3 + 114;
            nextBlock = block;
            bool result = default;
            return result;
        }

        private static void ClearConnectionStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref IEnumerator<NavigliMapItem?> itemEnumerator, NavigliMap map)
        {
            // Clears the current item's connection and then advances: MoveNext true gives 1 * -2 +
            // 251 = 249, false leaves 251, so the negative stride makes "more items" the lower
            // block.
            itemEnumerator.Current!.ClearConnection();
            int block = (itemEnumerator.MoveNext() ? 1 : 0) * -2 + 251;
            nextBlock = block;
        }

        private static bool CheckCanStartConnectionStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref bool isTarget, ref NavigliMapItem item, ref Point? position, ref Point start, ref Point end, ref Avalonia.Controls.Shapes.Path line, NavigliMap map, PointerEventArgs args)
        {
            int branch;
            // item is dereferenced without a null check, so this step needs the found-item path
            // from FindItemUnderPointerStep.
            if (item.CanStartConnection) branch = 0; else
            {
                branch = 1;
            }
            // A connectable item gives 115, any other gives 117, the block
            // FindItemUnderPointerStep picks when nothing is hit, so "no item" and "item cannot
            // connect" join one path.
            int block = branch * 2 + 115;
            nextBlock = block;
            bool result = default;
            return result;
        }

        /// <summary>
        /// Returns the first target item that matches the predicate, or null when
        /// none matches.
        /// </summary>
        private static NavigliMapItem? FindTargetItemStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Func<NavigliMapItem, bool> predicate, ref NavigliMapItem? found, PointerEventArgs args, ref bool isTarget, NavigliMap map)
        {
            // Descendants are visited in tree order, so the first match wins when several items
            // satisfy the predicate; args and isTarget are not used.
            NavigliMapItem? match = Avalonia.VisualTree.VisualExtensions.GetVisualDescendants(map.xe_TargetItems).OfType<NavigliMapItem>().FirstOrDefault(predicate);
            found = match;
            NavigliMapItem? result = found;
            exitCode = 0;
            return result;
        }

        private static void CheckTargetItemTemplatesStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map)
        {
            int branch;
            // Any() throws ArgumentNullException if TargetItemTemplates is null.
            if (map.TargetItemTemplates.Any()) branch = 0; else
            {
                branch = 1;
            }
            // At least one target template gives 106, none gives 107.
            int block = branch * 1 + 106;
            nextBlock = block;
        }

        private static void SetUseLegacyLayoutStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map, bool useLegacyLayout)
        {
            // Stored at LocalValue priority, like the other setter steps.
            map.SetValue<bool>(UseLegacyLayoutProperty, useLegacyLayout, BindingPriority.LocalValue);
            exitCode = 0;
        }

        private static void StartPendingLineStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map, PointerEventArgs args)
        {
            // Create the pending connection when the mouse starts moving while the left mouse button is down.
            map.CreatePendingLine(map._performingClickArgs);
            // Update the pending line location now that the pending line has been created.
            map.UpdatePendingLine(args);
            // Both calls run in one step, so the line is created from the press position and then
            // moved to the current pointer position before anything draws it.
            exitCode = 0;
        }

        private static void CheckHoldingClickStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref bool isTarget, ref NavigliMapItem item, ref bool? firstFlag, ref bool? secondFlag, NavigliMap map, PointerEventArgs args)
        {
            int branch;
            if (map._isHoldingClick) branch = 0; else
            {
                branch = 1;
            }
            // A held button gives 122, otherwise 128 (stride 6).
            int block = branch * 6 + 122;
            nextBlock = block;
        }

        private static bool ReturnHandledStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref bool isTarget, ref NavigliMapItem item, ref Point? position, ref Point start, ref Point end, ref Avalonia.Controls.Shapes.Path line, NavigliMap map, PointerEventArgs args)
        {
            // The only step in this pointer sequence that returns true; FindItemUnderPointerStep
            // and CheckCanStartConnectionStep return false and pass their outcome through
            // nextBlock.
            bool result = true;
            exitCode = 0;
            return result;
        }

        private static void SetBezierEndStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref Avalonia.Media.BezierSegment bezier, ref double offset, Avalonia.Controls.Shapes.Path path, bool pointsLeft, double bezierOffset, Point end)
        {
            // bezierOffset is copied into the ref offset so the arrow steps that follow receive
            // the same value.
            double value = bezierOffset;
            offset = value;
            // Placing Point2 offset units left of end makes the curve arrive at end horizontally;
            // for end (200,50) and offset 40, Point2 is (160,50); path and pointsLeft are not
            // used.
            bezier.Point2 = end - new Point(offset, 0d);
            bezier.Point3 = end;
            exitCode = 0;
        }

        private static void ContinueTargetLoopStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref IEnumerator<NavigliTargetMapItem?> targetEnumerator, ref NavigliTargetMapItem? targetItem, ref IEnumerator<NavigliOriginMapItem?> originEnumerator, ref NavigliOriginMapItem? originItem, NavigliMapItem? mapItem, NavigliMap map)
        {
            // Jumps back to block 232 for the next pass of the target loop.
            nextBlock = 232;
        }

        private static double CheckBezierOffsetStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref Rect canvasBounds, NavigliMap map)
        {
            // Only recalculate the offset when the bezier isn't overridden.
            int block = (double.IsNaN(map.BezierOffset) ? 1 : 0) * 1 + 204;
            nextBlock = block;
            double result = default;
            return result;
        }

        private static void EndDropCheckStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref IEnumerator<NavigliMapItem?> itemEnumerator, NavigliMap map)
        {
            // Ends the drop-check sequence with exitCode 0.
            exitCode = 0;
        }

        private static void ReadFooterTargetStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref StyledElement footerOrigin, ref StyledElement footerTarget, NavigliMap map)
        {
            // footerOrigin is dereferenced without a check; ReadFooterOriginStep sends a null
            // origin child to 213 rather than 212.
            footerOrigin.DataContext = map.DataContext;
            StyledElement? child = map.xe_FooterTargetContainer.Child;
            footerTarget = child!;
            int branch;
            // A target footer child gives 214, none gives 215.
            if (footerTarget != null) branch = 0; else branch = 1;
            int block = branch * 1 + 214;
            nextBlock = block;
        }

        private static Avalonia.Media.PathGeometry BeginStartArrowStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref Avalonia.Media.PathGeometry geometry, ref Avalonia.Media.BezierSegment bezier, ref Point arrowStart, ref Avalonia.Media.PathFigures figures, ref Avalonia.Media.PathFigure arrowFigure, ref Avalonia.Media.PathFigure figure, ref Avalonia.Media.PathSegments segments, ref IEnumerator<Avalonia.Media.LineSegment> lineEnumerator, ref Avalonia.Media.LineSegment line, NavigliMap map, Point start, Point end, bool pointsLeft, double offset)
        {
            // The arrow is anchored at the bezier's first control point, Point1, not at the start
            // argument.
            Point point1 = bezier.Point1;
            arrowStart = point1;
            // Draw the arrow.
            System.Collections.Generic.List<Point> arrowPoints = map.GetArrowPoints(arrowStart, pointsLeft);
            Avalonia.Media.PathFigures geometryFigures = geometry.Figures;
            // figures aliases geometry.Figures, which FinishArrowFigureStep later appends to.
            figures = geometryFigures;
            Avalonia.Media.PathFigure newFigure = new Avalonia.Media.PathFigure();
            arrowFigure = newFigure;
            arrowFigure.StartPoint = arrowStart;
            // Closed and filled, unlike the open connection curve, so the arrow renders as a solid
            // shape.
            arrowFigure.IsClosed = true;
            arrowFigure.IsFilled = true;
            Avalonia.Media.PathFigure sameFigure = arrowFigure;
            figure = sameFigure;
            Avalonia.Media.PathSegments newSegments = new Avalonia.Media.PathSegments();
            segments = newSegments;
            // Select is lazy, so each LineSegment is created only when the enumerator stored in
            // lineEnumerator is advanced.
            System.Collections.Generic.IEnumerator<Avalonia.Media.LineSegment> arrowLines = System.Linq.Enumerable.Select(arrowPoints, (Point point) => new Avalonia.Media.LineSegment
                        {
                            Point = point
                        }).GetEnumerator();
            lineEnumerator = arrowLines;
            // Execution moves to block 180; the null result is a placeholder, and only
            // FinishArrowFigureStep returns the geometry.
            nextBlock = 180;
            Avalonia.Media.PathGeometry result = default!;
            return result;
        }

        private static void AdvanceDropCheckStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref IEnumerator<NavigliMapItem?> itemEnumerator, NavigliMap map)
        {
            // More items give 267, the end of the sequence gives 269.
            int block = (itemEnumerator.MoveNext() ? 1 : 0) * -2 + 269;
            nextBlock = block;
        }

        private static void CheckBoundsPropertyStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref object value, ref Rect newBounds, ref Rect oldBounds, NavigliMap map, AvaloniaPropertyChangedEventArgs change)
        {
            int branch;
            if (change.Property == Visual.BoundsProperty) branch = 0; else
            {
                branch = 1;
            }
            // A Bounds change gives 63, every other property 69.
            int block = branch * 6 + 63;
            nextBlock = block;
        }

        private static void HandlePropertyChangedStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref object value, ref Rect newBounds, ref Rect oldBounds, NavigliMap map, AvaloniaPropertyChangedEventArgs change)
        {
            map.CallBaseOnPropertyChanged(change);
            // Check if the property that changed is the Visual.IsVisible aka "the item is shown".
            int branch;
            if (change.Property == Visual.IsVisibleProperty) branch = 0; else
            {
                branch = 1;
            }
            // An IsVisible change gives 60, any other property 62.
            int block = branch * 2 + 60;
            nextBlock = block;
        }

        private static void DisposeLineEnumeratorStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref IEnumerator enumerator, ref object current, ref MappingLine line, ref IDisposable disposable, NavigliMap map)
        {
            // Disposes the object held for the mapping-line enumeration and reports exitCode 3.
            disposable.Dispose();
            exitCode = 3;
        }

        private static object GetTargetHeaderContentStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map)
        {
            // Returns the TargetHeaderContentProperty value as stored.
            object content = map.GetValue<object>(TargetHeaderContentProperty);
            exitCode = 0;
            return content;
        }

        private static void CheckEffectivelyVisibleStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref object value, ref Rect newBounds, ref Rect oldBounds, NavigliMap map, AvaloniaPropertyChangedEventArgs change)
        {
            int branch;
            // IsEffectivelyVisible is false when this control or any ancestor is hidden.
            if (map.IsEffectivelyVisible) branch = 0; else
            {
                branch = 1;
            }
            // Effectively visible gives 61; otherwise 62, the block non-IsVisible changes reach
            // from HandlePropertyChangedStep.
            int block = branch * 1 + 61;
            nextBlock = block;
        }

        private static void ReadFooterOriginStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref StyledElement footerOrigin, ref StyledElement footerTarget, NavigliMap map)
        {
            StyledElement? child = map.xe_FooterOriginContainer.Child;
            footerOrigin = child!;
            int branch;
            // An origin footer child gives 212, none gives 213.
            if (footerOrigin != null) branch = 0; else branch = 1;
            int block = branch * 1 + 212;
            nextBlock = block;
        }

        private static void ReadTargetItemsSourceStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref System.Collections.Specialized.INotifyCollectionChanged originCollection, ref System.Collections.Specialized.INotifyCollectionChanged mappingCollection, ref System.Collections.Specialized.INotifyCollectionChanged targetCollection, NavigliMap map, RoutedEventArgs args)
        {
            // A source that does not implement INotifyCollectionChanged, such as an array or a
            // plain List, yields null here instead of throwing.
            System.Collections.Specialized.INotifyCollectionChanged? collection = map.TargetItemsSource as System.Collections.Specialized.INotifyCollectionChanged;
            targetCollection = collection!;
            int branch;
            if (targetCollection != null) branch = 0; else
            {
                branch = 1;
            }
            // An observable source gives 103, any other source 104.
            int block = branch * 1 + 103;
            nextBlock = block;
        }

        private static Avalonia.Media.PathGeometry BeginEndArrowStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref Avalonia.Media.PathGeometry geometry, ref Avalonia.Media.BezierSegment bezier, ref Point arrowStart, ref Avalonia.Media.PathFigures figures, ref Avalonia.Media.PathFigure arrowFigure, ref Avalonia.Media.PathFigure figure, ref Avalonia.Media.PathSegments segments, ref IEnumerator<Avalonia.Media.LineSegment> lineEnumerator, ref Avalonia.Media.LineSegment line, NavigliMap map, Point start, Point end, bool pointsLeft, double offset)
        {
            // Mirrors BeginStartArrowStep but anchors the arrow at Point3, the curve's end point.
            Point point3 = bezier.Point3;
            arrowStart = point3;
            System.Collections.Generic.List<Point> arrowPoints = map.GetArrowPoints(arrowStart, pointsLeft);
            Avalonia.Media.PathFigures geometryFigures = geometry.Figures;
            figures = geometryFigures;
            Avalonia.Media.PathFigure newFigure = new Avalonia.Media.PathFigure();
            arrowFigure = newFigure;
            arrowFigure.StartPoint = arrowStart;
            arrowFigure.IsClosed = true;
            arrowFigure.IsFilled = true;
            Avalonia.Media.PathFigure sameFigure = arrowFigure;
            figure = sameFigure;
            Avalonia.Media.PathSegments newSegments = new Avalonia.Media.PathSegments();
            segments = newSegments;
            System.Collections.Generic.IEnumerator<Avalonia.Media.LineSegment> arrowLines = System.Linq.Enumerable.Select(arrowPoints, (Point point) => new Avalonia.Media.LineSegment
                        {
                            Point = point
                        }).GetEnumerator();
            // Draw the arrow.
            lineEnumerator = arrowLines;
            // Execution moves to block 180; the null result is a placeholder.
            nextBlock = 180;
            Avalonia.Media.PathGeometry result = default!;
            return result;
        }

        private static void DisposeItemEnumeratorStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref IEnumerator<NavigliMapItem?> itemEnumerator, NavigliMap map)
        {
            // Disposes the item enumerator and reports exitCode 3.
            itemEnumerator.Dispose();
            exitCode = 3;
        }

        private static void CheckPerformingClickStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map, PointerEventArgs args)
        {
            int branch;
            if (map._performingClickArgs != null) branch = 0; else
            {
                branch = 1;
            }
            // Stored press arguments give 87, none give 88; StartPendingLineStep passes these
            // arguments to CreatePendingLine.
            int block = branch * 1 + 87;
            nextBlock = block;
        }

        private static void SetOriginItemTemplateStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map, Avalonia.Controls.Templates.IDataTemplate template)
        {
            // Stored at LocalValue priority, like the other setter steps.
            map.SetValue<Avalonia.Controls.Templates.IDataTemplate>(OriginItemTemplateProperty, template, BindingPriority.LocalValue);
            exitCode = 0;
        }

        private static void CheckPendingConnectionOnReleaseStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map, PointerReleasedEventArgs args)
        {
            int branch;
            if (map._pendingConnection != null) branch = 0; else
            {
                branch = 1;
            }
            // A pending connection on release gives 93, none gives 94.
            int block = branch * 1 + 93;
            nextBlock = block;
        }

        private static double GetHalfCanvasWidthStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref Rect canvasBounds, NavigliMap map)
        {
            Rect bounds = map.xe_Canvas.Bounds;
            canvasBounds = bounds;
            // For a canvas 600 wide this returns 300; the full bounds are also written back
            // through canvasBounds.
            double halfWidth = canvasBounds.Width / 2d;
            exitCode = 0;
            return halfWidth;
        }

        private static void MarkItemDraggingStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref IEnumerator<NavigliMapItem?> itemEnumerator, NavigliMap map)
        {
            // Adds the :isDragging pseudo-class to the current item, then advances: more items
            // give 258, the end gives 260.
            itemEnumerator.Current!.SetPseudoClass(":isDragging", true);
            int block = (itemEnumerator.MoveNext() ? 1 : 0) * -2 + 260;
            nextBlock = block;
        }

        private static void BeginDraggingLoopStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref IEnumerator<NavigliMapItem?> itemEnumerator, NavigliMap map)
        {
            // Enumerates GetAllNavigliMapItems and jumps to 257 to begin the dragging loop.
            System.Collections.Generic.IEnumerator<NavigliMapItem?> enumerator = map.GetAllNavigliMapItems().GetEnumerator();
            itemEnumerator = enumerator;
            nextBlock = 257;
        }

        private static void CheckMinCanvasWidthStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref object value, ref Rect newBounds, ref Rect oldBounds, NavigliMap map, AvaloniaPropertyChangedEventArgs change)
        {
            // Every change reaching this step queues a line update before the MinCanvasWidth test.
            map.EnqueueConnectionLinesUpdateIfNotAlreadyEnqueued();
            int branch;
            if (change.Property == MinCanvasWidthProperty) branch = 0; else
            {
                branch = 1;
            }
            // MinCanvasWidth gives 79, other properties 80.
            int block = branch * 1 + 79;
            nextBlock = block;
        }

        private static void EndFooterStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref StyledElement footer, NavigliMap map)
        {
            // Ends the footer sequence with exitCode 0; footer is not used.
            exitCode = 0;
        }

        private static void ContinueClearLoopStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref IEnumerator<NavigliMapItem?> itemEnumerator, NavigliMap map)
        {
            // Jumps back to block 250 for the next pass of the clear loop.
            nextBlock = 250;
        }

        private static void ContinueDraggingLoopStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref IEnumerator<NavigliMapItem?> itemEnumerator, NavigliMap map)
        {
            // Jumps back to block 259 for the next pass of the dragging loop.
            nextBlock = 259;
        }

        private static void EndDraggingLoopStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref IEnumerator<NavigliMapItem?> itemEnumerator, NavigliMap map)
        {
            // Ends the dragging sequence with exitCode 0.
            exitCode = 0;
        }

        private static Avalonia.Controls.Templates.IDataTemplate GetMappingTemplateStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map)
        {
            // Returns the MappingTemplateProperty value as stored.
            Avalonia.Controls.Templates.IDataTemplate template = map.GetValue<Avalonia.Controls.Templates.IDataTemplate>(MappingTemplateProperty);
            exitCode = 0;
            return template;
        }

        private static SelectionMode GetTargetItemsSelectionModeStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map)
        {
            // Returns the TargetItemsSelectionModeProperty value and finishes with exitCode 0.
            SelectionMode mode = map.GetValue<SelectionMode>(TargetItemsSelectionModeProperty);
            exitCode = 0;
            return mode;
        }

        private static void SetIsDraggingStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map, bool isDragging)
        {
            // Stored at LocalValue priority, like the other setter steps.
            map.SetValue<bool>(IsDraggingProperty, isDragging, BindingPriority.LocalValue);
            exitCode = 0;
        }

        private static void BeginClearLoopStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref IEnumerator<NavigliMapItem?> itemEnumerator, NavigliMap map)
        {
            // Enumerates GetAllNavigliMapItems and jumps to 248 to begin the clear loop.
            IEnumerator<NavigliMapItem?> enumerator = map.GetAllNavigliMapItems().GetEnumerator();
            itemEnumerator = enumerator;
            nextBlock = 248;
        }

        private static void SubmitPendingLineStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map, PointerReleasedEventArgs args)
        {
            // Submits the pending line with false as its second argument and continues at 96, the
            // same block a successful CreatePendingLine reaches.
            map.SubmitPendingLine(args, false);
            nextBlock = 96;
        }

        private static void SetOriginHeaderContentStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map, object content)
        {
            // Stored at LocalValue priority, like the other setter steps.
            map.SetValue<object>(OriginHeaderContentProperty, content, BindingPriority.LocalValue);
            exitCode = 0;
        }

        private static void EndTargetLoopStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref IEnumerator<NavigliTargetMapItem?> targetEnumerator, ref NavigliTargetMapItem? targetItem, ref IEnumerator<NavigliOriginMapItem?> originEnumerator, ref NavigliOriginMapItem? originItem, NavigliMapItem? mapItem, NavigliMap map)
        {
            // Ends the target loop with exitCode 0.
            exitCode = 0;
        }

        private static void TryCreatePendingLineStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map, PointerReleasedEventArgs args)
        {
            // CreatePendingLine returning true gives 96, false gives 95.
            int block = (map.CreatePendingLine(args) ? 1 : 0) * 1 + 95;
            nextBlock = block;
        }

        private static object GetSelectedOriginItemStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map)
        {
            // Returns the SelectedOriginItemProperty value as stored.
            object item = map.GetValue<object>(SelectedOriginItemProperty);
            exitCode = 0;
            return item;
        }

        private static void BeginClickStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map, PointerPressedEventArgs args)
        {
            // Set on press so the move steps can tell a click is in progress; ResetClickStateStep
            // clears it on release.
            map._isPerfomingClick = true;
            // Place the pointer args on the field so it can be retrieved when the mouse moves.
            map._performingClickArgs = args;
            exitCode = 0;
        }

        private static void EndFooterContextStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref StyledElement footerOrigin, ref StyledElement footerTarget, NavigliMap map)
        {
            // Ends the footer data-context sequence with exitCode 0.
            exitCode = 0;
        }

        private static IList GetSelectedTargetItemsStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map)
        {
            // Returns the SelectedTargetItemsProperty value as stored.
            IList items = map.GetValue<IList>(SelectedTargetItemsProperty);
            exitCode = 0;
            return items;
        }

        private static void AdvanceDraggingLoopStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref IEnumerator<NavigliMapItem?> itemEnumerator, NavigliMap map)
        {
            // Same exits as MarkItemDraggingStep: more items give 258, the end gives 260.
            int block = (itemEnumerator.MoveNext() ? 1 : 0) * -2 + 260;
            nextBlock = block;
        }

        private static void SetTargetItemTemplatesStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map, Avalonia.Controls.Templates.DataTemplates templates)
        {
            // Stored at LocalValue priority, like the other setter steps.
            map.SetValue<Avalonia.Controls.Templates.DataTemplates>(TargetItemTemplatesProperty, templates, BindingPriority.LocalValue);
            exitCode = 0;
        }

        private static void UpdateOriginItemLinesStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, NavigliMap map)
        {
            // ToList takes a snapshot before ForEach, and every origin item first gets a request
            // with default restrictions.
            System.Linq.Enumerable.ToList(map.GetOriginNavigliMapItems()).ForEach((NavigliMapItem item) => item.EnqueueConnectionLinesUpdateIfNotAlreadyEnqueued());
            // Update the lines for map items that don't have AllowCrossNavigliMapConnections enabled.
            System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(map.GetOriginNavigliMapItems(), (NavigliMapItem item) => !item.AllowCrossNavigliMapConnections)).ForEach(delegate(NavigliMapItem item)
            {
                // Items that disallow cross-map connections get a second request with
                // ignoreRestrictions set, after the first pass has covered every item.
                item.EnqueueConnectionLinesUpdateIfNotAlreadyEnqueued(ignoreRestrictions: true);
            });
            exitCode = 0;
        }

        private static Avalonia.Media.PathGeometry LeaveArrowStep(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref Avalonia.Media.PathGeometry geometry, ref Avalonia.Media.BezierSegment bezier, ref Point arrowStart, ref Avalonia.Media.PathFigures figures, ref Avalonia.Media.PathFigure arrowFigure, ref Avalonia.Media.PathFigure figure, ref Avalonia.Media.PathSegments segments, ref IEnumerator<Avalonia.Media.LineSegment> lineEnumerator, ref Avalonia.Media.LineSegment line, NavigliMap map, Point start, Point end, bool pointsLeft, double offset)
        {
            // exitCode 4 with resumeBlock 187 leaves the arrow section; the null result is a
            // placeholder.
            exitCode = 4;
            resumeBlock = 187;
            Avalonia.Media.PathGeometry result = default!;
            return result;
        }
    }
}
