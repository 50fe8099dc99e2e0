/*
 * Turns a press-and-move gesture on its content into a platform drag-and-drop operation. A press
 * is captured and marked handled. A later move past the threshold starts the drag from that stored
 * press. A release without a drag replays the stored press so other handlers still receive it. The
 * nearest DragArea ancestor, found on attach, can block drags and is told when one starts and
 * ends, and the payload is DragData, optionally passed through DragDataConverter.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.VisualTree;

namespace TelbeVo.Controls.Common.NavigliDragDrop
{
    ///<summary>
    /// Displays a child control and enables dragging it to interact with other UI.
    ///</summary>
    public class DragEmitter : Panel
    {
        /// <summary>
        /// Checked per axis in device-independent units, not as a Euclidean length: a move of (3,
        /// 4) has length 5 but starts no drag, while (5, 0) does.
        /// </summary>
        private static readonly double _dragThreshold = 5.0;

        /// <summary>
        /// Set on attach and cleared on detach; null means there is no DragArea ancestor, which
        /// neither blocks drags nor receives start and end notifications.
        /// </summary>
        private DragArea? _parentDragArea;
        /// <summary>
        /// The press that may become a drag; it is non-null only between a captured press and the
        /// drag start or release that follows it.
        /// </summary>
        private PointerPressedEventArgs? _pressedEventArgs;
        /// <summary>
        /// Set just before the stored press is replayed on release, so this control's own handler
        /// lets that replay pass instead of capturing it again.
        /// </summary>
        private bool _ignoreNextPointerPressedEvent = false;
        private bool _isDragging;
        private object? _dragData;
        private IValueConverter? _dragDataConverter;
        private IDataTemplate? _indicatorTemplate;

        public static readonly DirectProperty<DragEmitter, bool> IsDraggingProperty;
        public static readonly DirectProperty<DragEmitter, object?> DragDataProperty;
        public static readonly DirectProperty<DragEmitter, IValueConverter?> DragDataConverterProperty;
        public static readonly DirectProperty<DragEmitter, IDataTemplate?> IndicatorTemplateProperty;
        public static readonly StyledProperty<bool> CanDragProperty;

        static DragEmitter()
        {
            // OneWayToSource by default, because the value is produced here and read out through
            // bindings; the property is registered without a setter.
            IsDraggingProperty =
                    AvaloniaProperty.RegisterDirect<DragEmitter, bool>(nameof(IsDragging),
                        owner => owner.IsDragging,
                        defaultBindingMode: BindingMode.OneWayToSource);
            DragDataProperty =
                    AvaloniaProperty.RegisterDirect<DragEmitter, object?>(nameof(DragData),
                        owner => owner.DragData,
                        (owner, value) => owner.DragData = value);
            DragDataConverterProperty =
                    AvaloniaProperty.RegisterDirect<DragEmitter, IValueConverter?>(nameof(DragDataConverter),
                        owner => owner.DragDataConverter,
                        (owner, value) => owner.DragDataConverter = value);
            IndicatorTemplateProperty =
                    AvaloniaProperty.RegisterDirect<DragEmitter, IDataTemplate?>(nameof(IndicatorTemplate),
                        owner => owner.IndicatorTemplate,
                        (owner, value) => owner.IndicatorTemplate = value);
            // Defaults to true, so dragging is enabled unless turned off here or by the parent
            // DragArea.
            CanDragProperty =
                    AvaloniaProperty.Register<DragEmitter, bool>(nameof(CanDrag), true);

            // A transparent rather than null background makes the whole panel area hit-testable,
            // so presses between children still reach this control.
            BackgroundProperty.OverrideDefaultValue<DragEmitter>(Brushes.Transparent);
        }

        public bool IsDragging
        {
            get { return _isDragging; }
            private set { SetAndRaise(IsDraggingProperty, ref _isDragging, value); }
        }

        public object? DragData
        {
            get { return _dragData; }
            set { SetAndRaise(DragDataProperty, ref _dragData, value); }
        }

        public IValueConverter? DragDataConverter
        {
            get { return _dragDataConverter; }
            set { SetAndRaise(DragDataConverterProperty, ref _dragDataConverter, value); }
        }

        public IDataTemplate? IndicatorTemplate
        {
            get { return _indicatorTemplate; }
            set { SetAndRaise(IndicatorTemplateProperty, ref _indicatorTemplate, value); }
        }

        public bool CanDrag
        {
            get { return GetValue(CanDragProperty); }
            set { SetValue(CanDragProperty, value); }
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            _parentDragArea = this.FindAncestorOfType<DragArea>();
        }

        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnDetachedFromVisualTree(e);
            _parentDragArea = null;
        }

        protected override void OnPointerPressed(PointerPressedEventArgs e)
        {
            base.OnPointerPressed(e);

            // Yields null when there is no DragArea, which counts as allowed; only an explicit
            // false from the area blocks the press.
            var canDrag = _parentDragArea?.CanDrag ?? null;
            if (!CanDrag || (canDrag != null && !canDrag.Value))
            {
                return;
            }

            if (_ignoreNextPointerPressedEvent)
            {
                _ignoreNextPointerPressedEvent = false;
                return;
            }

            // A press already handled by a child is left alone. Marking the captured one handled
            // keeps ancestors from reacting while a drag is still possible.
            if (!e.Handled)
            {
                _pressedEventArgs = e;
                e.Handled = true;
            }
        }

        protected override void OnPointerMoved(PointerEventArgs e)
        {
            base.OnPointerMoved(e);
            if (CanDrag && _pressedEventArgs != null)
            {
                // Both positions are relative to this control, so the vector does not depend on
                // where the control sits in the window.
                var pos = e.GetPosition(this);
                var startPos = _pressedEventArgs.GetPosition(this);
                var dragVector = pos - startPos;
                if (Math.Abs(dragVector.X) >= _dragThreshold
                    || Math.Abs(dragVector.Y) >= _dragThreshold)
                {
                    // Not awaited: the drag runs on its own while the stored press is cleared at
                    // once, so further moves cannot start a second drag.
                    StartDragAsync(_pressedEventArgs);
                    _pressedEventArgs = null;
                }
            }
        }

        protected override void OnPointerReleased(PointerReleasedEventArgs e)
        {
            // A stored press with no drag means the gesture was a click. The press is unmarked and
            // replayed so it reaches the handlers it was kept from, with the ignore flag set so
            // this control skips it.
            if (_pressedEventArgs != null)
            {
                if (IsDragging)
                {
                    _pressedEventArgs = null;
                }
                else
                {
                    _pressedEventArgs.Handled = false;
                    _ignoreNextPointerPressedEvent = true;
                    RaiseEvent(_pressedEventArgs);
                    _pressedEventArgs = null;
                }
            }

            base.OnPointerReleased(e);
        }

        private async Task StartDragAsync(PointerPressedEventArgs startEventArgs)
        {
            // The converter result is used unless the converter is absent or returns null, in
            // which case the raw DragData is sent.
            object? obj = DragDataConverter?.Convert(DragData, typeof(object), null, CultureInfo.CurrentCulture) ?? DragData;
            // A converter can return DoNothing to cancel the drag before IsDragging changes or the
            // area is notified.
            if (obj == BindingOperations.DoNothing)
            {
                return;
            }

            IsDragging = true;

            _parentDragArea?.NotifyDragStarted(this);
            // Offers copy, move and link, leaving the drop target to choose the effect.
            await DragDrop.DoDragDrop(startEventArgs, NavigliDragDrop.CreateDataTransfer(obj),
                DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
            // Reset only after DoDragDrop completes, so IsDragging stays true for the whole
            // operation.
            IsDragging = false;

            // Runs after IsDragging is reset, so the area is told of the end once the emitter
            // already reports no drag.
            _parentDragArea?.NotifyDragEnded();
        }
    }
}
