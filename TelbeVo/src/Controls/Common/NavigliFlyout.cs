/*
 * Extends Avalonia's Flyout with sizing limits, resize and drag flags, a gate that can stop
 * opening, and a persistent mode. Its styled properties are bound into a NavigliFlyoutPresenter
 * built in CreatePresenter, so values set on the flyout reach the presenter. OnOpening may cancel
 * the open or turn off light dismiss. OnOpened settles the placement through PopupUtils, applies
 * offsets for it, and hooks a focus handler that selects the text of a focused TextBox. The
 * handler unhooks itself on the first focus event and is also unhooked in OnClosed.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;
using Avalonia.Input;
using TelbeVo.Utils;

namespace TelbeVo.Controls.Common;

public class NavigliFlyout : Flyout
{
    /// <summary>
    /// Attached bool, false by default, that can be set on any Control through GetIsDragThumb and
    /// SetIsDragThumb.
    /// </summary>
    public static readonly AttachedProperty<bool> IsDragThumbProperty = AvaloniaProperty.RegisterAttached<NavigliFlyout, Control, bool>("IsDragThumb");
    public static readonly StyledProperty<bool> ApplyDefaultOffsetsProperty = AvaloniaProperty.Register<NavigliFlyout, bool>(nameof(ApplyDefaultOffsets), true);
    public static readonly StyledProperty<bool> CanResizeProperty = AvaloniaProperty.Register<NavigliFlyout, bool>(nameof(CanResize));
    public static readonly StyledProperty<bool> CanDragProperty = AvaloniaProperty.Register<NavigliFlyout, bool>(nameof(CanDrag));
    public static readonly StyledProperty<bool> CanOpenProperty = AvaloniaProperty.Register<NavigliFlyout, bool>(nameof(CanOpen), true);
    /// <summary>
    /// NaN by default, meaning no fixed width is given; the value is bound to the presenter's
    /// FlyoutWidth.
    /// </summary>
    public static readonly StyledProperty<double> WidthProperty = AvaloniaProperty.Register<NavigliFlyout, double>(nameof(Width), Double.NaN);
    public static readonly StyledProperty<double> HeightProperty = AvaloniaProperty.Register<NavigliFlyout, double>(nameof(Height), Double.NaN);
    /// <summary>
    /// The defaults limit the flyout to 600 by 600 at most and 24 by 24 at least; they are bound to
    /// the presenter's max and min properties.
    /// </summary>
    public static readonly StyledProperty<double> MaxWidthProperty = AvaloniaProperty.Register<NavigliFlyout, double>(nameof(MaxWidth), 600);
    public static readonly StyledProperty<double> MaxHeightProperty = AvaloniaProperty.Register<NavigliFlyout, double>(nameof(MaxHeight), 600);
    public static readonly StyledProperty<double> MinWidthProperty = AvaloniaProperty.Register<NavigliFlyout, double>(nameof(MinWidth), 24);
    public static readonly StyledProperty<double> MinHeightProperty = AvaloniaProperty.Register<NavigliFlyout, double>(nameof(MinHeight), 24);
    public static readonly StyledProperty<bool> PreserveDimensionsProperty = AvaloniaProperty.Register<NavigliFlyout, bool>(nameof(PreserveDimensions));
    public static readonly StyledProperty<bool> IsPersistentProperty = AvaloniaProperty.Register<NavigliFlyout, bool>(nameof(IsPersistent));
    public static readonly StyledProperty<Thickness> PaddingProperty = AvaloniaProperty.Register<NavigliFlyout, Thickness>(nameof(Padding));

    /// <summary>
    /// Written only in OnOpened, so before the first open it holds the enum's default value.
    /// </summary>
    private PlacementMode _actualPlacement;

    public static bool GetIsDragThumb(AvaloniaObject element) => element.GetValue(IsDragThumbProperty);

    public static void SetIsDragThumb(AvaloniaObject element, bool value) => element.SetValue(IsDragThumbProperty, value);

    public bool ApplyDefaultOffsets
    {
        get => this.GetValue(ApplyDefaultOffsetsProperty);
        set => this.SetValue(ApplyDefaultOffsetsProperty, value);
    }

    public bool CanResize
    {
        get => this.GetValue(CanResizeProperty);
        set => this.SetValue(CanResizeProperty, value);
    }

    public bool CanDrag
    {
        get => this.GetValue(CanDragProperty);
        set => this.SetValue(CanDragProperty, value);
    }

    public bool CanOpen
    {
        get => this.GetValue(CanOpenProperty);
        set => this.SetValue(CanOpenProperty, value);
    }

    public double Width
    {
        get => this.GetValue(WidthProperty);
        set => this.SetValue(WidthProperty, value);
    }

    public double Height
    {
        get => this.GetValue(HeightProperty);
        set => this.SetValue(HeightProperty, value);
    }

    public double MaxWidth
    {
        get => this.GetValue(MaxWidthProperty);
        set => this.SetValue(MaxWidthProperty, value);
    }

    public double MaxHeight
    {
        get => this.GetValue(MaxHeightProperty);
        set => this.SetValue(MaxHeightProperty, value);
    }

    public double MinWidth
    {
        get => this.GetValue(MinWidthProperty);
        set => this.SetValue(MinWidthProperty, value);
    }

    public double MinHeight
    {
        get => this.GetValue(MinHeightProperty);
        set => this.SetValue(MinHeightProperty, value);
    }

    public bool PreserveDimensions
    {
        get => this.GetValue(PreserveDimensionsProperty);
        set => this.SetValue(PreserveDimensionsProperty, value);
    }

    public bool IsPersistent
    {
        get => this.GetValue(IsPersistentProperty);
        set => this.SetValue(IsPersistentProperty, value);
    }

    public Thickness Padding
    {
        get => this.GetValue(PaddingProperty);
        set => this.SetValue(PaddingProperty, value);
    }

    /// <summary>
    /// Reports the placement settled by the most recent OnOpened, which can differ from the
    /// placement the caller requested.
    /// </summary>
    public PlacementMode ActualPlacement => this._actualPlacement;

    protected override void OnOpening(CancelEventArgs e)
    {
        base.OnOpening(e);

        // This check comes after base.OnOpening, so a cancel here holds even if the base left the
        // open allowed. The method keeps running after cancelling, so the persistent settings
        // below are still applied.
        if (!this.CanOpen)
        {
            e.Cancel = true;
        }

        if (!this.IsPersistent)
        {
            return;
        }

        // With light dismiss off, a click outside does not close the flyout. The pass-through lets
        // that click still reach the controls underneath.
        this.Popup.IsLightDismissEnabled = false;
        this.Popup.OverlayDismissEventPassThrough = true;
    }

    protected override void OnOpened()
    {
        // Pointer placement keeps sliding on both axes so the popup stays on screen near the
        // pointer. Other placements are resolved once, written back to the popup, and constraint
        // adjustment is cleared. This keeps the positioner from moving the popup away from the
        // placement the offsets below are computed for.
        if (this.Popup.Placement == PlacementMode.Pointer)
        {
            this.Popup.PlacementConstraintAdjustment = PopupPositionerConstraintAdjustment.SlideX | PopupPositionerConstraintAdjustment.SlideY;
            this._actualPlacement = PlacementMode.Pointer;
        }
        else
        {
            this._actualPlacement = PopupUtils.ResolveActualPlacement(this.Popup);

            this.Popup.Placement = this._actualPlacement;
            this.Popup.PlacementConstraintAdjustment = PopupPositionerConstraintAdjustment.None;
        }

        this.Popup.GotFocus += this.PopupGotFocus;

        // Offsets are chosen per placement, so they must be applied after _actualPlacement is
        // final.
        var offsets = this.ApplyDefaultOffsets ? PopupUtils.DefaultOffsets : PopupUtils.ZeroOffsets;
        PopupUtils.ApplyOffsets(this.Popup, this._actualPlacement, offsets);

        // Called last, so whatever base.OnOpened triggers sees the final placement and offsets.
        base.OnOpened();
    }

    protected override void OnClosed()
    {
        base.OnClosed();
        // Unhooks the handler when no focus event arrived while the flyout was open. Removing a
        // handler that is no longer attached does nothing.
        this.Popup.GotFocus -= this.PopupGotFocus;
    }

    private void PopupGotFocus(object? sender, GotFocusEventArgs e)
    {
        // The handler removes itself on either branch, so only the first focus event after opening
        // counts. If a Button takes focus first, a TextBox focused later is not selected.
        if (e.Source is not TextBox box)
        {
            this.Popup.GotFocus -= this.PopupGotFocus;
            return;
        }

        box.SelectAll();
        this.Popup.GotFocus -= this.PopupGotFocus;
    }

    /// <summary>
    /// Each indexer pair binds a presenter property to the matching flyout property; for example,
    /// Width feeds FlyoutWidth and PreserveDimensions feeds PreserveFlyoutDimensions. The presenter
    /// also receives this.Popup.
    /// </summary>
    protected override Control CreatePresenter() => new NavigliFlyoutPresenter(this.Popup)
    {
        [!FlyoutPresenter.ContentProperty] = this[!Flyout.ContentProperty],
        [!FlyoutPresenter.ContentTemplateProperty] = this[!Flyout.ContentTemplateProperty],
        [!NavigliFlyoutPresenter.FlyoutWidthProperty] = this[!WidthProperty],
        [!NavigliFlyoutPresenter.FlyoutHeightProperty] = this[!HeightProperty],
        [!NavigliFlyoutPresenter.FlyoutMaxWidthProperty] = this[!MaxWidthProperty],
        [!NavigliFlyoutPresenter.FlyoutMaxHeightProperty] = this[!MaxHeightProperty],
        [!NavigliFlyoutPresenter.FlyoutMinWidthProperty] = this[!MinWidthProperty],
        [!NavigliFlyoutPresenter.FlyoutMinHeightProperty] = this[!MinHeightProperty],
        [!NavigliFlyoutPresenter.CanResizeProperty] = this[!CanResizeProperty],
        [!NavigliFlyoutPresenter.CanDragProperty] = this[!CanDragProperty],
        [!NavigliFlyoutPresenter.PreserveFlyoutDimensionsProperty] = this[!PreserveDimensionsProperty],
        [!TemplatedControl.PaddingProperty] = this[!PaddingProperty],
    };
}
