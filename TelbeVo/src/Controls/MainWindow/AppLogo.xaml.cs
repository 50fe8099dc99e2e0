/*
 * An Avalonia user control that counts logo taps and sets a styled boolean property, which styles
 * or bindings can use to show the swapped logo on every seventh tap.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace TelbeVo.Controls.MainWindow;

public partial class AppLogo : UserControl
{
    public static readonly StyledProperty<bool> LogoSwappedPropertry = AvaloniaProperty.Register<AppLogo, bool>("LogoSwapped", defaultValue: false);


    private int _logoTapCounter = 0;

    public AppLogo()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public bool LogoSwapped
    {
        get => GetValue(LogoSwappedPropertry);
        set => SetValue(LogoSwappedPropertry, value);
    }

    public void LogoTap()
    {
        _logoTapCounter++;
        // For example, tap 7 gives 7 % 7 == 0 and sets it true, and tap 8 sets it back to false,
        // so the swap lasts for a single tap.
        LogoSwapped = _logoTapCounter % 7 == 0;
    }
}
