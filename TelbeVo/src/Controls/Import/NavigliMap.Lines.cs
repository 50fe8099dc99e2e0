using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using ViewModels.CommandArgs;

namespace TelbeVo.Controls.Import;

/// <summary>
/// The pending line's life (start, submit, cancel), the item states it sets and the redraw of the
/// mapping lines when the mappings change.
/// </summary>
public partial class NavigliMap
{
    private INotifyCollectionChanged? _observedMappings;

    /// <summary>
    /// The arrow head at the tip: with the tip at (100,50) pointing right, (105,46), (105,54) and
    /// the tip.
    /// </summary>
    private List<Point> GetArrowPoints(Point tip, bool pointsLeft)
    {
        var direction = pointsLeft ? -1 : 1;
        return new List<Point>(3)
        {
            tip + new Point(5 * direction, -4),
            tip + new Point(5 * direction, 4),
            tip
        };
    }

    private IEnumerable<NavigliMapItem> GetAllNavigliMapItems() => GetItems(true).Concat(GetItems(false));

    private IEnumerable<NavigliMapItem> GetOriginNavigliMapItems() => GetItems(true);

    /// <summary>
    /// Starts a line from the item under the pointer, as a held press that moves over it does.
    /// </summary>
    private bool CreatePendingLine(PointerEventArgs e)
    {
        _isHoldingClick = true;
        OnPointerMoved(this, e);
        return _pendingConnection is not null;
    }

    private void UpdatePendingLine(PointerEventArgs e) => OnPointerMoved(this, e);

    /// <summary>
    /// A line drawn from one column to the other asks the Command for the mapping, from the origin
    /// item to the target item whichever end the user started from.
    /// </summary>
    private bool SubmitPendingLine(PointerReleasedEventArgs e, bool isButtonUp)
    {
        if (_pendingConnection is not { Origin: { } first, Target: { } second })
            return false;
        var (origin, target) = first is NavigliTargetMapItem ? (second, first) : (first, second);
        if (AvailabilityPredicate?.Invoke(origin.DataContext, target.DataContext) == false)
            return false;
        ExecuteCommand(origin, target, isButtonUp ? NavigliMapDraggingStrategy.Pressed : NavigliMapDraggingStrategy.Relaxed);
        return true;
    }

    /// <summary>
    /// An origin item and a target item chosen one click after the other.
    /// </summary>
    private void _createLine()
    {
        var (origin, target) = (_selectedOriginItem, _selectedTargetItem);
        _clearSelection(target, origin);
        ExecuteCommand(origin, target, NavigliMapDraggingStrategy.Relaxed);
    }

    private void ExecuteCommand(NavigliMapItem origin, NavigliMapItem target, NavigliMapDraggingStrategy strategy)
    {
        var args = new ImportConnectionEstablishedCommandArgs(NavigliMapInputActionType.DragSubmitted,
            origin.DataContext, target.DataContext, true, strategy);
        if (Command?.CanExecute(args) == true)
            Command.Execute(args);
    }

    private void CancelPendingLine()
    {
        if (_pendingConnection is not null)
            xe_Canvas.Children.Remove(_pendingConnection.DrawingPath);
        _pendingConnection = null;
        SetPseudoclassesOnCancelPendingLine();
        IsDragging = false;
    }

    private void SetPseudoclassesOnCancelPendingLine()
    {
        foreach (var item in GetAllNavigliMapItems())
            item.Classes.Remove("highlighted");
    }

    private void _clearPseudoclassesOnMapItems()
    {
        foreach (var item in GetAllNavigliMapItems())
        {
            item.SetPseudoClass(":isDragging", false);
            item.SetPseudoClass(":isDraggingSource", false);
        }
    }

    private void ClearPseudoclassesOnValidItems()
    {
        foreach (var item in GetItems(false))
            item.SetPseudoClass(":isValidTarget", false);
    }

    private void ClearPortHoverWhileDragging(NavigliMapItem? except)
    {
        foreach (var item in GetAllNavigliMapItems().Where(item => item != except))
            item.SetPortHoveredWhileDraggingConnection(false);
    }

    /// <summary>
    /// Follows the mappings collection: each change takes the drawn lines off their items and the
    /// canvas and draws the mappings again.
    /// </summary>
    private void OnMappingsChanged()
    {
        if (_observedMappings is not null)
            _observedMappings.CollectionChanged -= OnMappingsCollectionChanged;
        _observedMappings = Mapping as INotifyCollectionChanged;
        if (_observedMappings is not null)
            _observedMappings.CollectionChanged += OnMappingsCollectionChanged;
        OnMappingsCollectionChanged(this, null);
    }

    private void OnMappingsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs? e)
    {
        foreach (var line in xe_Canvas.Children.OfType<MappingLine>().Where(line => line != _pendingConnection?.NewValue).ToList())
        {
            line.DetachEvents();
            xe_Canvas.Children.Remove(line);
        }
        EnqueueConnectionLinesUpdateIfNotAlreadyEnqueued();
    }
}
