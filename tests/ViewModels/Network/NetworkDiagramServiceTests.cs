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
/// The network diagram (J29): topology from the devices' gPTP paths and the bandwidth of a
/// connection on each link of its way, over the whole program chain in offline mode on virtual
/// devices.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class NetworkDiagramServiceTests
{
    [Fact]
    public async Task J29_DevicesHangOnTheGrandLeader_AConnectionLoadsTheLinksOfItsWay()
    {
        using var chain = await ProgramChain.StartOffline();
        var devices = await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 2);
        var service = new NetworkDiagramService(chain.Devices.CreateFilteredDevicesService(DevicesFilter.OnlineMilan),
            Fake<IErrorCountersService>.Create().Object, chain.StreamConnections, InlineDispatcher.Create(), chain.DeviceSystems, new LogAnalyticsService());

        var grandLeader = devices[0].AvbInterfaces[0].GptpGrandLeader;
        var diagram = service.PrimaryDiagramDevices;
        var leader = Assert.IsType<DiagramSwitch>(diagram[grandLeader]);
        Assert.True(leader.IsGrandMaster);
        Assert.All(devices, device => Assert.Same(leader, diagram[device.AvbInterfaces[0].ClockIdentity].Peer));
        Assert.Equal(2, leader.Neighbors.Count);

        await chain.Controller.BindStreams([new global::Model.StreamConnections.StreamConnectionId(
            new ListenerStreamId(devices[1].EntityId, 0), new TalkerStreamId(devices[0].EntityId, 0))]);
        var talkerStream = new TalkerStreamId(devices[0].EntityId, 0);
        await ProgramChain.Until(() =>
        {
            var current = service.PrimaryDiagramDevices;
            var talker = current[devices[0].AvbInterfaces[0].ClockIdentity];
            var listener = current[devices[1].AvbInterfaces[0].ClockIdentity];
            return ((BandwidthInfo)talker.GetBandwidthTo(talker.Peer!)).GetStreamsSet().Contains(talkerStream)
                   && ((BandwidthInfo)talker.Peer!.GetBandwidthTo(listener)).GetStreamsSet().Contains(talkerStream);
        });
    }
}
