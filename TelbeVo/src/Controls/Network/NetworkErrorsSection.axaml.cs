/*
 * Avalonia user control that holds a network-errors view model in a styled property, so a parent
 * can set or bind it, and builds its layout from markup when constructed.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Common.DataTable;
using TelbeVo.XamlUtils;
using ViewModels.Network;

namespace TelbeVo.Controls.Network;

public partial class NetworkErrorsSection : UserControl
{
    /// <summary>
    /// Registered as a styled property, so the value can come from bindings or styles; it reads
    /// null until something sets it.
    /// </summary>
    public static readonly StyledProperty<INetworkErrorsViewModel> ViewModelProperty =
        AvaloniaProperty.Register<NetworkErrorsSection, INetworkErrorsViewModel>(nameof(ViewModel));

    public INetworkErrorsViewModel ViewModel
    {
        get => GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    public NetworkErrorsSection()
    {
        // Loads the markup so its child controls exist before the control is used.
        InitializeComponent();
    }
}
