/*
 * Opt-in attached behaviour that makes a control's parent Grid re-arrange when the control becomes
 * effectively visible again. Turning the value on records the control's current visibility and
 * hooks its LayoutUpdated event, and turning it off unhooks the event and drops the record. On
 * each layout pass the stored visibility is compared with the current one. When they differ, the
 * stored value is updated, and the parent Grid's arrange is invalidated only when the control has
 * just turned visible.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Reactive;
using Avalonia.VisualTree;

namespace TelbeVo.XamlUtils;

public class BrokenAvaloniaGridBehaviours
{
    /// <summary>
    /// Holds the last seen IsEffectivelyVisible value per opted-in control. Entries are held
    /// weakly, so a control removed from the UI without resetting the property can be collected.
    /// </summary>
    private static readonly ConditionalWeakTable<Control, StrongBox<bool>> _lastEffectivlyVisiblePerControl = new ConditionalWeakTable<Control, StrongBox<bool>>();

    public static readonly AttachedProperty<bool> ForceRearangeOnVisibilityChangedProperty =
        AvaloniaProperty
            .RegisterAttached<BrokenAvaloniaGridBehaviours, Control, bool>(
                "ForceRearangeOnVisibilityChanged", false);
    
    static BrokenAvaloniaGridBehaviours()
    {
        ForceRearangeOnVisibilityChangedProperty.Changed.Subscribe(new AnonymousObserver<AvaloniaPropertyChangedEventArgs<bool>>(args => 
        {
            HandleForceRearangeOnVisibilityChangedd(args.Sender, args.NewValue.GetValueOrDefault());
        }));
    }
    private static void HandleForceRearangeOnVisibilityChangedd(AvaloniaObject control, bool newValue)
    {
        if (control is not Control typedControl) return;

        if (newValue)
        {
            // The visibility is stored before subscribing, so the first layout pass compares
            // against the state at opt-in time rather than against a default false.
            _lastEffectivlyVisiblePerControl.GetValue(typedControl, _ => new StrongBox<bool>()).Value = typedControl.IsEffectivelyVisible;
            typedControl.LayoutUpdated += ControlLayoutUpdated;
        }
        else
        {
            typedControl.LayoutUpdated -= ControlLayoutUpdated;
            _lastEffectivlyVisiblePerControl.Remove(typedControl);
        }
    }

    public static bool GetForceRearangeOnVisibilityChanged(AvaloniaObject obj)
    {
        return obj.GetValue(ForceRearangeOnVisibilityChangedProperty);
    }

    public static void SetForceRearangeOnVisibilityChanged(AvaloniaObject obj, bool value)
    {
        obj.SetValue(ForceRearangeOnVisibilityChangedProperty, value);
    }

    private static void ControlLayoutUpdated(object? sender, System.EventArgs e)
    {
        if (sender is not Control originalControl)
            return;

        // If no entry exists, one is created from the current visibility, so this pass counts as
        // unchanged rather than as a transition.
        var last = _lastEffectivlyVisiblePerControl.GetValue(originalControl, _ => new StrongBox<bool>(originalControl.IsEffectivelyVisible));
        bool changed = last.Value != originalControl.IsEffectivelyVisible;

        if (changed)
        {
            last.Value = originalControl.IsEffectivelyVisible;
            // A change to hidden only updates the stored value; no re-arrange is requested.
            if (!originalControl.IsEffectivelyVisible)
                return;

            // Only the immediate visual parent is used, and only when it is a Grid; otherwise
            // nothing happens.
            var grid = originalControl.GetVisualParent<Grid>();
            if (grid is null)
                return;
            
            grid.InvalidateArrange();
        }
    }
}
