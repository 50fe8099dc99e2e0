/*
 * Saves a state with one renamed stagebox from a first offline chain, disposes that chain, and
 * starts a second, empty chain. The file is loaded into the second chain through the load-offline
 * dialog's view model. The view model lists the saved devices from the preloaded file, and on
 * apply it loads them and closes the dialog.
 */
using Model.Analytics;
using Model.Import;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using ViewModels.DialogsAndWindows;
using ViewModels.Services.Interfaces;
using Xunit;

namespace Tests.ViewModels.DialogsAndWindows;

/// <summary>
/// Loading an offline network state through the load-offline dialog's view model, over the whole
/// program chain in offline mode.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class LoadOfflineNetworkStateViewModelTests
{
    [Fact]
    public async Task J8_LoadOfflineDialog_ListsTheSavedDevicesAndLoadsThemOnApply()
    {
        var file = Path.GetTempFileName();
        // The first chain is disposed at the end of this block, before the second chain starts.
        using (var first = await ProgramChain.StartOffline())
        {
            var saved = await first.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1);
            await saved[0].ChangeName("Front of house");
            await ProgramChain.Until(() => first.Devices.GetDevices().Any(d => d.Name == "Front of house"));
            await first.Controller.ExportNetworkState(file, false);
        }
        using var chain = await ProgramChain.StartOffline();
        var dialog = Fake<ILoadOfflineNetworkStateDialogService>.Create();
        var viewModel = new LoadOfflineNetworkStateViewModel(dialog.Object, chain.Devices, new LogAnalyticsService(),
            Fake<IAppSettingsService>.Create().Object, file);

        // LoadDevices only lists the saved devices; nothing is loaded into the chain until apply.
        viewModel.LoadDevices(new NetworkStateData(await chain.Controller.PreloadNetworkState(file), file));
        var listed = Assert.Single(viewModel.Devices);
        Assert.Equal("Front of house", listed.Name);
        // The vendor is read from the saved entity and must not be empty.
        Assert.False(string.IsNullOrEmpty(listed.Vendor));

        await viewModel.ApplyCommand.ExecuteAsync(null);

        // The device can appear under its saved name only if apply loaded the file into the new
        // chain.
        await ProgramChain.Until(() => chain.Devices.GetDevices().Any(d => d.Name == "Front of house"));
        Assert.Single(dialog.CallsTo(nameof(ILoadOfflineNetworkStateDialogService.CloseDialog)));
    }
}
