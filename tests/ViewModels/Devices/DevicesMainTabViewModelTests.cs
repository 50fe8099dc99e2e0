using Model.Analytics;
using Model.SamplingRate;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using ViewModels.CommandArgs;
using ViewModels.Devices;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.ViewModels.Devices;

/// <summary>
/// Devices tab jobs through DevicesMainTabViewModel, over the whole program chain in offline mode.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class DevicesMainTabViewModelTests
{
    private static DevicesMainTabViewModel CreateTab(ProgramChain chain) =>
        new("Devices", chain.Devices, Fake<ISamplingRateService>.Create().Object, Fake<IAppSettingsService>.Create().Object,
            Fake<IMainAppStateService>.Create().Object, Fake<ITeachingTipsService>.Create().Object,
            Fake<IDispatcherService>.Create().Object, Fake<IFilePickerDialogService>.Create().Object,
            Fake<IFirmwareUpgradeDialogService>.Create().Object,
            Fake<IGenericDialogService<IEntityModelPickerDialogViewModel>>.Create().Object, new LogAnalyticsService());

    [Fact]
    public async Task J10_RenameFromTheTable_RenamesTheDevice()
    {
        using var chain = await ProgramChain.StartOffline();
        await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1);
        var tab = CreateTab(chain);
        var row = Assert.Single(tab.Devices);

        await tab.ChangeDeviceNameCommand.ExecuteAsync(new NameChangedCommandArgs("Stage left", row));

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
}
