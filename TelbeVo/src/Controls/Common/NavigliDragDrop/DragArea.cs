using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;

namespace TelbeVo.Controls.Common.NavigliDragDrop
{
    ///<summary>
    /// The panel inside which DragEmitters drag their data to DragReceivers: it knows whether a drag
    /// runs, what is dragged and which receiver item the pointer is over.
    ///</summary>
    public class DragArea : Panel
    {
        public static readonly StyledProperty<bool?> CanDragProperty =
            AvaloniaProperty.Register<DragArea, bool?>(nameof(CanDrag));

        public static readonly DirectProperty<DragArea, bool> IsDraggingProperty =
            AvaloniaProperty.RegisterDirect<DragArea, bool>(nameof(IsDragging), o => o.IsDragging);

        public static readonly DirectProperty<DragArea, object?> DraggingDataProperty =
            AvaloniaProperty.RegisterDirect<DragArea, object?>(nameof(DraggingData),
                o => o.DraggingData, (o, v) => o.DraggingData = v, defaultBindingMode: BindingMode.TwoWay);

        public static readonly DirectProperty<DragArea, object?> HoveredReceiverItemProperty =
            AvaloniaProperty.RegisterDirect<DragArea, object?>(nameof(HoveredReceiverItem),
                o => o.HoveredReceiverItem, (o, v) => o.HoveredReceiverItem = v, defaultBindingMode: BindingMode.TwoWay);

        private bool _isDragging;
        private object? _draggingData;
        private object? _hoveredReceiverItem;

        /// <summary>
        /// False blocks every emitter inside; null leaves the choice to each emitter.
        /// </summary>
        public bool? CanDrag
        {
            get => GetValue(CanDragProperty);
            set => SetValue(CanDragProperty, value);
        }

        public bool IsDragging
        {
            get => _isDragging;
            private set => SetAndRaise(IsDraggingProperty, ref _isDragging, value);
        }

        public object? DraggingData
        {
            get => _draggingData;
            set => SetAndRaise(DraggingDataProperty, ref _draggingData, value);
        }

        public object? HoveredReceiverItem
        {
            get => _hoveredReceiverItem;
            set => SetAndRaise(HoveredReceiverItemProperty, ref _hoveredReceiverItem, value);
        }

        public void NotifyDragStarted(DragEmitter emitter)
        {
            DraggingData = emitter.DragData;
            IsDragging = true;
        }

        public void NotifyDragEnded()
        {
            IsDragging = false;
            DraggingData = null;
            HoveredReceiverItem = null;
        }
    }
}
