using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using Model.Controller;
using Model.SamplingRate;
using Model.StreamConnections;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using Tests.ViewModels.Devices;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Devices;
using TelbeVo.Services;
using ViewModels.CommonObservables;
using ViewModels.Devices;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.TelbeVoViews;

/// <summary>
/// Configuration and clock-domain leader from the devices tab's rows (the configuration drop-down,
/// the leader button and its clock-source flyout) over the program chain in offline mode, on
/// shipped entity models.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class DevicesMainTabClockAndConfigurationTests
{
    private static (DevicesMainTab Tab, Window Window) ShowTab(ProgramChain chain, DevicesMainTabViewModel? viewModel = null)
    {
        viewModel ??= DevicesMainTabTests.CreateViewModel(chain, new DispatcherService());
        viewModel.CurrentSamplingRate = Freq.Freq48K;
        var tab = new DevicesMainTab { DataContext = viewModel };
        var window = new Window { Content = tab, Width = 1200, Height = 800 };
        window.Show();
        return (tab, window);
    }

    /// <summary>
    /// The amplifier model ships two configurations; choosing the other one in the row's
    /// drop-down makes it the device's current configuration.
    /// </summary>
    [AvaloniaFact]
    public async Task ChoosingTheOtherConfigurationInTheRow_MakesItCurrent()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        try
        {
            var device = (await Task.Run(() => chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 1))).Single();
            var (tab, window) = ShowTab(chain);

            var dropDown = tab.GetVisualDescendants().OfType<NavigliDropDown>().Single(box => box.Name == "ComboBox_Configuration");
            Assert.True(dropDown.IsVisible);
            Assert.Equal(0u, ((IConfiguration)dropDown.SelectedItem!).Index);

            dropDown.IsDropDownOpen = true;
            var other = dropDown.GetRealizedContainers().OfType<ComboBoxItem>().Single(item => ((IConfiguration)item.DataContext!).Index == 1);
            other.Focus();
            window.KeyPressQwerty(PhysicalKey.Enter, RawInputModifiers.None);

            await Task.Run(() => ProgramChain.Until(() =>
                chain.Devices.GetDevice(device.EntityId)?.Configurations.Values.SingleOrDefault(configuration => configuration.IsSelected)?.Index == 1));
            // The device comes back on its new configuration, and its row shows it.
            NavigliDropDown? shown = null;
            for (var wait = 0; wait < 50 && (shown?.SelectedItem as IConfiguration)?.Index != 1; wait++)
            {
                await Task.Delay(100);
                shown = tab.GetVisualDescendants().OfType<NavigliDropDown>().SingleOrDefault(box => box.Name == "ComboBox_Configuration");
            }
            Assert.Equal(1u, (shown?.SelectedItem as IConfiguration)?.Index);
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// The same choice with the mouse: a click on the other configuration in the open list runs
    /// the tab's command, which makes that configuration current.
    /// </summary>
    [AvaloniaFact]
    public async Task ClickingTheOtherConfigurationInTheRow_MakesItCurrent()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        try
        {
            var device = (await Task.Run(() => chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 1))).Single();
            var (tab, _) = ShowTab(chain);
            var dropDown = tab.GetVisualDescendants().OfType<NavigliDropDown>().Single(box => box.Name == "ComboBox_Configuration");

            dropDown.IsDropDownOpen = true;
            Avalonia.Threading.Dispatcher.UIThread.RunJobs();
            ChannelRoutingViewTests.Click(dropDown.GetRealizedContainers().OfType<ComboBoxItem>().Single(item => ((IConfiguration)item.DataContext!).Index == 1));

            await Task.Run(() => ProgramChain.Until(() =>
                chain.Devices.GetDevice(device.EntityId)?.Configurations.Values.SingleOrDefault(configuration => configuration.IsSelected)?.Index == 1));
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// The microphone has no media-clock output: its leader button warns, keeps the clock-source
    /// flyout shut and leaves the stagebox's stream to the amplifier connected.
    /// </summary>
    [AvaloniaFact]
    public async Task LeaderButtonOfADeviceThatCannotLead_WarnsAndRewiresNothing()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        try
        {
            var box = (await Task.Run(() => chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1))).Single();
            var amp = (await Task.Run(() => chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 1))).Single();
            var mic = (await Task.Run(() => chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1))).Single();
            var connection = new StreamConnectionId(new ListenerStreamId(amp.EntityId, 0), new TalkerStreamId(box.EntityId, 0));
            await Task.Run(() => chain.Controller.BindStreams([connection]));
            await Task.Run(() => ProgramChain.Until(() => chain.StreamConnections.GetAvailableConnections().Any(c => c.IsConnected)));
            var dialogs = Fake<INavigliDialogService>.Create();
            var viewModel = DevicesMainTabViewModelTests.CreateTab(chain, dialogs: dialogs.Object, dispatcher: new DispatcherService());
            var (tab, _) = ShowTab(chain, viewModel);

            var leaderButton = tab.GetVisualDescendants().OfType<LeaderButton>().Single(button => ((ObservableDevice)button.DataContext!).EntityId == mic.EntityId);
            var partButton = leaderButton.GetVisualDescendants().OfType<NavigliButton>().Single(button => button.Name == "PART_Button");
            partButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            await viewModel.SelectClockDomainLeaderCommand.ExecutionTask!;
            await Task.Delay(500);

            Assert.False(FlyoutBase.GetAttachedFlyout(partButton)!.IsOpen);
            Assert.Single(dialogs.CallsTo(nameof(INavigliDialogService.ShowDialog)));
            Assert.Equal([connection], chain.StreamConnections.GetAvailableConnections().Where(c => c.IsConnected).Select(c => c.Id));
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }

    /// <summary>
    /// The leader button makes the device its clock domain's leader, then offers its internal
    /// and external clock sources; the word-clock input chosen there becomes its clock source.
    /// </summary>
    [AvaloniaFact]
    public async Task LeaderButtonThenAClockSourceOfItsFlyout_SelectsThatSource()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        try
        {
            var device = (await Task.Run(() => chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1))).Single();
            var (tab, _) = ShowTab(chain);

            var leaderButton = tab.GetVisualDescendants().OfType<LeaderButton>().Single();
            var partButton = leaderButton.GetVisualDescendants().OfType<NavigliButton>().Single(button => button.Name == "PART_Button");
            partButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

            var flyout = (NavigliFlyout)FlyoutBase.GetAttachedFlyout(partButton)!;
            // The flyout opens once the leader command has run through the chain.
            for (var wait = 0; wait < 100 && !flyout.IsOpen; wait++)
                await Task.Delay(100);
            Assert.True(flyout.IsOpen);
            var sources = ((ItemsControl)flyout.Content!).GetRealizedContainers()
                .Select(container => container.GetVisualDescendants().OfType<Button>().Single()).ToList();
            Assert.Equal([ClockSourceType.Internal, ClockSourceType.External], sources.Select(button => ((ClockSource)button.DataContext!).Type));

            sources[1].RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

            await Task.Run(() => ProgramChain.Until(() => chain.Devices.GetDevice(device.EntityId)!.DefaultClockDomain.ClockSources
                .Single(source => source.IsSelected).Type == ClockSourceType.External));
        }
        finally
        {
            await chain.CloseWindowsAndDispose();
        }
    }
}
