/*
 * Drives a drag-to-connect gesture between ports. Pressing a port adds or replaces the pending
 * line and runs the drag-started command with the port control's data context. Each pointer move
 * marks the port under the pointer as pressed-hovered and moves the pending line's end point.
 * Releasing either drops the line, or runs the submit command and then drops it. Changes to
 * DraggedSourceContext queue a line update.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Input;
using Avalonia.VisualTree;

namespace TelbeVo.Controls.Common.NavigliGraph;

public partial class NavigliGraph : ContentControl
{
    #region Public Properties

    public DraggingStrategy DraggingStrategy
    {
        get => _draggingStrategy;
        set => _draggingStrategy = value;
    }

    internal object? DraggedSourceContext
    {
        get => _draggedSourceContext;
        // Raising the change lets HandlePostElementPropertyChanged queue a line update.
        private set => SetAndRaise(DraggedSourceContextProperty, ref _draggedSourceContext,
            value);
    }

    public bool UseManualValidationForConnectionInputs => _useManualValidationForConnectionInputs;

    public static bool? GetNotifyIsSelected(Control element)
    {
        return element.GetValue(NotifyIsSelectedProperty);
    }

    #endregion

    #region Event Handlers

    private void HandlePostElementPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        if (change.Property == DraggedSourceContextProperty)
        {
            EnqueueLineUpdate(true);
        }
    }

    private void HandlePortPointerPressed(PortData portData, PointerPressedEventArgs args)
    {
        AddOrReplacePendingLine(portData);
        DragStartedCommand?.Execute(portData.PortControl.DataContext);
    }

    private void HandlePortPointerReleased(PortData portData, PointerReleasedEventArgs args)
    {
        if (!ShouldAllowToSubmitPort(portData))
        {
            // A rejected port ends the drag without running the submit command.
            RemovePendingLine();
            return;
        }

        // The parameter holds the pending line's context first, then the released port's context.
        DragSubmittedCommand?.Execute(new object?[] { _pendingLine!.DataContext, portData.PortDataContext });
        RemovePendingLine();
    }

    #endregion

    private void HandlePointerMoved(PointerEventArgs args)
    {
        SetPressedHoveredStateOnPort(_portDataSet.FindInvokedPortData(this, args), true);
        // The end point is measured relative to _canvas.
        _pendingLine?.UpdateGeometryEndPoint(args.GetPosition(_canvas));
    }
}
