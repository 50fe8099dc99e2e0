/*
 * Drives the model services end to end for operation mode switching, network interface choice,
 * virtual device details and clock identity, device systems, and the input stream error counter.
 * Tests start online or offline, act through the services and wait for the resulting state to be
 * reported back. Several combine services to observe one change, such as the event log, filtered
 * device lists, the devices tab view model or the error counters.
 */
using Communication.Interfaces.MessageCenter;
using Model.Controller;
using Model.Counters;
using Model.NetworkInterfaces;
using Model.OnlineMode;
using Model.StreamConnections;
using Model.SystemId;
using Tests.ControllerGrpc;
using Tests.Model;
using Tests.ViewModels;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using Xunit;

namespace Tests.Jobs;

/// <summary>
/// Online/offline, network interfaces, the live device list, device systems and the error counters
/// from the model services down to the AVDECC stand-in and back.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class NetworkAndDevicesJobsTests
{
    [Fact]
    public async Task J2_OfflineAndBack_TheVirtualDevicesStayInOfflineMode()
    {
        using var chain = await ProgramChain.StartOnline();
        var modes = new List<OperationMode>();
        // Records each new state in order, including the indeterminate state between modes.
        chain.OnlineMode.OperationModeChanged += (_, e) => modes.Add(e.NewState);

        await chain.OnlineMode.SetOfflineMode(false);
        await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1);
        await chain.OnlineMode.SetOnlineMode();

        // Each switch passes through Indeterminate. Back online, the virtual devices added while
        // offline are no longer listed.
        Assert.Equal([OperationMode.Indeterminate, OperationMode.Offline, OperationMode.Indeterminate, OperationMode.Online], modes);
        Assert.Empty(chain.Devices.GetDevices());
    }

    [Fact]
    public async Task J2_OfflineWithCopy_BringsTheOnlineDevicesIntoOfflineMode()
    {
        using var chain = await ProgramChain.StartOnline();
        // Waits for at least one real interface besides the NotSelected entry, then makes it
        // primary with no secondary.
        await ProgramChain.Until(() => chain.NetworkInterfaces.AvailableInterfaces.Any(i => i.Id != NetworkInterface.NotSelected.Id));
        chain.NetworkState.SetNetworkInterfaces(chain.NetworkInterfaces.AvailableInterfaces.First(i => i.Id != NetworkInterface.NotSelected.Id), NetworkInterface.NotSelected);
        await ProgramChain.Until(() => chain.NetworkState.IsPrimaryInterfaceOnline);
        var online = await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 2);

        // Passing true copies the currently online devices into offline mode, so the two virtual
        // devices appear there with the same names.
        await chain.OnlineMode.SetOfflineMode(true);

        await ProgramChain.Until(() => chain.Devices.GetDevices().Count == 2);
        // Names are ordered on both sides so the order of the device lists does not matter.
        Assert.Equal(online.Select(d => d.Name).Order(), chain.Devices.GetDevices().Select(d => d.Name).Order());
    }

    [Fact]
    public async Task J3_ChooseTheInterface_TheControllerGoesOnlineOnIt()
    {
        using var chain = await ProgramChain.StartOnline();
        // The event log as the window keeps it: the controller's interface message gets an entry.
        var eventLog = new EventLogMessagesService(chain.MessageCenter, Fake<ILocalizationService>.Create().Object, chain.Devices, InlineDispatcher.Create());
        await ProgramChain.Until(() => chain.NetworkInterfaces.AvailableInterfaces.Any(i => i.Id != NetworkInterface.NotSelected.Id));
        var chosen = chain.NetworkInterfaces.AvailableInterfaces.First(i => i.Id != NetworkInterface.NotSelected.Id);

        chain.NetworkState.SetNetworkInterfaces(chosen, NetworkInterface.NotSelected);

        await ProgramChain.Until(() => chain.NetworkState.PrimaryInterface.Id == chosen.Id && chain.NetworkState.IsPrimaryInterfaceOnline);
        // The logs are copied with ToList before they are searched.
        await ProgramChain.Until(() => eventLog.Logs.ToList().Any(entry => entry.LogMessage.Type == NotificationType.NetworkInterfaceChanged));

        // Choosing no interface takes the controller off it.
        chain.NetworkState.SetNetworkInterfaces(NetworkInterface.NotSelected, NetworkInterface.NotSelected);
        await ProgramChain.Until(() => !chain.NetworkState.IsPrimaryInterfaceOnline);
    }

    [Fact]
    public async Task J4_AVirtualDeviceShowsItsDetails()
    {
        using var chain = await ProgramChain.StartOffline();

        var device = (await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1)).Single();

        Assert.True(device.IsOnline);
        Assert.NotEmpty(device.Type);
        Assert.NotEmpty(device.AudioUnits[0].SupportedSamplingRates);
        // The stagebox model is expected to give two input streams, audio and clock counted
        // together, and eight input and eight output clusters.
        Assert.Equal(2, device.InputAudioStreams.Count + device.InputClockStreams.Count);
        Assert.Equal(8, device.InputClusters.Count);
        Assert.Equal(8, device.OutputClusters.Count);
        Assert.NotEmpty(device.DefaultClockDomain.ClockSources);

        // With more devices the clock domains get their names, from A each time, and the
        // controller's messages stop coming.
        await chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 1);
        // Two samples of the message count one second apart must match, so no further messages
        // arrive once the added amplifier has settled.
        await Task.Delay(1000);
        int settled = chain.MessageCenter.Messages.Count;
        await Task.Delay(1000);
        Assert.Equal(settled, chain.MessageCenter.Messages.Count);
        await chain.AddVirtualDevices("VirtualAmplifier4.json", "Side", 1);
        // With three devices the clock domains carry the names A, B and C.
        await ProgramChain.Until(() => chain.Devices.GetDevices().Select(d => d.ClockDomainState.Name).Order().SequenceEqual(["A", "B", "C"]));
    }

    /// <summary>
    /// A device's gPTP clock identity is its interface's MAC address in the EUI-64 form (FF FE
    /// between the halves), which is how the program reads a MAC back from a clock identity.
    /// </summary>
    [Fact]
    public async Task J4_AVirtualDevicesClockIdentity_IsItsMacAddressInEui64Form()
    {
        using var chain = await ProgramChain.StartOffline();

        var avbInterface = (await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1)).Single().AvbInterfaces[0];

        Assert.NotEqual(default, avbInterface.MacAddress);
        // FromClockId must return the MAC from the clock identity. For example, MAC
        // 00-11-22-33-44-55 has the clock identity 00-11-22-FF-FE-33-44-55.
        Assert.Equal(avbInterface.MacAddress, MacAddress.FromClockId(avbInterface.ClockIdentity));
    }

    [Fact]
    public async Task J5_ASystemHoldsTheDevicesMovedIntoIt_AndSelectingItFiltersTheDevices()
    {
        using var chain = await ProgramChain.StartOffline();
        var devices = await chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 3);
        var filtered = chain.Devices.CreateFilteredDevicesService(DevicesFilter.OnlineForCurrentSystem);
        global::ViewModels.Devices.DevicesMainTabViewModel devicesTab;
        // The tab is created while holding the lock on InlineDispatcher.UiThread.
        lock (InlineDispatcher.UiThread)
            devicesTab = Tests.ViewModels.Devices.DevicesMainTabViewModelTests.CreateTab(chain, dispatcher: InlineDispatcher.Create());

        await chain.DeviceSystems.AddSystem("Stage");
        await ProgramChain.Until(() => chain.DeviceSystems.AvailableSystems.Any(s => s.Name == "Stage"));
        var stage = chain.DeviceSystems.AvailableSystems.Single(s => s.Name == "Stage");
        // Moves two of the three devices into the new system, then waits until both report its id.
        await chain.DeviceSystems.AssignToSystem(stage, devices.Take(2).ToList());
        await ProgramChain.Until(() => devices.Take(2).All(d => chain.Devices.GetDevice(d.EntityId)!.SystemInfo.Id == stage.Id));
        // The organise dialog counts the system's devices through a filter on the system.
        var inStage = chain.Devices.CreateFilteredDevicesService(DevicesFilter.AllDevices with { Systems = DevicesFilterSystem.Create(stage) });
        await ProgramChain.Until(() => inStage.GetDevices().Count == 2);
        // Selecting the system makes the online-for-current-system filter, created earlier, list
        // only those two devices.
        chain.DeviceSystems.SelectSystem(stage);

        await ProgramChain.Until(() => filtered.GetDevices().Count == 2);
        Assert.Equal(devices.Take(2).Select(d => d.EntityId).Order(), filtered.GetDevices().Select(d => d.EntityId).Order());
        // The devices tab lists the selected system's devices too.
        await ProgramChain.Until(() => devicesTab.Devices.Count == 2);
    }

    [Fact]
    public async Task J5_ARemovedSystemsDevicesGoBackToTheDefaultSystem_WhichTheSystemsListOffers()
    {
        using var chain = await ProgramChain.StartOffline();
        var devices = await chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 2);
        await chain.DeviceSystems.AddSystem("Stage");
        await ProgramChain.Until(() => chain.DeviceSystems.AvailableSystems.Any(s => s.Name == "Stage"));
        var stage = chain.DeviceSystems.AvailableSystems.Single(s => s.Name == "Stage");
        await chain.DeviceSystems.AssignToSystem(stage, devices.Take(1).ToList());
        await ProgramChain.Until(() => chain.Devices.GetDevice(devices[0].EntityId)!.SystemInfo.Id == stage.Id);

        // Deleting the system must send its device back to the default system id and leave the
        // default as the only system offered.
        await chain.DeviceSystems.DeleteSystem(stage);

        await ProgramChain.Until(() => chain.Devices.GetDevice(devices[0].EntityId)!.SystemInfo.Id == DeviceSystemId.DefaultId);
        await ProgramChain.Until(() => chain.DeviceSystems.AvailableSystems.Select(s => s.Id).SequenceEqual([DeviceSystemId.DefaultId]));
    }

    [Fact]
    public async Task J30_ATalkerLeavesItsListener_TheInterruptionCountsUntilAcknowledged()
    {
        using var chain = await ProgramChain.StartOffline();
        // Started before any device is added, so the error service observes the devices from the
        // start.
        var errors = new ErrorCountersService(chain.Devices.CreateFilteredDevicesService(DevicesFilter.AllOnlineDevices), chain.Adapters.InputStreamCountersAdapter);
        errors.Start();
        var talker = (await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1)).Single();
        var listener = (await chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 1)).Single();
        // Binds the listener's stream 0 to the talker's stream 0, then waits until the connection
        // shows as connected.
        await chain.Controller.BindStreams([new StreamConnectionId(new ListenerStreamId(listener.EntityId, 0), new TalkerStreamId(talker.EntityId, 0))]);
        await ProgramChain.Until(() => chain.StreamConnections.GetAvailableConnections().Any(c => c.IsConnected && c.ListenerEntityId == listener.EntityId));

        // Removing the talker interrupts the listener's stream, counted as one entity with an
        // interruption on the primary interface.
        await chain.Devices.UnloadVirtualEntities([talker.EntityId], true);

        await ProgramChain.Until(() => errors.GetNumberOfEntitiesWithError(ErrorType.InputStreamInterrupted, ErrorContext.PrimaryInterface) == 1);
        // Acknowledging the error type clears it, so afterwards no error remains.
        errors.ConfirmErrorType(ErrorType.InputStreamInterrupted, ErrorContext.PrimaryInterface);
        Assert.False(errors.HasAnyError());
        errors.Stop();
    }
}
