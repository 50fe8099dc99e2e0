using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Model;
using Model.Utils;

using ViewModels.Devices;

namespace TelbeVo.Controls.Devices;

public partial class DevicesMainTab : UserControl
{
    /// <summary>
    /// Code-behind only loads the XAML; row behaviour comes from bindings to
    /// DevicesMainTabViewModel.
    /// </summary>
    public DevicesMainTab()
    {
        // Must run first so named elements like TextBox_DeviceName exist before use.
        InitializeComponent();
    }
}
