/*
 * Builds a DevicesService over a fake controller adapter, with the other dependencies faked or
 * real but idle, and drives it by raising the adapter's EventReceived event. The Discover helper
 * raises all its events and then flushes the service's aggregated events, so the events of one
 * call form one batch and the device list is up to date once it returns. The tests follow a device
 * through online, update and offline events, check that real devices stay listed offline while
 * virtual ones are removed, and check that Stop empties the list. The constructor runs Start
 * before any test raises events.
 */
using Xunit;
using Communication.Dto.Controller;
using Communication.Interfaces.Controller;
using Model;
using Model.Analytics;
using Model.AudioClusters;
using Model.Controller;
using Model.DynamicMappings;
using Model.StreamInfo;
using Model.SystemId;

namespace Tests.Model;

/// <summary>
/// The device list that every tab shows, built from the controller's discovery events.
/// </summary>
public class DevicesServiceTests
{
    /// <summary>
    /// The fake adapter's EventReceived is the only input the service gets in these tests.
    /// </summary>
    private readonly Fake<IControllerAdapter> _adapter = Fake<IControllerAdapter>.Create();
    private readonly DevicesService _service;

    public DevicesServiceTests()
    {
        // The filtered provider needs a provider when it is built and the service needs the
        // filtered provider, so the provider is made empty and given the service right after.
        var provider = new Provider();
        _service = new DevicesService(_adapter.Object, Fake<IRemoteControllersAdapter>.Create().Object,
            Fake<IStreamInfoService>.Create().Object, Fake<IAudioClustersService>.Create().Object,
            Fake<IDynamicMappingsService>.Create().Object, new LogAnalyticsService(), Fake<IControllerService>.Create().Object,
            new FilteredDevicesServiceProvider(provider, Fake<IDeviceSystemService>.Create().Object));
        provider.Service = _service;
        _service.Start();
    }

    private class Provider : IDevicesServiceProvider
    {
        public IDevicesService Service { get; set; } = null!;
        public IDevicesService GetService() => Service;
    }

    /// <summary>
    /// Events are all raised before the single flush, so the service handles them as one batch.
    /// </summary>
    private async Task Discover(params EntityDiscoveryEventReceivedEventArgs[] events)
    {
        foreach (var e in events)
            _adapter.Raise("EventReceived", e);
        await _service.FlushAggregatedEvents();
    }

    [Fact]
    public async Task DeviceComesOnlineThenGoesOfflineAndStaysListedOffline()
    {
        var added = new List<IDevice>();
        var updates = new List<DevicesUpdatedEventArgs>();
        _service.DeviceCollectionChanged += (_, e) => added.AddRange(e.AddedDevices);
        _service.DevicesUpdated += (_, e) => updates.Add(e);

        await Discover(new EntityDiscoveryEventReceivedEventArgs(Entities.Online(0x10, "Stage box")));

        var device = Assert.Single(_service.GetDevices());
        Assert.Equal("Stage box", device.Name);
        Assert.True(device.IsOnline);
        // The collection-changed event hands out the same instance that the list and the lookup by
        // id return.
        Assert.Same(device, Assert.Single(added));
        Assert.Same(device, _service.GetDevice(new EntityId(0x10)));

        await Discover(new EntityDiscoveryEventReceivedEventArgs(new EntityOfflineEventDto(0x10)));

        Assert.False(Assert.Single(_service.GetDevices()).IsOnline);
        // Going offline leaves the device in the list and sends one update naming IsOnline as
        // changed.
        Assert.True(Assert.Single(updates).IsPropertyChanged(nameof(IDevice.IsOnline)));
    }

    [Fact]
    public async Task VirtualDeviceIsRemovedWhenItGoesOffline()
    {
        var removed = new List<IDevice>();
        _service.DeviceCollectionChanged += (_, e) => removed.AddRange(e.RemovedDevices);

        await Discover(new EntityDiscoveryEventReceivedEventArgs(Entities.Online(0x20, isVirtual: true)));
        // Online and offline come in separate batches here, so the virtual device is first listed
        // and then removed.
        await Discover(new EntityDiscoveryEventReceivedEventArgs(new EntityOfflineEventDto(0x20)));

        Assert.Empty(_service.GetDevices());
        Assert.Equal(new EntityId(0x20), Assert.Single(removed).EntityId);
    }

    [Fact]
    public async Task EventsOfOneBatchAreFoldedPerEntity()
    {
        // Online and offline in one batch: a real device is listed offline, a virtual one never
        // appears; an update in the same batch as the online event gives the device its state.
        var online = Entities.Online(0x30, "Old name");
        // The update copies the online entity with a new name; it and the virtual device's online
        // and offline events all arrive in one batch.
        await Discover(
            new EntityDiscoveryEventReceivedEventArgs(online),
            new EntityDiscoveryEventReceivedEventArgs(Updated(online, "New name")),
            new EntityDiscoveryEventReceivedEventArgs(Entities.Online(0x31, isVirtual: true)),
            new EntityDiscoveryEventReceivedEventArgs(new EntityOfflineEventDto(0x31)));

        // Single also proves that virtual device 0x31 was never listed.
        var device = Assert.Single(_service.GetDevices());
        Assert.Equal("New name", device.Name);
    }

    [Fact]
    public async Task StopEmptiesTheListAndDropsLaterEvents()
    {
        await Discover(new EntityDiscoveryEventReceivedEventArgs(Entities.Online(0x40)));
        _service.Stop();
        // Raised after Stop without a flush; the list must be empty both for the device found
        // before Stop and for this one.
        _adapter.Raise("EventReceived", new EntityDiscoveryEventReceivedEventArgs(Entities.Online(0x41)));

        Assert.Empty(_service.GetDevices());
    }

    /// <summary>
    /// Copies the online event's descriptors and changes only the name; the fields the online event
    /// leaves unset are given fixed values here: no lock, not identifying, registered, no system id
    /// and no incompatibility reasons.
    /// </summary>
    private static EntityUpdatedEventDto Updated(EntityOnlineEventDto online, string name) => new()
    {
        Id = online.Id,
        Name = name,
        Vendor = online.Vendor!,
        Firmware = online.Firmware!,
        ModelType = online.ModelType!,
        InputAudioStreams = online.InputAudioStreams,
        OutputAudioStreams = online.OutputAudioStreams,
        ClockDomains = online.ClockDomains,
        InputClockStreams = online.InputClockStreams,
        OutputClockStreams = online.OutputClockStreams,
        DynamicInputMappingSupported = false,
        DynamicOutputMappingSupported = false,
        InputClusters = online.InputClusters,
        OutputClusters = online.OutputClusters,
        AvbInterfaces = online.AvbInterfaces,
        Configurations = online.Configurations,
        AudioUnits = online.AudioUnits,
        Milan = online.Milan,
        LockingControllerEntityId = 0,
        IsIdentifying = false,
        FirmwareUpgradeMaxLength = 0,
        EntityModelId = 0,
        UnsolicitedRegistrationState = UnsolicitedRegistrationStateDto.Registered,
        ClockDomainState = null,
        SystemId = null,
        SupportedMilanVersion = null,
        AdvertisedMilanVersion = null,
        IncompabilityReasons = new List<string>(),
    };
}
