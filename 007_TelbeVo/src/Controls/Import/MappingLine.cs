namespace TelbeVo.Controls.Import;
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Markup.Xaml;

/// <summary>
/// Represents a line used to mark the mapping of an origin to a target
/// </summary>
[PseudoClasses(":isSourceHovered", ":isTargetHovered", ":isSourceSelected", ":isTargetSelected")]
public partial class MappingLine : Path {
    /// <summary>
    /// Context of the origin end of the line
    /// </summary>
    public static readonly StyledProperty<object> OriginContextProperty =
        AvaloniaProperty.Register<NavigliMap, object>(
            name: nameof(OriginContext),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// Context of the target end of the line
    /// </summary>
    public static readonly StyledProperty<object> TargetContextProperty =
        AvaloniaProperty.Register<NavigliMap, object>(
            name: nameof(TargetContext),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// Raised when a pseudo class of the line is set
    /// </summary>
    public event EventHandler<PseudoClassesChangedEventArgs>? PseudoClassesChanged;

    /// <summary>
    /// Initializes a new line
    /// </summary>
    public MappingLine () {
        // Loads the markup, which declares only a bare Path, so geometry and styling come from
        // whoever places the line.
        InitializeComponent();
    }

    /// <summary>
    /// Gets or sets the context of the origin
    /// </summary>
    public object? OriginContext {
        get {
            return this.GetValue(OriginContextProperty);
        }
        set {
            this.SetValue(OriginContextProperty, value);
        }
    }

    /// <summary>
    /// Gets or sets the context of the target
    /// </summary>
    public object? TargetContext {
        get {
            return this.GetValue(TargetContextProperty);
        }
        set {
            this.SetValue(TargetContextProperty, value);
        }
    }

    /// <summary>
    /// Sets or clears a pseudo class and notifies listeners
    /// </summary>
    /// <param name="key">The pseudo class</param>
    /// <param name="value">Whether the pseudo class is set</param>
    public void SetPseudoClass (string key, bool value) {
        // The pseudo class is updated before listeners run, so a handler calling HasPseudoClass
        // already sees the new state.
        Avalonia.Controls.PseudoClassesExtensions.Set(PseudoClasses, key, value);
        // Copying the delegate to a local keeps a handler removed on another thread from causing a
        // null call between the check and the invoke.
        System.EventHandler<PseudoClassesChangedEventArgs>? handler = PseudoClassesChanged;
        if (handler != null) {
            // Listeners are told even when the value did not change, so setting an already set
            // class still raises the event with a one-entry map.
            handler(this, new PseudoClassesChangedEventArgs(
                new Dictionary<string, bool>
                {
                    {key, value},
                }));
        }
    }

    /// <summary>
    /// Checks whether a pseudo class is set
    /// </summary>
    /// <param name="pseudoClass">The pseudo class</param>
    /// <returns>True if the pseudo class is set</returns>
    public bool HasPseudoClass (string pseudoClass) {
        // Reflects both classes set through SetPseudoClass and any set directly on PseudoClasses.
        return PseudoClasses.Contains(pseudoClass);
    }
}
