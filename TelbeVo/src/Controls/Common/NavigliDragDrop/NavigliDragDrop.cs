/*
 * Gives Avalonia controls auto-scrolling while something is dragged over them, and packs and
 * unpacks the dragged payload. Setting AllowScrollingWhileDrag on a control hooks its visual-tree
 * attach and detach events, which add or remove routed drag handlers. Each DragOver finds the
 * scroll viewer under the cursor and, near its top or bottom edge, starts a shared timer that
 * shifts the vertical offset 10 pixels every 50 ms. The timer, its target and its direction are
 * static, so only one area scrolls at a time across all controls. CreateDataTransfer and
 * GetDraggedData are used as a pair, and on macOS the payload lives in a static cache until
 * ResetDraggingMacOSObject clears it.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Reactive;
using Avalonia.Threading;
using Avalonia.VisualTree;


namespace TelbeVo.Controls.Common.NavigliDragDrop
{
    public partial class NavigliDragDrop
    {
        /// <summary>
        /// Paired with the 10-pixel step, a 50 ms interval gives about 200 pixels of scrolling per
        /// second.
        /// </summary>
        private static readonly TimeSpan _scrollableAreaScrollingInterval;

        // The number of pixels that will be scrolled each timer 'tick'.
        private static readonly double _scrollableAreaScrollUnitOffset;

        // The minimum distance between the boundary of the control and the cursor before which scrolling is prompted when a dragged item is hovered over it.
        private static readonly double _scrollableAreaEdgeTreshold;

        /// <summary>
        /// Target of the timer ticks; null makes a tick do nothing, which is how stopping takes
        /// effect even if a tick is already queued.
        /// </summary>
        private static ScrollViewer _scrollableArea;
        private static ScrollingDirection _requestedScrollDirection;
        private enum ScrollingDirection { Upward, Downward }

        private static DispatcherTimer _timer;
        
        public static readonly AttachedProperty<bool> AllowScrollingWhileDragProperty;

        private static readonly string _navigliDragDropDataFormat;

        /// <summary>
        /// Set by CreateDataTransfer on macOS and kept until ResetDraggingMacOSObject, so on macOS
        /// GetDraggedData returns it ahead of anything in the data object.
        /// </summary>
        private static object _draggingMacOSObject;

        public static string NavigliDragDropDataFormat => _navigliDragDropDataFormat;

        public static bool GetAllowScrollingWhileDrag(Control control)
        {
            return control.GetValue(AllowScrollingWhileDragProperty);
        }

        public static void SetAllowScrollingWhileDrag(Control control, bool value)
        {
            control.SetValue(AllowScrollingWhileDragProperty, value);
        }

        static NavigliDragDrop()
        {
            _scrollableAreaScrollingInterval = TimeSpan.FromMilliseconds(50);
            _scrollableAreaScrollUnitOffset = 10;
            _scrollableAreaEdgeTreshold = 25;
            _timer = new DispatcherTimer() { Interval = _scrollableAreaScrollingInterval };

            // Registered with a default of false and no inheritance, so only controls that set it
            // explicitly get the drag handlers.
            AllowScrollingWhileDragProperty = AvaloniaProperty.RegisterAttached< NavigliDragDrop, Control, bool>(
                "AllowScrollingWhileDrag", false, false, BindingMode.OneWay);

            _navigliDragDropDataFormat = "com.rendaren.milanmanager.naviglidraganddrop";
            _timer.Tick += ScrollableTick;
            // The property's changes are how the handlers get wired. Because the handler only
            // subscribes to attach events, the property must be set before the control enters the
            // visual tree for its drag handlers to be added.
            AllowScrollingWhileDragProperty.Changed.Subscribe(new AnonymousObserver<AvaloniaPropertyChangedEventArgs<bool>>(args => HandleAllowScrollingWhileDragChanged(args.Sender, args.NewValue.GetValueOrDefault<bool>())));
        }

        private static void HandleAllowScrollingWhileDragChanged(AvaloniaObject sender, bool handle)
        {
            var control = sender as Control;
            if (control == null)
            {
                return;
            }

            if (handle)
            {
                // True subscribes to attach and detach, and false removes those subscriptions.
                control.AttachedToVisualTree += ScrollingControlAttachedToVisualTree;
                control.DetachedFromVisualTree += ScrollingControlDetachedFromVisualTree;
            }
            else
            {
                control.AttachedToVisualTree -= ScrollingControlAttachedToVisualTree;
                control.DetachedFromVisualTree -= ScrollingControlDetachedFromVisualTree;
            }
        }

        private static void ScrollableTick(object sender, EventArgs e)
        {
            if (_scrollableArea == null)
            {
                return;
            }

            var offset = _scrollableArea.Offset;
            // Moves only the vertical offset by one step, for example from 100 to 90 when
            // scrolling upward or to 110 when scrolling downward.
            _scrollableArea.Offset = new Vector(offset.X, offset.Y + (_scrollableAreaScrollUnitOffset * (_requestedScrollDirection == ScrollingDirection.Upward ? -1 : 1)));
        }

        // Finds the first scrolling area that can be scrolled given the current cursor position
        // This also helps to avoid propagating DragEvents to parent controls that could be dragged-over themselves
        private static ScrollViewer FindTargetScrollViewer(Control control, Point point)
        {
            // A control that is itself a ScrollViewer is returned whatever the point is.
            if (control is ScrollViewer scrollViewer)
            {
                return scrollViewer;
            }

            // Avalonia's InputHitTest does not work for ScrollViewer because it does not participate to layout
            // see: https://github.com/AvaloniaUI/Avalonia/discussions/13354#discussioncomment-9265148
            var visual = control.InputHitTest(point) as Visual;
            // Walks up from the hit-tested visual, including the visual itself, and takes the
            // first ScrollViewer whose vertical scroll bar is not Disabled; it returns null when
            // nothing is hit or no such ancestor exists.
            scrollViewer = visual?.FindAncestorOfType<ScrollViewer>(true, static p => p.VerticalScrollBarVisibility != ScrollBarVisibility.Disabled);

            return scrollViewer;
        }

        private static void ScrollingControlAttachedToVisualTree(object sender, Avalonia.VisualTreeAttachmentEventArgs e)
        {
            var control = sender as Control;
            if (control == null)
            {
                return;
            }

            // Register scrolling drag&drop event handlers
            control.SetValue(Avalonia.Input.DragDrop.AllowDropProperty, true);
            // Events already marked handled are skipped. DragLeave shares the over handler, so the
            // leave position decides again whether scrolling continues or stops.
            control.AddHandler(Avalonia.Input.DragDrop.DragOverEvent, DragOverHandler, Avalonia.Interactivity.RoutingStrategies.Direct | Avalonia.Interactivity.RoutingStrategies.Bubble, handledEventsToo:false);
            control.AddHandler(Avalonia.Input.DragDrop.DragLeaveEvent, DragOverHandler, Avalonia.Interactivity.RoutingStrategies.Direct | Avalonia.Interactivity.RoutingStrategies.Bubble, handledEventsToo:false);
            control.AddHandler(Avalonia.Input.DragDrop.DropEvent, DragDroppedHandler, Avalonia.Interactivity.RoutingStrategies.Direct | Avalonia.Interactivity.RoutingStrategies.Bubble, handledEventsToo:false);
        }

        private static void ScrollingControlDetachedFromVisualTree(object sender, Avalonia.VisualTreeAttachmentEventArgs e)
        {
            var control = sender as Control;
            if (control == null)
            {
                return;
            }

            // Unregister scrolling drag&drop event handlers
            control.RemoveHandler(Avalonia.Input.DragDrop.DragOverEvent, DragOverHandler);
            control.RemoveHandler(Avalonia.Input.DragDrop.DragLeaveEvent, DragOverHandler);
            control.RemoveHandler(Avalonia.Input.DragDrop.DropEvent, DragDroppedHandler);
        }

        private static void StopScrollingScrollableArea()
        {
            // Clearing the target as well as stopping the timer means a stale tick cannot scroll
            // the previous viewer.
            _timer.Stop();
            _scrollableArea = null;
        }

        private static void StartScrollingScrollableArea(ScrollingDirection direction, ScrollViewer scrollViewer)
        {
            // Every DragOver inside an edge band calls this again, which replaces the direction
            // and the target of the shared timer.
            _requestedScrollDirection = direction;
            _scrollableArea = scrollViewer;
            _timer.Start();
        }

        public static void StopScrolling()
        {
            StopScrollingScrollableArea();
        }

        public static void ResetDraggingMacOSObject()
        {
            _draggingMacOSObject = null;
        }

        public static DataObject CreateDataTransfer(object data)
        {
            var dataTransfer = new DataObject();

            // Outside macOS the payload goes into the data object under the custom format. On
            // macOS it is cached in the static field instead.
            if (OperatingSystem.IsMacOS())
            {
                // On macOS the original dragged object can't be retrieved back from the drag data, so it is cached
                // see: https://github.com/AvaloniaUI/Avalonia/issues/10848
                // and: https://github.com/AvaloniaUI/Avalonia/issues/10757
                _draggingMacOSObject = data;
                // A text entry is placed so the drag carries some data, and GetDraggedData returns
                // the cached object rather than this text while the cache is set.
                dataTransfer.Set(DataFormats.Text, "com.rendaren.milanmanager.emptydataplaceholder");
                return dataTransfer;
            }

            dataTransfer.Set(NavigliDragDropDataFormat, data);
            return dataTransfer;
        }

        public static object GetDraggedData(IDataObject dataTransfer)
        {
            // Lookup order is the macOS cache, then the custom format, then files as an array of
            // local path strings, then text, and finally null.
            if (OperatingSystem.IsMacOS() && _draggingMacOSObject != null)
            {
                return _draggingMacOSObject;
            }

            if (dataTransfer.Contains(NavigliDragDropDataFormat))
            {
                return dataTransfer.Get(NavigliDragDropDataFormat);
            }

            var files = dataTransfer.GetFiles();
            if (files != null)
            {
                return files.Select(f => f.Path.LocalPath).ToArray();
            }

            var text = dataTransfer.GetText();
            if (text != null)
            {
                return text;
            }

            return null;
        }

        private static void DragDroppedHandler(object? sender, DragEventArgs e)
        {
            StopScrollingScrollableArea();
        }

        private static void DragOverHandler(object? sender, DragEventArgs e)
        {
            var control = sender as Control;
            if (control == null)
            {
                return;
            }

            var scrollViewer = FindTargetScrollViewer(control,point:e.GetPosition(control));
            // Scrolling is done only when the scroll viewer is the control itself or lies inside
            // it, so scroll viewers that are ancestors of the control are ignored and any running
            // scroll is stopped.
            if (scrollViewer == null || !scrollViewer.GetSelfAndVisualAncestors().Any(v => v == control))
            {
                StopScrollingScrollableArea();
                return;
            }
            
            var point = e.GetPosition(scrollViewer);
            var yPosition = point.Y;

            // With a viewer 300 pixels tall and the 25-pixel threshold, a y in [0, 25) scrolls
            // upward, a y in [275, 300) scrolls downward, and any other y stops.
            if (yPosition >= 0 && yPosition < _scrollableAreaEdgeTreshold)
            {
                StartScrollingScrollableArea(ScrollingDirection.Upward, scrollViewer);
                return;
            }

            if (yPosition >= scrollViewer.Bounds.Height - _scrollableAreaEdgeTreshold && yPosition < scrollViewer.Bounds.Height)
            {
                StartScrollingScrollableArea(ScrollingDirection.Downward, scrollViewer);
                return;
            }

            // Reached when the cursor is in the middle of the viewer or outside its bounds.
            StopScrollingScrollableArea();
        }
    }
}
