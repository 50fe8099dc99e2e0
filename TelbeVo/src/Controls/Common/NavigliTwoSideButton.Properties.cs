using Avalonia;
using Avalonia.Media;

namespace TelbeVo.Controls.Common;

// The public surface of NavigliTwoSideButton (properties and click), beside the state helpers.
public partial class NavigliTwoSideButton
{
    public static StyledProperty<object> LeftContentProperty;
    public static StyledProperty<object> RightContentProperty;
    public static StyledProperty<IBrush> ForegroundAccentBrushProperty;
    public static StyledProperty<IBrush> BackgroundAccentBrushProperty;
    public static StyledProperty<Thickness> LeftContentPaddingProperty;
    public static StyledProperty<Thickness> RightContentPaddingProperty;
    public static StyledProperty<bool> SupressCheckedProperty;

    static NavigliTwoSideButton()
    {
        int nextState = 0, state = 0, reserved = 0;
        Thickness defaultPadding = default;
        RegisterProperties(ref nextState, ref state, ref reserved, ref defaultPadding);
    }

    public object LeftContent
    {
        get => GetValue(LeftContentProperty);
        set => SetValue(LeftContentProperty, value);
    }

    public object RightContent
    {
        get => GetValue(RightContentProperty);
        set => SetValue(RightContentProperty, value);
    }

    public IBrush ForegroundAccentBrush
    {
        get => GetValue(ForegroundAccentBrushProperty);
        set => SetValue(ForegroundAccentBrushProperty, value);
    }

    public IBrush BackgroundAccentBrush
    {
        get => GetValue(BackgroundAccentBrushProperty);
        set => SetValue(BackgroundAccentBrushProperty, value);
    }

    public Thickness LeftContentPadding
    {
        get => GetValue(LeftContentPaddingProperty);
        set => SetValue(LeftContentPaddingProperty, value);
    }

    public Thickness RightContentPadding
    {
        get => GetValue(RightContentPaddingProperty);
        set => SetValue(RightContentPaddingProperty, value);
    }

    /// <summary>
    /// When true a click runs the command (if it can execute) without toggling IsChecked.
    /// </summary>
    public bool SupressChecked
    {
        get => GetValue(SupressCheckedProperty);
        set => SetValue(SupressCheckedProperty, value);
    }

    protected override void OnClick()
    {
        if (!SupressChecked)
        {
            base.OnClick();
            return;
        }

        if (Command != null && Command.CanExecute(CommandParameter))
            Command.Execute(CommandParameter);
    }
}
