/*
 * Raises added, updated and removed interface events through a faked adapter and checks the
 * interface list a NetworkInterfaceService builds from them. It also checks the MAC parsing and
 * that an update changes the existing entry.
 */
using Communication.Dto.NetworkInterfaces;
using Communication.Interfaces.NetworkInterfaces;
using Model;
using Model.NetworkInterfaces;
using Xunit;

namespace Tests.Model;

/// <summary>
/// The interface list the interface selection dialog offers, from the controller's interface
/// events.
/// </summary>
public class NetworkInterfaceServiceTests
{
    [Fact]
    public void InterfacesAreAddedUpdatedAndRemoved()
    {
        var adapter = Fake<INetworkInterfaceAdapter>.Create();
        var service = new NetworkInterfaceService(adapter.Object);
        var updated = new List<INetworkInterface>();
        service.InterfaceUpdated += (_, e) => updated.Add(e.UpdatedInterface);
        service.Start();

        // A loopback interface has no hardware address.
        adapter.Raise("EventReceived", new NetworkInterfaceEventReceivedEventArgs(
            new InterfaceAddedEventDto("lo", "Loopback", "", "lo", true, true, new List<string> { "127.0.0.1" })));
        adapter.Raise("EventReceived", new NetworkInterfaceEventReceivedEventArgs(
            new InterfaceAddedEventDto("eth0", "Ethernet", "00:1B:92:01:02:03", "eth0", false, true, null)));

        // The expected list has three ids, one more than was added, in this order.
        Assert.Equal(new[] { "", "eth0", "lo" }, service.AvailableInterfaces.Select(i => i.Id));
        var eth0 = service.GetInterfaceById("eth0");
        // The six colon-separated octets are packed in order into one number, so 00:1B:92:01:02:03
        // becomes 0x001B92010203.
        Assert.Equal(0x001B92010203ul, eth0.MacAddress.RawAddress);

        adapter.Raise("EventReceived", new NetworkInterfaceEventReceivedEventArgs(
            new InterfaceUpdatedEventDto("eth0", "Ethernet", "00:1B:92:01:02:03", "eth0", true, true, null)));
        // The update differs from the add only in its first flag. The same instance is changed in
        // place and reported, and IsConnected follows that flag.
        Assert.Same(eth0, Assert.Single(updated));
        Assert.True(eth0.IsConnected);

        adapter.Raise("EventReceived", new NetworkInterfaceEventReceivedEventArgs(new InterfaceRemovedEventDto("lo")));
        // After removal the lookup gives null.
        Assert.Null(service.GetInterfaceById("lo"));
    }
}
