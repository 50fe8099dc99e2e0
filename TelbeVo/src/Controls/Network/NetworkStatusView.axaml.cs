/*
 * Code-behind for a view that exposes a bindable, nullable status view model and can put its
 * grid's first column back to a fixed width.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Markup.Xaml;
using ViewModels.Network;

namespace TelbeVo.Controls.Network;

public partial class NetworkStatusView : UserControl
{
    /// <summary>
    /// Defaults to one-way binding, so values flow from the binding source into the control.
    /// </summary>
    public static readonly StyledProperty<INetworkStatusViewModel?> ViewModelProperty = AvaloniaProperty.Register<NetworkStatusView, INetworkStatusViewModel?>(nameof(ViewModel), defaultBindingMode: BindingMode.OneWay);

    public INetworkStatusViewModel? ViewModel
    {
        get => GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    public NetworkStatusView()
    {
        InitializeComponent();
    }

    public void ResetColumnWidth()
    {
        // Overwrites the column's current width with 400 device-independent pixels; the grid must
        // declare at least one column.
        xe_Grid_Network.ColumnDefinitions[0].Width = new GridLength(400d);
    }
}
