/*
 * Loads a saved network state in offline mode after editing its gPTP paths so that two boxes sit
 * behind a switch that is no device, then binds a stream across it. The topology and bandwidth
 * come from NetworkDiagramService, the layout from NetworkDiagramViewModel, and the drawn values
 * from the Network tab's NetworkDiagramSection. The test polls the UI thread's queued jobs so that
 * dispatched updates land before each check.
 */
using System.Text.Json.Nodes;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Model.Analytics;
using Model.Controller;
using Model.Counters;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using TelbeVo.Controls.Network;
using TelbeVo.Controls.Network.DiagramBoxes;
using TelbeVo.Services;
using TelbeVo.Services.NetworkDiagram;
using ViewModels.Network;
using ViewModels.Network.Diagram;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Settings;
using Xunit;

namespace Tests.ViewModels.Network;

/// <summary>
/// The network diagram: topology from the devices' gPTP paths and the bandwidth of a
/// connection on each link of its way, over the whole program chain in offline mode on virtual
/// devices, laid out and shown as the Network tab shows them.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class NetworkDiagramServiceTests
{
    /// <summary>
    /// A clock identity that belongs to no entity. Inserted into the saved paths, it makes the
    /// diagram show a switch.
    /// </summary>
    private const string ChainedSwitch = "0x0A0000FFFE00000B";

    /// <summary>
    /// A saved state whose paths pass a switch that is no device (box 2 behind it, box 3 chained
    /// behind box 2) is loaded offline; box 1, on the grand leader, streams to box 3. The chained
    /// switch's bandwidth box shows the stream coming down its link, and box 2 its cable length
    /// while the measurement is on.
    /// </summary>
    [AvaloniaFact]
    public async Task J29_AConnectionThroughAChainedSwitch_ShowsInItsBandwidthBox()
    {
        var chain = await Task.Run(ProgramChain.StartOffline);
        try
        {
            var saved = await Task.Run(() => chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 3));
            var file = Path.GetTempFileName();
            await Task.Run(() => chain.Controller.ExportNetworkState(file, false));
            var state = JsonNode.Parse(File.ReadAllText(file))!;
            // The gPTP path of each entity, read from its first configuration's first AVB
            // interface. The arrays are edited in place inside `state`.
            var paths = state["entities"]!.AsArray().Select(entity => entity!["entityNode"]!["configurations"]!["0"]!
                ["avbInterfaces"]!["0"]!["dynamicModel"]!["asPath"]!["sequence"]!.AsArray()).ToList();
            // In the second entity's path the switch follows the first entry.
            paths[1].Insert(1, ChainedSwitch);
            paths[2].Insert(1, ChainedSwitch);
            // Read after the insert at index 1, `paths[1][2]` is the entry that follows the switch
            // in the second path. So the third path runs leader, switch, that entry.
            paths[2].Insert(2, paths[1][2]!.GetValue<string>());
            File.WriteAllText(file, state.ToJsonString());
            await Task.Run(chain.Devices.UnloadAllVirtualEntities);
            // Waits for the old entities to be gone so that the reload is not mixed with them.
            await ProgramChain.Until(() => chain.Devices.GetDevices().Count == 0);
            await Task.Run(() => chain.Devices.LoadVirtualEntities(file));
            await ProgramChain.Until(() => chain.Devices.GetDevices().Count == 3);
            // Sorted by name so that the indexes used below do not depend on the order that
            // GetDevices returns.
            var devices = chain.Devices.GetDevices().OrderBy(device => device.Name).ToList();

            var service = new NetworkDiagramService(chain.Devices.CreateFilteredDevicesService(DevicesFilter.OnlineMilan),
                Fake<IErrorCountersService>.Create().Object, chain.StreamConnections, new DispatcherService(), chain.DeviceSystems, new LogAnalyticsService());
            var settings = Fake<IAppSettingsService>.Create();
            // The fake returns fresh diagram settings for that getter and null for every other
            // member.
            settings.Returns = (method, _) => method.Name == "get_NetworkDiagramSettings" ? new NetworkDiagramSettings() : null;
            var viewModel = new NetworkDiagramViewModel(service, Fake<IErrorCountersService>.Create().Object,
                new MsaglNetworkDiagramLayoutService(), settings.Object, Fake<INavigliDialogService>.Create().Object,
                Fake<IMainAppStateService>.Create().Object, new DispatcherService(), new LogAnalyticsService())
            {
                MeasurementMode = NetworkDiagramMeasurementMode.Meters
            };
            var section = new NetworkDiagramSection { ViewModel = viewModel };
            // Shown so that the section is laid out and its boxes exist in the visual tree.
            new Window { Content = section, Width = 1200, Height = 800 }.Show();

            // Listener stream 0 of the third box is bound to talker stream 0 of the first box.
            await Task.Run(() => chain.Controller.BindStreams([new global::Model.StreamConnections.StreamConnectionId(
                new ListenerStreamId(devices[2].EntityId, 0), new TalkerStreamId(devices[0].EntityId, 0))]));
            await ProgramChain.Until(() =>
            {
                // Runs the jobs queued on the UI thread so that the view model's posted updates
                // apply between polls.
                Dispatcher.UIThread.RunJobs();
                return viewModel.LayoutDefinition?.Items.Select(item => item.Item).OfType<DiagramBandwidthBox>()
                    .Any(box => box.BandwidthInfo.BandwidthInMbps > 0) == true;
            });

            var diagram = service.PrimaryDiagramDevices;
            var leader = Assert.IsType<DiagramSwitch>(diagram[devices[0].AvbInterfaces[0].GptpGrandLeader]);
            Assert.True(leader.IsGrandMaster);
            // The first box's own node lists the leader as its peer.
            Assert.Same(leader, diagram[devices[0].AvbInterfaces[0].ClockIdentity].Peer);
            var box = Assert.Single(viewModel.LayoutDefinition!.Items.Select(item => item.Item).OfType<DiagramBandwidthBox>());
            // The bandwidth box's downstream end is the inserted switch. Its clock identity prints
            // as the constant without its first two characters.
            Assert.Equal(ChainedSwitch[2..], box.DownstreamDevice.ClockIdentity.ToString());
            Assert.Same(leader, box.UpstreamDevice);
            Assert.Equal($"{devices[0].Name}: AAF 8ch 48kHz", box.BandwidthInfo.ConnectionsInfoText);
            Dispatcher.UIThread.RunJobs();
            var texts = section.GetVisualDescendants().OfType<BandwidthBox>().Single()
                .GetVisualDescendants().OfType<TextBlock>().Select(text => text.Text).ToList();
            // Two texts: a value of "0.0", then the bandwidth with one decimal and two spaces
            // before "Mbps".
            Assert.Equal(["0.0", $"{box.BandwidthInfo.BandwidthInMbps:0.0}  Mbps"], texts);
            var cable = section.GetVisualDescendants().OfType<CableLengthBox>().First()
                .GetVisualDescendants().OfType<TextBlock>().Single(text => text.IsVisible);
            Assert.Equal("5 m", cable.Text);
            viewModel.MeasurementMode = NetworkDiagramMeasurementMode.Off;
            // Turning the measurement off hides the cable length at once, with no jobs run.
            Assert.False(cable.IsEffectivelyVisible);
        }
        finally
        {
            // Runs even when an assertion fails, so that the next test finds the port and windows
            // free.
            await chain.CloseWindowsAndDispose();
        }
    }
}
