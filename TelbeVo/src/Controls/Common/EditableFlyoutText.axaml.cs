/*
 * Shows text in a text block and, when click editing is on, opens a flyout attached to that block
 * so a text box can edit the text. One property, IsFlyoutOpen, controls the flyout. A pointer
 * release sets it to true, and Enter or Escape in the box set it to false. OnPropertyChanged shows
 * or hides the flyout to match. A coerce callback keeps the property false while the control is
 * hidden or disabled. The remaining styled properties only hold values, and their accessors wrap
 * GetValue and SetValue.
 */
using System;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;

namespace TelbeVo.Controls.Common;

public partial class EditableFlyoutText : UserControl
{
    /// <summary>
    /// The flyout attached to textBlock, looked up once in the constructor. It is shown and hidden
    /// only in response to IsFlyoutOpen changing.
    /// </summary>
    private readonly FlyoutBase _flyout;

    public static readonly StyledProperty<string> TextProperty =
        AvaloniaProperty.Register<EditableFlyoutText, string>(nameof(Text));

    public static readonly StyledProperty<string> CollapsedTextProperty =
        AvaloniaProperty.Register<EditableFlyoutText, string>(nameof(CollapsedText));

    public static readonly StyledProperty<TextTrimming> TextTrimmingProperty =
        AvaloniaProperty.Register<EditableFlyoutText, TextTrimming>(nameof(TextTrimming));

    public static readonly StyledProperty<double> FlyoutWidthProperty =
        AvaloniaProperty.Register<EditableFlyoutText, double>(nameof(FlyoutWidth));

    public static readonly StyledProperty<double> FlyoutHeightProperty =
        AvaloniaProperty.Register<EditableFlyoutText, double>(nameof(FlyoutHeight));

    public static readonly StyledProperty<PlacementMode> FlyoutPlacementProperty =
        AvaloniaProperty.Register<EditableFlyoutText, PlacementMode>(nameof(FlyoutPlacement),
            PlacementMode.Center);

    public static readonly StyledProperty<PopupAnchor> FlyoutPlacementAnchorProperty =
        AvaloniaProperty.Register<EditableFlyoutText, PopupAnchor>(nameof(FlyoutPlacementAnchor));

    public static readonly StyledProperty<PopupGravity> FlyoutPlacementGravityProperty =
        AvaloniaProperty.Register<EditableFlyoutText, PopupGravity>(nameof(FlyoutPlacementGravity));

    public static readonly StyledProperty<double> FlyoutHorizontalOffsetProperty =
        AvaloniaProperty.Register<EditableFlyoutText, double>(nameof(FlyoutHorizontalOffset));

    public static readonly StyledProperty<double> FlyoutVerticalOffsetProperty =
        AvaloniaProperty.Register<EditableFlyoutText, double>(nameof(FlyoutVerticalOffset));

    /// <summary>
    /// Registered with a default of false, no inheritance, a one-way default binding and
    /// CoerceIsFlyoutOpen as the coercion step. Every set therefore passes that check before
    /// OnPropertyChanged sees the value.
    /// </summary>
    public static readonly StyledProperty<bool> IsFlyoutOpenProperty =
        AvaloniaProperty.Register<EditableFlyoutText, bool>(nameof(IsFlyoutOpen), false, false, BindingMode.OneWay,
            null, CoerceIsFlyoutOpen);

    public static readonly StyledProperty<bool> IsEditOnClickEnabledProperty =
        AvaloniaProperty.Register<EditableFlyoutText, bool>(nameof(IsEditOnClickEnabled), true);

    public static readonly StyledProperty<ICommand> CommandProperty =
        AvaloniaProperty.Register<EditableFlyoutText, ICommand>(
            nameof(Command));

    public EditableFlyoutText()
    {
        InitializeComponent();

        // Must follow InitializeComponent, which creates textBlock. The constructor throws if the
        // block carries no attached flyout, so the control cannot exist without one.
        _flyout = FlyoutBase.GetAttachedFlyout(textBlock) ?? throw new Exception("TextBoxFlyout not found");

        // Enter and Escape end the edit. The box handles both keys itself and moves the focus to a
        // parent, but the popup is a top level of its own and keeps its focus, so the box would not
        // lose it.
        textBox.AddHandler(KeyDownEvent, (sender, e) =>
        {
            // Other keys pass through untouched, so ordinary typing and caret movement stay inside
            // the box.
            if (e.Key is Key.Enter or Key.Escape)
                OnEditCompleted(sender, e);
        }, handledEventsToo: true);
    }

