/*
 * Tests two model services through fakes: each fake's Returns callback answers calls by method
 * name, and Raise fires a named event. The first test builds a filtered device view over fake
 * device and system services. It then drives the view with an offline update and a change of
 * selected system, checking both the view's contents and the removal events it raises. The second
 * test feeds a device system service add/remove deltas from a fake adapter and checks that each
 * collection change carries the full lists before and after.
 */
using Communication.Interfaces.SystemId;
using Model;
using Model.Controller;
using Model.SystemId;
using Xunit;

namespace Tests.Model;

/// <summary>
/// The filtered device views the tabs use (online Milan devices of the selected system).
/// </summary>
public class FilteredDevicesServiceTests
{
    [Fact]
    public void ViewFollowsUpdatesAndTheSelectedSystem()
    {
        var devicesService = Fake<IDevicesService>.Create();
        var systems = Fake<IDeviceSystemService>.Create();
        var device = Entities.Device(Entities.Online(0x1));
        var other = Entities.Device(Entities.Online(0x2));
        // The Returns lambda captures this local, so setting it to false later changes what
        // IsSelectedSystemContainsSystem answers without wiring the fake again.
        var inSelectedSystem = true;
        // Any other call on the fake returns null; only the device list is answered.
        devicesService.Returns = (method, _) => method.Name == nameof(IDevicesService.GetDevices) ? new List<IDevice> { device, other } : null;
        systems.Returns = (method, _) => method.Name == nameof(IDeviceSystemService.IsSelectedSystemContainsSystem)
            ? inSelectedSystem
            : null;
        using var view = new FilteredDevicesService(DevicesFilter.OnlineForCurrentSystem, devicesService.Object, systems.Object);
        var changes = new List<DeviceCollectionChangedEventArgs>();
        // The handler is attached after construction, so the list holds only changes caused by the
        // events raised below.
        view.DeviceCollectionChanged += (_, e) => changes.Add(e);
        Assert.Equal(2, view.GetDevices().Count);

        // A device going offline leaves the online view.
        device.MarkAsOffline(out var offline);
        // The offline entity that MarkAsOffline gives out is what the update carries; the view is
        // expected to drop the device from the online view.
        devicesService.Raise("DevicesUpdated", new DevicesUpdatedEventArgs(new[] { offline! }));
        // Assert.Single(changes) also proves the offline update raised exactly one change, with
        // one removed device.
        Assert.Same(device, Assert.Single(Assert.Single(changes).RemovedDevices));
        Assert.Same(other, Assert.Single(view.GetDevices()));
        Assert.Null(view.GetDevice(device.EntityId));

        // Selecting a system the other device is not in empties the view.
        inSelectedSystem = false;
        // The answer is now false for every device, so the remaining online device no longer
        // belongs to the view.
        systems.Raise("SelectedSystemChanged", new SelectedDeviceSystemChangedEventArgs(DeviceSystem.DefaultSystem, new DeviceSystem(new DeviceSystemId(7), "Stage")));
        // changes[^1] is the last change, the one raised by the system switch.
        Assert.Same(other, Assert.Single(changes[^1].RemovedDevices));
        Assert.Empty(view.GetDevices());
    }

    [Fact]
    public void SystemsCollectionChangedCarriesTheSystemsBeforeAndAfterTheAdaptersChange()
    {
        var adapter = Fake<ISystemsIdAdapter>.Create();
        var service = new DeviceSystemService(adapter.Object);
        var changes = new List<DeviceSystemsCollectionChanged>();
        service.CollectionChanged += (_, e) => changes.Add(e);
        // The handler is attached and Start called before any adapter event, so the indexes below
        // expect changes[0] from adding Main and changes[1] and [2] from the next two events.
        service.Start();
        var main = new AvailableSystemIdDto(1, "Main");
        var stage = new AvailableSystemIdDto(2, "Stage");
        adapter.Raise("EventReceived", new AvailableSystemsIdChangedEventArgs([], [main]));

        // The adapter tells only what was added or removed; the handlers are given the whole lists.
        adapter.Raise("EventReceived", new AvailableSystemsIdChangedEventArgs([], [stage]));
        adapter.Raise("EventReceived", new AvailableSystemsIdChangedEventArgs([main], []));

        // Trace: after Main the list is [Main]. Adding Stage gives old [Main] and new [Main,
        // Stage]. Removing Main then gives old [Main, Stage] and new [Stage].
        Assert.Equal([DeviceSystem.FromDto(main)], changes[1].OldDeviceSystems);
        Assert.Equal([DeviceSystem.FromDto(main), DeviceSystem.FromDto(stage)], changes[1].NewDeviceSystems);
        Assert.Equal([DeviceSystem.FromDto(main), DeviceSystem.FromDto(stage)], changes[2].OldDeviceSystems);
        Assert.Equal([DeviceSystem.FromDto(stage)], changes[2].NewDeviceSystems);
    }
}
