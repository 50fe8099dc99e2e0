/*
 * Feeds interrupted-stream counters into an ErrorCountersService through a faked counters adapter.
 * It checks when the service reports an error, on which interface, and how acknowledgement and
 * device removal clear it. The service looks devices up through a faked online-devices service
 * backed by _devices, so a test can add a device before or after its counters arrive. Every
 * ErrorForEntityChanged is collected in _changes, in order, for the asserts.
 */
using Communication.Dto.Counters;
using Communication.Interfaces.Counters;
using Model;
using Model.Controller;
using Model.Counters;
using Xunit;

namespace Tests.Model;

/// <summary>
/// The network tab's error counters: a counter that grows after its first report is an error on
/// the interface of the stream, until it is acknowledged.
/// </summary>
public class ErrorCountersServiceTests
{
    private readonly Fake<IInputStreamCountersAdapter> _adapter = Fake<IInputStreamCountersAdapter>.Create();
    private readonly Fake<IFilteredDevicesService> _onlineDevices = Fake<IFilteredDevicesService>.Create();
    private readonly Dictionary<EntityId, IDevice> _devices = new();
    private readonly List<ErrorForEntityChangedEventArgs> _changes = new();
    private readonly ErrorCountersService _service;

    public ErrorCountersServiceTests()
    {
        // Only GetDevice answers, from _devices. An id not added yet yields null, which is how a
        // test models a device that is not online.
        _onlineDevices.Returns = (method, args) => method.Name == nameof(IFilteredDevicesService.GetDevice)
            ? _devices.GetValueOrDefault((EntityId)args[0]!)
            : null;
        _service = new ErrorCountersService(_onlineDevices.Object, _adapter.Object);
        _service.ErrorForEntityChanged += (_, e) => _changes.Add(e);
        // The handler is attached before Start, so _changes holds every change the service raises.
        _service.Start();
    }

    /// <summary>
    /// Each report carries only the StreamInterrupted counter, as an absolute value rather than an
    /// increment: repeating a value is no growth.
    /// </summary>
    private void Counters(ulong entity, ushort stream, uint interrupted) =>
        _adapter.Raise("EventReceived", new InputStreamCountersReceivedEventArgs(entity, stream,
            new Dictionary<InputStreamCountersType, uint> { [InputStreamCountersType.StreamInterrupted] = interrupted }));

    private IDevice AddDevice(ulong id, uint avbInterface)
    {
        // The avbInterface given here decides the error context: the tests expect 1 to map to
        // SecondaryInterface and 0 to PrimaryInterface.
        var device = Entities.Device(Entities.Online(id, avbInterface: avbInterface));
        _devices[device.EntityId] = device;
        return device;
    }

    [Fact]
    public void GrowingCounterIsAnErrorUntilConfirmed()
    {
        var device = AddDevice(0x1, avbInterface: 1);

        // 3 is the first report and only sets the baseline, so there is no error yet.
        Counters(0x1, 0, 3);
        Assert.False(_service.HasAnyError());

        Counters(0x1, 0, 5);
        var change = Assert.Single(_changes);
        Assert.True(change.IsErrorSet && change.IsErrorChanged);
        Assert.Equal(ErrorContext.SecondaryInterface, change.ErrorContext);
        // Counting without a context gives 1, the one entity with an error on any interface.
        Assert.Equal(1, _service.GetNumberOfEntitiesWithError(ErrorType.InputStreamInterrupted));
        // Filtered by context, the primary interface has no error, since this device's error is on
        // the secondary one.
        Assert.Equal(0, _service.GetNumberOfEntitiesWithError(ErrorType.InputStreamInterrupted, ErrorContext.PrimaryInterface));
        // From 3 to 5 the counter grew by 2, yet the error counter reads 1: it counts growths, not
        // the difference.
        Assert.Equal(1ul, _service.GetErrorCounterForEntity(device.EntityId, ErrorType.InputStreamInterrupted, ErrorContext.SecondaryInterface));

        _service.ConfirmError(device.EntityId, ErrorType.InputStreamInterrupted, ErrorContext.SecondaryInterface);
        Assert.False(_service.HasAnyError());
        // Confirming raises a last change that clears the error.
        Assert.False(_changes[^1].IsErrorSet);

        // After the acknowledgement only a further increase is an error again.
        Counters(0x1, 0, 5);
        // Repeating the acknowledged value 5 is no growth, while 6 is.
        Assert.False(_service.HasAnyError());
        Counters(0x1, 0, 6);
        Assert.True(_service.HasAnyError());
    }

    [Fact]
    public void CountersOfAnUnknownDeviceWaitForIt()
    {
        // The device is not known yet, so no change is raised. This report still becomes the
        // baseline: the later 4 counts as growth from 1, which is the only way the single change
        // below can appear.
        Counters(0x2, 0, 1);
        Assert.Empty(_changes);

        var device = AddDevice(0x2, avbInterface: 0);
        // Announces the device as added, after which its counters are attributed to it.
        _onlineDevices.Raise("DeviceCollectionChanged", new DeviceCollectionChangedEventArgs(null, new[] { device }, new[] { device }, Array.Empty<IDevice>()));
        Counters(0x2, 0, 4);

        Assert.Equal(ErrorContext.PrimaryInterface, Assert.Single(_changes).ErrorContext);
    }

    [Fact]
    public void RemovedDeviceLeavesTheErrorCount()
    {
        var device = AddDevice(0x3, avbInterface: 0);
        Counters(0x3, 0, 1);
        Counters(0x3, 0, 2);
        Assert.Equal(1, _service.GetNumberOfEntitiesWithError(ErrorType.InputStreamInterrupted, ErrorContext.PrimaryInterface));

        // Announces the device as removed; its error must leave the count and raise a change that
        // clears it.
        _onlineDevices.Raise("DeviceCollectionChanged", new DeviceCollectionChangedEventArgs(null, Array.Empty<IDevice>(), Array.Empty<IDevice>(), new[] { device }));

        Assert.Equal(0, _service.GetNumberOfEntitiesWithError(ErrorType.InputStreamInterrupted, ErrorContext.PrimaryInterface));
        Assert.False(_changes[^1].IsErrorSet);
        Assert.True(_changes[^1].IsErrorChanged);
    }
}
