/*
 * Exercises the import dialog's view model over an offline chain. A state with two renamed,
 * connected stageboxes is exported, the boxes are unloaded, and two fresh boxes are added as the
 * present devices. OpenImportDialog preloads the exported file through the controller and hands it
 * to the view model. The view model then holds the saved devices as origin items, the present ones
 * as target items, and automatic matches between them. The tests clear those matches, draw new
 * ones as drag commands, and check either what apply writes to the devices or which property
 * change notices a match across types raises.
 */
using Model.StreamConnections;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.SamplingRate;
using Model.Import;
using Tests.ControllerGrpc;
using Tests.Jobs;
using Tests.Model;
using ViewModels.CommandArgs;
using ViewModels.DialogsAndWindows;
using ViewModels.Import;
using ViewModels.NetworkInterface;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Xunit;

namespace Tests.ViewModels.DialogsAndWindows;

/// <summary>
/// Loading a saved state onto the present devices through the import dialog's view model, over the
/// whole program chain in offline mode.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class ImportDialogViewModelTests
{
    [Fact]
    public async Task J7_ImportDialog_LinesDrawnByTheUserApplyTheSavedNamesAndConnections()
    {
        using var chain = await ProgramChain.StartOffline();
        var saved = await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 2);
        await saved[0].ChangeName("Front of house");
        await saved[1].ChangeName("Monitor");
        // Box 0's first talker feeds box 1's first listener, so the saved file holds one
        // connection to carry over.
        await chain.Controller.BindStreams([new StreamConnectionId(new ListenerStreamId(saved[1].EntityId, 0), new TalkerStreamId(saved[0].EntityId, 0))]);
        // Waiting for both the name and the connection keeps the export from catching the state
        // half-applied.
        await ProgramChain.Until(() => chain.Devices.GetDevices().Any(d => d.Name == "Monitor")
                                       && chain.StreamConnections.GetAvailableConnections().Any(c => c.IsConnected));
        var file = Path.GetTempFileName();
        await chain.Controller.ExportNetworkState(file, false);
        await chain.Devices.UnloadAllVirtualEntities();
        // Two new boxes of the same model, under another name, are the present devices to import
        // onto.
        var present = await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Other", 2);
        var dialog = Fake<IImportDialogService>.Create();
        var viewModel = await OpenImportDialog(chain, file, dialog.Object);

        // Order sorts the names, so the comparison holds whatever order the origin items come in.
        Assert.Equal(["Front of house", "Monitor"], viewModel.OriginItems.Select(d => d.Name).Order());
        Assert.Equal(2, viewModel.TargetItems.Count);
        // Two saved boxes against two present boxes of the same model give two automatic matches.
        Assert.Equal(2, viewModel.CurrentMatchesCount);
        // A match with no later change of its target warns of no unbound talkers.
        Assert.All(viewModel.OriginItems, device => Assert.False(device.HasUnboundTalkersIds));

        viewModel.ClearMatchesCommand.Execute(null);
        // With the matches cleared, apply cannot run.
        Assert.False(viewModel.ApplyCommand.CanExecute(null));
        var frontOfHouse = viewModel.OriginItems.Single(d => d.Name == "Front of house");
        var monitor = viewModel.OriginItems.Single(d => d.Name == "Monitor");
        var first = viewModel.TargetItems.Single(d => d.Id.Equals(present[0].EntityId));
        var second = viewModel.TargetItems.Single(d => d.Id.Equals(present[1].EntityId));
        // The drawn matches cross over: Front of house goes onto the second present box and
        // Monitor onto the first, so the outcome can only come from these lines. One drag uses the
        // Pressed strategy and the other Relaxed.
        viewModel.ConnectionEstablishedCommand.Execute(new ImportConnectionEstablishedCommandArgs(
            NavigliMapInputActionType.DragSubmitted, frontOfHouse, second, true, NavigliMapDraggingStrategy.Pressed));
        viewModel.ConnectionEstablishedCommand.Execute(new ImportConnectionEstablishedCommandArgs(
            NavigliMapInputActionType.DragSubmitted, monitor, first, true, NavigliMapDraggingStrategy.Relaxed));
        await viewModel.ApplyCommand.ExecuteAsync(null);

        // Monitor was the saved listener, so its name on the first present box together with a
        // live connection shows that apply has finished.
        await ProgramChain.Until(() => chain.Devices.GetDevice(present[0].EntityId)?.Name == "Monitor"
                                       && chain.StreamConnections.GetAvailableConnections().Any(c => c.IsConnected));
        Assert.Equal("Front of house", chain.Devices.GetDevice(present[1].EntityId)!.Name);
        var connection = chain.StreamConnections.GetAvailableConnections().Single(c => c.IsConnected);
        // The saved connection ran from Front of house to Monitor, so it now runs from the second
        // present box as talker to the first as listener.
        Assert.Equal((present[1].EntityId, present[0].EntityId), (connection.TalkerEntityId, connection.ListenerEntityId));
        Assert.True(viewModel.IsApplied);
        // A successful apply closes the dialog exactly once.
        Assert.Single(dialog.CallsTo(nameof(IImportDialogService.CloseDialog)));
    }

    /// <summary>
    /// A saved device matched by hand to a present device of another type tells its rows that the
    /// type and redundancy comparisons changed, on the match and on its removal.
    /// </summary>
    [Fact]
    public async Task ImportDialog_SavedDeviceMatchedToAnotherType_NotifiesItsMismatches()
    {
        using var chain = await ProgramChain.StartOffline();
        await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1);
        var file = Path.GetTempFileName();
        await chain.Controller.ExportNetworkState(file, false);
        await chain.Devices.UnloadAllVirtualEntities();
        // The present device is a microphone while the saved one is a stagebox, so any match
        // between them crosses types.
        await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1);
        var viewModel = await OpenImportDialog(chain, file, Fake<IImportDialogService>.Create().Object);
        viewModel.ClearMatchesCommand.Execute(null);
        var saved = Assert.Single(viewModel.OriginItems);
        var notices = new List<string?>();
        // Every PropertyChanged name is recorded; the list is cleared between the match and the
        // unmatch so each check sees only its own notices.
        saved.PropertyChanged += (_, e) => notices.Add(e.PropertyName);

        viewModel.ConnectionEstablishedCommand.Execute(new ImportConnectionEstablishedCommandArgs(
            NavigliMapInputActionType.DragSubmitted, saved, Assert.Single(viewModel.TargetItems), true, NavigliMapDraggingStrategy.Pressed));
        Assert.True(saved.IsDeviceTypeMismatch);
        Assert.Contains(nameof(SavedDevice.IsDeviceTypeMismatch), notices);
        Assert.Contains(nameof(SavedDevice.IsRedundantModelMismatch), notices);

        notices.Clear();
        // Removing the match must drop the mismatch and raise both notices again.
        viewModel.ClearMatchesCommand.Execute(null);
        Assert.False(saved.IsDeviceTypeMismatch);
        Assert.Contains(nameof(SavedDevice.IsDeviceTypeMismatch), notices);
        Assert.Contains(nameof(SavedDevice.IsRedundantModelMismatch), notices);
    }

    /// <summary>
    /// The import dialog's view model over the program's chain, with the saved state of the file
    /// preloaded and matched to the present devices.
    /// </summary>
    private static async Task<ImportDialogViewModel> OpenImportDialog(ProgramChain chain, string file, IImportDialogService dialog)
    {
        var viewModel = new ImportDialogViewModel(dialog, chain.Devices,
            Fake<IDispatcherService>.Create().Object, Fake<INavigliDialogService>.Create().Object,
            Fake<ISamplingRateService>.Create().Object, new LogAnalyticsService(), chain.Controller,
            Fake<INetworkInterfaceStatusViewModel>.Create().Object);
        // SetData is awaited so the origin, target and match lists are filled before the caller
        // reads them.
        await viewModel.SetData(new DeviceImportData(await chain.Controller.PreloadNetworkState(file), file));
        return viewModel;
    }
}
