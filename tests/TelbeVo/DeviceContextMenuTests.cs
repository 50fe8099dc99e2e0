using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Tests.ControllerGrpc;
using Tests.Jobs;
using TelbeVo.Controls.Common.DataTable;
using TelbeVo.Controls.Devices;
using ViewModels.Devices;
using Xunit;

namespace Tests.TelbeVoViews;

/// <summary>
/// The device context menu of the devices tab over the program chain in offline mode.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class DeviceContextMenuTests
{
    /// <summary>
    /// Identify from the tab: a row's context menu lists its items, and its Identify item identifies
    /// the device.
    /// </summary>
    [AvaloniaFact]
    public async Task RowContextMenuShowsItsItems_AndIdentifyIdentifiesTheDevice()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        try
        {
            await Task.Run(() => chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1));
            var viewModel = DevicesMainTabTests.CreateViewModel(chain);
            var tab = new DevicesMainTab { DataContext = viewModel };
            new Window { Content = tab, Width = 1200, Height = 800 }.Show();

            var row = tab.GetVisualDescendants().OfType<DataTableCellsPresenter>().First(x => x.DataContext is DevicesTabObservableDevice);
            row.RaiseEvent(new ContextRequestedEventArgs());
            Dispatcher.UIThread.RunJobs();

            var identify = ((Flyout)row.ContextFlyout!).Content is Control menu
                ? menu.GetVisualDescendants().OfType<MenuItem>().Single(item => item.Name == "MenuItem_Identify")
                : null;
            Assert.True(identify is { IsVisible: true, Bounds.Height: > 0 });
            identify!.Command!.Execute(identify.CommandParameter);

            await Task.Run(() => ProgramChain.Until(() => chain.Devices.GetDevices().Single().IsIdentifying));
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }
}