    /// <summary>
    /// A request to open is kept only when the control is effectively visible and enabled, and a
    /// request to close always passes. For example, setting true on a disabled control stores
    /// false. If the value was already false, nothing changes and no flyout appears.
    /// </summary>
    private static bool CoerceIsFlyoutOpen(AvaloniaObject sender, bool value)
    {
        if (!value)
            return false;
        if (sender is not EditableFlyoutText control)
            return false;
        if (!control.IsEffectivelyVisible)
            return false;
        return control.IsEffectivelyEnabled;
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Reacts to the coerced value, so the flyout opens only if coercion let true through.
        if (change.Property == IsFlyoutOpenProperty)
        {
            if (IsFlyoutOpen)
            {
                // The box is focused after ShowAt so that typing, and the Enter and Escape
                // handler, reach the box in the open popup.
                _flyout.ShowAt(textBlock);
                textBox.Focus();
            }
            else
            {
                // Runs for every change to false, including the one made by the key handler.
                _flyout.Hide();
            }
        }
    }

    public string Text
    {
        get => GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public string CollapsedText
    {
        get => GetValue(CollapsedTextProperty);
        set => SetValue(CollapsedTextProperty, value);
    }

    public double FlyoutHeight
    {
        get => GetValue(FlyoutHeightProperty);
        set => SetValue(FlyoutHeightProperty, value);
    }

    public double FlyoutWidth
    {
        get => GetValue(FlyoutWidthProperty);
        set => SetValue(FlyoutWidthProperty, value);
    }

    public PlacementMode FlyoutPlacement
    {
        get => GetValue(FlyoutPlacementProperty);
        set => SetValue(FlyoutPlacementProperty, value);
    }

    public PopupAnchor FlyoutPlacementAnchor
    {
        get => GetValue(FlyoutPlacementAnchorProperty);
        set => SetValue(FlyoutPlacementAnchorProperty, value);
    }

    public PopupGravity FlyoutPlacementGravity
    {
        get => GetValue(FlyoutPlacementGravityProperty);
        set => SetValue(FlyoutPlacementGravityProperty, value);
    }

    public double FlyoutHorizontalOffset
    {
        get => GetValue(FlyoutHorizontalOffsetProperty);
        set => SetValue(FlyoutHorizontalOffsetProperty, value);
    }

    public double FlyoutVerticalOffset
    {
        get => GetValue(FlyoutVerticalOffsetProperty);
        set => SetValue(FlyoutVerticalOffsetProperty, value);
    }

    public bool IsFlyoutOpen
    {
        get => GetValue(IsFlyoutOpenProperty);
        set => SetValue(IsFlyoutOpenProperty, value);
    }

    public bool IsEditOnClickEnabled
    {
        get => GetValue(IsEditOnClickEnabledProperty);
        set => SetValue(IsEditOnClickEnabledProperty, value);
    }

    public TextTrimming TextTrimming
    {
        get => GetValue(TextTrimmingProperty);
        set => SetValue(TextTrimmingProperty, value);
    }

    public ICommand Command
    {
        get => GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    /// <summary>
    /// When click editing is on, the release is marked handled so it does not bubble further. When
    /// it is off, the event is left unhandled.
    /// </summary>
    protected override void OnPointerReleased(PointerReleasedEventArgs e)
    {
        if (IsEditOnClickEnabled)
        {
            // Goes through coercion, so a click on a hidden or disabled control leaves the flyout
            // closed.
            IsFlyoutOpen = true;
            e.Handled = true;
        }
    }

    /// <summary>
    /// Closes through the property rather than calling Hide directly, which keeps IsFlyoutOpen in
    /// step with the popup's real state.
    /// </summary>
    private void OnEditCompleted(object? sender, RoutedEventArgs e)
    {
        IsFlyoutOpen = false;
    }
}
