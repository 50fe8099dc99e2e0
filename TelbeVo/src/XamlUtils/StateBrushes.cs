/*
 * Declares brush-valued attached properties so markup or styles can store one brush per visual
 * state and per part of any control, without subclassing it. There are five state groups: pointer
 * over, pressed, flyout opened, disabled and checked. Each group gets the same six slots
 * (background, foreground, foreground accent, background accent, border and icon), giving thirty
 * properties. Each property is a static field registered with StateBrushes as owner, plus a
 * Get/Set pair that only forwards to GetValue and SetValue on the element. No change handlers or
 * coercion are attached, so a stored brush changes nothing on screen until a style or template
 * elsewhere reads it.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace TelbeVo.XamlUtils;

/// <summary>
/// All members are static. The class exists here as the owner type argument in every
/// RegisterAttached call, which is what makes markup name these properties as
/// StateBrushes.Something, for example StateBrushes.PressedBorder.
/// </summary>
public class StateBrushes
{
    #region pointerover
    
    /// <summary>
    /// RegisterAttached is given only a name, so the default value is default(IBrush), which is
    /// null, and inheritance is off. A brush set on a panel is not seen by its children, and
    /// GetPointerOverBackground on an untouched control returns null, so code reading any slot
    /// should expect null.
    /// </summary>
    public static readonly AttachedProperty<IBrush> PointerOverBackgroundProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
        "PointerOverBackground");

    /// <summary>
    /// The string passed here is the name markup uses. It has to match the field name without its
    /// Property suffix and the suffix of the Get/Set methods, because attached property syntax in
    /// XAML is resolved through those static accessors; renaming only one of the three breaks the
    /// lookup.
    /// </summary>
    public static readonly AttachedProperty<IBrush> PointerOverForegroundProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
            "PointerOverForeground");
    
    /// <summary>
    /// Accent slots are separate properties, not derived from the plain ones. A style that sets
    /// only PointerOverForeground leaves PointerOverForegroundAccent null.
    /// </summary>
    public static readonly AttachedProperty<IBrush> PointerOverForegroundAccentProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
            "PointerOverForegroundAccent");
    
    public static readonly AttachedProperty<IBrush> PointerOverBackgroundAccentProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
            "PointerOverBackgroundAccent");
    
    /// <summary>
    /// Only a brush is stored for the border. Border thickness is not part of this class, so a
    /// state that should also change width needs a property from elsewhere.
    /// </summary>
    public static readonly AttachedProperty<IBrush> PointerOverBorderProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
            "PointerOverBorder");
    
    /// <summary>
    /// Typed IBrush like every other slot, so it holds the brush an icon is painted with, not an
    /// icon or geometry.
    /// </summary>
    public static readonly AttachedProperty<IBrush> PointerOverIconProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
            "PointerOverIcon");

    /// <summary>
    /// Static field initializers run before any accessor can read its field, so the first call to
    /// any Get or Set method has all thirty properties already registered.
    /// </summary>
    public static IBrush GetPointerOverBackground(AvaloniaObject element) => element.GetValue(PointerOverBackgroundProperty);
    /// <summary>
    /// SetValue stores the brush as a local value. A local value outranks style setters, so a brush
    /// set from code-behind or as an attribute beats one from a style until ClearValue removes it.
    /// </summary>
    public static void SetPointerOverBackground(AvaloniaObject element, IBrush value) => element.SetValue(PointerOverBackgroundProperty, value);

    public static IBrush GetPointerOverForeground(AvaloniaObject element) => element.GetValue(PointerOverForegroundProperty);
    public static void SetPointerOverForeground(AvaloniaObject element, IBrush value) => element.SetValue(PointerOverForegroundProperty, value);

    public static IBrush GetPointerOverForegroundAccent(AvaloniaObject element) => element.GetValue(PointerOverForegroundAccentProperty);
    public static void SetPointerOverForegroundAccent(AvaloniaObject element, IBrush value) => element.SetValue(PointerOverForegroundAccentProperty, value);

    public static IBrush GetPointerOverBackgroundAccent(AvaloniaObject element) => element.GetValue(PointerOverBackgroundAccentProperty);
    public static void SetPointerOverBackgroundAccent(AvaloniaObject element, IBrush value) => element.SetValue(PointerOverBackgroundAccentProperty, value);

    public static IBrush GetPointerOverBorder(AvaloniaObject element) => element.GetValue(PointerOverBorderProperty);
    public static void SetPointerOverBorder(AvaloniaObject element, IBrush value) => element.SetValue(PointerOverBorderProperty, value);

    public static IBrush GetPointerOverIcon(AvaloniaObject element) => element.GetValue(PointerOverIconProperty);
    public static void SetPointerOverIcon(AvaloniaObject element, IBrush value) => element.SetValue(PointerOverIconProperty, value);

    #endregion

    #region pressed
    
    /// <summary>
    /// Pressed and pointer-over are independent properties. When a control is in both states at
    /// once, which brush shows depends on the order of the styles that read them, not on anything
    /// in this class.
    /// </summary>
    public static readonly AttachedProperty<IBrush> PressedBackgroundProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
            "PressedBackground");
    
    public static readonly AttachedProperty<IBrush> PressedForegroundProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
            "PressedForeground");
    
    public static readonly AttachedProperty<IBrush> PressedForegroundAccentProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
            "PressedForegroundAccent");
    
    public static readonly AttachedProperty<IBrush> PressedBackgroundAccentProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
            "PressedBackgroundAccent");
    
    public static readonly AttachedProperty<IBrush> PressedBorderProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
            "PressedBorder");
    
    public static readonly AttachedProperty<IBrush> PressedIconProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
            "PressedIcon");

    /// <summary>
    /// GetValue returns the effective value after local values, styles and animations are resolved.
    /// That can differ from what SetPressedBackground last stored, for example while an animation
    /// on this property runs.
    /// </summary>
    public static IBrush GetPressedBackground(AvaloniaObject element) => element.GetValue(PressedBackgroundProperty);
    public static void SetPressedBackground(AvaloniaObject element, IBrush value) => element.SetValue(PressedBackgroundProperty, value);

    public static IBrush GetPressedForeground(AvaloniaObject element) => element.GetValue(PressedForegroundProperty);
    public static void SetPressedForeground(AvaloniaObject element, IBrush value) => element.SetValue(PressedForegroundProperty, value);

    public static IBrush GetPressedForegroundAccent(AvaloniaObject element) => element.GetValue(PressedForegroundAccentProperty);
    public static void SetPressedForegroundAccent(AvaloniaObject element, IBrush value) => element.SetValue(PressedForegroundAccentProperty, value);

    public static IBrush GetPressedBackgroundAccent(AvaloniaObject element) => element.GetValue(PressedBackgroundAccentProperty);
    public static void SetPressedBackgroundAccent(AvaloniaObject element, IBrush value) => element.SetValue(PressedBackgroundAccentProperty, value);

    public static IBrush GetPressedBorder(AvaloniaObject element) => element.GetValue(PressedBorderProperty);
    public static void SetPressedBorder(AvaloniaObject element, IBrush value) => element.SetValue(PressedBorderProperty, value);

    public static IBrush GetPressedIcon(AvaloniaObject element) => element.GetValue(PressedIconProperty);
    public static void SetPressedIcon(AvaloniaObject element, IBrush value) => element.SetValue(PressedIconProperty, value);

    #endregion
    
    #region flyout opened
    
        /// <summary>
        /// Registration matches the other groups: host type Control, value type IBrush, no default
        /// and not inherited. Any IBrush can be stored, including gradient or image brushes.
        /// </summary>
        public static readonly AttachedProperty<IBrush> FlyoutOpenedBackgroundProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
                "FlyoutOpenedBackground");
    
        public static readonly AttachedProperty<IBrush> FlyoutOpenedForegroundProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
                "FlyoutOpenedForeground");
    
        public static readonly AttachedProperty<IBrush> FlyoutOpenedForegroundAccentProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
                "FlyoutOpenedForegroundAccent");
    
        public static readonly AttachedProperty<IBrush> FlyoutOpenedBackgroundAccentProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
                "FlyoutOpenedBackgroundAccent");
    
        public static readonly AttachedProperty<IBrush> FlyoutOpenedBorderProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
                "FlyoutOpenedBorder");
    
        public static readonly AttachedProperty<IBrush> FlyoutOpenedIconProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
                "FlyoutOpenedIcon");

        /// <summary>
        /// The accessors do no null or type checks. Passing a null element throws
        /// NullReferenceException at the GetValue or SetValue call.
        /// </summary>
        public static IBrush GetFlyoutOpenedBackground(AvaloniaObject element) => element.GetValue(FlyoutOpenedBackgroundProperty);
        public static void SetFlyoutOpenedBackground(AvaloniaObject element, IBrush value) => element.SetValue(FlyoutOpenedBackgroundProperty, value);

        public static IBrush GetFlyoutOpenedForeground(AvaloniaObject element) => element.GetValue(FlyoutOpenedForegroundProperty);
        public static void SetFlyoutOpenedForeground(AvaloniaObject element, IBrush value) => element.SetValue(FlyoutOpenedForegroundProperty, value);

        public static IBrush GetFlyoutOpenedForegroundAccent(AvaloniaObject element) => element.GetValue(FlyoutOpenedForegroundAccentProperty);
        public static void SetFlyoutOpenedForegroundAccent(AvaloniaObject element, IBrush value) => element.SetValue(FlyoutOpenedForegroundAccentProperty, value);

        public static IBrush GetFlyoutOpenedBackgroundAccent(AvaloniaObject element) => element.GetValue(FlyoutOpenedBackgroundAccentProperty);
        public static void SetFlyoutOpenedBackgroundAccent(AvaloniaObject element, IBrush value) => element.SetValue(FlyoutOpenedBackgroundAccentProperty, value);

        public static IBrush GetFlyoutOpenedBorder(AvaloniaObject element) => element.GetValue(FlyoutOpenedBorderProperty);
        public static void SetFlyoutOpenedBorder(AvaloniaObject element, IBrush value) => element.SetValue(FlyoutOpenedBorderProperty, value);

        public static IBrush GetFlyoutOpenedIcon(AvaloniaObject element) => element.GetValue(FlyoutOpenedIconProperty);
        public static void SetFlyoutOpenedIcon(AvaloniaObject element, IBrush value) => element.SetValue(FlyoutOpenedIconProperty, value);

        #endregion
    
    #region disabled
    
        /// <summary>
        /// These slots are storage only. Nothing in this class watches IsEnabled, so a disabled
        /// control shows these brushes only if a style for that state reads them back.
        /// </summary>
        public static readonly AttachedProperty<IBrush> DisabledBackgroundProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
                "DisabledBackground");
    
        public static readonly AttachedProperty<IBrush> DisabledForegroundProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
                "DisabledForeground");
    
        public static readonly AttachedProperty<IBrush> DisabledForegroundAccentProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
                "DisabledForegroundAccent");
    
        public static readonly AttachedProperty<IBrush> DisabledBackgroundAccentProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
                "DisabledBackgroundAccent");
    
        public static readonly AttachedProperty<IBrush> DisabledBorderProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
                "DisabledBorder");
    
        public static readonly AttachedProperty<IBrush> DisabledIconProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
                "DisabledIcon");

        /// <summary>
        /// As with the other groups, a value set here stays on the element after it becomes enabled
        /// again; only ClearValue or another SetValue removes it.
        /// </summary>
        public static IBrush GetDisabledBackground(AvaloniaObject element) => element.GetValue(DisabledBackgroundProperty);
        public static void SetDisabledBackground(AvaloniaObject element, IBrush value) => element.SetValue(DisabledBackgroundProperty, value);

        public static IBrush GetDisabledForeground(AvaloniaObject element) => element.GetValue(DisabledForegroundProperty);
        public static void SetDisabledForeground(AvaloniaObject element, IBrush value) => element.SetValue(DisabledForegroundProperty, value);

        public static IBrush GetDisabledForegroundAccent(AvaloniaObject element) => element.GetValue(DisabledForegroundAccentProperty);
        public static void SetDisabledForegroundAccent(AvaloniaObject element, IBrush value) => element.SetValue(DisabledForegroundAccentProperty, value);

        public static IBrush GetDisabledBackgroundAccent(AvaloniaObject element) => element.GetValue(DisabledBackgroundAccentProperty);
        public static void SetDisabledBackgroundAccent(AvaloniaObject element, IBrush value) => element.SetValue(DisabledBackgroundAccentProperty, value);

        public static IBrush GetDisabledBorder(AvaloniaObject element) => element.GetValue(DisabledBorderProperty);
        public static void SetDisabledBorder(AvaloniaObject element, IBrush value) => element.SetValue(DisabledBorderProperty, value);

        public static IBrush GetDisabledIcon(AvaloniaObject element) => element.GetValue(DisabledIconProperty);
        public static void SetDisabledIcon(AvaloniaObject element, IBrush value) => element.SetValue(DisabledIconProperty, value);

        #endregion
    
    #region checked
    
        /// <summary>
        /// The checked group follows the same six-slot pattern. A style for a checked toggle can
        /// set CheckedBackground while leaving CheckedBorder unset, and the border slot then stays
        /// null rather than copying the background.
        /// </summary>
        public static readonly AttachedProperty<IBrush> CheckedBackgroundProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
                "CheckedBackground");
    
        public static readonly AttachedProperty<IBrush> CheckedForegroundProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
                "CheckedForeground");
    
        public static readonly AttachedProperty<IBrush> CheckedForegroundAccentProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
                "CheckedForegroundAccent");
    
        public static readonly AttachedProperty<IBrush> CheckedBackgroundAccentProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
                "CheckedBackgroundAccent");
    
        public static readonly AttachedProperty<IBrush> CheckedBorderProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
                "CheckedBorder");
    
        public static readonly AttachedProperty<IBrush> CheckedIconProperty = AvaloniaProperty.RegisterAttached<StateBrushes, Control, IBrush>(
                "CheckedIcon");

        /// <summary>
        /// Example: setting a brush with SetCheckedBackground and then calling GetCheckedBackground
        /// on the same control returns that brush, unless a higher-priority value such as a running
        /// animation is active.
        /// </summary>
        public static IBrush GetCheckedBackground(AvaloniaObject element) => element.GetValue(CheckedBackgroundProperty);
        public static void SetCheckedBackground(AvaloniaObject element, IBrush value) => element.SetValue(CheckedBackgroundProperty, value);

        public static IBrush GetCheckedForeground(AvaloniaObject element) => element.GetValue(CheckedForegroundProperty);
        public static void SetCheckedForeground(AvaloniaObject element, IBrush value) => element.SetValue(CheckedForegroundProperty, value);

        public static IBrush GetCheckedForegroundAccent(AvaloniaObject element) => element.GetValue(CheckedForegroundAccentProperty);
        public static void SetCheckedForegroundAccent(AvaloniaObject element, IBrush value) => element.SetValue(CheckedForegroundAccentProperty, value);

        public static IBrush GetCheckedBackgroundAccent(AvaloniaObject element) => element.GetValue(CheckedBackgroundAccentProperty);
        public static void SetCheckedBackgroundAccent(AvaloniaObject element, IBrush value) => element.SetValue(CheckedBackgroundAccentProperty, value);

        public static IBrush GetCheckedBorder(AvaloniaObject element) => element.GetValue(CheckedBorderProperty);
        public static void SetCheckedBorder(AvaloniaObject element, IBrush value) => element.SetValue(CheckedBorderProperty, value);

        /// <summary>
        /// Slots never fall back to one another or to another group. Reading CheckedIcon on a
        /// control where only CheckedForeground and PointerOverIcon were set still gives null.
        /// </summary>
        public static IBrush GetCheckedIcon(AvaloniaObject element) => element.GetValue(CheckedIconProperty);
        public static void SetCheckedIcon(AvaloniaObject element, IBrush value) => element.SetValue(CheckedIconProperty, value);

    #endregion
}
