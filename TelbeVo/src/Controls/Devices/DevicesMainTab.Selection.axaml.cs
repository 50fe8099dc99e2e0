using System.Collections.Specialized;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Model;
using Model.Utils;
using TelbeVo.Controls.Common.DataTable;
using ViewModels.CommonObservables;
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

        // The rows selected in the table are the devices' IsSelected, which the tab's commands
        // act on (the selected devices, or the clicked one when it is not among them).
        var devicesList = this.FindControl<DataTable>("xe_DevicesList")!;
        ((INotifyCollectionChanged)devicesList.SelectedItems).CollectionChanged += (_, _) =>
        {
            foreach (var device in devicesList.ItemsSource?.OfType<ObservableDevice>() ?? [])
                device.IsSelected = devicesList.SelectedItems.Contains(device);
        };
    }
}
