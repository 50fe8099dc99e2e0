/*
 * Drives the Devices tab's commands against virtual devices in an offline program chain: rename,
 * unload, global sampling rate, clock domain leader and configuration reset. Each test waits for
 * the change to show in the chain's device model. CreateTab wires the tab to the chain's devices
 * and controller and uses fakes for every other service. A test may pass a real sampling rate
 * service, a scripted dialog service or a dispatcher instead. The dialog tests script the fake
 * dialog service so that its builder hands itself back for chained calls and ShowDialog returns
 * the answer the test wants.
 */
using Model.Analytics;
using Model.Controller;
using Model.StreamConnections;
using Model.SamplingRate;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using ViewModels.CommandArgs;
using ViewModels.Devices;
using ViewModels.DialogsAndWindows.Content;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.ViewModels.Devices;

/// <summary>
/// The Devices tab commands through DevicesMainTabViewModel, over the whole program chain in offline mode.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class DevicesMainTabViewModelTests
{
    /// <summary>
    /// Each optional argument falls back to a fake when null, so a test supplies only the
    /// collaborators its command reaches; the devices and the controller always come from the
    /// chain.
    /// </summary>
    internal static DevicesMainTabViewModel CreateTab(ProgramChain chain, ISamplingRateService? samplingRate = null,
        INavigliDialogService? dialogs = null, IDispatcherService? dispatcher = null) =>
        new("Devices", chain.Devices, samplingRate ?? Fake<ISamplingRateService>.Create().Object, Fake<IAppSettingsService>.Create().Object,
            Fake<IMainAppStateService>.Create().Object, Fake<ITeachingTipsService>.Create().Object,
            dispatcher ?? Fake<IDispatcherService>.Create().Object, Fake<IFilePickerDialogService>.Create().Object,
            Fake<IFirmwareUpgradeDialogService>.Create().Object,
            Fake<IGenericDialogService<IEntityModelPickerDialogViewModel>>.Create().Object, new LogAnalyticsService(),
            dialogs ?? Fake<INavigliDialogService>.Create().Object, chain.Controller, Fake<ILocalizationService>.Create().Object);

    [Fact]
    public async Task J10_RenameFromTheTable_RenamesTheDevice()
    {
        using var chain = await ProgramChain.StartOffline();
        await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1);
        var tab = CreateTab(chain);
        // One virtual device was added, so the tab must show exactly one row for it.
        var row = Assert.Single(tab.Devices);

        await tab.ChangeDeviceNameCommand.ExecuteAsync(new NameChangedCommandArgs("Stage left", row));

        // The rename is not checked on the row but on the chain's device model, which is where the
        // controller's change shows.
        await ProgramChain.Until(() => chain.Devices.GetDevices().Single().Name == "Stage left");
    }

    [Fact]
    public async Task J18_UnloadFromTheTable_RemovesTheVirtualDevice()
    {
        using var chain = await ProgramChain.StartOffline();
        await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 2);
        var tab = CreateTab(chain);
        Assert.Equal(2, tab.Devices.Count);

        await tab.UnloadEntityCommand.ExecuteAsync(tab.Devices[0]);

        await ProgramChain.Until(() => chain.Devices.GetDevices().Count == 1);
        Assert.DoesNotContain(chain.Devices.GetDevices(), device => device.EntityId == tab.Devices[0].EntityId);
    }

    [Fact]
    public async Task J14_GlobalSamplingRate_AskedFirstWhenConnectedDevicesWouldBeInterrupted()
    {
        using var chain = await ProgramChain.StartOffline();
        var devices = await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 2);
        // Binds box 0's first talker stream to box 1's first listener stream, so both boxes are
        // connected when the rate changes.
        await chain.Controller.BindStreams([new StreamConnectionId(new ListenerStreamId(devices[1].EntityId, 0), new TalkerStreamId(devices[0].EntityId, 0))]);
        await ProgramChain.Until(() => chain.StreamConnections.GetAvailableConnections().Any(c => c.IsConnected));
        // A real sampling rate service over the chain's stream info and connections, so the rate
        // change can reach the devices.
        var samplingRate = new SamplingRateService(Fake<ISamplingRateStorageService>.Create().Object, chain.Controller,
            chain.StreamInfo, chain.StreamConnections);
        var answer = false;
        var builder = Fake<INavigliDialogBuilder>.Create();
        // Every builder method that returns a builder returns the same fake, so chained calls keep
        // working; all other methods get null.
        builder.Returns = (method, _) => method.ReturnType == typeof(INavigliDialogBuilder) ? builder.Object : null;
        var dialogs = Fake<INavigliDialogService>.Create();
        // ShowDialog answers with the current value of answer, which the lambda captures, so
        // setting answer later changes the next reply.
        dialogs.Returns = (method, _) => method.Name switch
        {
            nameof(INavigliDialogService.GetViewModelBuilder) => builder.Object,
            nameof(INavigliDialogService.ShowDialog) => Task.FromResult<object?>(answer),
            _ => null
        };
        var tab = CreateTab(chain, samplingRate, dialogs.Object);
        // Picks whichever of 48K and 96K the first box is not on, so the command is always a
        // change: a box at 48K is asked for 96K.
        var rate = devices[0].AudioUnits[0].CurrentSamplingRate == Freq.Freq48K ? Freq.Freq96K : Freq.Freq48K;

        await tab.SetGlobalSamplingRateCommand.ExecuteAsync(rate);
        // With answer false the first call shows exactly one dialog and leaves the selected rate
        // unchanged.
        Assert.Single(dialogs.CallsTo(nameof(INavigliDialogService.ShowDialog)));
        Assert.NotEqual(rate, tab.SelectedSamplingRate);
        answer = true;
        await tab.SetGlobalSamplingRateCommand.ExecuteAsync(rate);

        // With answer true the second call goes ahead, and both boxes must reach the new rate.
        await ProgramChain.Until(() => devices.All(d => chain.Devices.GetDevice(d.EntityId)!.AudioUnits[0].CurrentSamplingRate == rate));
    }

    [Fact]
    public async Task J13_ClockDomainLeaderFromTheTable_TheOtherDeviceFollowsIt()
    {
        using var chain = await ProgramChain.StartOffline();
        var devices = await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 2);
        var tab = CreateTab(chain);
        var leader = tab.Devices.Single(row => row.EntityId == devices[0].EntityId);

        // Choosing box 0's row as leader must make box 1's default clock domain name box 0 as its
        // master.
        await tab.SelectClockDomainLeaderCommand.ExecuteAsync(leader);

        await ProgramChain.Until(() => chain.Devices.GetDevice(devices[1].EntityId)!.DefaultClockDomain.MasterClockDomain == devices[0].EntityId);
    }

    [Fact]
    public async Task J16_ResetConfigurationConfirmedWithTheNameBox_ClearsTheName()
    {
        using var chain = await ProgramChain.StartOffline();
        var device = (await chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 1)).Single();
        await device.ChangeName("Renamed");
        // The name is first set and confirmed, so that the reset has a name to clear.
        await ProgramChain.Until(() => chain.Devices.GetDevice(device.EntityId)?.Name == "Renamed");
        var builder = Fake<INavigliDialogBuilder>.Create();
        builder.Returns = (method, _) => method.ReturnType == typeof(INavigliDialogBuilder) ? builder.Object : null;
        var dialogs = Fake<INavigliDialogService>.Create();
        // The user ticks the check box of the dialog's content and confirms.
        dialogs.Returns = (method, args) =>
        {
            // Only ShowDialog is scripted. It first runs the dialog factory passed as its first
            // argument against the fake builder, because the check box content exists only after
            // that factory has called SetContent once. It then ticks that content and answers
            // true.
            if (method.Name != nameof(INavigliDialogService.ShowDialog))
                return null;
            ((Func<INavigliDialogBuilder, INavigliDialogViewModel>)args[0]!)(builder.Object);
            ((NavigliDialogCheckBoxContent)builder.CallsTo(nameof(INavigliDialogBuilder.SetContent)).Single()[0]!).IsChecked = true;
            return Task.FromResult<object?>(true);
        };
        var tab = CreateTab(chain, dialogs: dialogs.Object);

        await tab.ResetConfigurationCommand.ExecuteAsync(Assert.Single(tab.Devices));

        // The reset with the box ticked must leave the device with an empty name.
        await ProgramChain.Until(() => chain.Devices.GetDevice(device.EntityId)?.Name == string.Empty);
    }
}
