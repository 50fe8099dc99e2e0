/*
 * Drives the firmware upgrade dialog's view model for one virtual stagebox through the chain's
 * pending operations. The first test starts an upload of a ten-million-byte image and waits until
 * the device's item is uploading. It then aborts through a dialog scripted to confirm, and checks
 * that the run ends without completing and with an error message. The second test checks that a
 * close by the user before starting is not cancelled.
 */
using Model.Analytics;
using Model.Utils;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;
using UpdateState = ViewModels.DialogsAndWindows.FirmwareUpgradeDialogViewModel.FirmwareUpdateState;

namespace Tests.ViewModels.DialogsAndWindows;

/// <summary>
/// A firmware upgrade through the firmware upgrade dialog's view model, over the whole program
/// chain in offline mode.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class FirmwareUpgradeDialogViewModelTests
{
    [Fact]
    public async Task J15_FirmwareUpgradeDialog_ConfirmedAbortStopsTheUpload()
    {
        using var chain = await ProgramChain.StartOffline();
        var device = (await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1)).Single();
        var localization = Fake<ILocalizationService>.Create();
        // String-returning calls answer with the name of the method asked.
        localization.Returns = (method, _) => method.ReturnType == typeof(string) ? method.Name : null;
        var builder = Fake<INavigliDialogBuilder>.Create();
        // Builder methods that return a builder return the same fake, so chained calls keep
        // working.
        builder.Returns = (method, _) => method.ReturnType == typeof(INavigliDialogBuilder) ? builder.Object : null;
        // The abort confirmation is answered with the primary button (true).
        var dialogs = Fake<INavigliDialogService>.Create();
        dialogs.Returns = (method, _) => method.Name switch
        {
            nameof(INavigliDialogService.GetViewModelBuilder) => builder.Object,
            nameof(INavigliDialogService.ShowDialog) => Task.FromResult<object?>(true),
            _ => null
        };
        // The image size sets how long the Uploading state lasts; the abort below must arrive
        // while it holds.
        var viewModel = new FirmwareUpgradeDialogViewModel([new ObservableDevice(device)], "firmware.bin", new byte[10_000_000],
            Fake<IFirmwareUpgradeDialogService>.Create().Object, localization.Object, new LogAnalyticsService(),
            chain.PendingOperations, Fake<IDispatcherService>.Create().Object, dialogs.Object,
            Fake<INativeSystemFunctionsService>.Create().Object);
        var item = Assert.Single(viewModel.UpdateItems);

        // The start task is kept, not awaited, so the test can abort while it runs; it is awaited
        // after the abort so the run can unwind before its end state is read.
        var upgrade = viewModel.StartCommand.ExecuteAsync(null);
        await ProgramChain.Until(() => item.UpdateState == UpdateState.Uploading);
        Assert.True(viewModel.CanAbort);
        await viewModel.AbortCommand.ExecuteAsync(null);
        await upgrade;

        Assert.False(viewModel.IsRunning);
        // The aborted item ends in any state but Complete, with its error message set.
        Assert.NotEqual(UpdateState.Complete, item.UpdateState);
        Assert.NotNull(item.ErrorMessage);
    }

    [Fact]
    public async Task J15_FirmwareUpgradeDialog_ClosedByTheUserBeforeStarting_Closes()
    {
        using var chain = await ProgramChain.StartOffline();
        var device = (await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1)).Single();
        var viewModel = new FirmwareUpgradeDialogViewModel([new ObservableDevice(device)], "firmware.bin", new byte[1000],
            Fake<IFirmwareUpgradeDialogService>.Create().Object, Fake<ILocalizationService>.Create().Object, new LogAnalyticsService(),
            chain.PendingOperations, Fake<IDispatcherService>.Create().Object, Fake<INavigliDialogService>.Create().Object,
            Fake<INativeSystemFunctionsService>.Create().Object);

        // The window asks the view model whether a close by the user goes ahead.
        var closing = new System.ComponentModel.CancelEventArgs();
        // The sender is null; the result is read back from Cancel on the args.
        viewModel.OnClosing(null, closing);

        // Cancel left false lets the close go ahead when no upgrade has started.
        Assert.False(closing.Cancel);
    }
}
