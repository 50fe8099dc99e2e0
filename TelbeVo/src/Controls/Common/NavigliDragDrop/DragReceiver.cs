using System;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.VisualTree;

namespace TelbeVo.Controls.Common.NavigliDragDrop
{
    ///<summary>
    /// A panel that takes the data of a DragEmitter dropped on it: while the data is over it,
    /// IsDragOver is true and CursorUpdateDelegate(data, this item) picks the drop effect; a drop that
    /// IsDropValid allows runs DropCommand with { data, this item }.
    ///</summary>
    public class DragReceiver : Panel
    {
        public static readonly DirectProperty<DragReceiver, ICommand?> DropCommandProperty =
            AvaloniaProperty.RegisterDirect<DragReceiver, ICommand?>(nameof(DropCommand),
                o => o.DropCommand, (o, v) => o.DropCommand = v);

        public static readonly DirectProperty<DragReceiver, Func<object?, object?, object?>?> CursorUpdateDelegateProperty =
            AvaloniaProperty.RegisterDirect<DragReceiver, Func<object?, object?, object?>?>(nameof(CursorUpdateDelegate),
                o => o.CursorUpdateDelegate, (o, v) => o.CursorUpdateDelegate = v);

        public static readonly StyledProperty<bool> IsDropValidProperty =
            AvaloniaProperty.Register<DragReceiver, bool>(nameof(IsDropValid), true);

        public static readonly DirectProperty<DragReceiver, bool> IsDragOverProperty =
            AvaloniaProperty.RegisterDirect<DragReceiver, bool>(nameof(IsDragOver), o => o.IsDragOver);

        public static readonly DirectProperty<DragReceiver, bool> IsDragOverValidProperty =
            AvaloniaProperty.RegisterDirect<DragReceiver, bool>(nameof(IsDragOverValid), o => o.IsDragOverValid);

        private ICommand? _dropCommand;
        private Func<object?, object?, object?>? _cursorUpdateDelegate;
        private bool _isDragOver;

        public DragReceiver()
        {
            DragDrop.SetAllowDrop(this, true);
            AddHandler(DragDrop.DragEnterEvent, OnDragOver);
            AddHandler(DragDrop.DragOverEvent, OnDragOver);
            AddHandler(DragDrop.DragLeaveEvent, (_, _) => IsDragOver = false);
            AddHandler(DragDrop.DropEvent, OnDrop);
        }

        public ICommand? DropCommand
        {
            get => _dropCommand;
            set => SetAndRaise(DropCommandProperty, ref _dropCommand, value);
        }

        public Func<object?, object?, object?>? CursorUpdateDelegate
        {
            get => _cursorUpdateDelegate;
            set => SetAndRaise(CursorUpdateDelegateProperty, ref _cursorUpdateDelegate, value);
        }

        public bool IsDropValid
        {
            get => GetValue(IsDropValidProperty);
            set => SetValue(IsDropValidProperty, value);
        }

        public bool IsDragOver
        {
            get => _isDragOver;
            private set
            {
                var wasValid = IsDragOverValid;
                SetAndRaise(IsDragOverProperty, ref _isDragOver, value);
                RaisePropertyChanged(IsDragOverValidProperty, wasValid, IsDragOverValid);
            }
        }

        /// <summary>
        /// Data that this receiver takes is over it.
        /// </summary>
        public bool IsDragOverValid => IsDragOver && IsDropValid;

        private void OnDragOver(object? sender, DragEventArgs e)
        {
            IsDragOver = true;
            if (this.FindAncestorOfType<DragArea>() is { } area)
            {
                area.HoveredReceiverItem = DataContext;
            }

            var effects = CursorUpdateDelegate?.Invoke(NavigliDragDrop.GetDraggedData(e.Data), DataContext);
            e.DragEffects = !IsDropValid ? DragDropEffects.None : effects as DragDropEffects? ?? DragDropEffects.Move;
            e.Handled = true;
        }

        private void OnDrop(object? sender, DragEventArgs e)
        {
            IsDragOver = false;
            e.Handled = true;
            if (!IsDropValid)
            {
                return;
            }

            var parameter = new[] { NavigliDragDrop.GetDraggedData(e.Data), DataContext };
            if (DropCommand?.CanExecute(parameter) == true)
            {
                DropCommand.Execute(parameter);
            }
        }
    }
}
