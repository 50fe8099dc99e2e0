using Model.Analytics;
using Model.Controller;
using Model.Counters;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using ViewModels.Network.Diagram;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using Xunit;

namespace Tests.ViewModels.Network;

/// <summary>
/// The network diagram's topology (J29) from the devices' gPTP paths, over the whole program chain
/// in offline mode on virtual devices.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class NetworkDiagramServiceTests
{
    [Fact]
    public async Task J29_DevicesHangOnTheGrandLeaderAlongTheirPath()
    {
        using var chain = await ProgramChain.StartOffline();
        var devices = await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 2);
        var dispatcher = Fake<IDispatcherService>.Create();
        dispatcher.Returns = (method, args) =>
        {
            if (method.Name == nameof(IDispatcherService.EnqueueOnUiThread))
                ((Action)args[0]!).Invoke();
            return null;
        };
        var service = new NetworkDiagramService(chain.Devices.CreateFilteredDevicesService(DevicesFilter.OnlineMilan),
            Fake<IErrorCountersService>.Create().Object, dispatcher.Object, chain.DeviceSystems, new LogAnalyticsService());

        var grandLeader = devices[0].AvbInterfaces[0].GptpGrandLeader;
        var diagram = service.PrimaryDiagramDevices;
        var leader = Assert.IsType<DiagramSwitch>(diagram[grandLeader]);
        Assert.True(leader.IsGrandMaster);
        Assert.All(devices, device => Assert.Same(leader, diagram[device.AvbInterfaces[0].ClockIdentity].Peer));
        Assert.Equal(2, leader.Neighbors.Count);
    }
}
