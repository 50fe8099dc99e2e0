/*
 * Holds three styled properties for a control template to bind or style against: whether an
 * interface is connected, whether online mode is on, and a brush for the offline icon. The class
 * has no logic of its own.
 */
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Media;

namespace TelbeVo.Controls.Common;

public class InterfaceIcon : TemplatedControl
{
    public static readonly StyledProperty<bool> IsConnectedProperty =
        AvaloniaProperty.Register<InterfaceIcon, bool>(nameof(IsConnected));

    public bool IsConnected
    {
        get => GetValue(IsConnectedProperty);
        set => SetValue(IsConnectedProperty, value);
    }

    /// <summary>
    /// Defaults to true, so the icon counts as online until a binding or style sets it false.
    /// IsConnected and OfflineIconBackground keep their type defaults, false and null.
    /// </summary>
    public static readonly StyledProperty<bool> IsOnlineModeProperty =
        AvaloniaProperty.Register<InterfaceIcon, bool>(nameof(IsOnlineMode), true);

    public bool IsOnlineMode
    {
        get => GetValue(IsOnlineModeProperty);
        set => SetValue(IsOnlineModeProperty, value);
    }

    public static readonly StyledProperty<IBrush?> OfflineIconBackgroundProperty = 
    AvaloniaProperty.Register<InterfaceIcon, IBrush?>(nameof(OfflineIconBackground));

    public IBrush? OfflineIconBackground
    {
        get => GetValue(OfflineIconBackgroundProperty);
        set => SetValue(OfflineIconBackgroundProperty, value);
    }
}
